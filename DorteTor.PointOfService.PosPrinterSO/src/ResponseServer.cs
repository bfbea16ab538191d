using System.Collections.Generic;
using System.Threading;

using ResponseObject;
using SharedObject;

namespace DorteTor.PointOfService.PosPrinterSO
{
    /// <summary>
    /// The SO's receiver of the controller's responses (ISendData, hosted by AsyncOutputMonitor),
    /// and the wait handles that wake SO threads waiting for a response or for the drawer to open.
    /// </summary>
    internal class ResponseServer : ISendData
    {
        private static Dictionary<string, EventWaitHandle> responseEwh = new Dictionary<string, EventWaitHandle>();
        private static Dictionary<string, EventWaitHandle> drawerStatusEwh = new Dictionary<string, EventWaitHandle>();

        /// <summary>Set when any response for the device path arrives.</summary>
        public static EventWaitHandle Instance(string DevicePath)
        {
            return Get(responseEwh, DevicePath);
        }

        /// <summary>Set while the responses report the drawer open, so an open drawer passes its wait at once.</summary>
        public static EventWaitHandle Instance_drawerstatus_response_ewh(string DevicePath)
        {
            return Get(drawerStatusEwh, DevicePath, EventResetMode.ManualReset);
        }

        private static EventWaitHandle Get(Dictionary<string, EventWaitHandle> handles, string DevicePath, EventResetMode mode = EventResetMode.AutoReset)
        {
            lock (handles)
            {
                if (!handles.ContainsKey(DevicePath))
                {
                    handles.Add(DevicePath, new EventWaitHandle(false, mode));
                }
                return handles[DevicePath];
            }
        }

        public void Send(Response data, string DevicePath)
        {
            AsyncOutputMonitor.Instance(DevicePath).Receive(data);
            if (data.Api == Response.ResponseApi.Hardware || data.Api == Response.ResponseApi.API_DRAWER_OPEN_CHECK)
            {
                if (data.ApiResponse) Instance_drawerstatus_response_ewh(DevicePath).Set();
                else Instance_drawerstatus_response_ewh(DevicePath).Reset();
            }
            Instance(DevicePath).Set();
        }
    }
}
