// Stand-in for POS for .NET (Microsoft.PointOfService): exception, event arguments and handlers, attribute and
// small value types the code uses.
using System;

namespace Microsoft.PointOfService
{
    public class PosControlException : Exception
    {
        public PosControlException(string message, ErrorCode errorCode) : this(message, errorCode, 0) { }
        public PosControlException(string message, ErrorCode errorCode, int errorCodeExtended) : base(message)
        {
            ErrorCode = errorCode;
            ErrorCodeExtended = errorCodeExtended;
        }
        public PosControlException(string message, ErrorCode errorCode, Exception innerException) : base(message, innerException)
        {
            ErrorCode = errorCode;
        }
        public ErrorCode ErrorCode { get; }
        public int ErrorCodeExtended { get; }
    }

    public class StatusUpdateEventArgs : EventArgs
    {
        public StatusUpdateEventArgs(int status) { Status = status; }
        public int Status { get; }
    }

    public class DirectIOEventArgs : EventArgs
    {
        public DirectIOEventArgs(int eventNumber, int data, object obj) { EventNumber = eventNumber; Data = data; Object = obj; }
        public int EventNumber { get; }
        public int Data { get; }
        public object Object { get; }
    }

    public class OutputCompleteEventArgs : EventArgs
    {
        public OutputCompleteEventArgs(int outputId) { OutputId = outputId; }
        public int OutputId { get; }
    }

    public class DeviceErrorEventArgs : EventArgs
    {
        public DeviceErrorEventArgs(ErrorCode errorCode, int errorCodeExtended, ErrorLocus errorLocus, ErrorResponse errorResponse)
        {
            ErrorCode = errorCode; ErrorCodeExtended = errorCodeExtended; ErrorLocus = errorLocus; ErrorResponse = errorResponse;
        }
        public ErrorCode ErrorCode { get; }
        public int ErrorCodeExtended { get; }
        public ErrorLocus ErrorLocus { get; }
        public ErrorResponse ErrorResponse { get; set; }
    }

    public delegate void StatusUpdateEventHandler(object sender, StatusUpdateEventArgs e);
    public delegate void DirectIOEventHandler(object sender, DirectIOEventArgs e);
    public delegate void OutputCompleteEventHandler(object sender, OutputCompleteEventArgs e);
    public delegate void DeviceErrorEventHandler(object sender, DeviceErrorEventArgs e);

    /// <summary>Marks a service object class; PosExplorer finds it by DeviceType and Name.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceObjectAttribute : Attribute
    {
        public ServiceObjectAttribute(string deviceType, string name, string description, int uposMajorVersion, int uposMinorVersion)
        {
            DeviceType = deviceType; Name = name; Description = description;
        }
        public string DeviceType { get; }
        public string Name { get; }
        public string Description { get; }
    }

    /// <summary>Device type names; they match ServiceObject/@Type in Configuration.xml.</summary>
    public static class DeviceType
    {
        /// <summary>
        /// This stub has only two names, whereas POS for .NET's DeviceType has a constant for each
        /// device class, such as Scanner and LineDisplay.
        /// </summary>
        public const string CashDrawer = "CashDrawer";
        public const string PosPrinter = "PosPrinter";
    }

    public struct DirectIOData
    {
        public DirectIOData(int data, object obj) { Data = data; Object = obj; }
        public int Data { get; }
        public object Object { get; }
    }

    public class Statistic
    {
    }
}
