/*
 * Fills the WMI store with AntivirusProduct instances and checks the AntiVirus/AntiVirusName
 * element that the program builds from them.
 */
using System.Diagnostics;
using Xunit;

namespace InstallInfoGenerator.Tests
{
    // Antivirus products through the WMI stand-in
    public class AntiVirusTests
    {
        [Fact]
        public void ProductsOfSecurityCenter2WithTheirVersionsThenTheFallback()
        {
            Machine machine = new Machine();
            // The runtime's own core library is a file that exists and has version information, so
            // its product version can be expected after the first product's name.
            string exe = typeof(object).Assembly.Location;
            machine.Store("WMI_STORE", "<Wmi><Namespace Name='root\\SecurityCenter2'>"
                + "<AntivirusProduct displayName='Windows Defender' pathToSignedProductExe='" + exe + "'/>"
                + "<AntivirusProduct displayName='Avast Antivirus' pathToSignedProductExe='/missing/AvastUI.exe'/>"
                + "</Namespace><Namespace Name='root\\SecurityCenter'><AntivirusProduct displayName='Old Norton' pathToSignedProductExe='/missing/norton.exe'/></Namespace></Wmi>");

            var xml = machine.Run("WPF");

            string version = FileVersionInfo.GetVersionInfo(exe).ProductVersion;
            Assert.False(string.IsNullOrEmpty(version));
            // Products of root\SecurityCenter2 are joined with ", ". The second product's exe
            // doesn't exist, so only its name appears, and the root\SecurityCenter product is left
            // out.
            Assert.Equal("Windows Defender " + version + ", Avast Antivirus", xml.Text("AntiVirus/AntiVirusName"));

            // With no SecurityCenter2 namespace in the store, the root\SecurityCenter product
            // alone is the name.
            machine.Store("WMI_STORE", "<Wmi><Namespace Name='root\\SecurityCenter'><AntivirusProduct displayName='Norton' pathToSignedProductExe='/missing/norton.exe'/></Namespace></Wmi>");
            Assert.Equal("Norton", machine.Run("WPF").Text("AntiVirus/AntiVirusName"));
        }
    }
}
