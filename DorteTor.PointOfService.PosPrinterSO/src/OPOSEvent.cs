using System;
using System.Threading;
using Microsoft.PointOfService;

namespace DorteTor.PointOfService.PosPrinterSO
{
    /// <summary>
    /// PTR-PITAW 
	/// PosPrinter clrinet source
    /// OPOSEvent
    /// PTR-PITAW　共通定義
    /// PosPrinter.net > PTR-PITAW 共通定義 > イベント定義
    /// </summary>
    class OPOSEvent
    {
        /// <summary>
        /// イベント種別
        /// </summary>
        public int EventType;
    }

    /// <summary>
    /// PTR-PITAW 
	///	PosPrinter clrinet source
    /// DirectIOEvent
    /// PTR-PITAW　共通定義
    /// PosPrinter.net > PTR-PITAW 共通定義 > イベント定義 > ダイレクトI/Oイベント定義
    /// </summary>
    class DirectIOEvent : OPOSEvent
    {
        /// <summary>
        /// The three fields mirror the DirectIO event arguments: the event number, an integer data
        /// value and a string value.
        /// </summary>
        public int EventNumber;
        public int Data;
        public String String;
    }

    /// <summary>
    /// PTR-PITAW 
	/// PosPrinter.net
    /// StatusUpdateEvent
    /// PTR-PITAW　共通定義
    /// PosPrinter.net > PTR-PITAW 共通定義 > イベント定義 > ステータス変更イベント定義
    /// </summary>
    class StatusUpdateEvent : OPOSEvent
    {
        public int Data;
    }

    /// <summary>
    /// ErrorEvent
    /// PTR-PITAW　共通定義
    /// PosPrinter.net > PTR-PITAW 共通定義 > イベント定義 > エラーイベント定義
    /// </summary>
    class ErrorEvent : OPOSEvent
    {
        public ErrorCode ResultCode;
        public int ResultCodeExtended;
        public ErrorLocus ErrorLocus;
        public ErrorResponse ErrorResponse;
        /// <summary>
        /// The wait handle takes the place of a native notify pointer; the retry fields carry the
        /// retry result back to the waiting side.
        /// </summary>
        public EventWaitHandle pNotify; //void* pNotify;
        public int pRetry;
        public Object pRetryCS;
        public PrinterStation ErrorStation;
        public String strErrorString;
    }

    /// <summary>
    /// OutputCompleteEvent
    /// PTR-PITAW　共通定義
    /// PosPrinter_wrap.dll > PTR-PITAW 共通定義 > イベント定義 > 印刷完了イベント定義
    /// </summary>
    class OutputCompleteEvent : OPOSEvent
    {
        /// <summary>
        /// Identifies the asynchronous output request that has completed.
        /// </summary>
        public int OutputID;
    }
}
