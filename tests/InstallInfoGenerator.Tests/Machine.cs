using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace InstallInfoGenerator.Tests
{
    // A fresh machine for runs of the built program: a folder holding the template, a Mono registry that the
    // test fills, and the stores of the WMI and setup configuration stand-ins. Each run is a child mono process.
    class Machine
    {
        public static readonly string Built = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// A fresh folder per Machine, so tests never share a registry, a store or an output file.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "installinfo-" + Guid.NewGuid().ToString("N"));
        public string Folder;
        public string Program = Path.Combine(Built, "InstallInfoGenerator.exe");
        public readonly Dictionary<string, string> Environment = new Dictionary<string, string>();
        public string Output;
        public int ExitCode;

        public Machine()
        {
            // The run folder gets only the template; the program itself runs from the build folder
            // with this as its working directory.
            Folder = Provide(Path.Combine(Root, "run"), false);
            // Must be set before the first Set, which builds its folders from this variable.
            Environment["MONO_REGISTRY_PATH"] = Path.Combine(Root, "registry");
            // What every Windows machine able to run the program has
            Set(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Client", "Version", "4.8.04084");
        }

        // A folder holding the template, and the program too where asked
        public string Provide(string folder, bool program)
        {
            Directory.CreateDirectory(folder);
            // Overwrites, so providing the same folder twice does not throw.
            File.Copy(Path.Combine(Built, "InstallInfoTemplate.xml"), Path.Combine(folder, "InstallInfoTemplate.xml"), true);
            if (program)
                File.Copy(Path.Combine(Built, "InstallInfoGenerator.exe"), Path.Combine(folder, "InstallInfoGenerator.exe"), true);
            return folder;
        }

        // Mono keeps a registry key as a folder of lower-case names, with its values in values.xml
        public void Set(string key, string name, object value)
        {
            // For example, SOFTWARE\Microsoft\VisualStudio\14.0 becomes
            // registry/LocalMachine/software/microsoft/visualstudio/14.0. The value name keeps its
            // case.
            string folder = Path.Combine(Environment["MONO_REGISTRY_PATH"], "LocalMachine", key.ToLowerInvariant().Replace('\\', '/'));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "values.xml");
            // Appends, so setting the same name twice leaves two value elements rather than
            // replacing the first.
            XElement values = File.Exists(file) ? XElement.Load(file) : new XElement("values");
            // Only an int is typed int; any other value is written as a string.
            values.Add(new XElement("value", new XAttribute("name", name), new XAttribute("type", value is int ? "int" : "string"), value));
            File.WriteAllText(file, values.ToString());
        }

        // The XML file of a stand-in's store, named by its environment variable
        public void Store(string variable, string xml)
        {
            Environment[variable] = Path.Combine(Root, variable + ".xml");
            File.WriteAllText(Environment[variable], xml);
        }

        // An empty file, at a path that may hold backslashes as parts of names
        public string CreateFile(string path)
        {
            // On Unix a backslash is no separator, so IDE/\devenv.exe creates a file named
            // \devenv.exe inside IDE.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "");
            return path;
        }

        public XmlDocument Run(params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", string.Join(" ", new[] { Program }.Concat(args).Select(a => "\"" + a + "\"")));
            start.WorkingDirectory = Folder;
            // Must be false for the output redirect and the environment variables to take effect.
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            // These override or add to the inherited environment; the rest is passed on unchanged.
            foreach (KeyValuePair<string, string> variable in Environment)
                start.EnvironmentVariables[variable.Key] = variable.Value;
            using (Process process = System.Diagnostics.Process.Start(start))
            {
                // Ends when every process that holds the output has ended, the generators it started too
                Output = process.StandardOutput.ReadToEnd();
                // Waits only after the output is drained, since waiting first can block once the
                // pipe fills.
                process.WaitForExit();
                ExitCode = process.ExitCode;
            }
            return Result(Folder);
        }

        public static XmlDocument Result(string folder)
        {
            string file = Path.Combine(folder, "InstallInfo.xml");
            // Null means the run wrote no output file, which tests assert directly.
            if (!File.Exists(file))
                return null;
            // Read as text: XmlDocument.Load takes a path as a URI, where a backslash is a separator
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(File.ReadAllText(file));
            return doc;
        }

        public string Log
        {
            // Empty when the run wrote no log.
            get { return File.Exists(Path.Combine(Folder, "InstallInfo.log")) ? File.ReadAllText(Path.Combine(Folder, "InstallInfo.log")) : ""; }
        }
    }

    static class InstallInfo
    {
        // The trimmed text of the element at the path below InstallInfo
        public static string Text(this XmlDocument doc, string path)
        {
            // Throws when the path matches nothing; tests checking absence call SelectSingleNode
            // themselves.
            return doc.SelectSingleNode("/InstallInfo/" + path).InnerText.Trim();
        }
    }
}
