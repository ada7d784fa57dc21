/*
 * Probes HKEY_LOCAL_MACHINE for ASP.NET MVC installations, one method per version or per version
 * and Visual Studio pairing, and records each InstallPath found in its own public field. MVC()
 * runs every probe in turn and then XMLParse, which hands each field to XMLParser under the ASPMVC
 * category with a per-version name, so XMLParse must come after the probes. The probes share the
 * key and path fields as scratch state. A result field is written only when a non-empty path was
 * read; otherwise it keeps its prior value, which is null on a fresh instance. Versions from 2017
 * onward are not read from the registry but asked of a VSConfigurationInteropInstance as a yes/no
 * flag.
 */
namespace InstallInfoGenerator
{
    class ASPMVC
    {
        /// <summary>
        /// Copied into the 2017-or-later query by ASPMVC2017OrLater, so set it before calling
        /// MVC().
        /// </summary>
        public bool IsInstaller
        {
            get;
            set;
        }

        public static bool IsException = false;
        /// <summary>
        /// Scratch handle reused by every probe; each call overwrites it with the last key it
        /// opened.
        /// </summary>
        Microsoft.Win32.RegistryKey key;
        /// <summary>
        /// Scratch value shared by the probes; a probe copies it into its result field only after
        /// checking that it is not null or empty.
        /// </summary>
        private string path;
        /// <summary>
        /// One result per probe, left unset until that probe reads a non-empty InstallPath.
        /// </summary>
        public string isMVC1installedPath, isMVC2installedPath, isMVC2VS2008installedPath, isMVC2VS2010installedPath, isMVC3installedPath, isMVC3VS2010installedPath, isMVC4installedPath, isMVC4VS2010installedPath, isMVC3VS2012installedPath, isMVC4VS2012installedPath, isMVC5installedPath;
        private VSConfigurationInteropInstance vs2017OrLaterInstances = new VSConfigurationInteropInstance();
        /// <summary>
        /// Set by ASPMVC2017OrLater from the instance query and written out in its ToString form,
        /// True or False.
        /// </summary>
        public bool is2017OrLaterMVCinstalled;

