/*
 * Finds where the selected printer and cash drawer sit in the loaded device configuration,
 * registers each device with Microsoft.PointOfService, and drives the printer settings combo boxes
 * from the settings tables in XmlAccess.Edit_List. regcheck scans XmlAccess.Reg_List and stores
 * the block bounds and matching row numbers in form fields. printer_setupAsync shows a wait form
 * and starts bgwSetting; printer_setup and drawer_setup each run open, claim, enable, disable,
 * release and close on one device, then reload Reg_List. Both report failure through errno, errstr
 * and their return value, and CheckErrorCode sets errno as a side effect. The combo box handlers
 * rewrite related settings together and then rebuild the column choices.
 */
using System;
using System.Windows.Forms;
using Microsoft.PointOfService;

namespace FPDOTNETSetupTool
{
    public partial class frmSettingPrinter : System.Windows.Forms.Form
    {
        #region レジストリ取得

        //-----------------------------------------------------------
        //プリンタ登録名からレジストリ取得番号算出
        //-----------------------------------------------------------
        private void regcheck()
        {
            // i walks Reg_List rows. dt records which ServiceObject block was opened last: 1 for
            // the printer block, 2 for the drawer block, 3 for any other named block.
            int i = 0,  dt = 0 ;
            string st,mn,it,pn,cn;

            // Every output is reset to 0 first, so a search that finds nothing leaves 0, which
            // cannot be told apart from a match on row 0.
            oth_start = 0;
            oth_end = 0;
            pos_start = 0;
            pos_no = 0;
            pos_end = 0;
            cas_start = 0;
            cas_no = 0;
            cas_end = 0;

            if (lstPrinter.Items.Count > 0)
            {
                // The model text in the first column becomes the hyphen-free key that is compared
                // with Reg_List[i][3].Rest.Item1. Any text not listed here falls back to the last
                // key.
                if (lstPrinter.SelectedItems[0].SubItems[0].Text == "FP-2000") { st = "FP2000"; }
                else if (lstPrinter.SelectedItems[0].SubItems[0].Text == "FP-2100") { st = "FP2100"; }
                else if (lstPrinter.SelectedItems[0].SubItems[0].Text == "FP-2200") { st = "FP2200"; }
                else { st = "FP2000L"; }
                // Column 1 supplies the value compared with Reg_List[i][0].Item5. Column 2 is read
                // into it, but the search never uses it.
                mn = lstPrinter.SelectedItems[0].SubItems[1].Text;
                it = lstPrinter.SelectedItems[0].SubItems[2].Text;
                // When column 3 is blank, the printer logical name falls back to
                // Edit_List[0][1].Item6, the same name printer_setup opens. Column 4 falls back
                // the same way to Edit_List[1][1].Item6, the drawer name.
                if (lstPrinter.SelectedItems[0].SubItems[3].Text == "")
                    pn = XmlAccess.Edit_List[0][1].Item6;
                else
                    pn = lstPrinter.SelectedItems[0].SubItems[3].Text;
                if (lstPrinter.SelectedItems[0].SubItems[4].Text == "")
                    cn = XmlAccess.Edit_List[1][1].Item6;
                else
                    cn = lstPrinter.SelectedItems[0].SubItems[4].Text;
            }
            else
            {
                // With no list rows, every key is empty, so only Device rows whose fields hold
                // empty strings can match.
                pn = "";
                st = "";
                mn = "";
                cn = "";
            }

            // The scan stops at the first row whose [0].Item1 is null, so Reg_List must end with
            // such a row.
            while (XmlAccess.Reg_List[i][0].Item1 != null )
            {
                // A Device row is tested against the printer key first. If pn and cn are equal,
                // the row is taken as the printer and cas_no is not set from it. A later matching
                // row overwrites an earlier one.
                if (XmlAccess.Reg_List[i][0].Item3 == "Device")
                {
                    if (XmlAccess.Reg_List[i][1].Item6 == pn &&
                        XmlAccess.Reg_List[i][3].Rest.Item1 == st    &&
                        XmlAccess.Reg_List[i][0].Item5 == mn        )
                    {
                        pos_no = i;
                    }
                    else if (XmlAccess.Reg_List[i][1].Item6 == cn &&
                             XmlAccess.Reg_List[i][3].Rest.Item1 == st    &&
                             XmlAccess.Reg_List[i][0].Item5 == mn        )
                    {
                        cas_no = i;
                    }
                }
                else if (XmlAccess.Reg_List[i][0].Item2 == "ServiceObject" && XmlAccess.Reg_List[i][0].Item4 == "FPPosPrinter")
                {
                    dt = 1;
                    pos_start = i;
                }
                else if (XmlAccess.Reg_List[i][0].Item2 == "ServiceObject" && XmlAccess.Reg_List[i][0].Item4 == "FPCashDrawer")
                {
                    dt = 2;
                    cas_start = i;
                }
                else if (XmlAccess.Reg_List[i][0].Item2 == "ServiceObject" && XmlAccess.Reg_List[i][0].Item4 != null)
                {
                    dt = 3;
                    oth_start = i;
                }
                else if (XmlAccess.Reg_List[i][0].Item2 == "ServiceObject" && XmlAccess.Reg_List[i][0].Item4 == null)
                {
                    if (dt == 1)
                        pos_end = i;
                    else if (dt == 2)
                        cas_end = i;
                    else
                        oth_end = i;
                }
                i++;
            }
        }

