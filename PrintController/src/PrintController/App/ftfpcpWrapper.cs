/*
 * Wraps the ftfpcp native library for both bitnesses behind the ILANDLLWrapper methods. Each
 * public method checks Environment.Is64BitProcess and calls either the Win64 or the Win32
 * declaration with the same arguments; unlike the SxJcp wrapper, nothing is refused in a 64-bit
 * process. Calls follow the same native order: Startup once, OpenPort per host, Write/Recv/Read
 * with the returned handle, ClosePort, then Clean once. The caller owns the port handle. Depending
 * on the method, failures are reported as an exception, a null receive buffer, a false return, or
 * a logged error with the bad handle returned.
 */
using SharedObject;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using PrintController.Device;
using PrintController.Common;

namespace PrintController.App
{
    /// <summary>
    /// Holds no per-instance state. Each DLL is loaded on the first call into one of its functions,
    /// and the branches below only call the declarations matching the running bitness, so a process
    /// loads only one of the two libraries.
    /// </summary>
    internal class FtfpcpWrapper: ILANDLLWrapper
    {
        /// <summary>
        /// Handle value that OpenPort treats as failure, together with zero.
        /// </summary>
        public const int INVALID_HANDLE_VALUE = -1;

        /// <summary>
        /// FtStart関数（プロトタイプ）
        /// </summary>
        /// <param name="hInstance">呼び出し側のインスタンスハンドル</param>
        /// <returns>true:成功</returns>
        [DllImport(".\\ftfpcp\\Win64\\ftfpcp.dll")]
        extern static bool FtStartup(IntPtr hInstance);

        /// <summary>
        /// FtCleanup関数（プロトタイプ）
        /// </summary>
        /// <returns>true:成功</returns>
        [DllImport(".\\ftfpcp\\Win64\\ftfpcp.dll")]
        extern static bool FtCleanup();

        /// <summary>
        /// FtOpenPort関数（プロトタイプ）
        /// </summary>
        /// <param name="hostName">ホスト名（IPアドレス）</param>
        [DllImport(".\\ftfpcp\\Win64\\ftfpcp.dll")]
        extern static IntPtr FtOpenPort([MarshalAs(UnmanagedType.LPStr)] string hostName);

        /// <summary>
        /// FtClosePort関数（プロトタイプ）
        /// </summary>
        /// <param name="port">OpenPort関数の戻り値</param>
        [DllImport(".\\ftfpcp\\Win64\\ftfpcp.dll")]
        extern static bool FtClosePort(IntPtr port);

        /// <summary>
        /// FtWritePort関数（プロトタイプ）
        /// </summary>
        [DllImport(".\\ftfpcp\\Win64\\ftfpcp.dll")]
        extern static bool FtWritePort(IntPtr hPort, byte[] lpbData, int cbBuf, ref int lpdwWritten);

        /// <summary>
        /// FtRecvPort関数（プロトタイプ）
        /// </summary>
        [DllImport(".\\ftfpcp\\Win64\\ftfpcp.dll")]
        extern static bool FtRecvPort(IntPtr hPort, byte[] lpbData, int cbBuf, ref int lpdwRead);

        /// <summary>
        /// Bound to the FtRecvPort export, so Read and Recv reach the same native function.
        /// </summary>
        [DllImport(".\\ftfpcp\\Win64\\ftfpcp.dll", EntryPoint = "FtRecvPort")]
        extern static bool FtReadPort(IntPtr hPort, byte[] lpbData, int cbBuf, ref int lpdwRead);


        /// <summary>
        /// The Win64 declarations without an EntryPoint use the method name as the export name, so
        /// renaming one of them changes which function is looked up.
        /// </summary>
        [DllImport(".\\ftfpcp\\Win64\\ftfpcp.dll")]
        extern static bool FtSendCancel([MarshalAs(UnmanagedType.LPStr)] string hostName);

        [DllImport(".\\ftfpcp\\Win64\\ftfpcp.dll")]
        extern static bool FtSetUseICMP(int turnOn);

        [DllImport(".\\ftfpcp\\Win64\\ftfpcp.dll")]
        extern static int FtGetError(IntPtr handle);

        [DllImport(".\\ftfpcp\\Win64\\ftfpcp.dll")]
        extern static bool FtSendICMP([MarshalAs(UnmanagedType.LPStr)] string hostName);