        /// <summary>
        /// Runs every probe before XMLParse because XMLParse only reads the fields those probes
        /// fill.
        /// </summary>
        public void MVC()
        {
            ASPMVC1();
            ASPMVC2();
            ASPMVC2VS2008();
            ASPMVC2VS2010();
            ASPMVC3();
            ASPMVC3VS2010();
            ASPMVC4VS2010();
            ASPMVC3VS2012();
            ASPMVC4VS2012();
            ASPMVC4();
            ASPMVC5();
            ASPMVC2017OrLater();
            XMLParse();
        }
        public void ASPMVC1()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET\ASP.NET MVC 1.0");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                if (!string.IsNullOrEmpty(path))
                {
                    isMVC1installedPath = path;
                }
            }
        }

        public void ASPMVC2()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET MVC 2");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                // The parent key exists but has no InstallPath of its own, so the Runtime subkey
                // is tried; when the parent key is missing the Runtime subkey cannot exist, so no
                // second lookup is made.
                if (string.IsNullOrEmpty(path))
                {
                    key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET MVC 2\Runtime");
                    if (key != null)
                    {
                        path = (string)key.GetValue("InstallPath");
                    }
                }
                // Covers both sources: path holds the parent value or, when that was empty, the
                // Runtime value, which may itself be null.
                if (!string.IsNullOrEmpty(path))
                {
                    isMVC2installedPath = path;
                }
            }
        }

        public void ASPMVC2VS2008()
        {
            path = null;
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET MVC 2\Visual Studio 2008");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                if (!string.IsNullOrEmpty(path))
                {
                    isMVC2VS2008installedPath = path;
                }
            }
        }

        public void ASPMVC2VS2010()
        {
            path = null;
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET MVC 2\Visual Studio 2010");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                if (!string.IsNullOrEmpty(path))
                {
                    isMVC2VS2010installedPath = path;
                }
            }
        }

        public void ASPMVC3()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET MVC 3");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                if (string.IsNullOrEmpty(path))
                {
                    key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET MVC 3\Runtime");
                    if (key != null)
                    {
                        path = (string)key.GetValue("InstallPath");
                    }
                }
                if (!string.IsNullOrEmpty(path))
                {
                    isMVC3installedPath = path;
                }
            }
        }
        public void ASPMVC4()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET MVC 4");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                if (string.IsNullOrEmpty(path))
                {
                    key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET MVC 4\Runtime");
                    if (key != null)
                    {
                        path = (string)key.GetValue("InstallPath");
                    }
                }
                if (!string.IsNullOrEmpty(path))
                {
                    isMVC4installedPath = path;
                }
            }
        }
        public void ASPMVC3VS2010()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET MVC 3\Visual Studio 2010");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                if (!string.IsNullOrEmpty(path))
                {
                    isMVC3VS2010installedPath = path;
                }
            }
        }

        public void ASPMVC4VS2010()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET MVC 4\Visual Studio 2010");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                if (!string.IsNullOrEmpty(path))
                {
                    isMVC4VS2010installedPath = path;
                }
            }
        }
        public void ASPMVC3VS2012()
        {
            // The VS2012 fields are filled from the subkey named Visual Studio 11.
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET MVC 3\Visual Studio 11");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                if (!string.IsNullOrEmpty(path))
                {
                    isMVC3VS2012installedPath = path;
                }
            }
        }

        public void ASPMVC4VS2012()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET MVC 4\Visual Studio 11");
            if (key != null)
            {
                path = (string)key.GetValue("InstallPath");
                if (!string.IsNullOrEmpty(path))
                {
                    isMVC4VS2012installedPath = path;
                }
            }
        }

        public void ASPMVC5()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET Web Stack 5");
            if (key != null)
            {
                // Each subkey of the Web Stack 5 key is read in the order GetSubKeyNames returns
                // them.
                string[] v5 = key.GetSubKeyNames();
                // Reset so that path reflects only this key's subkeys.
                path = null;
                foreach (string eachItem in v5)
                {
                    key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\ASP.NET Web Stack 5\" + eachItem);
                    if (key != null)
                    {
                        // Each iteration overwrites path, so the value kept is the InstallPath of
                        // the last subkey enumerated.
                        path = (string)key.GetValue("InstallPath");
                    }
                }
                // No subkeys, or a last subkey without InstallPath, leaves path null and the
                // result field unset.
                if (!string.IsNullOrEmpty(path))
                {
                    isMVC5installedPath = path;
                }
            }
        }

        public void ASPMVC2017OrLater()
        {
            // The installer flag is copied before the query so the instance sees the current
            // setting.
            vs2017OrLaterInstances.isInstaller = IsInstaller;
            // Only the yes/no answer for the MVC component is kept; no path is recorded for these
            // versions.
            is2017OrLaterMVCinstalled = vs2017OrLaterInstances.GetVS2017OrLaterInstance("MVC");
        }

        public void XMLParse()
        {
            // Every entry goes under this one category; the second argument names the version and
            // the third is the path, or null when none was found.
            string category = "ASPMVC";
            new XMLParser().XMLParses(category, "MVC1", isMVC1installedPath);
            new XMLParser().XMLParses(category, "MVC2", isMVC2installedPath);
            new XMLParser().XMLParses(category, "MVC2VS2008", isMVC2VS2008installedPath);
            new XMLParser().XMLParses(category, "MVC2VS2010", isMVC2VS2010installedPath);
            new XMLParser().XMLParses(category, "MVC3", isMVC3installedPath);
            new XMLParser().XMLParses(category, "MVC3VS2010", isMVC3VS2010installedPath);
            new XMLParser().XMLParses(category, "MVC3VS2012", isMVC3VS2012installedPath);
            new XMLParser().XMLParses(category, "MVC4", isMVC4installedPath);
            new XMLParser().XMLParses(category, "MVC4VS2010", isMVC4VS2010installedPath);
            new XMLParser().XMLParses(category, "MVC4VS2012", isMVC4VS2012installedPath);
            new XMLParser().XMLParses(category, "MVC5", isMVC5installedPath);
            // The flag is written as text, True or False, while the other entries carry paths.
            new XMLParser().XMLParses(category, "VS2017OrLaterMVC", is2017OrLaterMVCinstalled.ToString());
        }
    }
}
