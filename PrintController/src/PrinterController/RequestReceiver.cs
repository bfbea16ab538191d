/*
 * Receives Request objects from the RequestObject self-host, queues each one in DeviceManager, and
 * wakes Main's loop through a shared auto-reset event.
 */
using PrintController.Common;
using PrintController.Device;
using RequestObject;
using SharedObject;
using SoRegisterObject;
using System;
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Threading;

namespace PrinterController
{
    /// <summary>
    /// リクエスト待受クラス
    /// </summary>
    class RequestReceiver
    {
        /// <summary>
        /// Static so Main can wait on it without holding a reference to this instance. AutoReset,
        /// so each Set releases one wait and then clears.
        /// </summary>
        public static EventWaitHandle request_ewh = new EventWaitHandle(false, EventResetMode.AutoReset);
        private RequestObject.SelfHost host;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RequestReceiver()
        {
        }

        /// <summary>
        /// サーバー起動
        /// </summary>
        public void Start(string DevicePath)
        {
            host = RequestObject.SelfHost.Instance;
            host.OnDataReceive += Receive;
            try
            {
                host.Start(DevicePath);
                LogManager.logger.Info("リクエスト待受開始");
            }
            catch (Exception e)
            {
                // Failure is only logged, not rethrown, so the caller sees Start return normally.
                LogManager.logger.Error(e);
            }
        }

        public void Close()
        {
            host.OnDataReceive -= Receive;
            host.Close();
        }

        private void Receive(Request data)
        {
            LogManager.logger.Trace("要求インスタンス受信");
            LogManager.logger.Trace(" SO ID: {0}", data.IF.SOID);
            LogManager.logger.Trace(" API: {0}", data.Api.ToString());

            // The request is enqueued before Set, so the woken loop already finds it in the queue.
            DeviceManager.Instance.EnqueueRequest(data);
            request_ewh.Set();

        }
    }
}
