/*
 * Builds a drawer-open command for one device path, sends it through that path's
 * AsyncOutputMonitor, and can then wait for the drawer to report that it opened. OpenDrawer checks
 * its string settings and packs five bytes. It checks the CTS or DSR signal that the
 * CashDrawerService inf flags select, sends the buffer, and either waits for a Confirm response or
 * goes on. The drawer-open flag has its own lock. GetDrawerStates reads the monitor's drawer state
 * and inverts it when the path's configuration asks.
 */
using Microsoft.PointOfService;
using System;
using System.IO;
using System.Threading;

namespace DorteTor.PointOfService.CashDrawerSO
{
    class CDDevice
    {
        /// <summary>
        /// Only its inf.fLAN and inf.fUSB flags are read here; either one selects the CTS check in
        /// OpenDrawer, otherwise the DSR check is used.
        /// </summary>
        private CashDrawerService m_pCashDrawer;
        private string DevicePath;
        private NLogManager LogManager;

        public CDDevice(CashDrawerService cashDrawerService, string devicePath, NLogManager logger)
        {
            m_pCashDrawer = cashDrawerService;
            DevicePath = devicePath;
            LogManager = logger;
        }
        public void OpenDrawer(string DrawerNo, string OnPulse, string OffPulse, string DrawerOpenTimeout, bool fCapStatus)
        {
            // These four checks reject only null or empty strings; non-numeric pulse or timeout
            // text passes them and fails later in int.Parse with FormatException.
            if (string.IsNullOrEmpty(DrawerNo))
            {
                throw new ArgumentException("message", nameof(DrawerNo));
            }

            if (string.IsNullOrEmpty(OnPulse))
            {
                throw new ArgumentException("message", nameof(OnPulse));
            }

            if (string.IsNullOrEmpty(OffPulse))
            {
                throw new ArgumentException("message", nameof(OffPulse));
            }

            if (string.IsNullOrEmpty(DrawerOpenTimeout))
            {
                throw new ArgumentException("message", nameof(DrawerOpenTimeout));
            }

            MemoryStream ms = new MemoryStream();

            // The command is five bytes: these two fixed header bytes, one drawer selector byte,
            // then the on and off pulse bytes.
            byte[] bHeader = new byte[] { 0x1b, 0x70 };

            ms.Write(bHeader, 0, 2);

            // Drawer "1" writes 0x00 and "2" writes 0x01; any other text, such as "3", falls to
            // the default and selects the same byte as "1".
            switch (DrawerNo)
            {
                case "1":
                    {
                        ms.Write(new byte[] { 0x00 }, 0, 1);
                        break;
                    }
                case "2":
                    {
                        ms.Write(new byte[] { 0x01 }, 0, 1);
                        break;
                    }
                default:
                    {
                        ms.Write(new byte[] { 0x00 }, 0, 1);
                        break;
                    }
            }
            
            // Each pulse is halved with integer division, so "200" and "201" both give 100; a
            // value above 511 or below -1 leaves a quotient outside 0–255, and Convert.ToByte
            // throws OverflowException.
            byte pluse_on = Convert.ToByte((int.Parse(OnPulse) / 2)); 
            byte pluse_off = Convert.ToByte((int.Parse(OffPulse) / 2));

            byte[] duration = new byte[] { pluse_on, pluse_off };
            ms.Write(duration, 0, 2);

            // LAN and USB read the monitor's CTSSignal as it stands, while other connections first
            // ask for a DSR check; a false signal aborts before anything is sent.
            if (m_pCashDrawer.inf.fLAN || m_pCashDrawer.inf.fUSB)
            {
                // Drawer:CTS,DSR
                var signals = AsyncOutputMonitor.Instance(DevicePath);
                if (!signals.CTSSignal)
                {
                    throw new PosControlException("Drawer open failed due to power interruption", ErrorCode.Failure);
                }
            }
            else
            {
                AsyncOutputMonitor.Instance(DevicePath).MakeDSRCheckRequest(DevicePath);
                if (!AsyncOutputMonitor.Instance(DevicePath).DSRSignal)
                {
                    throw new PosControlException("Drawer open failed due to power interruption", ErrorCode.Failure);
                }
            }

            LogManager.logger.Info("ドロワオープンリクエスト送信");
            LogManager.Dump(NLogManager.Level.INF, ms.ToArray());
            // A false return from MakeRequest leads to polling for a Confirm response below, while
            // true skips that wait.
            bool sendToEwh = AsyncOutputMonitor.Instance(DevicePath).MakeRequest(DevicePath, ms.ToArray(), RequestObject.Request.Priority.Immediately);
            var startTime = Environment.TickCount;

            if (!sendToEwh)
            {
                while (true)
                {
                    // The wait is bounded at about 2000 ms; Thread.Sleep(0) only yields, so
                    // GetResponse is polled continuously until a Confirm arrives, whose
                    // ApiResponse false ends the call with Failure.
                    if (Environment.TickCount - startTime > 2000)
                    {
                        throw new PosControlException("Command Send Failure Timeout", ErrorCode.Failure);
                    }
                    Thread.Sleep(0);
                    var responseObject = AsyncOutputMonitor.Instance(DevicePath).GetResponse(DevicePath, ResponseObject.Response.ResponseApi.Confirm);
                    if (responseObject != null && responseObject.Api == ResponseObject.Response.ResponseApi.Confirm)
                    {
                        if (responseObject.ApiResponse == false)
                        {
                            throw new PosControlException("Command Send Failure", ErrorCode.Failure);
                        }
                        break;
                    }
                }
            }

            if(fCapStatus)
            {
                // DrawerOpenTimeout is parsed only here, as milliseconds for WaitOne; if this
                // path's drawer-status handle is not signalled in time the call fails with
                // Extended.
                int judgmentTime = int.Parse(DrawerOpenTimeout);

                if (!ResponseServer.Instance_drawerstatus_response_ewh(DevicePath).WaitOne(judgmentTime))
                {
                    throw new PosControlException("The drawer open could not be detected within the prescribed time.", ErrorCode.Extended);
                }
            }
        }