        #endregion

        #region プリンタセットアップ

        //--------------------------------------------
        // プリンタセットアップ
        //--------------------------------------------

        private void printer_setupAsync()
        {
            //-----属性ボタン無効
            grpInterface.Enabled = false;
            // The interface group and the printer tab stay disabled while the background setup
            // runs, so their settings cannot change mid-registration.
            tabPosPrinter.Enabled = false;

            waitform = new frmWait();
            waitform.StartPosition = FormStartPosition.Manual;
            // Centres the wait form over this form. For example, Left 100, Width 600 and a wait
            // form 200 wide give 100 + (600 - 200) / 2 = 300.
            waitform.Left = this.Left + (this.Width - waitform.Width) / 2;
            waitform.Top = this.Top + (this.Height - waitform.Height) / 2;
            // wait_on chooses the wait message and advances one step per call: 0 shows
            // Message[21], 1 shows Message[22]. Any other value leaves Data.lblmsg as it was.
            switch (wait_on)
            {
                case 0:
                    Data.lblmsg = Program.ui.Message[21];
                    wait_on = 1;
                    break;
                case 1:
                    Data.lblmsg = Program.ui.Message[22];
                    wait_on = 2;
                    break;
            }
            // Show(this) is modeless and owned by this form, so the method returns at once and
            // bgwSetting runs while the wait form is visible.
            waitform.Show(this);

            //----BackGroundWorkerがRunWorkerAsyncに応答してOpenを行うと
            // Instance Propertyを参照しながらOpen出来ないのでプリンタ登録
            // 時にOpenをしない
            bgwSetting.RunWorkerAsync();
        }

