/*
 * Runs one controller process per device path, which is given as the first argument. Main sets up
 * logging, stops if another process holds the mutex named by that path, and starts the SO
 * registration server, the request receiver and the response-sending thread. It then loops on this
 * thread, handling queued requests and reading every opened device. When no device is open and no
 * registration is signalled within five seconds, the loop ends and the servers are shut down.
 */
using System;
using System.IO.Ports;
using System.Threading;
using PrintController;
using PrintController.Common;
using PrintController.Device;
using SoRegisterObject;
using SharedObject;
using System.Net.NetworkInformation;
using System.Linq.Expressions;
using RequestObject;
using System.Collections.Concurrent;
using PrintController.App;

namespace PrinterController
{
    /// <summary>
    /// メインクラス
    /// </summary>
    class Program
    {
        private static SoRegisterServer registerServer = null;

        private static RequestReceiver printerIpcServer = null;

        private static PrintController.Common.ResponseSendThread responseSendThread = null;

        /// <summary>
        /// Kept in a static field so the named mutex stays owned for as long as the controller
        /// runs.
        /// </summary>
        private static Mutex mutex;

        private static string DevicePath = "";

        ~Program()
        {
            mutex.Close();
        }


        /// <summary>
        /// アプリ二重起動チェック
        /// </summary>
        /// <param name="mutexName">mutex名</param>
        /// <returns>true is 重複</returns>
        private static bool CheckDupulicate(string mutexName)
        {
            // The device path is the mutex name, so only one process at a time can own it for a
            // given path.
            mutex = new Mutex(false, mutexName);
            bool hasHandle = false;
            try
            {
                try
                {
                    // A zero timeout returns at once, reporting whether ownership was taken.
                    hasHandle = mutex.WaitOne(0, false);
                }
                catch (AbandonedMutexException)
                {
                    // An abandoned mutex means the previous owner exited without releasing it. The
                    // wait still grants ownership, so this counts as acquired.
                    hasHandle = true;
                }
                if (!hasHandle)
                {
                    // Another process owns the mutex, so the handle is released and false is
                    // returned; true means this process now owns it.
                    mutex.Close();
                    return false;
                }
            }
            finally
            {
            }

            return true;
        }


        /// <summary>
        /// Entry point
        /// </summary>
        static void Main(string[] args)
        {
            try
            {
                if (args.Length > 0)
                {
                    DevicePath = args[0];
                }
                // Created before the first LogManager.logger call below.
                new LogManager(DevicePath);

                if (!CheckDupulicate(DevicePath))
                {
                    LogManager.logger.Error("同一IFのContorollerが起動している。");
                    return;
                }

                // From this call, a CommunicationException is only logged, while other failures
                // reach the catch below and end Main. StartRequestReceiver swallows every
                // exception.
                StartSoRegisterServer(DevicePath);
                StartRequestReceiver();
                StartResponseSendThread();
            }
            catch (Exception e)
            {
                LogManager.logger.Error(e);
                LogManager.logger.Error("例外発生のため、PrinterController停止");
                return;
            }

            while (true)
            {
                // Waits only while nothing is open. A SORegistNotify signal lets the loop
                // continue; a five-second timeout with no device breaks out and shuts the
                // controller down.
                if (DeviceManager.Instance.OpenedDevices.Count == 0)
                {
                    int timeout = 5000;
                    if (!DeviceManager.Instance.SORegistNotify.WaitOne(timeout)) { break; }
                }

                // Queued requests are handled before devices are read, all on this thread.
                if (DeviceManager.Instance.CountRequest() > 0)
                {
                    DeviceManager.Instance.DoRequestAllDevice();
                }

                DeviceManager.Instance.ReadAllDevice();

                // This auto-reset handle is set by RequestReceiver. A pending signal returns at
                // once and is consumed; otherwise the call waits 1 ms, which keeps the loop from
                // spinning while still reacting quickly to new requests.
                RequestReceiver.request_ewh.WaitOne(1);
            }

            // StopRequestReceiver rethrows its exceptions, unlike the other two stop methods.
            StopSoRegisterServer();
            StopRequestReceiver();
            StopResponseSendThread();
            LogManager.logger.Error("SOの登録が解除されたためPrinterController停止");
        }

