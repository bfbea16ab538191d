namespace FPDOTNETSetupTool
{
    partial class frmSettingPrinter : System.Windows.Forms.Form
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private string errstr = "";

        public System.Windows.Forms.ListView lstPrinter;
        public System.Windows.Forms.Button btnDelete;
        public System.Windows.Forms.Button btnChange;
        public bool posprinter_checked;
        public bool cashdrawer_checked;
        private System.Windows.Forms.TextBox[] txtIPaddress;
        private Microsoft.PointOfService.PosPrinter m_PosPrinter;
        private Microsoft.PointOfService.CashDrawer m_CashDrawer;
        private Microsoft.PointOfService.PosExplorer posExplorerPr;
        private Microsoft.PointOfService.PosExplorer posExplorerDr;
        private string m_strLogicalNamePr;
        private string m_strLogicalNameDr;
        private int errno;
        private frmWait waitform;
        private int wait_on;
        private int exit_flg;
        private int oth_start;
        private int oth_end;
        private int pos_start;
        private int pos_no;
        private int pos_end;
        private int cas_start;
        private int cas_no;
        private int cas_end;
        private int pos_check;
        private int cas_check;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnRegister;
        private System.Windows.Forms.TabControl tabPosPrinter;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.ComboBox cmbExtensionFont;
        private System.Windows.Forms.Label lblExtensionFont;
        private System.Windows.Forms.ComboBox cmbPNEDetect;
        private System.Windows.Forms.Label lblPNEDetect;
        private System.Windows.Forms.ComboBox cmbSmoothing;
        private System.Windows.Forms.Label lblSmoothing;
        private System.Windows.Forms.ComboBox cmbKoreanFont;
        private System.Windows.Forms.Label lblKoreanFont;
        private System.Windows.Forms.ComboBox cmbLanguageSelection;
        private System.Windows.Forms.Label lblLanguageSelection;
        private System.Windows.Forms.ComboBox cmbPrintSpeed;
        private System.Windows.Forms.Label lblPrintSpeed;
        private System.Windows.Forms.ComboBox cmbPrintDensity;
        private System.Windows.Forms.Label lblPrintDensity;
        private System.Windows.Forms.ComboBox cmbPrintColumns;
        private System.Windows.Forms.Label lblPrintColumns;
        private System.Windows.Forms.ComboBox cmb180DPImode;
        private System.Windows.Forms.Label lbl180DPImode;
        private System.Windows.Forms.ComboBox cmbPaperOutBuzzer;
        private System.Windows.Forms.Label lblPaperOutBuzzer;
        private System.Windows.Forms.ComboBox cmbPaperOutSensor;
        private System.Windows.Forms.Label lblPaperOutSensor;
        private System.Windows.Forms.ComboBox cmbBuzzerafterCut;
        private System.Windows.Forms.Label lblBuzzerafterCut;
        private System.Windows.Forms.ComboBox cmbBuzzerRepetition;
        private System.Windows.Forms.Label lblBuzzerRepetition;
        private System.Windows.Forms.ComboBox cmbBuzzerInterval;
        private System.Windows.Forms.Label lblBuzzerInterval;
        private System.Windows.Forms.ComboBox cmbErrorAlert;
        private System.Windows.Forms.Label lblErrorAlert;
        private System.Windows.Forms.ComboBox cmbCutatCoverClose;
        private System.Windows.Forms.Label lblCutatCoverClose;
        private System.Windows.Forms.ComboBox cmbCutterMode;
        private System.Windows.Forms.Label lblCutterMode;
        private System.Windows.Forms.TextBox txtPLogFileName;
        private System.Windows.Forms.Label lblPLogFileName;
        private System.Windows.Forms.TextBox txtPLogFolder;
        private System.Windows.Forms.Label lblPLogFolder;
        private System.Windows.Forms.ComboBox cmbPLogLevel;
        private System.Windows.Forms.Label lblPLogLevel;
        private System.Windows.Forms.TextBox txtPLogicalName;
        private System.Windows.Forms.Label lblPLogicalName;
        private System.Windows.Forms.TextBox txtCLogFileName;
        private System.Windows.Forms.Label lblCLogFileName;
        private System.Windows.Forms.TextBox txtCLogFolder;
        private System.Windows.Forms.Label lblCLogFolder;
        private System.Windows.Forms.ComboBox cmbCLogLevel;
        private System.Windows.Forms.Label lblCLogLevel;
        private System.Windows.Forms.ComboBox cmbDrawerStatus;
        private System.Windows.Forms.Label lblDrawerStatus;
        private System.Windows.Forms.ComboBox cmbDrawerNo;
        private System.Windows.Forms.Label lblDrawerNo;
        private System.Windows.Forms.TextBox txtCLogicalName;
        private System.Windows.Forms.Label lblCLogicalName;
        private System.Windows.Forms.GroupBox grpInterface;
        private System.Windows.Forms.Label lblCOM;
        private System.Windows.Forms.Label lblFormat;
        private System.Windows.Forms.Label lblBaudRate;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.ComboBox cmbFormat;
        private System.Windows.Forms.ComboBox cmbBaudRate;
        private System.Windows.Forms.ComboBox cmbPortName;
        private System.Windows.Forms.Label lblLAN;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.TextBox txtIPaddress4;
        private System.Windows.Forms.Label lblIP3;
        private System.Windows.Forms.TextBox txtIPaddress3;
        private System.Windows.Forms.Label lblIP2;
        private System.Windows.Forms.TextBox txtIPaddress2;
        private System.Windows.Forms.Label lblIP1;
        private System.Windows.Forms.TextBox txtIPaddress1;
        private System.Windows.Forms.Label lblIPaddress;
        private System.Windows.Forms.GroupBox grpPosPrinter;
        private System.Windows.Forms.GroupBox grpCashDrawer;
        private System.Windows.Forms.CheckBox chkPosPrinter;
        private System.Windows.Forms.CheckBox chkCashDrawer;
        private System.ComponentModel.BackgroundWorker bgwSetting;
        private System.ComponentModel.BackgroundWorker bgwOposCall;

        public frmSettingPrinter()
        {
            this.InitializeComponent();

            //InitializeComponentの下に移動(PropertyUtil.LoadResourceで読込後でないと反映されない)
            this.Text                   = Program.ui.Title[0];      //プリンタ.NET 設定ツール(Ver 1.0)
            grpInterface        .Text   = Program.ui.GrpBox[0];     //インタフェース設定

            lblCOM              .Text   = Program.ui.Label[3];      //シリアル接続
                lblPort         .Text   = Program.ui.Label[4];      //    ポート
                lblBaudRate     .Text   = Program.ui.Label[5];      //    ボーレート（bps）
                lblFormat       .Text   = Program.ui.Label[6];      //    フォーマット
            lblLAN              .Text   = Program.ui.Label[7];      //ＬＡＮ接続
                lblIPaddress    .Text   = Program.ui.Label[8];      //    IPアドレス

            tabPage1            .Text   = Program.ui.TabPage[0];    //レシートプリンタ
            chkPosPrinter       .Text   = Program.ui.ChkBox[0];     //レシートプリンタを使用する
                lblPLogicalName .Text   = Program.ui.Label[9];      //    論理デバイス名
                lbl180DPImode   .Text   = Program.ui.Label[10];     //    180dpiモード
                lblPrintColumns .Text   = Program.ui.Label[11];     //    Font A/Bの1行文字数
                lblPrintDensity .Text   = Program.ui.Label[12];     //    印字濃度
                lblPrintSpeed   .Text   = Program.ui.Label[13];     // 印字速度
                lblLanguageSelection.Text= Program.ui.Label[14];    //    言語選択
                lblKoreanFont   .Text   = Program.ui.Label[15];     //    韓国語コードページ
                lblSmoothing    .Text   = Program.ui.Label[16];     //    スムージング
                lblPNEDetect    .Text   = Program.ui.Label[17];     //    PNE機能フローブロック検知
                lblExtensionFont.Text   = Program.ui.Label[18];     //    拡張文字集合1
                lblCutterMode   .Text   = Program.ui.Label[19];     //    カッターモード
                lblCutatCoverClose.Text = Program.ui.Label[20];     //    カバークローズ時の自動復帰カット指定
                lblErrorAlert   .Text   = Program.ui.Label[21];     //    エラー時音声アナウンス
                lblBuzzerInterval.Text  = Program.ui.Label[22];     //    紙切れ発生警告音発生までの時間
                lblBuzzerRepetition.Text= Program.ui.Label[23];     //    紙切れ発生警告音の発生間隔
                lblBuzzerafterCut.Text  = Program.ui.Label[24];     //    紙切れ発生警告音の発生間隔（自動カットのみ）
                lblPaperOutSensor.Text  = Program.ui.Label[25];     //    紙切れ検知機能
                lblPaperOutBuzzer.Text  = Program.ui.Label[26];     //    紙切れ発生時のブザー機能
                lblPLogLevel    .Text   = Program.ui.Label[27];     //    ログレベル
                lblPLogFolder   .Text   = Program.ui.Label[28];     //    フォルダー
                lblPLogFileName .Text   = Program.ui.Label[29];     //    ファイル名

            tabPage2            .Text   = Program.ui.TabPage[1];    //キャッシュドロア
            chkCashDrawer       .Text   = Program.ui.ChkBox[1];     //キャッシュドロアを使用する
                lblCLogicalName .Text   = Program.ui.Label[30];     //    論理デバイス名
                lblDrawerNo     .Text   = Program.ui.Label[31];     //    ドロア選択
                lblDrawerStatus .Text   = Program.ui.Label[32];     //    ドロア状態監視機能
                lblCLogLevel    .Text   = Program.ui.Label[33];     //    ログレベル
                lblCLogFolder   .Text   = Program.ui.Label[34];     //    フォルダー
                lblCLogFileName .Text   = Program.ui.Label[35];     //    ファイル名

            btnSearch           .Text   = Program.ui.Button[7];     //検索
            btnRegister         .Text   = Program.ui.Button[8];     //登録
            btnCancel           .Text   = Program.ui.Button[9];     //キャンセル

        }
    }
}
