using System;

namespace PrintController.MyException
{
    /// <summary>
    /// The printer was lost (power or line) while the accessor used it.
    /// </summary>
    public class DeviceDisconnectException : Exception
    {
        public DeviceDisconnectException(string message) : base(message) { }
    }
}
