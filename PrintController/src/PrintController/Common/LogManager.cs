/*
 * Sets up NLog in code and offers static helpers that log through one shared logger. The
 * constructor builds a configuration with a Shift-JIS daily file target named after the device
 * path and a Windows Application event log target, both taking Error and above, then installs it
 * as NLog's global configuration. The static methods log entry, exit, parameter and result lines
 * and hex dumps. Every Dump overload ends in the size-based overload, which formats the bytes.
 */
using System;
using NLog;
using NLog.Targets;
using NLog.Targets.Wrappers;
using NLog.Config;

namespace PrintController.Common
{
    /// <summary>
    /// ログを出力するクラス
    /// </summary>
    public class LogManager
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LogManager(string DevicePath)
        {
            LoggingConfiguration config = new LoggingConfiguration();

            // ファイル出力の作成
            FileTarget file = new FileTarget("file");
            // Code page 932 is Shift-JIS, so file text is written in that encoding.
            file.Encoding = System.Text.Encoding.GetEncoding(932);        // shift-jis
            file.Layout = @"${longdate} [${threadid:padding=2}] [${uppercase:${level:padding=-5}}] ${callsite}() - ${message}${exception:format=ToString}";
            // SharedObjectからExeファイルに移動したので、NLogのconfigでも${basedir}の意味が替わってしまう
            // InitApplとPrintControllerと同じにするため
            file.FileName = @"${basedir}/log/PrinterController_" + DevicePath + "${date:format=yyyyMMdd}.log";
            // Archive numbering is by date, and at most 30 archived files are kept.
            file.ArchiveNumbering = ArchiveNumberingMode.Date;
            file.ArchiveFileName = @"${basedir}/logs/PrinterController.log.{#}";
            file.ArchiveEvery = FileArchivePeriod.None;
            file.MaxArchiveFiles = 30;
            // Keeps the file handle open between writes instead of reopening it for each message.
            file.KeepFileOpen = true;
            AsyncTargetWrapper fileWrapper = new AsyncTargetWrapper();
            fileWrapper.WrappedTarget = file;
            fileWrapper.QueueLimit = 5000;
            fileWrapper.OverflowAction = AsyncTargetWrapperOverflowAction.Discard;
            SimpleConfigurator.ConfigureForTargetLogging(file);
            config.AddTarget(file);
            // Only Error and above, from any logger name, reaches the file.
            config.LoggingRules.Add(new LoggingRule("*", LogLevel.Error, file));      // アプリのエラー

            // NLogの内部エラーをイベントログに通知するための設定
            EventLogTarget eventlog = new EventLogTarget("eventlog");
            eventlog.Layout = @"${message}${newline}${exception:format=ToString}";
            // The event log entries use this source name in the Application log with event id
            // 1001.
            eventlog.Source = @"NLogNoConfigSample";
            eventlog.Log = "Application";
            eventlog.EventId = "1001";
            AsyncTargetWrapper eventlogWrapper = new AsyncTargetWrapper();
            eventlogWrapper.WrappedTarget = file;
            eventlogWrapper.QueueLimit = 5000;
            eventlogWrapper.OverflowAction = AsyncTargetWrapperOverflowAction.Discard;
            SimpleConfigurator.ConfigureForTargetLogging(eventlog);
            config.AddTarget(eventlog);
            config.LoggingRules.Add(new LoggingRule("*", LogLevel.Error, eventlog)); // NLogのエラー

            // Assigning the configuration makes NLog apply it to loggers that already exist,
            // including the static logger below.
            NLog.LogManager.Configuration = config;
        }

        ~LogManager()
        {
        }

        /// <summary>
        /// メソッド開始ログ
        /// </summary>
        /// <param name="NAME">関数名</param>
        public static void ENTERIN(string NAME)
        {
            logger.Info("Enter   " + NAME);
        }

        /// <summary>
        /// メソッド終了ログ
        /// </summary>
        /// <param name="NAME">関数名</param>
        public static void EXIT(string NAME)
        {
            logger.Info("Exit    " + NAME);
        }

        /// <summary>
        /// パラメータログ
        /// </summary>
        /// <param name="PRM">関数呼出し時のパラメータ</param> 
        public static void PARAM(string PRM)
        {
            logger.Info("Param   " + PRM);
        }

