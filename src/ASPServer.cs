/*
 * Reads the ASPNET and ASPNET45 values from the local machine's InetStp\Components registry key
 * and writes each one, as text, into the ASPServer element of InstallInfo.xml through XMLParser.
 * GetASPServer must read before it writes. A value that is still null when XMLParse runs leaves
 * its element as the template has it.
 */
namespace InstallInfoGenerator
{
    // Checks which ASP.NET versions are enabled in the IIS server.
    // IIS keeps them under InetStp\Components: ASPNET for ASP.NET 3.5, ASPNET45 for ASP.NET 4.x
    class ASPServer
    {
        Microsoft.Win32.RegistryKey key;
        string isASPNET35enabled, isASPNET45enabled;

        public void GetASPServer()
        {
            ASPServerInfo();
            XMLParse();
        }

        public void ASPServerInfo()
        {
            key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\InetStp\Components");
            if (key != null)
            {
                object value = key.GetValue("ASPNET");
                if (value != null)
                {
                    // An integer value of 1 becomes the text "1", which the ASPServer/ASPNET
                    // element then holds.
                    isASPNET35enabled = value.ToString();
                }
                value = key.GetValue("ASPNET45");
                if (value != null)
                {
                    isASPNET45enabled = value.ToString();
                }
                key.Close();
            }
        }

        public void XMLParse()
        {
            string category = "ASPServer";
            new XMLParser().XMLParses(category, "ASPNET", isASPNET35enabled);
            new XMLParser().XMLParses(category, "ASPNET45", isASPNET45enabled);
        }
    }
}
