/*
 * Keeps one process-wide instance that registers and unregisters device information with a
 * PrinterController through a shared pipe client. GetMySoInformation builds or refreshes the
 * cached SoInformation for a device from its ConfigHolder settings. RegisterSO and UnregisterSO
 * wrap that information in a request and send it. CallBack receives the reply, records which
 * device paths are registered and stores the returned information. SetLogger must run first,
 * because the register, unregister and callback paths write to LogManager without a null check.
 */
using System;
using System.Collections.Generic;

using SharedObject;
 

namespace DorteTor.PointOfService.PosPrinterSO
{
    /// <summary>
    /// PrinterController連携関連クラス
    /// </summary>
    class ControllerRegister
    {
        /// <summary>SO登録が完了しているか</summary>
        public bool IsSoRegistered { get; set; }
        /// <summary>SO情報</summary>
        private static Dictionary<string, SharedObject.SoInformation> soInformation;
        /// <summary>登録完了デバイスパス</summary>
        private static HashSet<string> registeredPaths = new HashSet<string>();
        /// <summary>ロガー</summary>
        private NLogManager LogManager;
        /// <summary>接続クライアント</summary>
        private static SoRegisterObject.PipeClient client;

        /// <summary>
        /// ロガーの設定
        /// </summary>
        public void SetLogger(NLogManager logger)
        {
            this.LogManager = logger;
        }

        /// <summary>
        /// デバイスユーザ情報の生成
        /// </summary>
        public SharedObject.SoInformation GetMySoInformation(string DevicePath)
        {
           // The cache is static and created on first use, so all device paths share one
           // dictionary.
           if(soInformation == null)
           {
                soInformation = new Dictionary<string, SoInformation>();
           }

           // The key is the DevicePath held inside that ConfigHolder, not the argument itself.
           if(!soInformation.ContainsKey(ConfigHolder.Instance(DevicePath).DevicePath))
           {
               // SOID is the first 10 of the 32 hex digits that the "N" format gives for a new
               // GUID.
               soInformation.Add(ConfigHolder.Instance(DevicePath).DevicePath, new SharedObject.SoInformation()
               {
                   SOID = Guid.NewGuid().ToString("N").Substring(0, 10),
                   DeviceIF = new SharedObject.DeviceInterface
                   {
                       ConnectionIF = ConfigHolder.Instance(DevicePath).GetPrinterIF(),
                       SoType = SharedObject.SoType.POS,
                       Port = ConfigHolder.Instance(DevicePath).Port,
                       DevicePath = ConfigHolder.Instance(DevicePath).DevicePath,                       
                       Protocol = ConfigHolder.Instance(DevicePath).Protocol,
                       PrinterName = ConfigHolder.Instance(DevicePath).PrinterName,
                       VID = ConfigHolder.Instance(DevicePath).VID,
                       PID = ConfigHolder.Instance(DevicePath).PID
                   },
               });
           }
            else
           {
               // A cached Port may hold "port,extra". Only the first part is compared with the
               // configured Port. On a change, the first part is replaced, the second is kept and
               // any later parts are dropped. For example, a cached "COM3,9100" with a configured
               // "COM4" becomes "COM4,9100".
               string[] s = soInformation[ConfigHolder.Instance(DevicePath).DevicePath].DeviceIF.Port.Split(',');
               if (s[0] != ConfigHolder.Instance(DevicePath).Port)
               {
                   s[0] = ConfigHolder.Instance(DevicePath).Port;
                   if (s.Length > 1)
                   {
                       soInformation[ConfigHolder.Instance(DevicePath).DevicePath].DeviceIF.Port = s[0] + "," + s[1] ;
                   }
                   else
                   {
                       soInformation[ConfigHolder.Instance(DevicePath).DevicePath].DeviceIF.Port = s[0];
                   }
               }
               
           }   
           
           return soInformation[ConfigHolder.Instance(DevicePath).DevicePath];
        }
    

        /// <summary>
        /// SharedObject実装クラスのインスタンス
        /// </summary>
        public static ControllerRegister Instance
        {
            get
            {
                return controllerRegister;
            }
        }

        /// <summary>
        /// Instance作成用変数
        /// </summary>
        private static ControllerRegister controllerRegister = new ControllerRegister();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private ControllerRegister()
        {
            // The pipe client is taken from its own singleton once, when the static instance is
            // built.
            client = SoRegisterObject.PipeClient.Instance;
            this.IsSoRegistered = false;
        }

        /// <summary>
        /// SOの登録
        /// </summary>
        public void RegisterSO(string DevicePath)
        {
            // registeredPaths is updated only in CallBack, so a request already sent but not yet
            // acknowledged does not stop a second send.
            if(registeredPaths.Contains(DevicePath))
                this.LogManager.logger.Info("SO登録済み");
            else
            {
                // If building or sending the request fails, the device is unregistered and the
                // exception is rethrown to the caller.
                try
                {
                    this.LogManager.logger.Info("SO登録インスタンス送信");
                    var message = new SoRegisterObject.SoRegistrationRequest()
                    {
                        IsRegister = true,
                        soInformation = GetMySoInformation(DevicePath),
                    };

                    client.SendData(message);
                }
                catch(Exception e)
                {
                    this.LogManager.logger.Error(e);
                    this.UnregisterSO(DevicePath);
                    throw;
                }
            }            
        }

        /// <summary>
        /// SOの破棄
        /// </summary>
        public void UnregisterSO(string DevicePath)
        {
            // Returns without sending anything when no information is cached under this path.
            if(soInformation == null || !soInformation.ContainsKey(DevicePath)) return;

            try
            {
                this.LogManager.logger.Info("SO削除実行");
                var message = new SoRegisterObject.SoRegistrationRequest()
                {
                    IsRegister = false,
                    soInformation = GetMySoInformation(DevicePath),
                };

                client.SendData(message);
                // The cached entry is dropped after a send. The catch block also drops it when the
                // send fails.
                soInformation.Remove(DevicePath);
            }
            catch(Exception)
            {
                soInformation.Remove(DevicePath);
            }
        }

        /// <summary>
        /// コールバック
        /// </summary>
        public void CallBack(SoRegisterObject.SoRegistrationRequest data)
        {
            // IsSoRegistered is one flag for every device, so it reflects only the latest
            // callback.
            this.LogManager.logger.Info(data.IsOpened ? "SO登録完了" : "SO登録削除完了");
            this.IsSoRegistered = data.IsOpened;
            // registeredPaths is updated before the failure check below, so a rejected
            // registration still removes the path.
            if (data.IsOpened) registeredPaths.Add(data.soInformation.DeviceIF.DevicePath);
            else registeredPaths.Remove(data.soInformation.DeviceIF.DevicePath);
            // A register request that comes back not opened throws here, before the cache is
            // overwritten.
            if(!data.IsOpened && data.IsRegister) throw new Exception("SO registration failed due to PrinterController side error");
            // The indexer adds or replaces the entry with the information the controller returned.
            soInformation[data.soInformation.DeviceIF.DevicePath] = data.soInformation;
        }

    }
}
