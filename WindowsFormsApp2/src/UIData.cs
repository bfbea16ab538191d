/*
 * Loads UI text from UIData.xml in the startup folder into string arrays for form titles, list
 * items, license text, user controls, progress messages, buttons and message boxes. The
 * constructor reads each group with its own full pass over the file, grouping items as SetupXml
 * does: a group element resets the list, then elements named with the group name plus 0, 1, 2 are
 * collected in order. SilentInstall indexes these arrays by position, e.g. Form[0] for its title.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace WindowsFormsApp2
{
    public class UIData
    {
        public UIData()
        {
            _Form             = UIStRead("Form");
            _ListviewItem     = UIStRead("ListviewItem");
            _License          = UIStRead("License");
            _UserControl      = UIStRead("UserContorol");
            _ProgressBar      = UIStRead("ProgressBar");
            _Button           = UIStRead("Button");
            _MessageBox       = UIStRead("MessageBox");
        }

        /// <summary>
        /// Path of the file last read; reassigned by every UIStRead call.
        /// </summary>
        private string xmlfile;
        private string[] _Form;
        private string[] _ListviewItem;
        private string[] _License;
        private string[] _UserControl;
        private string[] _ProgressBar;
        private string[] _Button;
        private string[] _MessageBox;

        public string[] Form          { get { return _Form         ; } }
        public string[] ListviewItem  { get { return _ListviewItem ; } }
        public string[] License       { get { return _License      ; } }
        public string[] UserControl   { get { return _UserControl  ; } }
        public string[] ProgressBar   { get { return _ProgressBar  ; } }
        public string[] Button        { get { return _Button       ; } }
        public string[] MessageBox    { get { return _MessageBox   ; } }

        /// <summary>
        /// Returns null when UIData.xml is missing, so every property is then null; returns an
        /// empty array when the group has no numbered items.
        /// </summary>
        private string[] UIStRead(string TagName)
        {
            //xmlファイルの読み込み結果データ
            string[] st_Data = null;
            ArrayList File_Item_Add = new ArrayList();

            int i;

            //XMLファイルのパスを取得
            string filePath = Application.StartupPath;
            xmlfile = filePath + @"\UIData.xml";

            //XMLファイルの存在を確認
            if (!File.Exists(xmlfile))
            {
                return st_Data;
            }
            // テキスト読み込み
            XmlTextReader xr = new XmlTextReader(xmlfile);
            xr.XmlResolver = null;

            //配列番号の初期設定
            i = 0;
            while (xr.Read())
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    // A repeated group element discards earlier items, so the last group in the
                    // file wins.
                    if (xr.LocalName.Equals(TagName))
                    {
                        File_Item_Add = new ArrayList(); //初期化
                        i = 0;
                    }
                    else if (xr.LocalName.Equals(TagName + i))
                    {
                        // ReadString takes the element's text content. Numbering must continue
                        // without gaps, because one missing index stops all later matches.
                        string ss_data = xr.ReadString();
                        File_Item_Add.Add(ss_data);
                        //カウンタを一つ増やす
                        i += 1;
                    }
                }
            }
            xr.Close();

            st_Data = (string[])File_Item_Add.ToArray(typeof(string));
            return st_Data;
        }
    }
}
