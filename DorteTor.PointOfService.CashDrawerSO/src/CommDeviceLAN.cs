/*
 * Declares an empty public class with a parameterless constructor and no state.
 */
using System.Net.Sockets;

namespace DorteTor.PointOfService.CashDrawerSO
{
    public class CommDeviceLAN
    {
        public CommDeviceLAN()
        {
        }
    }
}