        /// <summary>
        /// The Win32 set maps each managed name with the 32 suffix back to the unsuffixed export
        /// given in EntryPoint, which is the same name the Win64 set uses.
        /// </summary>
        [DllImport(".\\ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtStartup")]
        extern static bool FtStartup32(IntPtr hInstance);

        [DllImport(".\\ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtCleanup")]
        extern static bool FtCleanup32();

        [DllImport(".\\ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtOpenPort")]
        extern static IntPtr FtOpenPort32([MarshalAs(UnmanagedType.LPStr)] string hostName);

        [DllImport(".\\ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtClosePort")]
        extern static bool FtClosePort32(IntPtr port);

        [DllImport(".\\ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtWritePort")]
        extern static bool FtWritePort32(IntPtr hPort, byte[] lpbData, int cbBuf, ref int lpdwWritten);


        [DllImport(".\\ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtRecvPort")]
        extern static bool FtRecvPort32(IntPtr hPort, byte[] lpbData, int cbBuf, ref int lpdwRead);

        /// <summary>
        /// Also bound to FtRecvPort, backing Read in a 32-bit process.
        /// </summary>
        [DllImport(".\\ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtRecvPort")]
        extern static bool FtReadPort32(IntPtr hPort, byte[] lpbData, int cbBuf, ref int lpdwRead);

        [DllImport(".\\ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtSendCancel")]
        extern static bool FtSendCancel32([MarshalAs(UnmanagedType.LPStr)] string hostName);

        /// <summary>
        /// Takes an int flag; SetUseICMP passes 1 or 0.
        /// </summary>
        [DllImport(".\\ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtSetUseICMP")]
        extern static bool FtSetUseICMP32(int turnOn);


        [DllImport(".\\ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtGetError")]
        extern static int FtGetError32(IntPtr handle);

        /// <summary>
        /// Host name is marshalled as an ANSI LPStr, like the other host-name functions.
        /// </summary>
        [DllImport(".\\ftfpcp\\Win32\\ftfpcp.dll", EntryPoint = "FtSendICMP")]
        extern static bool FtSendICMP32([MarshalAs(UnmanagedType.LPStr)] string hostName);


        /// <summary>
        /// FtStart 関数
        /// テレグラム印刷機能と ステータス監視機能を利用するDLL初期化処理
        /// 使用するアプリケーションは、他のDLLのAPIを使用する前に、
        /// 必ずこの関数を1度だけ呼出さなければなりません
        /// </summary>
        public void Startup()
        {
            // Module handle of the entry assembly's first module, computed once and passed to
            // whichever Startup export matches the bitness.
            IntPtr hInstance = Marshal.GetHINSTANCE(Assembly.GetEntryAssembly().GetModules()[0]);

            // Both branches throw on a false result; they differ only in the DLL that is called.
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                bool result = FtStartup(hInstance);
                if (!result)
                {
                    throw new Exception("FtStart失敗");
                }
            }
            else
            {
                //32bitの場合
                bool result = FtStartup32(hInstance);
                if (!result)
                {
                    throw new Exception("FtStart失敗");
                }
            }
        }


