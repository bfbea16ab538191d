/*
 * Defines the integer codes that label each kind of send token, plus the ESC byte. Codes are
 * offsets from BASE (100), grouped by hundreds: formatting and layout from 101, stamp download and
 * commands from 200, color and sub/superscript from 301, spacing, font and initialization from
 * 401, direct I/O and firmware update from 501, page-mode area and movement from 601, and mark
 * feed at 701. Each "_VOID" code is its on-code plus 9000, so the two form a matching pair.
 */
namespace DorteTor.PointOfService.PosPrinterSO
{
	/// <summary>
	///  送信トークン種別の定数
	/// </summary>
	class M_TK
	{
		/// <summary>
		/// Changing BASE shifts every code except HEADER, which is written as the literal 100.
		/// </summary>
		public const int BASE                    = 100;
		/// <summary>
		/// Has the same value as BASE, so a switch cannot list HEADER and BASE as separate case
		/// labels, and a value of 100 matches both names.
		/// </summary>
		public const int HEADER                  = 100;
		public const int DATA                    = BASE + 1;
		public const int TOPLOGO                 = BASE + 2;
		public const int BOTTOMLOGO              = BASE + 3;
		public const int BOLD                    = BASE + 4;
		/// <summary>
		/// Example: BOLD is 104, so BOLD_VOID is 9104; ITALIC_VOID (9106), REVERSE_VOID (9108),
		/// STRIKEOUT_VOID (9129), SUBSCRIPT_VOID (9303) and SUPERSCRIPT_VOID (9304) follow the same
		/// plus-9000 rule.
		/// </summary>
		public const int BOLD_VOID               = BOLD + 9000;
		public const int STAMP                   = BASE + 5;
		public const int ITALIC                  = BASE + 6;
		public const int ITALIC_VOID             = ITALIC + 9000;
		public const int RED                     = BASE + 7;
		public const int REVERSE                 = BASE + 8;
		public const int REVERSE_VOID            = REVERSE + 9000;
		public const int RIGHT                   = BASE + 9;
		public const int WHNORMAL                = BASE + 10;
		public const int WDOUBLE                 = BASE + 11;
		public const int HDOUBLE                 = BASE + 12;
		public const int WHDOUBLE                = BASE + 13;
		public const int CENTER                  = BASE + 14;
		public const int NORMAL                  = BASE + 15;
		public const int CUT                     = BASE + 16;
		public const int FEEDCUT                 = BASE + 17;
		public const int CHANGEFONT              = BASE + 18;
		public const int FEEDCUTSTAMP            = BASE + 19;
		public const int HATCHING                = BASE + 20;
		public const int BITMAP                  = BASE + 21;
		public const int ANYFEED                 = BASE + 22;
		public const int UNITFEED                = BASE + 23;
		public const int UNDERLINE               = BASE + 24;
		public const int REVERSEFEED             = BASE + 25;
		public const int WRATE                   = BASE + 26;
		public const int HRATE                   = BASE + 27;
		public const int TURNPRINTHEADER         = BASE + 28;
		public const int STRIKEOUT               = BASE + 29;
		public const int STRIKEOUT_VOID          = STRIKEOUT + 9000;
		/// <summary>
		/// From here offsets jump to 50, giving 150 to 161 for raw bitmap, turn printing, barcode,
		/// rotation, CR, left alignment and the page-mode header and trailer; 159 is not assigned.
		/// </summary>
		public const int RAWBITMAP               = BASE + 50;
		public const int TURNPRINT               = BASE + 51;
		public const int BARCODE                 = BASE + 52;
		public const int ROTATE                  = BASE + 53;
		public const int LEFTTURNPRINTHEADER     = BASE + 54;
		public const int RIGHTTURNPRINTHEADER    = BASE + 55;
		public const int TURNPRINTTRAILER        = BASE + 56;
		public const int CR                      = BASE + 57;
		public const int LEFT                    = BASE + 58;
		public const int PAGEMODEPRINTHEADER     = BASE + 60;
		public const int PAGEMODEPRINTTRAILER    = BASE + 61;
		public const int STAMPDOWNLOAD           = BASE + 100;
		public const int COMMAND                 = BASE + 101;
		public const int CUSTOMCOLOR             = BASE + 201;
		public const int COLOR                   = BASE + 202;
		public const int SUBSCRIPT               = BASE + 203;
		public const int SUBSCRIPT_VOID          = SUBSCRIPT + 9000;
		public const int SUPERSCRIPT             = BASE + 204;
		public const int SUPERSCRIPT_VOID        = SUPERSCRIPT + 9000;
		public const int DIRECTCOM               = BASE + 205;
		public const int LINESPACING             = BASE + 301;
		public const int TURN_LINESPACING        = BASE + 302;
		public const int FONTSIZENO              = BASE + 303;
		public const int RECLETTERQUALITY		 = BASE + 304;
		public const int CHARACTERSET			 = BASE + 305;
		public const int INITIALIZE				 = BASE + 306;
		public const int STAMPDELETE			 = BASE + 307;
		public const int NVRAMCHECK				 = BASE + 308;
		public const int DIRECTIO                = BASE + 401;
		public const int UPDFIRMW                = BASE + 402;
		public const int PAGEPRINTAREA           = BASE + 501;
		public const int PAGE_ROTATE             = BASE + 505;
		public const int PAGE_VERTICAL           = BASE + 506;
		public const int PAGE_HORIZONTAL         = BASE + 507;
		public const int PAGE_CLEAR              = BASE + 508;
		public const int OFFSET                  = BASE + 509;
		public const int MARKFEED                = BASE + 601;

		/// <summary>
		/// Static readonly rather than const, so its value of 27, the ASCII escape byte, is read
		/// from the field at run time instead of being copied into callers at compile time.
		/// </summary>
		public static readonly byte ESC = 27;
	}
}
