/*
 * Finds the installed Node.js version by scanning the Windows uninstall entries, first the
 * WOW6432Node branch and then the 64-bit registry view. When neither yields a version, it falls
 * back to running node --version. NodeJsInstalled runs the search and then XMLParse, which writes
 * the version under the NodeJs category with an empty name. A failure in the search, or in
 * starting the node process, is appended to InstallInfo.log and does not propagate.
 */
using System;
using System.Diagnostics;

namespace InstallInfoGenerator
{
    /// <summary>
    /// Node
    /// </summary>
    class Node
    {
        /// <summary>
        /// isNodeJsInstalled
        /// </summary>
        public string isNodeJsInstalledVersion = string.Empty;

        /// <summary>
        /// NodeJsInstalled
        /// </summary>
        public void NodeJsInstalled()
        {
            GetNodeJsInstalledVersion();
            XMLParse();
        }

        /// <summary>
        /// GetNodeJsInstalledVersion
        /// </summary>
        public void GetNodeJsInstalledVersion()
        {
            // An empty string, not null, means no version has been found yet; the command-line
            // fallback below checks for exactly that.
            try
            {
                #region Check for x86 NodeJs
                Microsoft.Win32.RegistryKey key, productKey;
                string NodeDisplayName = string.Empty, NodeDisplayVersion = string.Empty;
                // The first pass reads the 32-bit uninstall branch under WOW6432Node through the
                // default registry view.
                string registrylocationUninstall = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registrylocationUninstall);
                // Set on the first match so that the 64-bit pass is skipped.
                bool isNodeInstalled = false;
                if (key != null)
                {
                    // Each subkey is one uninstall entry; it must have both a DisplayName and a
                    // DisplayVersion to be considered.
                    foreach (string skName in key.GetSubKeyNames())
                    {
                        productKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registrylocationUninstall + "\\" + skName);
                        if (productKey != null)
                        {
                            NodeDisplayName = (string)productKey.GetValue("DisplayName");
                            NodeDisplayVersion = (string)productKey.GetValue("DisplayVersion");
                            // The entry key is closed before its values are tested, since both
                            // were already read into locals.
                            productKey.Close();
                            if (!string.IsNullOrEmpty(NodeDisplayName) && !string.IsNullOrEmpty(NodeDisplayVersion))
                            {
                                // Matching is case-insensitive on node.js anywhere in the display
                                // name, and the first matching entry wins.
                                if (NodeDisplayName.ToLower().Contains("node.js"))
                                {
                                    isNodeJsInstalledVersion = NodeDisplayVersion;
                                    isNodeInstalled = true;
                                    break;
                                }
                            }
                        }
                    }
                    key.Close();
                }
                #endregion
                #region Check for x64 NodeJs
                if (!isNodeInstalled)
                {
                    registrylocationUninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
                    // Opening LocalMachine with RegistryView.Registry64 reads the 64-bit Uninstall
                    // branch even when this process runs as 32-bit, where the default view would
                    // be redirected.
                    var key64 = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
                    key = key64.OpenSubKey(registrylocationUninstall);
                    if (key != null)
                    {
                        foreach (string skName in key.GetSubKeyNames())
                        {
                            // Entries are opened through the same 64-bit base key so they come
                            // from the same view as the list.
                            productKey = key64.OpenSubKey(registrylocationUninstall + "\\" + skName);
                            if (productKey != null)
                            {
                                NodeDisplayName = (string)productKey.GetValue("DisplayName");
                                NodeDisplayVersion = (string)productKey.GetValue("DisplayVersion");
                                productKey.Close();
                                if (!string.IsNullOrEmpty(NodeDisplayName) && !string.IsNullOrEmpty(NodeDisplayVersion))
                                {
                                    if (NodeDisplayName.ToLower().Contains("node.js"))
                                    {
                                        isNodeJsInstalledVersion = NodeDisplayVersion;
                                        isNodeInstalled = true;
                                        break;
                                    }
                                }
                            }
                        }
                        key.Close();
                    }
                }
                #endregion
                #region By Command Prompt
                // Runs only when neither registry pass found a version.
                if (string.IsNullOrEmpty(isNodeJsInstalledVersion))
                {
                    string output = GetNodeJsDetailsUsingCommandPrompt();
                    if (!string.IsNullOrEmpty(output))
                    {
                        string[] nodeVersions = output.Replace("v", "").Trim().Split('.');
                        if (nodeVersions.Length > 0)
                        {
                            // Every v is removed and whitespace trimmed, so output v18.17.0 with a
                            // trailing line break becomes 18.17.0.
                            isNodeJsInstalledVersion = output.Replace("v", "").Trim();
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception in the search is logged to InstallInfo.log in the working
                // directory, appended if the file exists and created otherwise; the version keeps
                // whatever was set before the failure.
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
        /// Runs node from the PATH with --version and returns its standard output, or an empty
        /// string when the process cannot be started, for example when node is not on the PATH.
        /// </summary>
        private static string GetNodeJsDetailsUsingCommandPrompt()
        {
            string processOutput = string.Empty;
            try
            {
                Process p = new Process();
                p.StartInfo.FileName = "node";
                p.StartInfo.Arguments = "--version";
                p.StartInfo.UseShellExecute = false;
                // No window is shown, and output is redirected so that it can be read back here.
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.Start();
                // Output is read to the end before WaitForExit so that a full pipe cannot stall
                // the child.
                processOutput = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                p.Dispose();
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
            return processOutput;
        }
        /// <summary>
        /// XMLParse
        /// </summary>
        public void XMLParse()
        {
            string category = "NodeJs";
            // The entry name is empty, so only the category identifies this value.
            new XMLParser().XMLParses(category, "", isNodeJsInstalledVersion);
        }
    }
}
