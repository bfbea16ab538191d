/*
 * Pairs a send entry awaiting completion with the Environment.TickCount at creation, and clears
 * pTokenData on that shared entry.
 */
using System;

namespace DorteTor.PointOfService.CashDrawerSO
{
    class PRINTWAITDATA
    {
        public SENDQUEUEDATA _SendData;

        public int _tSend { get; set; }

        public PRINTWAITDATA(SENDQUEUEDATA sendData)
        {
            _SendData = sendData;
            _SendData.pTokenData = null;
            _SendData.pData = sendData.pData;
            _tSend = Environment.TickCount;
        }
    }
}
