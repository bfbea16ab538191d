/*
 * Defines plain event records: a base class with an integer event type, subclasses adding fields
 * for DirectIO, status update, error and output-complete events, and a two-value enum.
 */
using System;
using System.Threading;

namespace DorteTor.PointOfService.CashDrawerSO
{
    // Event kinds carried in OPOSEvent.EventType; the values follow the printer SO's EventType.
    enum EventType
    {
        DirectIOEvent = 2,
        StatusUpdateEvent = 5,
    }

    // イベント
    class OPOSEvent
    {
        /// <summary>
        /// Since this field is named EventType, inside OPOSEvent and its subclasses that simple
        /// name means the int field, so the enum needs qualifying there and its values need a cast
        /// to int.
        /// </summary>
        public int EventType;
    }

    class DirectIOEvent : OPOSEvent
    {
        public int EventNumber;
        public int Data;
        public string String;
    }

    class StatusUpdateEvent : OPOSEvent
    {
        public int Data;
    }

    class ErrorEvent : OPOSEvent
    {
        public Microsoft.PointOfService.ErrorCode ResultCode;
        public int ResultCodeExtended;
        public Microsoft.PointOfService.ErrorLocus ErrorLocus;
        public Microsoft.PointOfService.ErrorResponse ErrorResponse;
        public EventWaitHandle pNotify;
        public int pRetry;
        public Object pRetryCS;
        public Microsoft.PointOfService.PrinterStation ErrorStation;
        public string strErrorString;
    }

    class OutputCompleteEvent : OPOSEvent
    {
        public int OutputID;
    }

    class CStatusUpdateEvent : OPOSEvent
    {
        public long Data;
    }
}
