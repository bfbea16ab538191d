/*
 * Splits a print data buffer into a list of typed tokens by walking it byte by byte through a
 * state machine. Runs of plain text become token 101, and each CR or LF becomes token 157. Each
 * recognised ESC '|' control sequence becomes one token, spanning the bytes from the ESC to its
 * final letter, whose number identifies the command. The 'E' and 'R' forms carry a numeric length
 * and also take in the raw bytes that follow, either as a 305 token or through ESCtoBarCodeToken.
 * Tokens are appended to pSendData, and the shared escAlignment field is reset on entry and
 * changed by a few alignment commands.
 */
using System.Linq;
using Microsoft.PointOfService;
using NLog;

namespace DorteTor.PointOfService.PosPrinterSO
{
	/************************************************************************/
	/* RJDevice                                                             */
	/************************************************************************/
	public partial class RJDevice
	{
		/*------------------------------------------------------*/
		/*  印刷用バッファ変換（独自フォーマット）              */
		/*                                                      */
		/*  <引数>　byte[]	[in]変換前バッファ                  */
		/*          pSendData [out]変換後トークン               */
		/*------------------------------------------------------*/
		private void ConvertToken(byte[] pData,  ref SENDTOKEN pSendData )
		{
			// i is the scan position and n_Start is the first byte of the token being built, so
			// every token covers n_Start for i - n_Start bytes. n_Stat is the current state, with
			// 0 meaning plain text.
			long  i;
			long  n_Start;
			int  n_Stat;
			TOKEN  sToken;
			long  left;
			long  alReadLen;
			// Set when a '!' directly follows ESC '|'. It picks the 9xxx variant of a few
			// commands.
			bool isByteHosei = false;

			// escAlignment is a class field, so it is reset here and a value set while parsing an
			// earlier buffer does not survive into this one.
			escAlignment = -1;

			i = 0;
			n_Start = 0;
			n_Stat = 0;

			// The loop includes i == pData.Length so that a commit state, reached by consuming the
			// last byte, still gets one more pass to emit its token. Commit states never move i.
			while (i <= pData.Length)
			{

				switch (n_Stat)
				{
					case 0:	// 制御文字までの文字列のとき
						// Cleared on every plain-text pass, so a '!' only affects the escape
						// sequence in which it appears.
						isByteHosei = false;
						// This condition is true exactly when the byte is ESC, CR or LF. Any text
						// before that byte is flushed first. For example, with "AB" followed by
						// ESC, at i = 2 a 101 token of length 2 is emitted.
						if (!(GETCH(pData, i) != (long)M_TK.ESC && GETCH(pData, i) != 0x0D) || GETCH(pData, i) == 0x0A)
						{
							if (i - n_Start > 0)	// 文字列トークン作成
							{
								MACRO_MAKETOKEN(101, ref pData, n_Start, i - n_Start, ref pSendData);
							}
							if (GETCH(pData, i) == (long)M_TK.ESC)
							{
								// n_Start now points at the ESC, so the committed token includes
								// it. If the sequence is later rejected, the state drops to 0
								// without resetting n_Start, and those bytes become part of the
								// next text token.
								n_Start = i;
								n_Stat = 1;
								i++;
							}
							else if (GETCH(pData, i) == 0x0D)
							{
								n_Start = i;
								// CR and LF each go through state 49 and become a one-byte 157
								// token, so CR LF yields two tokens.
								n_Stat = 49;
								i++;
							}
							else if (GETCH(pData, i) == 0x0A)
							{
								n_Start = i;
								n_Stat = 49;
								i++;
							}
						}
						else
						{
							i++;
						}

						break;
					case 1:	//制御関数の2バイト目が | のとき
						// The byte after ESC must be '|'. Any other byte returns to state 0
						// without being consumed, so it is rescanned as text.
						switch ((int)GETCH(pData, i))
						{
							case (int)'|':	n_Stat = 2; i++; break;
							default:			n_Stat = 0; break;
						}
						break;
					case 2:	//制御関数の3バイト目
						switch ((int)GETCH(pData, i))
						{
							// Only one '!' is allowed after '|'. It sets isByteHosei and stays in
							// state 2 to read the next byte, while a second '!' aborts the
							// sequence. The flag only changes the bC, iC, rvC, tbC, tpC and stC
							// commands.
							case (int)'!':	if( isByteHosei ) n_Stat = 0; else {isByteHosei=true;i+=1;}break;
							// A digit starts a numeric prefix. A single '1' to '4' goes to states
							// 4 to 7, which also accept 'C' (ESC|2C gives 111). '0' and '5' to '9'
							// go to state 3, which does not accept 'C'.
							case (int)'0':	n_Stat = 3; i++; break;
							case (int)'1':	n_Stat = 4; i++; break;
							case (int)'2':	n_Stat = 5; i++; break;
							case (int)'3':	n_Stat = 6; i++; break;
							case (int)'4':	n_Stat = 7; i++; break;
							case (int)'5':
							case (int)'6':
							case (int)'7':
							case (int)'8':
							case (int)'9':	n_Stat = 3; i++; break;
							// 'N' needs no further letter, so state 14 commits on the next pass.
							case (int)'N':	n_Stat = 14; i++; break;
							case (int)'P':	n_Stat = 29; i++; break;
							case (int)'t':	n_Stat = 8; i++; break;
							case (int)'b':	n_Stat = 9; i++; break;
							case (int)'s':	n_Stat = 10; i++; break;
							case (int)'i':	n_Stat = 11; i++; break;
							case (int)'r':	n_Stat = 12; i++; break;
							case (int)'c':	n_Stat = 13; i++; break;
							case (int)'f':	n_Stat = 48; i++; break;
							case (int)'l':	n_Stat = 33; i++; break;
							case (int)'u':	n_Stat = 34; i++; break;
							case (int)'h':	n_Stat = 36; i++; break;
							case (int)'v':	n_Stat = 37; i++; break;
							default :		n_Stat = 0; break;
						}
						break;
					// Further digits keep the state at 3, so a multi-digit number is read here.
					// The letter that ends it chooses the command, and 'B', 'E' and 'R' can only
					// be reached after at least one digit.
					case 3:	// 数値パラメータのとき
						switch ((int)GETCH(pData, i))
						{
							case (int)'0':
							case (int)'1':
							case (int)'2':
							case (int)'3':
							case (int)'4':
							case (int)'5':
							case (int)'6':
							case (int)'7':
							case (int)'8':
							case (int)'9':	n_Stat = 3; i++; break;
							case (int)'B':	n_Stat = 32; i++; break;
							case (int)'E':	n_Stat = 56; i++; break;
							case (int)'P':	n_Stat = 29; i++; break;
							case (int)'R':	n_Stat = 57; i++; break;
							case (int)'f':	n_Stat = 30; i++; break;
							case (int)'h':	n_Stat = 36; i++; break;
							case (int)'l':	n_Stat = 33; i++; break;
							case (int)'r':	n_Stat = 35; i++; break;
							case (int)'s':	n_Stat = 31; i++; break;
							case (int)'u':	n_Stat = 34; i++; break;
							case (int)'v':	n_Stat = 37; i++; break;
							default :		n_Stat = 0; break;
						}
						break;
					// Identical to state 3 except that it accepts 'C'. A second digit drops to
					// state 3, so ESC|12C is rejected.
					case 4:	// '1'のとき制御関数の4バイト目
						switch ((int)GETCH(pData, i))
						{
							case (int)'0':
							case (int)'1':
							case (int)'2':
							case (int)'3':
							case (int)'4':
							case (int)'5':
							case (int)'6':
							case (int)'7':
							case (int)'8':
							case (int)'9':	n_Stat = 3; i++; break;
							case (int)'B':	n_Stat = 32; i++; break;
							case (int)'C':	n_Stat = 15; i++; break;
							case (int)'E':	n_Stat = 56; i++; break;
							case (int)'P':	n_Stat = 29; i++; break;
							case (int)'R':	n_Stat = 57; i++; break;
							case (int)'f':	n_Stat = 30; i++; break;
							case (int)'h':	n_Stat = 36; i++; break;
							case (int)'l':	n_Stat = 33; i++; break;
							case (int)'r':	n_Stat = 35; i++; break;
							case (int)'s':	n_Stat = 31; i++; break;
							case (int)'u':	n_Stat = 34; i++; break;
							case (int)'v':	n_Stat = 37; i++; break;
							default : n_Stat = 0; break;
						}
						break;
					case 5:	// '2'のとき制御関数の4バイト目
						switch ((int)GETCH(pData, i))
						{
							case (int)'0':
							case (int)'1':
							case (int)'2':
							case (int)'3':
							case (int)'4':
							case (int)'5':
							case (int)'6':
							case (int)'7':
							case (int)'8':
							case (int)'9':	n_Stat = 3; i++; break;
							case (int)'B':	n_Stat = 32; i++; break;
							case (int)'C':	n_Stat = 16; i++; break;
							case (int)'E':	n_Stat = 56; i++; break;
							case (int)'P':	n_Stat = 29; i++; break;
							case (int)'R':	n_Stat = 57; i++; break;
							case (int)'f':	n_Stat = 30; i++; break;
							case (int)'h':	n_Stat = 36; i++; break;
							case (int)'l':	n_Stat = 33; i++; break;
							case (int)'r':	n_Stat = 35; i++; break;
							case (int)'s':	n_Stat = 31; i++; break;
							case (int)'u':	n_Stat = 34; i++; break;
							case (int)'v':	n_Stat = 37; i++; break;
							default : n_Stat = 0; break;
						}
						break;
					case 6:	// '3'のとき制御関数の4バイト目
						switch ((int)GETCH(pData, i))
						{
							case (int)'0':
							case (int)'1':
							case (int)'2':
							case (int)'3':
							case (int)'4':
							case (int)'5':
							case (int)'6':
							case (int)'7':
							case (int)'8':
							case (int)'9':	n_Stat = 3; i++; break;
							case (int)'B':	n_Stat = 32; i++; break;
							case (int)'C':	n_Stat = 17; i++; break;
							case (int)'E':	n_Stat = 56; i++; break;
							case (int)'P':	n_Stat = 29; i++; break;
							case (int)'R':	n_Stat = 57; i++; break;
							case (int)'f':	n_Stat = 30; i++; break;
							case (int)'h':	n_Stat = 36; i++; break;
							case (int)'l':	n_Stat = 33; i++; break;
							case (int)'r':	n_Stat = 35; i++; break;
							case (int)'s':	n_Stat = 31; i++; break;
							case (int)'u':	n_Stat = 34; i++; break;
							case (int)'v':	n_Stat = 37; i++; break;
							default : n_Stat = 0; break;
						}
						break;
					case 7:	// '4'のとき制御関数の4バイト目
						switch ((int)GETCH(pData, i))
						{
							case (int)'0':
							case (int)'1':
							case (int)'2':
							case (int)'3':
							case (int)'4':
							case (int)'5':
							case (int)'6':
							case (int)'7':
							case (int)'8':
							case (int)'9':	n_Stat = 3; i++; break;
							case (int)'B':	n_Stat = 32; i++; break;
							case (int)'C':	n_Stat = 18; i++; break;
							case (int)'E':	n_Stat = 56; i++; break;
							case (int)'P':	n_Stat = 29; i++; break;
							case (int)'R':	n_Stat = 57; i++; break;
							case (int)'f':	n_Stat = 30; i++; break;
							case (int)'h':	n_Stat = 36; i++; break;
							case (int)'l':	n_Stat = 33; i++; break;
							case (int)'r':	n_Stat = 35; i++; break;
							case (int)'s':	n_Stat = 31; i++; break;
							case (int)'u':	n_Stat = 34; i++; break;
							case (int)'v':	n_Stat = 37; i++; break;
							default : n_Stat = 0; break;
						}
						break;
					// After 't': 'L' gives 102, 'bC' gives 303 and 'pC' gives 304.
					case 8:	// '|t'のときトリガ
						switch ((int)GETCH(pData, i))
						{
							case (int)'L': n_Stat = 19; i++; break;
							case (int)'b': n_Stat = 52; i++; break;
							case (int)'p': n_Stat = 54; i++; break;
							default: n_Stat = 0; break;
						}
						break;
					case 9:	// '|b'のときトリガ
						switch ((int)GETCH(pData, i))
						{
							case (int)'C': n_Stat = 21; i++; break;
							case (int)'L': n_Stat = 20; i++; break;
							default: n_Stat = 0; break;
						}
						break;
					case 10:	// '|s'のときトリガ
						switch ((int)GETCH(pData, i))
						{
							case (int)'C': n_Stat = 41; i++; break;
							case (int)'L': n_Stat = 22; i++; break;
							case (int)'P': n_Stat = 40; i++; break;
							// 'st' is accepted only when the multifont option in pIni is on;
							// otherwise the sequence is rejected.
							case (int)'t':
								if (pIni.fFuncMultifont)
								{
									n_Stat = 58; i++;
								}
								else
								{
									n_Stat = 0;
								}
								break;
							default: n_Stat = 0; break;
						}
						break;
					// After 'i' only 'C' is valid, giving 106, or 9106 with '!'.
					case 11:	// '|i'のときトリガ
						switch ((int)GETCH(pData, i))
						{
							case (int)'C': n_Stat = 23; i++; break;
							default: n_Stat = 0; break;
						}
						break;
					// Without a number, 'r' takes 'A', 'C' (107), 'F' (125) or 'vC' (108). With a
					// number, it goes to state 35 instead.
					case 12:	// '|r'のときトリガ
						switch ((int)GETCH(pData, i))
						{
							case (int)'A': n_Stat = 26; i++; break;
							case (int)'C': n_Stat = 24; i++; break;
							case (int)'F': n_Stat = 45; i++; break;
							case (int)'v': n_Stat = 25; i++; break;
							default: n_Stat = 0; break;
						}
						break;
					case 13:	// '|c'のときトリガ
						switch ((int)GETCH(pData, i))
						{
							case (int)'A': n_Stat = 27; i++; break;
							default: n_Stat = 0; break;
						}
						break;
					// Each commit state emits a token from the ESC to the last consumed letter and
					// does not move i, so state 0 examines the next byte. Example: for ESC|bC at
					// bytes 2 to 5, at i = 6 state 21 emits 104 from 2 with length 4 and sets
					// n_Start to 6.
					case 14:	// ESC|+制御関数処理のコミット
						MACRO_MAKETOKEN(115, ref pData, n_Start, i - n_Start, ref pSendData);
						// 'N' also returns escAlignment to -1, while 'rA' sets it to -3 and 'cA'
						// sets it to -2.
						escAlignment = -1;
						n_Start = i;
						n_Stat = 0;
						break;
					case 15:	// ESC|+制御関数処理のコミット
						MACRO_MAKETOKEN(110, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 16:	// ESC|+制御関数処理のコミット
						MACRO_MAKETOKEN(111, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 17:	// ESC|+制御関数処理のコミット
						MACRO_MAKETOKEN(112, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 18:	// ESC|+制御関数処理のコミット
						MACRO_MAKETOKEN(113, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 19:	// ESC|+制御関数処理のコミット
						MACRO_MAKETOKEN(102, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 20:	// ESC|+制御関数処理のコミット
						MACRO_MAKETOKEN(103, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					// One of the commit states where isByteHosei picks the 9xxx token number
					// instead of the plain one.
					case 21:	// ESC|+制御関数処理のコミット
						if (!isByteHosei)
						{
							MACRO_MAKETOKEN(104, ref pData, n_Start, i - n_Start, ref pSendData);
						}
						else
						{
							MACRO_MAKETOKEN(9104, ref pData, n_Start, i - n_Start, ref pSendData);
						}
						n_Start = i;
						n_Stat = 0;
						break;
					case 22:	// ESC|+制御関数処理のコミット
						MACRO_MAKETOKEN(105, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 23:	// ESC|+制御関数処理のコミット
						if (!isByteHosei)
						{
							MACRO_MAKETOKEN(106, ref pData, n_Start, i - n_Start, ref pSendData);
						}
						else
						{
							MACRO_MAKETOKEN(9106, ref pData, n_Start, i - n_Start, ref pSendData);
						}
						n_Start = i;
						n_Stat = 0;
						break;
					case 24:	// ESC|+制御関数処理のコミット
						MACRO_MAKETOKEN(107, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 25:	// '|rv'のときトリガ
						switch ((int)GETCH(pData, i))
						{
							case (int)'C': n_Stat = 28; i++; break;
							default: n_Stat = 0; break;
						}
						break;
					case 26:	// ESC|+制御関数処理のコミット
						MACRO_MAKETOKEN(109, ref pData, n_Start, i - n_Start, ref pSendData);
						escAlignment = -3;
						n_Start = i;
						n_Stat = 0;
						break;
					case 27:	// ESC|+制御関数処理のコミット
						MACRO_MAKETOKEN(114, ref pData, n_Start, i - n_Start, ref pSendData);
						escAlignment = -2;
						n_Start = i;
						n_Stat = 0;
						break;
					case 28:	// ESC|+制御関数処理のコミット
						if (!isByteHosei)
						{
							MACRO_MAKETOKEN(108, ref pData, n_Start, i - n_Start, ref pSendData);
						}
						else
						{
							MACRO_MAKETOKEN(9108, ref pData, n_Start, i - n_Start, ref pSendData);
						}
						n_Start = i;
						n_Stat = 0;
						break;
					case 29:	// ESC|+制御関数処理のコミット
						MACRO_MAKETOKEN(116, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					// Same follow-ups as state 48, which is the form without a number: 'C' gives
					// 302, 'P' gives 117 and 'T' gives 118.
					case 30:	// '|#f'のときトリガ
						switch ((int)GETCH(pData, i))
						{
							case (int)'C': n_Stat = 51; i++; break;
							case (int)'P': n_Stat = 38; i++; break;
							case (int)'T': n_Stat = 39; i++; break;
							default: n_Stat = 0; break;
						}
						break;
					// After a number, 's' accepts only 'C' or 'P'. The form without a number
					// (state 10) also takes 'L' and 't'.
					case 31:	// '|#s'のときトリガ
						switch ((int)GETCH(pData, i))
						{
							case (int)'C': n_Stat = 41; i++; break;
							case (int)'P': n_Stat = 40; i++; break;
							default: n_Stat = 0; break;
						}
						break;
					case 32:	// ESC|+制御関数処理のコミット
						MACRO_MAKETOKEN(121, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 33:	// '|l'のときトリガ
						switch ((int)GETCH(pData, i))
						{
							case (int)'F': n_Stat = 42; i++; break;
							default: n_Stat = 0; break;
						}
						break;
					case 34:	// '|u'のときトリガ
						switch ((int)GETCH(pData, i))
						{
							case (int)'C': n_Stat = 44; i++; break;
							case (int)'F': n_Stat = 43; i++; break;
							default: n_Stat = 0; break;
						}
						break;
					// After a number, 'r' takes 'C' (301) or 'F' (125), unlike state 12.
					case 35:	// '|#r'のときトリガ
						switch ((int)GETCH(pData, i))
						{
							case (int)'C': n_Stat = 50; i++; break;
							case (int)'F': n_Stat = 45; i++; break;
							default: n_Stat = 0; break;
						}
						break;
					case 36:	// '|h'のときトリガ
						switch ((int)GETCH(pData, i))
						{
							case (int)'C': n_Stat = 46; i++; break;
							default: n_Stat = 0; break;
						}
						break;
					case 37:	// '|v'のときトリガ
						switch ((int)GETCH(pData, i))
						{
							case (int)'C': n_Stat = 47; i++; break;
							default: n_Stat = 0; break;
						}
						break;
					case 38:	// ESC|+制御関数処理のコミット
						MACRO_MAKETOKEN(117, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 39:	// ESC|+制御関数処理のコミット
						MACRO_MAKETOKEN(118, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 40:	// ESC|+制御関数処理のコミット
						MACRO_MAKETOKEN(119, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 41:	// ESC|+制御関数処理のコミット
						MACRO_MAKETOKEN(120, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 42:	// ESC|+制御関数処理のコミット
						MACRO_MAKETOKEN(122, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 43:
						MACRO_MAKETOKEN(123, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 44:
						MACRO_MAKETOKEN(124, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 45:
						MACRO_MAKETOKEN(125, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 46:
						MACRO_MAKETOKEN(126, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 47:
						MACRO_MAKETOKEN(127, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 48:	// '|f'のときトリガ
						switch ((int)GETCH(pData, i))
						{
							case (int)'C': n_Stat = 51; i++; break;
							case (int)'P': n_Stat = 38; i++; break;
							case (int)'T': n_Stat = 39; i++; break;
							default: n_Stat = 0; break;
						}
						break;
					// Emits the single CR or LF byte as token 157.
					case 49:	// 改行のコミット
						MACRO_MAKETOKEN(157, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 50:
						MACRO_MAKETOKEN(301, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 51:
						MACRO_MAKETOKEN(302, ref pData, n_Start, i - n_Start, ref pSendData);
						n_Start = i;
						n_Stat = 0;
						break;
					case 52:
						switch ((int)GETCH(pData, i))
						{
							case (int)'C': n_Stat = 53; i++; break;
							default: n_Stat = 0; break;
						}
						break;
					case 53:
						if (!isByteHosei)
						{
							MACRO_MAKETOKEN(303, ref pData, n_Start, i - n_Start, ref pSendData);
						}
						else
						{
							MACRO_MAKETOKEN(9303, ref pData, n_Start, i - n_Start, ref pSendData);
						}
						n_Start = i;
						n_Stat = 0;
						break;
					case 54:
						switch ((int)GETCH(pData, i))
						{
							case (int)'C': n_Stat = 55; i++; break;
							default: n_Stat = 0; break;
						}
						break;
					case 55:
						if (!isByteHosei)
						{
							MACRO_MAKETOKEN(304, ref pData, n_Start, i - n_Start, ref pSendData);
						}
						else
						{
							MACRO_MAKETOKEN(9304, ref pData, n_Start, i - n_Start, ref pSendData);
						}
						n_Start = i;
						n_Stat = 0;
						break;
					case 56:
						// GetParam reads the byte count from the escape text between n_Start and
						// i.
						alReadLen = GetParam(ref pData, (int)n_Start, (int)(i - n_Start));
						// The count is clamped to what remains. For example, if GetParam returns
						// 10 with i = 20 and a buffer length of 25, left is 5.
						if (alReadLen + i > pData.Length)
						{
							left = pData.Length - i;
						}
						else
						{
							left = alReadLen;
						}
						// With nothing left to take, the escape is dropped without emitting any
						// token.
						if (left <= 0)
						{
							n_Start = i;
							n_Stat = 0;
							break;
						}
						sToken = new TOKEN();
						sToken.Token = 305;
						sToken.TokenParm = (int)left;
						// pData receives a new array holding every byte from i to the end.
						// lDataLen and TokenParm give how many of those bytes belong to this
						// token.
						sToken.pData = pData.Skip((int)i).Take(pData.Length).ToArray();
						sToken.lDataLen = left;
						// Skipping the data means its bytes are never scanned for ESC, CR or LF.
						// n_Start moves past both the escape and the data, so the escape itself
						// produces no token.
						i += left;
						pSendData.TokenListAllDataSize += left;
						pSendData.TokenList.Add(sToken);
						n_Start = i;
						n_Stat = 0;
						break;
					case 57:
						// Same count and clamp as state 56, but the data is passed to
						// ESCtoBarCodeToken.
						alReadLen = GetParam(ref pData, (int)n_Start, (int)(i - n_Start));
						if (alReadLen + i > pData.Length)
						{
							left = pData.Length - i;
						}
						else
						{
							left = alReadLen;
						}
						if (left <= 0)
						{
							n_Start = i;
							n_Stat = 0;
							break;
						}
						// i moves past the data only when ESCtoBarCodeToken returns true.
						// Otherwise those bytes are rescanned from state 0 as ordinary text and
						// controls. The escape itself is not emitted in either case.
						if (ESCtoBarCodeToken(pData, (int)i, (long)left, pSendData))
						{
							i += left;
						}
						n_Start = i;
						n_Stat = 0;
						break;
					case 58:
						if (!pIni.fFuncMultifont)
						{
							break;
						}
						switch ((int)GETCH(pData, i))
						{
							case (int)'C': n_Stat = 59; i++; break;
							default: n_Stat = 0; break;
						}
						break;
					case 59:
						if (!pIni.fFuncMultifont)
						{
							break;
						}
						// 'stC' gives 129, or 9129 after '!'.
						if (!isByteHosei)
						{
							MACRO_MAKETOKEN(129, ref pData, n_Start, i - n_Start, ref pSendData);
						}
						else
						{
							MACRO_MAKETOKEN(9129, ref pData, n_Start, i - n_Start, ref pSendData);
						}
						n_Start = i;
						n_Stat = 0;
						break;
				}
			}

			// Text that is not followed by ESC, CR or LF is still pending here. When the loop ends
			// with state 0 stepping past the last byte, i is pData.Length + 1, and i-- brings it
			// back so the final 101 token runs from n_Start to the end of the buffer.
			if (n_Start < pData.Length)
			{
				i--;
				MACRO_MAKETOKEN(101, ref pData, n_Start, i - n_Start, ref pSendData);
			}
		}

	}
}
