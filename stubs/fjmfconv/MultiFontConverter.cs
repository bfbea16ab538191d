// Stand-in for the multi-font converter library (RJGConst.G_MFCONV_PATH, fjmfconv_u.dll) behind the
// DLLWrapper interface that CommDevice.fjmfconv calls for DirectIO 100 (set the font typeface list).
// Compiled into the printer service object. It keeps each instance's typeface list; a list with an
// empty name is refused with -106 (Illegal), which CommDevice.SetFontTypeFaceList turns into 106.
using System;
using System.Collections.Generic;

namespace DorteTor.PointOfService.PosPrinterSO
{
    class MultiFontConverter : DLLWrapper
    {
        private readonly Dictionary<long, string[]> fontLists = new Dictionary<long, string[]>();

        public long createDllInstance()
        {
            lock (fontLists)
            {
                long instanceNo = fontLists.Count + 1;
                fontLists[instanceNo] = new string[0];
                return instanceNo;
            }
        }

        public long setFontList(long instanceNo, String fontList)
        {
            string[] typefaces = (fontList ?? "").Split(',');
            lock (fontLists)
            {
                if (!fontLists.ContainsKey(instanceNo) || Array.Exists(typefaces, t => t.Trim().Length == 0))
                {
                    return -106;
                }
                fontLists[instanceNo] = typefaces;
                return 0;
            }
        }
    }
}
