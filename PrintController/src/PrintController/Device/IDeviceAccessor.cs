/*
 * Defines a disposable device channel: a DeviceInterface property, CTS and DSR line checks,
 * opening from SoInformation, close, reset, and telegram write and read.
 */
using SharedObject;
using System;

namespace PrintController.Device
{
    public interface IDeviceAccessor : IDisposable
    {
        DeviceInterface DeviceIF
        {
            get;
            set;
        }

        bool CheckCTSSignal();
        bool CheckDSRSignal();

        void Open(SharedObject.SoInformation soInformation);
        void Close();
        void Write(Telegram requestTelegram);
        void Reset(bool IsDeviceEnabled);
        Telegram Read();
    }
}
