/*
 * Looks up install folders for several SQL Server and SQL Server Compact releases in the local
 * machine registry and passes each one to XMLParser under the SQLServer folder. MSSQLServer runs
 * every lookup first and XMLParse last. Each lookup fills only its own public field, so the order
 * of the lookups among themselves does not matter. The key and Path fields are scratch state that
 * every lookup overwrites. Failures are caught per lookup, written to InstallInfo.log unless
 * IsInstaller is set, and flagged through the static IsException, so one failing read does not
 * stop the rest.
 */
using System;
using Microsoft.Win32;
using System.IO;

namespace InstallInfoGenerator
{
    class SQLServer
    {
        /// <summary>
        /// When true, caught exceptions are not written to the log file, though IsException is
        /// still set.
        /// </summary>
        public bool IsInstaller { set; get; }
        RegistryKey key;
        public string isSQL2005installedPath;
        public string isSQL2008installedPath;
        public string isSQL2012installedPath;
        public string isSQL2017installedPath;
        public string isSQL31CEinstalledPath;
        public string isSQL35CEinstalledPath;
        public string isSQL40CEinstalledPath;
        /// <summary>
        /// Static, so it is shared by every SQLServer instance and stays true once any lookup on
        /// any instance has failed; nothing here resets it.
        /// </summary>
        public static bool IsException = false;
        /// <summary>
        /// Scratch value reused by every lookup. Each read replaces it, and a missing or non-string
        /// value makes it null, so a previous lookup's path never carries into the next field.
        /// </summary>
        string Path = null;