        private int printer_setup()
        {
            // i holds the step about to run (0 Open through 6 Close), so the catch and finally
            // know how far the device got. j is the value returned: 0 on success, or an error
            // number.
            int i = 0,j=0;
            DeviceInfo device = null;

            // errstr is cleared so a message from an earlier run cannot be reported again.
            errstr = "";

            try
            {
                // If an instance already exists, the whole block is skipped, device stays null,
                // and the finally block then returns 60000.
                if (this.m_PosPrinter == null)
                {
                    //-----OPOSコントロール生成
                    device = null;
                    errno = 0;

                    this.m_strLogicalNamePr = XmlAccess.Edit_List[0][1].Item6;

                    // Passing the form lets PosExplorer raise its events on the form's thread.
                    // Refresh re-reads the installed devices so a logical name registered just
                    // before can be found.
                    this.posExplorerPr = new PosExplorer(this);
                    this.posExplorerPr.Refresh();
                    // The printer is looked up by the logical name from Edit_List[0][1]. A null
                    // result leads to the errno 1000 branch.
                    device = posExplorerPr.GetDevice(DeviceType.PosPrinter, this.m_strLogicalNamePr);
                    if (device != null)
                    {
                        this.m_PosPrinter = (PosPrinter)posExplorerPr.CreateInstance(device);
 
                        //------オープン（データベースからドライバに渡すデータライブラリのロード）
                        i = 0;
                        // i is set before each call, not after, so an exception leaves i naming
                        // the call that failed.
                        this.m_PosPrinter.Open();
                        i = 1;
                        // Claim waits up to 1000 milliseconds for exclusive access.
                        this.m_PosPrinter.Claim(1000);
                        i = 2;
                        // PowerNotify is set before DeviceEnabled, because the UPOS model accepts
                        // changes to it only while the device is disabled.
                        this.m_PosPrinter.PowerNotify = PowerNotification.Enabled;

                        //--------応答中ダイアログ表示
                        exit_flg = 1;
                        // exit_flg is raised before bgwOposCall starts and is lowered as soon as
                        // DeviceEnabled returns. The finally block also lowers it when a step
                        // fails, so it never stays at 1 after an error.
                        bgwOposCall.RunWorkerAsync();

                        i = 3;
                        this.m_PosPrinter.DeviceEnabled = true;

                        //--------応答終了
                        exit_flg = 0;

                        // The configuration is reloaded only after the device has been enabled,
                        // and InitCheckNo runs on the reloaded Reg_List, so row numbers taken from
                        // it match the file as it now stands.
                        XmlAccess.XmlLoad("C:\\ProgramData\\Microsoft\\Point Of Service\\Configuration\\Configuration.xml",XmlAccess.Reg_List);     //-----新規登録時に位置情報修正されているため最新取得
                        XmlAccess.InitCheckNo(XmlAccess.Reg_List);

                        i = 4;
                        // The device is shut down in the reverse order it was brought up: disable,
                        // release, close.
                        this.m_PosPrinter.DeviceEnabled = false;
                        i = 5;
                        this.m_PosPrinter.Release();
                        i = 6;
                        this.m_PosPrinter.Close();

                    }
                    else
                    {
                        //-------プリンタ名無し
                        errno = 1000;
                        j = errno;
                    }
                    // Clearing the field on the success path lets the next call pass the null
                    // check and create a fresh instance.
                    this.m_PosPrinter = null ;
                }
            }
            catch (PosControlException err)
            {
                // This first call is made only for its side effect of setting errno. The calls in
                // the switch below build the text.
                CheckErrorCode(err);
                // The label names the failed step. For example, a Claim timeout leaves i = 1, so
                // errstr becomes "PP : Claim(1000) = Timeout(112)" plus CRLF, and errno is 112.
                switch (i)
                {
                    case 0:
                        errstr = "PP : Open = " + CheckErrorCode(err) + "\r\n";
                        break;
                    case 1:
                        errstr = "PP : Claim(1000) = " + CheckErrorCode(err) + "\r\n";
                        break;
                    case 2:
                        errstr = "PP : PowerNotify(Enabled) = " + CheckErrorCode(err) + "\r\n";
                        break;
                    case 3:
                        errstr = "PP : DeviceEnabled(true) = " + CheckErrorCode(err) + "\r\n";
                        break;
                    case 4:
                        errstr = "PP : DeviceEnable(false) = " + CheckErrorCode(err) + "\r\n";
                        break;
                    case 5:
                        errstr = "PP : Release = " + CheckErrorCode(err) + "\r\n";
                        break;
                    case 6:
                        errstr = "PP : Close = " + CheckErrorCode(err) + "\r\n";
                        break;
                    default:
                        errstr = "PP : Close = ???????????\r\n";
                        break;
                }
                // The caller receives the errno that CheckErrorCode just set, for example 203 for
                // an extended receipt-empty error.
                j = errno;
            }
            finally
            {
                //----- セットアップ途中でError終了か？
                if (errno != 0)
                {
                    //-------応答終了
                    exit_flg = 0;
                    // Cleanup undoes only what had succeeded. A failed Open needs nothing, a
                    // failed Claim or PowerNotify needs Close, and a failed enable needs Release
                    // and then Close.
                    switch (i)
                    {
                        case 0:                 //---OPEN
                            break;
                        case 1:                 //---Claim(1)
                            this.m_PosPrinter.Close();
                            break;
                        case 2:                 //---PowerNotify
                            this.m_PosPrinter.Close();
                            break;
                        case 3:                 //---DeviceEnabled(true)
                            // i is advanced before each cleanup call, so it keeps naming the call
                            // in progress.
                            i++;
                            this.m_PosPrinter.Release();
                            i++;
                            this.m_PosPrinter.Close();
                            break;
                        case 4:                 //---DeviceEnable(false)
                            i++;
                            this.m_PosPrinter.Close();
                            break;
                        case 5:                 //---Release
                            i++;
                            this.m_PosPrinter.Close();
                            break;
                        default:                //---case 6:Close,リトライNoの場合
                            break;
                    }
                }
                // A missing device overrides the earlier code. With no device found, errno goes to
                // 1000, the cleanup switch does nothing at i = 0, and then errno and j become
                // 60000, so the method returns 60000.
                if (posExplorerPr == null || device == null)
                {
                    errno = 60000;
                    j = errno;
                }
                // The field is also cleared on the error path, after cleanup has used it.
                this.m_PosPrinter = null ;
            }
            // Returns 0 only if no step failed and a device was found.
            return j;
        }