        /// <summary>
        /// 戻り値ログ
        /// </summary>
        /// <param name="RET">関数戻り値</param>
        public static void RESULT(string RET)
        {
            logger.Info("Result  " + RET);
        }

        /// <summary>
        /// Created when the type is initialised and shared by every static method, so the helpers
        /// can be called without an instance.
        /// </summary>
        public static Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Chooses which logger method Dump uses: Info, Error or Trace.
        /// </summary>
        public enum Level
        {
            INF,     // Info
            ERR,     // Error
            TRC,     // Trace
        }
        /// <summary>
        /// 受信データ、送信データを16進ダンプにして出力する。
        /// </summary>
        /// <param name="data">出力するデータ</param>
        public static void Dump(Level level, byte[] data, int start, int end, string ModuleName)
        {
            switch (level)
            {
            case Level.ERR:
                logger.Error(ModuleName);
                break;
            case Level.INF:
                logger.Info(ModuleName);
                break;
            case Level.TRC:
                logger.Trace(ModuleName);
                break;
            }

            // end is exclusive; for example, start 4 and end 10 copy the 6 bytes data[4] to
            // data[9] into a new array, whose offsets restart at 0000.
            byte[] OUTPUT = new byte[end - start];
            Array.Copy(data, start, OUTPUT, 0, end - start);
            Dump(level, OUTPUT);
        }
        public static void Dump(Level level, byte[] data, string ModuleName)
        {
            switch (level)
            {
            case Level.ERR:
                logger.Error(ModuleName);
                break;
            case Level.INF:
                logger.Info(ModuleName);
                break;
            case Level.TRC:
                logger.Trace(ModuleName);
                break;
            }
            // Dumps the whole array after the module name has been logged at the same level.
            Dump(level, data, data.Length);
        }
        public static void Dump(Level level, byte[] data)
        {
            Dump(level, data, data.Length);
        }
        public static void Dump(Level level, byte[] data, int size)
        {
            int length = size;
            System.Text.StringBuilder DATA = new System.Text.StringBuilder();

            DATA.Append("\n    Addr : +0 +1 +2 +3 +4 +5 +6 +7 +8 +9 +A +B +C +D +E +F\n");
            DATA.Append("    -------------------------------------------------------\n");

            // One row per 16 bytes; for size 20, i runs 0 and 1, row 0 shows 16 bytes and row 1
            // shows 4. For size 32, i also reaches 2, and that row has sizeTmp 0, so it holds only
            // its address.
            for (int i = 0; i <= length / 16; i++)
            {
                // The offset is written as four hex digits, for example 0010 for row 1.
                DATA.Append(string.Format("    {0:X4} :", i * 16));

                int sizeTmp = length - (16 * i);

                if (sizeTmp >= 16)
                {
                    sizeTmp = 16;
                }

                // Positions past the data get three spaces, so the character column lines up on
                // short rows.
                for (int j = 0; j < 16; j++)
                {
                    if (j >= sizeTmp)
                    {
                        DATA.Append("   ");
                    }
                    else
                    {
                        DATA.Append(string.Format(" {0:X2}", data[16 * i + j]));
                    }
                }

                char[] asciiChar = new char[32];

                for (int j = 0; j < sizeTmp; j++)
                {
                    // Each byte becomes a char one for one, so multi-byte Shift-JIS text is not
                    // decoded here.
                    char chAsc = (char)data[i * 16 + j];

                    switch (chAsc)
                    {
                    // NUL, LF and CR are shown as '.' so they cannot break the dump's layout.
                    case '\0':
                    case '\n':
                    case '\r':
                        chAsc = '.';
                        break;
                    }

                    asciiChar[j] = chAsc;
                }

                DATA.Append("   " + new string(asciiChar));

                DATA.Append("\n");
            }

            DATA.Append("\n");

            // The whole dump goes out as one message at the chosen level.
            switch (level)
            {
            case Level.INF:
                logger.Info(DATA.ToString());
                break;
            case Level.ERR:
                logger.Error(DATA.ToString());
                break;
            case Level.TRC:
                logger.Trace(DATA.ToString());
                break;
            }
        }
    }
}