        /// <summary>
        /// FtClean 関数
        /// テレグラム印刷機能とステータス監視機能を利用したDLLの終了処理
        /// 使用するアプリケーションは、ほかのDLLのAPIを使用し終えたときに、
        /// この関数を1回だけ呼出さなければなりません
        /// </summary>
        public void Clean()
        {
            // Cleanup fails by throwing in either bitness.
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                bool result = FtCleanup();
                if (!result)
                {
                    throw new Exception("FtClean失敗");
                }
            }
            else
            {
                //32bitの場合
                bool result = FtCleanup32();
                if (!result)
                {
                    throw new Exception("FtClean失敗");
                }
            }
        }

        /// <summary>
        /// FtOpenPort関数
        /// プリンタに接続できるかを確認後、DLL内で使用できるポートを取得
        /// </summary>
        /// <param name="port">パス</param>
        /// <returns>workPort ハンドル</returns>
        public IntPtr OpenPort(string port)
        {
            IntPtr result;
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                result = FtOpenPort(port);

                // As in the 32-bit branch, -1 and zero are logged as failure but still returned,
                // so the caller decides what to do with a bad handle.
                if (result == new IntPtr(INVALID_HANDLE_VALUE) || result == IntPtr.Zero)
                {
                    LogManager.logger.Error("FtOpenPort失敗");
                }
                return result;
            }
            else
            {
                //32bitの場合
                result = FtOpenPort32(port);
                if (result == new System.IntPtr(INVALID_HANDLE_VALUE) || result == IntPtr.Zero)
                {
                    LogManager.logger.Error("FtOpenPort失敗");
                }
                return result;
            }
        }

        /// <summary>
        /// Takes a host name string, not a handle; both branches throw on a false result.
        /// </summary>
        public void SendCancel(string port)
        {
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                bool result = FtSendCancel(port);
                if (!result)
                {
                    throw new Exception("SendCancel失敗");
                }
            }
            else
            {
                //32bitの場合
                bool result = FtSendCancel32(port);
                if (!result)
                {
                    throw new Exception("SendCancel失敗");
                }
            }
        }

        /// <summary>
        /// FtClosePort関数
        /// DLL内で使用したポートの開放処理
        /// </summary>
        /// <param name="port">OpenPort関数の戻り値</param>
        public void ClosePort(IntPtr port)
        {
            // No validation is done on the handle; a false native result throws.
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                bool result = FtClosePort(port);
                if (!result)
                {
                    throw new Exception("FtClosePort失敗");
                }
            }
            else
            {
                //32bitの場合
                bool result = FtClosePort32(port);
                if (!result)
                {
                    throw new Exception("FtClosePort失敗");
                }
            }
        }

        /// <summary>
        /// FtWritePort関数
        /// レスポンス取得用のデータ送出と応答取得時に使用される関数。
        /// </summary>
        /// <param name="port">OpenPort関数の戻り値</param>
        /// <param name="telegram">送信するデータ</param>
        /// <param name="actualWrittenSize">送出データサイズ</param>
        public void Write(IntPtr port, byte[] telegram, ref int actualWrittenSize)
        {           
            // cbBuf is telegram.Length, so the whole array is sent, and a null array throws
            // NullReferenceException before any native call.
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                bool result = FtWritePort(port, telegram, telegram.Length, ref actualWrittenSize);
                if (!result)
                {
                    throw new Exception("FtWritePort失敗");
                }
            }
            else
            {
                //32bitの場合
                bool result = FtWritePort32(port, telegram, telegram.Length, ref actualWrittenSize);
                if (!result)
                {
                    throw new Exception("FtWritePort失敗");
                }
            }
        }

        /// <summary>
        /// FtRecvPort関数 
        /// レスポンス取得用のデータ送出と応答取得時に使用される関数。
        /// </summary>
        /// <param name="port">OpenPort関数の戻り値</param>
        /// <param name="telegram">受信バッファ</param>
        /// <param name="actualRecvSize">受信したデータのサイズ(受信確認に使用)</param> 
        public void Recv(IntPtr port, ref byte[] telegram, ref int actualRecvSize) 
        {
            if (System.Environment.Is64BitProcess)
            {
                // In the 64-bit branch too, a failure sets the caller's buffer to null instead of
                // throwing.
                bool result = FtRecvPort(port, telegram, telegram.Length, ref actualRecvSize);
                if (!result)
                {
                    telegram = null;
                }
                if (actualRecvSize > 0) 
                {
                    // This overload dumps received data at TRC level, while the size overload,
                    // Read and RecvOneByte dump at INF.
                    LogManager.Dump(LogManager.Level.TRC, telegram);
                }
            }
            else
            {
                //32bitの場合
                bool result = FtRecvPort32(port, telegram, telegram.Length, ref actualRecvSize);
                if (!result)
                {
                    telegram = null;
                }
                if (actualRecvSize > 0)
                {
                    LogManager.Dump(LogManager.Level.TRC, telegram);
                }
            }
        }

        /// <summary>
        /// FtRecvPort関数 
        /// レスポンス取得用のデータ送出と応答取得時に使用される関数。
        /// </summary>
        /// <param name="port">OpenPort関数の戻り値</param>
        /// <param name="telegram">受信バッファ</param>
        /// <param name="actualRecvSize">受信したデータのサイズ(受信確認に使用)</param> 
        public void Recv(IntPtr port, ref byte[] telegram, int size, ref int actualRecvSize)
        {
            // size replaces telegram.Length as cbBuf and must not exceed it. For example, a
            // 64-byte buffer with size 8 asks for at most 8 bytes.
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                bool result = FtRecvPort(port, telegram, size, ref actualRecvSize);
                // Same null-on-failure contract as the three-argument overload.
                if (!result)
                {
                    telegram = null;
                }
                if (actualRecvSize > 0)
                {
                    LogManager.Dump(LogManager.Level.INF, telegram);
                }
            }
            else
            {
                //32bitの場合
                bool result = FtRecvPort32(port, telegram, size, ref actualRecvSize);
                if (!result)
                {
                    telegram = null;
                }
                if (actualRecvSize > 0)
                {
                    LogManager.Dump(LogManager.Level.INF, telegram);
                }
            }
        }

        /// <summary>　　　　　　
        /// テレグラム印刷機能とステータス監視機能の
        /// ネットワークチェックをやめる。
        /// WritePort,RecvPortはブロック型で制御される。
        /// 切断要求には応答しない。
        /// 
        /// FtReadPortはDLL内でForcusBufferをするか否か
        /// (TRUEで,ForcusBuffer(バッファ参照)
        /// FALSEでExtractBuffer(バッファ取出)
        /// 相違次第でパケットロスの対策になる
        /// </summary>
        /// <param name="port">OpenPort関数の戻り値</param>
        /// <param name="telegram">受信バッファ</param>
        /// <param name="actualRecvSize">受信したデータのサイズ(受信確認に使用)</param>
        public void Read(IntPtr port, ref byte[] telegram, ref int actualRecvSize)
        {
            // Calls the FtRecvPort export through FtReadPort or FtReadPort32 with the full buffer
            // length, so it matches the three-argument Recv except for the INF dump level.
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                bool result = FtReadPort(port, telegram, telegram.Length, ref actualRecvSize);
                if (!result)
                {
                    telegram = null;
                }
                if (actualRecvSize > 0)
                {
                    LogManager.Dump(LogManager.Level.INF, telegram);
                }

            }
            else
            {
                //32bitの場合
                bool result = FtReadPort32(port, telegram, telegram.Length, ref actualRecvSize);
                if (!result)
                {
                    telegram = null;
                }
                if (actualRecvSize > 0)
                {
                    LogManager.Dump(LogManager.Level.INF, telegram);
                }
            }
        }

        /// <summary>
        /// Maps the bool to 1 or 0 for the native int flag; a false result throws in either
        /// bitness.
        /// </summary>
        public void SetUseICMP(bool turnOn)
        {
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                bool result = FtSetUseICMP(turnOn == true ? 1 : 0);
                if (!result)
                {
                    throw new Exception("SetUseICMP失敗");
                }
            }
            else
            {
                //32bitの場合
                bool result = FtSetUseICMP32(turnOn == true ? 1 : 0);
                if (!result)
                {
                    throw new Exception("SetUseICMP失敗");
                }
            }
        }

        /// <summary>
        /// Never throws; it returns the code from whichever DLL matches the process.
        /// </summary>
        public int GetError(IntPtr handle) 
        {

            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                return FtGetError(handle);
            }
            else
            {
                //32bitの場合
                return FtGetError32(handle);
            }
        }

        /// <summary>
        /// Unlike the SxJcp version, a failed ping comes back as false rather than as an exception,
        /// so callers must check the result.
        /// </summary>
        public bool SendICMP(string port)
        {
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                return FtSendICMP(port);
            }
            else
            {
                //32bitの場合
                return FtSendICMP32(port);
            }
        }

        /// <summary>
        /// Reads one byte through a one-element array. Failure throws, and the caller's byte
        /// changes only when actualRecvSize is positive.
        /// </summary>
        public void RecvOneByte(IntPtr port, ref byte telegram, ref int actualRecvSize)
        {
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                byte[] tmp = new byte[1];
                // A cbBuf of 1 limits the read to a single byte.
                bool result = FtRecvPort(port, tmp, 1, ref actualRecvSize);
                if (!result)
                {
                    throw new Exception("RecvPort失敗");
                }
                if (actualRecvSize > 0)
                {
                    LogManager.Dump(LogManager.Level.INF, tmp);
                    telegram = tmp[0];
                }
            }
            else
            {
                //32bitの場合
                byte[] tmp = new byte[1];
                // Same one-byte request against the Win32 library.
                bool result = FtRecvPort32(port, tmp, 1, ref actualRecvSize);
                
                if (!result)
                {
                    throw new Exception("RecvPort失敗");
                }

                if (actualRecvSize > 0)
                {
                    LogManager.Dump(LogManager.Level.INF, tmp);
                    telegram = tmp[0];
                }
            }
        }

    }
}
