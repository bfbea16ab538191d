/*
 * Holds one token code with two parameters, a data buffer and a separately stored length.
 */
namespace DorteTor.PointOfService.CashDrawerSO
{
	public class TOKEN
	{
		public int Token
		{
			get;
			set;
		}
		public int TokenParm
		{
			get;
			set;
		}
		public byte[] pData
		{
			get;
			set;
		}
		public long lDataLen
		{
			get;
			set;
		}
		public int TokenParm2
		{
			get;
			set;
		}
	}
}