        /// <summary>
        /// Follows the same sequence as printer_setup without the PowerNotify step, so the step
        /// numbers shift down by one after Claim: 0 Open, 1 Claim, 2 enable, 3 disable, 4 Release,
        /// 5 Close.
        /// </summary>
        private int drawer_setup()
        {
            int i = 0,j=0;
            DeviceInfo device = null;
            errstr = "";

            try
            {
                if (this.m_CashDrawer == null)
                {
                    //-----OPOSコントロール生成
                    device = null;
                    errno = 0;

                    // The drawer logical name comes from Edit_List[1][1].Item6, the same fallback
                    // regcheck uses for cn.
                    this.m_strLogicalNameDr = XmlAccess.Edit_List[1][1].Item6;
                    
                    this.posExplorerDr = new PosExplorer(this);
                    this.posExplorerDr.Refresh();
                    // A null result leads to errno 1001, which the finally block then replaces
                    // with 60001.
                    device = this.posExplorerDr.GetDevice(DeviceType.CashDrawer, this.m_strLogicalNameDr);
                    if (device != null)
                    {
                        this.m_CashDrawer = (CashDrawer)posExplorerDr.CreateInstance(device);

                        //------オープン（データベースからドライバに渡すデータライブラリのロード）
                        i = 0;
                        this.m_CashDrawer.Open();
                        i = 1;
                        // Claim waits up to 1000 milliseconds, as for the printer.
                        this.m_CashDrawer.Claim(1000);

                        //--------応答中ダイアログ表示
                        exit_flg = 1;
                        bgwOposCall.RunWorkerAsync();

                        i = 2;
                        // exit_flg brackets this DeviceEnabled call in the same way as in
                        // printer_setup.
                        this.m_CashDrawer.DeviceEnabled = true;

                        //--------応答終了
                        exit_flg = 0;

                        // The reload and InitCheckNo again run after the device has been enabled,
                        // so Reg_List reflects the registration that the enable produced.
                        XmlAccess.XmlLoad("C:\\ProgramData\\Microsoft\\Point Of Service\\Configuration\\Configuration.xml", XmlAccess.Reg_List);     //-----新規登録時に位置情報修正されているため最新取得
                        XmlAccess.InitCheckNo(XmlAccess.Reg_List);

                        i = 3;
                        this.m_CashDrawer.DeviceEnabled = false;
                        i = 4;
                        this.m_CashDrawer.Release();
                        i = 5;
                        this.m_CashDrawer.Close();
                    }
                    else
                    {
                        //-------プリンタ名無し
                        errno = 1001;
                        j = errno;
                    }
                    // The field is cleared so the next call creates a new drawer instance.
                    m_CashDrawer = null ;
                }
            }
            catch (PosControlException err)
            {
                // For steps 0 to 5 no errstr is written, so only errno, set here by
                // CheckErrorCode, carries the failure to the caller.
                CheckErrorCode(err);
                switch (i)
                {
                    case 0:
                        break;
                    case 1:
                        break;
                    case 2:
                        break;
                    case 3:
                        break;
                    case 4:
                        break;
                    case 5:
                        break;
                    default:
                        errstr = "CD : Close = ???????????\r\n";
                        break;
                }
                // Returns CheckErrorCode's errno, for example 112 when Claim times out.
                j = errno;
            }
            finally
            {
                //----- セットアップ途中でError終了か？
                if (errno != 0)
                {
                    //-------応答終了
                    exit_flg = 0;
                    // The cleanup table matches printer_setup, shifted for the missing PowerNotify
                    // step: Claim failure closes, enable failure releases and closes, disable or
                    // Release failure closes.
                    switch (i)
                    {
                        case 0:                 //---OPEN
                            break;
                        case 1:                 //---Claim(1)
                            this.m_CashDrawer.Close();
                            break;
                        case 2:                 //---DeviceEnabled(true)
                            i++;
                            this.m_CashDrawer.Release();
                            i++;
                            this.m_CashDrawer.Close();
                            break;
                        case 3:                 //---DeviceEnable(false)
                            i++;
                            this.m_CashDrawer.Close();
                            break;
                        case 4:                 //---Release
                            i++;
                            this.m_CashDrawer.Close();
                            break;
                        default:                //---case 5:Close,リトライNoの場合
                            break;
                    }
                }
                // As in printer_setup, a missing device or explorer sets the return value to
                // 60001, replacing 1001.
                if (posExplorerDr == null || device == null)
                {
                    errno = 60001;
                    j = errno;
                }
                this.m_CashDrawer = null;
            }
            return j;

        }


        //--------------------------------------------
        // 標準エラー解析
        //--------------------------------------------
        private string CheckErrorCode(PosControlException errorcode)
        {
            // Returns a label for the log and sets errno to the number shown in that label. For
            // example, ErrorCode.Timeout returns "Timeout(112)" and sets errno to 112.
            string strErrorString;
            switch (errorcode.ErrorCode)
            {
                case ErrorCode.Closed:
                    strErrorString = "Closed(101)";
                    errno = 101;
                    break;

                case ErrorCode.NotClaimed:
                    strErrorString = "NotClaimed(103)";
                    errno = 103;
                    break;

                case ErrorCode.NoService:
                    strErrorString = "NoService(104)";
                    errno = 104;
                    break;

                case ErrorCode.Disabled:
                    strErrorString = "Disabled(105)";
                    errno = 105;
                    break;

                case ErrorCode.Illegal:
                    strErrorString = "Illegal(106)";
                    errno = 106;
                    break;

                case ErrorCode.NoHardware:
                    strErrorString = "NoHardware(107)";
                    errno = 107;
                    break;

                case ErrorCode.NoExist:
                    strErrorString = "NoExist(109)";
                    errno = 109;
                    break;

                case ErrorCode.Failure:
                    strErrorString = "Failure(111)";
                    errno = 111;
                    break;

                case ErrorCode.Timeout:
                    strErrorString = "Timeout(112)";
                    errno = 112;
                    break;

                case ErrorCode.Busy:
                    strErrorString = "Busy(113)";
                    errno = 113;
                    break;

                case ErrorCode.Extended:
                    // For extended errors, errno takes the extended code rather than 114. For
                    // example, extended code 203 returns "Extended(114):ReceiptEmpty(203)" and
                    // sets errno to 203.
                    errno = errorcode.ErrorCodeExtended;
                    switch (errorcode.ErrorCodeExtended)
                    {
                        case 201:
                            strErrorString = "Extended(114):CoverOpen(201)";
                            break;
                        case 203:
                            strErrorString = "Extended(114):ReceiptEmpty(203)";
                            break;
                        case 206:
                            strErrorString = "Extended(114):TooBig(206)";
                            break;
                        case 207:
                            strErrorString = "Extended(114):BadFormat(207)";
                            break;
                        case 281:
                            strErrorString = "Extended(114):BadFile(281)";
                            break;
                        case 10001:
                            strErrorString = "Extended(114):Blackmark(10001)";
                            break;
                        case 10003:
                            strErrorString = "Extended(114):Fatal(10003)";
                            break;
                        case 10006:
                            strErrorString = "Extended(114):Overheat(10006)";
                            break;
                        case 10008:
                            strErrorString = "Extended(114):Cuterjam(10008)";
                            break;
                        default:
                            // An unlisted extended code still appears in the label, for example
                            // "Extended(114):Unknown(205)".
                            strErrorString = "Extended(114):Unknown(" + errorcode.ErrorCodeExtended + ")";
                            break;

                    }
                    break;

                default:
                    strErrorString = "";
                    // Other error codes give an empty label, but errno still receives the enum's
                    // numeric value, so a caller testing errno != 0 still sees the failure.
                    errno = (int)errorcode.ErrorCode;
                    break;
            }
            return strErrorString;
        }

