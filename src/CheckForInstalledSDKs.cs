/*
 * Probes the local machine for installed .NET Framework, Windows, Silverlight and .NET Core / .NET
 * SDKs, and reports what it finds. Each probe reads a registry key under HKEY_LOCAL_MACHINE, or an
 * "Uninstall" product list, and writes its result into a public string field. For .NET Core and
 * later, the output of "dotnet --list-sdks" serves as a fallback; it is captured once when the
 * object is built. SDKInstalled runs every probe in a fixed order and then calls XMLParse, which
 * hands each field to XMLParser under a tag name. XMLParse therefore has to run after the probes.
 */
using System;
using Microsoft.Win32;
using System.IO;

namespace InstallInfoGenerator
{
    /// <summary>
    /// Holds one probe result per field. The private fields key, productKey, Version and Path are
    /// scratch space shared by the probe methods, so a probe's result is only meaningful in the
    /// public field it assigns.
    /// </summary>
    class SDK
    {
        public static bool IsException = false;

        public bool IsInstaller { get; set; }


        /// <summary>
        /// Reassigned by every registry probe to the key it just opened; no probe reads a value
        /// left here by another.
        /// </summary>
        private RegistryKey key;
        private RegistryKey productKey;
        /// <summary>
        /// Version and Path hold the last raw registry value read by whichever probe ran most
        /// recently. Silverlight probes store install paths in Version, so neither field has a
        /// stable meaning between calls.
        /// </summary>
        private string Version;
        private string Path;

        /// <summary>
        /// Set by Windows10SDK. The version field always ends in ".0" when assigned, and both stay
        /// null when the v10.0 key is absent.
        /// </summary>
        public string isWindows10SDkinstalledPath;
        public string isWindows10SDkinstalledVersion;

        /// <summary>
        /// Install paths and gacutil.exe locations. Each is left null unless its registry key
        /// exists and, for the GAC fields, the gacutil.exe file is also found on disk.
        /// </summary>
        public string isSilverlight30SDKinstalledPath;
        public string isSilverlight40SDKinstalledPath;
        public string isSilverlight50SDKinstalledPath;
        public string is2005SDkinstalledPath;
        public string is2008SDkinstalledPath;
        public string is2010SDkinstalledPath;
        public string is2005SDkGacinstalledPath;
        public string is2008SDkGacinstalledPath;
        public string is2010SDkGac40installedPath;
        public string is2010SDkGac20installedPath;
        public string is2012SDkinstalledPath;
        public string is2012SDkGacinstalledPath;
        public string is2013SDkinstalledPath;
        public string is2013SDkGacinstalledPath;
        public string is2015SDkinstalledPath;
        public string is2015SDkGacinstalledPath;
        public string is2017SDkGacinstalledPath;
        public string is2019SDkGacinstalledPath;
        public string is2022SDkGacinstalledPath;

        /// <summary>
        /// These start as string.Empty rather than null. Each probe below tests
        /// string.IsNullOrEmpty on its own field to decide whether to run the dotnet CLI fallback,
        /// and a value once set is never cleared.
        /// </summary>
        public string installedVersionASPNETCore2015RC2orHigher = string.Empty;
        public string isASPNETCore20Installed = string.Empty;
        public string isASPNETCore21Installed = string.Empty;
        public string isASPNETCore114OrLaterInstalled = string.Empty;

        public string isNETCore3_0Installed = string.Empty;
        public string isNETCore31Installed = string.Empty;
        public string isNET50Installed = string.Empty;
        public string isNET60Installed = string.Empty;
        /// <summary>
        /// Field initializers cannot call instance methods, which is why the helper is static. As a
        /// result, every new SDK instance launches "dotnet --list-sdks" once during construction,
        /// before any probe runs. The fallbacks below all split this same string.
        /// </summary>
        public string dotNetSDKVersionDetails = GetNetCoreSdkDetailsUsingCommandPrompt();

        /// <summary>
        /// Runs every probe and then publishes the results. Probes that write the same field run in
        /// an order where the later call wins, so reordering these lines can change which SDK gets
        /// reported.
        /// </summary>
        public void SDKInstalled()
        {
            // Plain InstallationFolder lookups, one per SDK registry key. Each writes a different
            // field, so their relative order does not matter.
            DotNETSDK46();
            DotNETSDK451();
            DotNETSDK45();
            DotNETSDK40();
            DotNETSDK35();
            DotNETSDK20();

            //4.7.1 first: the 4.7.2 tools, where found, take its place
            SDK471GACUtilForVS2022();
            // Runs after the 4.7.1 call so that, when both 4.7.1 and 4.7.2 keys carry gacutil.exe,
            // is2022SDkGacinstalledPath ends up pointing at the 4.7.2 tools.
            SDK472GACUtilForVS2022();
            SDK471GACUtil();
            // Same 4.7.1-then-4.7.2 ordering, this time for is2019SDkGacinstalledPath, which ends
            // up holding the same path as the VS2022 field.
            SDK472GACUtil();
            SDK462GACUtil();
            SDK46GACUtil();
            SDK451GACUtil();
            SDK45GACUtil();
            // Both of these read the same v7.0A key. They look for gacutil.exe in two different
            // folders under it and fill two separate fields.
            SDK40GAC20Util();
            SDK40GAC40Util();
            SDK35GacUtil();
            SDK20GacUtil();


            // The three Silverlight probes each write their own field, so their order does not
            // matter.
            SilverlightSDK50();
            SilverlightSDK40();
            SilverlightSDK30();

            Windows10SDK();

            // These probes scan the Uninstall registry lists and fall back to
            // dotNetSDKVersionDetails. Each catches its own exceptions, so a failure in one does
            // not stop the rest.
            ASPNETWebTools2015RC1orHigher();
            ASPNETCore20Installed();
            ASPNETCore21Installed();
            ASPNETCore114OrLaterInstalled();
            NETCore3_0Installed();
            NETCore31Installed();
            NET50Installed();
            NET60Installed();
            // Must stay last: it reads every field the probes above have filled in.
            XMLParse();
        }


        /// <summary>
        /// Reads InstallationFolder from the .NETFramework v2.0 SDK key. The field is set only when
        /// the key exists and the value is non-empty; otherwise it stays null.
        /// </summary>
        public void DotNETSDK20()
        {

            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\.NETFramework\\v2.0");

            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                // A missing value comes back as null from GetValue, and the cast keeps it null;
                // both null and empty are skipped here.
                if (!String.IsNullOrEmpty(Path))
                {
                    is2005SDkinstalledPath = Path;
                }
            }
        }


