using System.Collections.Generic;
using System.Linq;

namespace FPDOTNETSetupTool
{
    public partial class Data
    {
        /// <summary>
        /// Default blocks in the layout XmlAccess and the forms index: [0] root, [1] printer ServiceObject,
        /// [2..13] printer devices (FP2000 2, FP2100 5, FP2200 8, FP2000L 11, plus USB 0, SERIAL 1, LAN 2),
        /// [14] its end, [15] drawer ServiceObject, [16..27] drawer devices (printer index + 14), [28] its end,
        /// [29] root end, [30] the terminator every list ends with. Program.Start reads them from the init
        /// file; until then every block is that terminator, which XmlLoad copies from [30].
        /// </summary>
        public static List<List<(string, string, string, string, string, string, string, string, string, string)>> Init_List =
            Enumerable.Repeat(new List<(string, string, string, string, string, string, string, string, string, string)> { default }, 31).ToList();
        public static List<List<(string, string, string, string, string, string, string, string, string, string)>> Work_List =
            new List<List<(string, string, string, string, string, string, string, string, string, string)>>();

        /// <summary>
        /// Serial port names; the forms read up to the first null.
        /// </summary>
        public static string[] Com_List;

        /// <summary>
        /// Message texts: UIData Message[n] at [n, 0].
        /// </summary>
        public static string[,] msg;
    }
}
