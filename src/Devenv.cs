/*
 * Finds the development environments installed on the machine and writes what it finds into XML.
 * Instances from 2017 onward come from the Setup Configuration COM enumeration; older versions and
 * their Express editions come from InstallDir values under HKLM, confirmed by checking that the
 * executable exists. Updates for 2012, 2013 and 2015 are read from package version numbers in the
 * registry. DevenvInfo fills the instance fields and the list, and XMLParse then reads them, so
 * the two must run in that order, as IDE does. The 2017-or-later instances go into
 * InstallInfo.xml; every other result is handed to XMLParser under the "VSIDE" group.
 */
using Microsoft.Win32;
using Microsoft.VisualStudio.Setup.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace InstallInfoGenerator
{
    class Devenv
    {
        public static bool IsException = false;
        public static bool IsInstaller { get; set; }

        /// <summary>
        /// Completed 2017-or-later instances, filled by DevenvInfo and read again by XMLParse to
        /// split the instances into "DevEnvProd" and "NonDevEnvProd". It starts empty, so calling
        /// XMLParse alone writes no instance entries.
        /// </summary>
        public List<VS2017OrLaterDetails> vs2017OrLaterInstalledDetails = new List<VS2017OrLaterDetails>();
        /// <summary>
        /// Scratch holder for the InstallDir value of whichever registry key DevenvInfo is reading.
        /// Each probe overwrites it, so it only has meaning inside a single probe block.
        /// </summary>
        private String version;
        /// <summary>
        /// Scratch values for the subkey currently being scanned under an Updates key, overwritten
        /// for each subkey.
        /// </summary>
        private String packageName;
        private String packageVersion;
        /// <summary>
        /// Reassigned to each registry key that DevenvInfo opens in turn; it is null whenever the
        /// last OpenSubKey found no such key.
        /// </summary>
        private RegistryKey key;
        /// <summary>
        /// Full path of the first 2017 devenv-product instance that has a non-empty installed path,
        /// or null if there is none.
        /// </summary>
        public String is2017InstalledPath;
        public String is2019InstalledPath;
        public String is2019InstalledPathVersion;

        /// <summary>
        /// Path and version of the last non-preview 2022 devenv-product instance in enumeration
        /// order, because the 2022 loop does not stop at the first match.
        /// </summary>
        public String is2022InstalledPath;
        public String is2022InstalledPathVersion;

        /// <summary>
        /// Same as the 2022 pair, but for instances whose installed path contains "preview" in any
        /// letter case.
        /// </summary>
        public String is2022PreviewInstalledPath;
        public String is2022PreviewInstalledPathVersion;


        //VS2015 or later versions (also needed for 2013)
        public static string vs2017version;
        /// <summary>
        /// Full executable paths for the registry-detected products of this version. Each stays
        /// null unless the InstallDir value is non-empty and the executable exists in that
        /// directory.
        /// </summary>
        public String is2015installedPath;
        public String isVCSExpress2015installedPath;
        public String isVBExpress2015installedPath;
        public String isVWDExpress2015installedPath;
        public String isVSWinExpress2015installedPath;
        public String isWDExpress2015installedPath;

        public String is2013installedPath;
        public String isVCSExpress2013installedPath;
        public String isVBExpress2013installedPath;
        public String isVWDExpress2013installedPath;
        public String isVSWinExpress2013installedPath;
        public String isWDExpress2013installedPath;

        public String is2012installedPath;
        public String isVCSExpress2012installedPath;
        public String isVBExpress2012installedPath;
        public String isVWDExpress2012installedPath;
        public String isVSWinExpress2012installedPath;
        public String isWDExpress2012installedPath;
        public String isVPDExpress2012installedPath;

        public String is2010installedPath;
        public String isVCSExpress2010installedPath;
        public String isVBExpress2010installedPath;
        public String isVWDExpress2010installedPath;

        public String is2008installedPath;
        public String isVCSExpress2008installedPath;
        public String isVBExpress2008installedPath;
        public String isVWDExpress2008installedPath;

        public String is2005installedPath;
        public String isVCSExpress2005installedPath;
        public String isVBExpress2005installedPath;
        public String isVWDExpress2005installedPath;

        /// <summary>
        /// Each update field holds the matching version's devenv path once a package version part
        /// reaches the threshold for that update in DevenvInfo. isVS2013UpdatesInstalled is the
        /// field written under the "VS2013Update2" element in XMLParse.
        /// </summary>
        public String isVS2013UpdatesInstalled;
        public String isVS2013Update1Installed;
        public String isVS2013Update3Installed;
        public String isVS2013Update4Installed;
        public String isVS2013Update5Installed;
        public String isVS2012Update1Installed;
        public String isVS2012Update2Installed;
        public String isVS2012Update3Installed;
        public String isVS2012Update4Installed;
        public String isVS2015Update1Installed;
        public String isVS2015Update3Installed;
        //VS2015 or later versions

        #region VS2017 or later version

        [DllImport("Microsoft.VisualStudio.Setup.Configuration.Native.dll", EntryPoint = "GetSetupConfiguration", ExactSpelling = true)]
        private static extern int GetSetupConfiguration([MarshalAs(UnmanagedType.Interface)] out ISetupConfiguration configuration, IntPtr reserved);

        #endregion

        /// <summary>
        /// Runs detection and then output. XMLParse depends on the fields and list that DevenvInfo
        /// fills, so this order is required.
        /// </summary>
        public void IDE()
        {
            DevenvInfo();
            XMLParse();
        }

        /// <summary>
        /// Fills every detection field in three stages: 2017-or-later instances from the setup
        /// enumeration, InstallDir probes under HKLM for 2005 to 2015 and their Express editions,
        /// and update scans for 2012, 2013 and 2015. The update scans copy the devenv paths found
        /// earlier, so they must run after the probes.
        /// </summary>
        public void DevenvInfo()
        {
            #region VS2017 or later versions

            // Replaces any list from an earlier call. On an enumeration failure this gives an
            // empty list, and every 2017-or-later field below then stays unset.
            vs2017OrLaterInstalledDetails = GetVS2017OrLaterInstallationDetails();

            // Only entries flagged as devenv products are used, and they are sorted by the year
            // text in DisplayName, compared case-insensitively. A name containing both "2019" and
            // "2022" would land in both lists.
            List<VS2017OrLaterDetails> vs2022InstalledDetails = vs2017OrLaterInstalledDetails.Where(p => p.devEnvProd && p.DisplayName.ToLower().Contains("2022")).ToList();
            List<VS2017OrLaterDetails> vs2019InstalledDetails = vs2017OrLaterInstalledDetails.Where(p => p.devEnvProd && p.DisplayName.ToLower().Contains("2019")).ToList();
            List<VS2017OrLaterDetails> vs2017InstalledDetails = vs2017OrLaterInstalledDetails.Where(p => p.devEnvProd && p.DisplayName.ToLower().Contains("2017")).ToList();

           
            // The first instance with a non-empty installed path wins and the loop stops. Later
            // 2017 instances are ignored here, but XMLParse still writes them.
            foreach (VS2017OrLaterDetails vs2017details in vs2017InstalledDetails)
            {
                if (!string.IsNullOrEmpty(vs2017details.InstalledPath))
                {
                    is2017InstalledPath = vs2017details.InstalledPath;
                    break;
                }
            }

            // Same rule as 2017, but the instance's UpdateVersion is also kept.
            foreach (VS2017OrLaterDetails vs2019details in vs2019InstalledDetails)
            {
                if (!string.IsNullOrEmpty(vs2019details.InstalledPath))
                {
                    is2019InstalledPath = vs2019details.InstalledPath;
                    is2019InstalledPathVersion = vs2019details.UpdateVersion;
                    break;
                }
            }

            // There is no break here, so every 2022 instance is checked and the last one of each
            // kind overwrites the earlier ones. This lets one preview and one release instance be
            // recorded side by side.
            foreach (VS2017OrLaterDetails vs2022details in vs2022InstalledDetails)
            {
                if (!string.IsNullOrEmpty(vs2022details.InstalledPath))
                {
                    // Preview versus release is decided only from the installed path, not from the
                    // display name.
                    if (vs2022details.InstalledPath.ToLower().Contains("preview"))
                    {
                        is2022PreviewInstalledPath = vs2022details.InstalledPath;
                        is2022PreviewInstalledPathVersion = vs2022details.UpdateVersion;
                    }
                    else
                    {
                        is2022InstalledPath = vs2022details.InstalledPath;
                        is2022InstalledPathVersion = vs2022details.UpdateVersion;
                    }
                }
            }

            #endregion


            #region for VS2013 and later versions

            // Each probe below follows the same pattern: open a version key under HKLM, read
            // InstallDir, check that the named executable exists in that directory, and only then
            // store the path. A missing key, a missing or empty value, or a missing file leaves
            // the field null.
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\14.0");
            if (key != null)
            {
                // The cast assumes InstallDir is a string value; a value of another registry type
                // would throw here, and DevenvInfo does not catch it.
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    // The existence check joins the directory and the file with a backslash, while
                    // the stored path below appends the executable name directly to InstallDir.
                    if (File.Exists(String.Format(@"{0}\{1}", version, "devenv.exe")))
                    {
                        is2015installedPath = version + "devenv.exe";
                    }
                }
            }
            // The Express probes for 14.0 differ from the devenv probe only in the product key
            // name and the executable they look for.
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VCSExpress\14.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VCSExpress.exe")))
                    {
                        isVCSExpress2015installedPath = version + "VCSExpress.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VBExpress\14.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VBExpress.exe")))
                    {
                        isVBExpress2015installedPath = version + "VBExpress.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VWDExpress\14.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VWDExpress.exe")))
                    {
                        isVWDExpress2015installedPath = version + "VWDExpress.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VSWinExpress\14.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VSWinExpress.exe")))
                    {
                        isVSWinExpress2015installedPath = version + "VSWinExpress.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\WDExpress\14.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "WDExpress.exe")))
                    {
                        isWDExpress2015installedPath = version + "WDExpress.exe";
                    }
                }
            }

            // The 12.0 block applies the same probe set to the 2013 fields; is2013installedPath is
            // copied later into the 2013 update fields.
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\12.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "devenv.exe")))
                    {
                        is2013installedPath = version + "devenv.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VCSExpress\12.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VCSExpress.exe")))
                    {
                        isVCSExpress2013installedPath = version + "VCSExpress.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VBExpress\12.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VBExpress.exe")))
                    {
                        isVBExpress2013installedPath = version + "VBExpress.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VWDExpress\12.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VWDExpress.exe")))
                    {
                        isVWDExpress2013installedPath = version + "VWDExpress.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VSWinExpress\12.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VSWinExpress.exe")))
                    {
                        isVSWinExpress2013installedPath = version + "VSWinExpress.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\WDExpress\12.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "WDExpress.exe")))
                    {
                        isWDExpress2013installedPath = version + "WDExpress.exe";
                    }
                }
            }
            #endregion

            // The 11.0 probes fill the 2012 fields and include one extra Express product,
            // VPDExpress, that the other versions do not probe.
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\11.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "devenv.exe")))
                    {
                        is2012installedPath = version + "devenv.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VCSExpress\11.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VCSExpress.exe")))
                    {
                        isVCSExpress2012installedPath = version + "VCSExpress.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VBExpress\11.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VBExpress.exe")))
                    {
                        isVBExpress2012installedPath = version + "VBExpress.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VWDExpress\11.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VWDExpress.exe")))
                    {
                        isVWDExpress2012installedPath = version + "VWDExpress.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VSWinExpress\11.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VSWinExpress.exe")))
                    {
                        isVSWinExpress2012installedPath = version + "VSWinExpress.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\WDExpress\11.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "WDExpress.exe")))
                    {
                        isWDExpress2012installedPath = version + "WDExpress.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VPDExpress\11.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VPDExpress.exe")))
                    {
                        isVPDExpress2012installedPath = version + "VPDExpress.exe";
                    }
                }
            }

            // The 10.0, 9.0 and 8.0 blocks probe only devenv and the VCS, VB and VWD Express
            // editions.
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\10.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "devenv.exe")))
                    {
                        is2010installedPath = version + "devenv.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VCSExpress\10.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VCSExpress.exe")))
                    {
                        isVCSExpress2010installedPath = version + "VCSExpress.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VBExpress\10.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VBExpress.exe")))
                    {
                        isVBExpress2010installedPath = version + "VBExpress.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VWDExpress\10.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VWDExpress.exe")))
                    {
                        isVWDExpress2010installedPath = version + "VWDExpress.exe";
                    }
                }
            }

            // The 9.0 keys are stored in the 2008 fields.
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\9.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "devenv.exe")))
                    {
                        is2008installedPath = version + "devenv.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VCSExpress\9.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VCSExpress.exe")))
                    {
                        isVCSExpress2008installedPath = version + "VCSExpress.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VBExpress\9.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VBExpress.exe")))
                    {
                        isVBExpress2008installedPath = version + "VBExpress.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VWDExpress\9.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VWDExpress.exe")))
                    {
                        isVWDExpress2008installedPath = version + "VWDExpress.exe";
                    }
                }
            }

            // The 8.0 keys are stored in the 2005 fields.
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\8.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "devenv.exe")))
                    {
                        is2005installedPath = version + "devenv.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VCSExpress\8.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VCSExpress.exe")))
                    {
                        isVCSExpress2005installedPath = version + "VCSExpress.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VBExpress\8.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VBExpress.exe")))
                    {
                        isVBExpress2005installedPath = version + "VBExpress.exe";
                    }
                }
            }
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VWDExpress\8.0");
            if (key != null)
            {
                version = (string)key.GetValue("InstallDir");
                if (!String.IsNullOrEmpty(version))
                {
                    if (File.Exists(String.Format(@"{0}\{1}", version, "VWDExpress.exe")))
                    {
                        isVWDExpress2005installedPath = version + "VWDExpress.exe";
                    }
                }
            }

            // Each subkey under this key is a package with PackageName and PackageVersion values.
            // A package counts only if its name contains "update", and its version parts are
            // compared with descending thresholds.
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Updates\Microsoft Visual Studio 2013\");
            if (key != null)
            {
                // Any exception, such as a subkey without a PackageName, lands in the empty catch
                // below and ends the scan of all remaining subkeys under this key. Fields set
                // before that point are kept.
                try
                {
                    // Every subkey is examined, so several update fields can be set if several
                    // update packages are present.
                    foreach (string name in key.GetSubKeyNames())
                    {
                        if (name != null)
                        {
                            // Each value opens the subkey again; a subkey that disappears between
                            // enumeration and opening makes OpenSubKey return null, which throws
                            // and ends the scan.
                            packageName = (string)key.OpenSubKey(name).GetValue("PackageName");
                            packageVersion = (string)key.OpenSubKey(name).GetValue("PackageVersion");

                            // Splits on dots and keeps only the parts that int.TryParse accepts,
                            // so the Convert.ToInt32 calls below cannot fail on format. A null
                            // PackageVersion gives one empty part, which is dropped, so no check
                            // runs.
                            string[] PackageVersionParts = (packageVersion ?? "").Split('.').Where(part => int.TryParse(part, out _)).ToArray();
                            // The parts are tried in order, and the first part that meets any
                            // threshold sets one field and stops. For "12.0.30723", 12 and 0 meet
                            // nothing, 30723 fails the 40629 and 31101 tests and passes 30723, so
                            // only isVS2013Update3Installed is set.
                            foreach (string part in PackageVersionParts)
                            {
                                // The thresholds run from highest to lowest, so a single part sets
                                // only the highest update it reaches and never the lower ones as
                                // well.
                                if (packageName.ToLower().Contains("update") && Convert.ToInt32(part) >= 40629)
                                {
                                    // The stored value is the 2013 devenv path found earlier, so
                                    // it is null if that probe found nothing even when the update
                                    // package is present.
                                    isVS2013Update5Installed = is2013installedPath;
                                    break;
                                }
                                if (packageName.ToLower().Contains("update") && Convert.ToInt32(part) >= 31101)
                                {
                                    isVS2013Update4Installed = is2013installedPath;
                                    break;
                                }
                                if (packageName.ToLower().Contains("update") && Convert.ToInt32(part) >= 30723)
                                {
                                    isVS2013Update3Installed = is2013installedPath;
                                    break;
                                }
                                if (packageName.ToLower().Contains("update") && Convert.ToInt32(part) >= 30324)
                                {
                                    // A part from 30324 up to 30722 lands here, in the field that
                                    // XMLParse writes as "VS2013Update2".
                                    isVS2013UpdatesInstalled = is2013installedPath;
                                    break;
                                }
                                if (packageName.ToLower().Contains("update") && Convert.ToInt32(part) >= 30110)
                                {
                                    isVS2013Update1Installed = is2013installedPath;
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // The 2012 updates are scanned the same way with four thresholds, from 61030 down to
            // 51106. Each match copies is2012installedPath.
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Updates\Microsoft Visual Studio 2012\");
            if (key != null)
            {
                try
                {
                    foreach (string name in key.GetSubKeyNames())
                    {
                        if (name != null)
                        {
                            packageName = (string)key.OpenSubKey(name).GetValue("PackageName");
                            packageVersion = (string)key.OpenSubKey(name).GetValue("PackageVersion");

                            string[] PackageVersionParts = (packageVersion ?? "").Split('.').Where(part => int.TryParse(part, out _)).ToArray();
                            foreach (string part in PackageVersionParts)
                            {
                                // Example: for "11.0.60610" the parts 11 and 0 match nothing, and
                                // 60610 fails 61030 and passes 60610, so only
                                // isVS2012Update3Installed is set.
                                if (packageName.ToLower().Contains("update") && Convert.ToInt32(part) >= 61030)
                                {
                                    isVS2012Update4Installed = is2012installedPath;
                                    break;
                                }
                                if (packageName.ToLower().Contains("update") && Convert.ToInt32(part) >= 60610)
                                {
                                    isVS2012Update3Installed = is2012installedPath;
                                    break;
                                }
                                if (packageName.ToLower().Contains("update") && Convert.ToInt32(part) >= 60315)
                                {
                                    isVS2012Update2Installed = is2012installedPath;
                                    break;
                                }
                                if (packageName.ToLower().Contains("update") && Convert.ToInt32(part) >= 51106)
                                {
                                    isVS2012Update1Installed = is2012installedPath;
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // The 2015 Updates key is scanned twice, once for each 2015 update field. The scans
            // are independent, so a high enough part sets both fields.
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Updates\Microsoft Visual Studio 2015\");
            if (key != null)
            {
                try
                {
                    foreach (string name in key.GetSubKeyNames())
                    {
                        if (name != null)
                        {
                            packageName = (string)key.OpenSubKey(name).GetValue("PackageName");
                            packageVersion = (string)key.OpenSubKey(name).GetValue("PackageVersion");

                            string[] PackageVersionParts = (packageVersion ?? "").Split('.').Where(part => int.TryParse(part, out _)).ToArray();
                            foreach (string part in PackageVersionParts)
                            {
                                // For "14.0.25420", the part 25420 reaches 24720, so Update1 is
                                // set here, and the second scan below sets Update3 as well.
                                if (packageName.ToLower().Contains("update") && Convert.ToInt32(part) >= 24720)
                                {
                                    isVS2015Update1Installed = is2015installedPath;
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            // Second pass over the same key, which checks only the Update3 threshold.
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Updates\Microsoft Visual Studio 2015\");
            if (key != null)
            {
                try
                {
                    foreach (string name in key.GetSubKeyNames())
                    {
                        if (name != null)
                        {
                            packageName = (string)key.OpenSubKey(name).GetValue("PackageName");
                            packageVersion = (string)key.OpenSubKey(name).GetValue("PackageVersion");

                            string[] PackageVersionParts = (packageVersion ?? "").Split('.').Where(part => int.TryParse(part, out _)).ToArray();
                            foreach (string part in PackageVersionParts)
                            {
                                // A part from 24720 up to 25419 sets Update1 but not Update3.
                                if (packageName.ToLower().Contains("update") && Convert.ToInt32(part) >= 25420)
                                {
                                    isVS2015Update3Installed = is2015installedPath;
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        #region VS2017 or later version

        /// <summary>
        /// Builds one entry for each completed 2017-or-later instance: instance id, installed path,
        /// display name, version and a devenv-product flag. Any failure before or during the
        /// enumeration returns the entries collected so far, which may be an empty list. A failure
        /// on one instance is logged and skips only that instance.
        /// </summary>
        public static List<VS2017OrLaterDetails> GetVS2017OrLaterInstallationDetails()
        {
            List<VS2017OrLaterDetails> vs2017OrLaterDetails = new List<VS2017OrLaterDetails>();
            try
            {
                // GetQuery returns null if SetupConfiguration cannot be created. The cast then
                // gives null and EnumAllInstances throws, which the outer catch turns into an
                // empty result.
                var query = GetQuery();

                var query2 = (ISetupConfiguration2)query;

                var e = query2.EnumAllInstances();

                var fetched = 0;
                // A one-slot buffer, so Next hands over one instance per call. The loop ends when
                // a call fetches zero.
                var instances = new ISetupInstance[1];

                do
                {
                    e.Next(1, instances, out fetched);

                    if (fetched > 0)
                    {
                        var instance = (ISetupInstance2)instances[0];

                        var state = instance.GetState();
                        // Only instances whose state includes every Complete flag are recorded;
                        // partial or damaged installs are skipped.
                        var isComplete = ((state & InstanceState.Complete) == InstanceState.Complete);

                        if (isComplete)
                        {
                            try
                            {
                                VS2017OrLaterDetails vs2017Details = new VS2017OrLaterDetails();

                                // Each getter is called again when its value is stored. Empty
                                // results leave the field at its default, so DisplayName can stay
                                // null.
                                if (!string.IsNullOrEmpty(instance.GetInstanceId()))
                                {
                                    vs2017Details.InstanceId = instance.GetInstanceId();
                                }
                                // The product path is joined to the installation path. For
                                // example, "C:\VS" and "Common7\IDE\devenv.exe" give
                                // "C:\VS\Common7\IDE\devenv.exe". With no product path, the bare
                                // installation directory is stored.
                                if (!string.IsNullOrEmpty(instance.GetInstallationPath()))
                                {
                                    if (!string.IsNullOrEmpty(instance.GetProductPath()))
                                    {
                                        vs2017Details.InstalledPath = Path.Combine(instance.GetInstallationPath(), instance.GetProductPath());
                                    }
                                    else
                                    {
                                        vs2017Details.InstalledPath = instance.GetInstallationPath();
                                    }
                                }
                                if (!string.IsNullOrEmpty(instance.GetDisplayName(0)))
                                {
                                    vs2017Details.DisplayName = instance.GetDisplayName(0);
                                }

                                // The version shown in the ini file next to the product is
                                // preferred. This static field is overwritten for each instance,
                                // so afterwards it holds the last instance's value.
                                vs2017version = GetVisualStudioAboutVersion(vs2017Details.InstalledPath);

                                // When the ini lookup gives nothing, the instance's installation
                                // version from the setup API is used instead.
                                if (string.IsNullOrEmpty(vs2017version))
                                {
                                    if (!string.IsNullOrEmpty(instance.GetInstallationVersion()))
                                    {
                                        vs2017Details.UpdateVersion = instance.GetInstallationVersion();
                                    }
                                }
                                else
                                {
                                    vs2017Details.UpdateVersion = vs2017version;
                                }

                                // The instance is marked as a devenv product when its product path
                                // names devenv.exe in any letter case. With no product path the
                                // flag keeps its default value.
                                if (!string.IsNullOrEmpty(instance.GetProductPath()))
                                {
                                    if (instance.GetProductPath().ToLower().Contains("devenv.exe"))
                                    {
                                        vs2017Details.devEnvProd = true;
                                    }
                                    else
                                    {
                                        vs2017Details.devEnvProd = false;
                                    }
                                }

                                // The entry is added only if every step above succeeded; a throw
                                // skips straight to the logging below.
                                vs2017OrLaterDetails.Add(vs2017Details);
                            }
                            catch (Exception ex)
                            {
                                // The log file is relative to the working directory. The first
                                // entry creates it without a leading blank line, and later entries
                                // are appended after two line breaks, each ending with a row of 65
                                // asterisks.
                                if (File.Exists("InstallInfo.log"))
                                {
                                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + System.DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                                }
                                else
                                {
                                    File.WriteAllText("InstallInfo.log", "Date Time : " + System.DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                                }
                            }
                        }
                    }
                } while (fetched > 0);

                // Reached once Next fetches nothing, after every completed instance has been
                // processed.
                return vs2017OrLaterDetails;
            }
            catch (Exception)
            {
                return vs2017OrLaterDetails;
            }
        }

        /// <summary>
        /// Creates the COM setup configuration object. On failure it returns null instead of
        /// throwing, and the caller's try block deals with that.
        /// </summary>
        static ISetupConfiguration GetQuery()
        {
            try
            {
                var query = new SetupConfiguration();

                return query;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the display version from devenv.isolation.ini in the same directory as the given
        /// file. It returns an empty string when the path is not an existing file, when the ini is
        /// missing, or when no line matches. Errors are logged rather than thrown.
        /// </summary>
        public static string GetVisualStudioAboutVersion(string devenvPath)
        {
            string version = string.Empty;
            try
            {
                // Existence is checked on the file itself, so a bare installation directory (the
                // path stored when there is no product path) gives an empty result.
                if (File.Exists(devenvPath))
                {
                    // The file name is dropped and the ini name is appended to the containing
                    // directory.
                    devenvPath = Path.GetDirectoryName(devenvPath);
                    string isolationFilePath = devenvPath + "\\devenv.isolation.ini";
                    if (File.Exists(isolationFilePath))
                    {
                        using (StreamReader sr = new StreamReader(isolationFilePath))
                        {
                            string line;
                            // Lines are read until the first match, which ends the search even if
                            // later lines also match.
                            while ((line = sr.ReadLine()) != null)
                            {
                                // The match is a case-insensitive substring test, so any line that
                                // contains the word counts, whatever else it holds.
                                if (line.ToLower().Contains("displayversion"))
                                {
                                    // Takes everything after the last '=' on the line. For
                                    // "DisplayVersion=1.2.3" this gives "1.2.3"; a matching line
                                    // with no '=' gives the whole line, because LastIndexOf
                                    // returns -1.
                                    version = line.Substring(line.LastIndexOf('=') + 1);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Uses the same log format as the per-instance handler in
                // GetVS2017OrLaterInstallationDetails.
                if (File.Exists("InstallInfo.log"))
                {
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + System.DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    File.WriteAllText("InstallInfo.log", "Date Time : " + System.DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
            }
            // Empty when nothing was found or an error was logged, which makes the caller fall
            // back to the setup API version.
            return version;
        }

        #endregion

        /// <summary>
        /// Writes out everything DevenvInfo found. The 2017-or-later instances go into
        /// InstallInfo.xml grouped by the product flag, and each older product or update field goes
        /// to XMLParser under a fixed element name. Fields that were never found are passed as
        /// null.
        /// </summary>
        public void XMLParse()
        {
            // Group name passed with every XMLParser call below.
            string filePath = "VSIDE";


            #region for VS2017 or later versions

            // An instance goes into exactly one of the two groups, decided by devEnvProd. An empty
            // group is skipped, so its XML nodes are not touched.
            List<VS2017OrLaterDetails> devEnvProdDetails = vs2017OrLaterInstalledDetails.Where(p => p.devEnvProd == true).ToList();
            if (devEnvProdDetails.Count > 0)
            {
                XMLParseVS2017OrLaterInstalled(devEnvProdDetails, "DevEnvProd");
            }

            List<VS2017OrLaterDetails> nonDevEnvProdDetails = vs2017OrLaterInstalledDetails.Where(p => p.devEnvProd == false).ToList();
            if (nonDevEnvProdDetails.Count > 0)
            {
                XMLParseVS2017OrLaterInstalled(nonDevEnvProdDetails, "NonDevEnvProd");
            }
            #endregion

            #region for VS2013 and later versions

            // A new XMLParser is created for each value. The name in the second argument is the
            // one the output uses, independent of the field's own name.
            new XMLParser().XMLParses(filePath, "VS2015", is2015installedPath);
            new XMLParser().XMLParses(filePath, "VS2015Update1", isVS2015Update1Installed);
            new XMLParser().XMLParses(filePath, "VS2015Update3", isVS2015Update3Installed);
            new XMLParser().XMLParses(filePath, "VCSExpress2015", isVCSExpress2015installedPath);
            new XMLParser().XMLParses(filePath, "VBExpress2015", isVBExpress2015installedPath);
            new XMLParser().XMLParses(filePath, "VWDExpress2015", isVWDExpress2015installedPath);
            new XMLParser().XMLParses(filePath, "VSWinExpress2015", isVSWinExpress2015installedPath);
            new XMLParser().XMLParses(filePath, "WDExpress2015", isWDExpress2015installedPath);

            new XMLParser().XMLParses(filePath, "VS2013", is2013installedPath);
            // isVS2013UpdatesInstalled is the field written under "VS2013Update2".
            new XMLParser().XMLParses(filePath, "VS2013Update2", isVS2013UpdatesInstalled);
            new XMLParser().XMLParses(filePath, "VS2013Update1", isVS2013Update1Installed);
            new XMLParser().XMLParses(filePath, "VS2013Update3", isVS2013Update3Installed);
            new XMLParser().XMLParses(filePath, "VS2013Update4", isVS2013Update4Installed);
            new XMLParser().XMLParses(filePath, "VS2013Update5", isVS2013Update5Installed);
            new XMLParser().XMLParses(filePath, "VCSExpress2013", isVCSExpress2013installedPath);
            new XMLParser().XMLParses(filePath, "VBExpress2013", isVBExpress2013installedPath);
            new XMLParser().XMLParses(filePath, "VWDExpress2013", isVWDExpress2013installedPath);
            new XMLParser().XMLParses(filePath, "VSWinExpress2013", isVSWinExpress2013installedPath);
            new XMLParser().XMLParses(filePath, "WDExpress2013", isWDExpress2013installedPath);
            //for VS2013 and later versions

            new XMLParser().XMLParses(filePath, "VS2012", is2012installedPath);
            // The 2012 update elements are written in the order Update2, Update1, Update3,
            // Update4, and the Express editions follow.
            new XMLParser().XMLParses(filePath, "VS2012Update2", isVS2012Update2Installed);
            new XMLParser().XMLParses(filePath, "VS2012Update1", isVS2012Update1Installed);
            new XMLParser().XMLParses(filePath, "VS2012Update3", isVS2012Update3Installed);
            new XMLParser().XMLParses(filePath, "VS2012Update4", isVS2012Update4Installed);
            new XMLParser().XMLParses(filePath, "VCSExpress2012", isVCSExpress2012installedPath);
            new XMLParser().XMLParses(filePath, "VBExpress2012", isVBExpress2012installedPath);
            new XMLParser().XMLParses(filePath, "VWDExpress2012", isVWDExpress2012installedPath);
            new XMLParser().XMLParses(filePath, "VSWinExpress2012", isVSWinExpress2012installedPath);
            new XMLParser().XMLParses(filePath, "WDExpress2012", isWDExpress2012installedPath);
            new XMLParser().XMLParses(filePath, "VPDExpress2012", isVPDExpress2012installedPath);

            new XMLParser().XMLParses(filePath, "VS2010", is2010installedPath);
            new XMLParser().XMLParses(filePath, "VCSExpress2010", isVCSExpress2010installedPath);
            new XMLParser().XMLParses(filePath, "VBExpress2010", isVBExpress2010installedPath);
            new XMLParser().XMLParses(filePath, "VWDExpress2010", isVWDExpress2010installedPath);

            new XMLParser().XMLParses(filePath, "VS2008", is2008installedPath);
            new XMLParser().XMLParses(filePath, "VCSExpress2008", isVCSExpress2008installedPath);
            new XMLParser().XMLParses(filePath, "VBExpress2008", isVBExpress2008installedPath);
            new XMLParser().XMLParses(filePath, "VWDExpress2008", isVWDExpress2008installedPath);

            new XMLParser().XMLParses(filePath, "VS2005", is2005installedPath);
            new XMLParser().XMLParses(filePath, "VCSExpress2005", isVCSExpress2005installedPath);
            new XMLParser().XMLParses(filePath, "VBExpress2005", isVBExpress2005installedPath);
            new XMLParser().XMLParses(filePath, "VWDExpress2005", isVWDExpress2005installedPath);
        }

        /// <summary>
        /// Adds one Instance element for each entry under the matching year's node and saves the
        /// file in place. InstallInfo.xml must already exist and, for each year that appears in a
        /// display name, must contain a descendant named attributeName under that year's element;
        /// otherwise the [0] lookup finds no node and the call throws.
        /// </summary>
        public static void XMLParseVS2017OrLaterInstalled(List<VS2017OrLaterDetails> vs2017OrLaterDetails, string attributeName)
        {
            // Relative to the working directory, so the file is loaded and saved wherever the
            // process is running.
            String filePath = "InstallInfo.xml";
            System.Xml.XmlDocument tempdoc = new System.Xml.XmlDocument();
            tempdoc.Load(filePath);
            System.Xml.XmlElement instanceElement, instanceChildElement;
            string instanceString = "Instance";
            string idString = "Id";
            // The node lists are selected once before the loop. Only the first match for each year
            // receives new instances.
            System.Xml.XmlNodeList selectedVS2017XMLLangChildNode = tempdoc.SelectNodes("//VS2017//" + attributeName);
            System.Xml.XmlNodeList selectedVS2019XMLLangChildNode = tempdoc.SelectNodes("//VS2019//" + attributeName);
            System.Xml.XmlNodeList selectedVS2022XMLLangChildNode = tempdoc.SelectNodes("//VS2022//" + attributeName);

            // The document holds no check for existing entries, so calling this twice adds the
            // same instances a second time.
            foreach (VS2017OrLaterDetails vs2017Details in vs2017OrLaterDetails)
            {
                // Id takes the instance id, which may be null when the setup API returned none.
                // The three children hold the text stored in the entry.
                instanceElement = tempdoc.CreateElement(instanceString);
                instanceElement.SetAttribute(idString, vs2017Details.InstanceId);

                instanceChildElement = tempdoc.CreateElement("DisplayName");
                instanceChildElement.InnerText = vs2017Details.DisplayName;
                instanceElement.AppendChild(instanceChildElement);

                instanceChildElement = tempdoc.CreateElement("UpdateVersion");
                instanceChildElement.InnerText = vs2017Details.UpdateVersion;
                instanceElement.AppendChild(instanceChildElement);

                instanceChildElement = tempdoc.CreateElement("InstalledPath");
                instanceChildElement.InnerText = vs2017Details.InstalledPath;
                instanceElement.AppendChild(instanceChildElement);

                // The years are tested in the order 2019, 2022, 2017. A node can have only one
                // parent, so a name containing two years ends up under the last matching node. A
                // name with no year leaves the element unattached, and it is not saved. A null
                // DisplayName throws here.
                if (vs2017Details.DisplayName.ToLower().Contains("2019"))
                {
                    selectedVS2019XMLLangChildNode[0].AppendChild(instanceElement);
                }
                if (vs2017Details.DisplayName.ToLower().Contains("2022"))
                {
                    selectedVS2022XMLLangChildNode[0].AppendChild(instanceElement);
                }
                if (vs2017Details.DisplayName.ToLower().Contains("2017"))
                {
                    selectedVS2017XMLLangChildNode[0].AppendChild(instanceElement);
                }
            }
            // The whole document is written back, including the instances appended above.
            tempdoc.Save(filePath);
        }

        #endregion
    }
}
