/*
 * Declares OPOS event codes 1 to 5 and an interface that creates an instance and sets a font list
 * by instance number.
 */
using System;

namespace DorteTor.PointOfService.PosPrinterSO
{
    enum EventType
    {
        OPOSDATAEVENT = 1,
        OPOSDIRECTIOEVENT = 2,
        OPOSERROREVENT = 3,
        OPOSOUTPUTCOMPLETEEVENT = 4,
        OPOSSTATUSUPDATEEVENT = 5,
    }


    interface DLLWrapper
    {
        long createDllInstance();
        long setFontList(long instanceNo, String fontList);
    }
}
