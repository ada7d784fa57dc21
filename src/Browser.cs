/*
 * Reads installed browser versions from the local machine's registry and passes them to XMLParser
 * under a "Browsers" section. Browsers runs the five probes and then XMLParse, which must come
 * last because it only reads the private version fields the probes set. The probes share the
 * Version, Path and key fields as scratch space, each overwriting what the previous one left, so
 * only the is...installedVersion fields carry results. Every probe reads one fixed HKLM subkey
 * under Wow6432Node with no view fallback. Each probe also catches its own exceptions, writes them
 * to InstallInfo.log and sets Program.IsException.
 */
using System;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;

namespace InstallInfoGenerator
{
    class Browser
    {
        #region Declare Variables

        /// <summary>
        /// Scratch value reused by every probe; after Browsers returns it holds whatever the last
        /// probe to touch it left.
        /// </summary>
        string Version;
        string Path;
        RegistryKey key;
        /// <summary>
        /// Each of these stays null when its browser's key or value is absent, and that null is
        /// what XMLParse passes on.
        /// </summary>
        private string isIEinstalledVersion;
        private string isFirefoxinstalledVersion;
        private string isChromeinstalledVersion;
        private string isOperainstalledVersion;
        private string isSafariinstalledVersion;
        #endregion

        #region Get Browsers Information from Local System
        /// <summary>
        /// Each probe writes only its own field, so their relative order does not change the
        /// results; XMLParse, however, has to follow them all.
        /// </summary>
        public void Browsers()
        {
            InternetExplorer();
            FireFox();
            Opera();
            Safari();
            GoogleChrome();
            XMLParse();
        }

        /// <summary>
        /// Method to fetch Microsoft Internet Explorer installed information from the local system
        /// </summary>
        public void InternetExplorer()
        {
            // The subkey path names the Wow6432Node branch explicitly and no other location is
            // tried, so a key present only elsewhere leaves the version null.
            try
            {
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Microsoft\\Internet Explorer");
                if (key != null)
                {
                    // Values are tried in the order svcVersion, svcUpdateVersion, Version, and the
                    // first non-empty one wins; e.g. a key holding only Version "9.0" gives "9.0".
                    Version = key.GetValue("svcVersion") as string;
                    if (!string.IsNullOrEmpty(Version))
                    {
                         isIEinstalledVersion = Version;
                    }
                    else
                    {
                        Version = key.GetValue("svcUpdateVersion") as string;
                        if (!string.IsNullOrEmpty(Version))
                        {
                                isIEinstalledVersion = Version;
                        }
                        else
                        {
                            Version = key.GetValue("Version") as string;
                            if (!string.IsNullOrEmpty(Version))
                            {
                                    isIEinstalledVersion = Version;
                            }
                        }
                    }
                    key.Close();
                }
            }
            catch (Exception e)
            {
                // Logging here does not check any installer flag, unlike the Android probes; the
                // entry format is the same.
                if (File.Exists("InstallInfo.log"))
                {
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                // Sets the flag on Program rather than a flag of this class.
                Program.IsException = true;
            }
        }

        /// <summary>
        /// Method to fetch GoogleChrome installed information from the local system
        /// </summary>
        public void GoogleChrome()
        {
            try
            {
                // The uninstall entry is matched by its exact key name, and its Version value is
                // used rather than anything read from the executable.
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Google Chrome");
                if (key != null)
                {
                    Version = key.GetValue("Version") as string;
                    if (!string.IsNullOrEmpty(Version))
                    {
                        isChromeinstalledVersion = Version;
                    }
                    key.Close();
                }
            }
            catch (Exception e)
            {
                if (File.Exists("InstallInfo.log"))
                {
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                Program.IsException = true;
            }
        }

        /// <summary>
        /// Method to fetch Mozilla FireFox installed information from the local system
        /// </summary>
        public void FireFox()
        {
            try
            {
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Mozilla\\Mozilla Firefox");
                if (key != null)
                {
                    // Only CurrentVersion is read; an empty or missing value counts as not
                    // installed.
                    Version = key.GetValue("CurrentVersion") as string;
                    if (!string.IsNullOrEmpty(Version))
                    {
                        isFirefoxinstalledVersion = Version;
                    }
                    key.Close();
                }
            }
            catch (Exception e)
            {
                if (File.Exists("InstallInfo.log"))
                {
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                Program.IsException = true;
            }
        }

        /// <summary>
        /// Method to fetch Opera browser installed information from the local system
        /// </summary>
        public void Opera()
        {
            try
            {
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Netscape\\Netscape Navigator\\Opera\\main");
                if (key != null)
                {
                    // Here the registry only supplies a folder; the version comes from the
                    // executable's product version resource.
                    Path = key.GetValue("install directory") as string;

                    if (!string.IsNullOrEmpty(Path))
                    {
                        // The version is read only when the process is 32-bit (4-byte pointers); a
                        // 64-bit process leaves isOperainstalledVersion null even if the key
                        // exists.
                        if (IntPtr.Size == 4)
                        {
                            // Plain concatenation, so the install directory value must already end
                            // with a path separator. Without one, the file name is glued onto the
                            // last folder name and File.Exists fails.
                            Path += "Opera.exe";
                            if (File.Exists(Path))
                            {
                                isOperainstalledVersion = FileVersionInfo.GetVersionInfo(Path).ProductVersion;
                            }
                        }
                    }
                    key.Close();
                }
            }
            catch (Exception e)
            {
                if (File.Exists("InstallInfo.log"))
                {
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                Program.IsException = true;
            }

        }

        /// <summary>
        /// Method to fetch Safari browser installed information from the local system
        /// </summary>
        public void Safari()
        {
            try
            {
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Apple Computer, Inc.\\Safari");
                if (key != null)
                {
                    // Reads the Version value under the vendor's key; an empty or missing value
                    // leaves the field null.
                    Version = key.GetValue("Version") as string;
                    if (!string.IsNullOrEmpty(Version))
                    {
                        isSafariinstalledVersion = Version;
                    }
                    key.Close();
                }
            }
            catch (Exception e)
            {
                if (File.Exists("InstallInfo.log"))
                {
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                Program.IsException = true;
            }
        }
        #endregion

        #region Loading Information to InstallInfo.xml
        /// <summary>
        /// parse and update the browsers installed information
        /// </summary>
        public void XMLParse()
        {

            // Each browser gets its own XMLParser instance and one entry name, and a null version
            // is passed through unchanged.
            string oper = "Browsers";
            new XMLParser().XMLParses(oper, "IE", isIEinstalledVersion);
            new XMLParser().XMLParses(oper, "Firefox", isFirefoxinstalledVersion);
            new XMLParser().XMLParses(oper, "Opera", isOperainstalledVersion);
            new XMLParser().XMLParses(oper, "Safari", isSafariinstalledVersion);
            new XMLParser().XMLParses(oper, "Chrome", isChromeinstalledVersion); 

        }
        #endregion
    }
}
