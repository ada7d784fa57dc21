/*
 * Collects .NET Framework 2.0, 3.5 and 4.x details from HKEY_LOCAL_MACHINE: each version's Version
 * and SP values, the MSBuild executable path and the PublicAssemblies folder of a VisualStudio
 * install directory. Frameworkinstalled runs Framework20, Framework35 and Framework40 in that
 * order, then XMLParse hands every collected value to XMLParser.XMLParses under a section name.
 * The readers share the key, path and version fields and leave a result unset when its registry
 * key or value is missing. An exception stops only the reader it occurs in; it is logged unless
 * IsInstaller is set, and the static IsException flag is raised.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace InstallInfoGenerator
{
    class Framework
    {
        #region Fields
        /// <summary>
        /// Scratch fields reused by all three readers, so a value can persist from an earlier
        /// reader until it is overwritten.
        /// </summary>
        string path;
        string version;
        /// <summary>
        /// Holds the SDK v8.1A InstallationFolder; a non-empty value moves the VisualStudio lookup
        /// in Framework40 to 12.0.
        /// </summary>
        string isFramework451installedPath;
        RegistryKey key;
        public string framework20installedVersion;
        public string isFramework20MSBuildinstalledPath;
        string isFramework20AssembliesinstalledPath;
        public string framework35installedVersion;
        public string isFramework35MSBuildinstalledPath;
        string isFramework35AssembliesinstalledPath;
        public string framework40installedVersion;
        public string isFramework40MSBuildinstalledPath;
        string isFramework40AssembliesinstalledPath;
        public string isFramework20ServicePackVersion;
        public string isFramework35ServicePackVersion;
        public string isFramework40ServicePackVersion;
        /// <summary>
        /// Static, so it is shared by every instance and stays true once any reader sets it.
        /// </summary>
        public static bool IsException = false;
        #endregion
        #region Properties
        /// <summary>
        /// When true, reader failures are neither printed nor logged, but IsException is still set.
        /// </summary>
        public bool IsInstaller
        {
            get;
            set;
        }
        #endregion

        #region Methods
        /// <summary>
        /// To get .NET Framework installed paths and its version.
        /// </summary>
        public void Frameworkinstalled()
        {
            // XMLParse must run last, because it reads every field that the three readers fill.
            Framework20();
            Framework35();
            Framework40();
            XMLParse();
        }
        /// <summary>
        /// To get .NET Framework 2.0 installed paths and its version.
        /// </summary>
        public void Framework20()
        {
            try
            {
                //To Get service pack version and version of Fremework.
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v2.0.50727");
                if (key != null)
                {
                    version = (string)key.GetValue("Version");
                    // SP is read as an object and turned into text, so a numeric 2 becomes "2"; if
                    // the value is missing, the null-conditional leaves null.
                    isFramework20ServicePackVersion = key.GetValue("SP")?.ToString();
                    // When only SP exists, the NDP subkey name is used as the version text.
                    if (version == null && isFramework20ServicePackVersion != null)
                    {
                        version = "v2.0.50727";
                    }
                    framework20installedVersion = version;
                }

                //To get the path of MSBuild.
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\MSBuild\\ToolsVersions\\2.0");
                if (key != null)
                {
                    path = (string)key.GetValue("MSBuildToolsPath");
                    if (!string.IsNullOrEmpty(path))
                    {
                        // The existence check inserts a backslash between folder and file, while
                        // the stored path joins them directly and relies on MSBuildToolsPath
                        // ending with a separator.
                        if (File.Exists(string.Format(@"{0}\Msbuild.exe", path)))
                        {
                            isFramework20MSBuildinstalledPath = path + "Msbuild.exe";
                        }
                    }
                }

                //To get the installation dir of Visual Studio
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\VisualStudio\\8.0");
                // Falls back to the 8.0Exp key when the 8.0 key is absent.
                if (key == null)//When Visual Studio Express edition installed.
                    key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\VisualStudio\\8.0Exp");
                if (key != null)
                {
                    path = (string)key.GetValue("InstallDir");
                    if (!string.IsNullOrEmpty(path))
                    {
                        if (Directory.Exists(path + "\\PublicAssemblies"))
                        {
                            // Recorded only when the PublicAssemblies folder exists on disk;
                            // otherwise the field keeps its previous value.
                            isFramework20AssembliesinstalledPath = path + "PublicAssemblies";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logging goes to InstallInfo.log in the current directory, appending with
                // separating blank lines or creating the file.
                if (!IsInstaller)
                {
                    Console.WriteLine(ex.Message);
                    if (File.Exists("InstallInfo.log"))
                    {
                        File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                    }
                    else
                    {
                        File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                    }
                }
                // Set whether or not the error was logged.
                IsException = true;
            }
        }
        /// <summary>
        /// To get .NET Framework 3.5 installed paths and its version.
        /// </summary>
        public void Framework35()
        {
            try
            {
                //To Get service pack version and version of Fremework.
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v3.5");
                if (key != null)
                {
                    // Unlike Framework20, no fallback version is supplied when only SP exists.
                    version = (string)key.GetValue("Version");
                    isFramework35ServicePackVersion = key.GetValue("SP")?.ToString();
                    framework35installedVersion = version;
                }

                //To get the path of MSBuild.
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\MSBuild\\ToolsVersions\\3.5");
                if (key != null)
                {
                    path = (string)key.GetValue("MSBuildToolsPath");
                    if (!string.IsNullOrEmpty(path))
                    {
                        if (File.Exists(string.Format(@"{0}\Msbuild.exe", path)))
                        {
                            isFramework35MSBuildinstalledPath = path + "Msbuild.exe";
                        }
                    }
                }

                //To get the installation dir of Visual Studio
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\VisualStudio\\9.0");
                // Only the 9.0 key is checked here; there is no fallback to an express-edition
                // key.
                if (key != null)
                {
                    path = (string)key.GetValue("InstallDir");
                    if (!string.IsNullOrEmpty(path))
                    {
                        if (Directory.Exists(path + "\\PublicAssemblies"))
                        {
                            isFramework35AssembliesinstalledPath = path + "PublicAssemblies";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (!IsInstaller)
                {
                    Console.WriteLine(ex.Message);
                    if (File.Exists("InstallInfo.log"))
                    {
                        File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                    }
                    else
                    {
                        File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                    }
                }
                IsException = true;
            }
        }
        /// <summary>
        /// To get .NET Framework 4.0 installed paths and its version.
        /// </summary>
        public void Framework40()
        {
            try
            {
                //To Get service pack version and version of Fremework.
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Client");
                if (key != null)
                {
                    version = (string)key.GetValue("Version");
                    // The v4 Client key is not asked for SP, so the service pack is an empty
                    // string whenever this key exists and stays null otherwise.
                    isFramework40ServicePackVersion = "";
                    framework40installedVersion = version;
                }

                //To get the path of MSBuild.
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\MSBuild\\ToolsVersions\\4.0");
                if (key != null)
                {
                    path = (string)key.GetValue("MSBuildToolsPath");
                    if (!string.IsNullOrEmpty(path))
                    {
                        if (File.Exists(string.Format(@"{0}\Msbuild.exe", path)))
                        {
                            isFramework40MSBuildinstalledPath = path + "Msbuild.exe";
                        }
                    }
                }
                // The VisualStudio key used when neither the SDK check nor a 4.5 version changes
                // it.
                string visualStudioRegistryValue = "10.0";
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v8.1A");
                if (key != null)
                {

                    isFramework451installedPath = (string)key.GetValue("InstallationFolder");
                    if (!string.IsNullOrEmpty(isFramework451installedPath))
                    {
                        visualStudioRegistryValue = "12.0";
                    }
                }
                //Below is the dotnet 4.5 installation version in machine. If 4.5 version exists then we need to get the visual studio path based on the 4.5 version.
                if (framework40installedVersion != null && framework40installedVersion.StartsWith("4.5") && visualStudioRegistryValue.Equals("12.0"))
                {
                    visualStudioRegistryValue = "12.0";
                }
                else if (framework40installedVersion != null && framework40installedVersion.StartsWith("4.5"))
                {
                    // Worked cases: "4.5.51209" gives "11.0" without the SDK folder and "12.0"
                    // with it; "4.0.30319" gives "12.0" with the SDK folder and "10.0" without,
                    // since only the SDK check applies.
                    visualStudioRegistryValue = "11.0";
                }
                
                //Get the Installation dir of visual studio which is installed based in the dotnet installation.
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\VisualStudio\\" + visualStudioRegistryValue);
                // Only this one VisualStudio key is tried; if it is absent, the PublicAssemblies
                // path stays unset.
                if (key != null)
                {
                    path = (string)key.GetValue("InstallDir");
                    if (!string.IsNullOrEmpty(path))
                    {
                        if (Directory.Exists(path + "\\PublicAssemblies"))
                        {
                            isFramework40AssembliesinstalledPath = path + "PublicAssemblies";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (!IsInstaller)
                {
                    Console.WriteLine(ex.Message);
                    if (File.Exists("InstallInfo.log"))
                    {
                        File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                    }
                    else
                    {
                        File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                    }
                }
                IsException = true;
            }
        }
        /// <summary>
        /// To update installed Framework versions and path in Xml file.
        /// </summary>
        public void XMLParse()
        {
            ////Update Framework 4.0 details in InstallInfo.xml file
            string xmlLocation = "Framework40";
            // Each call uses a new XMLParser. Sections are written in the order 4.0, 3.5, 2.0,
            // each with the same four field names, and a value may be null when a reader found
            // nothing or failed.
            new XMLParser().XMLParses(xmlLocation, "Version", framework40installedVersion);
            new XMLParser().XMLParses(xmlLocation, "ServicePack", isFramework40ServicePackVersion);
            new XMLParser().XMLParses(xmlLocation, "MSBuild", isFramework40MSBuildinstalledPath);
            new XMLParser().XMLParses(xmlLocation, "PublicAssmeblies", isFramework40AssembliesinstalledPath);

            ////Update Framework 3.5 details in InstallInfo.xml file
            xmlLocation = "Framework35";
            new XMLParser().XMLParses(xmlLocation, "Version", framework35installedVersion);
            new XMLParser().XMLParses(xmlLocation, "ServicePack", isFramework35ServicePackVersion);
            new XMLParser().XMLParses(xmlLocation, "MSBuild", isFramework35MSBuildinstalledPath);
            new XMLParser().XMLParses(xmlLocation, "PublicAssmeblies", isFramework35AssembliesinstalledPath);

            ////Update Framework 2.0 details in InstallInfo.xml file
            xmlLocation = "Framework20";
            new XMLParser().XMLParses(xmlLocation, "Version", framework20installedVersion);
            new XMLParser().XMLParses(xmlLocation, "ServicePack", isFramework20ServicePackVersion);
            new XMLParser().XMLParses(xmlLocation, "MSBuild", isFramework20MSBuildinstalledPath);
            new XMLParser().XMLParses(xmlLocation, "PublicAssmeblies", isFramework20AssembliesinstalledPath);

        }
        #endregion
    }
}
