/*
 * Reads the Silverlight version from the local machine registry, stores it in one of three fields
 * chosen by its first three characters, and then passes each field to XMLParser under the
 * Silverlight folder. silverlights runs the read before the parse, so XMLParse sees the fields
 * already filled. Calling XMLParse on its own passes whatever the fields hold, which is null by
 * default.
 */
using Microsoft.Win32;
using System.Text.RegularExpressions;

namespace InstallInfoGenerator
{
    class Silverlight
    {
        RegistryKey key;
        string Version = null;
        string MajorMinorVersion = null;
        string isSilverlight30installedPath;
        string isSilverlight40installedPath;
        string isSilverlight50installedPath;
        public void silverlights()
        {
            SilverlightInfo();
            XMLParse();
        }

        public void SilverlightInfo()
        {
            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Silverlight");
            if (key != null)
            {
                Version = (string)key.GetValue("Version");
                if (!string.IsNullOrEmpty(Version))
                {
                    // The pattern matches the first three characters of any kind. A value of
                    // 5.0.61118.0 yields 5.0, while a value with a two-digit major part such as
                    // 10.0.1 yields 10. and so fills no field.
                    MajorMinorVersion = Regex.Match(Version, @"...").Value;
                    if (!string.IsNullOrEmpty(MajorMinorVersion))
                    {

                        if (MajorMinorVersion.Equals("5.0"))
                        {
                            isSilverlight50installedPath = Version;
                            
                        }
                        else if (MajorMinorVersion.Equals("4.0"))
                        {
                            isSilverlight40installedPath = Version;
                            
                        }
                        else if (MajorMinorVersion.Equals("3.0"))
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
