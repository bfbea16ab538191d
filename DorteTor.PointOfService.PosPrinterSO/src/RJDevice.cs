/*
 * Plain data holders for the printer device layer. A SENDTOKEN groups a station's TOKEN list with
 * its data size, the RJDevice it belongs to and an escape-sequence callback. A SENDQUEUEDATA wraps
 * either that token job or raw bytes with a length, plus the wait handle and shared result holder
 * used to report back. ESC_ATTR keeps one set of character and layout attributes inside RJDevice.
 */
using System;
using Microsoft.PointOfService;
using System.Threading;
using System.Collections.Generic;

namespace DorteTor.PointOfService.PosPrinterSO
{
    /// <summary>
    /// One print job: the target station, its token list and the total data size of that list.
    /// </summary>
    public class SENDTOKEN
    {
        public PrinterStation Station { get; set; }
        public List<TOKEN> TokenList { get; set; }
        public Int64 TokenListAllDataSize { get; set; }
        public RJDevice pObject { get; set; }
        public pfuncESCCallBack funcESCCallBack { get; set; }
    }
    /// <summary>
    /// One token: a code, up to two integer parameters and an optional byte buffer whose length
    /// travels separately in lDataLen.
    /// </summary>
    public class TOKEN
    {
        public int Token { get; set; }
        public int TokenParm { get; set; }
        public byte[] pData { get; set; }
        public Int64 lDataLen { get; set; }
        public int TokenParm2 { get; set; }
    }

    /// <summary>
    /// Wraps an int in a reference type, so a sender and a waiting caller sharing one instance
    /// through pNotify both see the value written.
    /// </summary>
    public class InnerError
    {
        public int val { get; set; }
    }

    /// <summary>
    /// One queued send. The ewh, pNotify and pNotifyCS fields are used to report a result back to a
    /// waiting caller.
    /// </summary>
    public class SENDQUEUEDATA
    {
        public SENDTOKEN pTokenData { get; set; }
        public byte[] pData { get; set; }
        public Int64 lLen { get; set; }
        public Int64 notify;
        public EventWaitHandle ewh;
        public InnerError pNotify;
        public Object pNotifyCS;
        public Int64 OutputID { get; set; }
        public int target { get; set; }
        public bool fMode { get; set; }
    }

    public partial class RJDevice {
    /// <summary>
    /// One station's print attributes: font and character set, line spacing, rotation, colour,
    /// emphasis, double-size flags and scaling rates.
    /// </summary>
    class ESC_ATTR
    {
        internal Int32 Station;
        internal Int32 FontSizeNo;
        internal Int32 CharacterSet;
        internal bool RecLetterQuality;
        internal byte bLineSpacing;
        internal bool fRotate;
        internal bool isTurnRightOrLeft;
        internal bool isTranAndRotate90;
        internal bool fRec2Color;
        internal bool fBold;
        internal Int32 UnderLine;
        internal bool fReverse;
        internal bool fItalic;
        internal bool fStrikeOut;
        internal bool fWDouble;
        internal bool fHDouble;
        internal bool fSubScript;
        internal bool fSuperScript;
        internal Int32 Wrate;
        internal Int32 Hrate;
        internal bool fPageTurn;
    }
}
}
