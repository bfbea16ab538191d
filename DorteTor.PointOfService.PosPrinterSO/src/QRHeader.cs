/*
 * Wraps a native library's QR entry point and version query, chooses the 64-bit or 32-bit build of
 * the DLL from the process's bitness, and reports the QR result as a bool.
 */
using System.Runtime.InteropServices;

namespace DorteTor.PointOfService.PosPrinterSO
{
    class QRHeader : TwoDimCodeDLLWrappers
    {
        // define
        internal const int ERR_none = 0;
        internal const int ERR_nerr = -1;
        internal const int ERR_nblk = -2;
        internal const int ERR_joint = -3;
        internal const int ERR_model = -4;
        internal const int ERR_fileW = -5;
        internal const int ERR_fileR = -6;
        internal const int ERR_param = -7;
        public const int INVALID_HANDLE_VALUE = -1;

        /// <summary>
        /// Each entry point is imported twice from separate DLL paths. P/Invoke resolves a DLL on
        /// first call, so only the build matching the process is loaded.
        /// </summary>
        [DllImport(@".\tdbm\Win64\tdbm.dll", EntryPoint = "QRmain")]
        private static extern int QRmain(
            char[] fdata,
            long dataLen,
            int mode,
            long error);

        [DllImport(@".\tdbm\Win64\tdbm.dll", EntryPoint = "GetCver")]
        private static extern int GetCver();

        [DllImport(@".\tdbm\Win32\tdbm.dll", EntryPoint = "QRmain")]
        private static extern int QRmain32(
            char[] fdata,
            long dataLen,
            int mode,
            long error);

        [DllImport(@".\tdbm\Win32\tdbm.dll", EntryPoint = "GetCver")]
        private static extern int GetCver32();

        private object QRHeaderCS = new object();

        public QRHeader() : base()
        {
        }
        public bool SendQR(byte[] data, long dataLen, int mode, long error)
        {
            // The lock object is per instance, so it serializes calls only on the same QRHeader.
            lock (QRHeaderCS)
            {
                int ret;
                // ASCII decoding turns each byte above 127 into '?'. dataLen is passed as given,
                // not taken from the array length.
                char[] cBuf = System.Text.Encoding.ASCII.GetString(data).ToCharArray();

                if (System.Environment.Is64BitProcess)
                {
                    ret = QRmain(cBuf, dataLen, mode, error);
                }
                else
                {
                    ret = QRmain32(cBuf, dataLen, mode, error);
                }

                // Every nonzero result, including each negative ERR code, becomes false.
                return (ret == ERR_none) ? true : false;
            }
        }

        public int GetSymbolVer()
        {
            return (System.Environment.Is64BitProcess) ? GetCver() : GetCver32();
        }
    }
}
