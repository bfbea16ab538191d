/*
 * Wraps a native bitmap library for the printer code. Each public static method passes its
 * arguments to one of two DllImport entry points and returns the native result unchanged. It picks
 * BitImage.dll in a 64-bit process and the cdecl BitImage_win32.dll in any other process. Every
 * method runs under one static lock, ConvertUnit included, so calls from different threads never
 * overlap inside the native code. ConvertUnit does only arithmetic: it scales an integer by one of
 * six fixed factors and floors the result.
 */
namespace DorteTor.PointOfService.PosPrinterSO {
    using System.Runtime.InteropServices;
    using System;

#pragma warning disable 0108, 0162, 0169, 0219

    internal unsafe class CBitImage {
        /// <summary>
        /// The lock is static and shared by every method, so calls are serialized across all
        /// threads, not per object.
        /// </summary>
        private static Object CBitImageCS = new Object();
        
        /// <summary>
        /// Entry points for 64-bit processes; no CallingConvention is given, so the default
        /// applies. The path goes out as a null-terminated UTF-16 string, each bool as a 4-byte
        /// BOOL, and pRealWidth comes back as a 64-bit value.
        /// </summary>
        [DllImport(@".\BitImage.dll", EntryPoint="DIB_LoadFile")]
        [return:MarshalAs(UnmanagedType.I4)]
        private static extern int _DIB_LoadFile(System.IntPtr hDib, [In][MarshalAs(UnmanagedType.LPWStr)] string lpszDibFile, [In][MarshalAs(UnmanagedType.I4)] int lWidth, [In][MarshalAs(UnmanagedType.Bool)] bool bRecLetterQuality, [In][MarshalAs(UnmanagedType.Bool)] bool bCapRec2Color, System.IntPtr argphDib2Clr, [In][MarshalAs(UnmanagedType.Bool)] bool IsColum, [Out][MarshalAs(UnmanagedType.I8)] out long pRealWidth);
        
