namespace DorteTor.PointOfService.PosPrinterSO
{
    /// <summary>
	/// PosPrinter.1.14
    /// 2007/12/11 produce
	///	ECBHeader
	/// 2次元バーコードモジュール Ver 1.24 ヘッダーファイル
	/// </summary>
    class ECBHeader
    {
        /// <summary>
		/// バーコードシンボロジー(RSS14,RSS Limited,RSS Expanded)
		/// </summary>
		/// <value>最大８桁までの値</value>
		
		/// <summary></summary>
		internal const int SYMBOLOGY_RSS14 = 0;
		/// <summary></summary>
		internal const int SYMBOLOGY_RSSLIMITED = 1;
		/// <summary></summary>
		internal const int SYMBOLOGY_RSSEXPANDED = 2;
		
		/// <summary>
		/// シンボルタイプ(RSS14:Standard,Truncated,Stacked,Stacked Omni)
		/// </summary>
		/// <value>最大８桁までの値</value>
		
		/// <summary></summary>
		internal const int SYMBOLTYPE_RSS14_STANDARD = 0;
		/// <summary></summary>
		internal const int SYMBOLTYPE_RSS14_TRUNCATED = 1;
		/// <summary></summary>
		internal const int SYMBOLTYPE_RSS14_STACKED = 2;
		/// <summary></summary>
		internal const int SYMBOLTYPE_RSS14_STACKED_OMNI = 3;
		
		/// <summary>
		/// シンボルタイプ(RSSExpanded:Standard,Stacked)
		/// </summary>
		/// <value>最大８桁までの値</value>
		
		/// <summary></summary>
		internal const int SYMBOLTYPE_RSSEXPANDED_STANDARD = 0;
		/// <summary></summary>
		internal const int SYMBOLTYPE_RSSEXPANDED_STACKED = 1;
		
		/// <summary>
		/// チェックキャラクタ演算動作
		/// </summary>
		/// <value>最大８桁までの値</value>
		
		/// <summary></summary>
		internal const int CHECKCHAROPERATION_CHECK = 0;
		/// <summary></summary>
		internal const int CHECKCHAROPERATION_ADD = 1;
		
		/// <summary>
		/// RSS Expanded(Stacked)時のシンボル数
		/// </summary>
		/// <value>最大８桁までの値</value>
		
		/// <summary></summary>
		internal const int SYMBOLSIZEX_RSSEXPANDED_STACK_MIN = 2;
		/// <summary></summary>
		internal const int SYMBOLSIZEX_RSSEXPANDED_STACK_MAX = 20;
		
		/// <summary>
		/// AI ID(Application Identifier)先頭のFNC1キャラクタ(AI2文字)
		/// </summary>
		/// <value>最大８桁までの値</value>
		
		/// <summary></summary>
		internal const char FUNCCHAR_FNC1 = '1';
		
		/// <summary>
		/// コンポジット(Composite type)
		/// </summary>
		/// <value>最大８桁までの値</value>
		
		/// <summary></summary>
		internal const int COMPOSITE_NONE = 0;
		/// <summary></summary>
		internal const int COMPOSITE_EANUCC_CC_A = 1;
		/// <summary></summary>
		internal const int COMPOSITE_EANUCC_CC_B = 2;
		/// <summary></summary>
		internal const int COMPOSITE_EANUCC_CC_C = 3;
		
		/// <summary>
		/// Module仕様 エラーコード(エラー 2**xx)
		/// </summary>
		/// <value>エラーコード値</value>
		
		/// <summary></summary>
		internal const int ERR_INVALID_CHECKDIGIT = 21001;		/* チェックデジットが規格外の数値である。(Ver2.9.3まで) */
		/// <summary></summary>
		internal const int ERR_INVALID_VALUE_RSS14_CDADD = 21610;	/* チェックキャラクタ演算"ADD"実行時に規格外の数値が指定された。 */
		/// <summary></summary>
		internal const int ERR_INVALID_VALUE_RSS14_CDCHECK = 21611;	/* チェックキャラクタ演算"CHECK"実行時に規格外の値が指定された。 */
		/// <summary></summary>
		internal const int ERR_INVALID_VALUE_RSSLIMITED_CDADD = 21620;	/* チェックキャラクタ演算"ADD"実行時に規格外の数値が指定された。 */
		/// <summary></summary>
		internal const int ERR_INVALID_VALUE_RSSLIMITED_CDCHECK = 21621;	/* チェックキャラクタ演算"CHECK"実行時に規格外の値が指定された。 */
		/// <summary></summary>
		internal const int ERR_INVALID_VALUE_RSSEXPANDED_DATE = 21630;	/* 日付データがAI8003(UPNQ of GRAI),AI7003(Expiration date and time EXP),AI12(Payment due date),AI13(Packing date),AI15(Date used by consumer),AI16(Date for menufactured)指定時に規格外の数値が指定された。 */
		/// <summary></summary>
		internal const int ERR_INVALID_VALUE_RSSEXPANDED = 21631;	/* AI個別の文字データ属性が規格外の数値が指定された。(AI90,91,92,93,98,99のみ) */
		/// <summary></summary>
		internal const int ERR_INVALID_TOOMUCHDATA = 22101;		/* データ容量が機能限界、または仕様を超えている。 */
		