        #endregion

        #region プリンタイベント

        //------------------------------------------------------------------------
        //プリンタデバイスステータスイベント
        //------------------------------------------------------------------------        
        private void OnStatusUpdateEventPP(object sender, StatusUpdateEventArgs e)
        {
            
            // The status is compared as an int so it can be matched by number. All listed codes
            // share one break, and no status changes any state here.
            switch ((int)e.Status)
            {
                case 11: //StatusUpdateEvent.PrinterCoverOpen:
                case 12: //StatusUpdateEvent.PrinterCoverOK:

                case 24: //StatusUpdateEvent.OutputCompleteOK:

                case 25: //StatusUpdateEvent.OutputCompleteFailure:
                case 26: //StatusUpdateEvent.OutputCompletePath:
                case 62: //StatusUpdateEvent.ROPrinterReceiptPaperEmpty:
                case 63: //StatusUpdateEvent.ROPrinterReceiptPaperOK:
                case 1001: //StatusUpdateEvent.CDRetryInsert:
                case 2001: //StatusUpdateEvent.ROPosPowerKeyOn:

                    break;

            }
        }



        private void OnStatusUpdateEventCD(object sender, StatusUpdateEventArgs e)
        {
            
            // The drawer status codes likewise end at a single break without any action.
            switch ((int)e.Status)
            {
                case 0: //CashDrawerOpen
                case 1: //CashDrawerClosed
                case 2: //Drawer1Open
                case 3: //Drawer1Closed
                case 4: //Drawer2Open
                case 5: //Drawer2Closed


            break;
            }

        }
        #endregion

        #region 全イベント

        //--------------------------------------------
        // 内容イベント
        //--------------------------------------------
        private void cmb180DPImode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // flg stays 0 unless item_check returns 1. Only then are the related fields rewritten
            // and the column list rebuilt.
            int flg = 0;

