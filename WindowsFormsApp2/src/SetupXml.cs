/*
 * Loads installer settings from Setup.xml in the application's startup folder into read-only
 * string arrays, one per setting group, plus a fixed list of registry key paths. The constructor
 * calls SetupStRead once per group, and each call reopens and scans the whole file, so every array
 * is filled before any property is read. A group is an element named after the setting, whose
 * items are elements named with that name plus a running index, e.g. InstallFolder0,
 * InstallFolder1.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace WindowsFormsApp2
{
    public class SetupXml
    {
        public SetupXml()
        {
            _RegistryMain        = SetupStRead("RegistryMain");
            _RegistrySubName     = SetupStRead("RegistrySubName");
            _RegistrySubData     = SetupStRead("RegistrySubData");
            _ShortcutRootFolder  = SetupStRead("ShortcutRootFolder");
            _ShortcutFolder      = SetupStRead("ShortcutFolder");
            _ShortcutFile        = SetupStRead("ShortcutFile");
            _ShortcutName        = SetupStRead("ShortcutName");
            _InstallFolder       = SetupStRead("InstallFolder");
            _UninstallFolder     = SetupStRead("UninstallFolder");
            _UninstallFile       = SetupStRead("UninstallFile");
            _FPName              = SetupStRead("FPName");
            _SetupTool           = SetupStRead("SetupTool");
            // Hard-coded rather than read from the file, so this property is set even when
            // Setup.xml is missing. Entries come in pairs: a path and its WOW6432Node counterpart
            // in the 32-bit registry view. SilentInstall checks indices 0 and 1 as alternatives.
            _RegistryKey         = new string[]
            {
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\",
                @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\",
                @"SOFTWARE\POSfor.NET\ControlAssemblies\",
                @"SOFTWARE\WOW6432Node\POSfor.NET\ControlAssemblies\",
                @"SOFTWARE\POSfor.NET\",
                @"SOFTWARE\WOW6432Node\POSfor.NET\"
            };
        }
        /// <summary>
        /// Path of the file last read; reassigned by every SetupStRead call.
        /// </summary>
        private string xmlfile;
        private string[] _RegistryMain        ;
        private string[] _RegistrySubName     ;
        private string[] _RegistrySubData     ;
        private string[] _ShortcutRootFolder  ;
        private string[] _ShortcutFolder      ;
        private string[] _ShortcutFile        ;
        private string[] _ShortcutName        ;
        private string[] _InstallFolder       ;
        private string[] _UninstallFolder     ;
        private string[] _UninstallFile       ;
        private string[] _FPName              ;
        private string[] _SetupTool           ;
        private string[] _RegistryKey         ;

        public string[] RegistryMain        { get { return _RegistryMain       ; } }
        public string[] RegistrySubName     { get { return _RegistrySubName    ; } }
        public string[] RegistrySubData     { get { return _RegistrySubData    ; } }
        public string[] ShortcutRootFolder  { get { return _ShortcutRootFolder ; } }
        public string[] ShortcutFolder      { get { return _ShortcutFolder     ; } }
        public string[] ShortcutFile        { get { return _ShortcutFile       ; } }
        public string[] ShortcutName        { get { return _ShortcutName       ; } }
        public string[] InstallFolder       { get { return _InstallFolder      ; } }
        public string[] UninstallFolder     { get { return _UninstallFolder    ; } }
        public string[] UninstallFile       { get { return _UninstallFile      ; } }
        public string[] FPName              { get { return _FPName             ; } }
        public string[] SetupTool           { get { return _SetupTool          ; } }
        public string[] RegistryKey         { get { return _RegistryKey        ; } }

        /// <summary>
        /// Returns null when Setup.xml is absent, otherwise an array that is empty when no matching
        /// items are found.
        /// </summary>
        private string[] SetupStRead(string TagName)
        {
            //xmlファイルの読み込み結果データ
            string[] st_Data        = null;
            ArrayList File_Item_Add = new ArrayList();

            int    i;

            //XMLファイルのパスを取得
            string filePath = Application.StartupPath;
            xmlfile = filePath + @"\Setup.xml";

            //XMLファイルの存在を確認
            if (!File.Exists(xmlfile))
            {
                return st_Data;
            }
            // テキスト読み込み
            XmlTextReader xr = new XmlTextReader(xmlfile);
            // Stops the reader from resolving external resources such as a referenced DTD.
            xr.XmlResolver = null;

            //配列番号の初期設定
            i = 0;
            while (xr.Read())
            {
                if (xr.NodeType == XmlNodeType.Element)
                {
                    // Any later element named TagName discards the items collected so far, so the
                    // last group in the file wins.
                    if (xr.LocalName.Equals(TagName))
                    {
                        File_Item_Add = new ArrayList(); //初期化
                        i = 0;
                    }

                    else if (xr.LocalName.Equals(TagName + i))
                    {
                        // Items must be numbered consecutively from 0: with X0, X1, X3 only X0 and
                        // X1 are kept, because the counter stays at 2 and X3 never matches.
                        // Matching is by element name alone, regardless of nesting.
                        string ss_data = xr.ReadString();
                        File_Item_Add.Add(ss_data);
                        //カウンタを一つ増やす
                        i += 1;
                    }
                }
            }
            xr.Close();

            // ArrayList is untyped, so the element type is given for the conversion.
            st_Data = (string[])File_Item_Add.ToArray(typeof(string));
            return st_Data;
        }
    }
}
