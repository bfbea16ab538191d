// Stands in for WMI (System.Management), which Mono does not implement: only the members the installer's OS check
// calls. The class Win32_OperatingSystem has one instance whose Caption is this machine's OS name, read from
// /etc/os-release (PRETTY_NAME), else Environment.OSVersion. Other classes have no instances.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
            internal set { properties[propertyName] = value; }
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        internal readonly List<ManagementObject> Items = new List<ManagementObject>();

        public IEnumerator GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementClass : IDisposable
    {
        private readonly string path;

        public ManagementClass(string path)
        {
            this.path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            ManagementObjectCollection instances = new ManagementObjectCollection();
            if (path == "Win32_OperatingSystem")
            {
                ManagementObject os = new ManagementObject();
                os["Caption"] = OSName();
                instances.Items.Add(os);
            }
            return instances;
        }

        private static string OSName()
        {
            if (File.Exists("/etc/os-release"))
            {
                foreach (string line in File.ReadAllLines("/etc/os-release"))
                {
                    if (line.StartsWith("PRETTY_NAME="))
                    {
                        return line.Substring("PRETTY_NAME=".Length).Trim('"');
                    }
                }
            }
            return Environment.OSVersion.VersionString;
        }

        public void Dispose()
        {
        }
    }
}
