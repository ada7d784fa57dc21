/*
 * Reads the product version of msi.dll in the system directory and writes it under the MSIExec
 * category.
 */
using System;
using System.Diagnostics;

namespace InstallInfoGenerator
{
    class MSIExec
    {
        public static bool IsException = false;
        string isMSIexecVersion;
        string system32Path;
        string MsiDll;

        public void MSI()
        {
            MSIVersion();
            XMLParse();
        }
        public void MSIVersion()
        {
            // Only a 32-bit process, where IntPtr.Size is 4, reads the version; in a 64-bit
            // process the Version entry is written as null.
            if (IntPtr.Size == 4)
            {
                system32Path = Environment.SystemDirectory;
                MsiDll = System.IO.Path.Combine(system32Path, "msi.dll");
                if (System.IO.File.Exists(MsiDll))
                {
                    isMSIexecVersion = FileVersionInfo.GetVersionInfo(MsiDll).ProductVersion;
                }
            }
        }

        public void XMLParse()
        {
            string category = "MSIExec";
            new XMLParser().XMLParses(category, "Version", isMSIexecVersion);
        }
    }
}
