/*
 * Reads the RuntimeInstallPath of the WCF 3.0 setup registry key and writes it under the
 * HttpActivation category as HttpActive; HttpActive runs the read and then the write.
 */
namespace InstallInfoGenerator
{
    class HttpActivation
    {
        Microsoft.Win32.RegistryKey key;
        string isHttpActivation;
        string Path = "";
        public void HttpActive()
        {
            HttpActivationInfo();
            XMLParse();
        }

        public void HttpActivationInfo()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v3.0\Setup\Windows Communication Foundation");
            if (key != null)
            {
                Path = (string)key.GetValue("RuntimeInstallPath");
                // Null when the value is absent; a missing key leaves it null as well.
                isHttpActivation = Path;
                key.Close();
            }
        }
        public void XMLParse()
        {
            string category = "HttpActivation";
            new XMLParser().XMLParses(category, "HttpActive", isHttpActivation);
        }
    }
}
