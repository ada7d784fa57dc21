/*
 * Runs the built program in a fresh Machine, once with a platform argument and once with none, and
 * checks the InstallInfo.xml it leaves in the run folder.
 */
using System.IO;
using Xunit;

namespace InstallInfoGenerator.Tests
{
    public class StartTests
    {
        [Fact]
        public void FillsTheTemplateAndKeepsTheTargetFramework()
        {
            Machine machine = new Machine();
            // This file is already in the run folder before the run, so its 4.6.2 must still be in
            // the result.
            File.WriteAllText(Path.Combine(machine.Folder, "InstallInfo.xml"), "<InstallInfo><CurrentTargetFrameworkVersion>4.6.2</CurrentTargetFrameworkVersion></InstallInfo>");

            var xml = machine.Run("WPF");

            Assert.Equal(0, machine.ExitCode);
            Assert.Equal("WPF", xml.Text("CurrentPlatform"));
            Assert.Equal("4.6.2", xml.Text("CurrentTargetFrameworkVersion"));
            // The Machine constructor puts this version in the registry.
            Assert.Equal("4.8.04084", xml.Text("Framework40/Version"));
        }

        [Fact]
        public void NoArgumentWritesNothing()
        {
            Machine machine = new Machine();

            var xml = machine.Run();

            Assert.Contains("Please Pass the Correct number of arguments", machine.Output);
            // Result gives null when the run folder holds no InstallInfo.xml.
            Assert.Null(xml);
        }
    }
}
