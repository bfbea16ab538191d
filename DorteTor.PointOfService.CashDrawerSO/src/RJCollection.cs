/*
 * Tracks a claim shared between processes through a named semaphore with a count of one, and keeps
 * printer error flags derived from status packets. The constructor creates the semaphore and
 * Connect creates it again; Claim waits on it, Release gives it back, and m_Claimed lets the
 * finalizer return a slot that is still held. CheckStatusUpdate turns status bytes into cover,
 * paper, head-temperature, fatal, cutter-jam and black-mark flags, QueryErrorStatus reports
 * whether any of them or the offline power state is set, and StatusInitialize clears them. Two
 * MakeErrorResultCode overloads map the same internal error values to POS result codes, one by
 * throwing and one through ref parameters.
 */
using System;
using System.Threading;
using Microsoft.PointOfService;
namespace DorteTor.PointOfService.CashDrawerSO
{
	public class RJCollection
	{
		/// <summary>
		/// A named system semaphore, so any holder that opens the same name, in this process or
		/// another, excludes this one.
		/// </summary>
		internal Semaphore m_ClaimSemaphore;
		private CashDrawerService m_ConnectList;
		/// <summary>
		/// Set only when Claim succeeds and cleared by Release; the finalizer reads it to decide
		/// whether to release.
		/// </summary>
		private bool m_Claimed;
		private bool m_CoverOpen;
		private bool m_RecNearEmpty;
		private bool m_RecEmpty;
		private bool m_RecHeadTempError;
		private bool m_FatalError;
		private bool m_BlackMarkError;
		private bool m_CutterJamError;
		private bool m_PaperOutWait;
		private bool m_ErrRevover;
		private INI_INF pIni;
		private object m_LogCS;
		public long m_OSVersion;
		public long m_OSMajorVersion;
		public PowerState _PowerState;
		public string m_FWVersionMsg;
		public string m_FWSerialCntMsg;
		private string DevicePath;
		private NLogManager LogManager;
		/// <summary>
		/// Returns normally only for NOERROR; every other value, including any not listed, throws.
		/// The mapping matches the ref overload below, where unlisted values give Failure.
		/// </summary>
		private static void MakeErrorResultCode(RJGConst.G_ERROR InnerErrorStatus)
		{
			switch (InnerErrorStatus)
			{
				case RJGConst.G_ERROR.NOERROR:
					return;
				case RJGConst.G_ERROR.RECPAPEREND:
					throw new PosControlException("Paper End", ErrorCode.Extended, 203);
				case RJGConst.G_ERROR.COVEROPEN:
					throw new PosControlException("Cover Open", ErrorCode.Extended, 201);
				case RJGConst.G_ERROR.TIMEOUT:
					throw new PosControlException("Send Timeout", ErrorCode.Timeout);
				case RJGConst.G_ERROR.OVERHEAT:
					throw new PosControlException("Head Hot Error", ErrorCode.Extended, 10006);
				case RJGConst.G_ERROR.FATAL:
					throw new PosControlException("Fatal Error", ErrorCode.Extended, 10003);
				case RJGConst.G_ERROR.OFFLINE:
					throw new PosControlException("Offline", ErrorCode.NoHardware);
				case RJGConst.G_ERROR.BLACKMARK:
					throw new PosControlException("Black Mark Error", ErrorCode.Extended, 10001);
				case RJGConst.G_ERROR.CUTTERJAM:
					throw new PosControlException("Cutter jam", ErrorCode.Extended, 10008);
			}
			throw new PosControlException("Other Error", ErrorCode.Failure);
		}
		private bool m_FWDownLoadErr
		{
			get;
			set;
		}
		private bool m_FWVersionCheck
		{
			get;
			set;
		}
		public string m_DeviceName
		{
			get;
			set;
		}
		/// <summary>
		/// Reads and writes through this property lock on m_PowerStateCS, so a value written on one
		/// thread is seen whole on another.
		/// </summary>
		public PowerState m_PowerState
		{
			get
			{
				object powerStateCS = this.m_PowerStateCS;
				PowerState powerState;
				lock (powerStateCS)
				{
					powerState = this._PowerState;
				}
				return powerState;
			}
			set
			{
				object powerStateCS = this.m_PowerStateCS;
				lock (powerStateCS)
				{
					this._PowerState = value;
				}
			}
		}
		public long m_ErrorStation
		{
			get;
			private set;
		}
		public string m_ErrorString
		{
			get;
			private set;
		}
		public long m_ErrorLevel
		{
			get;
			private set;
		}
		private object m_ConnectListCS = new object();
		private object m_StatusCS = new object();
		private object m_ErrorStatusCS = new object();
		private object m_FWDownLoadErrCS = new object();
		private object m_FWVersionCheckCS = new object();
		private object m_PowerStateCS = new object();
		/// <summary>
		/// Initial and maximum count are both 1, so only one holder at a time; if a semaphore with
		/// that name already exists, the existing one is opened. The configured name wins, and the
		/// device name is used only when the configured value is empty.
		/// </summary>
		public RJCollection(INI_INF pIniInf, CashDrawerService cashDrawer, string devicePath, NLogManager logger)
		{
			this.DevicePath = devicePath;
			this.pIni = pIniInf;
			this.m_ConnectList = cashDrawer;
			this.LogManager = logger;
			bool useDeviceName = ConfigHolder.Instance(this.DevicePath).Semaphore == "";
			if (useDeviceName)
			{
				this.m_ClaimSemaphore = new Semaphore(1, 1, cashDrawer.m_SemaphoreDeviceName);
			}
			else
			{
				this.m_ClaimSemaphore = new Semaphore(1, 1, ConfigHolder.Instance(this.DevicePath).Semaphore);
			}
		}
		/// <summary>
		/// The finalizer releases one slot while this instance holds the claim; if the count is
		/// already at its maximum the release throws, which is logged and swallowed.
		/// </summary>
		~RJCollection()
		{
			try
			{
				if (this.m_Claimed)
				{
					this.m_ClaimSemaphore.Release();
				}
			}
			catch (Exception ex)
			{
				this.LogManager.logger.Error("Relase 例外　ハンドリングなし:" + ex.Message);
			}
		}
		public void Connect(CashDrawerService ptr, string printerName)
		{
			this.m_ConnectList = ptr;
			// Replaces the semaphore built by the constructor, using the configured name or, when
			// it is empty, the device name.
			string semaphoreName = ConfigHolder.Instance(this.DevicePath).Semaphore;
			this.m_ClaimSemaphore = new Semaphore(1, 1, semaphoreName == "" ? ptr.m_SemaphoreDeviceName : semaphoreName);
		}
		/// <summary>
		/// A Timeout of -1 becomes an infinite wait and 0 tests without blocking; other values pass
		/// through unchanged as milliseconds. On timeout it returns false and leaves m_Claimed as
		/// it was.
		/// </summary>
		public bool Claim(int Timeout, CashDrawerService ptr)
		{
			int millisecondsTimeout;
			if (Timeout == -1L)
			{
				millisecondsTimeout = -1;
			}
			else
			{
				millisecondsTimeout = Timeout;
			}
			bool result;
			bool timedOut = !this.m_ClaimSemaphore.WaitOne(millisecondsTimeout);
			if (timedOut)
			{
				result = false;
			}
			else
			{
				this.m_Claimed = true;
				result = true;
			}
			return result;
		}
		/// <summary>
		/// Releasing a semaphore that is already at its maximum count throws
		/// SemaphoreFullException; that is logged and swallowed, and m_Claimed is cleared either
		/// way.
		/// </summary>
		public void Release(CashDrawerService ptr)
		{
			try
			{
				this.m_ClaimSemaphore.Release();
			}
			catch (Exception ex)
			{
				this.LogManager.logger.Error("Relase例外 ハンドリングなし" + ex.Message);
			}
			this.m_Claimed = false;
		}
		/// <summary>
		/// Needs at least 4 bytes, and byte 3 must be 15, 79 or 47; otherwise no flag changes and
		/// the result is false. It returns true only on a recovery edge, when a flag changed in
		/// this call and no error flag remains set. Example: with m_CoverOpen true, a packet whose
		/// byte 0 has bit 0x20 clear and no other error bits clears the flag and returns true,
		/// while an identical second packet returns false.
		/// </summary>
		public bool CheckStatusUpdate(byte[] pData, CashDrawerService notify, bool fDrawerOpen)
		{
			string printerName = ConfigHolder.Instance(this.DevicePath).PrinterName;
			bool result;
			bool tooShort = pData.Length < 4;
			if (tooShort)
			{
				result = false;
			}
			else
			{
				bool coverChanged = false;
				bool recEmptyChanged = false;
				bool headTempChanged = false;
				bool fatalError = false;
				bool blackMarkChanged = false;
				bool cutterJamChanged = false;
				bool validStatus = pData[3] == 15 || pData[3] == 79 || pData[3] == 47;
				if (validStatus)
				{
					bool coverOpenBit = (pData[0] & 32) != 0;
					if (coverOpenBit)
					{
						bool wasClosed = !this.m_CoverOpen;
						if (wasClosed)
						{
							this.m_CoverOpen = true;
							coverChanged = true;
						}
					}
					else
					{
						bool coverOpen = this.m_CoverOpen;
						if (coverOpen)
						{
							this.m_CoverOpen = false;
							coverChanged = true;
						}
					}
					// Paper empty needs both bits 0x04 and 0x08 of byte 2. For example, 0x04 alone
					// counts as not empty and clears an earlier empty flag.
					bool recEmptyBits = (pData[2] & 12) == 12;
					if (recEmptyBits)
					{
						bool wasNotEmpty = !this.m_RecEmpty;
						if (wasNotEmpty)
						{
							this.m_RecEmpty = true;
							recEmptyChanged = true;
						}
					}
					else
					{
						bool recEmpty = this.m_RecEmpty;
						if (recEmpty)
						{
							this.m_RecEmpty = false;
							recEmptyChanged = true;
						}
					}
					// The fatal flag is recomputed from the current bytes on every call; clearing
					// it counts as a change like the other flags.
					bool fatalBit = (pData[1] & 32) == 32;
					if (fatalBit)
					{
						bool noFatalYet = !fatalError;
						if (noFatalYet)
						{
							fatalError = true;
							this.m_FatalError = true;
						}
					}
					else
					{
						fatalError = this.m_FatalError;
						this.m_FatalError = false;
					}
					// The head-temperature flag is set or cleared only while the cover bit (byte
					// 0, 0x20) is clear; while the cover is open it keeps its previous value.
					bool headTempBit = (pData[1] & 64) == 64 && (pData[0] & 32) == 0;
					if (headTempBit)
					{
						bool wasNotHot = !this.m_RecHeadTempError;
						if (wasNotHot)
						{
							headTempChanged = true;
							this.m_RecHeadTempError = true;
						}
					}
					else
					{
						bool headTempRecovered = (pData[1] & 64) == 0 && (pData[0] & 32) == 0 && this.m_RecHeadTempError;
						if (headTempRecovered)
						{
							headTempChanged = true;
							this.m_RecHeadTempError = false;
						}
					}
					// The configured printer name decides how byte 1 is read: bit 0x08 as a cutter
					// jam for these models, otherwise bit 0x04 as a black-mark error. The flag for
					// the other kind is never touched on that path.
					bool hasCutter = printerName.Contains("FP2000") || printerName.Contains("FP2100") || printerName.Contains("FP2200") || printerName.Contains("FP2000L");
					if (hasCutter)
					{
						bool cutterJamBit = (pData[1] & 8) != 0;
						if (cutterJamBit)
						{
							bool wasNotJammed = !this.m_CutterJamError;
							if (wasNotJammed)
							{
								this.m_CutterJamError = true;
								cutterJamChanged = true;
							}
						}
						else
						{
							bool cutterJamError = this.m_CutterJamError;
							if (cutterJamError)
							{
								this.m_CutterJamError = false;
								cutterJamChanged = true;
							}
						}
					}
					else
					{
						bool stopperSignalBit = (pData[1] & 4) != 0;
						if (stopperSignalBit)
						{
							bool wasNoBlackMarkError = !this.m_BlackMarkError;
							if (wasNoBlackMarkError)
							{
								this.m_BlackMarkError = true;
								blackMarkChanged = true;
							}
						}
						else
						{
							bool blackMarkError = this.m_BlackMarkError;
							if (blackMarkError)
							{
								this.m_BlackMarkError = false;
								blackMarkChanged = true;
							}
						}
					}
					bool noError = !this.m_CoverOpen && !this.m_RecEmpty && !this.m_RecHeadTempError && !this.m_BlackMarkError && !this.m_CutterJamError && !this.m_FatalError;
					if (noError)
					{
						// Here fatalError can be true only when a fatal state seen earlier has
						// just cleared, because a fatal bit that is still set keeps noError false.
						bool anyChanged = coverChanged || recEmptyChanged || headTempChanged || blackMarkChanged || cutterJamChanged || fatalError;
						if (anyChanged)
						{
							result = true;
							return result;
						}
					}
				}
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Every check runs in turn, with no early exit, and the result is true if any error flag
		/// is set or the power state is OffOffline. The near-empty flag is not considered.
		/// </summary>
		public bool QueryErrorStatus()
		{
			bool result = false;
			bool blackMarkError = this.m_BlackMarkError;
			if (blackMarkError)
			{
				result = true;
			}
			bool recEmpty = this.m_RecEmpty;
			if (recEmpty)
			{
				result = true;
			}
			bool coverOpen = this.m_CoverOpen;
			if (coverOpen)
			{
				result = true;
			}
			bool recHeadTempError = this.m_RecHeadTempError;
			if (recHeadTempError)
			{
				result = true;
			}
			bool cutterJamError = this.m_CutterJamError;
			if (cutterJamError)
			{
				result = true;
			}
			bool offOffline = this.m_PowerState == PowerState.OffOffline;
			if (offOffline)
			{
				result = true;
			}
			bool fatalError = this.m_FatalError;
			if (fatalError)
			{
				result = true;
			}
			return result;
		}
		/// <summary>
		/// Only paper end, cover open, overheat, fatal, black mark and cutter jam yield Extended
		/// with a nonzero extended code. Timeout, offline and success give an extended value of 0,
		/// and any unlisted value gives Failure with 0.
		/// </summary>
		public void MakeErrorResultCode(int InnerErrorStatus, ref ErrorCode pResultCode, ref long pResultCodeExtended)
		{
			switch ((RJGConst.G_ERROR)InnerErrorStatus)
			{
				case RJGConst.G_ERROR.NOERROR:
					pResultCode = ErrorCode.Success;
					pResultCodeExtended = 0L;
					return;
				case RJGConst.G_ERROR.RECPAPEREND:
					pResultCode = ErrorCode.Extended;
					pResultCodeExtended = 203L;
					return;
				case RJGConst.G_ERROR.COVEROPEN:
					pResultCode = ErrorCode.Extended;
					pResultCodeExtended = 201L;
					return;
				case RJGConst.G_ERROR.TIMEOUT:
					pResultCode = ErrorCode.Timeout;
					pResultCodeExtended = 0L;
					return;
				case RJGConst.G_ERROR.OVERHEAT:
					pResultCode = ErrorCode.Extended;
					pResultCodeExtended = 10006L;
					return;
				case RJGConst.G_ERROR.FATAL:
					pResultCode = ErrorCode.Extended;
					pResultCodeExtended = 10003L;
					return;
				case RJGConst.G_ERROR.OFFLINE:
					pResultCode = ErrorCode.NoHardware;
					pResultCodeExtended = 0L;
					return;
				case RJGConst.G_ERROR.BLACKMARK:
					pResultCode = ErrorCode.Extended;
					pResultCodeExtended = 10001L;
					return;
				case RJGConst.G_ERROR.CUTTERJAM:
					pResultCode = ErrorCode.Extended;
					pResultCodeExtended = 10008L;
					return;
			}
			pResultCode = ErrorCode.Failure;
			pResultCodeExtended = 0L;
		}
		// Power transitions as the printer SO tracks them; the drawer raises no power event
		// (CapPowerReporting is None), so only the state changes.
		public void PowerStatusRecieveAction(bool fOnLine)
		{
			// Only Online-to-OffOffline and OffOffline-to-Online transitions happen here. Any
			// other starting state is left unchanged by both branches, so the state must already
			// be Online or OffOffline for this method to have any effect.
			if (!fOnLine && this.m_PowerState == PowerState.Online)
			{
				this.LogManager.logger.Error(" オフラインを検知しました。");
				this.m_PowerState = PowerState.OffOffline;
			}
			else if (fOnLine && this.m_PowerState == PowerState.OffOffline)
			{
				this.LogManager.logger.Error(" オンラインを検知しました。");
				this.m_PowerState = PowerState.Online;
			}
		}
		/// <summary>
		/// Clears the error flags and firmware messages, but leaves m_Claimed, the semaphore and
		/// the power state untouched.
		/// </summary>
		public void StatusInitialize()
		{
			this.m_CoverOpen = false;
			this.m_RecNearEmpty = false;
			this.m_RecEmpty = false;
			this.m_RecHeadTempError = false;
			this.m_FatalError = false;
			this.m_BlackMarkError = false;
			this.m_CutterJamError = false;
			this.m_PaperOutWait = false;
			this.m_ErrRevover = false;
			this.m_FWDownLoadErr = false;
			this.m_FWVersionMsg = "";
			this.m_FWVersionCheck = false;
			this.m_FWSerialCntMsg = "";
		}
	}
}
