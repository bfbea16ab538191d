/*
 * Declares two operations: sending a byte buffer with its length, mode and error values, and
 * reading an integer version.
 */
namespace DorteTor.PointOfService.PosPrinterSO {
    internal interface TwoDimCodeDLLWrappers
    {
        bool SendQR(byte[] data, long dataLen, int mode, long error);

        int GetSymbolVer();
    }
}
