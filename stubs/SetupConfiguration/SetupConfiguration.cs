// Stand-in for the Visual Studio setup configuration COM server (Microsoft.VisualStudio.Setup.Configuration),
// which Visual Studio's installer puts on Windows. The project builds it in place of the NuGet interop package
// where the OS isn't Windows. It enumerates the instances held in the XML file that the environment variable
// SETUP_CONFIGURATION_STORE names (README.md shows how to fill it); no store, or an empty one, means no instance.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Microsoft.VisualStudio.Setup.Configuration
{
    [Flags]
    public enum InstanceState : uint
    {
        None = 0,
        Local = 1,
        Complete = uint.MaxValue
    }

    public interface ISetupConfiguration
    {
    }

    public interface ISetupConfiguration2 : ISetupConfiguration
    {
        IEnumSetupInstances EnumAllInstances();
    }

    public interface IEnumSetupInstances
    {
        void Next(int celt, ISetupInstance[] rgelt, out int pceltFetched);
    }

    public interface ISetupInstance
    {
        string GetInstanceId();
        string GetInstallationPath();
        string GetDisplayName(int lcid);
        string GetInstallationVersion();
    }

    public interface ISetupInstance2 : ISetupInstance
    {
        InstanceState GetState();
        string GetProductPath();
        ISetupPackageReference[] GetPackages();
    }

    public interface ISetupPackageReference
    {
        string GetId();
    }

    /// <summary>
    /// The query: reads the store each time the instances are enumerated
    /// </summary>
    public class SetupConfiguration : ISetupConfiguration2
    {
        public IEnumSetupInstances EnumAllInstances()
        {
            List<ISetupInstance> instances = new List<ISetupInstance>();
            string store = Environment.GetEnvironmentVariable("SETUP_CONFIGURATION_STORE");
            if (!string.IsNullOrEmpty(store) && File.Exists(store))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(store);
                foreach (XmlElement element in doc.SelectNodes("/Instances/Instance"))
                {
                    instances.Add(new SetupInstance(element));
                }
            }
            return new EnumSetupInstances(instances);
        }
    }

    class EnumSetupInstances : IEnumSetupInstances
    {
        private readonly List<ISetupInstance> instances;
        private int position;

        public EnumSetupInstances(List<ISetupInstance> instances)
        {
            this.instances = instances;
        }

        public void Next(int celt, ISetupInstance[] rgelt, out int pceltFetched)
        {
            pceltFetched = 0;
            while (pceltFetched < celt && position < instances.Count)
            {
                rgelt[pceltFetched++] = instances[position++];
            }
        }
    }

    /// <summary>
    /// One Instance element of the store: its attributes, and a Package element for each package id
    /// </summary>
    class SetupInstance : ISetupInstance2
    {
        private readonly XmlElement element;

        public SetupInstance(XmlElement element)
        {
            this.element = element;
        }

        public string GetInstanceId() { return element.GetAttribute("Id"); }
        public string GetInstallationPath() { return element.GetAttribute("InstallationPath"); }
        public string GetProductPath() { return element.GetAttribute("ProductPath"); }
        /// <summary>
        /// The lcid is ignored here, unlike the real API, which gives the name in the requested
        /// language.
        /// </summary>
        public string GetDisplayName(int lcid) { return element.GetAttribute("DisplayName"); }
        public string GetInstallationVersion() { return element.GetAttribute("InstallationVersion"); }

        // An instance that isn't complete is on the machine, but needs a reboot or has errors
        public InstanceState GetState()
        {
            // Only Local or Complete here; the real API also reports flags such as Registered or
            // NoRebootRequired for an incomplete instance.
            return element.GetAttribute("Complete").Equals("true", StringComparison.OrdinalIgnoreCase) ? InstanceState.Complete : InstanceState.Local;
        }

        public ISetupPackageReference[] GetPackages()
        {
            List<ISetupPackageReference> packages = new List<ISetupPackageReference>();
            foreach (XmlElement package in element.SelectNodes("Package"))
            {
                packages.Add(new SetupPackageReference(package.GetAttribute("Id")));
            }
            return packages.ToArray();
        }
    }

    class SetupPackageReference : ISetupPackageReference
    {
        private readonly string id;

        public SetupPackageReference(string id)
        {
            this.id = id;
        }

        public string GetId() { return id; }
    }
}
