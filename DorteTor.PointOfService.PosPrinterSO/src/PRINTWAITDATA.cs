/*
 * Snapshot of a send-queue entry together with the tick count when it was taken; it owns a
 * separate copy of the payload bytes.
 */
namespace DorteTor.PointOfService.PosPrinterSO {
    internal class PRINTWAITDATA {
        public PRINTWAITDATA(SENDQUEUEDATA sendData) {
            _SendData = new SENDQUEUEDATA();
            _SendData.pTokenData = null;

            // Copies the payload into a new array, so later writes to the source buffer do not
            // reach this entry. A null source pData throws here, and pTokenData is left null
            // instead of being copied.
            _SendData.pData = new byte[sendData.pData.Length];
            System.Array.Copy(sendData.pData, _SendData.pData, sendData.pData.Length);
            _SendData.pNotify = sendData.pNotify;
            _SendData.fMode = sendData.fMode;
            _SendData.OutputID = sendData.OutputID;
            _SendData.lLen = sendData.lLen;
            _SendData.target = sendData.target;
            // Environment.TickCount counts milliseconds and wraps to negative after about 24.9
            // days, so measure elapsed time by subtraction.
            _tSend = System.Environment.TickCount;
        }

        public SENDQUEUEDATA _SendData;
        public int _tSend { get; set; }

    }

}
