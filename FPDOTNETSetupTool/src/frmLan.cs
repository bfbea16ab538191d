/*
 * Lets the user find printers on the LAN through the native ftfpcp library and copy a chosen IPv4
 * address into four octet text boxes supplied by the caller. Loading the form or pressing Search
 * disables the buttons, shows a wait form and starts the BackgroundWorker. DoWork opens a native
 * search handle, searches, closes the handle and leaves the rows in LANItem. RunWorkerCompleted
 * then fills the list on the UI thread and re-enables the buttons. Every native call goes to the
 * Win64 or Win32 build of the DLL, chosen by Environment.Is64BitProcess.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;

namespace FPDOTNETSetupTool
{
    public partial class frmLan : System.Windows.Forms.Form
    {
        #region キャプチャするDLLを定義
        /// <summary>
        /// Compared against the handle returned by the open-search call, read as a signed integer
        /// of the process's pointer width.
        /// </summary>
        public const int INVALID_HANDLE_VALUE = -1;

        /// <summary>
        /// CharSet.Unicode marshals these strings as UTF-16, as CharSet.Auto does on Windows (Mono
        /// takes Auto as ANSI). Each field is an inline
        /// 16-character buffer, so at most 15 characters plus a terminator come through. Field
        /// order and sizes must match the native struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct FTFPCPINFO
        {
            /// <summary>
            /// With Unicode marshalling, each 16-character slot takes 32 bytes, so one record is 3
            /// × 32 = 96 bytes; PrinterSearch uses this size as the stride through the native
            /// buffer.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string lpszIPAddr;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string lpszMacAddr;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string lpszMachineName;
        }
        public struct PrinterInfomation
        {
            public string IPaddress;
            public string Macaddress;
        }

        #region ftfpcpdll定義

        /// <summary>
        /// The 64-bit bindings; each one has a Win32 twin below with the same entry point and
        /// signature, and callers pick between them at run time, so a change to one set must be
        /// mirrored in the other.
        /// </summary>
        [DllImport("ftfpcp\\Win64\\ftfpcp.dll")]
        static extern bool FtStartup(IntPtr hInstance);

        [DllImport("ftfpcp\\Win64\\ftfpcp.dll")]
        static extern bool FtCleanup();

        [DllImport("ftfpcp\\Win64\\ftfpcp.dll")]
        static extern IntPtr FtOpenPort(string hostName);

        [DllImport("ftfpcp\\Win64\\ftfpcp.dll")]
        static extern bool FtClosePort(IntPtr port);

        [DllImport("ftfpcp\\Win64\\ftfpcp.dll")]
        static extern bool FtWritePort(IntPtr hPort, byte[] lpbData, int cbBuf, ref int lpdwWritten);

        [DllImport("ftfpcp\\Win64\\ftfpcp.dll")]
        static extern bool FtRecvPort(IntPtr hPort, byte[] lpbData, int cbBuf, ref int lpdwRead);

        /// <summary>
        /// A second managed name for the native FtRecvPort entry point.
        /// </summary>
        [DllImport("ftfpcp\\Win64\\ftfpcp.dll", EntryPoint = "FtRecvPort")]
        static extern bool FtReadPort(IntPtr hPort, byte[] lpbData, int cbBuf, ref int lpdwRead);

        [DllImport("ftfpcp\\Win64\\ftfpcp.dll")]
        static extern bool FtSendCancel(string hostName);

        [DllImport("ftfpcp\\Win64\\ftfpcp.dll")]
        static extern bool FtSetUseICMP(int turnOn);

        [DllImport("ftfpcp\\Win64\\ftfpcp.dll")]
        static extern int FtGetError(IntPtr handle);

        [DllImport("ftfpcp\\Win64\\ftfpcp.dll")]
        static extern bool FtSendICMP(string hostName);

        [DllImport("ftfpcp\\Win64\\ftfpcp.dll")]
        static extern IntPtr FtOpenSearch();

        [DllImport("ftfpcp\\Win64\\ftfpcp.dll")]
        static extern bool FtCloseSearch(IntPtr hSearch);

        /// <summary>
        /// lpjpinf is a raw unmanaged buffer that receives consecutive FTFPCPINFO records, and
        /// lpdwSearched returns how many were written; PrinterSearch passes a capacity that matches
        /// the size of its allocation.
        /// </summary>
        [DllImport("ftfpcp\\Win64\\ftfpcp.dll")]
        static extern bool FtSendSearch(IntPtr hSearch, IntPtr lpjpinf, uint cbBuf, uint cbTimeout, uint cbRetry, out uint lpdwSearched);

        // Win32用 DLL定義
        [DllImport("ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtStartup")]
        static extern bool FtStartup32(IntPtr hInstance);

        [DllImport("ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtCleanup")]
        static extern bool FtCleanup32();

        [DllImport("ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtOpenPort")]
        static extern IntPtr FtOpenPort32(string hostName);

        [DllImport("ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtClosePort")]
        static extern bool FtClosePort32(IntPtr port);

        [DllImport("ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtWritePort")]
        static extern bool FtWritePort32(IntPtr hPort, byte[] lpbData, int cbBuf, ref int lpdwWritten);

        [DllImport("ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtRecvPort")]
        static extern bool FtRecvPort32(IntPtr hPort, byte[] lpbData, int cbBuf, ref int lpdwRead);

        [DllImport("ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtRecvPort")]
        static extern bool FtReadPort32(IntPtr hPort, byte[] lpbData, int cbBuf, ref int lpdwRead);

        [DllImport("ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtSendCancel")]
        static extern bool FtSendCancel32(string hostName);

        [DllImport("ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtSetUseICMP")]
        static extern bool FtSetUseICMP32(int turnOn);

        [DllImport("ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtGetError")]
        static extern int FtGetError32(IntPtr handle);

        [DllImport("ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtSendICMP")]
        static extern bool FtSendICMP32(string hostName);

        [DllImport("ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtOpenSearch")]
        static extern IntPtr FtOpenSearch32();

        [DllImport("ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtCloseSearch")]
        static extern bool FtCloseSearch32(IntPtr hSearch);

        [DllImport("ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtSendSearch")]
        static extern bool FtSendSearch32(IntPtr hSearch, IntPtr lpjpinf, uint cbBuf, uint cbTimeout, uint cbRetry, out uint lpdwSearched);

        #endregion

        #endregion

        /// <summary>
        /// These fields are not created by this form; code that opens the dialog must assign them
        /// before OK is pressed, because btnOK_Click writes the selected address into them.
        /// </summary>
        public TextBox txtIPaddress1;
        public TextBox txtIPaddress2;
        public TextBox txtIPaddress3;
        public TextBox txtIPaddress4;
        /// <summary>
        /// One row per printer, each holding {IP, MAC}; null means the search failed or found
        /// nothing. It is written on the worker thread in DoWork and read on the UI thread in
        /// RunWorkerCompleted.
        /// </summary>
        private string[][] LANItem;

        /// <summary>
        /// A new wait form is created for each search and closed when the worker completes.
        /// </summary>
        private frmWait waitform;

        /// <summary>
        /// Captions come from Program.ui tables by fixed index; this must follow
        /// InitializeComponent, which creates the controls being relabelled.
        /// </summary>
        public frmLan()
        {
            InitializeComponent();
            this.Text = Program.ui.Title[0];
            this.lstSearch.Columns[0].Text = Program.ui.ListItem[5];
            this.lstSearch.Columns[1].Text = Program.ui.ListItem[6];
            this.btnSearch.Text = Program.ui.Button[4];
            this.btnOK.Text = Program.ui.Button[5];
            this.btnCancel.Text = Program.ui.Button[6];
        }

        #region initialize
        private void frmLan_Load(object sender, EventArgs e)
        {
            LANItem = null;
            // MaximizeBox is not set by the designer and starts out true, so flipping it here
            // removes the maximize button; together with the fixed border, this keeps the dialog
            // at its designed size.
            this.MaximizeBox = !this.MaximizeBox;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            // A search starts as soon as the dialog loads, so the user does not have to press
            // Search first.
            PrinterSearchAsync();
        }
        #endregion

        private void btnSearch_Click(object sender, EventArgs e)
        {
            PrinterSearchAsync();
        }

        #region Button Event
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string[] tempString = this.lstSearch.Items[this.lstSearch.SelectedItems[0].Index].Text.Split('.');
            txtIPaddress1.Text = tempString[0];
            txtIPaddress2.Text = tempString[1];
            txtIPaddress3.Text = tempString[2];
            txtIPaddress4.Text = tempString[3];
            this.Close();
        }
        #endregion 

        #region プリンタ検索

        /// <summary>
        /// Prepares the UI for a search, then hands the work to the background worker.
        /// </summary>
        private void PrinterSearchAsync()
        {
            // 検索開始と同時に、検索ボタンとOKボタンをOFFにしておく
            this.btnSearch.Enabled = false;
            // Disabling Search as well keeps a second RunWorkerAsync from being called while the
            // worker is busy, which BackgroundWorker rejects with an exception.
            this.btnOK.Enabled = false;
            this.btnCancel.Enabled = false;
            this.lstSearch.Items.Clear();

            // okボタンも一瞬でるので回避
            this.waitform = new frmWait();
            this.waitform.StartPosition = FormStartPosition.Manual;
            // Centers the wait form over this dialog. For example, Left 100, Width 369 and a
            // wait-form width of 200 give 100 + (369 − 200) / 2 = 184.
            this.waitform.Left = this.Left + (this.Width - waitform.Width) / 2;
            this.waitform.Top = this.Top + (this.Height - waitform.Height) / 2;
            Data.lblmsg = Program.ui.Message[23];
            this.btnOK.Enabled = false;
            this.waitform.Show(this);

            bgwSearch.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread: it opens a search handle, collects the raw records and
        /// converts each one into an {IP, MAC} string pair. It returns null when the handle cannot
        /// be opened or nothing is found.
        /// </summary>
        public string[][] PrinterLANSearch()
        {
            IntPtr hSearch = SearchOpen();
            if (hSearch == System.IntPtr.Zero) return null;
            FTFPCPINFO[] pinfo = PrinterSearch(hSearch);
            // The handle is closed whether or not the search succeeded; PrinterSearch frees its
            // own buffer on every path.
            SearchClose(hSearch);

            if (pinfo == null) return null; //! 検索結果がない時は、空で戻してください

            // A one-dimensional array has Rank 1, so this size is simply the number of records
            // found.
            string[][] LANItem = new string[pinfo.Length / pinfo.Rank][];
            for (int i = 0; i < (pinfo.Length / pinfo.Rank); i++)
            {
                byte[] aa = System.Text.Encoding.Unicode.GetBytes(pinfo[i].lpszIPAddr);
                byte[] bb = System.Text.Encoding.Unicode.GetBytes(pinfo[i].lpszMacAddr);
                string s1 = System.Text.Encoding.GetEncoding("us-ascii").GetString(aa);
                string s2 = System.Text.Encoding.GetEncoding("us-ascii").GetString(bb);

                LANItem[i] = new string[] { s1, s2 };
            }
            return LANItem;
        }

        //
        // 検索開始
        //
        public IntPtr SearchOpen()
        {
            IntPtr hSearch;

            // ネットワーク検索サーチオープン 64bit/32bit判定
            if (Environment.Is64BitProcess == true)
            {
                // 64bitOSとアプリ   
                hSearch = FtOpenSearch();
                // A 64-bit process compares all 64 bits of the handle against −1; the 32-bit
                // branch below does the same with ToInt32.
                if (hSearch.ToInt64() == INVALID_HANDLE_VALUE) return System.IntPtr.Zero;
                Marshal.ReadByte(hSearch);
            }
            else
            {
                // 32bitOSまたは64bitOSで32bitアプリ
                hSearch = FtOpenSearch32();
                if (hSearch.ToInt32() == INVALID_HANDLE_VALUE) return System.IntPtr.Zero;
                Marshal.ReadByte(hSearch);
            }

            return hSearch;
        }

        //
        // 検索終了
        //
        public bool SearchClose(IntPtr hSearch)
        {
            bool rtn;

            // ネットワーク検索サーチクローズ
            if (Environment.Is64BitProcess == true)
            {
                rtn = FtCloseSearch(hSearch);
            }
            else
            {
                rtn = FtCloseSearch32(hSearch);
            }

            return rtn;
        }

        //
        // 検索実行
        //
        public FTFPCPINFO[] PrinterSearch(IntPtr hSearch)
        {

            IntPtr pPinfo = IntPtr.Zero;
            // cbBuf is a record count and must not exceed the 255 records allocated below.
            uint cbBuf = 255;
            uint cbTimeout = (2 + 3);
            uint cbRetry = 0;
            uint lpdwSearched;

            // 96 bytes × 255 = 24,480 bytes of unmanaged memory, released on both exit paths of
            // this method.
            pPinfo = Marshal.AllocCoTaskMem(Marshal.SizeOf(new FTFPCPINFO()) * 255);

            bool rtn;
            if (Environment.Is64BitProcess == true)
            {
                // ネットワーク検索 64bitOSとアプリ
                rtn = FtSendSearch(hSearch, pPinfo, cbBuf, cbTimeout, cbRetry, out lpdwSearched);
            }
            else
            {
                // ネットワーク検索 32bitOSまたは64bitOSで32bitアプリ
                rtn = FtSendSearch32(hSearch, pPinfo, cbBuf, cbTimeout, cbRetry, out lpdwSearched);
            }
            // A failed call and a search with no replies are reported the same way, as null.
            if (rtn == false || lpdwSearched == 0)
            {
                Marshal.FreeCoTaskMem(pPinfo);
                return null;
            }

            // 検索件数を取得
            FTFPCPINFO[] pinfo = new FTFPCPINFO[lpdwSearched];
            // pWork walks the buffer one record at a time, so record i is read at offset 96 × i
            // bytes; with three replies, the reads happen at 0, 96 and 192.
            IntPtr pWork = pPinfo;
            for (int i = 0; i < lpdwSearched; i++)
            {

                pinfo[i] = new FTFPCPINFO();
                pinfo[i] = (FTFPCPINFO)Marshal.PtrToStructure(pWork, typeof(FTFPCPINFO));
                pWork = new IntPtr(pWork.ToInt64() + Marshal.SizeOf(pinfo[i]));

            }

            // PtrToStructure has already copied the strings into managed objects, so the native
            // buffer can be freed before the array is returned.
            Marshal.FreeCoTaskMem(pPinfo);
            return pinfo;
        }


        #endregion

        /// <summary>
        /// OK is usable only while a row is selected, which btnOK_Click depends on.
        /// </summary>
        private void lstSearch_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.lstSearch.SelectedItems.Count > 0)
                this.btnOK.Enabled = true;
            else
                this.btnOK.Enabled = false;
        }

        /// <summary>
        /// Runs on a thread-pool thread, so it touches no controls and passes its result back
        /// through the LANItem field.
        /// </summary>
        private void bgwSearch_DoWork(object sender, DoWorkEventArgs e)
        {
            LANItem = null;
            LANItem = PrinterLANSearch();
        }

        private void bgwSearch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (LANItem != null)
            {
                // The list was already cleared when the search started, so row i added here has
                // index i, which the SubItems access on the next lines depends on.
                this.lstSearch.Items.Clear();

                if (LANItem != null)
                {
                    for (int i = 0; i < LANItem.Length; i++)
                    {
                        this.lstSearch.Items.Add(LANItem[i][0]);
                        this.lstSearch.Items[i].SubItems.Add(LANItem[i][1]);
                    }
                    this.lstSearch.Refresh();
                }
            }

            waitform.Close();
            // Setting TopMost and then clearing it brings the dialog back to the front after the
            // wait form closes, without leaving it always on top.
            this.TopMost = true;
            TopMost = false;

            this.btnSearch.Enabled = true;
            if (this.lstSearch.Items.Count > 0)
            {
                // The first result is preselected, so OK works at once; with no results, OK stays
                // disabled.
                this.lstSearch.Items[0].Selected = true;
                this.btnOK.Enabled = true;
            }
            else
            {
                this.btnOK.Enabled = false;
            }
            this.btnCancel.Enabled = true;
        }
        // DLL
        // スタートアップ
        public static bool StartDLL()
        {
            Boolean flag = false;
            // 初期化 
            IntPtr hInstance = Marshal.GetHINSTANCE(Assembly.GetEntryAssembly().GetModules()[0]);
            // 64bit/32bit判定
            if (Environment.Is64BitProcess == true)
            {
                // 64bitOSとアプリ
                if (File.Exists("ftfpcp\\Win64\\ftfpcp.dll") == true)
                {
                    flag = FtStartup(hInstance);
                }
            }
            else
            {
                // 32bitOSまたは64bitOSで32bitアプリ
                if (File.Exists("ftfpcp\\Win32\\ftfpcp.dll") == true)
                {
                    flag = FtStartup32(hInstance);
                }
            }

            return flag;
        }
        // クリーンアップ
        public static void EndDLL()
        {
            // 64bit/32bit判定
            if (Environment.Is64BitProcess == true)
            {
                // 64bitOSとアプリ
                FtCleanup();
            }
            else
            {
                // 32bitOSまたは64bitOSで32bitアプリ
                FtCleanup32();
            }
        }

        /// <summary>
        /// Double-clicking a row acts the same as pressing OK.
        /// </summary>
        private void lstSearch_DoubleClick(object sender, EventArgs e)
        {
            this.btnOK_Click(sender, e);
        }
    }
}
