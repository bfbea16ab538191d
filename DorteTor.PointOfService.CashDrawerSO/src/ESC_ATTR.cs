/*
 * A mutable set of print attributes (station, font, character set, line spacing, rotation, colour
 * and text styles) with no logic of its own, so each field holds whatever the caller stores.
 */
namespace DorteTor.PointOfService.CashDrawerSO
{
	internal class ESC_ATTR
	{
		internal int Station;
		internal int FontSizeNo;
		internal int CharacterSet;
		internal bool RecLetterQuality;
		internal byte bLineSpacing;
		internal bool fRotate;
		internal bool isTurnRightOrLeft;
		internal bool isTranAndRotate90;
		internal bool fRec2Color;
		internal bool fBold;
		/// <summary>
		/// UnderLine is an int rather than a bool, so it can carry more than an on/off state.
		/// </summary>
		internal int UnderLine;
		internal bool fReverse;
		internal bool fItalic;
		internal bool fStrikeOut;
		internal bool fWDouble;
		internal bool fHDouble;
		internal bool fSubScript;
		internal bool fSuperScript;
		internal int Wrate;
		internal int Hrate;
		internal bool fPageTurn;
	}
}
