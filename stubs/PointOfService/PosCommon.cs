// Stand-in for POS for .NET (Microsoft.PointOfService): the base class of the service objects, with the members
// they override and the helpers they call on themselves (DevicePath and the device's configuration properties).
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Microsoft.PointOfService
{
    public abstract class PosCommon
    {
        /// <summary>The device PosExplorer.CreateInstance is creating on this thread.</summary>
        [ThreadStatic] internal static DeviceInfo Creating;

        private readonly DeviceInfo device;
        private readonly Dictionary<string, string> properties;

        /// <summary>Takes the device being created, so that DevicePath and the properties can be read
        /// in the service object's own constructor.</summary>
        protected PosCommon()
        {
            device = Creating;
            properties = device == null ? new Dictionary<string, string>() : new Dictionary<string, string>(device.Properties);
        }

        public string DevicePath => device?.HardwarePath;

        public ISynchronizeInvoke SynchronizingObject { get; internal set; }

        /// <summary>The Property value of this device in Configuration.xml, or null.</summary>
        protected string GetConfigurationProperty(string propertyName)
        {
            string value;
            return properties.TryGetValue(propertyName, out value) ? value : null;
        }

        /// <summary>Sets the property and writes it back to Configuration.xml.</summary>
        protected void SetConfigurationProperty(string propertyName, string value)
        {
            properties[propertyName] = value;
            if (device != null)
            {
                DeviceInfo.SaveProperty(device, propertyName, value);
            }
        }

        public abstract bool CapCompareFirmwareVersion { get; }
        public abstract PowerReporting CapPowerReporting { get; }
        public abstract bool CapStatisticsReporting { get; }
        public abstract bool CapUpdateStatistics { get; }
        public abstract string CheckHealthText { get; }
        public abstract bool Claimed { get; }
        public abstract string DeviceDescription { get; }
        public abstract bool DeviceEnabled { get; set; }
        public abstract string DeviceName { get; }
        public abstract bool FreezeEvents { get; set; }
        public abstract PowerNotification PowerNotify { get; set; }
        public abstract PowerState PowerState { get; }
        public abstract string ServiceObjectDescription { get; }
        public abstract Version ServiceObjectVersion { get; }
        public abstract ControlState State { get; }

        public abstract string CheckHealth(HealthCheckLevel level);
        public abstract void Claim(int timeout);
        public abstract void Close();
        public abstract DirectIOData DirectIO(int command, int data, object obj);
        public abstract void Open();
        public abstract void Release();
        public abstract void ResetStatistic(string statistic);
        public abstract void ResetStatistics();
        public abstract void ResetStatistics(StatisticCategories statistics);
        public abstract void ResetStatistics(string[] statistics);
        public abstract string RetrieveStatistic(string statistic);
        public abstract string RetrieveStatistics();
        public abstract string RetrieveStatistics(StatisticCategories statistics);
        public abstract string RetrieveStatistics(string[] statistics);
        public abstract void UpdateStatistic(string name, object value);
        public abstract void UpdateStatistics(Statistic[] statistics);
        public abstract void UpdateStatistics(StatisticCategories statistics, object value);

        public virtual void UpdateFirmware(string firmwareFileName)
        {
            throw new PosControlException("UpdateFirmware is not supported", ErrorCode.Illegal);
        }

        public virtual bool CapUpdateFirmware { get { return false; } }

        public virtual CompareFirmwareResult CompareFirmwareVersion(string firmwareFileName)
        {
            throw new PosControlException("CompareFirmwareVersion is not supported", ErrorCode.Illegal);
        }

        public abstract event DirectIOEventHandler DirectIOEvent;
        public abstract event StatusUpdateEventHandler StatusUpdateEvent;
    }

    public abstract class CashDrawer : PosCommon
    {
        public abstract bool CapStatus { get; }
        public abstract bool CapStatusMultiDrawerDetect { get; }
        public abstract bool DrawerOpened { get; }
        public abstract void OpenDrawer();
        public abstract void WaitForDrawerClose(int beepTimeout, int beepFrequency, int beepDuration, int beepDelay);
    }
}
