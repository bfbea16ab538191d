/*
 * Carries one queued send: its token set, raw bytes with a separate length (not checked against
 * the array), an output id, target and notify values, and a mode flag.
 */
namespace DorteTor.PointOfService.CashDrawerSO
{
	public class SENDQUEUEDATA
	{
		public SENDTOKEN pTokenData
		{
			get;
			set;
		}
		public byte[] pData
		{
			get;
			set;
		}
		public long lLen
		{
			get;
			set;
		}
		public long OutputID
		{
			get;
			set;
		}
		public int target
		{
			get;
			set;
		}
		public int notify;
		public bool fMode
		{
			get;
			set;
		}
	}
}
