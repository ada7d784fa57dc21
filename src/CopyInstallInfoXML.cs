/*
 * Copies InstallInfo.xml from the current working directory into a Config folder whose base path
 * is read from the registry. The work runs in the constructor, so creating an instance performs
 * the copy. The registry subkey is chosen from this assembly's version, and the value inside it is
 * chosen by Program.currentPlatform. Errors are written to InstallInfo.log and set
 * Program.IsException.
 */
using System;
using System.Reflection;
using System.IO;
using Microsoft.Win32;

namespace InstallInfoGenerator
{
    public class CopyInstallInfoXML
    {
        private string samplesFolder;
        public string MSBuildinstalledPath;

        public CopyInstallInfoXML()
        {
            CopyXMLFileIntoSampleConfigFolder();
        }

        /// <summary>
        /// Move InstallInfo xml into Config folder
        /// </summary>
        private void CopyXMLFileIntoSampleConfigFolder()
        {
            try
            {
                RegistryKey key;
                string[] versionnumber = Assembly.GetExecutingAssembly().GetName().Version.ToString().Split('.');
                string version = versionnumber[0] + "." + versionnumber[1][0] + "." + versionnumber[2] + "." + versionnumber[3];
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Syncfusion\\Essential Suite\\SamplesFolder" + "\\" + version);
                if (key != null)
                {
                    samplesFolder = (string)key.GetValue(Program.currentPlatform);
                    if (samplesFolder != null)
                    {
                        // Appended without a separator, so the stored folder value must end with
                        // one for "Config" to become a subfolder.
                        samplesFolder = samplesFolder + "Config";
                        DirectoryInfo configFolder = new DirectoryInfo(samplesFolder);
                        if (!Directory.Exists(samplesFolder))
                        {
                            Directory.CreateDirectory(samplesFolder);
                        }

                        if (Directory.Exists(samplesFolder) && File.Exists("InstallInfo.xml"))
                        {
                            // Overwrites any existing copy; when the source file is missing, the
                            // copy is skipped silently.
                            File.Copy("InstallInfo.xml", configFolder.FullName + "\\" + "InstallInfo.xml", true);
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
    }
}
