/*
 * Keeps the process-wide registry of connected SOs, keyed by SOID, and links it to the printers
 * held by DeviceManager. Registration adds or replaces entries. Removal drops the entry and then,
 * found or not, detaches the SO from opened printers and closes and removes the first printer left
 * with no SOs. The single instance is created eagerly and the dictionary is static, so every
 * caller shares one set.
 */
using SharedObject;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using PrintController.Common;
using PrintController.Device;
using PrintController.App;

namespace PrintController
{
    /// <summary>
    /// インスタンスホルダクラス
    /// </summary>
    public class InstanceHolder
    {
        /// <summary>
        /// Created during type initialisation, so Instance never returns null.
        /// </summary>
        private static InstanceHolder instanceHolder = new InstanceHolder();

        public static InstanceHolder Instance
        {
            get
            {
                return instanceHolder;
            }
        }
        

        /// <summary>
        /// Single add, remove and replace operations are atomic here, but the check-then-act pairs
        /// callers build from them (duplicate check, then add) are not atomic together.
        /// </summary>
        private static ConcurrentDictionary<String, SoInformation> connectedSOs = new ConcurrentDictionary<string, SoInformation>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private InstanceHolder() { }

        /// <summary>
        /// SO登録情報登録
        /// </summary>
        public void AddSoInformation(SoInformation soInformation)
        {
            LogManager.logger.Info("SO登録実行");

            // TryAdd fails when the SOID is already present. The InvalidOperationException thrown
            // below lets SoRegisterServer answer with IsOpened false.
            if (connectedSOs.TryAdd(soInformation.SOID, soInformation))
            {
                LogManager.logger.Info("SO登録成功: " + soInformation.SOID);
            }
            else
            {
                LogManager.logger.Error("SO登録失敗: " + soInformation.SOID);
                throw new InvalidOperationException("SO登録済みで失敗");
            }
        }

        /// <summary>
        /// SO登録情報削除
        /// </summary>
        public void RemoveSoInformation(SoInformation port)
        {
            LogManager.logger.Info("SO削除実行");
            try
            {
                SoInformation port2;
                if (connectedSOs.TryRemove(port.SOID, out port2))
                {
                    LogManager.logger.Info("SO削除成功: " + port.SOID);
                    return;
                }
            }
            finally
            {
                // The finally block runs on both the early return after a successful removal and
                // the not-found path, so printer cleanup happens even for an unknown SOID. The
                // printer instance is removed only when a device was actually closed.
                if (CloseUnusedDevice(port))
                {
                    DeviceManager.Instance.RemovePrinterInstance(port);
                }
            }
            // Reached only when TryRemove found no entry.
            LogManager.logger.Error("SO未登録のため、SO削除失敗");
        }

        public bool IsDuplicateSOInfomaition(SoInformation soInformation)
        {
            return connectedSOs.ContainsKey(soInformation.SOID);
        }

        public void UpdateSOInfomation(SoInformation soInformation)
        {
            LogManager.logger.Info("上記内容でSOInfomationの情報を更新");

            // The indexer adds or replaces, so this works even if the entry vanished after the
            // caller's duplicate check.
            connectedSOs[soInformation.SOID] = soInformation;
            // The key is the printer name followed by the interface's string form; for example,
            // name A and interface text B give AB. It has to match the keys DeviceManager uses in
            // OpenedDevices.
            String key = soInformation.DeviceIF.PrinterName + soInformation.DeviceIF.ConnectionIF.ToString();

            Printer printer = DeviceManager.Instance.OpenedDevices[key];

            // USB printers are addressed by device path and others by port, so only the field that
            // applies is copied onto the opened device.
            if (printer.device.DeviceIF.ConnectionIF == ConnectionInterface.IF_USB)
            {
                printer.device.DeviceIF.DevicePath = soInformation.DeviceIF.DevicePath;
            }
            else
            {
                printer.device.DeviceIF.Port = soInformation.DeviceIF.Port;
            }
        }

        /// <summary>
        /// Removes the SO from each opened printer in turn and stops at the first printer with no
        /// SOs left, closing it and returning true; printers after it are not visited in that call.
        /// Returns false when every visited printer still has SOs.
        /// </summary>
        public bool CloseUnusedDevice(SoInformation soInformation)
        {
            foreach (KeyValuePair<string, Printer> printer in DeviceManager.Instance.OpenedDevices)
            {
                printer.Value.RemoveSoInfomation(soInformation);
                if (FindSos(printer.Value).Count == 0)
                {
                    LogManager.logger.Info("使用されていないプリンタの接続を解除: " + printer.Key);
                    printer.Value.CloseDevice();
                    LogManager.logger.Info("プリンタ接続解除成功");
                    return true;
                }
            }
            return false;
        }

        public List<SoInformation> FindSos(Printer printer)
        {
            return printer.GetConnectSOs();
        }

        public bool FindSosFromSOInfomation(SoInformation soInformation)
        {
            foreach (KeyValuePair<string, SoInformation> su in connectedSOs)
            {
                // Entries are stored under their own SOID, so this linear scan gives the same
                // answer as a key lookup.
                if (su.Value.SOID == soInformation.SOID)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
