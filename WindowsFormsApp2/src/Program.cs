/*
 * Parses command-line switches and starts one of three forms: /u runs Uninstall, /s runs
 * SilentInstall, and with neither switch the interactive Install form runs. /t is passed only to
 * Uninstall and /p only to SilentInstall, so each matters only alongside its main switch.
 */
using System;
using System.Windows.Forms;

namespace WindowsFormsApp2
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            bool UninstallFlg = false;
            bool SilentFlg = false;
            bool ProgressBarFlg = false;
            bool UninstallUIFlg = false;

            // Switches are matched exactly and case-sensitively, in any order. Unknown arguments
            // and repeated switches are ignored.
            if (args.Length != 0)
            {
                foreach (string arg in args)
                {
                    if (arg == "/u")
                    {
                        UninstallFlg = true;
                    }

                    if (arg == "/s")
                    {
                        SilentFlg = true;
                    }

                    if (arg == "/p")
                    {
                        ProgressBarFlg = true;
                    }

                    if (arg == "/t")
                    {
                        UninstallUIFlg = true;
                    }
                }
            }

            Application.EnableVisualStyles();
            // Must be called before any window is created, so it comes before the forms below are
            // constructed.
            Application.SetCompatibleTextRenderingDefault(false);

            // /u takes precedence, so "/u /s" uninstalls.
            if (UninstallFlg)
            {
                Application.Run(new Uninstall(UninstallUIFlg));
            }
            else if (SilentFlg)
            {
                Application.Run(new SilentInstall(ProgressBarFlg));
            }
            else
            {
                Application.Run(new Install());
            }
        }
    }
}
