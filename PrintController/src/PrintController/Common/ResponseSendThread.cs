using PrintController.Device;

namespace PrintController.Common
{
    /// <summary>
    /// レスポンス送信スレッド
    /// Sends the responses the printers queue until terminate_flg is set.
    /// </summary>
    public class ResponseSendThread
    {
        /// <summary>
        /// Set by the main thread to end Exec; checked at least once a second.
        /// </summary>
        public volatile bool terminate_flg = false;

        public void Exec()
        {
            while (!terminate_flg)
            {
                DeviceManager.Instance.WaitForQueueingResponse();
                DeviceManager.Instance.SendAllResponse();
            }
        }
    }
}
