/*
 * Walks each Visual Studio 2017 or later instance that the setup configuration API enumerates and
 * reports whether a complete one holds a package whose id contains a given name, ignoring case.
 * The first match ends the search with true. No match, no instance or a thrown exception gives
 * false. An exception is logged to InstallInfo.log in the working folder unless isInstaller is
 * set.
 */
using System;
using System.IO;
using Microsoft.VisualStudio.Setup.Configuration;

namespace InstallInfoGenerator
{
    /// <summary>
    /// Reads the Visual Studio 2017 or later instances through the setup configuration API
    /// </summary>
    class VSConfigurationInteropInstance
    {
        public bool isInstaller;

        /// <summary>
        /// Returns true when a complete Visual Studio 2017 or later instance holds a package whose id contains the given name.
        /// </summary>
        /// <param name="packageName"></param>
        public bool GetVS2017OrLaterInstance(string packageName)
        {
            try
            {
                var query = (ISetupConfiguration2)new SetupConfiguration();
                var e = query.EnumAllInstances();

                var fetched = 0;
                var instances = new ISetupInstance[1];

                do
                {
                    // One instance per call lands in instances[0]; fetched turns 0 once the
                    // enumeration is exhausted, which ends the loop.
                    e.Next(1, instances, out fetched);

                    if (fetched > 0)
                    {
                        var instance = (ISetupInstance2)instances[0];
                        //Only the complete instances
                        if ((instance.GetState() & InstanceState.Complete) == InstanceState.Complete)
                        {
                            // Reached only when the state carries every bit of Complete; a state
                            // of Local alone (1) fails the mask test and the instance is skipped.
                            foreach (ISetupPackageReference package in instance.GetPackages())
                            {
                                if (package.GetId().ToLower().Contains(packageName.ToLower()))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                } while (fetched > 0);
            }
            catch (Exception ex)
            {
                if (!isInstaller)
                {
                    if (File.Exists("InstallInfo.log"))
                    {
                        // An existing log gets blank lines before the entry, while a new log
                        // starts with it; each entry ends with a line of 65 asterisks.
                        File.AppendAllText("InstallInfo.log", "\r\n\r\nDate Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                    }
                    else
                    {
                        File.WriteAllText("InstallInfo.log", "Date Time : " + DateTime.Now.ToString() + "\r\n\r\nError Details : " + ex.Message.ToString() + "\r\n\r\n" + new string('*', 65));
                    }
                }
            }
            return false;
        }
    }
}
