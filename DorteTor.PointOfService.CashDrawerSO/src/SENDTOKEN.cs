/*
 * Groups a token list for one printer station with its total data size, an RJDevice reference and
 * an ESC callback; it only stores these values.
 */
using System.Collections.Generic;
using Microsoft.PointOfService;
namespace DorteTor.PointOfService.CashDrawerSO
{
	public class SENDTOKEN
	{
		public PrinterStation Station
		{
			get;
			set;
		}
		public List<TOKEN> TokenList
		{
			get;
			set;
		}
		public long TokenListAllDataSize
		{
			get;
			set;
		}
		public RJDevice pObject
		{
			get;
			set;
		}
		public pfuncESCCallBack funcESCCallBack
		{
			get;
			set;
		}
	}
}
