/*
 * Lists the version subkeys under the IIS Express registry key and records the InstallPath of the
 * 7.0, 7.5, 8.0 and 10.0 ones. It then writes them under the IIS category with an Ex suffix, so
 * they sit beside the entries written by the IIS probe.
 */
namespace InstallInfoGenerator
{
    class IISExpress
    {
        Microsoft.Win32.RegistryKey key;
        Microsoft.Win32.RegistryKey versionKey;
        string[] iisversion;
        string isiisexp70installed, isiisexp75installed, isiisexp80installed, isiisexp100installed;
        string PortNo = string.Empty;
        public void GetIISExpress()
        {
            IISExpressInfo();
            XMLParse();
        }
        public void IISExpressInfo()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\IISExpress");
            if (key != null)
            {
                // Subkey names are the version strings themselves; any name other than the four
                // matched below is ignored.
                iisversion = key.GetSubKeyNames();
                foreach (string s in iisversion)
                {
                    versionKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\IISExpress\" + s);
                    string path = (string)versionKey.GetValue("InstallPath");
                    // A version subkey with no InstallPath leaves its slot null.
                    if (!string.IsNullOrEmpty(path))
                    {
                        if (s.Equals("7.0"))
                        {
                            isiisexp70installed = path;
                        }
                        else if (s.Equals("7.5"))
                        {
                            isiisexp75installed = path;
                        }
                        else if (s.Equals("8.0"))
                        {
                            isiisexp80installed = path;
                        }
                        else if (s.Equals("10.0"))
                        {
                            isiisexp100installed = path;
                        }
                    }
                    // Each version key is closed inside the loop, before the next one is opened.
                    versionKey.Close();
                }
                key.Close();
            }
        }//end of IISExpressInfo

        public void XMLParse()
        {
            string category = "IIS";
            new XMLParser().XMLParses(category, "V10.0Ex", isiisexp100installed);
            new XMLParser().XMLParses(category, "V8.0Ex", isiisexp80installed);
            new XMLParser().XMLParses(category, "V7.5Ex", isiisexp75installed);
            new XMLParser().XMLParses(category, "V7.0Ex", isiisexp70installed);
        }
    }
}
