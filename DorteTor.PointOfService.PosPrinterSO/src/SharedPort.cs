/*
 * Gives the service object its shared-port calls; Unlock and GetDrawerStatus return true, and the
 * drawer state passed to SetDrawerStatus is not kept. CloseSharedPort gets the AsyncOutputMonitor
 * instance for a device path and files a port-close request for that same path.
 */
using System;
using System.Threading;

using NLog;

namespace DorteTor.PointOfService.PosPrinterSO
{
	/// <summary>
	/// 共有ポート管理クラス
	/// </summary>
	public class SharedPort
	{
		public void Lock()
        {
        }

		public bool Unlock()
        {
            return true;
        }

		/// <summary>
		/// キャッシュ・フラッシュ対象外項目の設定
		/// </summary>
		/// <param name="fDrawerOpen"></param>
        internal void SetDrawerStatus(bool fDrawerOpen)
        {

        }

        internal bool GetDrawerStatus()
        {
            return true;
        }

        /// <summary>
        /// 共有のポートをクローズするのに、デバイス切断中のステータス送信処理から呼び出す方法
        /// </summary>
        /// <param name="DevicePath"></param>
        internal void CloseSharedPort(String DevicePath)
        {
            AsyncOutputMonitor aom = AsyncOutputMonitor.Instance(DevicePath);
            // スレッドにクローズ要求を出して自分自身は復帰を待つ。
            aom.MakePortCloseRequest(DevicePath);
        }
    }
}
