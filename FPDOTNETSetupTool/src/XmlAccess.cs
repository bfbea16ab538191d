/*
 * Turns an XML configuration file into nested lists of ten-string rows, merges those rows into
 * template lists held in Data.Init_List, and writes row lists back out as indented XML. XmlLoad
 * flattens each tag into one row: a "_" for each level of depth, then the tag name, then attribute
 * name/value pairs. It groups rows per container tag and ends each group with an all-null row.
 * XmlLoadInit and InitCheckNo pick a template index from a device's ServiceObject, PrinterName and
 * PrinterIF values and pass the device group and that template to InitCheck, which copies matching
 * rows across. XmlInitLoad runs that merge on a file in Data.exe_dir and prefixes Data.ins_dir to
 * fixed template rows, while XmlSave drops empty service object blocks and their registry values
 * before writing Reg_List; Data.Work_List serves as scratch between these calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using System.Drawing.Printing;

using System.Xml;

using System.Xml.Serialization;
using System.IO;

using System.Security.Permissions;
using System.Security.AccessControl;
using Microsoft.Win32;

using Microsoft.PointOfService;

namespace FPDOTNETSetupTool
{
    /// <summary>
    /// All members are static and share lists of ten-string tuples. The scans in XmlLoadInit,
    /// InitCheckNo, InitCheck and XmlSave stop at the first row whose Item1 is null, and at the
    /// first group whose first row has a null Item1.
    /// </summary>
    public class XmlAccess
    {
        /// <summary>
        /// コンフィグ XML のフルパス
        /// </summary>
        public const string ConfigurationFileName = @"C:\ProgramData\Microsoft\Point Of Service\Configuration\Configuration.xml";
        public const string CopyConfiguration = @"Configuration.xml";
        /// <summary>
        /// Name only, with no directory; XmlInitLoad joins whatever name it is given to
        /// Data.exe_dir with a backslash.
        /// </summary>
        public const string IutputInitXmlFileName = @"FPDOTNETSetupTool.xml";

        /// <summary>
        /// xmlファイルの読み込み関数
        /// </summary>
        /// <param name="filename">(i  ) ファイル名                           </param>
        /// <param name="Lst">      (  o) 構成データ                         </param>
        /// <returns></returns>
        public static bool XmlLoad(string filename, List<List<(string, string, string, string, string, string, string, string, string, string)>> Lst) {
            // Name of the most recent start tag; the Whitespace case uses it to decide whether the
            // staged row opens a new group.
            string strLocalName = "";
            // Current depth, i.e. how many "_" slots precede the tag name; it rises only in the
            // Whitespace case for PointOfServiceConfig, ServiceObject and Device, and falls on
            // every end tag.
            int int_num;
            // Non-zero after an end tag or the XML declaration, so the whitespace that follows
            // those nodes does not store the staged row a second time.
            int int_val = 0;
            bool boolPurge = true;
            int i1;
            // Index in Lst of the group that rows are appended to; it moves on each time a group
            // is closed with its all-null row.
            int j1 = 0;
            // Ten slots per row: depth underscores, the tag name, then attribute pairs, so depth +
            // 1 + 2 × attributes must stay within 10 or the indexer throws
            // IndexOutOfRangeException, which the catch below does not handle.
            string[] str_item = new string[10];

            XmlTextReader reader = null;

            // The caller's list is emptied first, so its previous contents are gone even when the
            // file is missing.
            Lst.Clear();

            if (File.Exists(filename) == true)
            {
                try
                {
                    int_num = 0;
                    int_val = 0;
                    i1 = 0;
                    j1 = 0;

                    reader = new XmlTextReader(new StreamReader(filename));
                    // With XmlResolver set to null the reader does not resolve external resources
                    // such as a DTD.
                    reader.XmlResolver = null;

                    while (reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element:
                                // A start tag is only staged in str_item here and is stored when
                                // the next Whitespace node arrives. For example, <ServiceObject
                                // A="FPPosPrinter"> at depth 1 stages ("_", "ServiceObject", "A",
                                // "FPPosPrinter", null, …).
                                strLocalName = reader.Name;

                                i1 = 0;
                                Array.Clear(str_item, 0, str_item.Length);
                                // インデントの制御
                                for (int j = 0; j < int_num; j++)
                                {
                                    str_item[i1] = "_";
                                    i1++;
                                }

                                str_item[i1] = reader.Name;
                                i1++;

                                //２つ目以降はループ
                                while (reader.MoveToNextAttribute())
                                { // 属性がある限りループ
                                    str_item[i1] = reader.Name;
                                    i1++;
                                    str_item[i1] = reader.Value;
                                    i1++;
                                }
                                break;

                            case XmlNodeType.EndElement:
                                // Depth drops before the row is built, so the end tag gets the
                                // same number of underscores as its start tag; end rows carry only
                                // the name, never attributes.
                                int_num--;
                                i1 = 0;
                                for (int j1x = 0; j1x < 10; j1x++)
                                {
                                    str_item[j1x] = null;
                                }

                                // インデントの制御
                                for (int j2 = 0; j2 < int_num; j2++)
                                {
                                    str_item[i1] = "_";
                                    i1++;
                                }

                                str_item[i1] = reader.Name;
                                i1++;

                                // nullデータ追加
                                if (reader.Name != "Device") {
                                    Lst.Add(new List<(string, string, string, string, string, string, string, string, string, string)> { (str_item[0], str_item[1], str_item[2], str_item[3], str_item[4], str_item[5], str_item[6], str_item[7], str_item[8], str_item[9]), (null, null, null, null, null, null, null, null, null, null) });
                                } else {
                                    Lst[j1].Add((str_item[0], str_item[1], str_item[2], str_item[3], str_item[4], str_item[5], str_item[6], str_item[7], str_item[8], str_item[9]));
                                    Lst[j1].Add((null, null, null, null, null, null, null, null, null, null));
                                }
                                // Set so that the whitespace after this end tag is ignored; j1
                                // moves past the group just closed.
                                int_val++;
                                j1++;
                                break;

                            case XmlNodeType.Whitespace:
                                // Only whitespace that directly follows a start tag stores the
                                // staged row.
                                if (int_val == 0) // nullの登録
                                {
                                    // Container tags open a new group; a depth-0 or depth-1
                                    // container with no attributes leaves str_item[2] null and is
                                    // not stored.
                                    if (strLocalName == "PointOfServiceConfig" || strLocalName == "ServiceObject" || strLocalName == "Device") // A list in which an element and an element copy are in order
                                    {
                                        // 自分自分の情報を格納する
                                        if (str_item[2] != null) {
                                            Lst.Add(new List<(string, string, string, string, string, string, string, string, string, string)> { (str_item[0], str_item[1], str_item[2], str_item[3], str_item[4], str_item[5], str_item[6], str_item[7], str_item[8], str_item[9]) });
                                        }
                                        for (int j3x = 0; j3x < 10; j3x++)
                                        {
                                            str_item[j3x] = null;
                                        }
                                        // PointOfServiceConfig and ServiceObject groups are closed
                                        // at once with a terminator, so they hold a single row; a
                                        // Device group stays open so that later child rows and its
                                        // end tag join it.
                                        int_num++;
                                        if (strLocalName != "Device")
                                        {
                                            Lst[j1].Add((null, null, null, null, null, null, null, null, null, null));
                                            j1++;
                                        }
                                    }
                                    else // A type not in an element or element order.
                                    {
                                        // Any other staged element goes into the open group
                                        // Lst[j1]; these tags never raise int_num, so only the
                                        // three container names add a level of depth.
                                        Lst[j1].Add((str_item[0], str_item[1], str_item[2], str_item[3], str_item[4], str_item[5], str_item[6], str_item[7], str_item[8], str_item[9]));
                                    }
                                }
                                int_val = 0;
                                break;

                            // The declaration becomes its own group at depth 0; XmlTextReader
                            // exposes its version and encoding as attributes, so they are stored
                            // as name/value pairs.
                            case XmlNodeType.XmlDeclaration:
                                for (int j4 = 0; j4 < 10; j4++)
                                {
                                    str_item[j4] = null;
                                }
                                i1 = 0;
                                // インデントの制御
                                for (int j5 = 0; j5 < int_num; j5++)
                                {
                                    str_item[i1] = "_";
                                    i1++;
                                }

                                str_item[i1] = reader.Name;
                                i1++;

                                //２つ目以降はループ
                                while (reader.MoveToNextAttribute())
                                { // 属性がある限りループ
                                    str_item[i1] = reader.Name;
                                    i1++;
                                    str_item[i1] = reader.Value;
                                    i1++;
                                }
                                Lst.Add(new List<(string, string, string, string, string, string, string, string, string, string)> { (str_item[0], str_item[1], str_item[2], str_item[3], str_item[4], str_item[5], str_item[6], str_item[7], str_item[8], str_item[9]), (null, null, null, null, null, null, null, null, null, null)});
                                j1++;
                                // Keeps the whitespace after the declaration from storing the same
                                // row again.
                                int_val = 1;
                                break;

                            case XmlNodeType.SignificantWhitespace:
                                break;

                            case XmlNodeType.EndEntity:
                                break;
                        }
                    }
                    reader.Close();
                }
                catch (TypeInitializationException ex)
                {
                    // Only TypeInitializationException is caught here; its message is kept in a
                    // local only, false is returned, and the list is cleared, so the caller gets
                    // just the Init_List[30] copy. Other exceptions leave this method.
                    string str_cmd = ex.Message;
                    reader.Close();
                    boolPurge = false;
                    Lst.Clear();
                }

                // Whether reading finished or hit the catch, a copy of Data.Init_List[30] becomes
                // the last group; the missing-file branch below appends the same copy.
                Lst.Add(new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[30]));
            }
            else
            {
                Lst.Add(new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[30]));
            }
            // True unless the TypeInitializationException path ran; a missing file still returns
            // true.
            return boolPurge;
        }

        /// <summary>
        /// 設定ファイルの内容を初期値データへ反映する
        /// </summary>
        /// <param name="filename">(i  ) ファイル名  </param>
        public static void XmlLoadInit(string filename)
        {
            int x;
            int y;
            // Template offset set by the most recent ServiceObject group: 0 for FPPosPrinter and
            // 14 for FPCashDrawer. It carries over to the Device groups that follow.
            int cnt5x = 0;

            // When the file is absent, Data.Work_List is scanned as the caller left it.
            if (File.Exists(filename) == true)
            {
                XmlLoad(filename, Data.Work_List);
            }


            // y is reset to 0 for each group, so every group is classified by its first row; a
            // ServiceObject row at depth 1 has its first attribute value in Item4.
            for (x=0, y = 0; Data.Work_List[x][y].Item1!=null; x++, y = 0)
            {
                if (Data.Work_List[x][y].Item2 == "ServiceObject" && Data.Work_List[x][y].Item4 == "FPPosPrinter")
                {
                    cnt5x = 0;
                }
                else if (Data.Work_List[x][y].Item2 == "ServiceObject" && Data.Work_List[x][y].Item4 == "FPCashDrawer")
                {
                    cnt5x = 14;
                }
                else if (Data.Work_List[x][y].Item3 == "Device")
                {
                    // cnt3x picks the model block (2, 5, 8 or 11) and cnt4x the interface inside
                    // it (0, 1 or 2), giving index cnt3x + cnt4x + cnt5x. For example, a device
                    // under FPCashDrawer with PrinterName FP2100 and PrinterIF LAN gives 5 + 2 +
                    // 14 = 21.
                    int cnt3x = 0;
                    int cnt4x = 0;
                    y = 1;
                    // Counts recognised values rather than distinct properties, so two recognised
                    // PrinterName rows would also reach 2.
                    int int_val = 0;
                    for (; Data.Work_List[x][y].Item1 != null;y++)
                    {
                        // Property rows sit at depth 3, so Item4 is the tag name, Item6 the first
                        // attribute value and Item8 the second attribute value.
                        if (Data.Work_List[x][y].Item4 == "Property" && Data.Work_List[x][y].Item6 == "PrinterName")
                        {
                            if (Data.Work_List[x][y].Item8 == "FP2000")
                            {
                                cnt3x = 2;
                                int_val++;
                            }
                            else if (Data.Work_List[x][y].Item8 == "FP2100")
                            {
                                cnt3x = 5;
                                int_val++;
                            }
                            else if (Data.Work_List[x][y].Item8 == "FP2200")
                            {
                                cnt3x = 8;
                                int_val++;
                            }
                            else if (Data.Work_List[x][y].Item8 == "FP2000L")
                            {
                                cnt3x = 11;
                                int_val++;
                            }
                        }
                        else if (Data.Work_List[x][y].Item4 == "Property" && Data.Work_List[x][y].Item6 == "PrinterIF")
                        {
                            if (Data.Work_List[x][y].Item8 == "USB")
                            {
                                cnt4x = 0;
                                int_val++;
                            }
                            else if (Data.Work_List[x][y].Item8 == "SERIAL")
                            {
                                cnt4x = 1;
                                int_val++;
                            }
                            else if (Data.Work_List[x][y].Item8 == "LAN")
                            {
                                cnt4x = 2;
                                int_val++;
                            }
                        }
                        if (int_val >= 2)
                        {
                            // InitCheck writes straight into Data.Init_List, so that template
                            // takes the file's values; a device with fewer than two recognised
                            // values leaves every template unchanged.
                            InitCheck(Data.Work_List[x], Data.Init_List[cnt3x + cnt4x + cnt5x]);
                            y = 0;
                            break;
                        }
                    }
                }
            }
            // Work_List held only the parsed file and is emptied once the templates are updated.
            Data.Work_List.Clear();
        }


        /// <summary>
        /// デバイス毎に初期値データと照合し、初期値データで置き換える
        /// </summary>
        /// <param name="List_chk">  (i  ) チェックリスト  </param>
        /// <returns></returns>
        public static int InitCheckNo(List<List<(string, string, string, string, string, string, string, string, string, string)>> List_chk)
        {
            int ix, jx;
            // Never changed, so the method always returns -1.
            int int_cnt = -1;
            int cnt1x;
            int cnt2x;
            // Same offsets as cnt5x in XmlLoadInit: 0 after an FPPosPrinter ServiceObject group
            // and 14 after an FPCashDrawer one.
            int cnt4x;

            ix = 0;
            cnt1x = 0;
            cnt4x = 0;
            for (; List_chk[cnt1x][ix].Item1 != null; cnt1x++, ix = 0)
            {
                if (List_chk[cnt1x][ix].Item2 == "ServiceObject" && List_chk[cnt1x][ix].Item4 == "FPPosPrinter")
                {
                    cnt4x = 0;
                }
                else if (List_chk[cnt1x][ix].Item2 == "ServiceObject" && List_chk[cnt1x][ix].Item4 == "FPCashDrawer")
                {
                    cnt4x = 14;
                }
                else if (List_chk[cnt1x][ix].Item3 == "Device")
                {
                    int cnt3x = 0;
                    cnt2x = 0;
                    ix = 1;
                    jx = 0;
                    for (; List_chk[cnt1x][ix].Item1!=null; ix++)
                    {
                        if (List_chk[cnt1x][ix].Item4 == "Property" && List_chk[cnt1x][ix].Item6 == "PrinterName")
                        {
                            if (List_chk[cnt1x][ix].Item8 == "FP2000")
                            {
                                cnt3x = 2;
                                jx++;
                            }
                            else if (List_chk[cnt1x][ix].Item8 == "FP2100")
                            {
                                cnt3x = 5;
                                jx++;
                            }
                            else if (List_chk[cnt1x][ix].Item8 == "FP2200")
                            {
                                cnt3x = 8;
                                jx++;
                            }
                            else if (List_chk[cnt1x][ix].Item8 == "FP2000L")
                            {
                                cnt3x = 11;
                                jx++;
                            }
                        }
                        else if (List_chk[cnt1x][ix].Item4 == "Property" && List_chk[cnt1x][ix].Item6 == "PrinterIF")
                        {
                            if (List_chk[cnt1x][ix].Item8 == "USB")
                            {
                                cnt2x = 0;
                                jx++;
                            }
                            else if (List_chk[cnt1x][ix].Item8 == "SERIAL")
                            {
                                cnt2x = 1;
                                jx++;
                            }
                            else if (List_chk[cnt1x][ix].Item8 == "LAN")
                            {
                                cnt2x = 2;
                                jx++;
                            }
                        }
                        if (jx >= 2)
                        {
                            // Work_List is rebuilt from copies of the chosen template and of
                            // Init_List[30]. The List constructor copies the tuples, which are
                            // value types, so InitCheck changes only the copy and Data.Init_List
                            // stays as it was.
                            Data.Work_List.Clear();
                                Data.Work_List.Add(new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[cnt3x + cnt2x + cnt4x]));
                                Data.Work_List.Add(new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Init_List[30]));
                                InitCheck(List_chk[cnt1x], Data.Work_List[0]);
                                // The device group is replaced at the same index by a copy of the
                                // merged template. The group count does not change, so the loop
                                // index stays valid. Template rows the device lacked are added,
                                // and device rows with no matching template row are dropped.
                                List_chk.RemoveAt(cnt1x);
                                List_chk.Insert(cnt1x, new List<(string, string, string, string, string, string, string, string, string, string)>(Data.Work_List[0]));
                            break;
                        }
                    }
                }
            }
            return int_cnt;
        }

        /// <summary>
        /// 初期値チェック
        /// </summary>
        /// <param name="List_chk"> (i  ) チェック対象データ  </param>
        /// <param name="List_org"> (i  ) 初期値データ      </param>
        public static void InitCheck(List<(string, string, string, string, string, string, string, string, string, string)> List_chk, List<(string, string, string, string, string, string, string, string, string, string)> List_org)
        {
            {
                int cnt2x;

                // For each template row, the first row of the same kind in List_chk is found. If
                // any of Item4 to Item10 differs, the template row is overwritten in place;
                // unmatched rows are left as they are. Both lists need a row with null Item1 to
                // stop these scans.
                for (int cnt3 = 0; List_org[cnt3].Item1 != null; cnt3++)
                {
                    for (cnt2x = 0; List_chk[cnt2x].Item1 != null; cnt2x++)
                    {
                        // Property rows are matched on tag name and first attribute value, i.e.
                        // the property name.
                        if (List_org[cnt3].Item4 == "Property")
                        {
                            if (List_org[cnt3].Item4 == List_chk[cnt2x].Item4 && List_org[cnt3].Item6 == List_chk[cnt2x].Item6)
                            {
                                if (List_org[cnt3].Item4 != List_chk[cnt2x].Item4 ||
                                    List_org[cnt3].Item5 != List_chk[cnt2x].Item5 ||
                                    List_org[cnt3].Item6 != List_chk[cnt2x].Item6 ||
                                    List_org[cnt3].Item7 != List_chk[cnt2x].Item7 ||
                                    List_org[cnt3].Item8 != List_chk[cnt2x].Item8 ||
                                    List_org[cnt3].Item9 != List_chk[cnt2x].Item9 ||
                                    List_org[cnt3].Item10 != List_chk[cnt2x].Item10)
                                {
                                    // The first three slots become "_", so XmlSave writes the row
                                    // at depth 3 whatever depth the checked row had.
                                    List_org[cnt3] = ("_", "_", "_", List_chk[cnt2x].Item4, List_chk[cnt2x].Item5, List_chk[cnt2x].Item6, List_chk[cnt2x].Item7, List_chk[cnt2x].Item8, List_chk[cnt2x].Item9, List_chk[cnt2x].Item10);
                                }
                                // Only the first match is used for each template row.
                                break;
                            }

                        }
                        else if (List_org[cnt3].Item4 == "LogicalName")
                        {
                            // A LogicalName row matches the first LogicalName row in List_chk,
                            // whatever its attributes.
                            if (List_org[cnt3].Item4 == List_chk[cnt2x].Item4)
                            {
                                if (List_org[cnt3].Item4 != List_chk[cnt2x].Item4 ||
                                    List_org[cnt3].Item5 != List_chk[cnt2x].Item5 ||
                                    List_org[cnt3].Item6 != List_chk[cnt2x].Item6 ||
                                    List_org[cnt3].Item7 != List_chk[cnt2x].Item7 ||
                                    List_org[cnt3].Item8 != List_chk[cnt2x].Item8 ||
                                    List_org[cnt3].Item9 != List_chk[cnt2x].Item9 ||
                                    List_org[cnt3].Item10 != List_chk[cnt2x].Item10)
                                {
                                    List_org[cnt3] = ("_", "_", "_", List_chk[cnt2x].Item4, List_chk[cnt2x].Item5, List_chk[cnt2x].Item6, List_chk[cnt2x].Item7, List_chk[cnt2x].Item8, List_chk[cnt2x].Item9, List_chk[cnt2x].Item10);
                                }
                                break;
                            }
                        }
                        else if (List_org[cnt3].Item3 == "Device")
                        {
                            // Device rows match a Device start tag whose first attribute name is
                            // HardwarePath, or a Device row with no attributes, such as the end
                            // tag row XmlLoad builds.
                            if (List_org[cnt3].Item4 == "HardwarePath" &&
                                   List_org[cnt3].Item3 == List_chk[cnt2x].Item3 &&
                                   List_org[cnt3].Item4 == List_chk[cnt2x].Item4
                                || List_org[cnt3].Item4 == null &&
                                   List_org[cnt3].Item3 == List_chk[cnt2x].Item3 &&
                                   List_org[cnt3].Item4 == List_chk[cnt2x].Item4)
                            {
                                if (List_org[cnt3].Item4 != List_chk[cnt2x].Item4 ||
                                    List_org[cnt3].Item5 != List_chk[cnt2x].Item5 ||
                                    List_org[cnt3].Item6 != List_chk[cnt2x].Item6 ||
                                    List_org[cnt3].Item7 != List_chk[cnt2x].Item7 ||
                                    List_org[cnt3].Item8 != List_chk[cnt2x].Item8 ||
                                    List_org[cnt3].Item9 != List_chk[cnt2x].Item9 ||
                                    List_org[cnt3].Item10 != List_chk[cnt2x].Item10)
                                {
                                    // Item3 keeps the checked value, which is "Device" for any row
                                    // that reached this point.
                                    List_org[cnt3] = ("_", "_", List_chk[cnt2x].Item3, List_chk[cnt2x].Item4, List_chk[cnt2x].Item5, List_chk[cnt2x].Item6, List_chk[cnt2x].Item7, List_chk[cnt2x].Item8, List_chk[cnt2x].Item9, List_chk[cnt2x].Item10);
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// （初期値データ）xmlファイルの読み込み関数
        /// </summary>
        /// <param name="filename">(i  ) ファイル名</param>
        public static bool XmlInitLoad(string filename)
        {
            string strFolderDir = Data.exe_dir;

            // The name is taken relative to Data.exe_dir and joined with a backslash.
            string strFolderName = strFolderDir + "\\" + filename;

            if (File.Exists(strFolderName) == true)
            {
                XmlLoadInit(strFolderName);
                // The offsets in XmlLoadInit reach indices 2–13 for FPPosPrinter templates and
                // 16–27 for FPCashDrawer ones. In each, rows 20 and 62 or rows 12 and 25 get
                // Data.ins_dir prefixed to Item8.
                for (int cnt0 = 0; cnt0 < 12; cnt0++)
                {
                    // Runs after XmlLoadInit and only when the file exists, so the prefix also
                    // lands on values copied in from the file, and a second call would prefix them
                    // again.
                    Forder_Init(cnt0 + 2, 20, Data.Init_List);
                    Forder_Init(cnt0 + 2, 62, Data.Init_List);
                    Forder_Init(cnt0 + 16, 12, Data.Init_List);
                    Forder_Init(cnt0 + 16, 25, Data.Init_List);
                }
            }
            // Returns true in every case, including when the file is missing.
            return true;
        }


        /// <summary>
        /// ファイル保存
        /// </summary>
        /// <param name="filename"> (i  ) ファイル名 </param>
        public static int XmlSave(string filename) {
            int ix, jx, zx;
            string[] str_item = new string[10];
            string strLine = "";

            int int_val;

            ix = 0;
            jx = 0;
            // Before writing, empty service object blocks are dropped. An FPPosPrinter or
            // FPCashDrawer ServiceObject group directly followed by another ServiceObject group,
            // its end tag, has no Device between them. Both groups are removed, and the value of
            // the same name under Data.regkey_dir in HKEY_LOCAL_MACHINE is deleted.
            for (; Reg_List[ix][jx].Item1 != null; ix++)
            {
                if (Reg_List[ix][jx].Item2 == "ServiceObject" && Reg_List[ix][jx].Item4 == "FPPosPrinter"
                    && Reg_List[ix + 1][jx].Item2 == "ServiceObject")
                {
                    Reg_List.RemoveAt(ix);
                    Reg_List.RemoveAt(ix);
                    RegistryKey regkeys2 = Registry.LocalMachine.OpenSubKey(Data.regkey_dir, true);
                    if (regkeys2.GetValue("FPPosPrinter") != null)
                    {
                        regkeys2.DeleteValue("FPPosPrinter");
                    }
                    regkeys2.Close();
                }
                // This test runs on whatever group moved into index ix after a removal, so an
                // empty printer block followed by an empty drawer block both go in the same step.
                if (Reg_List[ix][jx].Item2 == "ServiceObject" && Reg_List[ix][jx].Item4 == "FPCashDrawer"
                    && Reg_List[ix + 1][jx].Item2 == "ServiceObject")
                {
                    Reg_List.RemoveAt(ix);
                    Reg_List.RemoveAt(ix);
                    RegistryKey regkeys2 = Registry.LocalMachine.OpenSubKey(Data.regkey_dir, true);
                    if (regkeys2.GetValue("FPCashDrawer") != null)
                    {
                        regkeys2.DeleteValue("FPCashDrawer");
                    }
                    regkeys2.Close();
                }
            }
            int int_err = 0;
            try
            {
                jx = 0;
                int_val = 0;
                zx = 0;
                // The file is overwritten, not appended, and written as ASCII. Any exception
                // inside this try gives -1, otherwise 0; registry calls above are outside it.
                using (StreamWriter write_stream = new StreamWriter(filename, false, System.Text.Encoding.ASCII))
                {
                    // Each group is written up to its all-null terminator, and writing stops at a
                    // group whose first row has null Item1.
                    for (ix = 0; Reg_List[ix][0].Item1 != null; ix++)
                    {
                        for (jx = 0; Reg_List[ix][jx].Item1 != null; jx++)
                        {
                            str_item[0] = Reg_List[ix][jx].Item1;
                            str_item[1] = Reg_List[ix][jx].Item2;
                            str_item[2] = Reg_List[ix][jx].Item3;
                            str_item[3] = Reg_List[ix][jx].Item4;
                            str_item[4] = Reg_List[ix][jx].Item5;
                            str_item[5] = Reg_List[ix][jx].Item6;
                            str_item[6] = Reg_List[ix][jx].Item7;
                            str_item[7] = Reg_List[ix][jx].Item8;
                            str_item[8] = Reg_List[ix][jx].Item9;
                            str_item[9] = Reg_List[ix][jx].Item10;


                            // zx tracks what the next slot is: 0 the tag name, 1 an attribute
                            // name, 2 its value, after which it returns to 1 for the next pair.
                            // Each "_" adds two spaces of indent.
                            zx = 0;
                            int_val = 0;
                            for (; str_item[int_val] != null; int_val++)
                            {
                                if (str_item[int_val] == "_")
                                {
                                    strLine += "  ";
                                    zx = 0;
                                }
                                else
                                {
                                    if (zx == 0)
                                    {
                                        // Any row at depth 0 to 2 without attributes is written as
                                        // an end tag. For example, ("_", "_", "Device") gives four
                                        // spaces, then "</Device" and, below, ">".
                                        if ((str_item[1] == "_" && str_item[2] != "" && str_item[3] == null) ||
                                            ((str_item[0] == "_" && str_item[1] != "" && str_item[2] == null) || (str_item[0] != "" && str_item[1] == null)))
                                        {
                                            strLine = strLine + "</" + str_item[int_val];
                                        }
                                        else if (str_item[0] == "_" && str_item[1] == "_" && str_item[2] == "_" && str_item[6] != null && str_item[7] == null && str_item[8] == null)
                                        {
                                            // A depth-3 row whose second attribute has a name but
                                            // a null value is not written. str_item[0] is cleared
                                            // and int_val jumps to 6, so the loop ends at null
                                            // slot 7 and the write below is skipped.
                                            str_item[0] = null;
                                            int_val = 6;
                                        }
                                        else if ("XML" == str_item[0].ToUpper())
                                        {
                                            // The declaration row is opened as "<?" plus its name
                                            // and closed with "?>" below.
                                            strLine = strLine + "<?" + str_item[int_val];
                                        }
                                        else
                                        {
                                            strLine = strLine + "<" + str_item[int_val];
                                        }
                                    }
                                    else if (zx == 1)
                                    {
                                        // For example, ("_", "ServiceObject", "A", "FPPosPrinter")
                                        // builds "  <ServiceObject A="FPPosPrinter"" and the
                                        // ending below adds ">".
                                        strLine = strLine + " " + str_item[int_val] + "=\"";
                                    }
                                    else if (zx == 2)
                                    {
                                        strLine = strLine + str_item[int_val] + "\"";
                                        zx = 0;
                                    }
                                    zx++;
                                }
                            }

                            if (str_item[0] != null)
                            {
                                // Rows at depth 3 or deeper always end with " />", so they are
                                // written self-closing; shallower start and end tags end with ">".
                                if (str_item[2] == "_")
                                {
                                    strLine += " />";
                                }
                                else if ("XML" == str_item[0].ToUpper())
                                {
                                    strLine += "?>";
                                }
                                else
                                {
                                    strLine += ">";
                                }
                                write_stream.WriteLine(strLine);
                            }

                            strLine = "";
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The message is held only in a local, so callers see just -1.
                String str_er = ex.Message;
                int_err = -1;
            }
            return int_err;
        }

        /// <summary>
        /// Shows a modal prompt. The text box is added only when value is non-null, and a third
        /// button, added only when button3 is given, returns DialogResult.Yes.
        /// </summary>
        public static DialogResult DialogBox(string title, string promptText, ref string value, string button1 = "OK", string button2 = "Cancel", string button3 = null)
        {
            Form form = new Form();
            Label label = new Label();
            TextBox textBox = new TextBox();
            Button buttonOk = new Button();
            Button buttonCancel = new Button();
            Button buttonOther = new Button();
            PictureBox picBox = new PictureBox();
            // Left edge of the first button: 228 with two buttons, 147 with three. With 81-pixel
            // steps and 75-pixel widths the last button ends at 384 either way (228 + 81 + 75, or
            // 147 + 162 + 75), inside the 396-pixel client width.
            int int_val = 228;

            if (button3 != null) { int_val = 147; }
            else
            {
                buttonOther.Visible = false; buttonOther.Enabled = false;
            }
            form.Text = title;         //ダイアログのタイトル文字
            picBox.SetBounds(20, 20, 44, 44);
            picBox.Image = SystemIcons.Question.ToBitmap(); //表示アイコン
            label.Text = promptText;  //ダイアログのテキスト文字
            label.SetBounds(60, 26, (372), 13); //ダイアログテキスト位置、大きさ
            label.Font = new Font("MS UI Gothic", 12, FontStyle.Regular);
            if (value != null)
            {
                textBox.Text = value;   //値を更新するテキストボックス文字
                textBox.SetBounds(12, 36, (372), 20);   //値を更新するテキストボックス位置、大きさ 
                textBox.Anchor = textBox.Anchor | AnchorStyles.Right;    // テキストボックスの右固定
            }
            buttonOk.Text = button1;
            buttonCancel.Text = button2;
            buttonOther.Text = button3 ?? string.Empty;

            buttonOk.DialogResult = DialogResult.OK;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonOther.DialogResult = DialogResult.Yes;
            buttonOk.SetBounds(int_val, 72, 75, 23);     //ボタン１の位置、大きさ
            buttonCancel.SetBounds(int_val + 81, 72, 75, 23);   //ボタン２の位置、大きさ
            buttonOther.SetBounds(int_val + 162, 72, 75, 23);    //ボタン３の位置、大きさ
            label.AutoSize = true;
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;    // ボタンの右下に固定
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;    // ボタンの右下に固定
            buttonOther.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;    // ボタンの右下に固定
            form.ClientSize = new Size(396, 107);        //ダイアログの大きさ
            form.Controls.AddRange(new Control[] { label, buttonOk, buttonCancel});
            form.Controls.Add(picBox);
            if (button3 != null) { form.Controls.Add(buttonOther); }
            if (value != null) { form.Controls.Add(textBox); }
            // Width becomes the label's right edge plus 10, never below 300; the buttons are
            // anchored right, so they follow that edge.
            form.ClientSize = new Size(Math.Max(300, label.Right + 10), form.ClientSize.Height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog; //ダイアログの境界線スタイル
            form.StartPosition = FormStartPosition.CenterScreen;    //表示される画面の位置
            form.MinimizeBox = false;   //最小化ボタンを設定します
            form.MaximizeBox = false;   //最大化ボタンを表示するか
            form.AcceptButton = buttonOk;   //Enterキーを押した時に押されるボタンを指定
            form.CancelButton = buttonCancel;   //Escキーを押した時に押されるボタンを指定

            DialogResult dialogResult = form.ShowDialog();
            // value is overwritten whichever button closed the dialog, Cancel included; when value
            // was null the text box was never shown and its empty Text comes back.
            value = textBox.Text;
            return dialogResult;
        }

        /// <summary>
        /// A List indexer returns a copy of a value-type tuple, so the whole tuple is rebuilt and
        /// stored back with Item8 prefixed by Data.ins_dir and a backslash. Each call adds the
        /// prefix again.
        /// </summary>
        public static void Forder_Init(int x, int y, List<List<(string, string, string, string, string, string, string, string, string, string)>> chg_List)
        {
            chg_List[x][y] = (chg_List[x][y].Item1, chg_List[x][y].Item2, chg_List[x][y].Item3, chg_List[x][y].Item4,
                chg_List[x][y].Item5, chg_List[x][y].Item6, chg_List[x][y].Item7, Data.ins_dir + "\\" + chg_List[x][y].Item8, chg_List[x][y].Item9, chg_List[x][y].Item10);
        }

        public static List<List<(string, string, string, string, string, string, string, string, string, string)>> Edit_List = new List<List<(string, string, string, string, string, string, string, string, string, string)>>();
        /// <summary>
        /// XmlSave writes this list after removing empty service object groups from it in place; it
        /// must end with a group whose first row has null Item1.
        /// </summary>
        public static List<List<(string, string, string, string, string, string, string, string, string, string)>> Reg_List = new List<List<(string, string, string, string, string, string, string, string, string, string)>>();
        public static List<List<(string, string, string, string, string, string, string, string, string, string)>> WReg_List = new List<List<(string, string, string, string, string, string, string, string, string, string)>>();
    }
}
