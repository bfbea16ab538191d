/*
 * Loads the UI strings for each kind of control from UIData.xml in the application's startup
 * folder and exposes them as string arrays. The constructor calls UIStRead once per category, and
 * each call rescans the whole file for that category's tag. Within a category, strings come from
 * elements named by the tag plus an index counting up from 0. If the file is absent, every array
 * is null.
 */
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace FPDOTNETSetupTool
{
    public class UIData
    {
        /// <summary>
        /// Path of the XML file, rebuilt on each UIStRead call.
        /// </summary>
        private string xmlfile;
        private string[] _title;
        private string[] _label;
        private string[] _listitem;
        private string[] _button;
        private string[] _cmbitem;
        private string[] _chkbox;
        private string[] _message;
        private string[] _tabpage;
        private string[] _grpbox;
        private string[] _maxcnt;

        //!
        //! コンストラクタ（UI文字列の格納）
        //!
        //! @par        メモリ上にUI文字列を保持する。
        public UIData()
        {
            // Ten separate passes over the file, one per category.
            _title = UIStRead("Title");
            _label = UIStRead("Label");
            _listitem = UIStRead("ListItem");
            _button = UIStRead("Button");
            _cmbitem = UIStRead("CmbItem");
            _chkbox = UIStRead("Chkbox");
            _message = UIStRead("Message");
            _tabpage = UIStRead("TabPage");
            _grpbox = UIStRead("GrpBox");
            _maxcnt = UIStRead("MaxCnt");
        }
        //!
        //! プロパティ定義
        //!
        //! @par        メモリに格納された各コントロールのUI文字列を返す。
        //! @attention  コンストラクタで、メモリ上に保持した値を使用すること。
        public string[] Title
        {
            // Each getter returns the stored array itself, so a caller that changes its elements
            // changes them for every later caller.
            get { return _title; }
        }
        public string[] Label
        {
            get { return _label; }
        }
        public string[] ListItem
        {
            get { return _listitem; }
        }
        public string[] Button
        {
            get { return _button; }
        }
        public string[] CmbItem
        {
            get { return _cmbitem; }
        }
        public string[] ChkBox
        {
            get { return _chkbox; }
        }
        public string[] Message
        {
            get { return _message; }
        }
        public string[] TabPage
        {
            get { return _tabpage; }
        }
        public string[] GrpBox
        {
            get { return _grpbox; }
        }
        public string[] MaxCnt
        {
            get { return _maxcnt; }
        }

        //!
        //! メソッド定義
        //!
        //! @par        UIData.xmlから、各コントロールの情報を取得する
        //! @attention  XMLファイルが異常な構成である時の、動作は保証できません。
        private string[] UIStRead(string TagName)
        {
            ArrayList arData = new ArrayList();
            int iCnt = 0;

            // UIデータが格納されたXMLファイルのパス
            string strBase = Application.StartupPath;

            //xmlからファイルをオープン
            xmlfile = strBase + "\\UIData.xml";

            // 存在しない場合はNULLを返す
            if (File.Exists(xmlfile) == false)
            {
                return null;
            }

            XmlTextReader xmlMainText = new XmlTextReader(xmlfile);
            // A null resolver stops the reader from fetching external resources such as a
            // referenced DTD.
            xmlMainText.XmlResolver = null;

            //ドキュメントを一行ずつ読み込む。
            while (xmlMainText.Read())
            {
                if (xmlMainText.NodeType == XmlNodeType.Element)
                {
                    // <タグ名>を見つけた時
                    if (xmlMainText.LocalName.Equals(TagName))
                    {
                        // Each new element with the bare tag name restarts the list, so if that
                        // element occurs more than once, only the last group is kept.
                        arData = new ArrayList();
                        iCnt = 0;
                    }
                    // <タグ名No>を見つけた時
                    else if (xmlMainText.LocalName.Equals(TagName + iCnt.ToString()))
                    {
                        // Only the next expected index matches: after Title0 and Title1 the name
                        // sought is Title2, so a gap stops collection there.
                        string tmp = xmlMainText.ReadString();
                        arData.Add(tmp);
                        iCnt++;
                    }
                }
            }
            xmlMainText.Close();

            // With no matching elements the result is an empty array, not null.
            return (string[])arData.ToArray(typeof(string));
        }
    }
}
