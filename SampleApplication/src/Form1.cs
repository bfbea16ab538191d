/*
 * Drives a POS printer and a cash drawer through POS for .NET from one Windows form, logging each
 * step to a text box. On load it lists the logical names of both device types in two combo boxes.
 * The Open buttons create an instance for the selected name, subscribe its status events, then
 * open, claim and enable it, and the Close buttons undo those steps in reverse. The Receipt,
 * Rotate Print and Open Drawer buttons work only on an open device, so their buttons are enabled
 * only after the matching open sequence succeeds. CheckErrorCode turns a PosControlException into
 * the text used in every failure log line.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.PointOfService;

namespace SampleApplication
{
	/// <summary>
	/// Holds at most one PosPrinter and one CashDrawer at a time; each device field is null until
	/// its Open button creates an instance and is set back to null only after a fully successful
	/// close.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// テスト用商品名定義
		/// </summary>
		enum goods {Apples,Eggs,Tea,Rise,Wine,Noodle,LunchBox,Solt,Stationery};

		/// <summary>
		/// Set by button_PDeviceOpen_Click and cleared by button_PDeviceClose_Click; a non-null
		/// value is reused by the next open attempt instead of creating a new instance.
		/// </summary>
		private PosPrinter m_PosPrinter = null;
		private CashDrawer m_CashDrawer = null;
		/// <summary>
		/// Replaced with a new explorer during enumeration and again on every printer open attempt;
		/// only the latest one is kept.
		/// </summary>
		private PosExplorer posExplorerPr = null;
		private PosExplorer posExplorerDr = null;
		/// <summary>
		/// Static, so it is shared by every Form1 instance; it is only assigned during loading and
		/// not read afterwards.
		/// </summary>
		private static DeviceCollection deviceInfoPrinter = null;
		private static DeviceCollection deviceInfoDrawer = null;
		/// <summary>
		/// Overwritten for each enumerated name during loading, then set to the combo box selection
		/// when the printer is opened.
		/// </summary>
		private string m_strLogicalNamePr = null;
		private string m_strLogicalNameDr = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBox_Pr;
		private System.Windows.Forms.Button button_PDeviceOpen;
		private System.Windows.Forms.Button button_PDeviceClose;
		private System.Windows.Forms.GroupBox groupBox_PosPrinter;
		private System.Windows.Forms.TextBox textBox1;
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox groupBox_CashDrawer;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button button_DDeviceClose;
		private System.Windows.Forms.ComboBox comboBox_Dr;
		private System.Windows.Forms.Button button_DDeviceOpen;
		private System.Windows.Forms.Button button_RotatePrint;
		private System.Windows.Forms.Button button_Receipt;
		private System.Windows.Forms.Button button_OpenDrawer;

		public Form1()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// Form1 ロード処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Form1_Load(object sender, EventArgs e)
		{
			// Counts only names for which GetDevice returned a device, so it can be lower than the
			// total number of logical names enumerated.
			int iCountPrinter = 0;		//PosPrinter の一致数
			int iCountDrawer = 0;		//CashDrawer の一致数

			//PosPrinterの一致の数だけロジカルデバイス名をコンボボックスに設定
			try
			{
				// If creating the explorer or listing devices throws, the outer empty catch skips
				// the whole list, the count stays zero and all printer buttons end up disabled.
				posExplorerPr = new PosExplorer(this);
				deviceInfoPrinter = posExplorerPr.GetDevices(DeviceType.PosPrinter);
				foreach (DeviceInfo devInfo in deviceInfoPrinter)
				{
					// A failure on one device only skips that device's remaining names;
					// enumeration continues with the next one.
					try
					{
						posExplorerPr = new PosExplorer(this);
						if(devInfo.LogicalNames != null && devInfo.LogicalNames.Length != 0)
						{
							//セットアップされているロジカルデバイス数分実施
							for (int j=0; j < devInfo.LogicalNames.Length; j++)
							{
								// A device can have several logical names, and each one that
								// resolves gets its own combo box entry.
								m_strLogicalNamePr = devInfo.LogicalNames[j];
								//１つのロジカルデバイス名を取得（例.FPPosPrinter1）
								DeviceInfo printerInfo = posExplorerPr.GetDevice(DeviceType.PosPrinter, m_strLogicalNamePr);
								if(printerInfo != null)
								{
									//コンポボックスにロジカルデバイス名を設定
									comboBox_Pr.Items.Add(m_strLogicalNamePr);
									iCountPrinter++;
								}
							}
						}
					}
					catch (Exception)
					{}
				}
			}
			catch (Exception)
			{}

			//コンポボックスのindex更新
			if (iCountPrinter != 0)
			{
				// Preselecting index 0 keeps SelectedItem non-null, which the open handler relies
				// on when it calls ToString on it.
				comboBox_Pr.SelectedIndex = 0;
				button_PDeviceOpen.Enabled = true;
				button_PDeviceClose.Enabled = false;
				button_Receipt.Enabled = false;
				button_RotatePrint.Enabled = false;
			}
			else
			{
				// With no printer found every printer button stays disabled, so none of the
				// printer handlers can run.
				button_PDeviceOpen.Enabled = false;
				button_PDeviceClose.Enabled = false;
				button_Receipt.Enabled = false;
				button_RotatePrint.Enabled = false;
			}

			//CasheDrawerの一致の数だけロジカルデバイス名をコンボボックスに設定
			try
			{
				// Same enumeration as for the printer, using its own explorer, counter and
				// logical-name field for cash drawers.
				posExplorerDr = new PosExplorer(this);
				deviceInfoDrawer = posExplorerDr.GetDevices(DeviceType.CashDrawer);
				foreach (DeviceInfo devInfo in deviceInfoDrawer)
				{
					try
					{
						posExplorerDr = new PosExplorer(this);
						if(devInfo.LogicalNames != null && devInfo.LogicalNames.Length != 0)
						{
							//セットアップされているロジカルデバイス数分実施
							for (int j=0; j < devInfo.LogicalNames.Length; j++)
							{
								m_strLogicalNameDr = devInfo.LogicalNames[j];

								//１つのロジカルデバイス名を取得（例.NFBCashDrawer1）
								DeviceInfo drawerInfo = posExplorerDr.GetDevice(DeviceType.CashDrawer, m_strLogicalNameDr);
								if(drawerInfo != null)
								{
									//コンポボックスにロジカルデバイス名を設定
									comboBox_Dr.Items.Add(m_strLogicalNameDr);
									iCountDrawer++;
								}
							}
						}
					}
					catch (Exception )
					{}
				}
			}
			catch (Exception )
			{}
			
			//コンポボックスのindex更新
			if (iCountDrawer != 0)
			{
				// As for the printer, only Device Open is usable until an open sequence succeeds.
				comboBox_Dr.SelectedIndex = 0;
				button_DDeviceOpen.Enabled = true;
				button_DDeviceClose.Enabled = false;
				button_OpenDrawer.Enabled = false;
			}
			else
			{
				button_DDeviceOpen.Enabled = false;
				button_DDeviceClose.Enabled = false;
				button_OpenDrawer.Enabled = false;
			}
		}

		/// <summary>
		/// button_PDeviceOpen ボタン処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button_PDeviceOpen_Click(object sender, System.EventArgs e)
		{
			// Counts the steps that succeeded, so the catch block can name the step that threw: 0
			// means Open failed, 1 Claim, 2 PowerNotify, 3 DeviceEnabled.
			int iCnt = 0;	//メソッド毎の実施結果取得

			try
			{
				// After a failed open or close the instance is kept, so a retry skips creating it
				// and subscribing its event again.
				if (m_PosPrinter == null)
				{
					posExplorerPr = new PosExplorer(this);
					DeviceInfo devInfo = null;

					// The device is looked up again by the selected logical name instead of
					// reusing the DeviceInfo found during loading.
					m_strLogicalNamePr = comboBox_Pr.SelectedItem.ToString();
					devInfo = posExplorerPr.GetDevice(DeviceType.PosPrinter, m_strLogicalNamePr);
					m_PosPrinter = (PosPrinter)posExplorerPr.CreateInstance(devInfo);

					SetupPrinterEvents();
				}

				//[Device Close]ボタンを有効にする
				button_PDeviceClose.Enabled = true;

				//PosPrinter端末とオンラインにする
				m_PosPrinter.Open();
				textBox1.Text += "PP : Open = Success\r\n";
				// Each counter increment follows its step's log line, so the count equals the
				// number of steps already logged as successful.
				iCnt++;

				//PosPrinter端末をPOSアプリケーションのものとして確保する
				m_PosPrinter.Claim(1000);
				textBox1.Text += "PP : Claim(1000) = Success\r\n";
				iCnt++;

				//電源の状態に関する通知を行う
				m_PosPrinter.PowerNotify = PowerNotification.Enabled;
				// In UnifiedPOS PowerNotify may only be set while the device is disabled, so this
				// step has to come before DeviceEnabled is set to true.
				textBox1.Text += "PP : PowerNotify(Enabled) = Success\r\n";
				iCnt++;

				//profile情報を元に、PosPrinter端末を有効にする
				m_PosPrinter.DeviceEnabled = true;
				textBox1.Text += "PP : DeviceEnabled(true) = Success\r\n";

				//[Receipt]ボタンを有効にする
				button_Receipt.Enabled = true;
				//[RotatePrint]ボタンを有効にする
				button_RotatePrint.Enabled = true;
			}
			catch (PosControlException ex)
			{
				// Only PosControlException is caught here; any other exception leaves this handler
				// after the finally block runs.
				switch(iCnt)
				{
					case 0:
						textBox1.Text += "PP : Open = " + CheckErrorCode(ex) + "\r\n";
						break;
					case 1:
						textBox1.Text += "PP : Claim(1000) = " + CheckErrorCode(ex) + "\r\n";
						break;
					case 2:
						textBox1.Text += "PP : PowerNotify(Enabled) = " + CheckErrorCode(ex) + "\r\n";
						break;
					case 3:
						textBox1.Text += "PP : DeviceEnabled(true) = " + CheckErrorCode(ex) + "\r\n";
						break;						
					default:
						break;
				}							
			}
			finally
			{
				//TextBoxを常に末尾にする
				textBox1.SelectionStart = textBox1.Text.Length;
				textBox1.Focus();
				textBox1.ScrollToCaret();
				textBox1.Refresh();
			}
		}

		/// <summary>
		/// button_PDeviceClose ボタン処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button_PDeviceClose_Click(object sender, System.EventArgs e)
		{
			// Steps are counted so the catch block can name the failing one: 0
			// DeviceEnabled(false), 1 Release, 2 Close.
			int iCnt = 0;	//メソッド毎の実施結果取得
			try
			{
				// The print buttons are disabled only after this call succeeds; if it throws they
				// stay enabled and the instance is kept.
				m_PosPrinter.DeviceEnabled = false;
				textBox1.Text += "PP : DeviceEnable(false) = Success\r\n";
				button_Receipt.Enabled = false;
				button_RotatePrint.Enabled = false;
				iCnt++;

				m_PosPrinter.Release();
				textBox1.Text += "PP : Release = Success\r\n";
				iCnt++;

				m_PosPrinter.Close();
				textBox1.Text += "PP : Close = Success\r\n";

				// Unsubscribing happens only after Close succeeds, so after a failed close the
				// handler stays attached to the retained instance.
				ReleasePrinterEvents();
				m_PosPrinter = null;

				// Leaving Close enabled after any failure allows the teardown to be retried on the
				// same instance.
				button_PDeviceClose.Enabled = false;
			}
			catch (PosControlException ex)
			{
				switch(iCnt)
				{
					case 0:
						textBox1.Text += "PP : DeviceEnable(false) = " + CheckErrorCode(ex) + "\r\n";
						break;
					case 1:
						textBox1.Text += "PP : Release = " + CheckErrorCode(ex) + "\r\n";
						break;
					case 2:
						textBox1.Text += "PP : Close = " + CheckErrorCode(ex) + "\r\n";
						break;
					default:
						break;
				}							
			}
			finally
			{
				//TextBoxを常に末尾にする
				textBox1.SelectionStart = textBox1.Text.Length;
				textBox1.Focus();
				textBox1.ScrollToCaret();
				textBox1.Refresh();
			}
		}

		/// <summary>
		/// button_DDeviceOpen ボタン処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button_DDeviceOpen_Click(object sender, System.EventArgs e)
		{
			// Counts successful steps for the catch block: 0 Open, 1 Claim, 2 DeviceEnabled; the
			// drawer sequence has no PowerNotify step.
			int iCnt = 0;	//メソッド毎の実施結果取得

			try
			{
				// A drawer instance left over from a failed open or close is reused instead of
				// being created again.
				if (m_CashDrawer == null)
				{
					posExplorerDr = new PosExplorer(this);
					DeviceInfo devInfo = null;

					m_strLogicalNameDr = comboBox_Dr.SelectedItem.ToString();
					devInfo = posExplorerDr.GetDevice(DeviceType.CashDrawer, m_strLogicalNameDr);
					m_CashDrawer = (CashDrawer)posExplorerDr.CreateInstance(devInfo);

					SetupDrawerEvents();
				}
				//[Device Close]ボタンを有効にする
				button_DDeviceClose.Enabled = true;

				//CashDrawer端末とオンラインにする
				m_CashDrawer.Open();
				textBox1.Text += "CD : Open = Success\r\n";
				iCnt++;

				//CashDrawer端末をPOSアプリケーションのものとして確保する
				m_CashDrawer.Claim(1000);
				textBox1.Text += "CD : Claim(1000) = Success\r\n";
				iCnt++;

				//profile情報を元に、CashDrawer端末を有効にする
				m_CashDrawer.DeviceEnabled = true;
				textBox1.Text += "CD : DeviceEnabled(true) = Success\r\n";

				//[Open Drawer]ボタンを有効にする
				button_OpenDrawer.Enabled = true;
			}
			catch (PosControlException ex)
			{
				switch(iCnt)
				{
					case 0:
						textBox1.Text += "CD : Open = " + CheckErrorCode(ex) + "\r\n";
						break;
					case 1:
						textBox1.Text += "CD : Claim(1000) = " + CheckErrorCode(ex) + "\r\n";
						break;
					case 2:
						textBox1.Text += "CD : DeviceEnabled(true) = " + CheckErrorCode(ex) + "\r\n";
						break;
					default:
						break;
				}							
			}
			finally
			{
				//TextBoxを常に末尾にする
				textBox1.SelectionStart = textBox1.Text.Length;
				textBox1.Focus();
				textBox1.ScrollToCaret();
				textBox1.Refresh();
			}
		}

		/// <summary>
		/// button_DDeviceClose ボタン処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button_DDeviceClose_Click(object sender, System.EventArgs e)
		{
			// Mirrors the printer close: 0 DeviceEnabled(false), 1 Release, 2 Close.
			int iCnt = 0;	//メソッド毎の実施結果取得
			try
			{
				m_CashDrawer.DeviceEnabled = false;
				textBox1.Text += "CD : DeviceEnable(false) = Success\r\n";
				button_OpenDrawer.Enabled = false;
				iCnt++;

				m_CashDrawer.Release();
				textBox1.Text += "CD : Release = Success\r\n";
				iCnt++;

				m_CashDrawer.Close();
				textBox1.Text += "CD : Close = Success\r\n";

				// Only reached when all three steps succeed; any earlier exception keeps the
				// instance and its event subscription.
				ReleaseDrawerEvents();
				m_CashDrawer = null;

				button_DDeviceClose.Enabled = false;
			}
			catch (PosControlException ex)
			{
				switch(iCnt)
				{
					case 0:
						textBox1.Text += "CD : DeviceEnable(false) = " + CheckErrorCode(ex) + "\r\n";
						break;
					case 1:
						textBox1.Text += "CD : Release = " + CheckErrorCode(ex) + "\r\n";
						break;
					case 2:
						textBox1.Text += "CD : Close = " + CheckErrorCode(ex) + "\r\n";
						break;
					default:
						break;
				}							
			}
			finally
			{
				//TextBoxを常に末尾にする
				textBox1.SelectionStart = textBox1.Text.Length;
				textBox1.Focus();
				textBox1.ScrollToCaret();
				textBox1.Refresh();
			}
		}

		/// <summary>
		/// SetupPrinterEvents処理
		/// デバイスからのイベント確認用処理
		/// </summary>
		private void SetupPrinterEvents()
		{
			// Called once per newly created instance, so the handler is attached once even when an
			// open is retried.
			m_PosPrinter.StatusUpdateEvent += new StatusUpdateEventHandler(OnStatusUpdateEventPP);
		}

		/// <summary>
		/// ReleasePrinterEvents処理
		/// デバイスからのイベント確認用処理開放
		/// </summary>
		private void ReleasePrinterEvents()
		{
			// Removing a newly created delegate for the same method works because delegates with
			// the same target and method are equal.
			m_PosPrinter.StatusUpdateEvent -= new StatusUpdateEventHandler(OnStatusUpdateEventPP);
		}

		/// <summary>
		/// OnStatusUpdateEventPP処理
		/// PosPrinterデバイスからのイベント確認用
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnStatusUpdateEventPP(object sender, StatusUpdateEventArgs e)
		{
			// Only the listed status values are logged; any other value appends nothing but the
			// text box is still scrolled.
			switch (e.Status)
			{
				case 11:
					textBox1.Text += "PP : StatusUpdateEvent = CoverOpen(11)\r\n";
					break;
				case 12:
					textBox1.Text += "PP : StatusUpdateEvent = CoverOK(12)\r\n";
					break;
				case 24:
					textBox1.Text += "PP : StatusUpdateEvent = RecEmpty(24)\r\n";
					break;
				case 25:
					textBox1.Text += "PP : StatusUpdateEvent = RecNearempty(25)\r\n";
					break;
				case 26:
					textBox1.Text += "PP : StatusUpdateEvent = RecPaperok(26)\r\n";
					break;
				case 62:
					textBox1.Text += "PP : StatusUpdateEvent = RecCoverOpen(62)\r\n";
					break;
				case 63:
					textBox1.Text += "PP : StatusUpdateEvent = RecCoverOK(63)\r\n";
					break;
				case 1001:
					textBox1.Text += "PP : StatusUpdateEvent = Idle(1001)\r\n";
					break;
				case 2001:
					textBox1.Text += "PP : StatusUpdateEvent = PowerOnline(2001)\r\n";
					break;
				case 2004:
					textBox1.Text += "PP : StatusUpdateEvent = PowerOffOffline(2004)\r\n";
					break;
				default:
					break;
			}
			//TextBoxを常に末尾にする
			textBox1.SelectionStart = textBox1.Text.Length;
			textBox1.Focus();
			textBox1.ScrollToCaret();
			textBox1.Refresh();
		}

		/// <summary>
		/// SetupDrawerEvents処理
		/// デバイスからのイベント確認用処理
		/// </summary>
		private void SetupDrawerEvents()
		{
			m_CashDrawer.StatusUpdateEvent += new StatusUpdateEventHandler(OnStatusUpdateEventCD);
		}

		/// <summary>
		/// ReleaseDrawerEvents処理
		/// デバイスからのイベント確認用処理開放
		/// </summary>
		private void ReleaseDrawerEvents()
		{
			m_CashDrawer.StatusUpdateEvent -= new StatusUpdateEventHandler(OnStatusUpdateEventCD);
		}
		
		/// <summary>
		/// OnStatusUpdateEventCD処理
		/// CashDrawerデバイスからのイベント確認用
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnStatusUpdateEventCD(object sender, StatusUpdateEventArgs e)
		{
			// The drawer handler logs only the values 0 and 1; any other status is ignored.
			switch (e.Status)
			{
				case 0:
					textBox1.Text += "CD : StatusUpdateEvent = Drawerclosed(0)\r\n";
					break;
				case 1:
					textBox1.Text += "CD : StatusUpdateEvent = Draweropen(1)\r\n";
					break;
				default:
					break;
			}

			//TextBoxを常に末尾にする
			textBox1.SelectionStart = textBox1.Text.Length;
			textBox1.Focus();
			textBox1.ScrollToCaret();
			textBox1.Refresh();
		}

		/// <summary>
		/// CheckErrorCode処理
		/// ErrorCode,ErrorCodeExtendedメソッドでエラーコードを取得
		/// </summary>
		/// <param name="errorcode"></param>
		/// <returns>文字列変換したエラーコード</returns>
		private string CheckErrorCode(PosControlException errorcode)
		{
			// Each branch of the switch assigns strEC, so it is always set before the return.
			string strEC;
			switch (errorcode.ErrorCode)
			{
				case ErrorCode.Closed:
					//OPOSERR_CLOSED
					strEC	= "Closed(101)";
					break;
				case ErrorCode.NotClaimed:
					//OPOSERR_NOTCLAIMED
					strEC	= "NotClaimed(103)";
					break;
				case ErrorCode.NoService:
					//OPOSERR_NOSERVICE
					strEC	= "NoService(104)";
					break;
				case ErrorCode.Disabled:
					//OPOSERR_DISABLED
					strEC	= "Disabled(105)";
					break;
				case ErrorCode.Illegal:
					//OPOSERR_ILLEGAL
					strEC	= "Illegal(106)";
					break;
				case ErrorCode.NoHardware:
					//OPOSERR_NOHARDWARE
					strEC	= "NoHardware(107)";
					break;
				case ErrorCode.NoExist:
					//OPOSERR_NOEXIST
					strEC	= "NoExist(109)";
					break;
				case ErrorCode.Failure:
					//OPOSERR_FAILURE
					strEC	= "Failure(111)";
					break;
				case ErrorCode.Timeout:
					//OPOSERR_TIMEOUT
					strEC	= "Timeout(112)";
					break;
				case ErrorCode.Busy:
					//OPOSERR_BUSY
					strEC	= "Busy(113)";
					break;
				// For Extended the detail comes from ErrorCodeExtended; an unlisted value is
				// logged with its number, for example 300 gives "Extended(114):Unknown(300)".
				case ErrorCode.Extended:			
					switch (errorcode.ErrorCodeExtended)
					{
						case 201:
							//OPOSERR_PTR_COVER_OPEN
							strEC	= "Extended(114):CoverOpen(201)";
							break;
						case 203:
							//OPOSERR_PTR_REC_EMPTY
							strEC	= "Extended(114):ReceiptEmpty(203)";
							break;
						case 206:
							//OPOSERR_PTR_TOOBIG
							strEC	= "Extended(114):TooBig(206)";
							break;
						case 207:
							//OPOSERR_PTR_BADFORMAT
							strEC	= "Extended(114):BadFormat(207)";
							break;
						case 281:
							//OPOSERR_PTR_BADFILE
							strEC	= "Extended(114):BadFile(281)";
							break;
						case 10001:
							//WAIT_FOR_TAKEBLACKMARK
							strEC	= "Extended(114):Blackmark(10001)";
							break;
						case 10003:
							//OPOSERR_PTR_Fatal
							strEC	= "Extended(114):Fatal(10003)";
							break;
						case 10006:
							//OPOSERR_PTR_Overheat
							strEC	= "Extended(114):Overheat(10006)";
							break;
						case 10008:
							//OPOSERR_PTR_Cutter
							strEC	= "Extended(114):Cutterjam(10008)";
							break;
						default:
							strEC	= "Extended(114):Unknown(" + errorcode.ErrorCodeExtended + ")";
							break;
					}
					break;
				default:
					// Error codes with no case here give an empty string, so the log line ends
					// right after the step name.
					strEC	= "";
					break;
			}

			return strEC;
		}

		/// <summary>
		/// button_Receipt ボタン処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button_Receipt_Click(object sender, EventArgs e)
		{
			// Indexes arrPrice in step with the enum names, so goods and arrPrice must keep the
			// same length and order or the indexing throws IndexOutOfRangeException, which is not
			// caught here.
			int iCnt = 0;
			int lCount;
			double dblSubTotal = 0;
			double dblTax,dblTotal;
			// Prices are parsed from strings with the current culture. Their sum is 19.35, used
			// for the subtotal, tax, total and change lines.
			string[] arrPrice = {"0.82","1.94","1.00","3.43","3.61","0.98","4.92","1.47","1.18"};
			DateTime dateTime = DateTime.Now;
			
			//品物の値段
			for(lCount=0;lCount<arrPrice.Length;lCount++)
			{
				// The sum is a double, so the printed subtotal can show floating point rounding
				// digits.
				double price = double.Parse(arrPrice[lCount]);
				dblSubTotal = dblSubTotal + price ;
			}
			//Tax額算出
			dblTax = Math.Ceiling(dblSubTotal * 0.05 * 100)/100 ;
			//Total算出
			dblTotal = dblSubTotal + dblTax ;

			// Only PosControlException is caught; every line between the two TransactionPrint
			// calls goes to the printer as one transaction.
			try
			{
				//非同期 Flag 不使用
				m_PosPrinter.AsyncMode = false;
				//印字文字コード ASCII
				m_PosPrinter.CharacterSet = 998;

				//文書の印字開始
				m_PosPrinter.TransactionPrint(PrinterStation.Receipt, PrinterTransactionControl.Transaction);

				//ロゴマーク印字（そのままの幅、中央寄せ）
				m_PosPrinter.PrintBitmap(PrinterStation.Receipt,@"logo.bmp", -11, -2);

				// 改行挿入
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"\r\n");
				// Super Market 名印字
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"\u001B|cA\u001B|bCSample Supermarket\r\n");
				// Tel印字
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"\u001B|cA\u001B|bCTel : 987-654-321\u001B|!bC\r\n");
				// システム日付印字
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"\u001B|cA"  + dateTime.ToString() + "\r\n");
				// 改行挿入
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"\r\n");
				//品物印字
				foreach(string strGoods in Enum.GetNames(typeof(goods)))
				{
					// Enum.GetNames returns names in value order, matching the price order, for
					// example Apples with 0.82 and Eggs with 1.94.
					m_PosPrinter.PrintNormal(PrinterStation.Receipt,"  " + strGoods.PadRight(10) + "$".PadLeft(12) + arrPrice[iCnt] + "   a unit price\r\n");
					// The second line of each item shows a fixed quantity of one and the same unit
					// price again.
					m_PosPrinter.PrintNormal(PrinterStation.Receipt,"  " + "@1".PadLeft(18) + "$".PadLeft(4) + arrPrice[iCnt] + "\r\n");
					iCnt ++;
				}
				// 改行挿入
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"\r\n");
				// 小計印字
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"Subtotal".PadLeft(20) + "$".PadLeft(4) + dblSubTotal.ToString() + "\r\n");
				// Tax印字
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"Tax".PadLeft(20) + "$".PadLeft(4) + " " +  dblTax.ToString() + "\r\n");
				// Total印字
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"Total".PadLeft(20) + "$".PadLeft(4) + dblTotal.ToString() + "\r\n");
				// Cash印字
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"Cash".PadLeft(20) + "$".PadLeft(4) + "50.00\r\n");
				// Change印字
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"Change".PadLeft(20) + "$".PadLeft(4) + (50-dblTotal) + "\r\n");
				// 改行挿入
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"\r\n");
				// BarCode印字
				m_PosPrinter.PrintBarCode(PrinterStation.Receipt, "1234567890123456",BarCodeSymbology.Itf,100,300,-2,BarCodeTextPosition.Below);

				// カットを行う【部分カット】
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"\u001B|fP");
				//文書の印字終了
				m_PosPrinter.TransactionPrint(PrinterStation.Receipt, PrinterTransactionControl.Normal);

				// Logged only after the transaction has been ended with Normal, so success means
				// every print call in the transaction was accepted.
				textBox1.Text += "PP : Receipt Print = Success\r\n";
			}
			catch (PosControlException ex)
			{
				textBox1.Text += "PP : Receipt Print = Fail(" + CheckErrorCode(ex) + ")\r\n";
			}
			finally
			{
				//TextBoxを常に末尾にする
				textBox1.SelectionStart = textBox1.Text.Length;
				textBox1.Focus();
				textBox1.ScrollToCaret();
				textBox1.Refresh();
			}
		}

		/// <summary>
		/// button_RotatePrint ボタン処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button_RotatePrint_Click(object sender, EventArgs e)
		{
			// Taken once, so the issue date printed on the coupon comes from when the button was
			// pressed.
			DateTime dateTime = DateTime.Now;

			// Sends a coupon printed sideways; every line between the two RotatePrint calls is
			// rotated.
			try
			{
				//非同期 Flag 不使用
				m_PosPrinter.AsyncMode = false;
                //印字文字コード ASCII
				m_PosPrinter.CharacterSet = 998;

				//文書の印字開始
				m_PosPrinter.RotatePrint(PrinterStation.Receipt, PrintRotation.Right90|PrintRotation.Barcode);

				//出力
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"No. 1234567890".PadLeft(55) + "\n\n");
				// The dashed line is 56 characters long.
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"--------------------------------------------------------\r\n");
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"\n\n");
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"\u001B|2vC\u001B|2hC  Take  \u001B|4vC\u001B|4hC\u001B|4hC$3 OFF !!\n");
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"--------------------------------------------------------\n");
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"\u001B|vC\u001B|hC    Save 3 dollars on Regular coffee at FIT Caffe.\n\n");
				
				// The "d" format prints only the short date, using the current culture.
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"Issue date : ".PadLeft(40) + dateTime.ToString("d") + "\n\n");
				// The ITF data has 20 digits; ITF encodes digits in pairs, so the data length must
				// stay even.
				m_PosPrinter.PrintBarCode(PrinterStation.Receipt, "01234567890123456789",BarCodeSymbology.Itf,100,400,-3,BarCodeTextPosition.Below);

				//文書の印字終了
				m_PosPrinter.RotatePrint(PrinterStation.Receipt, PrintRotation.Normal);
				// Sent after rotation has been set back to Normal, so the cut command is not part
				// of the rotated block.
				m_PosPrinter.PrintNormal(PrinterStation.Receipt,"\u001B|fP");

				// Logged only when every call above returned without a PosControlException.
				textBox1.Text += "PP : Rotate Print = Success\r\n";
			}
			catch (PosControlException ex)
			{
				textBox1.Text += "PP : Rotate Print = Fail(" + CheckErrorCode(ex) + ")\r\n";
			}
			finally
			{
				//TextBoxを常に末尾にする
				textBox1.SelectionStart = textBox1.Text.Length;
				textBox1.Focus();
				textBox1.ScrollToCaret();
				textBox1.Refresh();
			}
		}

		/// <summary>
		/// button_OpenDrawer ボタン処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button_OpenDrawer_Click(object sender, System.EventArgs e)
		{
			// Button_OpenDrawer is enabled only after the drawer open sequence succeeds, so
			// m_CashDrawer is non-null when this runs.
			try
			{
				m_CashDrawer.OpenDrawer();
				textBox1.Text += "CD : Open Drawer = Success\r\n";
			}
			catch (PosControlException ex)
			{
				textBox1.Text += "CD : Open Drawer = Fail(" + CheckErrorCode(ex) + ")\r\n";
			}
			finally
			{
				//TextBoxを常に末尾にする
				textBox1.SelectionStart = textBox1.Text.Length;
				textBox1.Focus();
				textBox1.ScrollToCaret();
				textBox1.Refresh();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer components container is disposed here; the POS device fields are
			// not touched.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.comboBox_Pr = new System.Windows.Forms.ComboBox();
			this.button_PDeviceOpen = new System.Windows.Forms.Button();
			this.button_PDeviceClose = new System.Windows.Forms.Button();
			this.groupBox_PosPrinter = new System.Windows.Forms.GroupBox();
			this.button_RotatePrint = new System.Windows.Forms.Button();
			this.button_Receipt = new System.Windows.Forms.Button();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.groupBox_CashDrawer = new System.Windows.Forms.GroupBox();
			this.button_OpenDrawer = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.button_DDeviceClose = new System.Windows.Forms.Button();
			this.comboBox_Dr = new System.Windows.Forms.ComboBox();
			this.button_DDeviceOpen = new System.Windows.Forms.Button();
			this.groupBox_PosPrinter.SuspendLayout();
			this.groupBox_CashDrawer.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(27, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(73, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "Device Name";
			// 
			// comboBox_Pr
			// 
			this.comboBox_Pr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox_Pr.FormattingEnabled = true;
			this.comboBox_Pr.Location = new System.Drawing.Point(120, 29);
			this.comboBox_Pr.Name = "comboBox_Pr";
			this.comboBox_Pr.Size = new System.Drawing.Size(121, 20);
			this.comboBox_Pr.TabIndex = 1;
			// 
			// button_PDeviceOpen
			// 
			this.button_PDeviceOpen.Location = new System.Drawing.Point(29, 73);
			this.button_PDeviceOpen.Name = "button_PDeviceOpen";
			this.button_PDeviceOpen.Size = new System.Drawing.Size(95, 32);
			this.button_PDeviceOpen.TabIndex = 2;
			this.button_PDeviceOpen.Text = "Device Open";
			this.button_PDeviceOpen.UseVisualStyleBackColor = true;
			this.button_PDeviceOpen.Click += new System.EventHandler(this.button_PDeviceOpen_Click);
			// 
			// button_PDeviceClose
			// 
			this.button_PDeviceClose.Location = new System.Drawing.Point(146, 73);
			this.button_PDeviceClose.Name = "button_PDeviceClose";
			this.button_PDeviceClose.Size = new System.Drawing.Size(95, 32);
			this.button_PDeviceClose.TabIndex = 3;
			this.button_PDeviceClose.Text = "Device Close";
			this.button_PDeviceClose.UseVisualStyleBackColor = true;
			this.button_PDeviceClose.Click += new System.EventHandler(this.button_PDeviceClose_Click);
			// 
			// groupBox_PosPrinter
			// 
			this.groupBox_PosPrinter.Controls.Add(this.button_RotatePrint);
			this.groupBox_PosPrinter.Controls.Add(this.button_Receipt);
			this.groupBox_PosPrinter.Controls.Add(this.label1);
			this.groupBox_PosPrinter.Controls.Add(this.button_PDeviceClose);
			this.groupBox_PosPrinter.Controls.Add(this.comboBox_Pr);
			this.groupBox_PosPrinter.Controls.Add(this.button_PDeviceOpen);
			this.groupBox_PosPrinter.Location = new System.Drawing.Point(12, 12);
			this.groupBox_PosPrinter.Name = "groupBox_PosPrinter";
			this.groupBox_PosPrinter.Size = new System.Drawing.Size(259, 208);
			this.groupBox_PosPrinter.TabIndex = 4;
			this.groupBox_PosPrinter.TabStop = false;
			this.groupBox_PosPrinter.Text = "PosPrinter";
			// 
			// button_RotatePrint
			// 
			this.button_RotatePrint.Location = new System.Drawing.Point(146, 127);
			this.button_RotatePrint.Name = "button_RotatePrint";
			this.button_RotatePrint.Size = new System.Drawing.Size(94, 33);
			this.button_RotatePrint.TabIndex = 5;
			this.button_RotatePrint.Text = "Rotate Print";
			this.button_RotatePrint.UseVisualStyleBackColor = true;
			this.button_RotatePrint.Click += new System.EventHandler(this.button_RotatePrint_Click);
			// 
			// button_Receipt
			// 
			this.button_Receipt.Location = new System.Drawing.Point(29, 127);
			this.button_Receipt.Name = "button_Receipt";
			this.button_Receipt.Size = new System.Drawing.Size(94, 33);
			this.button_Receipt.TabIndex = 4;
			this.button_Receipt.Text = "Receipt";
			this.button_Receipt.UseVisualStyleBackColor = true;
			this.button_Receipt.Click += new System.EventHandler(this.button_Receipt_Click);
			// 
			// textBox1
			// 
			this.textBox1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.textBox1.Location = new System.Drawing.Point(55, 235);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBox1.Size = new System.Drawing.Size(468, 153);
			this.textBox1.TabIndex = 5;
			// 
			// groupBox_CashDrawer
			// 
			this.groupBox_CashDrawer.Controls.Add(this.button_OpenDrawer);
			this.groupBox_CashDrawer.Controls.Add(this.label2);
			this.groupBox_CashDrawer.Controls.Add(this.button_DDeviceClose);
			this.groupBox_CashDrawer.Controls.Add(this.comboBox_Dr);
			this.groupBox_CashDrawer.Controls.Add(this.button_DDeviceOpen);
			this.groupBox_CashDrawer.Location = new System.Drawing.Point(298, 12);
			this.groupBox_CashDrawer.Name = "groupBox_CashDrawer";
			this.groupBox_CashDrawer.Size = new System.Drawing.Size(259, 208);
			this.groupBox_CashDrawer.TabIndex = 5;
			this.groupBox_CashDrawer.TabStop = false;
			this.groupBox_CashDrawer.Text = "CashDrawer";
			// 
			// button_OpenDrawer
			// 
			this.button_OpenDrawer.Location = new System.Drawing.Point(29, 128);
			this.button_OpenDrawer.Name = "button_OpenDrawer";
			this.button_OpenDrawer.Size = new System.Drawing.Size(93, 34);
			this.button_OpenDrawer.TabIndex = 4;
			this.button_OpenDrawer.Text = "Open Drawer";
			this.button_OpenDrawer.UseVisualStyleBackColor = true;
			this.button_OpenDrawer.Click += new System.EventHandler(this.button_OpenDrawer_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(27, 32);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(73, 12);
			this.label2.TabIndex = 0;
			this.label2.Text = "Device Name";
			// 
			// button_DDeviceClose
			// 
			this.button_DDeviceClose.Location = new System.Drawing.Point(146, 73);
			this.button_DDeviceClose.Name = "button_DDeviceClose";
			this.button_DDeviceClose.Size = new System.Drawing.Size(95, 32);
			this.button_DDeviceClose.TabIndex = 3;
			this.button_DDeviceClose.Text = "Device Close";
			this.button_DDeviceClose.UseVisualStyleBackColor = true;
			this.button_DDeviceClose.Click += new System.EventHandler(this.button_DDeviceClose_Click);
			// 
			// comboBox_Dr
			// 
			this.comboBox_Dr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox_Dr.FormattingEnabled = true;
			this.comboBox_Dr.Location = new System.Drawing.Point(120, 29);
			this.comboBox_Dr.Name = "comboBox_Dr";
			this.comboBox_Dr.Size = new System.Drawing.Size(121, 20);
			this.comboBox_Dr.TabIndex = 1;
			// 
			// button_DDeviceOpen
			// 
			this.button_DDeviceOpen.Location = new System.Drawing.Point(29, 73);
			this.button_DDeviceOpen.Name = "button_DDeviceOpen";
			this.button_DDeviceOpen.Size = new System.Drawing.Size(95, 32);
			this.button_DDeviceOpen.TabIndex = 2;
			this.button_DDeviceOpen.Text = "Device Open";
			this.button_DDeviceOpen.UseVisualStyleBackColor = true;
			this.button_DDeviceOpen.Click += new System.EventHandler(this.button_DDeviceOpen_Click);
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(579, 450);
			this.Controls.Add(this.groupBox_CashDrawer);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.groupBox_PosPrinter);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.Name = "Form1";
			this.Text = "FP OPOS.NET Sample Program";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.groupBox_PosPrinter.ResumeLayout(false);
			this.groupBox_PosPrinter.PerformLayout();
			this.groupBox_CashDrawer.ResumeLayout(false);
			this.groupBox_CashDrawer.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
