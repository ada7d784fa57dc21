/*
 * Lists the antivirus products registered with the Windows Security Center through WMI and passes
 * them to XMLParser as one comma-separated string. AntiVirusInformation queries first and then
 * calls XMLParse, which only reads AntiVirusProduct. Each product contributes its display name
 * followed by the product version read from the executable that WMI reports. Failures here are
 * swallowed silently, without logging or setting any flag, so an error just leaves the string
 * shorter or empty.
 */
using System;
using System.Management;
using System.IO;
using System.Diagnostics;

namespace InstallInfoGenerator
{
    class CheckAntiVirus
    {
        private string AntiVirusProduct = string.Empty;
        private string AntiVirusVersion = string.Empty;
        private string AntiVirusPath = string.Empty;
        public void AntiVirusInformation()
        {
            CheckInstalledAntiVirusProduct();
            XMLParse();
        }

        public void CheckInstalledAntiVirusProduct()
        {
            try
            {
                // Connects to the local machine by name, with impersonation and enabled
                // privileges, starting with the SecurityCenter2 namespace.
                string wmipathstr = @"\\" + Environment.MachineName + @"\root\SecurityCenter2";
                ConnectionOptions connOp = new ConnectionOptions();
                connOp.EnablePrivileges = true;
                connOp.Impersonation = ImpersonationLevel.Impersonate;
                ManagementScope oMs = new ManagementScope(wmipathstr, connOp);
                oMs.Connect();
                ObjectQuery oQuery = new ObjectQuery("SELECT * FROM AntivirusProduct");
                ManagementObjectSearcher oSearcher = new ManagementObjectSearcher(oMs, oQuery);
                ManagementObjectCollection oReturnCollection = oSearcher.Get();
                // An empty result falls back to the SecurityCenter namespace with the same query;
                // if that connection fails, the empty SecurityCenter2 result is kept.
                if (oReturnCollection.Count < 1)
                {
                    try
                    {
                        wmipathstr = @"\\" + Environment.MachineName + @"\root\SecurityCenter";
                        oMs = new ManagementScope(wmipathstr, connOp);
                        oMs.Connect();
                        oSearcher = new ManagementObjectSearcher(oMs, oQuery);
                        oReturnCollection = oSearcher.Get();
                    }
                    catch { }
                }
                try
                {
                    string name = string.Empty;
                    string path = string.Empty;
                    if (oReturnCollection.Count > 0)
                    {
                        foreach (ManagementObject oReturn in oReturnCollection)
                        {
                            // The first product sets the string and later ones are appended after
                            // ", ", e.g. two products give "NameA 1.2, NameB 3.4". A null version
                            // leaves a trailing space after the name.
                            if (!string.IsNullOrEmpty(AntiVirusProduct))
                            {
                                name = oReturn["displayName"].ToString();
                                // A missing property makes ToString throw; the inner catch then
                                // ends the loop, keeping the products already added.
                                path = oReturn["pathToSignedProductExe"].ToString();
                                AntiVirusVersion = GetAntiVirusVersion(path);
                                name = name + " " + AntiVirusVersion;
                                AntiVirusProduct = AntiVirusProduct + ", " + name;
                            }
                            else
                            {
                                AntiVirusProduct = oReturn["displayName"].ToString();
                                path = oReturn["pathToSignedProductExe"].ToString();
                                AntiVirusVersion = GetAntiVirusVersion(path);
                                AntiVirusProduct = AntiVirusProduct + " " + AntiVirusVersion;
                            }
                        }
                    }
                }
                catch { }
            }
            catch { }
        }

        /// <summary>
        /// Resolves the executable path and returns its ProductVersion. It returns null when no
        /// file is found or anything throws, including when the path is null.
        /// </summary>
        public string GetAntiVirusVersion(string AntiVirusFilePath)
        {
            try
            {
                string productversion = string.Empty;
                string FilePath = string.Empty;

                if (File.Exists(AntiVirusFilePath))
                {
                    FilePath = AntiVirusFilePath;
                }
                else if (AntiVirusFilePath.Contains("%ProgramFiles%"))
                {
                    // Keeps only what follows the last '%', e.g. "%ProgramFiles%\Vendor\app.exe"
                    // becomes "\Vendor\app.exe", then prefixes the system drive and "\Program
                    // Files".
                    int Index = AntiVirusFilePath.LastIndexOf('%');
                    AntiVirusFilePath = AntiVirusFilePath.Substring(Index + 1);
                    string AntiVirusPath = Environment.ExpandEnvironmentVariables("%systemdrive%") + "\\Program Files" + AntiVirusFilePath;
                    if (File.Exists(AntiVirusPath))
                    {
                        FilePath = AntiVirusPath;
                    }
                    else
                    {
                        // The x86 folder is taken without an existence check; the File.Exists test
                        // below decides whether a version is read.
                        string AntiVirus64BitPath = Environment.ExpandEnvironmentVariables("%systemdrive%") + "\\Program Files (x86)" + AntiVirusFilePath;
                        FilePath = AntiVirus64BitPath;
                    }
                }
                if (File.Exists(FilePath))
                {
                    FileVersionInfo AntiVirusVersion = FileVersionInfo.GetVersionInfo(FilePath);
                    productversion = AntiVirusVersion.ProductVersion;
                    return productversion;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        public void XMLParse()
        {
            new XMLParser().XMLParses("AntiVirus", "AntiVirusName", AntiVirusProduct);
        }
    }
}
