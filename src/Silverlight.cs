using Microsoft.Win32;
using System.Text.RegularExpressions;

namespace InstallInfoGenerator
{
    class Silverlight
    {
        RegistryKey key;
        string Version = null;
        string Version1 = null;
        string isSilverlight30installedPath;
        string isSilverlight40installedPath;
        string isSilverlight50installedPath;
        public void silverlights()
        {
            _Silverlight();
            XMLParse();
        }

        public void _Silverlight()
        {
            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Silverlight");
            if (key != null)
            {
                Version = (string)key.GetValue("Version");
                if (!string.IsNullOrEmpty(Version))
                {
                    Version1 = Regex.Match(Version, @"...").Value;
                    if (!string.IsNullOrEmpty(Version1))
                    {

                        if (Version1.Equals("5.0"))
                        {
                            isSilverlight50installedPath = Version;
                            
                        }
                        else if (Version1.Equals("4.0"))
                        {
                            isSilverlight40installedPath = Version;
                            
                        }
                        else if (Version1.Equals("3.0"))
                        {
                            isSilverlight30installedPath = Version;
                           
                        }
                        
                    }
                }
                key.Close();
            }

        }


        public void XMLParse()
        {
            string folderName = "Silverlight";
            new XMLParser().XMLParses(folderName, "Silverlight5", isSilverlight50installedPath);
            new XMLParser().XMLParses(folderName, "Silverlight4", isSilverlight40installedPath);
            new XMLParser().XMLParses(folderName, "Silverlight3", isSilverlight30installedPath);
        }
    }
}