        /// <summary>
        /// Same pattern as DotNETSDK20, using the Windows v6.0A SDK key and the VS2008 path field.
        /// </summary>
        public void DotNETSDK35()
        {
            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v6.0A");


            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (!String.IsNullOrEmpty(Path))
                {
                    is2008SDkinstalledPath = Path;
                }
            }
        }


        /// <summary>
        /// Same pattern, using the Windows v7.0A SDK key and the VS2010 path field.
        /// </summary>
        public void DotNETSDK40()
        {

            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v7.0A");

            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (!String.IsNullOrEmpty(Path))
                {
                    is2010SDkinstalledPath = Path;
                }
            }
        }


        /// <summary>
        /// Same pattern, using the Windows v8.0A SDK key and the VS2012 path field.
        /// </summary>
        public void DotNETSDK45()
        {
            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v8.0A");

            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (!String.IsNullOrEmpty(Path))
                {
                    is2012SDkinstalledPath = Path;
                }
            }
        }


        /// <summary>
        /// Same pattern, using the Windows v8.1A SDK key and the VS2013 path field.
        /// </summary>
        public void DotNETSDK451()
        {
            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v8.1A");

            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (!String.IsNullOrEmpty(Path))
                {
                    is2013SDkinstalledPath = Path;
                }
            }
        }


        /// <summary>
        /// Same pattern, using the NETFXSDK 4.6 key and the VS2015 path field.
        /// </summary>
        public void DotNETSDK46()
        {

            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\NETFXSDK\\4.6");

            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (!String.IsNullOrEmpty(Path))
                {
                    is2015SDkinstalledPath = Path;
                }
            }
        }


        
        /// <summary>
        /// Reads the install folder and ProductVersion from the Windows v10.0 SDK key. The version
        /// is normalized so that it always ends in ".0".
        /// </summary>
        public void Windows10SDK()
        {


            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v10.0");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                // Only a null check here, so an empty InstallationFolder is still stored, unlike
                // in the other path probes.
                if (Path != null)
                {
                    isWindows10SDkinstalledPath = Path;
                }
                Version = (string)key.GetValue("ProductVersion");
                if (!string.IsNullOrEmpty(Version))
                {
                    // Appends ".0" when missing. For example, "10.0.19041" becomes "10.0.19041.0",
                    // while "10.0.19041.0" is kept unchanged because it already ends in ".0".
                    if (!Version.EndsWith(".0"))
                    {
                        isWindows10SDkinstalledVersion = Version + ".0";
                    }
                    else
                    {
                        isWindows10SDkinstalledVersion = Version;
                    }
                }
            }
        }



        #region GAC UTIL

        /// <summary>
        /// Looks for bin\gacutil.exe under the .NETFramework v2.0 SDK folder and stores its full
        /// path only if the file exists.
        /// </summary>
        public void SDK20GacUtil()
        {

            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\.NETFramework\\v2.0");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                // The existence check inserts its own backslash after the folder, so it finds the
                // file whether or not InstallationFolder ends in one.
                if (!String.IsNullOrEmpty(Path) && File.Exists(String.Format(@"{0}\bin\gacutil.exe", Path)))//.NET 2.0 GAC
                {
                    // The stored path concatenates the folder with "bin\..." directly, with no
                    // separator. It is therefore well formed only when InstallationFolder ends in
                    // a backslash, e.g. "C:\SDK\v2.0\" + "bin\gacutil.exe" gives
                    // "C:\SDK\v2.0\bin\gacutil.exe". The same holds for every GAC probe below.
                    is2005SDkGacinstalledPath = Path + @"bin\gacutil.exe";
                }
            }
        }

        /// <summary>
        /// Same check against the Windows v6.0A key's bin folder, filling the VS2008 GAC field.
        /// </summary>
        public void SDK35GacUtil()
        {

            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v6.0A");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (!String.IsNullOrEmpty(Path) && File.Exists(String.Format(@"{0}\bin\gacutil.exe", Path)))//.NET 3.5 GAC
                {
                    is2008SDkGacinstalledPath = Path + @"bin\gacutil.exe";
                }
            }
        }


        /// <summary>
        /// Looks under the v8.0A SDK folder in "bin\NETFX 4.0 Tools" rather than in bin directly.
        /// </summary>
        public void SDK45GACUtil()
        {
            
            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v8.0A");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                // The doubled backslashes in this verbatim string reach the file system as "\\";
                // Windows path handling treats the repeated separators as one.
                if (!String.IsNullOrEmpty(Path) && File.Exists(String.Format(@"{0}\bin\\NETFX 4.0 Tools\\gacutil.exe", Path)))//.NET 4.5 GAC
                {
                    is2012SDkGacinstalledPath = Path + @"bin\NETFX 4.0 Tools\gacutil.exe";
                }
            }
        }

        /// <summary>
        /// Same as SDK45GACUtil, but with the v8.1A key and the "NETFX 4.5.1 Tools" folder, filling
        /// the VS2013 GAC field.
        /// </summary>
        public void SDK451GACUtil()
        {
            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v8.1A");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (!String.IsNullOrEmpty(Path) && File.Exists(String.Format(@"{0}\bin\\NETFX 4.5.1 Tools\\gacutil.exe", Path)))//.NET 4.5.1 GAC
                {
                    is2013SDkGacinstalledPath = Path + @"bin\NETFX 4.5.1 Tools\gacutil.exe";
                }
            }
        }

        /// <summary>
        /// Same pattern, using the NETFXSDK 4.6 key and the "NETFX 4.6 Tools" folder.
        /// </summary>
        public void SDK46GACUtil()
        {
            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\NETFXSDK\\4.6");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (!String.IsNullOrEmpty(Path) && File.Exists(String.Format(@"{0}\bin\\NETFX 4.6 Tools\\gacutil.exe", Path)))//.NET 4.6 GAC
                {
                    is2015SDkGacinstalledPath = Path + @"bin\NETFX 4.6 Tools\gacutil.exe";
                }
            }
        }

        /// <summary>
        /// Same pattern, using the NETFXSDK 4.6.2 key and the "NETFX 4.6.2 Tools" folder, filling
        /// the VS2017 GAC field.
        /// </summary>
        public void SDK462GACUtil()
        {
            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\NETFXSDK\\4.6.2");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (!String.IsNullOrEmpty(Path) && File.Exists(String.Format(@"{0}\bin\\NETFX 4.6.2 Tools\\gacutil.exe", Path)))//.NET 4.6.2 GAC
                {
                    is2017SDkGacinstalledPath = Path + @"bin\NETFX 4.6.2 Tools\gacutil.exe";
                }
            }
        }

        /// <summary>
        /// Fills is2019SDkGacinstalledPath from the 4.7.2 tools. When the 4.7.2 key exists but has
        /// no gacutil.exe, the field is left as it was, which may be a 4.7.1 result from an earlier
        /// call.
        /// </summary>
        public void SDK472GACUtil()
        {
            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\NETFXSDK\\4.7.2");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (!String.IsNullOrEmpty(Path) && File.Exists(String.Format(@"{0}\bin\\NETFX 4.7.2 Tools\\gacutil.exe", Path)))//.NET 4.7.2 GAC
                {
                    is2019SDkGacinstalledPath = Path + @"bin\NETFX 4.7.2 Tools\gacutil.exe";
                }
            }
            else
            {
                // Only when the 4.7.2 key itself is absent does this fall back to the 4.7.1 probe,
                // which writes the same field.
                SDK471GACUtil();
            }
        }

        /// <summary>
        /// Writes the same field as SDK472GACUtil, using the 4.7.1 key and tools folder. Calling it
        /// after the 4.7.2 probe would overwrite a 4.7.2 result.
        /// </summary>
        public void SDK471GACUtil()
        {
            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\NETFXSDK\\4.7.1");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (!String.IsNullOrEmpty(Path) && File.Exists(String.Format(@"{0}\bin\\NETFX 4.7.1 Tools\\gacutil.exe", Path)))//.NET 4.7.1 GAC
                {
                    is2019SDkGacinstalledPath = Path + @"bin\NETFX 4.7.1 Tools\gacutil.exe";
                }
            }
        }

        /// <summary>
        /// Identical logic to SDK472GACUtil, but the result goes to is2022SDkGacinstalledPath.
        /// </summary>
        public void SDK472GACUtilForVS2022()
        {
            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\NETFXSDK\\4.7.2");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (!String.IsNullOrEmpty(Path) && File.Exists(String.Format(@"{0}\bin\\NETFX 4.7.2 Tools\\gacutil.exe", Path)))//.NET 4.7.2 GAC
                {
                    is2022SDkGacinstalledPath = Path + @"bin\NETFX 4.7.2 Tools\gacutil.exe";
                }
            }
            else
            {
                // When the 4.7.2 key is absent, the 4.7.1 probe runs again for the VS2022 field.
                SDK471GACUtilForVS2022();
            }
        }

        /// <summary>
        /// 4.7.1 counterpart for the VS2022 field. It must run before SDK472GACUtilForVS2022 for
        /// the 4.7.2 path to take precedence.
        /// </summary>
        public void SDK471GACUtilForVS2022()
        {
            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\NETFXSDK\\4.7.1");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (!String.IsNullOrEmpty(Path) && File.Exists(String.Format(@"{0}\bin\\NETFX 4.7.1 Tools\\gacutil.exe", Path)))//.NET 4.7.1 GAC
                {
                    is2022SDkGacinstalledPath = Path + @"bin\NETFX 4.7.1 Tools\gacutil.exe";
                }
            }
        }

        /// <summary>
        /// Looks for gacutil.exe under "bin\NETFX 4.0 Tools" in the v7.0A folder and fills the
        /// GAC40 field.
        /// </summary>
        public void SDK40GAC40Util()
        {
            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v7.0A");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (!String.IsNullOrEmpty(Path) && File.Exists(String.Format(@"{0}\bin\\NETFX 4.0 Tools\\gacutil.exe", Path)))//.NET 4.0 GAC
                {
                    is2010SDkGac40installedPath = Path + @"bin\NETFX 4.0 Tools\gacutil.exe";
                }
            }
        }

        /// <summary>
        /// Looks for gacutil.exe directly under bin in the same v7.0A folder and fills the GAC20
        /// field. Both this probe and SDK40GAC40Util can succeed on one machine.
        /// </summary>
        public void SDK40GAC20Util()
        {
            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SDKs\\Windows\\v7.0A");
            if (key != null)
            {
                Path = (string)key.GetValue("InstallationFolder");
                if (!String.IsNullOrEmpty(Path) && File.Exists(String.Format(@"{0}\bin\gacutil.exe", Path)))//.NET 2.0 GAC
                {
                    is2010SDkGac20installedPath = Path + @"bin\gacutil.exe";
                }
            }
        }

        #endregion


        #region SILVERLIGHT SDKs

        /// <summary>
        /// Reads the "Install Path" value from a subkey that is also named "Install Path" under the
        /// Silverlight v3.0 SDK key.
        /// </summary>
        public void SilverlightSDK30()
        {
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SDKs\Silverlight\v3.0\Install Path");
            if (key != null)
            {
                // The install path is read into the shared Version field rather than Path; only
                // the public field below keeps it.
                Version = (string)key.GetValue("Install Path");
                if (!String.IsNullOrEmpty(Version))
                {
                    isSilverlight30SDKinstalledPath = Version;
                }
            }
        }

        /// <summary>
        /// Same lookup as SilverlightSDK30, for the v4.0 subkey.
        /// </summary>
        public void SilverlightSDK40()
        {
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SDKs\Silverlight\v4.0\Install Path");
            if (key != null)
            {
                Version = (string)key.GetValue("Install Path");
                if (!String.IsNullOrEmpty(Version))
                {
                    isSilverlight40SDKinstalledPath = Version;
                }
            }
        }

        /// <summary>
        /// Same lookup, for the v5.0 subkey.
        /// </summary>
        public void SilverlightSDK50()
        {
            key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SDKs\Silverlight\v5.0\Install Path");
            if (key != null)
            {
                Version = (string)key.GetValue("Install Path");
                if (!String.IsNullOrEmpty(Version))
                {
                    isSilverlight50SDKinstalledPath = Version;
                }
            }
        }
        #endregion

        #region ASP.NETWebTools
        /// <summary>
        /// Scans the native Uninstall list for a product whose name contains both ".net core" and
        /// "vs 2015 tooling" and whose version passes the test below. The first hit stores "name
        /// version" and ends the scan.
        /// </summary>
        public void ASPNETWebTools2015RC1orHigher()
        {
            // Any exception in here, such as a non-numeric version part hitting int.Parse or a
            // short version string hitting an index, is swallowed without logging, and the field
            // stays as it was.
            try
            {

            string productDisplayName = string.Empty;
            string versionNumber = string.Empty;

            string registrylocationUninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            key = Registry.LocalMachine.OpenSubKey(registrylocationUninstall);

            if (key != null)
            {
                // Subkeys are visited in the order GetSubKeyNames returns them; the first matching
                // product wins.
                foreach (string sub_key in key.GetSubKeyNames())
                {
                    //Reading installed Softwares from Microsoft Registry
                    productKey = Registry.LocalMachine.OpenSubKey(registrylocationUninstall + @"\" + sub_key);

                    if (productKey != null)
                    {
                        productDisplayName = (string)productKey.GetValue("DisplayName");
                        versionNumber = (string)productKey.GetValue("DisplayVersion");

                        if (!String.IsNullOrEmpty(productDisplayName) && !String.IsNullOrEmpty(versionNumber))
                        {
                            string[] ActualVersionnumberdata = null;
                            ActualVersionnumberdata = versionNumber.Split('.');

                            // Lowercasing both names makes the comparison case-insensitive.
                            if (productDisplayName.ToLower().Contains(".net core") && productDisplayName.ToLower().Contains("vs 2015 tooling"))
                            {
                                if ((int.Parse(ActualVersionnumberdata[1]) > 0) || (int.Parse(ActualVersionnumberdata[0])== 1 && ActualVersionnumberdata.Length > 3 && int.Parse(ActualVersionnumberdata[3]) >= 53 || int.Parse(ActualVersionnumberdata[0]) > 1 && int.Parse(ActualVersionnumberdata[1]) >= 0))
                                {
                                    installedVersionASPNETCore2015RC2orHigher = productDisplayName + " " + versionNumber;
                                    // Stops at the first match, so later Uninstall entries cannot
                                    // replace the stored value.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            }catch(Exception)
            {

            }
        }

        /// <summary>
        /// Looks first in the native Uninstall list for a "microsoft .net core" product whose name
        /// contains "2." and whose DisplayVersion is 2.0.x. If none is found, it falls back to the
        /// dotnet CLI SDK list.
        /// </summary>
        public void ASPNETCore20Installed()
        {
            try
            {
                string productDisplayName = string.Empty;
                string versionNumber = string.Empty;

                //check in registry
                // For .Net Core 2.0 
                string registrylocationUninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                key = Registry.LocalMachine.OpenSubKey(registrylocationUninstall);

                if (key != null)
                {
                    foreach (string sub_key in key.GetSubKeyNames())
                    {
                        //Reading installed Softwares from Microsoft Registry
                        productKey = Registry.LocalMachine.OpenSubKey(registrylocationUninstall + @"\" + sub_key);

                        if (productKey != null)
                        {
                            productDisplayName = (string)productKey.GetValue("DisplayName");
                            versionNumber = (string)productKey.GetValue("DisplayVersion");

                            if (!String.IsNullOrEmpty(productDisplayName) && !String.IsNullOrEmpty(versionNumber))
                            {
                                string[] ActualVersionnumberdata = null;
                                ActualVersionnumberdata = versionNumber.Split('.');

                                // The display name must contain "2." and the version must parse as
                                // major 2 and minor 0; for example, "2.0.3" passes and "2.1.0"
                                // fails.
                                if (productDisplayName.ToLower().Contains(@"microsoft .net core") && productDisplayName.ToLower().Contains("2.") && int.Parse(ActualVersionnumberdata[0]) == 2 && int.Parse(ActualVersionnumberdata[1]) == 0)
                                {
                                    isASPNETCore20Installed = productDisplayName + " " + versionNumber;
                                    break;
                                }
                            }
                        }
                    }
                }
                // The fallback runs only when the registry pass found nothing, so a registry hit
                // always takes precedence over the CLI output.
                if (string.IsNullOrEmpty(isASPNETCore20Installed))
                {
                    //these are all the version of SDK
                    string[] dotNetSDkVersions = null;
                    string sdkVersion = string.Empty;
                    string[] individualSDKVersion = null;
                    if (!String.IsNullOrEmpty(dotNetSDKVersionDetails))
                    {
                        // The captured output has its newlines already removed. For example,
                        // "2.1.500 [C:\dotnet\sdk]3.1.100 [C:\dotnet\sdk]" splits on "]" into
                        // "2.1.500 [C:\dotnet\sdk" and "3.1.100 [C:\dotnet\sdk".
                        dotNetSDkVersions = dotNetSDKVersionDetails.Split(new string[] { "]" }, StringSplitOptions.RemoveEmptyEntries);

                        if (dotNetSDkVersions.Length > 0)
                        {
                            foreach (string sdkVers in dotNetSDkVersions)
                            {
                                // Keeps the text before the last "[" and removes the spaces, so
                                // "2.1.500 [C:\dotnet\sdk" yields "2.1.500". A piece without "["
                                // gives LastIndexOf -1, Substring throws, and the catch below logs
                                // it.
                                sdkVersion = sdkVers.Substring(0, sdkVers.LastIndexOf("[")).Replace(" ", "");
                                if (!string.IsNullOrEmpty(sdkVersion))
                                {
                                    individualSDKVersion = sdkVersion.Split('.');
                                    // Unlike the registry pass, this accepts both 2.0 and 2.1
                                    // SDKs, so "2.1.500" is stored here as the bare version
                                    // string, without a product name.
                                    if (individualSDKVersion.Length > 0 && int.Parse(individualSDKVersion[0]) == 2)
                                    {
                                        // for Net Core 2.0 or 2.1
                                        if (int.Parse(individualSDKVersion[1]) == 0 || int.Parse(individualSDKVersion[1]) == 1)
                                        {
                                            isASPNETCore20Installed = sdkVersion;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Writes to InstallInfo.log in the current working directory. It appends with
                // leading blank lines when the file exists and creates it otherwise; each entry
                // ends with a 65-asterisk separator line.
                if (System.IO.File.Exists("InstallInfo.log"))
                {
                    System.IO.File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    System.IO.File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
            }

        }

        /// <summary>
        /// Same two-stage search as ASPNETCore20Installed, narrowed to 2.1. Registry hits store
        /// "name version", while CLI hits store only the SDK version.
        /// </summary>
        public void ASPNETCore21Installed()
        {
            try
            {
                string productDisplayName = string.Empty;
                string versionNumber = string.Empty;

                //check in registry
                //for .Net core 2.1
                string registrylocationUninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                key = Registry.LocalMachine.OpenSubKey(registrylocationUninstall);

                if (key != null)
                {
                    foreach (string sub_key in key.GetSubKeyNames())
                    {
                        //Reading installed Softwares from Microsoft Registry
                        productKey = Registry.LocalMachine.OpenSubKey(registrylocationUninstall + @"\" + sub_key);

                        if (productKey != null)
                        {
                            productDisplayName = (string)productKey.GetValue("DisplayName");
                            versionNumber = (string)productKey.GetValue("DisplayVersion");

                            if (!String.IsNullOrEmpty(productDisplayName) && !String.IsNullOrEmpty(versionNumber))
                            {
                                string[] ActualVersionnumberdata = null;
                                ActualVersionnumberdata = versionNumber.Split('.');

                                // The name must contain "2.1" and the version must parse as 2.1.x.
                                // For example, "Microsoft .NET Core SDK 2.1.500" with version
                                // "2.1.500" matches.
                                if (productDisplayName.ToLower().Contains(@"microsoft .net core") && productDisplayName.ToLower().Contains("2.1") && int.Parse(ActualVersionnumberdata[0]) == 2 && int.Parse(ActualVersionnumberdata[1]) == 1)
                                {
                                    isASPNETCore21Installed = productDisplayName + " " + versionNumber;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Runs the CLI fallback only when no 2.1 product was found in the registry.
                if (string.IsNullOrEmpty(isASPNETCore21Installed))
                {
                    // these are all the version of SDK
                    string[] dotNetSDkVersions = null;
                    string sdkVersion = string.Empty;
                    string[] individualSDKVersion = null;
                    if (!String.IsNullOrEmpty(dotNetSDKVersionDetails))
                    {
                        dotNetSDkVersions = dotNetSDKVersionDetails.Split(new string[] { "]" }, StringSplitOptions.RemoveEmptyEntries);
                        if (dotNetSDkVersions.Length > 0)
                        {
                            foreach (string sdkVers in dotNetSDkVersions)
                            {
                                sdkVersion = sdkVers.Substring(0, sdkVers.LastIndexOf("[")).Replace(" ", "");
                                if (!string.IsNullOrEmpty(sdkVersion))
                                {
                                    individualSDKVersion = sdkVersion.Split('.');
                                    // Requires major 2 and minor 1 exactly; "2.1.802" matches,
                                    // while "2.0.3" and "2.2.100" do not.
                                    if (individualSDKVersion.Length > 0 && int.Parse(individualSDKVersion[0]) == 2 && int.Parse(individualSDKVersion[1]) == 1)
                                    {
                                        // only for Net Core 2.1
                                        isASPNETCore21Installed = sdkVersion;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (System.IO.File.Exists("InstallInfo.log"))
                {
                    System.IO.File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    System.IO.File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
            }

        }

        /// <summary>
        /// Same two-stage search, accepting only 1.1 releases whose third version part is at least
        /// 4.
        /// </summary>
        public void ASPNETCore114OrLaterInstalled()
        {
            try
            {
                string productDisplayName = string.Empty;
                string versionNumber = string.Empty;


                //check in registry
                string registrylocationUninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                key = Registry.LocalMachine.OpenSubKey(registrylocationUninstall);

                if (key != null)
                {
                    foreach (string sub_key in key.GetSubKeyNames())
                    {
                        //Reading installed Softwares from Microsoft Registry
                        productKey = Registry.LocalMachine.OpenSubKey(registrylocationUninstall + @"\" + sub_key);

                        if (productKey != null)
                        {
                            productDisplayName = (string)productKey.GetValue("DisplayName");
                            versionNumber = (string)productKey.GetValue("DisplayVersion");

                            if (!String.IsNullOrEmpty(productDisplayName) && !String.IsNullOrEmpty(versionNumber))
                            {
                                string[] ActualVersionnumberdata = null;
                                ActualVersionnumberdata = versionNumber.Split('.');

                                // The third part must parse as at least 4. For example, "1.1.4"
                                // and "1.1.12" match, "1.1.3" does not, and a two-part version
                                // like "1.1" throws on the index and ends the method in the catch.
                                if (productDisplayName.ToLower().Contains(@"microsoft .net core") && productDisplayName.ToLower().Contains("1.1") && int.Parse(ActualVersionnumberdata[0]) == 1 && int.Parse(ActualVersionnumberdata[1]) == 1 && int.Parse(ActualVersionnumberdata[2]) >= 4)
                                {
                                    isASPNETCore114OrLaterInstalled = productDisplayName + " " + versionNumber;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (string.IsNullOrEmpty(isASPNETCore114OrLaterInstalled))
                {
                    // these are all the version of SDK
                    string[] dotNetSDkVersions = null;
                    string sdkVersion = string.Empty;
                    string[] individualSDKVersion = null;
                    if (!String.IsNullOrEmpty(dotNetSDKVersionDetails))
                    {
                        dotNetSDkVersions = dotNetSDKVersionDetails.Split(new string[] { "]" }, StringSplitOptions.RemoveEmptyEntries);
                        if (dotNetSDkVersions.Length > 0)
                        {
                            foreach (string sdkVers in dotNetSDkVersions)
                            {
                                sdkVersion = sdkVers.Substring(0, sdkVers.LastIndexOf("[")).Replace(" ", "");
                                if (!string.IsNullOrEmpty(sdkVersion))
                                {
                                    individualSDKVersion = sdkVersion.Split('.');
                                    // The same 1.1.4-or-later rule, applied to each CLI SDK
                                    // version string.
                                    if (individualSDKVersion.Length > 0 && int.Parse(individualSDKVersion[0]) == 1 && int.Parse(individualSDKVersion[1]) == 1 && int.Parse(individualSDKVersion[2]) >= 4)
                                    {
                                        // for Net Core 1.1.4 or higher  
                                        isASPNETCore114OrLaterInstalled = sdkVersion;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (System.IO.File.Exists("InstallInfo.log"))
                {
                    System.IO.File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    System.IO.File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
            }

        }


        /// <summary>
        /// Searches the WOW6432Node Uninstall list for a "microsoft .net core sdk" product at
        /// version 3.0.x, then falls back to the CLI list. It stores the bare version in both
        /// cases.
        /// </summary>
        public void NETCore3_0Installed()
        {
            try
            {
                string productDisplayName = string.Empty;
                string versionNumber = string.Empty;

                //check in registry
                string registrylocationUninstall = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
                // WOW6432Node holds the 32-bit Uninstall entries on 64-bit Windows. This probe
                // reads only that list and not the native one.
                key = Registry.LocalMachine.OpenSubKey(registrylocationUninstall);

                if (key != null)
                {
                    foreach (string sub_key in key.GetSubKeyNames())
                    {
                        //Reading installed Softwares from Microsoft Registry
                        productKey = Registry.LocalMachine.OpenSubKey(registrylocationUninstall + @"\" + sub_key);

                        if (productKey != null)
                        {
                            productDisplayName = (string)productKey.GetValue("DisplayName");
                            versionNumber = (string)productKey.GetValue("DisplayVersion");

                            if (!String.IsNullOrEmpty(productDisplayName) && !String.IsNullOrEmpty(versionNumber))
                            {
                                string[] ActualVersionnumberdata = null;
                                ActualVersionnumberdata = versionNumber.Split('.');

                                // Name checks plus major 3 and minor 0; for example, "3.0.100"
                                // matches and "3.1.100" does not.
                                if (productDisplayName.ToLower().Contains(@"microsoft .net core sdk") && productDisplayName.ToLower().Contains("3.") && int.Parse(ActualVersionnumberdata[0]) == 3 && int.Parse(ActualVersionnumberdata[1]) == 0)
                                {
                                    isNETCore3_0Installed = versionNumber;
                                    break;
                                }
                            }
                        }
                    }
                }

                if (string.IsNullOrEmpty(isNETCore3_0Installed))
                {
                    //these are all the version of SDK
                    string[] dotNetSDkVersions = null;
                    string sdkVersion = string.Empty;
                    string[] individualSDKVersion = null;
                    if (!String.IsNullOrEmpty(dotNetSDKVersionDetails))
                    {
                        dotNetSDkVersions = dotNetSDKVersionDetails.Split(new string[] { "]" }, StringSplitOptions.RemoveEmptyEntries);
                        if (dotNetSDkVersions.Length > 0)
                        {
                            foreach (string sdkVers in dotNetSDkVersions)
                            {
                                sdkVersion = sdkVers.Substring(0, sdkVers.LastIndexOf("[")).Replace(" ", "");
                                if (!string.IsNullOrEmpty(sdkVersion))
                                {
                                    individualSDKVersion = sdkVersion.Split('.');
                                    // Exact 3.0 match against each CLI SDK version.
                                    if (individualSDKVersion.Length > 0 && int.Parse(individualSDKVersion[0]) == 3 && int.Parse(individualSDKVersion[1]) == 0)
                                    {
                                        // only for Net Core 3.0
                                        isNETCore3_0Installed = sdkVersion;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (System.IO.File.Exists("InstallInfo.log"))
                {
                    System.IO.File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    System.IO.File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
            }

        }

        /// <summary>
        /// Re-runs the full 3.1 probe on every read. Because the probe never clears
        /// isNETCore31Installed, the property stays true once any earlier call has set it.
        /// </summary>
        public bool IsASPNETCore31Installed
        {
            get
            {
                NETCore31Installed();
                if (string.IsNullOrEmpty(isNETCore31Installed))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Checks the WOW6432Node Uninstall list, then the native one, then the CLI output,
        /// stopping at the first stage that produces a value. The registry stages accept more
        /// versions than the CLI stage does.
        /// </summary>
        public void NETCore31Installed()
        {
            try
            {
                RegistryKey localMachineKey;
                RegistryKey uninstallProductKey;
                string productDisplayName = string.Empty;
                string versionNumber = string.Empty;
                // Local flag that lets the native-list pass be skipped once the 32-bit list has
                // matched.
                bool dotNET31Installed = false;
                //check in registry
                string registrylocationUninstall = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
                localMachineKey = Registry.LocalMachine.OpenSubKey(registrylocationUninstall);
                if (localMachineKey != null)
                {
                    foreach (string sub_key in localMachineKey.GetSubKeyNames())
                    {
                        //Reading installed Softwares from Microsoft Registry
                        uninstallProductKey = Registry.LocalMachine.OpenSubKey(registrylocationUninstall + @"\" + sub_key);
                        if (uninstallProductKey != null)
                        {
                            productDisplayName = (string)uninstallProductKey.GetValue("DisplayName");
                            versionNumber = (string)uninstallProductKey.GetValue("DisplayVersion");

                            if (!String.IsNullOrEmpty(productDisplayName) && !String.IsNullOrEmpty(versionNumber))
                            {
                                string[] ActualVersionnumberdata = null;
                                ActualVersionnumberdata = versionNumber.Split('.');

                                // Tests major and minor separately, not as a version number.
                                // "3.1.201" and "6.1.0" match, but "5.0.100" fails because its
                                // minor 0 is below 1.
                                if (productDisplayName.ToLower().Contains(@"microsoft .net core sdk") && int.Parse(ActualVersionnumberdata[0]) >= 3 && int.Parse(ActualVersionnumberdata[1]) >= 1)
                                {
                                    isNETCore31Installed = versionNumber;
                                    dotNET31Installed = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Runs the native Uninstall list only when the 32-bit list produced no match.
                if (!dotNET31Installed)
                {
                    registrylocationUninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                    localMachineKey = Registry.LocalMachine.OpenSubKey(registrylocationUninstall);
                    if (localMachineKey != null)
                    {
                        foreach (string sub_key in localMachineKey.GetSubKeyNames())
                        {
                            //Reading installed Softwares from Microsoft Registry
                            uninstallProductKey = Registry.LocalMachine.OpenSubKey(registrylocationUninstall + @"\" + sub_key);
                            if (uninstallProductKey != null)
                            {
                                productDisplayName = (string)uninstallProductKey.GetValue("DisplayName");
                                versionNumber = (string)uninstallProductKey.GetValue("DisplayVersion");

                                if (!String.IsNullOrEmpty(productDisplayName) && !String.IsNullOrEmpty(versionNumber))
                                {
                                    string[] ActualVersionnumberdata = null;
                                    ActualVersionnumberdata = versionNumber.Split('.');

                                    if (productDisplayName.ToLower().Contains(@"microsoft .net core sdk") && int.Parse(ActualVersionnumberdata[0]) >= 3 && int.Parse(ActualVersionnumberdata[1]) >= 1)
                                    {
                                        isNETCore31Installed = versionNumber;
                                        dotNET31Installed = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // The CLI fallback runs only if both registry passes came up empty.
                if (string.IsNullOrEmpty(isNETCore31Installed))
                {
                    // these are all the version of SDK
                    string[] dotNetSDkVersions = null;
                    string sdkVersion = string.Empty;
                    string[] individualSDKVersion = null;
                    if (!String.IsNullOrEmpty(dotNetSDKVersionDetails))
                    {
                        dotNetSDkVersions = dotNetSDKVersionDetails.Split(new string[] { "]" }, StringSplitOptions.RemoveEmptyEntries);
                        if (dotNetSDkVersions.Length > 0)
                        {
                            foreach (string sdkVers in dotNetSDkVersions)
                            {
                                sdkVersion = sdkVers.Substring(0, sdkVers.LastIndexOf("[")).Replace(" ", "");
                                if (!string.IsNullOrEmpty(sdkVersion))
                                {
                                    individualSDKVersion = sdkVersion.Split('.');
                                    // This stage accepts exactly 3.1, so "6.0.100" is ignored here
                                    // even though a 6.1 registry entry would have matched above.
                                    if (individualSDKVersion.Length > 0 && int.Parse(individualSDKVersion[0]) == 3 && int.Parse(individualSDKVersion[1]) == 1)
                                    {
                                        // only for Net Core 3.1
                                        isNETCore31Installed = sdkVersion;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (System.IO.File.Exists("InstallInfo.log"))
                {
                    System.IO.File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    System.IO.File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
            }

        }

        /// <summary>
        /// Re-runs NET50Installed on every read. The property returns true once isNET50Installed is
        /// non-empty, and stays true because the field is never cleared.
        /// </summary>
        public bool IsNET50Installed
        {
            get
            {
                NET50Installed();
                if (string.IsNullOrEmpty(isNET50Installed))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Same pattern as IsNET50Installed, for the .NET 6 probe.
        /// </summary>
        public bool IsNET60Installed
        {
            get
            {
                NET60Installed();
                if (string.IsNullOrEmpty(isNET60Installed))
                {
                    return false;
                }
                return true;
            }
        }


        /// <summary>
        /// Searches the 32-bit Uninstall list for an SDK named either "microsoft .net sdk" or
        /// "microsoft .net core sdk" with major version 5. If none is found, it falls back to the
        /// CLI list.
        /// </summary>
        public void NET50Installed()
        {
            try
            {
                RegistryKey localMachineKey;
                RegistryKey uninstallProductKey;
                string productDisplayName = string.Empty;
                string versionNumber = string.Empty;

                //check in registry
                string registrylocationUninstall = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
                localMachineKey = Registry.LocalMachine.OpenSubKey(registrylocationUninstall);
                if (localMachineKey != null)
                {
                    foreach (string sub_key in localMachineKey.GetSubKeyNames())
                    {
                        //Reading installed Softwares from Microsoft Registry
                        uninstallProductKey = Registry.LocalMachine.OpenSubKey(registrylocationUninstall + @"\" + sub_key);
                        if (uninstallProductKey != null)
                        {
                            productDisplayName = (string)uninstallProductKey.GetValue("DisplayName");
                            versionNumber = (string)uninstallProductKey.GetValue("DisplayVersion");

                            if (!String.IsNullOrEmpty(productDisplayName) && !String.IsNullOrEmpty(versionNumber))
                            {
                                string[] ActualVersionnumberdata = null;
                                ActualVersionnumberdata = versionNumber.Split('.');

                                // Either product name qualifies, so both naming styles used for
                                // SDK uninstall entries are covered.
                                if (productDisplayName.ToLower().Contains(@"microsoft .net sdk") || productDisplayName.ToLower().Contains(@"microsoft .net core sdk"))
                                {
                                    // Minor >= 0 is true for every parsed value, so in effect only
                                    // major 5 is tested; "5.0.408" matches.
                                    if (int.Parse(ActualVersionnumberdata[0]) == 5 && int.Parse(ActualVersionnumberdata[1]) >= 0)
                                    {
                                        isNET50Installed = versionNumber;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                if (string.IsNullOrEmpty(isNET50Installed))
                {
                    // these are all the version of SDK
                    string[] dotNetSDkVersions = null;
                    string sdkVersion = string.Empty;
                    string[] individualSDKVersion = null;
                    if (!String.IsNullOrEmpty(dotNetSDKVersionDetails))
                    {
                        dotNetSDkVersions = dotNetSDKVersionDetails.Split(new string[] { "]" }, StringSplitOptions.RemoveEmptyEntries);
                        if (dotNetSDkVersions.Length > 0)
                        {
                            foreach (string sdkVers in dotNetSDkVersions)
                            {
                                sdkVersion = sdkVers.Substring(0, sdkVers.LastIndexOf("[")).Replace(" ", "");
                                if (!string.IsNullOrEmpty(sdkVersion))
                                {
                                    individualSDKVersion = sdkVersion.Split('.');
                                    // Same major-5 test applied to CLI versions; the first 5.x
                                    // entry in output order is stored.
                                    if (individualSDKVersion.Length > 0 && int.Parse(individualSDKVersion[0]) == 5 && int.Parse(individualSDKVersion[1]) >= 0)
                                    {
                                        // only for .NET 5.0
                                        isNET50Installed = sdkVersion;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (System.IO.File.Exists("InstallInfo.log"))
                {
                    System.IO.File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    System.IO.File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
            }

        }

        /// <summary>
        /// Same structure as NET50Installed, but it accepts any major version of 6 or above in both
        /// stages.
        /// </summary>
        public void NET60Installed()
        {
            try
            {
                RegistryKey localMachineKey;
                RegistryKey uninstallProductKey;
                string productDisplayName = string.Empty;
                string versionNumber = string.Empty;

                //check in registry
                string registrylocationUninstall = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
                localMachineKey = Registry.LocalMachine.OpenSubKey(registrylocationUninstall);
                if (localMachineKey != null)
                {
                    foreach (string sub_key in localMachineKey.GetSubKeyNames())
                    {
                        //Reading installed Softwares from Microsoft Registry
                        uninstallProductKey = Registry.LocalMachine.OpenSubKey(registrylocationUninstall + @"\" + sub_key);
                        if (uninstallProductKey != null)
                        {
                            productDisplayName = (string)uninstallProductKey.GetValue("DisplayName");
                            versionNumber = (string)uninstallProductKey.GetValue("DisplayVersion");

                            if (!String.IsNullOrEmpty(productDisplayName) && !String.IsNullOrEmpty(versionNumber))
                            {
                                string[] ActualVersionnumberdata = null;
                                ActualVersionnumberdata = versionNumber.Split('.');

                                if (productDisplayName.ToLower().Contains(@"microsoft .net sdk") || productDisplayName.ToLower().Contains(@"microsoft .net core sdk"))
                                {
                                    // Major >= 6 means that, for example, "8.0.100" also satisfies
                                    // this check and is stored in isNET60Installed.
                                    if (int.Parse(ActualVersionnumberdata[0]) >= 6 && int.Parse(ActualVersionnumberdata[1]) >= 0)
                                    {
                                        isNET60Installed = versionNumber;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                if (string.IsNullOrEmpty(isNET60Installed))
                {
                    // these are all the version of SDK
                    string[] dotNetSDkVersions = null;
                    string sdkVersion = string.Empty;
                    string[] individualSDKVersion = null;
                    if (!String.IsNullOrEmpty(dotNetSDKVersionDetails))
                    {
                        dotNetSDkVersions = dotNetSDKVersionDetails.Split(new string[] { "]" }, StringSplitOptions.RemoveEmptyEntries);
                        if (dotNetSDkVersions.Length > 0)
                        {
                            foreach (string sdkVers in dotNetSDkVersions)
                            {
                                sdkVersion = sdkVers.Substring(0, sdkVers.LastIndexOf("[")).Replace(" ", "");
                                if (!string.IsNullOrEmpty(sdkVersion))
                                {
                                    individualSDKVersion = sdkVersion.Split('.');
                                    // The first CLI entry with major 6 or higher wins; with
                                    // "6.0.100" and "8.0.100" listed in that order, "6.0.100" is
                                    // stored.
                                    if (individualSDKVersion.Length > 0 && int.Parse(individualSDKVersion[0]) >= 6 && int.Parse(individualSDKVersion[1]) >= 0)
                                    {
                                        // for .NET 6.0 or higher
                                        isNET60Installed = sdkVersion;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (System.IO.File.Exists("InstallInfo.log"))
                {
                    System.IO.File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    System.IO.File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
            }

        }

        /// <summary>
        /// Runs "dotnet --list-sdks" hidden and returns its standard output with all newlines
        /// removed. It returns an empty string when the process cannot be started or fails, in
        /// which case every CLI fallback above is skipped.
        /// </summary>
        static string GetNetCoreSdkDetailsUsingCommandPrompt()
        {
            string result = string.Empty;
            try
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo.FileName = "dotnet";
                process.StartInfo.Arguments = @"--list-sdks";
                // UseShellExecute must be false for RedirectStandardOutput to be allowed.
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;


                process.Start();
                // Reading the whole output before WaitForExit keeps the child from blocking on a
                // full pipe. Stripping newlines leaves "]" as the only separator between entries.
                result = process.StandardOutput.ReadToEnd().Replace(System.Environment.NewLine, "");
                // Waits for the process to exit before it is disposed.
                process.WaitForExit();
                process.Dispose();

            }
            catch (Exception ex)
            {
                // When the dotnet executable cannot be found or started, Start throws. The error
                // is logged in the same InstallInfo.log format the probes use.
                if (System.IO.File.Exists("InstallInfo.log"))
                {
                    System.IO.File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {
                    System.IO.File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
            }
            // Empty unless the process ran; the callers treat empty as "no CLI data".
            return result;
        }
        #endregion


        #region XML

        /// <summary>
        /// Passes every probe result, under the category "SDK" and a fixed tag name, to a fresh
        /// XMLParser per call. Path fields that were never found are still null here, while the
        /// .NET Core fields are empty strings.
        /// </summary>
        public void XMLParse()
        {
            string type = "SDK";

            // The VS20xx tags without "GAC" take the plain InstallationFolder paths from the
            // DotNETSDK probes.
            new XMLParser().XMLParses(type, "VS2015", is2015SDkinstalledPath);
            new XMLParser().XMLParses(type, "VS2013", is2013SDkinstalledPath);
            new XMLParser().XMLParses(type, "VS2012", is2012SDkinstalledPath);
            new XMLParser().XMLParses(type, "VS2010", is2010SDkinstalledPath);
            new XMLParser().XMLParses(type, "VS2008", is2008SDkinstalledPath);
            new XMLParser().XMLParses(type, "VS2005", is2005SDkinstalledPath);
            // VS2019GAC and VS2022GAC are filled by parallel 4.7.1/4.7.2 probes and normally carry
            // the same path.
            new XMLParser().XMLParses(type, "VS2019GAC", is2019SDkGacinstalledPath);
            new XMLParser().XMLParses(type, "VS2022GAC", is2022SDkGacinstalledPath);
            new XMLParser().XMLParses(type, "VS2017GAC", is2017SDkGacinstalledPath);
            new XMLParser().XMLParses(type, "VS2015GAC", is2015SDkGacinstalledPath);
            new XMLParser().XMLParses(type, "VS2013GAC", is2013SDkGacinstalledPath);
            new XMLParser().XMLParses(type, "VS2012GAC", is2012SDkGacinstalledPath);
            new XMLParser().XMLParses(type, "VS2010GAC40", is2010SDkGac40installedPath);
            new XMLParser().XMLParses(type, "VS2010GAC20", is2010SDkGac20installedPath);
            new XMLParser().XMLParses(type, "VS2008GAC", is2008SDkGacinstalledPath);
            new XMLParser().XMLParses(type, "VS2005GAC", is2005SDkGacinstalledPath);
            new XMLParser().XMLParses(type, "Silverlight5", isSilverlight50SDKinstalledPath);
            new XMLParser().XMLParses(type, "Silverlight4", isSilverlight40SDKinstalledPath);
            new XMLParser().XMLParses(type, "Silverlight3", isSilverlight30SDKinstalledPath);
            new XMLParser().XMLParses(type, "Windows10", isWindows10SDkinstalledPath);
            // The Windows 10 version is sent in its normalized ".0"-terminated form.
            new XMLParser().XMLParses(type, "Windows10SDKVersion", isWindows10SDkinstalledVersion);
            new XMLParser().XMLParses(type, "ASPNETCore2015RC2orHigher", installedVersionASPNETCore2015RC2orHigher);
            new XMLParser().XMLParses(type, "ASPNETCore20", isASPNETCore20Installed);
            new XMLParser().XMLParses(type, "ASPNETCore21", isASPNETCore21Installed);
            new XMLParser().XMLParses(type, "ASPNETCore114OrLater", isASPNETCore114OrLaterInstalled);
            new XMLParser().XMLParses(type, "netcoreapp30", isNETCore3_0Installed);
            new XMLParser().XMLParses(type, "netcoreapp31", isNETCore31Installed);
            new XMLParser().XMLParses(type, "net50", isNET50Installed);
            new XMLParser().XMLParses(type, "net60", isNET60Installed);
        }
        #endregion XML
    }
}
