namespace DorteTor.PointOfService.PosPrinterSO 
{
	/// <summary>
	/// PTR-PITAW 
	/// PosPrinter clrinet source
	///   2008/07/05 produce ビットマップと２次元ビットマップのプリントイメージ変換クラス
	///	fitptrHeader
	/// 共通ヘッダーファイル
    /// VB.NETから変換
	/// </summary>  
    class fitptrHeader
	{
		/// <summary>
		/// PropSet Constants
		/// </summary>
		/// Device Dependent Property Constants for DirectIO
		
		/// </summary>
		/// 通信系
		/// Serial／USB/LANのタイムアウト設定
		/// </summary>
		/// <value>最大８桁までの値</value>
		
		/// </summary>
		/// 通信系
		/// データ送信方法
		/// </summary>
		/// <value>最大８桁までの値</value>
		
		/// <summary></summary>
		public const int OPOS_FIT_DIO_BIN_SYNC = 0;		// ID:0     non 状態受信値     2Ver2.3.8
		/// <summary></summary>
		public const int OPOS_FIT_DIO_BIN_IMMIDIATE = 1;	// ID:1     non 状態受信値     2Ver2.3.8
		/// <summary></summary>
		public const int OPOS_FIT_DIO_BIN_REALTIME = 2;		// ID:2     non 状態受信値     2Ver2.3.8
		/// <summary></summary>
		public const int OPOS_FIT_DIO_HEX_SYNC = 5;			// ID:5     non 状態受信値     2Ver2.3.8
		/// <summary></summary>
		public const int OPOS_FIT_DIO_BIN_ASYNC = 6;		// ID:6     non 状態受信値     2Ver2.3.8
		/// <summary></summary>
		public const int OPOS_FIT_DIO_HEX_ASYNC = 7;		// ID:7     non 状態受信値     2Ver2.3.8
		
		/// <summary>
		/// パズルカッターモードの切替
		/// 通常モード／パズルカッターモード 他
		/// </summary>
		/// <value>最大８桁までの値</value>
		
		/// <summary></summary>
		public const int OPOS_FIT_DIO_HARD_RESET = 100;		// ID:100    set                2Ver2.4
		/// <summary></summary>
		public const int OPOS_FIT_DIO_NOT_ASB = 101;		// ID:101    get/set            2Ver3.9.0
		/// <summary></summary>
		public const int OPOS_FIT_DIO_SET_FONTLIST = 100;	// ID:100    set		         2Ver4.0.0
		/// <summary></summary>
		public const int OPOS_FIT_DIO_SET_GRAYSCALE = 500;	// ID:500    set				 Ver4.0.0
		/// <summary></summary>
		public const int OPOS_FIT_DIO_SET_BMFFORM_BM = 50;	// ID:50    set		          Ver5.3.0
		/// <summary></summary>
		public const int OPOS_FIT_DIO_GET_BMFFORM_BM = 51;	// ID:51    get		          Ver5.3.0
		/// <summary></summary>
		public const int OPOS_FIT_DIO_SET_BMFFORM_MF = 52;	// ID:52    set		          Ver5.3.0
		/// <summary></summary>
		public const int OPOS_FIT_DIO_GET_BMFFORM_MF = 53;	// ID:53    get		          Ver5.3.0

        // QRコード印刷設定
		/// <summary></summary>
		public const int OPOS_FIT_DIO_SET_QRERRORLV = 20;	// ID:20    set        2Ver2.9.3  QR誤り訂正機能のレベル設定
		/// <summary></summary>
		public const int OPOS_FIT_DIO_GET_QRERRORLV = 21;	// ID:21    get        2Ver2.9.3  QR誤り訂正機能のレベル設定
		/// <summary></summary>
		public const int OPOS_FIT_DIO_SET_MICROQRERRORLV = 22;	// ID:22    set        2Ver2.9.3  MicroQR誤り訂正機能のレベル設定
		/// <summary></summary>
		public const int OPOS_FIT_DIO_GET_MICROQRERRORLV = 23;	// ID:23    get        2Ver2.9.3  MicroQR誤り訂正機能のレベル設定
		
		/// <summary>
		/// PDF417 印刷設定
		/// </summary>
		/// <value>最大８桁までの値</value>
		
		/// <summary></summary>
		public const int OPOS_FIT_DIO_SET_PDFERROLV = 24;	// ID:24    set        2Ver2.9.3  PDF誤り訂正機能のレベル設定
		/// <summary></summary>
		public const int OPOS_FIT_DIO_GET_PDFERROLV = 25;	// ID:25    get        2Ver2.9.3  PDF誤り訂正機能のレベル設定
		/// <summary></summary>
		public const int OPOS_FIT_DIO_SET_PDFVHSIZE = 26;	// ID:26    set        2Ver2.9.3  PDFバーコードの縦／横サイズ設定
		/// <summary></summary>
		public const int OPOS_FIT_DIO_GET_PDFVHSIZE = 27;	// ID:27    get        2Ver2.9.3  PDFバーコードの縦／横サイズ設定
		/// <summary></summary>
		public const int OPOS_FIT_DIO_SET_PDFSIZE = 28;	// ID:28    set				2Ver5.1.0  PDFバーコードの縦横サイズ設定（バイト数）
		/// <summary></summary>
		public const int OPOS_FIT_DIO_GET_PDFSIZE = 29;	// ID:29    get				2Ver5.1.0  PDFバーコードの縦横サイズ設定（バイト数）
		/// <summary></summary>
		public const int OPOS_FIT_DIO_SET_PDFMODE = 30;	// ID:30    set				2Ver5.1.5  microPDFバーコードのモード設定
		/// <summary></summary>
		public const int OPOS_FIT_DIO_GET_PDFMODE = 31;	// ID:31    get				2Ver5.1.5  microPDFバーコードのモード設定
		/// <summary></summary>
		public const int OPOS_FIT_DIO_SET_DMVHSIZE = 32;	// ID:32    set				2Ver5.3.5  DM２次元バーコードの縦／横サイズ設定
		/// <summary></summary>
		public const int OPOS_FIT_DIO_GET_DMVHSIZE = 33;	// ID:33    get				2Ver5.3.5  DM２次元バーコードの縦／横サイズ設定
		
		/// <summary>
		/// カスタムエラーコード
		/// </summary>
		/// <value>エラーコード値</value>
		
		/// <summary></summary>
		public const int FITERREXT = 10000; /* ベースエラー */
		/// <summary></summary>
		public const int OPOS_FIT_EPTR_BLACKMARK = 10001;	// 拡張エラー(10001)メモリスイッチの設定により、ブラックマークなしの場合でもブラックマーク待機になります。背面の濃度調整ボリュームでブラックマークの検出感度を調整して下さい。
		/// <summary></summary>
		public const int OPOS_FIT_EPTR_FATAL = 10003;		// 拡張エラー(10003)F-Ｅｒｒｏｒ(キセリングエラー)です。
		/// <summary></summary>
		public const int OPOS_FIT_EPTR_OVERHEAT = 10006;	// 拡張エラー(10006)過熱異常を検出しました。プリンターの熱交換器、センサー付近にホコリ等の異物がない事を確認して下さい。
		/// <summary></summary>
		public const int OPOS_FIT_EPTR_CUTTERJAM = 10008;	// 拡張エラー(10008)カッター異常を検出しました。カバーを半開にして再び閉じて復帰して下さい。
		
	}
}
