/*
 * Holds only integer constants: DirectIO mode numbers, setting codes with paired set and get
 * values, and extended error codes offset from 10000.
 */
namespace DorteTor.PointOfService.CashDrawerSO
{
    internal class fitptrHeader
    {
        /// <summary>
        /// The mode values run 0–2 and 5–7; 3 and 4 are not defined here.
        /// </summary>
        internal const int OPOS_FIT_DIO_BIN_SYNC  =   0;
        internal const int OPOS_FIT_DIO_BIN_IMMIDIATE =	1;
        internal const int OPOS_FIT_DIO_BIN_REALTIME  =	2;
        internal const int OPOS_FIT_DIO_HEX_SYNC	=  5;
        internal const int OPOS_FIT_DIO_BIN_ASYNC	=  6;
        internal const int OPOS_FIT_DIO_HEX_ASYNC	=  7;
        /// <summary>
        /// HARD_RESET and SET_FONTLIST below share the value 100, so a number alone cannot tell
        /// them apart.
        /// </summary>
        internal const int OPOS_FIT_DIO_HARD_RESET  =100;
        internal const int OPOS_FIT_DIO_NOT_ASB		=101;

        //--各種設定
        internal const int OPOS_FIT_DIO_SET_FONTLIST = 100;//フォント番号リスト保存処理

        internal const int OPOS_FIT_DIO_SET_GRAYSCALE = 500;
        /// <summary>
        /// From here each GET code is its SET code plus one, for example 50 and 51, or 20 and 21.
        /// </summary>
        internal const int OPOS_FIT_DIO_SET_BMFFORM_BM = 50;
        internal const int OPOS_FIT_DIO_GET_BMFFORM_BM = 51;
        internal const int OPOS_FIT_DIO_SET_BMFFORM_MF = 52;
        internal const int OPOS_FIT_DIO_GET_BMFFORM_MF = 53;
        internal const int OPOS_FIT_DIO_SET_QRERRORLV = 20;
        internal const int OPOS_FIT_DIO_GET_QRERRORLV = 21;
        internal const int OPOS_FIT_DIO_SET_MICROQRERRORLV = 22;
        internal const int OPOS_FIT_DIO_GET_MICROQRERRORLV = 23;
        internal const int OPOS_FIT_DIO_SET_PDFERROLV = 24;
        internal const int OPOS_FIT_DIO_GET_PDFERROLV = 25;
        internal const int OPOS_FIT_DIO_SET_PDFVHSIZE = 26;
        internal const int OPOS_FIT_DIO_GET_PDFVHSIZE = 27;
        internal const int OPOS_FIT_DIO_SET_PDFSIZE = 28;
        internal const int OPOS_FIT_DIO_GET_PDFSIZE = 29;
        internal const int OPOS_FIT_DIO_SET_PDFMODE = 30;
        internal const int OPOS_FIT_DIO_GET_PDFMODE = 31;
        internal const int OPOS_FIT_DIO_SET_DMVHSIZE = 32;
        internal const int OPOS_FIT_DIO_GET_DMVHSIZE = 33;

        /// <summary>
        /// Extended codes are FITERREXT plus an offset, so BLACKMARK is 10001, FATAL 10003,
        /// OVERHEAT 10006 and CUTTERJAM 10008.
        /// </summary>
        internal const int FITERREXT = (10000);

        internal const int OPOS_FIT_EPTR_BLACKMARK = (FITERREXT + 1);
        internal const int OPOS_FIT_EPTR_FATAL = (FITERREXT + 3);
        internal const int OPOS_FIT_EPTR_OVERHEAT = (FITERREXT + 6);
        internal const int OPOS_FIT_EPTR_CUTTERJAM = (FITERREXT + 8);
    }
}
