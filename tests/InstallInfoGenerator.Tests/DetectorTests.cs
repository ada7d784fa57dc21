/*
 * Each test builds a fresh Machine and writes registry values, and sometimes files or folders,
 * under its root. It then runs the program with a platform name and reads elements back from the
 * InstallInfo.xml the run returns. Expected values come from the values written, from the test
 * process's own culture, or, for some SDK and Node elements, from commands run on the test machine
 * itself. A few tests also check the exit code: 0 for runs where keys are absent, and 1 when an
 * error is logged.
 */
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace InstallInfoGenerator.Tests
{
    // The machine detectors, each through the built program on a registry the test fills
    public class DetectorTests
    {
        /// <summary>
        /// Uninstall and Uninstall32 are the 64-bit and WOW6432Node views of the uninstall list;
        /// the SDK entries below go under the second, and Node's goes under the first.
        /// </summary>
        const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
        const string Uninstall32 = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\";
        /// <summary>
        /// Ends with a backslash, so a subkey path such as Windows\v10.0 is appended directly.
        /// </summary>
        const string SDKs = @"SOFTWARE\Microsoft\Microsoft SDKs\";

        [Fact]
        public void Framework()
        {
            Machine machine = new Machine();
            machine.Set(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v2.0.50727", "Version", "2.0.50727.4927");
            // An integer value; the ServicePack element holds its decimal text, "2".
            machine.Set(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v2.0.50727", "SP", 2);
            machine.Set(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v3.5", "Version", "3.5.30729.4926");
            machine.Set(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v3.5", "SP", 1);
            // The tools path ends with a separator, and the expected MSBuild value is that path
            // followed directly by Msbuild.exe, with the file created there before the run.
            string tools = Path.Combine(machine.Root, "v4.0.30319") + "/";
            machine.Set(@"SOFTWARE\Microsoft\MSBuild\ToolsVersions\4.0", "MSBuildToolsPath", tools);
            machine.CreateFile(tools + @"\Msbuild.exe");

            var xml = machine.Run("WPF");

            Assert.Equal("2.0.50727.4927", xml.Text("Framework20/Version"));
            Assert.Equal("2", xml.Text("Framework20/ServicePack"));
            Assert.Equal("3.5.30729.4926", xml.Text("Framework35/Version"));
            Assert.Equal("1", xml.Text("Framework35/ServicePack"));
            // Expected even though the test writes no v4 framework version key.
            Assert.Equal("4.8.04084", xml.Text("Framework40/Version"));
            Assert.Equal(tools + "Msbuild.exe", xml.Text("Framework40/MSBuild"));

            // Without the .NET 4 Client registration, the public assemblies of VS 2010 are still found
            machine = new Machine();
            // Removes the whole NET Framework Setup branch from the registry folder that
            // MONO_REGISTRY_PATH names, so this run finds no framework keys there.
            Directory.Delete(Path.Combine(machine.Environment["MONO_REGISTRY_PATH"], "LocalMachine", "software", "microsoft", "net framework setup"), true);
            string ide = Path.Combine(machine.Root, "IDE") + "/";
            machine.Set(@"SOFTWARE\Microsoft\VisualStudio\10.0", "InstallDir", ide);
            Directory.CreateDirectory(ide + @"\PublicAssemblies");

            xml = machine.Run("WPF");

            // Missing framework keys don't make the run fail, and the Visual Studio 2010
            // InstallDir still yields the PublicAssemblies folder.
            Assert.Equal(0, machine.ExitCode);
            Assert.Equal(ide + "PublicAssemblies", xml.Text("Framework40/PublicAssmeblies"));
        }

        [Fact]
        public void Browsers()
        {
            Machine machine = new Machine();
            // Each browser version is read from its WOW6432Node key and copied unchanged, so a
            // suffix such as "(x64 en-US)" stays in the element.
            machine.Set(@"SOFTWARE\Wow6432Node\Microsoft\Internet Explorer", "svcVersion", "11.789.19041.0");
            machine.Set(@"SOFTWARE\Wow6432Node\Mozilla\Mozilla Firefox", "CurrentVersion", "120.0.1 (x64 en-US)");
            machine.Set(@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\Google Chrome", "Version", "120.0.6099.130");
            machine.Set(@"SOFTWARE\Wow6432Node\Apple Computer, Inc.\Safari", "Version", "5.34.57.2");

            var xml = machine.Run("WPF");

            Assert.Equal("11.789.19041.0", xml.Text("Browsers/IE"));
            Assert.Equal("120.0.1 (x64 en-US)", xml.Text("Browsers/Firefox"));
            Assert.Equal("120.0.6099.130", xml.Text("Browsers/Chrome"));
            Assert.Equal("5.34.57.2", xml.Text("Browsers/Safari"));
        }

        [Fact]
        public void SilverlightAndWindowsPhone()
        {
            Machine machine = new Machine();
            machine.Set(@"SOFTWARE\Microsoft\Silverlight", "Version", "5.0.61118.0");
            machine.Set(SDKs + @"WindowsPhone\v8.0", "InstallationFolder", @"C:\Program Files (x86)\Microsoft SDKs\Windows Phone\v8.0\");
            machine.Set(SDKs + @"WindowsPhone\v8.1", "InstallationFolder", @"C:\Program Files (x86)\Microsoft SDKs\Windows Phone\v8.1\");

            var xml = machine.Run("WPF");

            Assert.Equal("5.0.61118.0", xml.Text("Silverlight/Silverlight5"));
            // Only a version-5 value is written, so it fills Silverlight5 and Silverlight4 stays
            // empty.
            Assert.Equal("", xml.Text("Silverlight/Silverlight4"));
            // The Windows Phone subkeys v8.0 and v8.1 map to the elements V8.0 and V8.1, each
            // holding its InstallationFolder.
            Assert.Equal(@"C:\Program Files (x86)\Microsoft SDKs\Windows Phone\v8.0\", xml.Text("WindowsPhone/V8.0"));
            Assert.Equal(@"C:\Program Files (x86)\Microsoft SDKs\Windows Phone\v8.1\", xml.Text("WindowsPhone/V8.1"));
        }

        [Fact]
        public void IisIisExpressAspNetAndHttpActivation()
        {
            Machine machine = new Machine();
            // The VersionString "Version 8.5" picks the element V8.5, which receives InstallPath;
            // IIS Express 10.0 goes to V10.0Ex.
            machine.Set(@"SOFTWARE\Microsoft\InetStp", "VersionString", "Version 8.5");
            machine.Set(@"SOFTWARE\Microsoft\InetStp", "InstallPath", @"C:\Windows\system32\inetsrv");
            machine.Set(@"SOFTWARE\Microsoft\IISExpress\10.0", "InstallPath", @"C:\Program Files\IIS Express\");
            // Both component values are the integer 1 and are read back as "1" in the ASPServer
            // elements.
            machine.Set(@"SOFTWARE\Microsoft\InetStp\Components", "ASPNET", 1);
            machine.Set(@"SOFTWARE\Microsoft\InetStp\Components", "ASPNET45", 1);
            // The WCF RuntimeInstallPath is what HttpActivation/HttpActive reports.
            machine.Set(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v3.0\Setup\Windows Communication Foundation", "RuntimeInstallPath", @"C:\Windows\Microsoft.NET\Framework\v3.0\Windows Communication Foundation\");

            var xml = machine.Run("WPF");

            Assert.Equal(@"C:\Windows\system32\inetsrv", xml.Text("IIS/V8.5"));
            Assert.Equal(@"C:\Program Files\IIS Express\", xml.Text("IIS/V10.0Ex"));
            Assert.Equal("1", xml.Text("ASPServer/ASPNET"));
            Assert.Equal("1", xml.Text("ASPServer/ASPNET45"));
            Assert.Equal(@"C:\Windows\Microsoft.NET\Framework\v3.0\Windows Communication Foundation\", xml.Text("HttpActivation/HttpActive"));
        }

        [Theory]
        [InlineData("Version 8.0", "V8.0")]
        [InlineData("Version 7.5", "V7.5")]
        public void IisVersionRules(string versionString, string element)
        {
            Machine machine = new Machine();
            machine.Set(@"SOFTWARE\Microsoft\InetStp", "VersionString", versionString);
            machine.Set(@"SOFTWARE\Microsoft\InetStp", "InstallPath", @"C:\Windows\system32\inetsrv");

            var xml = machine.Run("WPF");

            Assert.Equal(@"C:\Windows\system32\inetsrv", xml.Text("IIS/" + element));
            // Exactly one IIS child holds the path, so a version string fills only its own
            // element; for example, "Version 7.5" fills V7.5 alone.
            Assert.Equal(1, xml.SelectNodes("/InstallInfo/IIS/*[text()='C:\\Windows\\system32\\inetsrv']").Count);
        }

        [Fact]
        public void Sdks()
        {
            Machine machine = new Machine();
            machine.Set(SDKs + @"Windows\v10.0", "InstallationFolder", @"C:\Program Files (x86)\Windows Kits\10\");
            // A three-part ProductVersion gets ".0" appended, so "10.0.19041" is expected as
            // "10.0.19041.0".
            machine.Set(SDKs + @"Windows\v10.0", "ProductVersion", "10.0.19041");
            string netfx = Path.Combine(machine.Root, "NETFX 4.7.2") + "/";
            machine.Set(SDKs + @"NETFXSDK\4.7.2", "InstallationFolder", netfx);
            machine.CreateFile(netfx + @"\bin\\NETFX 4.7.2 Tools\\gacutil.exe");
            // 4.7.1 beside it doesn't take the place of 4.7.2
            machine.Set(SDKs + @"NETFXSDK\4.7.1", "InstallationFolder", netfx);
            machine.CreateFile(netfx + @"\bin\\NETFX 4.7.1 Tools\\gacutil.exe");
            // This uninstall entry's display name marks a .NET Core 3.1 SDK, so its DisplayVersion
            // fills netcoreapp31.
            machine.Set(Uninstall32 + "{5A66E598-37BD-4C8A-A7CB-A71C32ABCD78}", "DisplayName", "Microsoft .NET Core SDK 3.1.426 (x64)");
            machine.Set(Uninstall32 + "{5A66E598-37BD-4C8A-A7CB-A71C32ABCD78}", "DisplayVersion", "3.1.426");

            var xml = machine.Run("WPF");

            Assert.Equal(@"C:\Program Files (x86)\Windows Kits\10\", xml.Text("SDK/Windows10"));
            Assert.Equal("10.0.19041.0", xml.Text("SDK/Windows10SDKVersion"));
            // The same gacutil path serves both VS2019GAC and VS2022GAC.
            Assert.Equal(netfx + @"bin\NETFX 4.7.2 Tools\gacutil.exe", xml.Text("SDK/VS2019GAC"));
            Assert.Equal(netfx + @"bin\NETFX 4.7.2 Tools\gacutil.exe", xml.Text("SDK/VS2022GAC"));
            Assert.Equal("3.1.426", xml.Text("SDK/netcoreapp31"));
            // net60 isn't written to the registry here; the expected value is the first SDK of
            // major 6 or later that the test machine's dotnet lists, or empty when it lists none.
            Assert.Equal(FirstSdk(6), xml.Text("SDK/net60"));
        }

        [Fact]
        public void SdkVersionRules()
        {
            Machine machine = new Machine();
            // A version that ends with .0 is kept as it is
            machine.Set(SDKs + @"Windows\v10.0", "ProductVersion", "10.0.22621.0");
            // Without 4.7.2, the gacutil of 4.7.1 serves VS 2019 and VS 2022
            string netfx = Path.Combine(machine.Root, "NETFX 4.7.1") + "/";
            machine.Set(SDKs + @"NETFXSDK\4.7.1", "InstallationFolder", netfx);
            machine.CreateFile(netfx + @"\bin\\NETFX 4.7.1 Tools\\gacutil.exe");
            // A .NET 5 SDK is net50, not netcoreapp31
            machine.Set(Uninstall32 + "dotnet5", "DisplayName", "Microsoft .NET SDK 5.0.408 (x64)");
            machine.Set(Uninstall32 + "dotnet5", "DisplayVersion", "5.0.408");

            var xml = machine.Run("WPF");

            // The version already has four parts, so no ".0" is added.
            Assert.Equal("10.0.22621.0", xml.Text("SDK/Windows10SDKVersion"));
            Assert.Equal(netfx + @"bin\NETFX 4.7.1 Tools\gacutil.exe", xml.Text("SDK/VS2019GAC"));
            Assert.Equal(netfx + @"bin\NETFX 4.7.1 Tools\gacutil.exe", xml.Text("SDK/VS2022GAC"));
            Assert.Equal("5.0.408", xml.Text("SDK/net50"));
            // No 3.1 entry is written, so the expected netcoreapp31 value is the test machine's
            // first 3.1.x SDK, or empty.
            Assert.Equal(FirstSdk(3, 1), xml.Text("SDK/netcoreapp31"));
        }

        // The first SDK of the machine's own dotnet with that major version (or later, without a minor one)
        static string FirstSdk(int major, int minor = -1)
        {
            // For the lines "3.1.426 [path]" and "6.0.100 [path]", the first words are 3.1.426 and
            // 6.0.100; the empty text after the last newline has no dot and is dropped.
            // FirstSdk(6) gives 6.0.100, FirstSdk(3, 1) gives 3.1.426 by the prefix "3.1.", and no
            // match gives an empty string.
            return Command("dotnet", "--list-sdks").Split('\n').Select(line => line.Split(' ')[0]).Where(v => v.Contains('.'))
                .FirstOrDefault(v => minor < 0 ? int.Parse(v.Split('.')[0]) >= major : v.StartsWith(major + "." + minor + ".")) ?? "";
        }

        static string Command(string file, string arguments)
        {
            // Redirecting standard output needs UseShellExecute off, and the output is read to its
            // end before the process is disposed. Process.Start throws when the command can't be
            // found, so the tests that use it need dotnet or node on the path.
            ProcessStartInfo start = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
                return process.StandardOutput.ReadToEnd();
        }

        [Fact]
        public void NodeFromTheRegistryElseFromNode()
        {
            Machine machine = new Machine();
            machine.Set(Uninstall + "{B7A6E2E6-2E1A-4C43-9C4A-8C3E4F2C1B11}", "DisplayName", "Node.js");
            machine.Set(Uninstall + "{B7A6E2E6-2E1A-4C43-9C4A-8C3E4F2C1B11}", "DisplayVersion", "18.17.1");

            // The Node.js uninstall entry's DisplayVersion is the NodeJs value.
            Assert.Equal("18.17.1", machine.Run("WPF").Text("NodeJs"));

            // A fresh Machine has no such entry, so the expected value is the local node --version
            // output, trimmed and without its leading v; for example, "v18.17.1" gives "18.17.1".
            Assert.Equal(Command("node", "--version").Trim().TrimStart('v'), new Machine().Run("WPF").Text("NodeJs"));
        }

        [Fact]
        public void OperatingSystem()
        {
            Machine machine = new Machine();
            machine.Set(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName", "Windows 10 Pro");
            machine.Set(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ReleaseId", "2009");

            var xml = machine.Run("WPF");

            // The edition word is dropped, so "Windows 10 Pro" is expected as "Windows 10".
            Assert.Equal("Windows 10", xml.Text("OS/OSName"));
            Assert.Equal("2009", xml.Text("OS/ReleaseId"));
            Assert.Equal("x86", xml.Text("OS/Architecture"));
            // The language is the test process's installed UI culture in English, not a registry
            // value.
            Assert.Equal(CultureInfo.InstalledUICulture.EnglishName, xml.Text("OS/OSLanguage"));
        }

        [Fact]
        public void SqlServer()
        {
            Machine machine = new Machine();
            machine.Set(@"SOFTWARE\Microsoft\Microsoft SQL Server\140", "VerSpecificRootDir", @"C:\Program Files\Microsoft SQL Server\140\");
            machine.Set(@"SOFTWARE\Microsoft\Microsoft SQL Server Compact Edition\v4.0", "InstallDir", @"C:\Program Files\Microsoft SQL Server Compact Edition\v4.0\");

            var xml = machine.Run("WPF");

            Assert.Equal(0, machine.ExitCode);
            // The 140 key's VerSpecificRootDir fills SQLServer2017, and the Compact Edition v4.0
            // InstallDir fills SQLServer40.
            Assert.Equal(@"C:\Program Files\Microsoft SQL Server\140\", xml.Text("SQLServer/SQLServer2017"));
            Assert.Equal(@"C:\Program Files\Microsoft SQL Server Compact Edition\v4.0\", xml.Text("SQLServer/SQLServer40"));
        }

        [Fact]
        public void AnErrorIsLoggedAndTheOthersStillRun()
        {
            Machine machine = new Machine();
            // The InstallInfo.xml of the last run is cut short
            File.WriteAllText(Path.Combine(machine.Folder, "InstallInfo.xml"), "<InstallInfo><CurrentTargetFrameworkVersion>4.6");
            machine.Set(@"SOFTWARE\Microsoft\Microsoft SQL Server\140", "VerSpecificRootDir", @"C:\Program Files\Microsoft SQL Server\140\");
            // A Compact Edition key without its folder is no error
            machine.Set(@"SOFTWARE\Microsoft\Microsoft SQL Server Compact Edition\v4.0", "Version", "4.0.8876.1");
            machine.Set(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName", "Windows 10 Pro");

            var xml = machine.Run("WPF");

            Assert.Equal(1, machine.ExitCode);
            Assert.Contains("Error Details", machine.Log);
            // The other elements are still filled after the error, and CurrentPlatform holds the
            // platform argument of Run.
            Assert.Equal(@"C:\Program Files\Microsoft SQL Server\140\", xml.Text("SQLServer/SQLServer2017"));
            Assert.Equal("", xml.Text("SQLServer/SQLServer40"));
            Assert.Equal("Windows 10", xml.Text("OS/OSName"));
            Assert.Equal("WPF", xml.Text("CurrentPlatform"));
        }
    }
}
