/*
 * Sets up NLog output for one log name and writes formatted entries to it. The constructor takes
 * the shared NLog configuration, or a new one if none exists, and turns the level string into 0, 1
 * or 2. It then adds a file target with its rule plus event log and console rules, re-applies the
 * configuration and fetches a logger named after the folder-and-file path. ENTERIN, EXIT, PARAM
 * and RESULT write tagged Info lines through that logger, and the Dump overloads turn byte arrays
 * into a hex-and-text table logged at a chosen level. The configuration is held in a static field,
 * so each new instance adds to the targets and rules already there.
 */
using System;
using System.Linq;
using System.Text;
using NLog;
using DorteTor.PointOfService.PosPrinterSO;
using System.Runtime.InteropServices;
using NLog.Config;
using NLog.Targets;
using System.Diagnostics;

namespace DorteTor.PointOfService.PosPrinterSO
{
    public class NLogManager
    {
        /// <summary>
        /// Chooses which logger method (Info, Error or Trace) the Dump overloads call; its numbers
        /// are unrelated to the 0 to 2 setting parsed from the level string, where 1 means Trace to
        /// Error and 2 means Error and Fatal.
        /// </summary>
        public enum Level
        {
            INF = 0,
            ERR = 1,
            TRC = 2,
        }

        /// <summary>
        /// Assigned only at the end of the constructor, to the logger named folder + "\\" +
        /// fileName, which is also the logger name the file and event log rules match; the write
        /// methods use it directly.
        /// </summary>
        public Logger logger;
        /// <summary>
        /// Static, so every instance works on the same configuration object; the constructor
        /// reloads it from NLog.LogManager.Configuration when one exists, so rules added by earlier
        /// instances are kept.
        /// </summary>
        private static LoggingConfiguration conf;
        #region コンストラクタ
        /// <summary>
        /// NLogマネージャーのコンストラクタ
        /// </summary>
        /// <param name="fileName">出土するログファイル名</param>
        /// <param name="folder">出土するログファイルを格納したフォルダ</param>
        /// <param name="loglevelStr"></param>
        public NLogManager(string fileName, string folder, string loglevelStr)
        {
            // 設定オブジェクトを再生成するのを防ぐ
            if (NLog.LogManager.Configuration == null)
            {
                // 設定情報を生成
                conf = new NLog.Config.LoggingConfiguration();
            }
            else
            {
                // 設定オブジェクトを読み込む
                conf = NLog.LogManager.Configuration;
            }
            // ログレベルをパースして数値を取得
            int loglevel = ParseLogLevel(loglevelStr);
            // ファイルパスを作成
            string filePath = folder + "\\" + fileName;

            // ファイルログを設定
            ConfigureFileLog(filePath, loglevel);
            // イベントログを設定
            ConfigureEventLog(filePath, loglevel);

            // ロガーの設定を有効化
            // ここで書いて有効化しないと設定ファイルが書きだされない
            NLog.LogManager.Configuration = conf;

            // 作成したロガーを取得して自分のフィールドに設定
            logger = NLog.LogManager.GetLogger(filePath);
        }
        #endregion
        #region デストラクタ
        /// <summary>
        /// NLogマネージャーのデストラクタ
        /// </summary>
        ~NLogManager()
        {
        }
        #endregion
        #region ENTERIN
        /// <summary>
        /// 関数開始ログを書く(Info)
        /// </summary>
        /// <param name="NAME">関数名</param>
        public void ENTERIN(string NAME)
        {
            // The tag is padded to eight characters, as in EXIT, PARAM and RESULT, so the names
            // line up after the tag in the log.
            logger.Info("Enter   " + NAME);
        }
        #endregion
        #region EXIT
        /// <summary>
        /// 関数終了ログを書く(Info)
        /// </summary>
        /// <param name="NAME">関数名</param>
        public void EXIT(string NAME)
        {
            logger.Info("Exit    " + NAME);
        }
        #endregion
        #region PARAM
        /// <summary>
        /// パラメータログを書く(Info)
        /// </summary>
        /// <param name="PRM">記録するパラメータ</param>
        public void PARAM(string PRM)
        {
            logger.Info("Param   " + PRM);
        }
        #endregion
        #region RESULT
        /// <summary>
        /// リザルトログを書く(Info)
        /// </summary>
        /// <param name="RET">記録する結果</param>
        public void RESULT(string RET)
        {
            logger.Info("Result  " + RET);
        }
        #endregion
        #region ConfigureFileLog
        /// <summary>
        /// NLogのファイルログ設定を行う
        /// </summary>
        /// <param name="filePath">出力するログファイルのファイルパス</param>
        /// <param name="loglevel">設定するログレベル</param>
        private void ConfigureFileLog(string filePath, int loglevel)
        {
            // ファイルログのターゲットを作成
            FileTarget fileTarget = new FileTarget(filePath);
            // ターゲット名を設定
            fileTarget.Name = filePath;
            // ログ出力のエンコーディングを設定
            fileTarget.Encoding = Encoding.GetEncoding("shift-jis");
            // ログのレイアウトを設定
            fileTarget.Layout = "${longdate} [${threadid:padding=2}] [${uppercase:${level:padding=-5}}] ${callsite}() - ${message}${exception:format=ToString}";
            // ログファイルの名称を設定
            fileTarget.FileName = filePath + "_${date:format=yyyyMMdd}.log";
            // アーカイブ管理方法を日付に設定
            fileTarget.ArchiveNumbering = NLog.Targets.ArchiveNumberingMode.Date;
            // アーカイブファイルの名称を設定
            fileTarget.ArchiveFileName = filePath + ".log.{#}";
            // ログファイルのアーカイブ条件を作成単位に設定
            fileTarget.ArchiveEvery = NLog.Targets.FileArchivePeriod.None;
            // 保存可能なログファイル数を設定
            fileTarget.MaxArchiveFiles = 30;
            // 排他制御を行う
            fileTarget.KeepFileOpen = true;

            // 同期・非同期処理の設定を作成
            NLog.Targets.Wrappers.AsyncTargetWrapper asyncWrapper = new NLog.Targets.Wrappers.AsyncTargetWrapper();
            asyncWrapper.WrappedTarget = fileTarget;    // ファイルログに対して同期・非同期処理を行うように設定
            asyncWrapper.QueueLimit = 5000;             // 同期・非同処理の制限個数を設定
            // 非同期処理が制限を超えた場合の動きを破棄に設定
            asyncWrapper.OverflowAction = NLog.Targets.Wrappers.AsyncTargetWrapperOverflowAction.Discard;
            // 簡易的なロガー設定を使う場合に便利な、ロガーとターゲットファイルのバインドメソッド
            NLog.Config.SimpleConfigurator.ConfigureForTargetLogging(fileTarget);

            // ログの設定情報にターゲットを追加
            conf.AddTarget(filePath, fileTarget);
            // ログの設定情報にルールを追加
            switch (loglevel)
            {
                // Each rule here matches only the logger named filePath, so this file receives
                // just this instance's events. The file is named filePath plus "_", the current
                // yyyyMMdd date and ".log", so a new file starts each day, written in Shift-JIS
                // with at most 30 archives kept.
                case 0:
                    // ログを実施しない
                    conf.LoggingRules.Add(new LoggingRule(filePath, LogLevel.Off, LogLevel.Off, fileTarget));
                    break;
                // Level 1 covers Trace through Error; Fatal events fall outside this range and are
                // not written to the file.
                case 1:
                    // 全部のログを記録
                    conf.LoggingRules.Add(new LoggingRule(filePath, LogLevel.Trace, LogLevel.Error, fileTarget));
                    break;
                // Level 2 keeps only Error and Fatal events.
                case 2:
                    // 本番環境向け。普段はエラーだけを記録するが、結合試験などでは、エラー以外を出力するように、App.configの設定を変更する。
                    conf.LoggingRules.Add(new LoggingRule(filePath, LogLevel.Error, LogLevel.Fatal, fileTarget));
                    break;
            }
        }
        #endregion
        #region ConfigureEventLog
        /// <summary>
        /// NLogのイベントログ設定を行う
        /// </summary>
        /// <param name="filePath">出力するログファイルのファイルパス</param>
        /// <param name="loglevel">設定するログレベル</param>
        private void ConfigureEventLog(string filePath, int loglevel)
        {
            // イベントログターゲットを作成
            NLog.Targets.EventLogTarget eventLogTarget = new NLog.Targets.EventLogTarget("eventlog");
            // ログのレイアウトを設定
            eventLogTarget.Layout = "${message}${newline}${exception:format=ToString}";
            // ソースを設定
            eventLogTarget.Source = "NLogNoConfigSample";
            // ログ名を設定
            eventLogTarget.Log = "Application";
            // イベントIDを設定
            eventLogTarget.EventId = "1001";

            // イベントログターゲットを追加
            conf.AddTarget(eventLogTarget);

            // コンソールログターゲットを作成
            NLog.Targets.ConsoleTarget consoleTarget = new NLog.Targets.ConsoleTarget("logconsole");

            // ログの設定情報にルールを追加
            switch (loglevel)
            {
                // The event log rule is limited to the filePath logger like the file rule, while
                // the console rule uses the "*" pattern and so matches every logger; since the
                // configuration is shared, each new instance adds one more console rule.
                case 0:
                    // ログを実施しない
                    conf.LoggingRules.Add(new LoggingRule(filePath, LogLevel.Off, LogLevel.Off, eventLogTarget));
                    conf.AddRule(LogLevel.Off, LogLevel.Off, consoleTarget, "*");
                    break;
                case 1:
                    // 全部のログを記録
                    conf.LoggingRules.Add(new LoggingRule(filePath, LogLevel.Trace, LogLevel.Error, eventLogTarget));
                    // At level 1 the console rule passes Trace to Error from every logger in the
                    // shared configuration, including loggers created outside this class.
                    conf.AddRule(LogLevel.Trace, LogLevel.Error, consoleTarget, "*");
                    break;
                case 2:
                    // 本番環境向け。普段はエラーだけを記録するが、結合試験などでは、エラー以外を出力するように、App.configの設定を変更する。
                    conf.LoggingRules.Add(new LoggingRule(filePath, LogLevel.Error, LogLevel.Fatal, eventLogTarget));
                    conf.AddRule(LogLevel.Error, LogLevel.Fatal, consoleTarget, "*");
                    break;
            }


        }
        #endregion
        #region ParseLogLevel
        /// <summary>
        /// ログレベルの記録された文字列を数値に変換
        /// </summary>
        /// <param name="loglevel">ログレベルの文字列</param>
        /// <returns>数値化したログレベル</returns>
        private int ParseLogLevel(string loglevel)
        {
            // ログレベルの文字列を数値に変換する
            int loglevelint;
            // Text that is not an integer, such as "abc", gives 0; "5" or "-1" parse but fall
            // outside 0 to 2 and also give 0, so any bad setting turns this logger's output off.
            if (!int.TryParse(loglevel, out loglevelint))
            {
                // パース失敗の場合は何もログを出さないに設定
                return 0;
            }
            // パースできた場合は、現在の値が有効か判定
            if ((0 <= loglevelint) && (loglevelint <= 2))
            {
                // 有効な値の場合はそのまま返す
                return loglevelint;
            }
            else
            {
                // 無効な値の場合は何もログを出さないに設定
                return 0;
            }
        }
        #endregion
        #region Dump
        /// <summary>
        /// バイトデータを16進数でダンプ
        /// </summary>
        /// <param name="level">ログレベル</param>
        /// <param name="data">バイトデータ</param>
        /// <param name="start">開始バイト</param>
        /// <param name="end">終了バイト</param>
        /// <param name="ModuleName">モジュール名</param>
        public void Dump(Level level, byte[] data, int start, int end, string ModuleName)
        {
            // Writes the module name as its own entry at the same level before the dump table; a
            // Level value outside INF, ERR and TRC skips this line.
            switch (level)
            {
                case Level.ERR:
                    // エラーダンプ
                    logger.Error(ModuleName);
                    break;
                case Level.INF:
                    // 情報ダンプ
                    logger.Info(ModuleName);
                    break;
                case Level.TRC:
                    // トレースダンプ
                    logger.Trace(ModuleName);
                    break;
            }
            // end is exclusive: start 2 and end 6 copy the four bytes at indices 2 to 5. An end
            // below start gives a negative size and the array creation throws, and a range outside
            // data makes Array.Copy throw.
            byte[] subData = new byte[end - start];
            Array.Copy(data, start, subData, 0, end - start);
            // ダンプ実施
            Dump(level, subData);
        }
        /// <summary>
        /// バイトデータを16進数でダンプ
        /// </summary>
        /// <param name="level">ログレベル</param>
        /// <param name="data">バイトデータ</param>
        public void Dump(Level level, byte[] data)
        {
            // Dumps the whole array; no module name line is written.
            Dump(level, data, data.Length);
        }
        /// <summary>
        /// バイトデータを16進数でダンプ
        /// </summary>
        /// <param name="level">ログレベル</param>
        /// <param name="data">バイトデータ</param>
        /// <param name="ModuleName">モジュール名</param>
        public void Dump(Level level, byte[] data, string ModuleName)
        {
            // Same as the range overload, but the entire array is dumped after the name line,
            // without copying.
            switch (level)
            {
                case Level.ERR:
                    // エラーダンプ
                    logger.Error(ModuleName);
                    break;
                case Level.INF:
                    // 情報ダンプ
                    logger.Info(ModuleName);
                    break;
                case Level.TRC:
                    // トレースダンプ
                    logger.Trace(ModuleName);
                    break;
            }
            // ダンプ実施
            Dump(level, data, data.Length);
        }
        /// <summary>
        /// バイトデータを16進数でダンプ
        /// </summary>
        /// <param name="level">ログレベル</param>
        /// <param name="data">バイトデータ</param>
        /// <param name="size">バイトデータのサイズ</param>
        public void Dump(Level level, byte[] data, int size)
        {
            int n;
            int iMax = size;

            StringBuilder sb = new StringBuilder();

            // Starting with a newline puts the table below the layout prefix (date, thread, level,
            // callsite) of the log entry.
            sb.Append("\n");
            // The offsets +0 to +F match the k index of each hex slot in a row.
            sb.Append("    Addr : +0 +1 +2 +3 +4 +5 +6 +7 +8 +9 +A +B +C +D +E +F\n");
            sb.Append("    -------------------------------------------------------\n");
            // Each row covers 16 bytes and the loop runs iMax / 16 + 1 times. For size 20 that is
            // rows 0000 and 0010, the second holding 4 bytes and 12 blank slots. For size 16 the
            // second row has nest 0 and shows only its address and blanks. A size larger than
            // data.Length makes the indexing throw.
            for (n = 0; n <= iMax / 16; n++)
            {
                // アドレス表示部16バイト分を作成
                sb.Append(string.Format("    {0:X4} :", n * 16));
                // 今の行で表示したい残りのバイトサイズを計算
                int nest = iMax - (16 * n);
                // 今の行で表示したい残りのバイトサイズが16バイトを超える場合は16バイトに変更
                if (nest >= 16) nest = 16;
                // Each byte takes three characters (a space plus two hex digits) and each missing
                // byte three spaces, so the text column starts at the same place on every row.
                for (int k = 0; k < 16; k++)
                {
                    // 今の行で16バイトまで表示したいバイトが残っている場合
                    if (k < nest)
                    {
                        // 16進数を追加
                        sb.Append(string.Format(" {0:X2}", data[16 * n + k]));
                    }
                    else
                    {
                        // 16バイト文字列が足りない分は
                        sb.Append("   ");
                    }
                }

                // The text column holds only the nest characters of this row. Slots at index nest
                // and above are not appended.
                char[] chars = new char[32];
                for (int k = 0; k < nest; k++)
                {
                    // The cast maps each byte to the char with the same code (0 to 255), so bytes
                    // above 0x7F appear as Latin-1 characters.
                    char c = (char)data[(n * 16) + k];
                    switch (c)
                    {
                        // Only NUL, LF and CR are replaced by '.', which keeps each row on one
                        // line; other control bytes such as tab are written as they are.
                        case '\0':
                        case '\n':
                        case '\r':
                            c = '.';
                            break;
                    }

                    chars[k] = c;
                }

                // 16バイト文字列を追加
                sb.Append("   " + new string(chars, 0, nest));
                // 改行コードを追加
                sb.Append("\n");

            }
            // The closing newline separates the table from whatever the layout appends after the
            // message.
            sb.Append("\n");

            // ダンプ情報をログに出力する
            switch (level)
            {
                // The whole table goes out as one log event at the chosen level, so its rows stay
                // together in the file; a Level value outside INF, ERR and TRC writes nothing.
                case Level.INF:
                    // 情報ダンプ
                    logger.Info(sb.ToString());
                    break;
                case Level.ERR:
                    // エラーダンプ
                    logger.Error(sb.ToString());
                    break;
                case Level.TRC:
                    // トレースダンプ
                    logger.Trace(sb.ToString());
                    break;
            }
        }
        #endregion
    }
}
