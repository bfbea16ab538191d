using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;

namespace FPDOTNETSetupTool
{
    public static class Program
    {
        /// <summary>
        /// Texts of every form, read once from UIData.xml.
        /// </summary>
        public static UIData ui;

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ui = new UIData();
            Start(Application.StartupPath);
            frmLan.StartDLL();
            Application.Run(new frmMain());
            frmLan.EndDLL();
        }

        /// <summary>
        /// Sets up the data the forms read, after the texts. The installer puts the tool in the
        /// SetupTool folder of the install folder, which holds the service objects.
        /// </summary>
        public static void Start(string exeDir)
        {
            Data.exe_dir = exeDir;
            Data.ins_dir = Path.GetDirectoryName(exeDir);
            Data.regkey_dir = @"SOFTWARE\POSfor.NET\ControlAssemblies";
            Data.Com_List = SerialPort.GetPortNames().Concat(new string[] { null }).ToArray();
            Data.msg = new string[ui.Message.Length, 1];
            for (int i = 0; i < ui.Message.Length; i++)
            {
                Data.msg[i, 0] = ui.Message[i];
            }

            // The init file holds the default blocks; XmlInitLoad then lays it over them and puts
            // ins_dir in front of their paths.
            XmlAccess.XmlLoad(Data.exe_dir + "\\" + XmlAccess.IutputInitXmlFileName, Data.Work_List);
            Data.Init_List = new List<List<(string, string, string, string, string, string, string, string, string, string)>>(Data.Work_List);
            XmlAccess.XmlInitLoad(XmlAccess.IutputInitXmlFileName);

            XmlAccess.XmlLoad(XmlAccess.ConfigurationFileName, XmlAccess.Reg_List);
            XmlAccess.InitCheckNo(XmlAccess.Reg_List);
        }
    }
}