        /// <summary>
        /// Each detection method catches its own exceptions, so all seven run even if an earlier
        /// one fails. XMLParse then receives null for every release whose value was not found.
        /// </summary>
        public void MSSQLServer()
        {
            SQLSERVER2005Installed();
            SQLSERVER2008Installed();
            SQLSERVER2012Installed();
            SQLSERVER2017Installed();
            SQLCE35();
            SQLCE31();
            SQLCE40();
            XMLParse();
        }
        public void SQLSERVER2017Installed()
        {
            try
            {
                // A missing subkey gives null, and the field keeps its prior value, which is null
                // on a new instance.
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server\\140");
                if (key != null)
                {
                    // The as cast turns a value of another registry type into null instead of
                    // throwing, and the empty check below then skips it.
                    Path = key.GetValue("VerSpecificRootDir") as String;
                    if (!string.IsNullOrEmpty(Path))
                    {
                        isSQL2017installedPath = Path;
                    }
                }
            }
            catch (Exception exception)
            {
                if (!IsInstaller)
                {
                    // Choosing between append and write keeps the first entry at the top of the
                    // file, while later entries are separated by blank lines. The file name is
                    // relative, so the log lands in the process's current directory.
                    if (File.Exists("InstallInfo.log"))
                    {
                        // Each entry holds the current local time in the culture's default format,
                        // the exception message, and a line of 65 asterisks.
                        File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + exception.Message.ToString() + "\r\n\r\n" + new String('*', 65));
                    }
                    else
                    {
                        File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + exception.Message.ToString() + "\r\n\r\n" + new String('*', 65));
                    }

                }
                // Set even when logging is skipped, so callers can detect a failure regardless of
                // IsInstaller.
                IsException = true;
            }
        }

        /// <summary>
        /// Same steps as SQLSERVER2017Installed, reading VerSpecificRootDir from its own numbered
        /// subkey into isSQL2012installedPath.
        /// </summary>
        public void SQLSERVER2012Installed()
        {
            try
            {
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server\\110");
                if (key != null)
                {
                    Path = key.GetValue("VerSpecificRootDir") as String;
                    if (!string.IsNullOrEmpty(Path))
                    {
                        isSQL2012installedPath = Path;
                    }
                }
            }
            catch (Exception exception)
            {
                if (!IsInstaller)
                {
                    if (File.Exists("InstallInfo.log"))
                    {
                        File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + exception.Message.ToString() + "\r\n\r\n" + new String('*', 65));
                    }
                    else
                    {
                        File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + exception.Message.ToString() + "\r\n\r\n" + new String('*', 65));
                    }

                }
                IsException = true;
            }
        }

        /// <summary>
        /// Same steps as SQLSERVER2017Installed, reading VerSpecificRootDir from its own numbered
        /// subkey into isSQL2008installedPath.
        /// </summary>
        public void SQLSERVER2008Installed()
        {
            try
            {
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server\\100");
                if (key != null)
                {
                    Path = key.GetValue("VerSpecificRootDir") as String;
                    if (!string.IsNullOrEmpty(Path))
                    {
                        isSQL2008installedPath = Path;
                    }
                }
            }
            catch (Exception exception)
            {
                if (!IsInstaller)
                {
                    if (File.Exists("InstallInfo.log"))
                    {
                        File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + exception.Message.ToString() + "\r\n\r\n" + new String('*', 65));
                    }
                    else
                    {
                        File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + exception.Message.ToString() + "\r\n\r\n" + new String('*', 65));
                    }

                }
                IsException = true;
            }

        }

        /// <summary>
        /// Same steps as SQLSERVER2017Installed, reading VerSpecificRootDir from its own numbered
        /// subkey into isSQL2005installedPath.
        /// </summary>
        public void SQLSERVER2005Installed()
        {
            try
            {
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server\\90");
                if (key != null)
                {
                    Path = key.GetValue("VerSpecificRootDir") as String;
                    if (!string.IsNullOrEmpty(Path))
                    {
                        isSQL2005installedPath = Path;
                    }
                }
            }
            catch (Exception exception)
            {
                if (!IsInstaller)
                {
                    if (File.Exists("InstallInfo.log"))
                    {
                        File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + exception.Message.ToString() + "\r\n\r\n" + new String('*', 65));
                    }
                    else
                    {
                        File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + exception.Message.ToString() + "\r\n\r\n" + new String('*', 65));
                    }

                }
                IsException = true;
            }

        }

        /// <summary>
        /// The Compact Edition lookups differ from the server ones only in reading the InstallDir
        /// value under a versioned Compact Edition subkey; error handling is the same.
        /// </summary>
        public void SQLCE40()
        {
            try
            {
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server Compact Edition\\v4.0");
                if (key != null)
                {
                    Path = key.GetValue("InstallDir") as String;
                    if (!string.IsNullOrEmpty(Path))
                    {
                        isSQL40CEinstalledPath = Path;
                    }
                }
            }
            catch (Exception exception)
            {
                if (!IsInstaller)
                {
                    if (File.Exists("InstallInfo.log"))
                    {
                        File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + exception.Message.ToString() + "\r\n\r\n" + new String('*', 65));
                    }
                    else
                    {
                        File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + exception.Message.ToString() + "\r\n\r\n" + new String('*', 65));
                    }

                }
                IsException = true;
            }

        }
        /// <summary>
        /// Same steps as SQLCE40, reading the v3.5 subkey into isSQL35CEinstalledPath.
        /// </summary>
        public void SQLCE35()
        {
            try
            {
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server Compact Edition\\v3.5");
                if (key != null)
                {
                    Path = key.GetValue("InstallDir") as String;
                    if (!string.IsNullOrEmpty(Path))
                    {
                        isSQL35CEinstalledPath = Path;
                    }
                }
            }
            catch (Exception exception)
            {
                if (!IsInstaller)
                {
                    if (File.Exists("InstallInfo.log"))
                    {
                        File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + exception.Message.ToString() + "\r\n\r\n" + new String('*', 65));
                    }
                    else
                    {
                        File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + exception.Message.ToString() + "\r\n\r\n" + new String('*', 65));
                    }

                }
                IsException = true;
            }

        }
        /// <summary>
        /// Same steps as SQLCE40, reading the v3.1 subkey into isSQL31CEinstalledPath.
        /// </summary>
        public void SQLCE31()
        {
            try
            {
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server Compact Edition\\v3.1");
                if (key != null)
                {
                    Path = key.GetValue("InstallDir") as String;
                    if (!string.IsNullOrEmpty(Path))
                    {
                        isSQL31CEinstalledPath = Path;
                    }
                }
            }
            catch (Exception exception)
            {
                if (!IsInstaller)
                {
                    if (File.Exists("InstallInfo.log"))
                    {
                        File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + exception.Message.ToString() + "\r\n\r\n" + new String('*', 65));
                    }
                    else
                    {
                        File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + exception.Message.ToString() + "\r\n\r\n" + new String('*', 65));
                    }

                }
                IsException = true;
            }

        }

        /// <summary>
        /// Each call gets a fresh XMLParser along with the folder name, a release label and the
        /// detected path. The path is null when that release was not found or its lookup failed.
        /// The SQL Server releases go before the Compact Edition ones.
        /// </summary>
        public void XMLParse()
        {

            string folderName = "SQLServer";
            new XMLParser().XMLParses(folderName, "SQLServer2017", isSQL2017installedPath);
            new XMLParser().XMLParses(folderName, "SQLServer2012", isSQL2012installedPath);
            new XMLParser().XMLParses(folderName, "SQLServer2008", isSQL2008installedPath);
            new XMLParser().XMLParses(folderName, "SQLServer2005", isSQL2005installedPath);
            new XMLParser().XMLParses(folderName, "SQLServer40", isSQL40CEinstalledPath);
            new XMLParser().XMLParses(folderName, "SQLServer35", isSQL35CEinstalledPath);
            new XMLParser().XMLParses(folderName, "SQLServer31", isSQL31CEinstalledPath);

        }


    }
}
