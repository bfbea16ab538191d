/*
 * Receives SO registration and unregistration requests from the SoRegisterObject self-host and
 * applies them to InstanceHolder and DeviceManager. Start subscribes Receive and starts the host;
 * Close unsubscribes and closes it. Each request is answered by returning the same object, with
 * IsOpened set when a new registration is processed.
 */
using PrintController.Common;
using PrintController.Device;
using RequestObject;
using SharedObject;
using SoRegisterObject;
using System;
using System.Collections.Concurrent;
using System.ServiceModel;

namespace PrintController
{
    /// <summary>
    /// SO登録サーバクラス
    /// </summary>
    class SoRegisterServer
    {
        private SoRegisterObject.SelfHost host;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SoRegisterServer() { }


        /// <summary>
        /// サーバー起動
        /// </summary>
        public void Start(string DevicePath)
        {
            // The handler is attached before host.Start, so it is already in place once the host
            // accepts requests. On failure the exception is logged and rethrown, and the handler
            // stays attached.
            host = SoRegisterObject.SelfHost.Instance;
            host.OnDataReceive += Receive;
            try
            {
                host.Start(DevicePath);
                LogManager.logger.Info("SO登録待受開始");
            }
            catch (Exception e)
            {
                LogManager.logger.Error(e);
                throw;
            }
        }


        public void Close()
        {
            host.OnDataReceive -= Receive;
            host.Close();
        }


        /// <summary>
        /// 受信時のコールバック
        /// </summary>
        /// <param name="soData"></param>
        private SoRegistrationRequest Receive(SoRegistrationRequest soData)
        {
            LogManager.logger.Info("SO登録オブジェクト受信");
            LogManager.logger.Info(" ID: {0}", soData.soInformation.SOID);
            LogManager.logger.Info(" IsOpened: {0}", soData.IsOpened);
            LogManager.logger.Info(" IsRegister: {0}", soData.IsRegister);
            LogManager.logger.Info(" ConnectionIF : {0}", soData.soInformation.DeviceIF.ConnectionIF.ToString());
            LogManager.logger.Info(" PrinterName : {0}", soData.soInformation.DeviceIF.PrinterName);
            LogManager.logger.Info(" Protocol : {0}", soData.soInformation.DeviceIF.Protocol);
            LogManager.logger.Info(" Port : {0}", soData.soInformation.DeviceIF.Port);
            LogManager.logger.Info(" DevicePath : {0}", soData.soInformation.DeviceIF.DevicePath.ToString());
            LogManager.logger.Info(" VID : {0}", soData.soInformation.DeviceIF.VID);
            LogManager.logger.Info(" PID : {0}", soData.soInformation.DeviceIF.PID);

            if (soData.IsRegister)
            {
                // An SOID that is already registered is treated as an update of its device
                // address. The request is returned without changing IsOpened.
                if (InstanceHolder.Instance.IsDuplicateSOInfomaition(soData.soInformation))
                {
                    InstanceHolder.Instance.UpdateSOInfomation(soData.soInformation);
                    return soData;
                }

                // AddSoInformation throws InvalidOperationException if the SOID appeared after the
                // duplicate check. The request then comes back with IsOpened false, and no printer
                // instance is created.
                try
                {
                    InstanceHolder.Instance.AddSoInformation(soData.soInformation);
                }
                catch (InvalidOperationException)
                {
                    soData.IsOpened = false;
                    return soData;
                }
                // The printer instance is created only after the SO is in the registry.
                DeviceManager.Instance.CreatePrinterInstance(soData.soInformation);
                soData.IsOpened = true;
                return soData;
                
            }
            else
            {
                // Unregistration returns the request whether or not the SOID was registered;
                // device cleanup still runs inside RemoveSoInformation.
                InstanceHolder.Instance.RemoveSoInformation(soData.soInformation);
                return soData;
            }

        }
    }
}