        /// <summary>
        /// The same export from the 32-bit library, declared cdecl. Its parameter list must match
        /// the 64-bit declaration, because the wrapper passes identical arguments to either one.
        /// </summary>
        [DllImport(@".\BitImage_win32.dll", EntryPoint="DIB_LoadFile", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        [return:MarshalAs(UnmanagedType.I4)]
        private static extern int _DIB_LoadFile32(System.IntPtr hDib, [In][MarshalAs(UnmanagedType.LPWStr)] string lpszDibFile, [In][MarshalAs(UnmanagedType.I4)] int lWidth, [In][MarshalAs(UnmanagedType.Bool)] bool bRecLetterQuality, [In][MarshalAs(UnmanagedType.Bool)] bool bCapRec2Color, System.IntPtr argphDib2Clr, [In][MarshalAs(UnmanagedType.Bool)] bool IsColum, [Out][MarshalAs(UnmanagedType.I8)] out long pRealWidth);

        [DllImport(@".\BitImage.dll", EntryPoint="DIB_Delete")]
        private static extern void _DIB_Delete(IntPtr phDib);
        
        [DllImport(@".\BitImage_win32.dll", EntryPoint="DIB_Delete", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void _DIB_Delete32(IntPtr phDib);

        [DllImport(@".\BitImage.dll", EntryPoint="DeleteDLLBitimage")]
        private static extern void _DeleteDLLBitimage(System.IntPtr pData);
        
        [DllImport(@".\BitImage_win32.dll", EntryPoint="DeleteDLLBitimage", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void _DeleteDLLBitimage32(System.IntPtr pData);

        [DllImport(@".\BitImage.dll", EntryPoint="ConvertDLLBitimage")]
        private static extern IntPtr _ConvertDLLBitimage(System.IntPtr hDib, System.IntPtr hDib2Color, [In][MarshalAs(UnmanagedType.I4)] int localAlign, [In][MarshalAs(UnmanagedType.I4)] int DeviceWidth, [In][MarshalAs(UnmanagedType.I4)] int RealWidth, [In][MarshalAs(UnmanagedType.Bool)] bool fRotate, [In][MarshalAs(UnmanagedType.Bool)] bool fTurnPrint, [In][MarshalAs(UnmanagedType.Bool)] bool fPageMode, [In][MarshalAs(UnmanagedType.Bool)] bool fRecLetterQuality, [In][MarshalAs(UnmanagedType.Bool)] bool fSetBitmap, [In][MarshalAs(UnmanagedType.Bool)] bool f2Color, [Out][MarshalAs(UnmanagedType.I4)] out int ErrorCode);
        
        [DllImport(@".\BitImage_win32.dll", EntryPoint="ConvertDLLBitimage", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern IntPtr _ConvertDLLBitimage32(System.IntPtr hDib, System.IntPtr hDib2Color, [In][MarshalAs(UnmanagedType.I4)] int localAlign, [In][MarshalAs(UnmanagedType.I4)] int DeviceWidth, [In][MarshalAs(UnmanagedType.I4)] int RealWidth, [In][MarshalAs(UnmanagedType.Bool)] bool fRotate, [In][MarshalAs(UnmanagedType.Bool)] bool fTurnPrint, [In][MarshalAs(UnmanagedType.Bool)] bool fPageMode, [In][MarshalAs(UnmanagedType.Bool)] bool fRecLetterQuality, [In][MarshalAs(UnmanagedType.Bool)] bool fSetBitmap, [In][MarshalAs(UnmanagedType.Bool)] bool f2Color, [Out][MarshalAs(UnmanagedType.I4)] out int ErrorCode);

        /// <summary>
        /// Takes the same arguments as ConvertDLLBitimage except fSetBitmap, and binds to a
        /// separate native export.
        /// </summary>
        [DllImport(@".\BitImage.dll", EntryPoint="ConvertDLLBitimage_PrintBitMap")]
        private static extern IntPtr _ConvertDLLBitimage_PrintBitMap(System.IntPtr hDib, System.IntPtr hDib2Color, [In][MarshalAs(UnmanagedType.I4)] int localAlign, [In][MarshalAs(UnmanagedType.I4)] int DeviceWidth, [In][MarshalAs(UnmanagedType.I4)] int RealWidth, [In][MarshalAs(UnmanagedType.Bool)] bool fRotate, [In][MarshalAs(UnmanagedType.Bool)] bool fTurnPrint, [In][MarshalAs(UnmanagedType.Bool)] bool fPageMode, [In][MarshalAs(UnmanagedType.Bool)] bool fRecLetterQuality, [In][MarshalAs(UnmanagedType.Bool)] bool f2Color, [Out][MarshalAs(UnmanagedType.I4)] out int ErrorCode);
        
        [DllImport(@".\BitImage_win32.dll", EntryPoint="ConvertDLLBitimage_PrintBitMap", CallingConvention=System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern IntPtr _ConvertDLLBitimage_PrintBitMap32(System.IntPtr hDib, System.IntPtr hDib2Color, [In][MarshalAs(UnmanagedType.I4)] int localAlign, [In][MarshalAs(UnmanagedType.I4)] int DeviceWidth, [In][MarshalAs(UnmanagedType.I4)] int RealWidth, [In][MarshalAs(UnmanagedType.Bool)] bool fRotate, [In][MarshalAs(UnmanagedType.Bool)] bool fTurnPrint, [In][MarshalAs(UnmanagedType.Bool)] bool fPageMode, [In][MarshalAs(UnmanagedType.Bool)] bool fRecLetterQuality, [In][MarshalAs(UnmanagedType.Bool)] bool f2Color, [Out][MarshalAs(UnmanagedType.I4)] out int ErrorCode);

        /// <summary>
        /// Returns the native int status as it is, and pRealWidth holds whatever the native side
        /// writes. The lock is released on return or on exception, and a missing DLL shows up here
        /// as a DllNotFoundException on the first call.
        /// </summary>
        public static int DIB_LoadFile(IntPtr hDib, string lpszDibFile, int lWidth, bool bRecLetterQuality, bool bCapRec2Color, IntPtr argphDib2Clr, bool IsColum, out long pRealWidth) {
            lock(CBitImageCS) {
                // Checked on every call. P/Invoke binds an import only when it is first called, so
                // only the library that matches the process bitness is ever loaded.
                if(System.Environment.Is64BitProcess)
                {
                    int lRet = _DIB_LoadFile(hDib, lpszDibFile, lWidth, bRecLetterQuality, bCapRec2Color, argphDib2Clr, IsColum, out pRealWidth);
                    return lRet;
                }
                else
                {
                    int lRet = _DIB_LoadFile32(hDib, lpszDibFile, lWidth, bRecLetterQuality, bCapRec2Color, argphDib2Clr, IsColum, out pRealWidth);
                    return lRet;
                }
            }
        }

        /// <summary>
        /// Neither delete wrapper returns anything, so the caller gets no signal from the native
        /// side.
        /// </summary>
        public static void DIB_Delete(IntPtr phDib) {
            lock(CBitImageCS) {
                if(System.Environment.Is64BitProcess)
                {
                    _DIB_Delete(phDib);
                }
                else
                {
                    _DIB_Delete32(phDib);
                }
            }
        }
        public static void DeleteDLLBitimage(IntPtr phDib) {
            lock(CBitImageCS) {
                if(System.Environment.Is64BitProcess)
                {
                    _DeleteDLLBitimage(phDib);
                }
                else
                {
                    _DeleteDLLBitimage32(phDib);
                }
            }
        }
        /// <summary>
        /// The returned pointer and ErrorCode are passed through without being checked, so the
        /// caller has to test both.
        /// </summary>
        public static IntPtr ConvertDLLBitimage(IntPtr hDib, IntPtr hDib2Color, int localAlign, int DeviceWidth, int RealWidth, bool fRotate, bool fTurnPrint, bool fPageMode, bool fRecLetterQuality, bool fSetBitmap, bool f2Color, out int ErrorCode) {
            lock(CBitImageCS) {
                if(System.Environment.Is64BitProcess)
                {
                    IntPtr lRet = _ConvertDLLBitimage(hDib, hDib2Color, localAlign, DeviceWidth, RealWidth, fRotate, fTurnPrint, fPageMode, fRecLetterQuality, fSetBitmap, f2Color, out ErrorCode);
                    return lRet;
                }
                else
                {
                    IntPtr lRet = _ConvertDLLBitimage32(hDib, hDib2Color, localAlign, DeviceWidth, RealWidth, fRotate, fTurnPrint, fPageMode, fRecLetterQuality, fSetBitmap, f2Color, out ErrorCode);
                    return lRet;
                }
            }
        }
        
        /// <summary>
        /// Works like ConvertDLLBitimage, with the same bitness choice, the same lock and results
        /// passed straight through.
        /// </summary>
        public static IntPtr ConvertDLLBitimage_PrintBitMap(IntPtr hDib, IntPtr hDib2Color, int localAlign, int DeviceWidth, int RealWidth, bool fRotate, bool fTurnPrint, bool fPageMode, bool fRecLetterQuality, bool f2Color, out int ErrorCode) {
            lock(CBitImageCS) {
                if(System.Environment.Is64BitProcess)
                {
                    IntPtr lRet = _ConvertDLLBitimage_PrintBitMap(hDib, hDib2Color, localAlign, DeviceWidth, RealWidth, fRotate, fTurnPrint, fPageMode, fRecLetterQuality, f2Color, out ErrorCode);
                    return lRet;
                }
                else
                {
                    IntPtr lRet = _ConvertDLLBitimage_PrintBitMap32(hDib, hDib2Color, localAlign, DeviceWidth, RealWidth, fRotate, fTurnPrint, fPageMode, fRecLetterQuality, f2Color, out ErrorCode);
                    return lRet;
                }
            }
        }
        /// <summary>
        /// Scales lBase by the factor that Func selects (1 to 6) and floors the result; any other
        /// Func returns lBase unchanged. Examples: Func 1 with 8 gives 8*0.125*1440/25.4 = 56.69,
        /// returned as 56. Func 2 with 180 gives 25.4, returned as 25.
        /// </summary>
        public static int ConvertUnit(int lBase, int Func) {
            lock(CBitImageCS) {
                double dBase = 0.0;
                double dRet = 0.0;
                dBase = lBase;
                switch (Func) {
                // Cases 1, 3 and 5 multiply, and cases 2, 4 and 6 divide. For example, Func 3 with
                // 8 gives 39.37, so 39; Func 4 with 125 gives 25.4, so 25; Func 5 with 8 gives
                // 100.
                case 1:
                    dRet = dBase * 0.125 * 1440.0 / 25.4;
                    break;
                case 2:
                    dRet = dBase * 25.4 / 180.0;
                    break;
                case 3:
                    dRet = dBase * 0.125 * 1000.0 / 25.4;
                    break;
                case 4:
                    dRet = dBase * 25.4 / 125.0;
                    break;
                case 5:
                    dRet = dBase * 0.125 * 100.0;
                    break;
                case 6:
                    dRet = dBase / 12.5;
                    break;
                default:
                    dRet = dBase;
                    break;
                }
                // Floor rounds toward negative infinity, so a negative result moves away from
                // zero: Func 6 with -1 gives -0.08, which is returned as -1.
                return (int) System.Math.Floor(dRet);
            }
        }
    }
}
