/*
 * Holds process-wide static paths, registry numbers and integer codes for display mode, printer
 * model, interface and device kind, shared by every part of the partial Data class.
 */
using Microsoft.PointOfService;


namespace FPDOTNETSetupTool
{
    public partial class Data
    {
        public static string regkey_dir;
        public static int acc;
        /// <summary>
        /// Display mode codes start at 1, so a zero value matches neither mode.
        /// </summary>
        public const int DISP_CHANGE = 1;
        public const int DISP_ADD = 2;
        public static int posprinter_regno;
        public static int cashdrawer_regno;

        public static string appPath;
        public static string exe_dir;
        public static string ins_dir;
        public static string lblmsg;

        /// <summary>
        /// Printer model codes run 0 to 3 without gaps.
        /// </summary>
        public const int P_FP2000= 0;
        public const int P_FP2100= 1;
        public const int P_FP2200= 2;
        public const int P_FP2000L  = 3;

        public const int I_USB = 0;
        public const int I_COM = 1;
        public const int I_LAN = 2;

        public const int POSPRINTER = 0;
        public const int CASHDRAWER = 1;
    }
}