		/// <summary></summary>
		internal const int ERR_FAILURE_NOTENOUGHMEMORY = 25001;		/* メモリ不足のため、異常終了した。 */
		/// <summary></summary>
		internal const int ELEMENT_SPACE = 0;		/* 白 */
		/// <summary></summary>
		internal const int ELEMENT_BAR = 1;			/* 黒 */
		/// <summary></summary>
		internal const int RSS_SEPARETER = 0;		/* セパレータパターン */
		/// <summary></summary>
		internal const int RSS_SYMBOL = 1;			/* GS1 DataBarシンボル */
		/// <summary></summary>
		internal const int RSS_NOT_BAR = 0;			/* GS1 DataBar未印刷行 */
		/// <summary></summary>
		internal const int RSS_STANDARD = 1;		/* GS1 DataBarシンボル */
		/// <summary></summary>
		internal const int RSS_STACKED = 2;			/* GS1 DataBarシンボル */


        /// <summary></summary>
		internal const int PDF417SYMBOL_COL_MAX = 30;
		/// <summary></summary>
		internal const int PDF417SYMBOL_ROW_MAX = 90;
		/// <summary></summary>
		internal const int DATAMATRIXSYMBOL_COL_MAX = 18;
		/// <summary></summary>
		internal const int DATAMATRIXSYMBOL_ROW_MAX = 144;
		/// <summary></summary>
		internal const int MAXICODESYMBOL_COL_MAX = 4;
		/// <summary></summary>
		internal const int MAXICODESYMBOL_ROW_MAX = 33;
		/// <summary></summary>
		internal const int RSSSYMBOL_COL_MAX = 62;
		/// <summary></summary>
		internal const int RSSSYMBOL_ROW_MAX = 5;

        /// エンコード制御ブロック(RSS)
        private struct EncodeControlBlock_RSS
        {
            /// <summary>
            /// Encode input block for RSS; lSymbology takes a SYMBOLOGY_ value and
            /// sCheckCharOperation a CHECKCHAROPERATION_ value.
            /// </summary>
            internal long lSymbology;
            internal short sSymbolType;
            /// <summary>
            /// For RSS Expanded Stacked this is expected to lie between
            /// SYMBOLSIZEX_RSSEXPANDED_STACK_MIN and MAX, 2 to 20.
            /// </summary>
            internal short sSymbolSizeX;
            internal short sCheckCharOperation;
            internal short sComposite;
            internal byte[] pucDataBuffer;
            private long lDataLength;
            private EncodeResult_RSS Result;
        }

        /// エンコード結果(RSS)
        private struct EncodeResult_RSS
        {
            /// <summary>
            /// Output of one encode; a non-zero lErrorCode is expected to be one of the ERR_ codes
            /// above, such as 22101 for too much data.
            /// </summary>
            internal long lCheckCharValue;
            internal short sSymbolRealSizeX;
            internal short sSymbolRealSizeY;
            internal long lErrorCode;
        }

        /// ビットマップ描画用構造体
        internal struct RSS_RASTA
        {
            /// <summary>
            /// cSymbol takes RSS_SEPARETER or RSS_SYMBOL, marking whether the row count belongs to
            /// a separator pattern or to the symbol.
            /// </summary>
            internal byte cSymbol;
            internal ushort sRowCnt;
        }

        /// <summary>
        /// PTR-PITAW
        /// PosPrinter.net
        /// SymbolData
        /// ビットマップ(CBIB)データ型
        /// </summary>
        internal struct SymbolData
        {
            /// <summary>
            /// Bitmap raster data; sRealByteX is the byte width of one row, so the buffer needs at
            /// least sRealByteX times sRealSizeY bytes.
            /// </summary>
            internal byte[] pcData_ptr;
            internal ushort sRealSizeX;
            internal ushort sRealByteX;
            internal ushort sRealSizeY;
            internal ushort sExpX;
            internal ushort sExpY;
            internal ushort sHPOS;
            internal ushort sHead_para;
            internal ushort sComseq_no;
            internal byte                   sRotate;
            internal ushort sSizeX;
            internal ushort                 sXbyte;
            internal ushort                 sYbyte;
            internal ushort                 sX_start;
            internal ushort                 sX_end;
            internal ushort                 sY_start;
            internal ushort                 sY_end;
            internal byte mode;
            /// <summary>
            /// Expected to hold RSS_NOT_BAR, RSS_STANDARD or RSS_STACKED.
            /// </summary>
            internal byte rss_barcode;
            internal byte cCheckC;

        };

        byte Symbology;
        byte SymbolType;

        /// ２次元イメージ作成用変数
        byte[] PDF417Symbol_data = new byte[(int)(PDF417SYMBOL_ROW_MAX * PDF417SYMBOL_COL_MAX)];
        /// <summary>
        /// Buffers are sized rows times columns from the constants above, for example 144 times 18
        /// gives 2592 bytes for Data Matrix.
        /// </summary>
        byte[] DataMatrixSymbol_data = new byte[(int)(DATAMATRIXSYMBOL_ROW_MAX * DATAMATRIXSYMBOL_COL_MAX)];
        byte[] MaxiCodeSymbol_data = new byte[(int)(MAXICODESYMBOL_ROW_MAX * MAXICODESYMBOL_COL_MAX)];
        /// <summary>
        /// RSS uses columns times rows, 62 times 5 for 310 bytes; the product is the same whichever
        /// order is used.
        /// </summary>
        byte[] RSSSymbol_data = new byte[(int)(RSSSYMBOL_COL_MAX * RSSSYMBOL_ROW_MAX)];
    }
}
