// Stand-in for POS for .NET (Microsoft.PointOfService): PosExplorer, DeviceInfo and DeviceCollection. The devices
// come from Configuration.xml (PointOfServiceConfig/ServiceObject/Device/LogicalName + Property); the service
// object classes come from the assemblies in the folders listed under HKLM\SOFTWARE\POSfor.NET\ControlAssemblies
// and in the application's own folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using Microsoft.Win32;

namespace Microsoft.PointOfService
{
    public class PosExplorer
    {
        private readonly ISynchronizeInvoke synchronizingObject;
        private List<DeviceInfo> devices;

        public PosExplorer(ISynchronizeInvoke synchronizingObject)
        {
            this.synchronizingObject = synchronizingObject;
            Refresh();
        }

        /// <summary>Reads Configuration.xml again.</summary>
        public void Refresh()
        {
            devices = DeviceInfo.Load();
        }

        public DeviceCollection GetDevices(string type)
        {
            return new DeviceCollection(devices.FindAll(d => d.Type == type));
        }

        /// <summary>The device of this type with this logical name, or null.</summary>
        public DeviceInfo GetDevice(string type, string logicalName)
        {
            return devices.Find(d => d.Type == type && Array.IndexOf(d.LogicalNames, logicalName) >= 0);
        }

        /// <summary>Creates the device's service object; DevicePath and the properties are set before its
        /// constructor body runs.</summary>
        public PosCommon CreateInstance(DeviceInfo device)
        {
            Type type = FindServiceObject(device.Type, device.ServiceObjectName);
            if (type == null)
            {
                throw new PosControlException("Service object " + device.ServiceObjectName + " (" + device.Type + ") not found", ErrorCode.NoService);
            }
            PosCommon so;
            PosCommon.Creating = device;
            try
            {
                so = (PosCommon)Activator.CreateInstance(type);
            }
            catch (TargetInvocationException e)
            {
                throw new PosControlException("Service object " + device.ServiceObjectName + " failed: " + e.InnerException.Message, ErrorCode.NoService, e.InnerException);
            }
            catch (Exception e)
            {
                throw new PosControlException("Service object " + device.ServiceObjectName + " failed: " + e.Message, ErrorCode.NoService, e);
            }
            finally
            {
                PosCommon.Creating = null;
            }
            so.SynchronizingObject = synchronizingObject;
            return so;
        }

        private static Type FindServiceObject(string deviceType, string name)
        {
            var folders = new List<string>();
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\POSfor.NET\ControlAssemblies"))
            {
                if (key != null)
                {
                    foreach (string valueName in key.GetValueNames())
                    {
                        folders.Add(key.GetValue(valueName) as string);
                    }
                }
            }
            folders.Add(AppDomain.CurrentDomain.BaseDirectory);
            foreach (string folder in folders)
            {
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    continue;
                }
                foreach (string file in Directory.GetFiles(folder, "*.dll"))
                {
                    Type[] types;
                    try
                    {
                        types = Assembly.LoadFrom(file).GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    foreach (Type type in types)
                    {
                        if (type == null || !typeof(PosCommon).IsAssignableFrom(type))
                        {
                            continue;
                        }
                        foreach (ServiceObjectAttribute a in type.GetCustomAttributes(typeof(ServiceObjectAttribute), false))
                        {
                            if (a.DeviceType == deviceType && a.Name == name)
                            {
                                return type;
                            }
                        }
                    }
                }
            }
            return null;
        }
    }

    /// <summary>One Device element of Configuration.xml.</summary>
    public class DeviceInfo
    {
        internal const string ConfigurationFile = @"C:\ProgramData\Microsoft\Point Of Service\Configuration\Configuration.xml";

        internal string Type;
        internal string ServiceObjectName;
        internal string HardwarePath;
        internal Dictionary<string, string> Properties = new Dictionary<string, string>();

        public string[] LogicalNames { get; private set; }

        /// <summary>Every device in the file; none when the file does not exist.</summary>
        internal static List<DeviceInfo> Load()
        {
            var list = new List<DeviceInfo>();
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(ConfigurationFile);
            }
            catch (IOException e) when (e is FileNotFoundException || e is DirectoryNotFoundException)
            {
                // File.Exists does not follow MONO_IOMAP, so a missing file is seen here.
                return list;
            }
            catch (Exception e)
            {
                throw new PosControlException("Cannot read " + ConfigurationFile + ": " + e.Message, ErrorCode.Failure, e);
            }
            foreach (XmlElement so in doc.SelectNodes("PointOfServiceConfig/ServiceObject"))
            {
                foreach (XmlElement dev in so.SelectNodes("Device"))
                {
                    var info = new DeviceInfo { Type = so.GetAttribute("Type"), ServiceObjectName = so.GetAttribute("Name"), HardwarePath = dev.GetAttribute("HardwarePath") };
                    var names = new List<string>();
                    foreach (XmlElement n in dev.SelectNodes("LogicalName"))
                    {
                        names.Add(n.GetAttribute("Name"));
                    }
                    foreach (XmlElement p in dev.SelectNodes("Property"))
                    {
                        info.Properties[p.GetAttribute("Name")] = p.GetAttribute("Value");
                    }
                    info.LogicalNames = names.ToArray();
                    list.Add(info);
                }
            }
            return list;
        }

        /// <summary>Writes one property of the device back to the file, keeping its declaration and
        /// indentation; a new property goes after the device's last child, indented like it.</summary>
        internal static void SaveProperty(DeviceInfo device, string name, string value)
        {
            try
            {
                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.PreserveWhitespace = true;
                doc.Load(ConfigurationFile);
                foreach (XmlElement so in doc.SelectNodes("PointOfServiceConfig/ServiceObject"))
                {
                    if (so.GetAttribute("Type") != device.Type || so.GetAttribute("Name") != device.ServiceObjectName)
                    {
                        continue;
                    }
                    foreach (XmlElement dev in so.SelectNodes("Device"))
                    {
                        if (dev.GetAttribute("HardwarePath") != device.HardwarePath)
                        {
                            continue;
                        }
                        XmlElement prop = null;
                        foreach (XmlElement p in dev.SelectNodes("Property"))
                        {
                            if (p.GetAttribute("Name") == name)
                            {
                                prop = p;
                            }
                        }
                        if (prop == null)
                        {
                            XmlElement last = (XmlElement)dev.SelectSingleNode("*[last()]");
                            prop = doc.CreateElement("Property");
                            prop.SetAttribute("Name", name);
                            if (last == null)
                            {
                                dev.AppendChild(prop);
                            }
                            else
                            {
                                dev.InsertAfter(prop, last);
                                if (last.PreviousSibling is XmlWhitespace)
                                {
                                    dev.InsertAfter(doc.CreateWhitespace(last.PreviousSibling.Value), last);
                                }
                            }
                        }
                        prop.SetAttribute("Value", value);
                    }
                }
                using (var writer = new StreamWriter(ConfigurationFile, false, new UTF8Encoding(false)))
                {
                    doc.Save(writer);
                }
            }
            catch (Exception e)
            {
                throw new PosControlException("Cannot write " + ConfigurationFile + ": " + e.Message, ErrorCode.Failure, e);
            }
        }
    }

    public class DeviceCollection : ReadOnlyCollectionBase
    {
        internal DeviceCollection(IEnumerable<DeviceInfo> devices)
        {
            foreach (DeviceInfo d in devices)
            {
                InnerList.Add(d);
            }
        }
    }
}
