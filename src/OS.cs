/*
 * Works out the Windows edition name, version, release id, service pack, architecture and UI
 * language of the machine and writes them under the OS category. OSInformation runs OSInfo and
 * then XMLParse. OSInfo first matches the registry ProductName against a few known names. Only
 * when none matches does it fall back to the major and minor numbers of Environment.OSVersion.
 * Service pack and architecture are filled only when an edition name was found, while the version
 * string and language are always filled.
 */
using System;

namespace InstallInfoGenerator
{
    /// <summary>
    /// OS
    /// </summary>
    class OS
    {
        public bool IsInstaller
        {
            get;
            set;
        }
        /// <summary>
        /// IsException
        /// </summary>
        public static bool IsException = false;
        /// <summary>
        /// operatingSystem
        /// </summary>
        public string operatingSystem, servicePack, releaseId, OSVersion, OSArchitecture, OSLanguage;

        /// <summary>
        /// OSInformation
        /// </summary>
        public void OSInformation()
        {
            OSInfo();
            XMLParse();
        }

        /// <summary>
        /// OSInfo
        /// </summary>
        public void OSInfo()
        {
            System.OperatingSystem OS = System.Environment.OSVersion;
            System.Version vs = OS.Version;
            // Recorded as-is, even when no edition name is matched below.
            OSVersion = vs.ToString();
            string ProductName = string.Empty;
            Microsoft.Win32.RegistryKey sk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
            if (sk != null)
            {
                ProductName = (string)sk.GetValue("ProductName");
                // Read as a string and stays null when the value or the key is absent.
                releaseId = (string)sk.GetValue("ReleaseId");
                sk.Close();
            }
            // Tests run in order and the first match wins. The server names are compared
            // case-insensitively, while 10 and 8.1 are plain case-sensitive substrings, so e.g.
            // Windows 10 Pro yields Windows 10.
            if (!string.IsNullOrEmpty(ProductName) && ProductName.ToLower().Contains("windows server 2016"))
            {
                operatingSystem = "Windows Server 2016";
            }
            else if (!string.IsNullOrEmpty(ProductName) && ProductName.ToLower().Contains("windows server 2012 r2"))
            {
                operatingSystem = "Windows Server 2012 R2";
            }
            else if (!string.IsNullOrEmpty(ProductName) && ProductName.Contains("10"))
            {
                operatingSystem = "Windows 10";
            }
            else if (!string.IsNullOrEmpty(ProductName) && ProductName.Contains("8.1"))
            {
                operatingSystem = "Windows 8.1";
            }
            else
            {

                // Reached only when ProductName is empty or matches none of the names above.
                if (OS.Platform == System.PlatformID.Win32Windows)
                {
                    // Win32Windows versions are told apart by minor number only; any other minor
                    // leaves the name null.
                    switch (vs.Minor)
                    {
                        case 0:
                            operatingSystem = "Windows 95";
                            break;
                        case 10:
                            operatingSystem = "Windows 98";
                            break;
                        case 90:
                            operatingSystem = "Windows Me";
                            break;
                    }
                }
                else if (OS.Platform == System.PlatformID.Win32NT)
                {

                    // A major outside 3 to 6 leaves the name null, which also skips service pack
                    // and architecture below.
                    switch (vs.Major)
                    {
                        case 3:
                            operatingSystem = "Windows NT 3.51";
                            break;
                        case 4:
                            operatingSystem = "Windows NT 4.0";
                            break;

                        case 5:
                            if (vs.Minor == 0)
                            {
                                operatingSystem = "Windows 2000";
                            }
                            else if (vs.Minor == 1)
                            {
                                operatingSystem = "Windows XP";
                            }
                            else if (vs.Minor == 2)
                            {
                                operatingSystem = "Windows Server 2003";
                            }
                            break;

                        // Version 6.0 is Vista, and for 6.1 the product name decides between
                        // server and desktop. 6.2 counts as Windows 8 only for builds 8400 or
                        // 9200, so any other 6.x leaves the name null.
                        case 6:
                            if (vs.Minor == 0)
                            {
                                operatingSystem = "Windows Vista";
                            }
                            else
                            {
                                //Windows 7 and Windows Server 2008 R2 share their build numbers: the product name tells them apart
                                if (vs.Minor == 1 && !string.IsNullOrEmpty(ProductName) && ProductName.ToLower().Contains("server"))
                                    operatingSystem = "Windows Server 2008 R2";
                                else if (vs.Minor == 1)
                                    operatingSystem = "Windows 7";
                                else if (vs.Minor == 2 && (vs.Build.ToString().Equals("8400") || vs.Build.ToString().Equals("9200")))
                                    operatingSystem = "Windows 8";
                            }
                            break;
                    }
                }
            }
            // Service pack and architecture are recorded only when an edition was named.
            if (!string.IsNullOrEmpty(operatingSystem))
            {
                servicePack = OS.ServicePack;
                // The ProgramFiles(x86) variable is defined on 64-bit Windows for 32-bit and
                // 64-bit processes alike, so this reflects the OS rather than this process.
                if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramFiles(x86)")))
                {
                    OSArchitecture = "x64";
                }
                else
                {
                    OSArchitecture = "x86";
                }
            }
            System.Globalization.CultureInfo installedUICulture = System.Globalization.CultureInfo.InstalledUICulture;
            // EnglishName of the installed UI culture, e.g. English (United States), recorded
            // whether or not an edition was found.
            OSLanguage = installedUICulture.EnglishName;
        }

        /// <summary>
        /// XMLParse
        /// </summary>
        public void XMLParse()
        {
            string category = "OS";
            new XMLParser().XMLParses(category, "OSName", operatingSystem);
            new XMLParser().XMLParses(category, "ServicePack", servicePack);
            new XMLParser().XMLParses(category, "Version", OSVersion);
            new XMLParser().XMLParses(category, "ReleaseId", releaseId);
            new XMLParser().XMLParses(category, "Architecture", OSArchitecture);
            new XMLParser().XMLParses(category, "OSLanguage", OSLanguage);
        }
    }
}
