/*
 * Fills the printer and cash drawer settings dialog from XmlAccess.Edit_List when the form loads,
 * and handles its search and cancel buttons. The load handler reads row 0 for the printer fields
 * and row 1 for the cash drawer fields. It fills each combo from a run of consecutive
 * Program.ui.CmbItem slots, then maps the stored string onto a fixed index in that run. Port, baud
 * rate, format and IP come from row 0 when the printer's Item6 is non-empty and from row 1
 * otherwise, while the connection mode is always read from row 1. Data.acc decides whether the
 * checkboxes follow the selected lstPrinter row and whether the COM and LAN controls are editable.
 */
using Microsoft.PointOfService;
using System;
using System.Drawing;
using System.Windows.Forms;
using static FPDOTNETSetupTool.Library;

namespace FPDOTNETSetupTool
{
    public partial class frmSettingPrinter : Form
    {
        #region Events
        /// <summary>
        /// Runs once when the form loads and copies every stored setting into the controls. Several
        /// steps depend on earlier ones. The Korean font block reads the language selection made
        /// just before it. The connection fallback near the end overwrites the port, baud rate and
        /// format chosen at the top when the printer row has no Item6. The log level selection
        /// decides whether the folder and file name boxes get text or get disabled. Print columns,
        /// smoothing and extension font are filled by the helper calls of the same names.
        /// </summary>
        private void frmSetting_Load(object sender, EventArgs e)
        {
            // This flips the designer's MaximizeBox value rather than setting it, so the result
            // depends on what the designer set.
            MaximizeBox = !MaximizeBox;
            // A fixed single border stops the user resizing the dialog by dragging its edge.
            FormBorderStyle = FormBorderStyle.FixedSingle;

            // POSPrinter start
            //Printer Port
            int i = 0;
            // The counter i starts the port scan here and is reused later for the port rescan and
            // the connection mode.
            cmbPortName.Items.Clear();
            // Data.Com_List is read until its first null entry, so the array must hold a null
            // after the last port name or the index runs past its end.
            while (Data.Com_List[i] != null)
            {
                cmbPortName.Items.Add(Data.Com_List[i]);
                // Selects the port whose name equals the stored printer port in row 0. If two
                // entries match, the later one wins. If none match, SelectedIndex stays -1 until
                // the fallback further down picks the first port.
                if (XmlAccess.Edit_List[0][2].Rest.Item1 == Data.Com_List[i])
                {
                    cmbPortName.SelectedIndex = i; // Current value
                }
                i++;
            }

            // if PosPrinter Data Exist
            if (XmlAccess.Edit_List[0][1].Item6 != "")
            {
                //Baud rate
                cmbBaudRate.Items.Clear();
                // This block runs only when the printer row has an Item6 value. CmbItem slots 7 to
                // 13 supply seven baud rate entries, in the same order as the string checks below.
                for (int loop1 = 7; loop1 < 14; loop1++)
                {
                    cmbBaudRate.Items.Add(Program.ui.CmbItem[loop1]);
                }
                // The stored serial option string is comma separated, with the baud rate first.
                // For example "9600,N,8,1" splits into four parts, and part 0 is "9600".
                string[] loop1_PrinterOption = XmlAccess.Edit_List[0][5].Rest.Item1.Split(',');
                string loop1_BaudRate = loop1_PrinterOption[0];
                // Each known rate maps to its list position, so "9600" selects index 4. An unknown
                // or empty rate falls back to index 0.
                if (loop1_BaudRate == "115200")
                {
                    cmbBaudRate.SelectedIndex = 0;
                }
                else if (loop1_BaudRate == "57600")
                {
                    cmbBaudRate.SelectedIndex = 1;
                }
                else if (loop1_BaudRate == "38400")
                {
                    cmbBaudRate.SelectedIndex = 2;
                }
                else if (loop1_BaudRate == "19200")
                {
                    cmbBaudRate.SelectedIndex = 3;
                }
                else if (loop1_BaudRate == "9600")
                {
                    cmbBaudRate.SelectedIndex = 4;
                }
                else if (loop1_BaudRate == "4800")
                {
                    cmbBaudRate.SelectedIndex = 5;
                }
                else if (loop1_BaudRate == "2400")
                {
                    cmbBaudRate.SelectedIndex = 6;
                }
                else
                {
                    cmbBaudRate.SelectedIndex = 0;
                }

                //Format
                string loop1_data = loop1_PrinterOption[2] + loop1_PrinterOption[1] + loop1_PrinterOption[3];
                // The format key is built as part 2, then part 1, then part 3 of the option
                // string. For "9600,N,8,1" that gives "8" + "N" + "1" = "8N1". The string needs at
                // least four comma parts, or the indexing above throws.
                cmbFormat.Items.Clear();

                for (int loop1_1 = 14; loop1_1 < 19; loop1_1++)
                {
                    cmbFormat.Items.Add(Program.ui.CmbItem[loop1_1]);
                }

                // The five known keys map to indexes 0 to 4 in the order of CmbItem slots 14 to
                // 18. Any other key, such as "7N1", falls back to index 0.
                if (loop1_data == "8N1")
                {
                    cmbFormat.SelectedIndex = 0;
                }
                else if (loop1_data == "8E1")
                {
                    cmbFormat.SelectedIndex = 1;
                }
                else if (loop1_data == "8O1")
                {
                    cmbFormat.SelectedIndex = 2;
                }
                else if (loop1_data == "7E1")
                {
                    cmbFormat.SelectedIndex = 3;
                }
                else if (loop1_data == "7O1")
                {
                    cmbFormat.SelectedIndex = 4;
                }
                else
                {
                    cmbFormat.SelectedIndex = 0;
                }
                // The stored IP is split on dots. Exactly four parts are copied into the four
                // boxes as text, without checking that they are numbers. Any other count,
                // including an empty string, sets all four boxes to "0".
                string[] loop1_ip = XmlAccess.Edit_List[0][0].Item5.Split('.');
                if (4 == loop1_ip.Length)
                {
                    txtIPaddress1.Text = loop1_ip[0];
                    txtIPaddress2.Text = loop1_ip[1];
                    txtIPaddress3.Text = loop1_ip[2];
                    txtIPaddress4.Text = loop1_ip[3];
                }
                else
                {
                    txtIPaddress1.Text = "0";
                    txtIPaddress2.Text = "0";
                    txtIPaddress3.Text = "0";
                    txtIPaddress4.Text = "0";
                }
            }
            //PosPrinter Use
            if (Data.acc == 1)
            {
                // With Data.acc equal to 1 there must be a selected row in lstPrinter, because
                // SelectedItems[0] throws when nothing is selected. A non-empty subitem 3 on that
                // row ticks the POS printer box.
                if (lstPrinter.Items[lstPrinter.SelectedItems[0].Index].SubItems[3].Text != "")
                {
                    chkPosPrinter.Checked = true;
                }
                else
                {
                    chkPosPrinter.Checked = false;
                }
            }
            else
            {
                // With any other Data.acc value, the POS printer box always starts unticked.
                chkPosPrinter.Checked = false;
            }

            // Records the state the checkbox had when the form loaded.
            posprinter_checked = chkPosPrinter.Checked;
            //Device description
            if (XmlAccess.Edit_List[0][1].Item6 != "")
            {
                // When Item6 is empty the box keeps whatever text it already had. In both cases it
                // is made read-only-looking by disabling it just after.
                txtPLogicalName.Text = XmlAccess.Edit_List[0][1].Item6;
            }
            txtPLogicalName.Enabled = false;

            //Image Mode
            cmb180DPImode.Items.Clear();
            // Two image mode entries come from CmbItem slots 19 and 20. The stored "E" selects 0,
            // "D" selects 1, and anything else falls back to 0.
            cmb180DPImode.Items.Add(Program.ui.CmbItem[19]);
            cmb180DPImode.Items.Add(Program.ui.CmbItem[20]);
            if (XmlAccess.Edit_List[0][53].Rest.Item1 == "E")
            {
                cmb180DPImode.SelectedIndex = 0;
            }
            else if (XmlAccess.Edit_List[0][53].Rest.Item1 == "D")
            {
                cmb180DPImode.SelectedIndex = 1;
            }
            else
            {
                cmb180DPImode.SelectedIndex = 0;
            }

            //Print Columns
            cmbPrintColumns_set();

            //Print Density
            cmbPrintDensity.Items.Clear();
            // Seven density entries come from CmbItem slots 42 to 48. They are listed in the same
            // order as the descending values checked below.
            for (int loop2 = 42; loop2 < 49; loop2++)
            {
                cmbPrintDensity.Items.Add(Program.ui.CmbItem[loop2]);
            }

            // The stored density maps from "130" down to "70" onto indexes 0 to 6, so "100"
            // selects 3. Unknown values fall back to index 0.
            if (XmlAccess.Edit_List[0][26].Rest.Item1 == "130")
            {
                cmbPrintDensity.SelectedIndex = 0;
            }
            else if (XmlAccess.Edit_List[0][26].Rest.Item1 == "120")
            {
                cmbPrintDensity.SelectedIndex = 1;
            }
            else if (XmlAccess.Edit_List[0][26].Rest.Item1 == "110")
            {
                cmbPrintDensity.SelectedIndex = 2;
            }
            else if (XmlAccess.Edit_List[0][26].Rest.Item1 == "100")
            {
                cmbPrintDensity.SelectedIndex = 3;
            }
            else if (XmlAccess.Edit_List[0][26].Rest.Item1 == "90")
            {
                cmbPrintDensity.SelectedIndex = 4;
            }
            else if (XmlAccess.Edit_List[0][26].Rest.Item1 == "80")
            {
                cmbPrintDensity.SelectedIndex = 5;
            }
            else if (XmlAccess.Edit_List[0][26].Rest.Item1 == "70")
            {
                cmbPrintDensity.SelectedIndex = 6;
            }
            else
            {
                cmbPrintDensity.SelectedIndex = 0;
            }

            //Print Speed
            cmbPrintSpeed.Items.Clear();
            // The first five speed entries, CmbItem slots 49 to 53, are always added.
            for (int loop2 = 49; loop2 < 54; loop2++)
            {
                cmbPrintSpeed.Items.Add(Program.ui.CmbItem[loop2]);
            }
            // The stored maximum speed in row 0 entry 27 decides how many extra entries follow.
            // loop2_1 is the exclusive end slot, and it stays at 54, adding nothing, for any value
            // other than the four listed.
            int loop2_1 = 54;

            if (XmlAccess.Edit_List[0][27].Rest.Item1 == "260")
            {
                loop2_1 = 55;
            }
            else if (XmlAccess.Edit_List[0][27].Rest.Item1 == "300")
            {
                loop2_1 = 56;
            }
            else if (XmlAccess.Edit_List[0][27].Rest.Item1 == "350")
            {
                loop2_1 = 57;
            }
            else if (XmlAccess.Edit_List[0][27].Rest.Item1 == "400")
            {
                loop2_1 = 58;
            }

            // For example a maximum of "300" sets the end to 56, so slots 54 and 55 are added and
            // the list holds seven entries. A maximum of "400" adds slots 54 to 57, for nine
            // entries.
            for (int loop2_2 = 54; loop2_2 < loop2_1; loop2_2++)
            {
                cmbPrintSpeed.Items.Add(Program.ui.CmbItem[loop2_2]);
            }

            // The current speed in entry 28 maps "100" to "400" onto indexes 0 to 8. The chosen
            // index must exist in the list built above, so "300" (index 6) needs a maximum of at
            // least "300". Any unlisted value sets no selection, and the combo stays at -1 after
            // the earlier Clear.
            if (XmlAccess.Edit_List[0][28].Rest.Item1 == "100")
            {
                cmbPrintSpeed.SelectedIndex = 0;
            }
            else if (XmlAccess.Edit_List[0][28].Rest.Item1 == "120")
            {
                cmbPrintSpeed.SelectedIndex = 1;
            }
            else if (XmlAccess.Edit_List[0][28].Rest.Item1 == "150")
            {
                cmbPrintSpeed.SelectedIndex = 2;
            }
            else if (XmlAccess.Edit_List[0][28].Rest.Item1 == "180")
            {
                cmbPrintSpeed.SelectedIndex = 3;
            }
            else if (XmlAccess.Edit_List[0][28].Rest.Item1 == "230")
            {
                cmbPrintSpeed.SelectedIndex = 4;
            }
            else if (XmlAccess.Edit_List[0][28].Rest.Item1 == "260")
            {
                cmbPrintSpeed.SelectedIndex = 5;
            }
            else if (XmlAccess.Edit_List[0][28].Rest.Item1 == "300")
            {
                cmbPrintSpeed.SelectedIndex = 6;
            }
            else if (XmlAccess.Edit_List[0][28].Rest.Item1 == "350")
            {
                cmbPrintSpeed.SelectedIndex = 7;
            }
            else if (XmlAccess.Edit_List[0][28].Rest.Item1 == "400")
            {
                cmbPrintSpeed.SelectedIndex = 8;
            }
            //Language selection
            cmbLanguageSelection.Items.Clear();
            // The language combo is filled and enabled only when entries 54 and 55 of row 0 are
            // both non-null. Five base entries come from CmbItem slots 58 to 62.
            if (XmlAccess.Edit_List[0][54].Rest.Item1 != null && XmlAccess.Edit_List[0][55].Rest.Item1 != null)
            {
                for (int loop2_3 = 58; loop2_3 < 63; loop2_3++)
                {
                    cmbLanguageSelection.Items.Add(Program.ui.CmbItem[loop2_3]);
                }
                if (XmlAccess.Edit_List[0][54].Rest.Item1 == "6")
                {
                    // A sixth entry, slot 63, is added only when entry 54 is "6". Index 5 below
                    // can therefore only be selected in that case.
                    cmbLanguageSelection.Items.Add(Program.ui.CmbItem[63]);
                }
                // Each language index needs three stored values to match together: the code in
                // entry 55, the exact code page list string in entry 18, and the code page in
                // entry 19. If no combination matches, no selection is made and the combo stays at
                // -1.
                if (XmlAccess.Edit_List[0][55].Rest.Item1 == "0" && XmlAccess.Edit_List[0][18].Rest.Item1 == "437,850,852,857,858,860,863,864,865,866,869,932,998,1252,28592,28597" && XmlAccess.Edit_List[0][19].Rest.Item1 == "998")
                {
                    cmbLanguageSelection.SelectedIndex = 0;
                }
                else if (XmlAccess.Edit_List[0][55].Rest.Item1 == "1" && XmlAccess.Edit_List[0][18].Rest.Item1 == "437,850,858,860,863,865,932,949,998" && XmlAccess.Edit_List[0][19].Rest.Item1 == "949")
                {
                    cmbLanguageSelection.SelectedIndex = 1;
                }
                else if (XmlAccess.Edit_List[0][55].Rest.Item1 == "2" && XmlAccess.Edit_List[0][18].Rest.Item1 == "437,850,858,860,863,865,874,932,998" && XmlAccess.Edit_List[0][19].Rest.Item1 == "874")
                {
                    cmbLanguageSelection.SelectedIndex = 2;
                }
                else if (XmlAccess.Edit_List[0][55].Rest.Item1 == "3" && XmlAccess.Edit_List[0][18].Rest.Item1 == "437,850,858,860,863,865,932,950,998" && XmlAccess.Edit_List[0][19].Rest.Item1 == "950")
                {
                    cmbLanguageSelection.SelectedIndex = 3;
                }
                else if (XmlAccess.Edit_List[0][55].Rest.Item1 == "4" && XmlAccess.Edit_List[0][18].Rest.Item1 == "437,850,858,860,863,865,932,936,998" && XmlAccess.Edit_List[0][19].Rest.Item1 == "936")
                {
                    cmbLanguageSelection.SelectedIndex = 4;
                }
                else if (XmlAccess.Edit_List[0][55].Rest.Item1 == "5" && XmlAccess.Edit_List[0][18].Rest.Item1 == "437,850,852,857,858,860,863,864,865,866,869,932,998,1252,28592,28597" && XmlAccess.Edit_List[0][19].Rest.Item1 == "932")
                {
                    cmbLanguageSelection.SelectedIndex = 5;
                }
                // The label and combo are enabled together whenever the language entries exist,
                // even if no selection matched.
                lblLanguageSelection.Enabled = true;
                cmbLanguageSelection.Enabled = true;
            }
            else
            {
                // Without entries 54 and 55 the combo stays empty and disabled.
                lblLanguageSelection.Enabled = false;
                cmbLanguageSelection.Enabled = false;
            }

            //Korean font
            cmbKoreanFont.Items.Clear();
            // This depends on the language selection made just above, so the two blocks must keep
            // this order. Only index 1 enables the Korean font choice, and every other index
            // disables it with an empty list.
            if (cmbLanguageSelection.SelectedIndex == 1)
            {
                if (XmlAccess.Edit_List[0][57].Rest.Item1 != null)
                {
                    cmbKoreanFont.Items.Add(Program.ui.CmbItem[64]);
                    cmbKoreanFont.Items.Add(Program.ui.CmbItem[65]);

                    // The stored font name selects 0 for "Mincho" and 1 for "Gothic". Anything
                    // else falls back to 0.
                    if (XmlAccess.Edit_List[0][57].Rest.Item1 == "Mincho")
                    {
                        cmbKoreanFont.SelectedIndex = 0;
                    }
                    else if (XmlAccess.Edit_List[0][57].Rest.Item1 == "Gothic")
                    {
                        cmbKoreanFont.SelectedIndex = 1;
                    }
                    else
                    {
                        cmbKoreanFont.SelectedIndex = 0;
                    }
                    lblKoreanFont.Enabled = true;
                    cmbKoreanFont.Enabled = true;
                }
                else
                {
                    lblKoreanFont.Enabled = false;
                    cmbKoreanFont.Enabled = false;
                }
            }
            else
            {
                lblKoreanFont.Enabled = false;
                cmbKoreanFont.Enabled = false;
            }

            //Smoothing
            cmbSmoothing_set();

            //PNE paper detection
            cmbPNEDetect.Items.Clear();
            // PNE detection is offered for every model string in row 0 entry 3 except "FP2000L".
            // Entry 29 "E" selects 0, "D" selects 1, and any other value selects 0.
            if (XmlAccess.Edit_List[0][3].Rest.Item1 != "FP2000L")
            {
                cmbPNEDetect.Items.Add(Program.ui.CmbItem[69]);
                cmbPNEDetect.Items.Add(Program.ui.CmbItem[70]);
                if (XmlAccess.Edit_List[0][29].Rest.Item1 == "E")
                {
                    cmbPNEDetect.SelectedIndex = 0;
                }
                else if (XmlAccess.Edit_List[0][29].Rest.Item1 == "D")
                {
                    cmbPNEDetect.SelectedIndex = 1;
                }
                else
                {
                    cmbPNEDetect.SelectedIndex = 0;
                }
            }
            else
            {
                // For "FP2000L" the combo is left empty and disabled together with its label.
                lblPNEDetect.Enabled = false;
                cmbPNEDetect.Enabled = false;
            }
            //Extension font
            cmbExtensionFont_set();

            //Cutter Mode
            cmbCutterMode.Items.Clear();
            // Cutter mode is offered only when the model is "FP2200" and entry 58 is "T". Entry 59
            // maps "C", "F" and "P" to indexes 0 to 2, with 0 for anything else.
            if (XmlAccess.Edit_List[0][3].Rest.Item1 == "FP2200")
            {
                if (XmlAccess.Edit_List[0][58].Rest.Item1 == "T")
                {
                    for (int loop2_4 = 73; loop2_4 < 76; loop2_4++)
                    {
                        cmbCutterMode.Items.Add(Program.ui.CmbItem[loop2_4]);
                    }
                    if (XmlAccess.Edit_List[0][59].Rest.Item1 == "C")
                    {
                        cmbCutterMode.SelectedIndex = 0;
                    }
                    else if (XmlAccess.Edit_List[0][59].Rest.Item1 == "F")
                    {
                        cmbCutterMode.SelectedIndex = 1;
                    }
                    else if (XmlAccess.Edit_List[0][59].Rest.Item1 == "P")
                    {
                        cmbCutterMode.SelectedIndex = 2;
                    }
                    else
                    {
                        cmbCutterMode.SelectedIndex = 0;
                    }
                    lblCutterMode.Enabled = true;
                    cmbCutterMode.Enabled = true;
                }
                else
                {
                    lblCutterMode.Enabled = false;
                    cmbCutterMode.Enabled = false;
                }
            }
            else
            {
                lblCutterMode.Enabled = false;
                cmbCutterMode.Enabled = false;
            }

            //Printing after cutting in cutter cover closed state
            cmbCutatCoverClose.Items.Clear();
            // Two entries come from CmbItem slots 76 and 77. Entry 40 "E" selects 0, "D" selects
            // 1, and any other value selects 0.
            cmbCutatCoverClose.Items.Add(Program.ui.CmbItem[76]);
            cmbCutatCoverClose.Items.Add(Program.ui.CmbItem[77]);
            if (XmlAccess.Edit_List[0][40].Rest.Item1 == "E")
            {
                cmbCutatCoverClose.SelectedIndex = 0;
            }
            else if (XmlAccess.Edit_List[0][40].Rest.Item1 == "D")
            {
                cmbCutatCoverClose.SelectedIndex = 1;
            }
            else
            {
                cmbCutatCoverClose.SelectedIndex = 0;
            }


            //Error Alert
            cmbErrorAlert.Items.Clear();
            // Three alert entries come from CmbItem slots 78 to 80. Entry 41 maps "N", "O" and "C"
            // onto indexes 0 to 2, with 0 for anything else.
            for (int loop2_5 = 78; loop2_5 < 81; loop2_5++)
            {
                cmbErrorAlert.Items.Add(Program.ui.CmbItem[loop2_5]);
            }
            if (XmlAccess.Edit_List[0][41].Rest.Item1 == "N")
            {
                cmbErrorAlert.SelectedIndex = 0;
            }
            else if (XmlAccess.Edit_List[0][41].Rest.Item1 == "O")
            {
                cmbErrorAlert.SelectedIndex = 1;
            }
            else if (XmlAccess.Edit_List[0][41].Rest.Item1 == "C")
            {
                cmbErrorAlert.SelectedIndex = 2;
            }
            else
            {
                cmbErrorAlert.SelectedIndex = 0;
            }

            //Buzzer Interval
            cmbBuzzerInterval.Items.Clear();
            // Five interval entries come from CmbItem slots 81 to 85. Entry 42 values "1" to "5"
            // map to indexes one lower, so "3" selects 2, and anything else selects 0.
            for (int loop2_6 = 81; loop2_6 < 86; loop2_6++)
            {
                cmbBuzzerInterval.Items.Add(Program.ui.CmbItem[loop2_6]);
            }

            if (XmlAccess.Edit_List[0][42].Rest.Item1 == "1")
            {
                cmbBuzzerInterval.SelectedIndex = 0;
            }
            else if (XmlAccess.Edit_List[0][42].Rest.Item1 == "2")
            {
                cmbBuzzerInterval.SelectedIndex = 1;
            }
            else if (XmlAccess.Edit_List[0][42].Rest.Item1 == "3")
            {
                cmbBuzzerInterval.SelectedIndex = 2;
            }
            else if (XmlAccess.Edit_List[0][42].Rest.Item1 == "4")
            {
                cmbBuzzerInterval.SelectedIndex = 3;
            }
            else if (XmlAccess.Edit_List[0][42].Rest.Item1 == "5")
            {
                cmbBuzzerInterval.SelectedIndex = 4;
            }
            else
            {
                cmbBuzzerInterval.SelectedIndex = 0;
            }

            //Buzzer Repetition
            cmbBuzzerRepetition.Items.Clear();
            // Six repetition entries come from CmbItem slots 86 to 91. Entry 43 values "0" to "5"
            // map to the same index number, and anything else selects 0.
            for (int loop2_7 = 86; loop2_7 < 92; loop2_7++)
            {
                cmbBuzzerRepetition.Items.Add(Program.ui.CmbItem[loop2_7]);
            }

            if (XmlAccess.Edit_List[0][43].Rest.Item1 == "0")
            {
                cmbBuzzerRepetition.SelectedIndex = 0;
            }
            else if (XmlAccess.Edit_List[0][43].Rest.Item1 == "1")
            {
                cmbBuzzerRepetition.SelectedIndex = 1;
            }
            else if (XmlAccess.Edit_List[0][43].Rest.Item1 == "2")
            {
                cmbBuzzerRepetition.SelectedIndex = 2;
            }
            else if (XmlAccess.Edit_List[0][43].Rest.Item1 == "3")
            {
                cmbBuzzerRepetition.SelectedIndex = 3;
            }
            else if (XmlAccess.Edit_List[0][43].Rest.Item1 == "4")
            {
                cmbBuzzerRepetition.SelectedIndex = 4;
            }
            else if (XmlAccess.Edit_List[0][43].Rest.Item1 == "5")
            {
                cmbBuzzerRepetition.SelectedIndex = 5;
            }
            else
            {
                cmbBuzzerRepetition.SelectedIndex = 0;
            }

            //Buzzer after cutting
            cmbBuzzerafterCut.Items.Clear();
            // Two entries come from CmbItem slots 92 and 93. Entry 44 "E" selects 0, "D" selects
            // 1, and any other value selects 0.
            cmbBuzzerafterCut.Items.Add(Program.ui.CmbItem[92]);
            cmbBuzzerafterCut.Items.Add(Program.ui.CmbItem[93]);
            if (XmlAccess.Edit_List[0][44].Rest.Item1 == "E")
            {
                cmbBuzzerafterCut.SelectedIndex = 0;
            }
            else if (XmlAccess.Edit_List[0][44].Rest.Item1 == "D")
            {
                cmbBuzzerafterCut.SelectedIndex = 1;
            }
            else
            {
                cmbBuzzerafterCut.SelectedIndex = 0;
            }

            //Paper Out Sensor
            cmbPaperOutSensor.Items.Clear();
            // The paper out sensor is offered only for model "FP2000L" and only when entry 60 is
            // non-null. It uses the same "E"/"D" mapping as the other on/off settings. This is the
            // reverse of the PNE detection condition above.
            if (XmlAccess.Edit_List[0][3].Rest.Item1 == "FP2000L")
            {
                if (XmlAccess.Edit_List[0][60].Rest.Item1 != null)
                {
                    cmbPaperOutSensor.Items.Add(Program.ui.CmbItem[94]);
                    cmbPaperOutSensor.Items.Add(Program.ui.CmbItem[95]);
                    if (XmlAccess.Edit_List[0][60].Rest.Item1 == "E")
                    {
                        cmbPaperOutSensor.SelectedIndex = 0;
                    }
                    else if (XmlAccess.Edit_List[0][60].Rest.Item1 == "D")
                    {
                        cmbPaperOutSensor.SelectedIndex = 1;
                    }
                    else
                    {
                        cmbPaperOutSensor.SelectedIndex = 0;
                    }
                    lblPaperOutSensor.Enabled = true;
                    cmbPaperOutSensor.Enabled = true;
                }
                else
                {
                    lblPaperOutSensor.Enabled = false;
                    cmbPaperOutSensor.Enabled = false;
                }
            }
            else
            {
                lblPaperOutSensor.Enabled = false;
                cmbPaperOutSensor.Enabled = false;
            }

            //Paper Out Buzzer
            cmbPaperOutBuzzer.Items.Clear();
            // The paper out buzzer is also limited to "FP2000L" with a non-null entry 61. It uses
            // the same "N"/"O"/"C" to 0–2 mapping as the error alert.
            if (XmlAccess.Edit_List[0][3].Rest.Item1 == "FP2000L")
            {
                if (XmlAccess.Edit_List[0][61].Rest.Item1 != null)
                {
                    for (int loop2_8 = 96; loop2_8 < 99; loop2_8++)
                    {
                        cmbPaperOutBuzzer.Items.Add(Program.ui.CmbItem[loop2_8]);
                    }
                    if (XmlAccess.Edit_List[0][61].Rest.Item1 == "N")
                    {
                        cmbPaperOutBuzzer.SelectedIndex = 0;
                    }
                    else if (XmlAccess.Edit_List[0][61].Rest.Item1 == "O")
                    {
                        cmbPaperOutBuzzer.SelectedIndex = 1;
                    }
                    else if (XmlAccess.Edit_List[0][61].Rest.Item1 == "C")
                    {
                        cmbPaperOutBuzzer.SelectedIndex = 2;
                    }
                    else
                    {
                        cmbPaperOutBuzzer.SelectedIndex = 0;
                    }
                    lblPaperOutBuzzer.Enabled = true;
                    cmbPaperOutBuzzer.Enabled = true;
                }
                else
                {
                    lblPaperOutBuzzer.Enabled = false;
                    cmbPaperOutBuzzer.Enabled = false;
                }
            }
            else
            {
                lblPaperOutBuzzer.Enabled = false;
                cmbPaperOutBuzzer.Enabled = false;
            }

            //Library Log Level
            cmbPLogLevel.Items.Clear();
            // Three log level entries come from CmbItem slots 99 to 101. Entry 22 values "0" to
            // "2" map to the same index, and anything else selects 0.
            for (int loop2_9 = 99; loop2_9 < 102; loop2_9++)
            {
                cmbPLogLevel.Items.Add(Program.ui.CmbItem[loop2_9]);
            }
            if (XmlAccess.Edit_List[0][22].Rest.Item1 == "0")
            {
                cmbPLogLevel.SelectedIndex = 0;
            }
            else if (XmlAccess.Edit_List[0][22].Rest.Item1 == "1")
            {
                cmbPLogLevel.SelectedIndex = 1;
            }
            else if (XmlAccess.Edit_List[0][22].Rest.Item1 == "2")
            {
                cmbPLogLevel.SelectedIndex = 2;
            }
            else
            {
                cmbPLogLevel.SelectedIndex = 0;
            }
            // At any level above 0, the log folder and file name are copied from entries 20 and
            // 21, and both boxes stay enabled.
            if (cmbPLogLevel.SelectedIndex != 0)
            {
                //Log Folder
                txtPLogFolder.Text = XmlAccess.Edit_List[0][20].Rest.Item1;
                //Log File Name
                txtPLogFileName.Text = XmlAccess.Edit_List[0][21].Rest.Item1;
            }
            else
            {
                // At level 0 the boxes are disabled and keep whatever text they already had.
                txtPLogFolder.Enabled = false;
                txtPLogFileName.Enabled = false;
            }

            // The whole printer group follows the checkbox, so with an unticked box every printer
            // control inside it is unusable, whatever the enable states set above.
            if (chkPosPrinter.Checked)
            {
                grpPosPrinter.Enabled = true;
            }
            else
            {
                grpPosPrinter.Enabled = false;
            }

            // When the printer row has no Item6, the block at the top skipped baud rate, format
            // and IP. This block rebuilds port, baud rate and format from row 1 instead.
            if (XmlAccess.Edit_List[0][1].Item6 == "")
            {
                //No data device - PosPrinter
                //Printer Port
                i = 0;
                cmbPortName.Items.Clear();
                while (Data.Com_List[i] != null)
                {
                    cmbPortName.Items.Add(Data.Com_List[i]);
                    // Same scan as at the top, but it matches the port stored in row 1 entry 2.
                    // The port list is cleared and refilled, so the earlier selection from row 0
                    // is discarded.
                    if (XmlAccess.Edit_List[1][2].Rest.Item1 == Data.Com_List[i])
                    {
                        cmbPortName.SelectedIndex = i; // Current value
                    }
                    i++;
                }
                //Baud rate
                string[] loop2_10_PrinterOption = XmlAccess.Edit_List[1][5].Rest.Item1.Split(',');
                // Row 1 entry 5 uses the same comma layout as the printer option string. Part 0 is
                // again the baud rate.
                string loop2_10_BaudRate = loop2_10_PrinterOption[0];
                // The combo must be filled here because the guarded printer block never ran on
                // this path. The rate mapping and the fallback to index 0 match the earlier block.
                cmbBaudRate.Items.Clear();
                for (int loop2_11 = 7; loop2_11 < 14; loop2_11++)
                {
                    cmbBaudRate.Items.Add(Program.ui.CmbItem[loop2_11]);
                }

                if (loop2_10_BaudRate == "115200")
                {
                    cmbBaudRate.SelectedIndex = 0;
                }
                else if (loop2_10_BaudRate == "57600")
                {
                    cmbBaudRate.SelectedIndex = 1;
                }
                else if (loop2_10_BaudRate == "38400")
                {
                    cmbBaudRate.SelectedIndex = 2;
                }
                else if (loop2_10_BaudRate == "19200")
                {
                    cmbBaudRate.SelectedIndex = 3;
                }
                else if (loop2_10_BaudRate == "9600")
                {
                    cmbBaudRate.SelectedIndex = 4;
                }
                else if (loop2_10_BaudRate == "4800")
                {
                    cmbBaudRate.SelectedIndex = 5;
                }
                else if (loop2_10_BaudRate == "2400")
                {
                    cmbBaudRate.SelectedIndex = 6;
                }
                else
                {
                    cmbBaudRate.SelectedIndex = 0;
                }

                //Format
                string loop2_10_data = loop2_10_PrinterOption[2] + loop2_10_PrinterOption[1] + loop2_10_PrinterOption[3];
                cmbFormat.Items.Clear();

                for (int loop2_12 = 14; loop2_12 < 19; loop2_12++)
                {
                    cmbFormat.Items.Add(Program.ui.CmbItem[loop2_12]);
                }

                // Same format key and mapping as before. For example "19200,E,8,1" gives "8E1" and
                // selects index 1.
                if (loop2_10_data == "8N1")
                {
                    cmbFormat.SelectedIndex = 0;
                }
                else if (loop2_10_data == "8E1")
                {
                    cmbFormat.SelectedIndex = 1;
                }
                else if (loop2_10_data == "8O1")
                {
                    cmbFormat.SelectedIndex = 2;
                }
                else if (loop2_10_data == "7E1")
                {
                    cmbFormat.SelectedIndex = 3;
                }
                else if (loop2_10_data == "7O1")
                {
                    cmbFormat.SelectedIndex = 4;
                }
                else
                {
                    cmbFormat.SelectedIndex = 0;
                }
            }
            //set 0 indexing
            if (cmbPortName.Items.Count != 0 && cmbPortName.SelectedIndex == -1)
            {
                // If no stored port matched on either path, the first listed port is chosen so the
                // combo is never left blank while ports exist.
                cmbPortName.SelectedIndex = 0;
            }
            if (XmlAccess.Edit_List[0][1].Item6 == "")
            {
                // On the same fallback path the IP comes from row 1. It uses the same four-part
                // rule, and any other part count gives "0" in every box.
                string[] ip = XmlAccess.Edit_List[1][0].Item5.Split('.');
                if (4 == ip.Length)
                {
                    txtIPaddress1.Text = ip[0];
                    txtIPaddress2.Text = ip[1];
                    txtIPaddress3.Text = ip[2];
                    txtIPaddress4.Text = ip[3];
                }
                else
                {
                    txtIPaddress1.Text = "0";
                    txtIPaddress2.Text = "0";
                    txtIPaddress3.Text = "0";
                    txtIPaddress4.Text = "0";
                }
            }
            //Conection mode
            i = 0;
            // The connection mode is always read from row 1 entry 4, whichever row supplied the
            // port and IP. "USB" gives 0, "SERIAL" gives 1, "LAN" gives 2, and any other value is
            // treated as USB.
            if (XmlAccess.Edit_List[1][4].Rest.Item1 == "USB")
            { // USB
                i = 0;
            }
            else if (XmlAccess.Edit_List[1][4].Rest.Item1 == "SERIAL")
            {// COM
                i = 1;
            }
            else if (XmlAccess.Edit_List[1][4].Rest.Item1 == "LAN")
            {// LAN
                i = 2;
            }
            else
            {// USB
                i = 0;
            }
            // In every case the controls of the modes that are not chosen are disabled. The chosen
            // mode's controls are enabled only when Data.acc is 2.
            switch (i)
            {
                case 0://USB
                    lblCOM.Enabled = false;
                    lblPort.Enabled = false;
                    cmbPortName.Enabled = false;
                    lblBaudRate.Enabled = false;
                    cmbBaudRate.Enabled = false;
                    lblFormat.Enabled = false;
                    cmbFormat.Enabled = false;
                    //LAN
                    lblLAN.Enabled = false;
                    lblIPaddress.Enabled = false;
                    txtIPaddress1.Enabled = false;
                    lblIP1.Enabled = false;
                    txtIPaddress2.Enabled = false;
                    lblIP2.Enabled = false;
                    txtIPaddress3.Enabled = false;
                    lblIP3.Enabled = false;
                    txtIPaddress4.Enabled = false;
                    btnSearch.Enabled = false;
                    break;

                case 1://COM
                    // With Data.acc at any value other than 2, even a serial connection leaves its
                    // port, baud rate and format controls disabled.
                    if (Data.acc == 2)
                    {
                        lblCOM.Enabled = true;
                        lblPort.Enabled = true;
                        cmbPortName.Enabled = true;
                        lblBaudRate.Enabled = true;
                        cmbBaudRate.Enabled = true;
                        lblFormat.Enabled = true;
                        cmbFormat.Enabled = true;
                    }
                    else
                    {
                        lblCOM.Enabled = false;
                        lblPort.Enabled = false;
                        cmbPortName.Enabled = false;
                        lblBaudRate.Enabled = false;
                        cmbBaudRate.Enabled = false;
                        lblFormat.Enabled = false;
                        cmbFormat.Enabled = false;
                    }
                    //LAN
                    lblLAN.Enabled = false;
                    lblIPaddress.Enabled = false;
                    txtIPaddress1.Enabled = false;
                    lblIP1.Enabled = false;
                    txtIPaddress2.Enabled = false;
                    lblIP2.Enabled = false;
                    txtIPaddress3.Enabled = false;
                    lblIP3.Enabled = false;
                    txtIPaddress4.Enabled = false;
                    btnSearch.Enabled = false;
                    break;

                // The default branch covers i equal to 2, the only value left after the mapping
                // above.
                default://LAN
                    lblCOM.Enabled = false;
                    lblPort.Enabled = false;
                    cmbPortName.Enabled = false;
                    lblBaudRate.Enabled = false;
                    cmbBaudRate.Enabled = false;
                    lblFormat.Enabled = false;
                    cmbFormat.Enabled = false;

                    // With Data.acc equal to 2 the IP boxes and the search button become usable.
                    // Otherwise a LAN connection is shown read-only, like the other modes.
                    if (Data.acc == 2)
                    {
                        lblLAN.Enabled = true;
                        lblIPaddress.Enabled = true;
                        txtIPaddress1.Enabled = true;
                        lblIP1.Enabled = true;
                        txtIPaddress2.Enabled = true;
                        lblIP2.Enabled = true;
                        txtIPaddress3.Enabled = true;
                        lblIP3.Enabled = true;
                        txtIPaddress4.Enabled = true;
                        btnSearch.Enabled = true;
                    }
                    else
                    {
                        lblLAN.Enabled = false;
                        lblIPaddress.Enabled = false;
                        txtIPaddress1.Enabled = false;
                        lblIP1.Enabled = false;
                        txtIPaddress2.Enabled = false;
                        lblIP2.Enabled = false;
                        txtIPaddress3.Enabled = false;
                        lblIP3.Enabled = false;
                        txtIPaddress4.Enabled = false;
                        btnSearch.Enabled = false;
                    }
                    break;
            }
            // CashDrawer start
            if (Data.acc == 1)
            {
                // Same precondition as the printer checkbox: a selected lstPrinter row is needed.
                // Its subitem 4 being non-empty ticks the cash drawer box.
                if (lstPrinter.Items[lstPrinter.SelectedItems[0].Index].SubItems[4].Text != "")
                {
                    chkCashDrawer.Checked = true;
                }
                else
                {
                    chkCashDrawer.Checked = false;
                }
            }
            else
            {
                chkCashDrawer.Checked = false;
            }
            // Records the state the drawer checkbox had when the form loaded.
            cashdrawer_checked = chkCashDrawer.Checked;
            //Device description
            if (XmlAccess.Edit_List[1][1].Item6 != "")
            {
                // The drawer's Item6 in row 1 fills the logical name box only when it is
                // non-empty, and the box is then disabled either way.
                txtCLogicalName.Text = XmlAccess.Edit_List[1][1].Item6;
            }
            txtCLogicalName.Enabled = false;

            //Drawer No
            cmbDrawerNo.Items.Clear();
            cmbDrawerNo.Items.Add(Program.ui.CmbItem[102]);
            cmbDrawerNo.Items.Add(Program.ui.CmbItem[103]);
            // Index 0 needs entry 11 "1", entry 22 "T", and the drawer's model in entry 17 equal
            // to the printer model in row 0 entry 3. Index 1 needs "2", "F" and the same model
            // match. For example "2" with "T" matches neither and falls back to 0, as does any
            // model mismatch.
            if (XmlAccess.Edit_List[1][11].Rest.Item1 == "1" && XmlAccess.Edit_List[1][22].Rest.Item1 == "T" && XmlAccess.Edit_List[1][17].Rest.Item1 == XmlAccess.Edit_List[0][3].Rest.Item1)
            {
                cmbDrawerNo.SelectedIndex = 0;
            }
            else if (XmlAccess.Edit_List[1][11].Rest.Item1 == "2" && XmlAccess.Edit_List[1][22].Rest.Item1 == "F" && XmlAccess.Edit_List[1][17].Rest.Item1 == XmlAccess.Edit_List[0][3].Rest.Item1)
            {
                cmbDrawerNo.SelectedIndex = 1;
            }
            else
            {
                cmbDrawerNo.SelectedIndex = 0;
            }

            //Drawer Status read
            cmbDrawerStatus.Items.Clear();
            cmbDrawerStatus.Items.Add(Program.ui.CmbItem[104]);
            cmbDrawerStatus.Items.Add(Program.ui.CmbItem[105]);
            // Two status read entries come from CmbItem slots 104 and 105. Entry 23 "0" selects 0,
            // "1" selects 1, and anything else selects 0.
            if (XmlAccess.Edit_List[1][23].Rest.Item1 == "0")
            {
                cmbDrawerStatus.SelectedIndex = 0;
            }
            else if (XmlAccess.Edit_List[1][23].Rest.Item1 == "1")
            {
                cmbDrawerStatus.SelectedIndex = 1;
            }
            else
            {
                cmbDrawerStatus.SelectedIndex = 0;
            }

            //Library Log Level
            cmbCLogLevel.Items.Clear();
            for (int loop3 = 106; loop3 < 109; loop3++)
            {
                cmbCLogLevel.Items.Add(Program.ui.CmbItem[loop3]);
            }
            // The drawer log level uses row 1 entry 14 with the same "0" to "2" mapping as the
            // printer. Its entries come from CmbItem slots 106 to 108.
            if (XmlAccess.Edit_List[1][14].Rest.Item1 == "0")
            {
                cmbCLogLevel.SelectedIndex = 0;
            }
            else if (XmlAccess.Edit_List[1][14].Rest.Item1 == "1")
            {
                cmbCLogLevel.SelectedIndex = 1;
            }
            else if (XmlAccess.Edit_List[1][14].Rest.Item1 == "2")
            {
                cmbCLogLevel.SelectedIndex = 2;
            }
            else
            {
                cmbCLogLevel.SelectedIndex = 0;
            }
            // As with the printer, only a level above 0 copies the drawer log folder and file
            // name, from entries 12 and 13.
            if (cmbCLogLevel.SelectedIndex != 0)
            {
                //Log Folder
                txtCLogFolder.Text = XmlAccess.Edit_List[1][12].Rest.Item1;
                //Log File Name
                txtCLogFileName.Text = XmlAccess.Edit_List[1][13].Rest.Item1;
            }
            else
            {
                txtCLogFolder.Enabled = false;
                txtCLogFileName.Enabled = false;
            }

            // The drawer group follows its checkbox, just as the printer group does.
            if (chkCashDrawer.Checked)
            {
                grpCashDrawer.Enabled = true;
            }
            else
            {
                grpCashDrawer.Enabled = false;
            }

            // && binds tighter than ||, so Register is enabled when both boxes are ticked, or when
            // lstPrinter has rows and Data.acc is 1. This method only ever enables the button and
            // never disables it.
            if (chkPosPrinter.Checked && chkCashDrawer.Checked || lstPrinter.Items.Count != 0 && Data.acc == 1)
            {
                btnRegister.Enabled = true;
            }
            // Both counters are reset to 0 as the last step of loading, after all the checkbox
            // states above have been set.
            pos_check = 0;
            cas_check = 0;
        }

        /// <summary>
        /// Opens the LAN search dialog centred on this form and waits until it closes.
        /// </summary>
        private void btnSesrch_Click(object sender, EventArgs e)
        {
            frmLan frm = new frmLan();
            // The dialog is handed this form's own IP TextBox objects rather than their text.
            // Values it writes into them show up in these boxes once it closes.
            frm.txtIPaddress1 = this.txtIPaddress1;
            frm.txtIPaddress2 = this.txtIPaddress2;
            frm.txtIPaddress3 = this.txtIPaddress3;
            frm.txtIPaddress4 = this.txtIPaddress4;
            frm.StartPosition = FormStartPosition.CenterParent;
            frm.ShowDialog();
        }

        /// <summary>
        /// Closes the dialog without saving anything in this method.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (Data.acc == 2)
            {
                // Only when Data.acc is 2, frmAdd.rtn_result is set to 0 before closing.
                frmAdd.rtn_result = 0;
            }
            // exit_flg is set to 0 before Close so it already holds that value when closing
            // begins.
            exit_flg = 0;
            Close();
        }
        #endregion
    }
}
