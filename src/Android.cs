/*
 * Collects Android development tooling details from the local machine and hands them to XMLParser.
 * CheckAndroidSoftware runs three probes in a fixed order, and each probe stores its result in an
 * instance field. The first probe reads the IDE install path from the registry and the second
 * reads the Java development kit home from the registry. The third builds a comma-separated list
 * of SDK platform folder names, either from the registry or from a scan of well-known folders.
 * XMLParse then passes those fields on, so it must run after the probes or it sends nulls and an
 * empty string. Every probe catches its own exceptions, logs them to InstallInfo.log unless
 * IsInstaller is set, and raises the static IsException flag instead of throwing.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace InstallInfoGenerator
{
    class Android
    {
        private string path;
        /// <summary>
        /// Set by JDK to the JavaHome value of the matched version subkey; stays null when no
        /// subkey is found.
        /// </summary>
        public string isJDKInstalledPath;
        /// <summary>
        /// Holds the registry CurrentVersion, is replaced by "1.8" when that version has no subkey,
        /// and is reset to null when "1.8" is missing as well.
        /// </summary>
        public string jdkinstalledVersion;
        /// <summary>
        /// Accumulates platform folder names and is never cleared, so calling
        /// AndroidSDKInstalledPath a second time appends the same names again.
        /// </summary>
        private List<string> androidSDKDetails = new List<string>();
        private RegistryKey key;
        /// <summary>
        /// Comma-joined form of androidSDKDetails; stays empty when no platform folder matched.
        /// </summary>
        public string androidSDKVersions = string.Empty;
        private string isAndroidStudioInstalledPath;
        /// <summary>
        /// Static, so it is shared by every instance; each catch block in this class sets it to
        /// true rather than rethrowing.
        /// </summary>
        public static bool IsException;

        /// <summary>
        /// When true, the catch blocks skip writing InstallInfo.log but still set IsException.
        /// </summary>
        public bool IsInstaller
        {
            get;
            set;
        }

        /// <summary>
        /// The probe order only matters for XMLParse, which reads the fields the three probes fill.
        /// </summary>
        public void CheckAndroidSoftware()
        {
            AndroidStudio();
            JDK();
            AndroidSDKInstalledPath();
            XMLParse();
        }

        public void AndroidStudio()
        {
            try
            {
                // Checks the 64-bit registry view first and falls back to the 32-bit view, so the
                // key is found in whichever view it was written.
                key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                key = key.OpenSubKey("SOFTWARE\\Android Studio");
                if (key == null)
                {
                    key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                    key = key.OpenSubKey("SOFTWARE\\Android Studio");
                }
                if (key != null)
                {
                    // A missing or empty Path value leaves isAndroidStudioInstalledPath null,
                    // which XMLParse then passes on unchanged.
                    path = (string)key.GetValue("Path");
                    if (!string.IsNullOrEmpty(path))
                    {
                        isAndroidStudioInstalledPath = path;
                    }
                }
            }
            catch (Exception e)
            {
                // Each log entry holds the timestamp, the exception message and a 65-asterisk
                // separator. When the file already exists, the entry starts with two line breaks
                // so entries stay apart. The path is relative, so the log lands in the current
                // working directory.
                if (!IsInstaller)
                {
                    if (File.Exists("InstallInfo.log"))
                    {
                        File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                    }
                    else
                    {
                        File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                    }
                }
                IsException = true;
            }
        }

        public void JDK()
        {
            try
            {
                RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                key = key.OpenSubKey("SOFTWARE\\JavaSoft\\Java Development Kit");
                if (key == null)
                {
                    key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                    key = key.OpenSubKey("SOFTWARE\\JavaSoft\\Java Development Kit");
                }
                if (key != null)
                {

                    // Scanning the value names only tests whether CurrentVersion exists before it
                    // is read.
                    string[] valueNames = key.GetValueNames();
                    foreach (string valuename in valueNames)
                    {
                        if (valuename.Equals("CurrentVersion"))
                        {
                            jdkinstalledVersion = key.GetValue("CurrentVersion") as string;
                            RegistryKey subkey1 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                            // The version string becomes a subkey name, e.g. CurrentVersion "1.8"
                            // opens ...\Java Development Kit\1.8. The 64-bit view is again tried
                            // before the 32-bit one.
                            subkey1 = subkey1.OpenSubKey("SOFTWARE\\JavaSoft\\Java Development Kit\\" + jdkinstalledVersion);
                            if (subkey1 == null)
                            {
                                subkey1 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                                subkey1 = subkey1.OpenSubKey("SOFTWARE\\JavaSoft\\Java Development Kit\\" + jdkinstalledVersion);
                            }
                            if (subkey1 != null)
                            {
                                isJDKInstalledPath = subkey1.GetValue("JavaHome") as string;
                            }
                            else
                            {
                                // Fallback when the CurrentVersion subkey is absent in both views:
                                // the "1.8" subkey is tried instead. For example, CurrentVersion
                                // "11" with no "11" subkey but with a "1.8" one yields version
                                // "1.8" and that subkey's JavaHome.
                                jdkinstalledVersion = "1.8";
                                RegistryKey subkey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                                subkey = subkey.OpenSubKey("SOFTWARE\\JavaSoft\\Java Development Kit\\" + jdkinstalledVersion);
                                if (subkey == null)
                                {
                                    subkey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                                    subkey = subkey.OpenSubKey("SOFTWARE\\JavaSoft\\Java Development Kit\\" + jdkinstalledVersion);
                                }
                                if (subkey != null)
                                {
                                    isJDKInstalledPath = subkey.GetValue("JavaHome") as string;
                                }
                                else
                                {
                                    // Neither subkey exists, so the version is cleared while
                                    // isJDKInstalledPath keeps whatever value it already had.
                                    jdkinstalledVersion = null;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (!IsInstaller)
                {
                    if (File.Exists("InstallInfo.log"))
                    {
                        File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                    }
                    else
                    {
                        File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                    }
                }
                IsException = true;
            }

        }

        public void AndroidSDKInstalledPath()
        {
            try
            {
                RegistryKey key;
                string path = string.Empty;
                key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                // The path already names the WOW6432Node branch, so both views are asked for the
                // same literal subkey; the 32-bit view is consulted only when the 64-bit one
                // returns null.
                key = key.OpenSubKey("SOFTWARE\\WOW6432Node\\Android SDK Tools");
                if (key == null)
                {
                    key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                    key = key.OpenSubKey("SOFTWARE\\WOW6432Node\\Android SDK Tools");
                }
                if (key != null)
                {
                    path = key.GetValue("Path") as string;
                }
                else
                {
                    // Without a registry entry, an Android folder is looked for in this order:
                    // local app data, the 64-bit Program Files via %ProgramW6432%, the x86 Program
                    // Files, then roaming app data.
                    var folders = new string[] { Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                           Environment.ExpandEnvironmentVariables("%ProgramW6432%"),
                                           Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
                                               Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                                           };
                    foreach (string folderpath in folders)
                    {
                        var androidFolder = Path.Combine(folderpath, "Android");
                        if (Directory.Exists(androidFolder))
                        {
                            // Any top-level folder whose name contains "sdk" counts as an SDK
                            // root, but only if it has a platforms subfolder.
                            string[] sdkFolders = Directory.GetDirectories(androidFolder, "*sdk*", SearchOption.TopDirectoryOnly);
                            foreach (string sdkFolder in sdkFolders)
                            {
                                if (!Directory.Exists(sdkFolder + "\\platforms"))
                                    continue;
                                string[] platformFolders = Directory.GetDirectories(sdkFolder + "\\platforms", "*", SearchOption.TopDirectoryOnly);
                                foreach (String platformFolder in platformFolders)
                                {
                                    String platformVersion = Path.GetFileName(platformFolder);
                                    // A platform folder counts when its name contains at least one
                                    // digit, and the whole name is stored, e.g. "android-33"
                                    // rather than "33".
                                    Match match = Regex.Match(platformVersion, @"(\d+)");
                                    if (match.Success)
                                    {
                                        if (platformFolder != null)
                                        {
                                            androidSDKDetails.Add(platformVersion);
                                        }
                                    }
                                }
                            }
                        }                      
                        // The search stops at the first base folder that produced any platform.
                        // For example, finding android-30 and android-33 under local app data
                        // gives "android-30,android-33", and the later folders are not scanned.
                        if (androidSDKDetails.Count > 0)
                        {
                            androidSDKVersions = String.Join(",", androidSDKDetails.ToArray());
                            break;
                        }
                    }
                }
                // Only the registry branch can reach this, because path stays empty in the
                // folder-scan branch. A Path value with no platforms subfolder makes
                // GetDirectories throw, and the catch below logs that.
                if (!String.IsNullOrEmpty(path))
                {
                    String[] platformFolders = Directory.GetDirectories(path + "\\platforms", "*", SearchOption.TopDirectoryOnly);
                    foreach (String platformFolder in platformFolders)
                    {
                        String platformVersion = Path.GetFileName(platformFolder);
                        Match match = Regex.Match(platformVersion, @"(\d+)");
                        if (match.Success)
                        {
                            if (platformFolder != null)
                            {
                                androidSDKDetails.Add(platformVersion);
                            }
                        }
                    }
                    if (androidSDKDetails.Count > 0)
                    {
                        androidSDKVersions = String.Join(",", androidSDKDetails.ToArray());
                    }
                }
            }
            catch (Exception e)
            {
                if (!IsInstaller)
                {
                    if (File.Exists("InstallInfo.log"))
                    {
                        File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                    }
                    else
                    {
                        File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + e.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                    }
                }
                IsException = true;
            }
        }

        /// <summary>
        /// Sends the SDK list under the "Android" section and both install paths under the
        /// "AndroidStudio" section; a null field is passed as null.
        /// </summary>
        public void XMLParse()
        {
            string oper = "Android";
            new XMLParser().XMLParses(oper, "AndroidSDK", androidSDKVersions);

            oper = "AndroidStudio";
            new XMLParser().XMLParses(oper, "AndroidStudio", isAndroidStudioInstalledPath);
            new XMLParser().XMLParses(oper, "JDK", isJDKInstalledPath);

        }

    }
}
