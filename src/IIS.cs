/*
 * Detects the installed IIS version from the INetStp registry key and records its install path
 * against that version. For versions 7.0 to 8.5 it also works out a port number. GetIIS runs
 * IISInfo and then XMLParse, which writes every version slot and the port under the IIS category;
 * slots for versions not found stay null. The port comes from a helper executable when the
 * Microsoft.Web.Administration assembly can be loaded, with a random high port as a fallback.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace InstallInfoGenerator
{
    // Checks whether IIS is installed or not for various versions.
    // If IIS installed then information will be stored in registry
    // else if it is not installed then reading information from registry will be null
    class IIS
    {
        Microsoft.Win32.RegistryKey key;

        /// <summary>
        /// Version is the raw VersionString value; VersionNumber is the same text with letters and
        /// spaces removed.
        /// </summary>
        string Version, VersionNumber;
        string isiis51installed, isiis60installed, isiis70installed, isiis75installed, isiis80installed, isiis85installed;
        /// <summary>
        /// Stays empty unless the Microsoft.Web.Administration assembly loads; XMLParse writes it
        /// either way.
        /// </summary>
        string PortNo = string.Empty;

        public void GetIIS()
        {
            IISInfo();
            XMLParse();
        }
        public void IISInfo()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\INetStp");
            if (key != null)
            {
                Version = (string)key.GetValue("VersionString");
                string Path = (string)key.GetValue("InstallPath");
                if (!string.IsNullOrEmpty(Version))
                {
                    // Strips every letter and space so only digits and dots remain, e.g. Version
                    // 8.5 becomes 8.5. Only the exact strings compared below set a slot, so any
                    // other version records nothing.
                    VersionNumber = Regex.Replace(Version, "[a-zA-Z ]", "");
                    if (VersionNumber.Equals("8.5"))
                    {
                        isiis85installed = Path;
                    }
                    if (VersionNumber.Equals("8.0"))
                    {
                        isiis80installed = Path;
                    }
                    else if (VersionNumber.Equals("7.5"))
                    {
                        isiis75installed = Path;
                    }
                    else if (VersionNumber.Equals("7.0"))
                    {
                        isiis70installed = Path;
                    }
                    else if (VersionNumber.Equals("6.0"))
                    {
                        isiis60installed = Path;
                    }
                    else if (VersionNumber.Equals("5.1"))
                    {
                        isiis51installed = Path;
                    }
                    // The port lookup is only attempted for these four versions.
                    if (VersionNumber.Equals("7.5") || VersionNumber.Equals("7.0") || VersionNumber.Equals("8.0") || VersionNumber.Equals("8.5"))
                    {
                        bool isAssemblyFound = false;
                        try
                        {
                            // Assembly.Load throws when the assembly cannot be found, and the
                            // catch turns that into false.
                            System.Reflection.Assembly assembly = System.Reflection.Assembly.Load("Microsoft.Web.Administration, Version=7.0.0.0, Culture=neutral,PublicKeyToken=31bf3856ad364e35");
                            if (assembly != null)
                            {
                                isAssemblyFound = true;
                            }
                        }
                        catch (Exception)
                        {
                            isAssemblyFound = false;
                        }
                        try
                        {
                            if (!isAssemblyFound)
                            {
                                System.Reflection.Assembly assembly = System.Reflection.Assembly.Load("Microsoft.Web.Administration, Version=7.9.0.0, Culture=neutral,PublicKeyToken=31bf3856ad364e35");
                                if (assembly != null)
                                {
                                    isAssemblyFound = true;
                                }
                            }
                        }
                        catch (Exception)
                        {
                            isAssemblyFound = false;
                        }

                        // PortNumber Using IIS
                        if (isAssemblyFound)
                        {
                            // The helper path is relative to the current working directory, not to
                            // this executable.
                            if (File.Exists(@"..\Find IIS Port Number\FindIISPortNo.exe"))
                            {
                                Process p = new System.Diagnostics.Process();
                                p.StartInfo.UseShellExecute = false;
                                p.StartInfo.RedirectStandardOutput = true;
                                p.StartInfo.FileName = @"..\Find IIS Port Number\FindIISPortNo.exe";
                                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                                p.Start();
                                // Standard output is read to the end before WaitForExit, so a full
                                // output pipe cannot block the child while this process waits.
                                string output = p.StandardOutput.ReadToEnd();
                                p.WaitForExit();
                                p.Dispose();
                                // Drops every non-digit, so output such as Port: 8080 followed by
                                // a line break becomes 8080.
                                PortNo = System.Text.RegularExpressions.Regex.Replace(output, "[^0-9]+", string.Empty);
                            }
                            try
                            {
                                // Reached when the helper was missing or printed no digit.
                                if (!Regex.IsMatch(PortNo, @"\d"))
                                {
                                    Random random = new Random();
                                    // The upper bound of Next is exclusive, so the port falls in
                                    // 49152 to 65534.
                                    int randomNumber = random.Next(49152, 65535);
                                    PortNo = randomNumber.ToString();
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                // Closed only on the path where the key was opened.
                key.Close();
            }
        }//end of IISInfo

        public void XMLParse()
        {
            string category = "IIS";
            new XMLParser().XMLParses(category, "V8.5", isiis85installed);
            new XMLParser().XMLParses(category, "V8.0", isiis80installed);
            new XMLParser().XMLParses(category, "V7.5", isiis75installed);
            new XMLParser().XMLParses(category, "V7.0", isiis70installed);
            new XMLParser().XMLParses(category, "V6.0", isiis60installed);
            new XMLParser().XMLParses(category, "V5.1", isiis51installed);
            // PortNo is an empty string here when no port was worked out.
            new XMLParser().XMLParses(category, "PortNo", PortNo);
        }
    }
}