        /// <summary>
        /// SO登録サーバ起動
        /// </summary>
        private static void StartSoRegisterServer(string IF)
        {
            try
            {
                LogManager.logger.Info("SO登録サーバ起動");

                registerServer = new SoRegisterServer();
                registerServer.Start(IF);

                LogManager.logger.Info("SO登録サーバ起動成功");
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // A CommunicationException is taken as a duplicate launch and is not rethrown, so
                // Main carries on with the other servers.
                LogManager.logger.Error(e);
                LogManager.logger.Error("SO登録サーバ起動失敗: 重複起動検知");
            }
            catch (Exception e)
            {
                LogManager.logger.Error(e);
                LogManager.logger.Error("SO登録サーバ起動失敗: 原因不明");
                throw;
            }
        }

        /// <summary>
        /// リクエスト受信サーバ起動
        /// </summary>
        private static void StartRequestReceiver()
        {
            try
            {
                LogManager.logger.Info("リクエスト受信サーバ起動");

                printerIpcServer = new RequestReceiver();
                // Exceptions are logged and not rethrown, so the controller keeps running even
                // without the request server.
                printerIpcServer.Start(DevicePath);

                LogManager.logger.Info("リクエスト受信サーバ起動成功");
            }
            catch (Exception e)
            {
                LogManager.logger.Error(e);
                LogManager.logger.Error("リクエスト受信サーバ起動失敗: 原因不明");
            }
        }

        /// <summary>
        /// レスポンス送信スレッド起動
        /// </summary>
        private static void StartResponseSendThread()
        {
            try
            {
                LogManager.logger.Info("レスポンス送信スレッド起動");

                responseSendThread = new ResponseSendThread();
                // Created as a foreground thread (the Thread default), so the process does not
                // exit until Exec returns.
                var thread = new Thread(responseSendThread.Exec);
                thread.Start();

                LogManager.logger.Info("レスポンス送信スレッド起動成功");
            }
            catch (Exception e)
            {
                LogManager.logger.Error("レスポンス送信スレッド例外発生");
                LogManager.logger.Error(e);
                throw;
            }
        }


        /// <summary>
        /// SO登録サーバ終了
        /// </summary>
        private static void StopSoRegisterServer()
        {
            try
            {
                LogManager.logger.Info("SO登録サーバ終了");

                // registerServer is assigned before Start is called, so it is not null here even
                // if startup logged a CommunicationException.
                registerServer.Close();

                LogManager.logger.Info("SO登録サーバ終了成功");
            }
            catch (Exception e)
            {
                LogManager.logger.Error(e);
                LogManager.logger.Error("SO登録サーバ終了失敗: 原因不明");
            }
        }

        /// <summary>
        /// リクエスト受信サーバ終了
        /// </summary>
        private static void StopRequestReceiver()
        {
            try
            {
                LogManager.logger.Info("リクエスト受信サーバ終了");

                printerIpcServer.Close();

                LogManager.logger.Info("リクエスト受信サーバ終了成功");
            }
            catch (Exception e)
            {
                LogManager.logger.Error(e);
                LogManager.logger.Error("リクエスト受信サーバ終了失敗: 原因不明");
                throw;
            }
        }

        /// <summary>
        /// レスポンス送信スレッド終了
        /// </summary>
        private static void StopResponseSendThread()
        {
            LogManager.logger.Info("レスポンス送信スレッド終了");
            // Only sets the flag; the thread is not joined or waited for here.
            responseSendThread.terminate_flg = true;
        }
    }
}
