/*
 * Builds this settings form's controls, layout and event handlers for the printer and cash drawer
 * tabs.
 */
#pragma warning disable CS0653
#pragma warning disable CS0635
#pragma warning disable CS1587

using System;
using System.Windows.Forms;

namespace FPDOTNETSetupTool
{
    public partial class frmSettingPrinter : Form
    {
        /// <summary>
        /// Layout is suspended before children are placed and resumed at the end to avoid repeated
        /// relayout.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSettingPrinter));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnRegister = new System.Windows.Forms.Button();
            this.tabPosPrinter = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.chkPosPrinter = new System.Windows.Forms.CheckBox();
            this.grpPosPrinter = new System.Windows.Forms.GroupBox();
            this.cmbPaperOutBuzzer = new System.Windows.Forms.ComboBox();
            this.lblPaperOutBuzzer = new System.Windows.Forms.Label();
            this.cmbPaperOutSensor = new System.Windows.Forms.ComboBox();
            this.lblPaperOutSensor = new System.Windows.Forms.Label();
            this.cmbBuzzerafterCut = new System.Windows.Forms.ComboBox();
            this.lblBuzzerafterCut = new System.Windows.Forms.Label();
            this.cmbBuzzerRepetition = new System.Windows.Forms.ComboBox();
            this.lblBuzzerRepetition = new System.Windows.Forms.Label();
            this.cmbBuzzerInterval = new System.Windows.Forms.ComboBox();
            this.lblBuzzerInterval = new System.Windows.Forms.Label();
            this.cmbErrorAlert = new System.Windows.Forms.ComboBox();
            this.lblErrorAlert = new System.Windows.Forms.Label();
            this.cmbCutatCoverClose = new System.Windows.Forms.ComboBox();
            this.lblCutatCoverClose = new System.Windows.Forms.Label();
            this.cmbCutterMode = new System.Windows.Forms.ComboBox();
            this.lblCutterMode = new System.Windows.Forms.Label();
            this.txtPLogFileName = new System.Windows.Forms.TextBox();
            this.lblPLogFileName = new System.Windows.Forms.Label();
            this.txtPLogFolder = new System.Windows.Forms.TextBox();
            this.lblPLogFolder = new System.Windows.Forms.Label();
            this.cmbPLogLevel = new System.Windows.Forms.ComboBox();
            this.lblPLogLevel = new System.Windows.Forms.Label();
            this.txtPLogicalName = new System.Windows.Forms.TextBox();
            this.lblPLogicalName = new System.Windows.Forms.Label();
            this.cmbExtensionFont = new System.Windows.Forms.ComboBox();
            this.lblExtensionFont = new System.Windows.Forms.Label();
            this.cmbPNEDetect = new System.Windows.Forms.ComboBox();
            this.lblPNEDetect = new System.Windows.Forms.Label();
            this.cmbSmoothing = new System.Windows.Forms.ComboBox();
            this.lblSmoothing = new System.Windows.Forms.Label();
            this.cmbKoreanFont = new System.Windows.Forms.ComboBox();
            this.lblKoreanFont = new System.Windows.Forms.Label();
            this.cmbLanguageSelection = new System.Windows.Forms.ComboBox();
            this.lblLanguageSelection = new System.Windows.Forms.Label();
            this.cmbPrintSpeed = new System.Windows.Forms.ComboBox();
            this.lblPrintSpeed = new System.Windows.Forms.Label();
            this.cmbPrintDensity = new System.Windows.Forms.ComboBox();
            this.lblPrintDensity = new System.Windows.Forms.Label();
            this.cmbPrintColumns = new System.Windows.Forms.ComboBox();
            this.lblPrintColumns = new System.Windows.Forms.Label();
            this.cmb180DPImode = new System.Windows.Forms.ComboBox();
            this.lbl180DPImode = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.chkCashDrawer = new System.Windows.Forms.CheckBox();
            this.grpCashDrawer = new System.Windows.Forms.GroupBox();
            this.txtCLogicalName = new System.Windows.Forms.TextBox();
            this.lblCLogicalName = new System.Windows.Forms.Label();
            this.txtCLogFileName = new System.Windows.Forms.TextBox();
            this.lblCLogFileName = new System.Windows.Forms.Label();
            this.txtCLogFolder = new System.Windows.Forms.TextBox();
            this.lblCLogFolder = new System.Windows.Forms.Label();
            this.cmbCLogLevel = new System.Windows.Forms.ComboBox();
            this.lblCLogLevel = new System.Windows.Forms.Label();
            this.cmbDrawerStatus = new System.Windows.Forms.ComboBox();
            this.lblDrawerStatus = new System.Windows.Forms.Label();
            this.cmbDrawerNo = new System.Windows.Forms.ComboBox();
            this.lblDrawerNo = new System.Windows.Forms.Label();
            this.grpInterface = new System.Windows.Forms.GroupBox();
            this.lblCOM = new System.Windows.Forms.Label();
            this.lblFormat = new System.Windows.Forms.Label();
            this.lblBaudRate = new System.Windows.Forms.Label();
            this.lblPort = new System.Windows.Forms.Label();
            this.cmbFormat = new System.Windows.Forms.ComboBox();
            this.cmbBaudRate = new System.Windows.Forms.ComboBox();
            this.cmbPortName = new System.Windows.Forms.ComboBox();
            this.lblLAN = new System.Windows.Forms.Label();
            this.btnSearch = new System.Windows.Forms.Button();
            this.txtIPaddress4 = new System.Windows.Forms.TextBox();
            this.lblIP3 = new System.Windows.Forms.Label();
            this.txtIPaddress3 = new System.Windows.Forms.TextBox();
            this.lblIP2 = new System.Windows.Forms.Label();
            this.txtIPaddress2 = new System.Windows.Forms.TextBox();
            this.lblIP1 = new System.Windows.Forms.Label();
            this.txtIPaddress1 = new System.Windows.Forms.TextBox();
            this.lblIPaddress = new System.Windows.Forms.Label();
            this.bgwSetting = new System.ComponentModel.BackgroundWorker();
            this.bgwOposCall = new System.ComponentModel.BackgroundWorker();
            this.tabPosPrinter.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.grpPosPrinter.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.grpCashDrawer.SuspendLayout();
            this.grpInterface.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(489, 671);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(83, 37);
            this.btnCancel.TabIndex = 40;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnRegister
            // 
            this.btnRegister.Location = new System.Drawing.Point(166, 671);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new System.Drawing.Size(77, 37);
            this.btnRegister.TabIndex = 39;
            this.btnRegister.Text = "Register";
            this.btnRegister.UseVisualStyleBackColor = true;
            this.btnRegister.Click += new System.EventHandler(this.btnRegist_Click);
            // 
            // tabPosPrinter
            // 
            this.tabPosPrinter.Controls.Add(this.tabPage1);
            this.tabPosPrinter.Controls.Add(this.tabPage2);
            this.tabPosPrinter.Location = new System.Drawing.Point(28, 149);
            this.tabPosPrinter.Name = "tabPosPrinter";
            this.tabPosPrinter.SelectedIndex = 0;
            this.tabPosPrinter.Size = new System.Drawing.Size(692, 505);
            this.tabPosPrinter.TabIndex = 31;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage1.Controls.Add(this.chkPosPrinter);
            this.tabPage1.Controls.Add(this.grpPosPrinter);
            this.tabPage1.Location = new System.Drawing.Point(4, 25);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(684, 476);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "PosPrinter";
            // 
            // chkPosPrinter
            // 
            this.chkPosPrinter.AutoSize = true;
            this.chkPosPrinter.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkPosPrinter.Location = new System.Drawing.Point(14, 9);
            this.chkPosPrinter.Name = "chkPosPrinter";
            this.chkPosPrinter.Size = new System.Drawing.Size(116, 23);
            this.chkPosPrinter.TabIndex = 9;
            this.chkPosPrinter.Text = "PosPrinter";
            this.chkPosPrinter.UseVisualStyleBackColor = true;
            this.chkPosPrinter.CheckedChanged += new System.EventHandler(this.chkPosPrinter_CheckedChanged);
            // 
            // grpPosPrinter
            // 
            this.grpPosPrinter.Controls.Add(this.cmbPaperOutBuzzer);
            this.grpPosPrinter.Controls.Add(this.lblPaperOutBuzzer);
            this.grpPosPrinter.Controls.Add(this.cmbPaperOutSensor);
            this.grpPosPrinter.Controls.Add(this.lblPaperOutSensor);
            this.grpPosPrinter.Controls.Add(this.cmbBuzzerafterCut);
            this.grpPosPrinter.Controls.Add(this.lblBuzzerafterCut);
            this.grpPosPrinter.Controls.Add(this.cmbBuzzerRepetition);
            this.grpPosPrinter.Controls.Add(this.lblBuzzerRepetition);
            this.grpPosPrinter.Controls.Add(this.cmbBuzzerInterval);
            this.grpPosPrinter.Controls.Add(this.lblBuzzerInterval);
            this.grpPosPrinter.Controls.Add(this.cmbErrorAlert);
            this.grpPosPrinter.Controls.Add(this.lblErrorAlert);
            this.grpPosPrinter.Controls.Add(this.cmbCutatCoverClose);
            this.grpPosPrinter.Controls.Add(this.lblCutatCoverClose);
            this.grpPosPrinter.Controls.Add(this.cmbCutterMode);
            this.grpPosPrinter.Controls.Add(this.lblCutterMode);
            this.grpPosPrinter.Controls.Add(this.txtPLogFileName);
            this.grpPosPrinter.Controls.Add(this.lblPLogFileName);
            this.grpPosPrinter.Controls.Add(this.txtPLogFolder);
            this.grpPosPrinter.Controls.Add(this.lblPLogFolder);
            this.grpPosPrinter.Controls.Add(this.cmbPLogLevel);
            this.grpPosPrinter.Controls.Add(this.lblPLogLevel);
            this.grpPosPrinter.Controls.Add(this.txtPLogicalName);
            this.grpPosPrinter.Controls.Add(this.lblPLogicalName);
            this.grpPosPrinter.Controls.Add(this.cmbExtensionFont);
            this.grpPosPrinter.Controls.Add(this.lblExtensionFont);
            this.grpPosPrinter.Controls.Add(this.cmbPNEDetect);
            this.grpPosPrinter.Controls.Add(this.lblPNEDetect);
            this.grpPosPrinter.Controls.Add(this.cmbSmoothing);
            this.grpPosPrinter.Controls.Add(this.lblSmoothing);
            this.grpPosPrinter.Controls.Add(this.cmbKoreanFont);
            this.grpPosPrinter.Controls.Add(this.lblKoreanFont);
            this.grpPosPrinter.Controls.Add(this.cmbLanguageSelection);
            this.grpPosPrinter.Controls.Add(this.lblLanguageSelection);
            this.grpPosPrinter.Controls.Add(this.cmbPrintSpeed);
            this.grpPosPrinter.Controls.Add(this.lblPrintSpeed);
            this.grpPosPrinter.Controls.Add(this.cmbPrintDensity);
            this.grpPosPrinter.Controls.Add(this.lblPrintDensity);
            this.grpPosPrinter.Controls.Add(this.cmbPrintColumns);
            this.grpPosPrinter.Controls.Add(this.lblPrintColumns);
            this.grpPosPrinter.Controls.Add(this.cmb180DPImode);
            this.grpPosPrinter.Controls.Add(this.lbl180DPImode);
            this.grpPosPrinter.Location = new System.Drawing.Point(4, 38);
            this.grpPosPrinter.Name = "grpPosPrinter";
            this.grpPosPrinter.Size = new System.Drawing.Size(675, 432);
            this.grpPosPrinter.TabIndex = 94;
            this.grpPosPrinter.TabStop = false;
            // 
            // cmbPaperOutBuzzer
            // 
            this.cmbPaperOutBuzzer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPaperOutBuzzer.FormattingEnabled = true;
            this.cmbPaperOutBuzzer.Location = new System.Drawing.Point(514, 229);
            this.cmbPaperOutBuzzer.Name = "cmbPaperOutBuzzer";
            this.cmbPaperOutBuzzer.Size = new System.Drawing.Size(145, 23);
            this.cmbPaperOutBuzzer.TabIndex = 27;
            // 
            // lblPaperOutBuzzer
            // 
            this.lblPaperOutBuzzer.AutoSize = true;
            this.lblPaperOutBuzzer.Location = new System.Drawing.Point(377, 232);
            this.lblPaperOutBuzzer.Name = "lblPaperOutBuzzer";
            this.lblPaperOutBuzzer.Size = new System.Drawing.Size(122, 15);
            this.lblPaperOutBuzzer.TabIndex = 92;
            this.lblPaperOutBuzzer.Text = "Paper Out Buzzer";
            // 
            // cmbPaperOutSensor
            // 
            this.cmbPaperOutSensor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPaperOutSensor.FormattingEnabled = true;
            this.cmbPaperOutSensor.Location = new System.Drawing.Point(514, 200);
            this.cmbPaperOutSensor.Name = "cmbPaperOutSensor";
            this.cmbPaperOutSensor.Size = new System.Drawing.Size(145, 23);
            this.cmbPaperOutSensor.TabIndex = 26;
            // 
            // lblPaperOutSensor
            // 
            this.lblPaperOutSensor.AutoSize = true;
            this.lblPaperOutSensor.Location = new System.Drawing.Point(377, 203);
            this.lblPaperOutSensor.Name = "lblPaperOutSensor";
            this.lblPaperOutSensor.Size = new System.Drawing.Size(122, 15);
            this.lblPaperOutSensor.TabIndex = 90;
            this.lblPaperOutSensor.Text = "Paper Out Sensor";
            // 
            // cmbBuzzerafterCut
            // 
            this.cmbBuzzerafterCut.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBuzzerafterCut.FormattingEnabled = true;
            this.cmbBuzzerafterCut.Location = new System.Drawing.Point(514, 171);
            this.cmbBuzzerafterCut.Name = "cmbBuzzerafterCut";
            this.cmbBuzzerafterCut.Size = new System.Drawing.Size(145, 23);
            this.cmbBuzzerafterCut.TabIndex = 25;
            // 
            // lblBuzzerafterCut
            // 
            this.lblBuzzerafterCut.AutoSize = true;
            this.lblBuzzerafterCut.Location = new System.Drawing.Point(377, 174);
            this.lblBuzzerafterCut.Name = "lblBuzzerafterCut";
            this.lblBuzzerafterCut.Size = new System.Drawing.Size(115, 15);
            this.lblBuzzerafterCut.TabIndex = 88;
            this.lblBuzzerafterCut.Text = "Buzzer after Cut";
            // 
            // cmbBuzzerRepetition
            // 
            this.cmbBuzzerRepetition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBuzzerRepetition.FormattingEnabled = true;
            this.cmbBuzzerRepetition.Location = new System.Drawing.Point(514, 142);
            this.cmbBuzzerRepetition.Name = "cmbBuzzerRepetition";
            this.cmbBuzzerRepetition.Size = new System.Drawing.Size(145, 23);
            this.cmbBuzzerRepetition.TabIndex = 24;
            // 
            // lblBuzzerRepetition
            // 
            this.lblBuzzerRepetition.AutoSize = true;
            this.lblBuzzerRepetition.Location = new System.Drawing.Point(377, 145);
            this.lblBuzzerRepetition.Name = "lblBuzzerRepetition";
            this.lblBuzzerRepetition.Size = new System.Drawing.Size(121, 15);
            this.lblBuzzerRepetition.TabIndex = 86;
            this.lblBuzzerRepetition.Text = "Buzzer Repetition";
            // 
            // cmbBuzzerInterval
            // 
            this.cmbBuzzerInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBuzzerInterval.FormattingEnabled = true;
            this.cmbBuzzerInterval.Location = new System.Drawing.Point(514, 113);
            this.cmbBuzzerInterval.Name = "cmbBuzzerInterval";
            this.cmbBuzzerInterval.Size = new System.Drawing.Size(145, 23);
            this.cmbBuzzerInterval.TabIndex = 23;
            // 
            // lblBuzzerInterval
            // 
            this.lblBuzzerInterval.AutoSize = true;
            this.lblBuzzerInterval.Location = new System.Drawing.Point(377, 116);
            this.lblBuzzerInterval.Name = "lblBuzzerInterval";
            this.lblBuzzerInterval.Size = new System.Drawing.Size(104, 15);
            this.lblBuzzerInterval.TabIndex = 84;
            this.lblBuzzerInterval.Text = "Buzzer Interval";
            // 
            // cmbErrorAlert
            // 
            this.cmbErrorAlert.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbErrorAlert.FormattingEnabled = true;
            this.cmbErrorAlert.Location = new System.Drawing.Point(514, 84);
            this.cmbErrorAlert.Name = "cmbErrorAlert";
            this.cmbErrorAlert.Size = new System.Drawing.Size(145, 23);
            this.cmbErrorAlert.TabIndex = 22;
            // 
            // lblErrorAlert
            // 
            this.lblErrorAlert.AutoSize = true;
            this.lblErrorAlert.Location = new System.Drawing.Point(377, 87);
            this.lblErrorAlert.Name = "lblErrorAlert";
            this.lblErrorAlert.Size = new System.Drawing.Size(73, 15);
            this.lblErrorAlert.TabIndex = 82;
            this.lblErrorAlert.Text = "Error Alert";
            // 
            // cmbCutatCoverClose
            // 
            this.cmbCutatCoverClose.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCutatCoverClose.FormattingEnabled = true;
            this.cmbCutatCoverClose.Location = new System.Drawing.Point(514, 55);
            this.cmbCutatCoverClose.Name = "cmbCutatCoverClose";
            this.cmbCutatCoverClose.Size = new System.Drawing.Size(145, 23);
            this.cmbCutatCoverClose.TabIndex = 21;
            // 
            // lblCutatCoverClose
            // 
            this.lblCutatCoverClose.AutoSize = true;
            this.lblCutatCoverClose.Location = new System.Drawing.Point(377, 58);
            this.lblCutatCoverClose.Name = "lblCutatCoverClose";
            this.lblCutatCoverClose.Size = new System.Drawing.Size(126, 15);
            this.lblCutatCoverClose.TabIndex = 80;
            this.lblCutatCoverClose.Text = "Cut at CoverClose";
            // 
            // cmbCutterMode
            // 
            this.cmbCutterMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCutterMode.FormattingEnabled = true;
            this.cmbCutterMode.Location = new System.Drawing.Point(514, 26);
            this.cmbCutterMode.Name = "cmbCutterMode";
            this.cmbCutterMode.Size = new System.Drawing.Size(145, 23);
            this.cmbCutterMode.TabIndex = 20;
            // 
            // lblCutterMode
            // 
            this.lblCutterMode.AutoSize = true;
            this.lblCutterMode.Location = new System.Drawing.Point(377, 29);
            this.lblCutterMode.Name = "lblCutterMode";
            this.lblCutterMode.Size = new System.Drawing.Size(87, 15);
            this.lblCutterMode.TabIndex = 78;
            this.lblCutterMode.Text = "Cutter Mode";
            // 
            // txtPLogFileName
            // 
            this.txtPLogFileName.Location = new System.Drawing.Point(150, 400);
            this.txtPLogFileName.Name = "txtPLogFileName";
            this.txtPLogFileName.Size = new System.Drawing.Size(368, 22);
            this.txtPLogFileName.TabIndex = 30;
            this.txtPLogFileName.Text = "PosPrinter";
            // 
            // lblPLogFileName
            // 
            this.lblPLogFileName.AutoSize = true;
            this.lblPLogFileName.Location = new System.Drawing.Point(8, 403);
            this.lblPLogFileName.Name = "lblPLogFileName";
            this.lblPLogFileName.Size = new System.Drawing.Size(98, 15);
            this.lblPLogFileName.TabIndex = 76;
            this.lblPLogFileName.Text = "Log File Name";
            // 
            // txtPLogFolder
            // 
            this.txtPLogFolder.Location = new System.Drawing.Point(150, 372);
            this.txtPLogFolder.Name = "txtPLogFolder";
            this.txtPLogFolder.Size = new System.Drawing.Size(368, 22);
            this.txtPLogFolder.TabIndex = 29;
            this.txtPLogFolder.Text = "C:\\OPOS\\FIT\\FP_NET\\Log";
            // 
            // lblPLogFolder
            // 
            this.lblPLogFolder.AutoSize = true;
            this.lblPLogFolder.Location = new System.Drawing.Point(8, 375);
            this.lblPLogFolder.Name = "lblPLogFolder";
            this.lblPLogFolder.Size = new System.Drawing.Size(74, 15);
            this.lblPLogFolder.TabIndex = 74;
            this.lblPLogFolder.Text = "Log Folder";
            // 
            // cmbPLogLevel
            // 
            this.cmbPLogLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPLogLevel.FormattingEnabled = true;
            this.cmbPLogLevel.Location = new System.Drawing.Point(150, 343);
            this.cmbPLogLevel.Name = "cmbPLogLevel";
            this.cmbPLogLevel.Size = new System.Drawing.Size(151, 23);
            this.cmbPLogLevel.TabIndex = 28;
            this.cmbPLogLevel.SelectedIndexChanged += new System.EventHandler(this.cmbPLogLevel_SelectedIndexChanged);
            // 
            // lblPLogLevel
            // 
            this.lblPLogLevel.AutoSize = true;
            this.lblPLogLevel.Location = new System.Drawing.Point(8, 346);
            this.lblPLogLevel.Name = "lblPLogLevel";
            this.lblPLogLevel.Size = new System.Drawing.Size(69, 15);
            this.lblPLogLevel.TabIndex = 72;
            this.lblPLogLevel.Text = "Log Level";
            // 
            // txtPLogicalName
            // 
            this.txtPLogicalName.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtPLogicalName.Location = new System.Drawing.Point(149, 29);
            this.txtPLogicalName.Name = "txtPLogicalName";
            this.txtPLogicalName.Size = new System.Drawing.Size(146, 22);
            this.txtPLogicalName.TabIndex = 10;
            this.txtPLogicalName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPLogicalName_KeyPress);
            // 
            // lblPLogicalName
            // 
            this.lblPLogicalName.AutoSize = true;
            this.lblPLogicalName.Location = new System.Drawing.Point(8, 32);
            this.lblPLogicalName.Name = "lblPLogicalName";
            this.lblPLogicalName.Size = new System.Drawing.Size(92, 15);
            this.lblPLogicalName.TabIndex = 68;
            this.lblPLogicalName.Text = "Logical Name";
            // 
            // cmbExtensionFont
            // 
            this.cmbExtensionFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbExtensionFont.FormattingEnabled = true;
            this.cmbExtensionFont.Location = new System.Drawing.Point(149, 290);
            this.cmbExtensionFont.Name = "cmbExtensionFont";
            this.cmbExtensionFont.Size = new System.Drawing.Size(146, 23);
            this.cmbExtensionFont.TabIndex = 19;
            // 
            // lblExtensionFont
            // 
            this.lblExtensionFont.AutoSize = true;
            this.lblExtensionFont.Location = new System.Drawing.Point(8, 293);
            this.lblExtensionFont.Name = "lblExtensionFont";
            this.lblExtensionFont.Size = new System.Drawing.Size(103, 15);
            this.lblExtensionFont.TabIndex = 51;
            this.lblExtensionFont.Text = "Extension Font";
            // 
            // cmbPNEDetect
            // 
            this.cmbPNEDetect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPNEDetect.FormattingEnabled = true;
            this.cmbPNEDetect.Location = new System.Drawing.Point(149, 261);
            this.cmbPNEDetect.Name = "cmbPNEDetect";
            this.cmbPNEDetect.Size = new System.Drawing.Size(146, 23);
            this.cmbPNEDetect.TabIndex = 18;
            // 
            // lblPNEDetect
            // 
            this.lblPNEDetect.AutoSize = true;
            this.lblPNEDetect.Location = new System.Drawing.Point(8, 264);
            this.lblPNEDetect.Name = "lblPNEDetect";
            this.lblPNEDetect.Size = new System.Drawing.Size(83, 15);
            this.lblPNEDetect.TabIndex = 49;
            this.lblPNEDetect.Text = "PNE Detect";
            // 
            // cmbSmoothing
            // 
            this.cmbSmoothing.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSmoothing.FormattingEnabled = true;
            this.cmbSmoothing.Location = new System.Drawing.Point(149, 232);
            this.cmbSmoothing.Name = "cmbSmoothing";
            this.cmbSmoothing.Size = new System.Drawing.Size(146, 23);
            this.cmbSmoothing.TabIndex = 17;
            // 
            // lblSmoothing
            // 
            this.lblSmoothing.AutoSize = true;
            this.lblSmoothing.Location = new System.Drawing.Point(8, 235);
            this.lblSmoothing.Name = "lblSmoothing";
            this.lblSmoothing.Size = new System.Drawing.Size(74, 15);
            this.lblSmoothing.TabIndex = 47;
            this.lblSmoothing.Text = "Smoothing";
            // 
            // cmbKoreanFont
            // 
            this.cmbKoreanFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbKoreanFont.FormattingEnabled = true;
            this.cmbKoreanFont.Location = new System.Drawing.Point(149, 203);
            this.cmbKoreanFont.Name = "cmbKoreanFont";
            this.cmbKoreanFont.Size = new System.Drawing.Size(146, 23);
            this.cmbKoreanFont.TabIndex = 16;
            // 
            // lblKoreanFont
            // 
            this.lblKoreanFont.AutoSize = true;
            this.lblKoreanFont.Location = new System.Drawing.Point(8, 206);
            this.lblKoreanFont.Name = "lblKoreanFont";
            this.lblKoreanFont.Size = new System.Drawing.Size(86, 15);
            this.lblKoreanFont.TabIndex = 45;
            this.lblKoreanFont.Text = "Korean Font";
            // 
            // cmbLanguageSelection
            // 
            this.cmbLanguageSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLanguageSelection.FormattingEnabled = true;
            this.cmbLanguageSelection.Location = new System.Drawing.Point(149, 174);
            this.cmbLanguageSelection.Name = "cmbLanguageSelection";
            this.cmbLanguageSelection.Size = new System.Drawing.Size(146, 23);
            this.cmbLanguageSelection.TabIndex = 15;
            this.cmbLanguageSelection.SelectedIndexChanged += new System.EventHandler(this.cmbLanguageSelection_SelectedIndexChanged);
            // 
            // lblLanguageSelection
            // 
            this.lblLanguageSelection.AutoSize = true;
            this.lblLanguageSelection.Location = new System.Drawing.Point(8, 177);
            this.lblLanguageSelection.Name = "lblLanguageSelection";
            this.lblLanguageSelection.Size = new System.Drawing.Size(132, 15);
            this.lblLanguageSelection.TabIndex = 43;
            this.lblLanguageSelection.Text = "Language Selection";
            // 
            // cmbPrintSpeed
            // 
            this.cmbPrintSpeed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPrintSpeed.FormattingEnabled = true;
            this.cmbPrintSpeed.Location = new System.Drawing.Point(149, 145);
            this.cmbPrintSpeed.Name = "cmbPrintSpeed";
            this.cmbPrintSpeed.Size = new System.Drawing.Size(146, 23);
            this.cmbPrintSpeed.TabIndex = 14;
            // 
            // lblPrintSpeed
            // 
            this.lblPrintSpeed.AutoSize = true;
            this.lblPrintSpeed.Location = new System.Drawing.Point(8, 148);
            this.lblPrintSpeed.Name = "lblPrintSpeed";
            this.lblPrintSpeed.Size = new System.Drawing.Size(81, 15);
            this.lblPrintSpeed.TabIndex = 41;
            this.lblPrintSpeed.Text = "Print Speed";
            // 
            // cmbPrintDensity
            // 
            this.cmbPrintDensity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPrintDensity.FormattingEnabled = true;
            this.cmbPrintDensity.Location = new System.Drawing.Point(149, 116);
            this.cmbPrintDensity.Name = "cmbPrintDensity";
            this.cmbPrintDensity.Size = new System.Drawing.Size(146, 23);
            this.cmbPrintDensity.TabIndex = 13;
            // 
            // lblPrintDensity
            // 
            this.lblPrintDensity.AutoSize = true;
            this.lblPrintDensity.Location = new System.Drawing.Point(8, 119);
            this.lblPrintDensity.Name = "lblPrintDensity";
            this.lblPrintDensity.Size = new System.Drawing.Size(90, 15);
            this.lblPrintDensity.TabIndex = 39;
            this.lblPrintDensity.Text = "Print Density";
            // 
            // cmbPrintColumns
            // 
            this.cmbPrintColumns.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPrintColumns.FormattingEnabled = true;
            this.cmbPrintColumns.Location = new System.Drawing.Point(149, 87);
            this.cmbPrintColumns.Name = "cmbPrintColumns";
            this.cmbPrintColumns.Size = new System.Drawing.Size(198, 23);
            this.cmbPrintColumns.TabIndex = 12;
            this.cmbPrintColumns.SelectedIndexChanged += new System.EventHandler(this.cmbPrintColumns_SelectedIndexChanged);
            // 
            // lblPrintColumns
            // 
            this.lblPrintColumns.AutoSize = true;
            this.lblPrintColumns.Location = new System.Drawing.Point(8, 90);
            this.lblPrintColumns.Name = "lblPrintColumns";
            this.lblPrintColumns.Size = new System.Drawing.Size(97, 15);
            this.lblPrintColumns.TabIndex = 37;
            this.lblPrintColumns.Text = "Print Columns";
            // 
            // cmb180DPImode
            // 
            this.cmb180DPImode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb180DPImode.FormattingEnabled = true;
            this.cmb180DPImode.Location = new System.Drawing.Point(150, 58);
            this.cmb180DPImode.Name = "cmb180DPImode";
            this.cmb180DPImode.Size = new System.Drawing.Size(145, 23);
            this.cmb180DPImode.TabIndex = 11;
            this.cmb180DPImode.SelectedIndexChanged += new System.EventHandler(this.cmb180DPImode_SelectedIndexChanged);
            // 
            // lbl180DPImode
            // 
            this.lbl180DPImode.AutoSize = true;
            this.lbl180DPImode.Location = new System.Drawing.Point(8, 61);
            this.lbl180DPImode.Name = "lbl180DPImode";
            this.lbl180DPImode.Size = new System.Drawing.Size(93, 15);
            this.lbl180DPImode.TabIndex = 35;
            this.lbl180DPImode.Text = "180DPI mode";
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.SystemColors.Control;
            this.tabPage2.Controls.Add(this.chkCashDrawer);
            this.tabPage2.Controls.Add(this.grpCashDrawer);
            this.tabPage2.Location = new System.Drawing.Point(4, 25);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(684, 476);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "CashDrawer";
            // 
            // chkCashDrawer
            // 
            this.chkCashDrawer.AutoSize = true;
            this.chkCashDrawer.Font = new System.Drawing.Font("MS UI Gothic", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.chkCashDrawer.Location = new System.Drawing.Point(14, 8);
            this.chkCashDrawer.Name = "chkCashDrawer";
            this.chkCashDrawer.Size = new System.Drawing.Size(126, 23);
            this.chkCashDrawer.TabIndex = 32;
            this.chkCashDrawer.Text = "CashDrawer";
            this.chkCashDrawer.UseVisualStyleBackColor = true;
            this.chkCashDrawer.CheckedChanged += new System.EventHandler(this.chkCashDrawer_CheckedChanged);
            // 
            // grpCashDrawer
            // 
            this.grpCashDrawer.Controls.Add(this.txtCLogicalName);
            this.grpCashDrawer.Controls.Add(this.lblCLogicalName);
            this.grpCashDrawer.Controls.Add(this.txtCLogFileName);
            this.grpCashDrawer.Controls.Add(this.lblCLogFileName);
            this.grpCashDrawer.Controls.Add(this.txtCLogFolder);
            this.grpCashDrawer.Controls.Add(this.lblCLogFolder);
            this.grpCashDrawer.Controls.Add(this.cmbCLogLevel);
            this.grpCashDrawer.Controls.Add(this.lblCLogLevel);
            this.grpCashDrawer.Controls.Add(this.cmbDrawerStatus);
            this.grpCashDrawer.Controls.Add(this.lblDrawerStatus);
            this.grpCashDrawer.Controls.Add(this.cmbDrawerNo);
            this.grpCashDrawer.Controls.Add(this.lblDrawerNo);
            this.grpCashDrawer.Location = new System.Drawing.Point(3, 37);
            this.grpCashDrawer.Name = "grpCashDrawer";
            this.grpCashDrawer.Size = new System.Drawing.Size(674, 433);
            this.grpCashDrawer.TabIndex = 163;
            this.grpCashDrawer.TabStop = false;
            // 
            // txtCLogicalName
            // 
            this.txtCLogicalName.Location = new System.Drawing.Point(149, 27);
            this.txtCLogicalName.Name = "txtCLogicalName";
            this.txtCLogicalName.Size = new System.Drawing.Size(145, 22);
            this.txtCLogicalName.TabIndex = 33;
            this.txtCLogicalName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtCLogicalName_KeyPress);
            // 
            // lblCLogicalName
            // 
            this.lblCLogicalName.AutoSize = true;
            this.lblCLogicalName.Location = new System.Drawing.Point(8, 30);
            this.lblCLogicalName.Name = "lblCLogicalName";
            this.lblCLogicalName.Size = new System.Drawing.Size(92, 15);
            this.lblCLogicalName.TabIndex = 161;
            this.lblCLogicalName.Text = "Logical Name";
            // 
            // txtCLogFileName
            // 
            this.txtCLogFileName.Location = new System.Drawing.Point(149, 399);
            this.txtCLogFileName.Name = "txtCLogFileName";
            this.txtCLogFileName.Size = new System.Drawing.Size(368, 22);
            this.txtCLogFileName.TabIndex = 38;
            this.txtCLogFileName.Text = "CashDrawer";
            // 
            // lblCLogFileName
            // 
            this.lblCLogFileName.AutoSize = true;
            this.lblCLogFileName.Location = new System.Drawing.Point(7, 402);
            this.lblCLogFileName.Name = "lblCLogFileName";
            this.lblCLogFileName.Size = new System.Drawing.Size(98, 15);
            this.lblCLogFileName.TabIndex = 159;
            this.lblCLogFileName.Text = "Log File Name";
            // 
            // txtCLogFolder
            // 
            this.txtCLogFolder.Location = new System.Drawing.Point(149, 371);
            this.txtCLogFolder.Name = "txtCLogFolder";
            this.txtCLogFolder.Size = new System.Drawing.Size(368, 22);
            this.txtCLogFolder.TabIndex = 37;
            this.txtCLogFolder.Text = "C:\\OPOS\\FIT\\FP_NET\\Log";
            // 
            // lblCLogFolder
            // 
            this.lblCLogFolder.AutoSize = true;
            this.lblCLogFolder.Location = new System.Drawing.Point(7, 374);
            this.lblCLogFolder.Name = "lblCLogFolder";
            this.lblCLogFolder.Size = new System.Drawing.Size(74, 15);
            this.lblCLogFolder.TabIndex = 157;
            this.lblCLogFolder.Text = "Log Folder";
            // 
            // cmbCLogLevel
            // 
            this.cmbCLogLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCLogLevel.FormattingEnabled = true;
            this.cmbCLogLevel.Location = new System.Drawing.Point(149, 342);
            this.cmbCLogLevel.Name = "cmbCLogLevel";
            this.cmbCLogLevel.Size = new System.Drawing.Size(145, 23);
            this.cmbCLogLevel.TabIndex = 36;
            this.cmbCLogLevel.SelectedIndexChanged += new System.EventHandler(this.cmbCLogLevel_SelectedIndexChanged);
            // 
            // lblCLogLevel
            // 
            this.lblCLogLevel.AutoSize = true;
            this.lblCLogLevel.Location = new System.Drawing.Point(7, 345);
            this.lblCLogLevel.Name = "lblCLogLevel";
            this.lblCLogLevel.Size = new System.Drawing.Size(69, 15);
            this.lblCLogLevel.TabIndex = 155;
            this.lblCLogLevel.Text = "Log Level";
            // 
            // cmbDrawerStatus
            // 
            this.cmbDrawerStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDrawerStatus.FormattingEnabled = true;
            this.cmbDrawerStatus.Location = new System.Drawing.Point(149, 89);
            this.cmbDrawerStatus.Margin = new System.Windows.Forms.Padding(4);
            this.cmbDrawerStatus.Name = "cmbDrawerStatus";
            this.cmbDrawerStatus.Size = new System.Drawing.Size(145, 23);
            this.cmbDrawerStatus.TabIndex = 35;
            // 
            // lblDrawerStatus
            // 
            this.lblDrawerStatus.AutoSize = true;
            this.lblDrawerStatus.Location = new System.Drawing.Point(8, 92);
            this.lblDrawerStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDrawerStatus.Name = "lblDrawerStatus";
            this.lblDrawerStatus.Size = new System.Drawing.Size(98, 15);
            this.lblDrawerStatus.TabIndex = 153;
            this.lblDrawerStatus.Text = "Drawer Status";
            // 
            // cmbDrawerNo
            // 
            this.cmbDrawerNo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDrawerNo.FormattingEnabled = true;
            this.cmbDrawerNo.ItemHeight = 15;
            this.cmbDrawerNo.Location = new System.Drawing.Point(149, 58);
            this.cmbDrawerNo.Margin = new System.Windows.Forms.Padding(4);
            this.cmbDrawerNo.Name = "cmbDrawerNo";
            this.cmbDrawerNo.Size = new System.Drawing.Size(145, 23);
            this.cmbDrawerNo.TabIndex = 34;
            // 
            // lblDrawerNo
            // 
            this.lblDrawerNo.AutoSize = true;
            this.lblDrawerNo.Location = new System.Drawing.Point(8, 61);
            this.lblDrawerNo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDrawerNo.Name = "lblDrawerNo";
            this.lblDrawerNo.Size = new System.Drawing.Size(75, 15);
            this.lblDrawerNo.TabIndex = 151;
            this.lblDrawerNo.Text = "Drawer No";
            // 
            // grpInterface
            // 
            this.grpInterface.Controls.Add(this.lblCOM);
            this.grpInterface.Controls.Add(this.lblFormat);
            this.grpInterface.Controls.Add(this.lblBaudRate);
            this.grpInterface.Controls.Add(this.lblPort);
            this.grpInterface.Controls.Add(this.cmbFormat);
            this.grpInterface.Controls.Add(this.cmbBaudRate);
            this.grpInterface.Controls.Add(this.cmbPortName);
            this.grpInterface.Controls.Add(this.lblLAN);
            this.grpInterface.Controls.Add(this.btnSearch);
            this.grpInterface.Controls.Add(this.txtIPaddress4);
            this.grpInterface.Controls.Add(this.lblIP3);
            this.grpInterface.Controls.Add(this.txtIPaddress3);
            this.grpInterface.Controls.Add(this.lblIP2);
            this.grpInterface.Controls.Add(this.txtIPaddress2);
            this.grpInterface.Controls.Add(this.lblIP1);
            this.grpInterface.Controls.Add(this.txtIPaddress1);
            this.grpInterface.Controls.Add(this.lblIPaddress);
            this.grpInterface.Location = new System.Drawing.Point(28, 12);
            this.grpInterface.Name = "grpInterface";
            this.grpInterface.Size = new System.Drawing.Size(688, 131);
            this.grpInterface.TabIndex = 0;
            this.grpInterface.TabStop = false;
            this.grpInterface.Text = "Interface setting";
            // 
            // lblCOM
            // 
            this.lblCOM.AutoSize = true;
            this.lblCOM.Location = new System.Drawing.Point(15, 38);
            this.lblCOM.Name = "lblCOM";
            this.lblCOM.Size = new System.Drawing.Size(39, 15);
            this.lblCOM.TabIndex = 83;
            this.lblCOM.Text = "COM";
            // 
            // lblFormat
            // 
            this.lblFormat.AutoSize = true;
            this.lblFormat.Enabled = false;
            this.lblFormat.Location = new System.Drawing.Point(75, 98);
            this.lblFormat.Name = "lblFormat";
            this.lblFormat.Size = new System.Drawing.Size(51, 15);
            this.lblFormat.TabIndex = 82;
            this.lblFormat.Text = "Format";
            // 
            // lblBaudRate
            // 
            this.lblBaudRate.AutoSize = true;
            this.lblBaudRate.Enabled = false;
            this.lblBaudRate.Location = new System.Drawing.Point(75, 69);
            this.lblBaudRate.Name = "lblBaudRate";
            this.lblBaudRate.Size = new System.Drawing.Size(64, 15);
            this.lblBaudRate.TabIndex = 81;
            this.lblBaudRate.Text = "Baudrate";
            // 
            // lblPort
            // 
            this.lblPort.AutoSize = true;
            this.lblPort.Enabled = false;
            this.lblPort.Location = new System.Drawing.Point(75, 40);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(34, 15);
            this.lblPort.TabIndex = 80;
            this.lblPort.Text = "Port";
            // 
            // cmbFormat
            // 
            this.cmbFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFormat.Enabled = false;
            this.cmbFormat.FormattingEnabled = true;
            this.cmbFormat.Location = new System.Drawing.Point(153, 95);
            this.cmbFormat.Name = "cmbFormat";
            this.cmbFormat.Size = new System.Drawing.Size(150, 23);
            this.cmbFormat.TabIndex = 2;
            // 
            // cmbBaudRate
            // 
            this.cmbBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBaudRate.Enabled = false;
            this.cmbBaudRate.FormattingEnabled = true;
            this.cmbBaudRate.Location = new System.Drawing.Point(153, 66);
            this.cmbBaudRate.Name = "cmbBaudRate";
            this.cmbBaudRate.Size = new System.Drawing.Size(150, 23);
            this.cmbBaudRate.TabIndex = 1;
            // 
            // cmbPortName
            // 
            this.cmbPortName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPortName.Enabled = false;
            this.cmbPortName.FormattingEnabled = true;
            this.cmbPortName.Location = new System.Drawing.Point(153, 37);
            this.cmbPortName.Name = "cmbPortName";
            this.cmbPortName.Size = new System.Drawing.Size(150, 23);
            this.cmbPortName.TabIndex = 0;
            // 
            // lblLAN
            // 
            this.lblLAN.AutoSize = true;
            this.lblLAN.Location = new System.Drawing.Point(351, 38);
            this.lblLAN.Name = "lblLAN";
            this.lblLAN.Size = new System.Drawing.Size(34, 15);
            this.lblLAN.TabIndex = 76;
            this.lblLAN.Text = "LAN";
            // 
            // btnSearch
            // 
            this.btnSearch.Enabled = false;
            this.btnSearch.Location = new System.Drawing.Point(585, 69);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(75, 33);
            this.btnSearch.TabIndex = 7;
            this.btnSearch.Text = "Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSesrch_Click);
            // 
            // txtIPaddress4
            // 
            this.txtIPaddress4.Enabled = false;
            this.txtIPaddress4.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtIPaddress4.Location = new System.Drawing.Point(629, 35);
            this.txtIPaddress4.MaxLength = 3;
            this.txtIPaddress4.Name = "txtIPaddress4";
            this.txtIPaddress4.Size = new System.Drawing.Size(31, 22);
            this.txtIPaddress4.TabIndex = 6;
            this.txtIPaddress4.Text = "0";
            this.txtIPaddress4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtIPaddress4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtIPaddress4_KeyPress);
            // 
            // lblIP3
            // 
            this.lblIP3.AutoSize = true;
            this.lblIP3.Enabled = false;
            this.lblIP3.Location = new System.Drawing.Point(617, 38);
            this.lblIP3.Name = "lblIP3";
            this.lblIP3.Size = new System.Drawing.Size(10, 15);
            this.lblIP3.TabIndex = 73;
            this.lblIP3.Text = ".";
            // 
            // txtIPaddress3
            // 
            this.txtIPaddress3.Enabled = false;
            this.txtIPaddress3.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtIPaddress3.Location = new System.Drawing.Point(582, 35);
            this.txtIPaddress3.MaxLength = 3;
            this.txtIPaddress3.Name = "txtIPaddress3";
            this.txtIPaddress3.Size = new System.Drawing.Size(31, 22);
            this.txtIPaddress3.TabIndex = 5;
            this.txtIPaddress3.Text = "0";
            this.txtIPaddress3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtIPaddress3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtIPaddress3_KeyPress);
            // 
            // lblIP2
            // 
            this.lblIP2.AutoSize = true;
            this.lblIP2.Enabled = false;
            this.lblIP2.Location = new System.Drawing.Point(569, 38);
            this.lblIP2.Name = "lblIP2";
            this.lblIP2.Size = new System.Drawing.Size(10, 15);
            this.lblIP2.TabIndex = 5;
            this.lblIP2.Text = ".";
            // 
            // txtIPaddress2
            // 
            this.txtIPaddress2.Enabled = false;
            this.txtIPaddress2.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtIPaddress2.Location = new System.Drawing.Point(536, 35);
            this.txtIPaddress2.MaxLength = 3;
            this.txtIPaddress2.Name = "txtIPaddress2";
            this.txtIPaddress2.Size = new System.Drawing.Size(31, 22);
            this.txtIPaddress2.TabIndex = 4;
            this.txtIPaddress2.Text = "0";
            this.txtIPaddress2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtIPaddress2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtIPaddress2_KeyPress);
            // 
            // lblIP1
            // 
            this.lblIP1.AutoSize = true;
            this.lblIP1.Enabled = false;
            this.lblIP1.Location = new System.Drawing.Point(525, 38);
            this.lblIP1.Name = "lblIP1";
            this.lblIP1.Size = new System.Drawing.Size(10, 15);
            this.lblIP1.TabIndex = 69;
            this.lblIP1.Text = ".";
            // 
            // txtIPaddress1
            // 
            this.txtIPaddress1.Enabled = false;
            this.txtIPaddress1.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtIPaddress1.Location = new System.Drawing.Point(491, 35);
            this.txtIPaddress1.MaxLength = 3;
            this.txtIPaddress1.Name = "txtIPaddress1";
            this.txtIPaddress1.Size = new System.Drawing.Size(31, 22);
            this.txtIPaddress1.TabIndex = 3;
            this.txtIPaddress1.Text = "0";
            this.txtIPaddress1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtIPaddress1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtIPaddress1_KeyPress);
            // 
            // lblIPaddress
            // 
            this.lblIPaddress.AutoSize = true;
            this.lblIPaddress.Enabled = false;
            this.lblIPaddress.Location = new System.Drawing.Point(404, 38);
            this.lblIPaddress.Name = "lblIPaddress";
            this.lblIPaddress.Size = new System.Drawing.Size(73, 15);
            this.lblIPaddress.TabIndex = 67;
            this.lblIPaddress.Text = "IP address";
            // 
            // bgwSetting
            // 
            this.bgwSetting.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwSetting_DoWork);
            this.bgwSetting.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwSetting_RunWorkerCompleted);
            // 
            // bgwOposCall
            // 
            this.bgwOposCall.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwOposCall_DoWork);
            this.bgwOposCall.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwOposCall_RunWorkerCompleted);
            // 
            // frmSettingPrinter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(748, 725);
            this.Controls.Add(this.grpInterface);
            this.Controls.Add(this.tabPosPrinter);
            this.Controls.Add(this.btnRegister);
            this.Controls.Add(this.btnCancel);
            this.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "frmSettingPrinter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FP POS for .NET Setup Tool";
            this.Load += new System.EventHandler(this.frmSetting_Load);
            this.tabPosPrinter.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.grpPosPrinter.ResumeLayout(false);
            this.grpPosPrinter.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.grpCashDrawer.ResumeLayout(false);
            this.grpCashDrawer.PerformLayout();
            this.grpInterface.ResumeLayout(false);
            this.grpInterface.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
