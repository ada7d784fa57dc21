using System.IO;
using System.Linq;
using Xunit;

namespace InstallInfoGenerator.Tests
{
    // Visual Studio 2017 or later through the setup configuration stand-in, 2015 and MVC 3 through the registry
    public class VisualStudioTests
    {
        /// <summary>
        /// The instance folder is "/vs/" plus the id, and ProductPath is joined to it, so a2019
        /// gives "/vs/a2019/devenv.exe". The bool is lower-cased because ToString gives "True" or
        /// "False". Each package becomes an empty Package element.
        /// </summary>
        static string Instance(string id, string name, string version, bool complete, params string[] packages)
        {
            return "<Instance Id='" + id + "' InstallationPath='/vs/" + id + "' ProductPath='devenv.exe' DisplayName='" + name + "' InstallationVersion='" + version + "' Complete='" + complete.ToString().ToLower() + "'>"
                + string.Concat(packages.Select(p => "<Package Id='" + p + "'/>")) + "</Instance>";
        }

        /// <summary>
        /// Store writes the file again on each call, so a second call replaces the instances that
        /// the next Run sees.
        /// </summary>
        static void Instances(Machine machine, params string[] instances)
        {
            machine.Store("SETUP_CONFIGURATION_STORE", "<Instances>" + string.Concat(instances) + "</Instances>");
        }

        [Fact]
        public void FindsCompleteInstancesAndVS2015()
        {
            Machine machine = new Machine();
            Instances(machine,
                Instance("a2019", "Visual Studio Community 2019", "16.11.34", true),
                Instance("b2022", "Visual Studio Professional 2022", "17.8.3", true),
                Instance("c2022", "Visual Studio Enterprise 2022", "17.9.0", false));
            // The path ends in "/", so appending "devenv.exe" gives the VS2015 path expected at
            // the end.
            string installDir = Path.Combine(machine.Root, "Common7", "IDE") + "/";
            machine.Set(@"SOFTWARE\Microsoft\VisualStudio\14.0", "InstallDir", installDir);
            // On a system where only '/' separates folders, the backslash is part of the file
            // name. The file is therefore "\devenv.exe" inside IDE.
            machine.CreateFile(installDir + @"\devenv.exe");

            var xml = machine.Run("WPF");

            // Here the 16.x instance lands under VS2019, and the 17.x instance under VS2022.
            Assert.Equal("Visual Studio Community 2019", xml.Text("VS2019/DevEnvProd/Instance[@Id='a2019']/DisplayName"));
            Assert.Equal("16.11.34", xml.Text("VS2019/DevEnvProd/Instance[@Id='a2019']/UpdateVersion"));
            Assert.Equal("/vs/a2019/devenv.exe", xml.Text("VS2019/DevEnvProd/Instance[@Id='a2019']/InstalledPath"));
            Assert.Equal("17.8.3", xml.Text("VS2022/DevEnvProd/Instance[@Id='b2022']/UpdateVersion"));
            Assert.Equal("/vs/b2022/devenv.exe", xml.Text("VS2022/DevEnvProd/Instance[@Id='b2022']/InstalledPath"));
            // c2022 was stored with Complete false, so it must appear nowhere in the result.
            Assert.Null(xml.SelectSingleNode("//Instance[@Id='c2022']"));
            Assert.Equal(installDir + "devenv.exe", xml.Text("VSIDE/VS2015"));
        }

        [Fact]
        public void MvcFromTheRegistryAndACompleteInstance()
        {
            Machine machine = new Machine();
            machine.Set(@"SOFTWARE\Microsoft\ASP.NET MVC 3", "InstallPath", @"C:\Program Files\Microsoft ASP.NET\ASP.NET MVC 3\");
            Instances(machine, Instance("a2019", "Visual Studio Community 2019", "16.11.34", true, "Microsoft.VisualStudio.Component.Web", "Microsoft.VisualStudio.Web.Mvc4.ComponentGroup"));

            var xml = machine.Run("WPF");

            // The registry value comes back as stored, trailing backslash included.
            Assert.Equal(@"C:\Program Files\Microsoft ASP.NET\ASP.NET MVC 3\", xml.Text("ASPMVC/MVC3"));
            // This instance carries both the Web component and the MVC4 component group, and the
            // flag is True. The next instance drops the group, and the flag turns False.
            Assert.Equal("True", xml.Text("ASPMVC/VS2017OrLaterMVC"));

            Instances(machine, Instance("a2019", "Visual Studio Community 2019", "16.11.34", true, "Microsoft.VisualStudio.Component.Web"));
            Assert.Equal("False", machine.Run("WPF").Text("ASPMVC/VS2017OrLaterMVC"));
        }

        [Fact]
        public void UwpToolsOfACompleteInstance()
        {
            Machine machine = new Machine();
            Instances(machine, Instance("b2022", "Visual Studio Professional 2022", "17.8.3", true, "Microsoft.VisualStudio.ComponentGroup.UWP.Support"));

            Assert.Equal("True", machine.Run("UWP").Text("UWP/VS2017OrLaterUWP"));

            // Same package as before, but the instance is not complete, so the flag turns False.
            Instances(machine, Instance("b2022", "Visual Studio Professional 2022", "17.8.3", false, "Microsoft.VisualStudio.ComponentGroup.UWP.Support"));
            Assert.Equal("False", machine.Run("UWP").Text("UWP/VS2017OrLaterUWP"));
        }
    }
}