            // Index 0 writes "E" to field 53 and any other index writes "D". The E/D value is what
            // cmbPrintColumns_set branches on.
            if (cmb180DPImode.SelectedIndex == 0)
            {
                flg = item_check(0, 53, "Value","E");
                if (flg == 1)
                {
                    // Field 16 chooses the branch. Field 12 is then moved to the matching value in
                    // the new set. For example, with field 16 "576" and field 12 "57", field 12
                    // becomes "51" and field 16 becomes "512".
                    if (XmlAccess.Edit_List[0][16].Rest.Item1 == "576" || XmlAccess.Edit_List[0][16].Rest.Item1 == "512")  //-9pin
                    {
                        if (XmlAccess.Edit_List[0][12].Rest.Item1 == "48" || XmlAccess.Edit_List[0][12].Rest.Item1 == "42") { item_check(0, 12, "Value","42"); }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "57" || XmlAccess.Edit_List[0][12].Rest.Item1 == "51") { item_check(0, 12, "Value","51"); }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "72" || XmlAccess.Edit_List[0][12].Rest.Item1 == "64")
                        {
                            // A third value such as "64" is offered only when field 39 is "1".
                            // Without it, "72" or "64" falls back to "51", the highest of the two
                            // remaining choices.
                            if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1") { item_check(0, 12, "Value","64"); }
                            else { item_check(0, 12, "Value","51"); }
                        }
                        // Field 13 holds the comma-separated choices for field 12. It is rewritten
                        // to match the set that field 12 was just moved into.
                        if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1") { item_check(0, 13, "Value","42,51,64"); }
                        else { item_check(0, 13, "Value","42,51"); }
                        item_check(0, 16, "Value","512");
                    }
                    else                                                                                            //-24pin
                    {
                        // In the 24-pin branch each group of three old values collapses onto one
                        // new value. For example, "38" becomes "36" and field 16 becomes "360".
                        if (XmlAccess.Edit_List[0][12].Rest.Item1 == "35" || XmlAccess.Edit_List[0][12].Rest.Item1 == "32" || XmlAccess.Edit_List[0][12].Rest.Item1 == "30") { item_check(0, 12, "Value","30"); }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "42" || XmlAccess.Edit_List[0][12].Rest.Item1 == "38" || XmlAccess.Edit_List[0][12].Rest.Item1 == "36") { item_check(0, 12, "Value","36"); }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "52" || XmlAccess.Edit_List[0][12].Rest.Item1 == "48" || XmlAccess.Edit_List[0][12].Rest.Item1 == "45")
                        {
                            if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1") { item_check(0, 12, "Value","45"); }
                            else { item_check(0, 12, "Value","36"); }
                        }
                        if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1") { item_check(0, 13, "Value","30,36,45"); }
                        else { item_check(0, 13, "Value","30,36"); }
                        item_check(0, 16, "Value","360");
                    }
                }
            }
            else
            {
                // Switching back to "D" undoes only the 360 mapping. For example, with field 12
                // "36", field 12 becomes "42" and field 16 becomes "420".
                flg = item_check(0, 53, "Value", "D");
                if (flg == 1)
                {
                    // When field 16 is not "360", fields 12, 13 and 16 keep their values, but the
                    // column list is still rebuilt below.
                    if (XmlAccess.Edit_List[0][16].Rest.Item1 == "360")   //-24pin
                    {
                        if (XmlAccess.Edit_List[0][12].Rest.Item1 == "30") { item_check(0, 12, "Value","35"); }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "36") { item_check(0, 12, "Value","42"); }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "45")
                        {
                            // Without field 39 set to "1", "45" has no counterpart in the
                            // two-value set and falls back to "35".
                            if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1") { item_check(0, 12, "Value","52"); }
                            else { item_check(0, 12, "Value","35"); }
                        }
                        if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1") { item_check(0, 13, "Value","35,42,52"); }
                        else { item_check(0, 13, "Value","35,42"); }
                        item_check(0, 16, "Value","420");
                    }
                }
            }
            // The list is rebuilt only after fields 12, 13, 16 and 53 have been updated, because
            // cmbPrintColumns_set reads all four.
            if (flg == 1)
            {
                cmbPrintColumns_set();
            }
        }

        private void cmbPLogLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Log level index 0 disables the folder and file name inputs for the printer log. Any
            // other level enables them.
            if (cmbPLogLevel.SelectedIndex != 0)
            {
                lblPLogFolder.Enabled = true;
                txtPLogFolder.Enabled = true;
                lblPLogFileName.Enabled = true;
                txtPLogFileName.Enabled = true;
            }
            else
            {
                lblPLogFolder.Enabled = false;
                txtPLogFolder.Enabled = false;
                lblPLogFileName.Enabled = false;
                txtPLogFileName.Enabled = false;
            }
        }

        private void cmbCLogLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The same rule applies to the drawer log: index 0 disables its folder and file name
            // inputs.
            if (cmbCLogLevel.SelectedIndex != 0)
            {
                lblCLogFolder.Enabled = true;
                txtCLogFolder.Enabled = true;
                lblCLogFileName.Enabled = true;
                txtCLogFileName.Enabled = true;
            }
            else
            {
                lblCLogFolder.Enabled = false;
                txtCLogFolder.Enabled = false;
                lblCLogFileName.Enabled = false;
                txtCLogFileName.Enabled = false;
            }
        }

        private void cmbPrintColumns_set() 
        {
            int i;

            // The list is refilled from Program.ui.CmbItem according to fields 53 and 39. The pair
            // of field 13 and field 16 then chooses which block of items to select in, and field
            // 12 chooses the item within it.
            cmbPrintColumns.Items.Clear();

            // With field 53 "E", only the 512 and 360 sets exist. With "D", all five sets exist.
            if (XmlAccess.Edit_List[0][53].Rest.Item1 == "E")
            {
                if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1")  //---特殊文字有効
                {
                    // Items 36 to 41 are six entries, three per set: indexes 0 to 2 for the 512
                    // set and 3 to 5 for the 360 set.
                    for (i = 36; i < 42; i++)
                    {
                        cmbPrintColumns.Items.Add(Program.ui.CmbItem[i]);
                    }
                    // If no field 13 and field 16 pair matches, this method does not set
                    // SelectedIndex. An unknown field 12 selects the first item of its set.
                    if (XmlAccess.Edit_List[0][13].Rest.Item1 == "42,51,64" && XmlAccess.Edit_List[0][16].Rest.Item1 == "512")       //---9pinドット大
                    {
                        if (XmlAccess.Edit_List[0][12].Rest.Item1 == "42") { cmbPrintColumns.SelectedIndex = 0; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "51") { cmbPrintColumns.SelectedIndex = 1; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "64") { cmbPrintColumns.SelectedIndex = 2; }
                        else { cmbPrintColumns.SelectedIndex = 0; }
                    }
                    else if (XmlAccess.Edit_List[0][13].Rest.Item1 == "30,36,45" && XmlAccess.Edit_List[0][16].Rest.Item1 == "360")  //---24pinドット大
                    {
                        if (XmlAccess.Edit_List[0][12].Rest.Item1 == "30") { cmbPrintColumns.SelectedIndex = 3; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "36") { cmbPrintColumns.SelectedIndex = 4; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "45") { cmbPrintColumns.SelectedIndex = 5; }
                        else { cmbPrintColumns.SelectedIndex = 3; }
                    }
                }
                else 
                {
                    // Without field 39 set to "1", every third item (38 and 41) is dropped,
                    // leaving two per set: indexes 0 and 1 for 512, and 2 and 3 for 360.
                    cmbPrintColumns.Items.Add(Program.ui.CmbItem[36]);
                    cmbPrintColumns.Items.Add(Program.ui.CmbItem[37]);
                    cmbPrintColumns.Items.Add(Program.ui.CmbItem[39]);
                    cmbPrintColumns.Items.Add(Program.ui.CmbItem[40]);

                    if (XmlAccess.Edit_List[0][13].Rest.Item1 == "42,51" && XmlAccess.Edit_List[0][16].Rest.Item1 == "512")        //---9pinドット大
                    {
                        if (XmlAccess.Edit_List[0][12].Rest.Item1 == "42") { cmbPrintColumns.SelectedIndex = 0; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "51") { cmbPrintColumns.SelectedIndex = 1; }
                        else { cmbPrintColumns.SelectedIndex = 0; }
                    }
                    else if (XmlAccess.Edit_List[0][13].Rest.Item1 == "30,36" && XmlAccess.Edit_List[0][16].Rest.Item1 == "360") //---24pinドット大
                    {
                        if (XmlAccess.Edit_List[0][12].Rest.Item1 == "30") { cmbPrintColumns.SelectedIndex = 2; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "36") { cmbPrintColumns.SelectedIndex = 3; }
                        else { cmbPrintColumns.SelectedIndex = 2; }
                    }
                }
            }
            else       //--FP2100含む
            {
                // Items 21 to 35 are fifteen entries, five sets of three, in the order 576, 512,
                // 420, 384, 360. A set's first index is 3 times its position, for example 9 for
                // the 384 set.
                if (XmlAccess.Edit_List[0][39].Rest.Item1 == "1")  //---特殊文字有効
                {
                    for (i = 21; i < 36; i++)
                    {
                        cmbPrintColumns.Items.Add(Program.ui.CmbItem[i]);
                    }
                    if (XmlAccess.Edit_List[0][13].Rest.Item1 == "48,57,72" && XmlAccess.Edit_List[0][16].Rest.Item1 == "576")           //---9pinドット小
                    {
                        if (XmlAccess.Edit_List[0][12].Rest.Item1 == "48") { cmbPrintColumns.SelectedIndex = 0; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "57") { cmbPrintColumns.SelectedIndex = 1; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "72") { cmbPrintColumns.SelectedIndex = 2; }
                        else { cmbPrintColumns.SelectedIndex = 0; }
                    }
                    else if (XmlAccess.Edit_List[0][13].Rest.Item1 == "42,51,64" && XmlAccess.Edit_List[0][16].Rest.Item1 == "512")    //---9pinドット大
                    {
                        if (XmlAccess.Edit_List[0][12].Rest.Item1 == "42") { cmbPrintColumns.SelectedIndex = 3; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "51") { cmbPrintColumns.SelectedIndex = 4; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "64") { cmbPrintColumns.SelectedIndex = 5; }
                        else { cmbPrintColumns.SelectedIndex = 3; }
                    }
                    else if (XmlAccess.Edit_List[0][13].Rest.Item1 == "35,42,52" && XmlAccess.Edit_List[0][16].Rest.Item1 == "420")    //---24pinドット小
                    {
                        if (XmlAccess.Edit_List[0][12].Rest.Item1 == "35") { cmbPrintColumns.SelectedIndex = 6; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "42") { cmbPrintColumns.SelectedIndex = 7; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "52") { cmbPrintColumns.SelectedIndex = 8; }
                        else { cmbPrintColumns.SelectedIndex = 6; }
                    }
                    else if (XmlAccess.Edit_List[0][13].Rest.Item1 == "32,38,48" && XmlAccess.Edit_List[0][16].Rest.Item1 == "384")    //---24pinドット中
                    {
                        if (XmlAccess.Edit_List[0][12].Rest.Item1 == "32") { cmbPrintColumns.SelectedIndex = 9; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "38") { cmbPrintColumns.SelectedIndex = 10; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "48") { cmbPrintColumns.SelectedIndex = 11; }
                        else { cmbPrintColumns.SelectedIndex = 9; }
                    }
                    else if (XmlAccess.Edit_List[0][13].Rest.Item1 == "30,36,45" && XmlAccess.Edit_List[0][16].Rest.Item1 == "360")    //---24pinドット大
                    {
                        if (XmlAccess.Edit_List[0][12].Rest.Item1 == "30") { cmbPrintColumns.SelectedIndex = 12; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "36") { cmbPrintColumns.SelectedIndex = 13; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "45") { cmbPrintColumns.SelectedIndex = 14; }
                        else { cmbPrintColumns.SelectedIndex = 12; }
                    }
                }
                else
                {
                    // The ten items skip every third entry, leaving two per set. Index 2k is the
                    // first value of set k and 2k + 1 is the second.
                    cmbPrintColumns.Items.Add(Program.ui.CmbItem[21]);
                    cmbPrintColumns.Items.Add(Program.ui.CmbItem[22]);
                    cmbPrintColumns.Items.Add(Program.ui.CmbItem[24]);
                    cmbPrintColumns.Items.Add(Program.ui.CmbItem[25]);
                    cmbPrintColumns.Items.Add(Program.ui.CmbItem[27]);
                    cmbPrintColumns.Items.Add(Program.ui.CmbItem[28]);
                    cmbPrintColumns.Items.Add(Program.ui.CmbItem[30]);
                    cmbPrintColumns.Items.Add(Program.ui.CmbItem[31]);
                    cmbPrintColumns.Items.Add(Program.ui.CmbItem[33]);
                    cmbPrintColumns.Items.Add(Program.ui.CmbItem[34]);

                    // Here an unknown field 12 is also written back through item_check, not just
                    // displayed. For example, field 13 "35,42", field 16 "420" and field 12 "52"
                    // set field 12 to "42" and select index 5.
                    if (XmlAccess.Edit_List[0][13].Rest.Item1 == "48,57" && XmlAccess.Edit_List[0][16].Rest.Item1 == "576")        //---FP2100:9pinドット小
                    {
                        if (XmlAccess.Edit_List[0][12].Rest.Item1 == "48") { cmbPrintColumns.SelectedIndex = 0; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "57") { cmbPrintColumns.SelectedIndex = 1; }
                        else { item_check(0, 12, "Value","48"); cmbPrintColumns.SelectedIndex = 0; }
                    }
                    else if (XmlAccess.Edit_List[0][13].Rest.Item1 == "42,51" && XmlAccess.Edit_List[0][16].Rest.Item1 == "512") //---FP2100/2200:9pinドット大
                    {
                        if (XmlAccess.Edit_List[0][12].Rest.Item1 == "42") { cmbPrintColumns.SelectedIndex = 2; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "51") { cmbPrintColumns.SelectedIndex = 3; }
                        else { item_check(0, 12, "Value","42"); cmbPrintColumns.SelectedIndex = 2; }
                    }
                    else if (XmlAccess.Edit_List[0][13].Rest.Item1 == "35,42" && XmlAccess.Edit_List[0][16].Rest.Item1 == "420") //---FP2100/2200:24pinドット小
                    {
                        if (XmlAccess.Edit_List[0][12].Rest.Item1 == "35") { cmbPrintColumns.SelectedIndex = 4; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "42") { cmbPrintColumns.SelectedIndex = 5; }
                        else { item_check(0, 12, "Value","42"); cmbPrintColumns.SelectedIndex = 5; }
                    }
                    else if (XmlAccess.Edit_List[0][13].Rest.Item1 == "32,38" && XmlAccess.Edit_List[0][16].Rest.Item1 == "384") //---FP2100/2200:24pinドット中
                    {
                        // The 384 set is the only one whose unknown value selects index 6 without
                        // writing field 12 back.
                        if (XmlAccess.Edit_List[0][12].Rest.Item1 == "32") { cmbPrintColumns.SelectedIndex = 6; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "38") { cmbPrintColumns.SelectedIndex = 7; }
                        else { cmbPrintColumns.SelectedIndex = 6; }
                    }
                    else if (XmlAccess.Edit_List[0][13].Rest.Item1 == "30,36" && XmlAccess.Edit_List[0][16].Rest.Item1 == "360") //---FP2100/2200:24pinドット大
                    {
                        if (XmlAccess.Edit_List[0][12].Rest.Item1 == "30") { cmbPrintColumns.SelectedIndex = 8; }
                        else if (XmlAccess.Edit_List[0][12].Rest.Item1 == "36") { cmbPrintColumns.SelectedIndex = 9; }
                        else { item_check(0, 12, "Value","30"); cmbPrintColumns.SelectedIndex = 8; }
                    }
                }
            }
        }

        private void cmbSmoothing_set()
        {
            int i;

            // Either two or three smoothing choices are offered, depending on field 19.
            cmbSmoothing.Items.Clear();

            // When field 19 is "998" or "932", the loop bound is 69, adding CmbItem[68] as a third
            // choice. Any other value gives only items 66 and 67.
            if (XmlAccess.Edit_List[0][19].Rest.Item1 == "998" || XmlAccess.Edit_List[0][19].Rest.Item1 == "932") { i = 69; }
            else { i = 68; }

            for (int j = 66; j < i; j++)
            {
                cmbSmoothing.Items.Add(Program.ui.CmbItem[j]);
            }
            // Field 11 picks the selection. "2" is honoured only when the third item exists. For
            // example, field 11 "2" with field 19 at another value leaves two items and falls back
            // to index 0.
            if (XmlAccess.Edit_List[0][11].Rest.Item1 == "0") { cmbSmoothing.SelectedIndex = 0; }
            else if (XmlAccess.Edit_List[0][11].Rest.Item1 == "1") { cmbSmoothing.SelectedIndex = 1; }
            else if (XmlAccess.Edit_List[0][11].Rest.Item1 == "2" && cmbSmoothing.Items.Count > 2) { cmbSmoothing.SelectedIndex = 2; }
            else { cmbSmoothing.SelectedIndex = 0; }

        }

        #endregion

    }
}
