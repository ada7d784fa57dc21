/*
 * Registers installs, sample folders and keys under the Essential Suite registry branch, runs the
 * program as a platform, and reads each version's EssentialStudio element back by its Version
 * attribute. The tests cover which value becomes the install path, how value names become platform
 * lists, and how keys are filed under versions. They also cover a template that already lists
 * versions, a run from a second folder, and the results of the other platforms' generators.
 * Android detection and the copy of InstallInfo.xml into the samples folder are tested too.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Xunit;

namespace InstallInfoGenerator.Tests
{
    // Essential Studio installs, samples, keys, the other platforms' generators, Android and the copy to the samples folder
    public class EssentialStudioTests
    {
        const string Suite = @"SOFTWARE\Syncfusion\Essential Suite\";

        static string Studio(XmlDocument xml, string version, string element)
        {
            return xml.Text("EssentialStudios/EssentialStudio[@Version='" + version + "']/" + element);
        }

        /// <summary>
        /// Orders a comma list so that assertions don't depend on the order the program writes; for
        /// example, "WPF,Windows Forms,Source Code Add On" becomes "Source Code Add On,Windows
        /// Forms,WPF".
        /// </summary>
        static string Sorted(string list)
        {
            return string.Join(",", list.Split(',').OrderBy(p => p));
        }

        [Fact]
        public void InstallsAndSamples()
        {
            Machine machine = new Machine();
            // The empty value name is the key's default value, which holds the path for this
            // version.
            machine.Set(Suite + @"InstalledVersions\16.1.0.24", "", @"C:\Syncfusion\16.1.0.24\");
            machine.Set(Suite + @"InstalledVersions\18.1.0.42", "WPF", @"C:\Syncfusion\18.1.0.42\WPF\");
            machine.Set(Suite + @"InstalledVersions\18.1.0.42", "Windows Forms", @"C:\Syncfusion\18.1.0.42\Windows Forms\");
            machine.Set(Suite + @"InstalledVersions\18.1.0.42", "LicenseEnforced", "WPF");
            machine.Set(Suite + @"InstalledVersions\18.1.0.42", "LicenseNotEnforced", "Windows Forms");
            machine.Set(Suite + @"InstalledVersions\18.1.0.42", "Source Code Add On", "WPF,Windows Forms,");
            machine.Set(Suite + @"SamplesFolder\16.1.0.24", "", @"C:\Users\Public\Syncfusion\16.1.0.24\");
            machine.Set(Suite + @"SamplesFolder\18.1.0.42", "WPF", @"C:\Users\Public\Syncfusion\18.1.0.42\WPF\");

            var xml = machine.Run("WPF");

            Assert.Equal(@"C:\Syncfusion\16.1.0.24\", Studio(xml, "16.1.0.24", "InstalledPath"));
            Assert.Equal(@"C:\Users\Public\Syncfusion\16.1.0.24\", Studio(xml, "16.1.0.24", "SamplePath"));
            Assert.Equal(@"C:\Syncfusion\18.1.0.42\WPF\", Studio(xml, "18.1.0.42", "InstalledPath"));
            Assert.Equal("Source Code Add On,Windows Forms,WPF", Sorted(Studio(xml, "18.1.0.42", "InstalledPlatforms")));
            // The trailing comma of the Source Code Add On value is gone.
            Assert.Equal("WPF,Windows Forms", Studio(xml, "18.1.0.42", "SourcePlatforms"));
            Assert.Equal("WPF", Studio(xml, "18.1.0.42", "LicenseEnforced"));
            Assert.Equal("Windows Forms", Studio(xml, "18.1.0.42", "LicenseNotEnforced"));
            Assert.Equal(@"C:\Users\Public\Syncfusion\18.1.0.42\WPF\", Studio(xml, "18.1.0.42", "SamplePath"));

            // Run from the digitally signed binaries, it reads their installs
            machine.Set(Suite + @"InstalledVersions\Digitally Signed Binaries\18.1.0.42", "", @"C:\Syncfusion\Digitally Signed\18.1.0.42\");
            // The next run starts the program from a folder named Digitally Signed Binaries.
            machine.Folder = machine.Provide(Path.Combine(machine.Root, "Digitally Signed Binaries"), true);
            machine.Program = Path.Combine(machine.Folder, "InstallInfoGenerator.exe");
            xml = machine.Run("WPF");

            Assert.Equal(@"C:\Syncfusion\Digitally Signed\18.1.0.42\", Studio(xml, "18.1.0.42", "InstalledPath"));
            Assert.Null(xml.SelectSingleNode("//EssentialStudio[@Version='16.1.0.24']/InstalledPath"));
        }

        [Fact]
        public void AVersionTheTemplateListsIsFilledInPlace()
        {
            Machine machine = new Machine();
            string template = Path.Combine(machine.Folder, "InstallInfoTemplate.xml");
            // Replaces the template's empty EssentialStudios element with two versions already
            // listed, each with empty Keys and SamplePath elements.
            File.WriteAllText(template, File.ReadAllText(template).Replace("<EssentialStudios />", "<EssentialStudios>"
                + "<EssentialStudio Version='18.1.0.42'><Keys /><SamplePath /></EssentialStudio>"
                + "<EssentialStudio Version='17.4.0.39'><Keys /><SamplePath /></EssentialStudio></EssentialStudios>"));
            machine.Set(Suite + @"InstalledVersions\18.1.0.42", "WPF", @"C:\Syncfusion\18.1.0.42\WPF\");

            var xml = machine.Run("WPF");

            Assert.Equal(1, xml.SelectNodes("//EssentialStudio[@Version='18.1.0.42']").Count);
            Assert.Equal(@"C:\Syncfusion\18.1.0.42\WPF\", Studio(xml, "18.1.0.42", "InstalledPath"));
        }

        [Fact]
        public void StartsTheGeneratorsOfTheOtherPlatforms()
        {
            Machine machine = new Machine();
            machine.Set(Suite + @"InstalledVersions\20.2.0.56", "WPF", Path.Combine(machine.Root, "WPF"));
            machine.Set(Suite + @"InstalledVersions\20.2.0.56", "Windows Forms", Path.Combine(machine.Root, "Windows Forms"));
            // Mono's File.Exists takes the backslashes as parts of a name, Process.Start and XmlDocument.Load
            // as folder separators: the folder with the backslashes is a link to the one with the separators
            string folder = machine.Provide(Path.Combine(machine.Root, "Windows Forms", "Utilities", "InstallInfoGenerator"), true);
            string other = Path.Combine(machine.Root, @"Windows Forms\Utilities\InstallInfoGenerator");
            // Creates a symbolic link whose name has literal backslashes and that points at the
            // real folder, so both readings of the path reach the same files.
            Process.Start("ln", "-s \"" + folder + "\" \"" + other + "\"").WaitForExit();

            // With currentinstall as the second argument, no result appears in the Windows Forms
            // folder.
            machine.Run("WPF", "currentinstall");
            Assert.Null(Machine.Result(other));

            machine.Run("WPF");
            // Without that argument, the Windows Forms generator's own result names its platform.
            Assert.Equal("Windows Forms", Machine.Result(other).Text("CurrentPlatform"));
        }

        [Fact]
        public void KeysLandUnderTheirVersions()
        {
            Machine machine = new Machine();
            machine.Set(Suite + @"InstalledVersions\16.1.0.24", "", @"C:\Syncfusion\16.1.0.24\");
            machine.Set(Suite + @"InstalledVersions\18.1.0.42", "WPF", @"C:\Syncfusion\18.1.0.42\WPF\");
            string plain = "@31382e312e30Yz3jbm1ahQF8=";
            // The code takes off two letters before the Base64 text
            string encoded = "MV" + Convert.ToBase64String(Encoding.ASCII.GetBytes("@31362e312e30pQ9cBv="));
            machine.Set(Suite + @"InstalledVersions\Keys", plain, "");
            machine.Set(Suite + @"InstalledVersions\Keys", encoded, "");

            var xml = machine.Run("WPF");

            Assert.Equal(plain, Studio(xml, "18.1.0.42", "Keys/Key"));
            Assert.Equal(encoded, Studio(xml, "16.1.0.24", "Keys/Key"));
        }

        [Fact]
        public void VersionRules()
        {
            Machine machine = new Machine();
            // Before 16.2 the install path is the default value, from 16.2 on the platform's
            foreach (string version in new[] { "16.1.0.24", "16.2.0.41", "17.0.0.39" })
            {
                // Each version has both a default value and a WPF value, so the assertions show
                // which one becomes InstalledPath.
                machine.Set(Suite + @"InstalledVersions\" + version, "", "default " + version);
                machine.Set(Suite + @"InstalledVersions\" + version, "WPF", "WPF " + version);
            }
            // A key of a one-digit version
            machine.Set(Suite + @"InstalledVersions\9.1.0.20", "", "default 9.1.0.20");
            machine.Set(Suite + @"InstalledVersions\Keys", "@392e312e30Qa7z=", "");

            var xml = machine.Run("WPF");

            Assert.Equal("default 16.1.0.24", Studio(xml, "16.1.0.24", "InstalledPath"));
            Assert.Equal("WPF 16.2.0.41", Studio(xml, "16.2.0.41", "InstalledPath"));
            Assert.Equal("WPF 17.0.0.39", Studio(xml, "17.0.0.39", "InstalledPath"));
            // This key lands under the one-digit version 9.1.0.20.
            Assert.Equal("@392e312e30Qa7z=", Studio(xml, "9.1.0.20", "Keys/Key"));
        }

        [Fact]
        public void Android()
        {
            Machine machine = new Machine();
            machine.Set(@"SOFTWARE\Android Studio", "Path", @"C:\Program Files\Android\Android Studio");
            // CurrentVersion names the JDK subkey, here 17, whose JavaHome becomes the JDK
            // element.
            machine.Set(@"SOFTWARE\JavaSoft\Java Development Kit", "CurrentVersion", "17");
            machine.Set(@"SOFTWARE\JavaSoft\Java Development Kit\17", "JavaHome", @"C:\Program Files\Java\jdk-17");
            string sdk = Path.Combine(machine.Root, "android-sdk");
            machine.Set(@"SOFTWARE\WOW6432Node\Android SDK Tools", "Path", sdk);
            Directory.CreateDirectory(Path.Combine(sdk + @"\platforms", "android-29"));
            // Each folder in the SDK's platforms folder becomes an entry of AndroidSDK.
            Directory.CreateDirectory(Path.Combine(sdk + @"\platforms", "android-33"));

            var xml = machine.Run("Xamarin");

            Assert.Equal("android-29,android-33", Sorted(xml.Text("Android/AndroidSDK")));
            Assert.Equal(@"C:\Program Files\Android\Android Studio", xml.Text("AndroidStudio/AndroidStudio"));
            Assert.Equal(@"C:\Program Files\Java\jdk-17", xml.Text("AndroidStudio/JDK"));

            // Without the registry, the sdk folders under Android, passing one without platforms
            machine = new Machine();
            // ProgramW6432 is the root, where the Android folder with its sdk folders is made.
            machine.Environment["ProgramW6432"] = machine.Root;
            Directory.CreateDirectory(Path.Combine(machine.Root, "Android", "old-sdk"));
            Directory.CreateDirectory(Path.Combine(machine.Root, "Android", "sdk"));
            Directory.CreateDirectory(Path.Combine(machine.Root, "Android", @"sdk\platforms", "android-30"));

            xml = machine.Run("Xamarin");

            Assert.Equal(0, machine.ExitCode);
            // old-sdk has no platforms folder and is passed over; sdk gives android-30, and the
            // run ends with exit code 0.
            Assert.Equal("android-30", xml.Text("Android/AndroidSDK"));
        }

        [Fact]
        public void CopiesToTheSamplesConfigFolder()
        {
            Machine machine = new Machine();
            string samples = Path.Combine(machine.Root, "samples") + "/";
            // The samples folder path ends with a separator and becomes the SamplePath of
            // 20.2.0.56.
            machine.Set(Suite + @"SamplesFolder\20.2.0.56", "WPF", samples);

            machine.Run("WPF");

            Assert.Equal(0, machine.ExitCode);
            XmlDocument copy = new XmlDocument();
            // The copy is read from the Config folder under the samples folder and matches the
            // run's CurrentPlatform and SamplePath.
            copy.LoadXml(File.ReadAllText(samples + @"Config\InstallInfo.xml"));
            Assert.Equal("WPF", copy.Text("CurrentPlatform"));
            Assert.Equal(samples, Studio(copy, "20.2.0.56", "SamplePath"));
        }
    }
}