        //Object
        private object m_fDrawerOpenFlagCS = new object();

        //field
        private bool m_fDrawerOpenFlag;
        /// <summary>
        /// Static, so this timeout and lock object are shared by every CDDevice instance.
        /// </summary>
        internal static int _m_pMutexDrawerStatus_timeout = 1000;
        internal static object m_pMutexDrawerStatus = new object();
        //------------------------------------------------------------------
        // ドロワオープンフラグを設定を行う。
        // --- パラメタ ---
        // fDrawerOpenFlag [in]ドロワオープンフラグ
        //------------------------------------------------------------------
        internal void SetDrawerOpenFlag(bool fDrawerOpenFlag)
        {
            // Both the setter and GetDrawerOpenFlag take m_fDrawerOpenFlagCS around the field.
            lock (m_fDrawerOpenFlagCS)
            {
                m_fDrawerOpenFlag = fDrawerOpenFlag; //ドロワーオープンフラグ設定
            }
        }

        //------------------------------------------------------------------
        // ドロワオープンフラグを返却する
        // --- パラメタ ---
        // なし
        // --- 戻り値 ---
        // ドロワーオープンフラグ
        // --- ポストコンディション ---
        // なし
        //------------------------------------------------------------------
        internal bool GetDrawerOpenFlag()
        {
            bool drawerOpenFlag;
            lock (m_fDrawerOpenFlagCS)
            {
                drawerOpenFlag = m_fDrawerOpenFlag;
            }

            return drawerOpenFlag;
        }

        //------------------------------------------------------------------
        // ドロワ状態取得を行うする
        // --- パラメタ ---
        // なし
        // --- 戻り値 ---
        // ドロワーオープンフラグ通常true / 拒否時false
        // --- ポストコンディション ---
        // なし
        //------------------------------------------------------------------
        internal bool GetDrawerStates(string DevicePath)
        {
            // The DevicePath parameter, not the field, selects the monitor and the configuration
            // read here.
            bool rtn = AsyncOutputMonitor.Instance(DevicePath).CheckDrawerOpen;
            // Only the exact text "1" inverts the reading; any other value, including null,
            // returns CheckDrawerOpen as is.
            if (ConfigHolder.Instance(DevicePath).InvertDrawerStatus == "1")
            {
                return !rtn;
            }

            return rtn;
        }
    }
}
