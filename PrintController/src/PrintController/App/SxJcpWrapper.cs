/*
 * Wraps the 32-bit SxJcp32 native library behind the ILANDLLWrapper methods. Each public method
 * first checks the process bitness and throws InvalidOperationException in a 64-bit process.
 * Otherwise it calls the matching P/Invoke declaration and reports a failure as an exception, a
 * null receive buffer or a logged error, depending on the method. Callers are expected to follow
 * the documented native order: Startup once, OpenPort per printer host, Write/Recv/Read on the
 * returned handle, ClosePort, then Clean once. The instance keeps no state, and the caller owns
 * the handle returned by OpenPort and passes it back into every port call.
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
    /// Has no fields besides the constant, so one instance can serve any number of callers. All
    /// native state lives inside SxJcp32.dll, which is loaded from the relative path in the
    /// DllImport attributes the first time one of its functions is called.
    /// </summary>
    internal class SxJcpWrapper: ILANDLLWrapper
    {
        /// <summary>
        /// Compared against the handle returned by SxOpenPort. As an IntPtr, -1 has all bits set,
        /// which is the Win32 INVALID_HANDLE_VALUE convention; OpenPort treats both this value and
        /// zero as failure.
        /// </summary>
        public const int INVALID_HANDLE_VALUE = -1;

        /// <summary>
        /// SxStartup関数（32bit版の呼び出し用メソッド）
        /// </summary>
        /// <param name="hInstance">呼び出し側のインスタンスハンドル</param>
        /// <returns>true:成功</returns>
        [DllImport(".\\SxJcp32\\Win32\\SxJcp32.dll", EntryPoint = "SxStartup")]
        extern static bool SxStartup32(IntPtr hInstance);

        /// <summary>
        /// SxCleanup関数（32bit版の呼び出し用メソッド）
        /// </summary>
        /// <returns>true:成功</returns>
        [DllImport(".\\SxJcp32\\Win32\\SxJcp32.dll", EntryPoint = "SxCleanup")]
        extern static bool SxCleanup32();

        /// <summary>
        /// SxOpenPort関数（32bit版の呼び出し用メソッド）
        /// </summary>
        /// <param name="hostName">ホスト名（IPアドレス）</param>
        [DllImport(".\\SxJcp32\\Win32\\SxJcp32.dll", EntryPoint = "SxOpenPort")]
        extern static IntPtr SxOpenPort32([MarshalAs(UnmanagedType.LPStr)] string hostName);

        /// <summary>
        /// SxClosePort関数（32bit版の呼び出し用メソッド）
        /// </summary>
        /// <param name="port">OpenPort関数の戻り値</param>
        [DllImport(".\\SxJcp32\\Win32\\SxJcp32.dll", EntryPoint = "SxClosePort")]
        extern static bool SxClosePort32(IntPtr port);

        /// <summary>
        /// SxWritePort関数（32bit版の呼び出し用メソッド）
        /// </summary>
        [DllImport(".\\SxJcp32\\Win32\\SxJcp32.dll", EntryPoint = "SxWritePort")]
        extern static bool SxWritePort32(IntPtr hPort, byte[] lpbData, int cbBuf, ref int lpdwWritten);

        /// <summary>
        /// SxRecvPort関数（32bit版の呼び出し用メソッド）
        /// </summary>
        [DllImport(".\\SxJcp32\\Win32\\SxJcp32.dll", EntryPoint = "SxRecvPort")]
        extern static bool SxRecvPort32(IntPtr hPort, byte[] lpbData, int cbBuf, ref int lpdwRead);

        /// <summary>
        /// Declared under a different managed name but bound to the SxRecvPort entry point, so Read
        /// and Recv reach the same native function with the same kind of arguments.
        /// </summary>
        [DllImport(".\\SxJcp32\\Win32\\SxJcp32.dll", EntryPoint = "SxRecvPort")]
        extern static bool SxReadPort32(IntPtr hPort, byte[] lpbData, int cbBuf, ref int lpdwRead);

        /// <summary>
        /// hostName is marshalled as an ANSI null-terminated string (LPStr), so characters outside
        /// the current ANSI code page cannot pass through unchanged.
        /// </summary>
        [DllImport(".\\SxJcp32\\Win32\\SxJcp32.dll", EntryPoint = "SxSendCancel")]
        extern static bool SxSendCancel32([MarshalAs(UnmanagedType.LPStr)] string hostName);

        /// <summary>
        /// Takes an int rather than a bool so that SetUseICMP can pass exactly 1 or 0.
        /// </summary>
        [DllImport(".\\SxJcp32\\Win32\\SxJcp32.dll", EntryPoint = "SxSetUseICMP")]
        extern static bool SxSetUseICMP32(int turnOn);

        /// <summary>
        /// Returns the library's own error code; the wrapper passes it through without any mapping.
        /// </summary>
        [DllImport(".\\SxJcp32\\Win32\\SxJcp32.dll", EntryPoint = "SxGetError")]
        extern static int SxGetError32(IntPtr handle);

        /// <summary>
        /// Also marshalled as LPStr; SendICMP turns a false result into an exception.
        /// </summary>
        [DllImport(".\\SxJcp32\\Win32\\SxJcp32.dll", EntryPoint = "SxSendICMP")]
        extern static bool SxSendICMP32([MarshalAs(UnmanagedType.LPStr)] string hostName);

        /// <summary>
        /// SxStart 関数
        /// テレグラム印刷機能と ステータス監視機能を利用するDLL初期化処理
        /// 使用するアプリケーションは、他のDLLのAPIを使用する前に、
        /// 必ずこの関数を1度だけ呼出さなければなりません
        /// </summary>
        public void Startup()
        {
            // Gets the native module handle of the entry assembly's first module to hand to
            // SxStartup. This runs before the bitness check, so a null entry assembly fails here
            // with NullReferenceException even in a 64-bit process.
            IntPtr hInstance = Marshal.GetHINSTANCE(Assembly.GetEntryAssembly().GetModules()[0]);

            // Every public method repeats this guard. The class has no 64-bit binding, so a 32-bit
            // process is the only working configuration, and throwing here means the 32-bit DLL is
            // never touched from a 64-bit process.
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                throw new InvalidOperationException("64Bit非対応");
            }
            else
            {
                //32bitの場合
                bool result = SxStartup32(hInstance);
                // A false return is raised as a plain Exception. GetError is not consulted here,
                // so the native error code has to be fetched separately.
                if (!result)
                {
                    throw new Exception("SxStart失敗");
                }
            }
        }


        /// <summary>
        /// SxClean 関数
        /// テレグラム印刷機能とステータス監視機能を利用したDLLの終了処理
        /// 使用するアプリケーションは、ほかのDLLのAPIを使用し終えたときに、
        /// この関数を1回だけ呼出さなければなりません
        /// </summary>
        public void Clean()
        {
            // Same guard as Startup, so Clean can only run in the same 32-bit process where
            // Startup could succeed.
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                throw new InvalidOperationException("64Bit非対応");
            }
            else
            {
                //32bitの場合
                bool result = SxCleanup32();
                // Failure is thrown rather than logged.
                if (!result)
                {
                    throw new Exception("SxClean失敗");
                }
            }
        }

        /// <summary>
        /// SxOpenPort関数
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
                throw new InvalidOperationException("64Bit非対応");
            }
            else
            {
                //32bitの場合
                result = SxOpenPort32(port);
                // Both -1 and zero count as failure. Unlike ClosePort or Write, this method only
                // logs the failure and still returns the bad handle, so the caller must test the
                // result before using it as a port.
                if (result == new System.IntPtr(INVALID_HANDLE_VALUE) || result == IntPtr.Zero)
                {
                    LogManager.logger.Error("SxOpenPort失敗");
                }
                return result;
            }
        }

        /// <summary>
        /// SxClosePort関数
        /// DLL内で使用したポートの開放処理
        /// </summary>
        /// <param name="port">OpenPort関数の戻り値</param>
        public void ClosePort(IntPtr port)
        {
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                throw new InvalidOperationException("64Bit非対応");
            }
            else
            {
                // The handle is passed through as is. No check against -1 or zero is made, so a
                // failed OpenPort result goes straight to the native call.
                bool result = SxClosePort32(port);
                //32bitの場合
                if (!result)
                {
                    throw new Exception("SxClosePort失敗");
                }
            }
        }

        /// <summary>
        /// SxWritePort関数
        /// レスポンス取得用のデータ送出と応答取得時に使用される関数。
        /// </summary>
        /// <param name="port">OpenPort関数の戻り値</param>
        /// <param name="telegram">送信するデータ</param>
        /// <param name="actualWrittenSize">送出データサイズ</param>
        public void Write(IntPtr port, byte[] telegram, ref int actualWrittenSize)
        {
            // The whole array is sent because cbBuf is telegram.Length. A null telegram therefore
            // throws NullReferenceException in the 32-bit branch before any native call is made.
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                throw new InvalidOperationException("64Bit非対応");
            }
            else
            {
                //32bitの場合
                bool result = SxWritePort32(port, telegram, telegram.Length, ref actualWrittenSize);
                // actualWrittenSize is written by the native call before this check, so when the
                // exception propagates the caller's variable already holds whatever count the
                // library reported.
                if (!result)
                {
                    throw new Exception("SxWritePort失敗");
                }
            }
        }

        /// <summary>
        /// SxRecvPort関数 
        /// レスポンス取得用のデータ送出と応答取得時に使用される関数。
        /// </summary>
        /// <param name="port">OpenPort関数の戻り値</param>
        /// <param name="telegram">受信バッファ</param>
        /// <param name="actualRecvSize">受信したデータのサイズ(受信確認に使用)</param> 
        public void Recv(IntPtr port, ref byte[] telegram, ref int actualRecvSize)
        {
            // Lets the library fill the caller's buffer up to its full length. actualRecvSize is
            // the count the library reports, and only that many leading bytes are received data.
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                throw new InvalidOperationException("64Bit非対応");
            }
            else
            {
                //32bitの場合
                bool result = SxRecvPort32(port, telegram, telegram.Length, ref actualRecvSize);
                // Failure is not thrown. The caller's array reference is replaced by null, so
                // callers must test telegram for null before reading it; the original buffer is no
                // longer reachable through that variable.
                if (!result)
                {
                    telegram = null;
                }
                // Logging depends only on the reported count, not on result. Dump is given the
                // whole array, not just the first actualRecvSize bytes.
                if (actualRecvSize > 0)
                {
                    LogManager.Dump(LogManager.Level.INF, telegram);
                }
            }
        }

        /// <summary>
        /// SxRecvPort関数 
        /// レスポンス取得用のデータ送出と応答取得時に使用される関数。
        /// </summary>
        /// <param name="port">OpenPort関数の戻り値</param>
        /// <param name="telegram">受信バッファ</param>
        /// <param name="actualRecvSize">受信したデータのサイズ(受信確認に使用)</param> 
        public void Recv(IntPtr port, ref byte[] telegram, int size, ref int actualRecvSize)
        {
            // cbBuf comes from size instead of telegram.Length, so the caller can ask for fewer
            // bytes than the buffer holds. For example, a 256-byte array with size 16 asks for at
            // most 16 bytes. size must not exceed telegram.Length, because the library may write
            // up to cbBuf bytes into the array.
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                throw new InvalidOperationException("64Bit非対応");
            }
            else
            {
                //32bitの場合
                bool result = SxRecvPort32(port, telegram, size, ref actualRecvSize);
                // Same null-on-failure contract as the other Recv overload.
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
            // Calls SxReadPort32, which is the SxRecvPort entry point, with the full buffer
            // length. Apart from its name, it behaves like the three-argument Recv, including
            // nulling the buffer on failure.
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                throw new InvalidOperationException("64Bit非対応");
            }
            else
            {
                //32bitの場合
                bool result = SxReadPort32(port, telegram, telegram.Length, ref actualRecvSize);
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
        /// SendCancel
        /// 印刷要求を中止するときはSxSendCancel()をコールする
        /// 印刷要求が中止できたら Interrupt コードが返されます。
        /// hostName には、ホスト名( オープンしている (SxWritePort 発行中)時は、
        /// "") を指定して下さい。
        /// ～SxStartup--->～SxOpenPort--->～TcpSendCancel--->～SxClosePort--->
        /// ～SxCleanup～
        /// </summary>
        /// <param name="port">ホスト名、指定しない場合は ""</param>
        public void SendCancel(string port)
        {
            // Takes a host name string, not a port handle, and passes it as LPStr; a false result
            // throws.
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                throw new InvalidOperationException("64Bit非対応");
            }
            else
            {
                //32bitの場合
                bool result = SxSendCancel32(port);
                if (!result)
                {
                    throw new Exception("SendCancel失敗");
                }
            }
        }


        /// <summary>
        /// SetUseICMP
        /// 応答エラーの原因を判定するために今まで使用していた ICMP パケットを送出しな
        /// いようにsetする。
        /// ステータス要求( SxRecvPortで受信できるステータス)の応答がエラーになった場
        /// 合、通信エラーの原因の１つをping()で原因を判定するようにしています。
        /// しかし、応答エラーになった場合、特にオンラインではエラー応答情報が得られ
        /// る様にしているので、この ping()はほとんど必要なくなっています。
        /// どうしてもオフラインのステータスの精度を上けたい時は、ICMPをONにして下さい
        /// </summary>
        /// <param name="turnOn">true/false</param>
        public void SetUseICMP(bool turnOn)
        {
            // The bool is mapped to 1 or 0 because the native function takes an int flag.
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                throw new InvalidOperationException("64Bit非対応");
            }
            else
            {
                //32bitの場合
                bool result = SxSetUseICMP32(turnOn ? 1 : 0);
                if (!result)
                {
                    throw new Exception("SendCancel失敗");
                }
            }
        }
        /// <summary>
        /// SxGetError
        /// 動的リンクライブラリSxJcp32.dllから返却されたエラーコード
		/// を取得するのに使用します。
		/// エラーコードが返却された場合は、すぐにこの関数を使用して
		/// コードを取得することをお薦めします。
        /// </summary>
        /// <returns>エラーコード</returns>
        public int GetError(IntPtr handle)
        {

            // Apart from the bitness guard, this never throws and returns the native code
            // unchanged, so it can be called right after another method here reports a failure.
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                throw new InvalidOperationException("64Bit非対応");
            }
            else
            {
                //32bitの場合
                return SxGetError32(handle);
            }
        }

        /// <summary>
        /// Receives into a one-element temporary array, because the native function needs a byte
        /// buffer and the caller passes a single byte by ref.
        /// </summary>
        public void RecvOneByte(IntPtr port, ref byte telegram, ref int actualRecvSize)
        {
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                throw new InvalidOperationException("64Bit非対応");
            }
            else
            {
                //32bitの場合
                byte[] tmp = new byte[1];
                // A cbBuf of 1 limits the read to one byte.
                bool result = SxRecvPort32(port, tmp, 1, ref actualRecvSize);

                // Unlike Recv, a failed receive here throws instead of signalling through a null
                // buffer.
                if (!result)
                {
                    throw new Exception("RecvPort失敗");
                }

                // The caller's byte is assigned only when data arrived. With a zero count it keeps
                // its previous value, so callers should check actualRecvSize rather than the byte.
                if (actualRecvSize > 0)
                {
                    LogManager.Dump(LogManager.Level.INF, tmp);
                    telegram = tmp[0];
                }
            }
        }




        /// <summary>
        /// SxSendICMP
        /// LAN上のプリンタが物理的に接続できることを確認するためにICMPパケットを送ります
        /// （いわゆるping）
        /// </summary>
        /// <param name="port">ホスト名（IPアドレス）</param>
        /// <returns>true成功 false失敗</returns>
        public bool SendICMP(string port)
        {
            // Failure throws, so a normal return always yields true; the returned bool carries no
            // extra information in this class.
            if (System.Environment.Is64BitProcess)
            {
                //64bitの場合
                throw new InvalidOperationException("64Bit非対応");
            }
            else
            {
                //32bitの場合
                bool ret = SxSendICMP32(port);
                if (!ret)
                {
                    throw new Exception("SendICMP失敗");
                }
                return ret;
            }
        }

    }
}
