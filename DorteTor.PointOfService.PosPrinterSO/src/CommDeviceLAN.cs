/*
 * Empty public class with only a parameterless constructor; it holds no state.
 */
namespace DorteTor.PointOfService.PosPrinterSO {
#pragma warning disable 0108, 0162, 0169, 0219, 0618

    public class CommDeviceLAN {
        public CommDeviceLAN() {
        }
    }
}
