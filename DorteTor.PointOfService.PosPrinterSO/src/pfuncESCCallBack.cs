/*
 * Defines a callback signature that takes an integer and a SENDTOKEN and returns an integer.
 */
namespace DorteTor.PointOfService.PosPrinterSO
{
    public delegate int pfuncESCCallBack(int x, SENDTOKEN obj);
}
