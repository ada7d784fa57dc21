// Stand-in for WMI (System.Management), a Windows service. The project builds it in place of the framework's
// System.Management where the OS isn't Windows. A scope names a namespace, and a query "SELECT * FROM <Class>"
// returns the instances of that class held for that namespace in the XML file that the environment variable
// WMI_STORE names (README.md shows how to fill it); no store means no instance.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

namespace System.Management
{
    public enum ImpersonationLevel
    {
        Impersonate = 3
    }

    public class ConnectionOptions
    {
        public bool EnablePrivileges { get; set; }
        public ImpersonationLevel Impersonation { get; set; }
    }

    public class ManagementScope
    {
        internal readonly string NamespacePath;

        /// <summary>
        /// path: \\machine\namespace, or the namespace alone
        /// </summary>
        public ManagementScope(string path, ConnectionOptions options)
        {
            NamespacePath = path;
            if (path.StartsWith(@"\\"))
            {
                int index = path.IndexOf('\\', 2);
                NamespacePath = index < 0 ? string.Empty : path.Substring(index + 1);
            }
        }

        public void Connect()
        {
        }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string queryString)
        {
            QueryString = queryString;
        }

        public string QueryString { get; private set; }
    }

    public class ManagementObjectSearcher
    {
        private readonly ManagementScope scope;
        private readonly ObjectQuery query;

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.scope = scope;
            this.query = query;
        }

        /// <summary>
        /// The instances of the queried class in the scope's namespace
        /// </summary>
        public ManagementObjectCollection Get()
        {
            Match match = Regex.Match(query.QueryString, @"^\s*SELECT\s+\*\s+FROM\s+(\w+)\s*$", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                throw new NotSupportedException("Only SELECT * FROM <Class> is supported: " + query.QueryString);
            }
            List<ManagementObject> objects = new List<ManagementObject>();
            string store = Environment.GetEnvironmentVariable("WMI_STORE");
            if (!string.IsNullOrEmpty(store) && File.Exists(store))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(store);
                foreach (XmlElement ns in doc.SelectNodes("/Wmi/Namespace"))
                {
                    if (!ns.GetAttribute("Name").Equals(scope.NamespacePath, StringComparison.OrdinalIgnoreCase))
                        continue;
                    foreach (XmlElement instance in ns.SelectNodes("*"))
                    {
                        if (instance.Name.Equals(match.Groups[1].Value, StringComparison.OrdinalIgnoreCase))
                            objects.Add(new ManagementObject(instance));
                    }
                }
            }
            return new ManagementObjectCollection(objects);
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public int Count
        {
            get { return objects.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    /// <summary>
    /// One instance: its properties are the attributes of its element in the store
    /// </summary>
    public class ManagementObject
    {
        private readonly XmlElement element;

        internal ManagementObject(XmlElement element)
        {
            this.element = element;
        }

        public object this[string propertyName]
        {
            get { return element.HasAttribute(propertyName) ? element.GetAttribute(propertyName) : null; }
        }
    }
}
