/*
 * Looks up the Windows Phone SDK 7.1, 8.0 and 8.1 install folders in the registry and writes each
 * under the WindowsPhone category. InstalledMango runs the three lookups and then XMLParse, and
 * the lookups share the key and path fields as scratch state. The 8.0 and 8.1 lookups catch any
 * exception, append it to InstallInfo.log and set Program.IsException. The 7.1 lookup has no
 * handler, so its exceptions reach the caller.
 */
using System;
using System.IO;

namespace InstallInfoGenerator
{
    /// <summary>
    /// Mango
    /// </summary>
    class Mango
    {
        Microsoft.Win32.RegistryKey key;
        string isWindowsPhone71installedPath;
        string isWindowsPhone80installedPath;
        string isWindowsPhone81installedPath;
        string path;

        /// <summary>
        /// InstalledMango
        /// </summary>
        public void InstalledMango()
        {
            WindowsPhone7();//7.1
            WindowsPhone8();//8.0
            WindowsPhone81();//8.1
            XMLParse();
        }

        public void WindowsPhone7()
        {
            // For 7.1 the value is named Install Path and sits in a subkey of the same name, while
            // 8.0 and 8.1 read InstallationFolder from the version key itself.
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SDKs\WindowsPhone\v7.1\Install Path");
            if (key != null)
            {
                // The as cast yields null for a missing or non-string value instead of throwing,
                // so such a value just leaves the slot null.
                path = key.GetValue("Install Path") as string;
                if (!string.IsNullOrEmpty(path))
                {
                    isWindowsPhone71installedPath = path;
                }
            }
        }
        public void WindowsPhone8()
        {
            try
            {
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SDKs\WindowsPhone\v8.0");
                if (key != null)
                {
                    path = key.GetValue("InstallationFolder") as string;
                    if (!string.IsNullOrEmpty(path))
                    {
                        isWindowsPhone80installedPath = path;
                    }
                }
            }
            catch (Exception ex)
            {
                // The log file lives in the current working directory; an existing log gets the
                // entry appended after a blank-line gap, otherwise the file is created with the
                // entry at its top.
                if (File.Exists("InstallInfo.log"))
                {
                    // Each entry holds the time, the exception message and a closing rule of 65
                    // asterisks.
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {

                    File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                // Setting Program.IsException makes the failure visible outside this class even
                // though the lookup returns normally.
                Program.IsException = true;
            }
        }
        public void WindowsPhone81()
        {
            try
            {
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SDKs\WindowsPhone\v8.1");
                if (key != null)
                {
                    path = key.GetValue("InstallationFolder") as string;
                    if (!string.IsNullOrEmpty(path))
                    {
                        isWindowsPhone81installedPath = path;
                    }
                }
            }
            catch (Exception ex)
            {
                if (File.Exists("InstallInfo.log"))
                {
                    File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                else
                {

                    File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                }
                Program.IsException = true;
            }
        }
        public void XMLParse()
        {
            string category = "WindowsPhone";
            new XMLParser().XMLParses(category, "V7.1", isWindowsPhone71installedPath);
            new XMLParser().XMLParses(category, "V8.0", isWindowsPhone80installedPath);
            new XMLParser().XMLParses(category, "V8.1", isWindowsPhone81installedPath);
        }
    }
}
