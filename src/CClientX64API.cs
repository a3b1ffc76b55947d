/*
 * Declares P/Invoke entry points into the native ElraTor64.dll for working with an EDM controller
 * over the network, plus two small managed types that hold values those calls return. A caller
 * creates a connection handle with CreateHandle from an IP and port, then passes that IntPtr to
 * the status, position, timer, offset, program-file and control calls. Every import except the two
 * timer converters returns an int status, and text comes back by filling a caller-sized
 * StringBuilder. CTime picks this class or CClientX86API by process bitness to turn an
 * elapsed-time count into hours, minutes and seconds, and CAlarm copies the six alarm bytes out of
 * RM_EDM_ALARM.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace ElraTor.EDM {
	/// <summary>
	/// Holds static extern methods only and keeps no state of its own, so connection state lives
	/// behind the handle inside the native library. Each EntryPoint names the export exactly, which
	/// lets the C# names drop the Rm prefix. No CharSet is given, so StringBuilder arguments
	/// marshal as ANSI, the DllImport default.
	/// </summary>
	public class CClientX64API {
		/// <summary>
		/// The DLL is located and loaded on the first call to any import, not when the class is
		/// first touched. A missing ElraTor64.dll therefore surfaces as DllNotFoundException at
		/// that call, and one of the wrong bitness surfaces as BadImageFormatException.
		/// </summary>
		[DllImport("ElraTor64.dll", EntryPoint = "RmLibraryInit", CallingConvention = CallingConvention.Cdecl)]
		public static extern int LibraryInit();
		[DllImport("ElraTor64.dll", EntryPoint = "RmLibraryDeinit", CallingConvention = CallingConvention.Cdecl)]
		public static extern int LibraryDeinit();
		/// <summary>
		/// Binds the library's own RmGetLastError export, not the Win32 GetLastError. SetLastError
		/// isn't set on these imports, so Marshal.GetLastWin32Error carries nothing from them.
		/// </summary>
		[DllImport("ElraTor64.dll", EntryPoint = "RmGetLastError", CallingConvention = CallingConvention.Cdecl)]
		public static extern int GetLastError();
		/// <summary>
		/// buf must be created with at least len characters of capacity. len is passed through as
		/// given and is not compared with the capacity here, so callers keep the two in step. The
		/// same pairing holds for EdmGetErrMsg, EdmGetComMsg, PrgGetSelMain and timer2text.
		/// </summary>
		[DllImport("ElraTor64.dll", EntryPoint = "RmGetLastErrString", CallingConvention = CallingConvention.Cdecl)]
		public static extern int GetLastErrString(StringBuilder buf, uint len);
		/// <summary>
		/// handle is ref, so the native side writes the new handle into the caller's IntPtr, and
		/// that value is what every later handle-taking call expects. DeleteHandle takes the same
		/// IntPtr. ip is a StringBuilder rather than a string, so it is marshaled as a writable
		/// ANSI buffer.
		/// </summary>
		[DllImport("ElraTor64.dll", EntryPoint = "RmCreateHandle", CallingConvention = CallingConvention.Cdecl)]
		public static extern int CreateHandle(StringBuilder ip, uint port, ref IntPtr handle);
		[DllImport("ElraTor64.dll", EntryPoint = "RmDeleteHandle", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DeleteHandle(IntPtr handle);
		[DllImport("ElraTor64.dll", EntryPoint = "RmSetTimeout", CallingConvention = CallingConvention.Cdecl)]
		public static extern int SetTimeout(IntPtr handle, uint ms);
		[DllImport("ElraTor64.dll", EntryPoint = "RmConnect", CallingConvention = CallingConvention.Cdecl)]
		public static extern int Connect(IntPtr handle);
		[DllImport("ElraTor64.dll", EntryPoint = "RmDisconnect", CallingConvention = CallingConvention.Cdecl)]
		public static extern int Disconnect(IntPtr handle);
		/// <summary>
		/// A ref bool without MarshalAs marshals as a 4-byte Win32 BOOL by default. That is the
		/// same layout the explicit UnmanagedType.Bool gives the onoff parameters further down.
		/// </summary>
		[DllImport("ElraTor64.dll", EntryPoint = "RmIsConnected", CallingConvention = CallingConvention.Cdecl)]
		public static extern int IsConnected(IntPtr handle, ref bool conn);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmCtrlStatus", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmCtrlStatus(IntPtr handle, ref ushort status);
		/// <summary>
		/// The ushort number written here has the same type EdmGetErrMsg takes, so error text is
		/// read in two calls: number first, then message. EdmGetComment and EdmGetComMsg follow the
		/// same two-step shape.
		/// </summary>
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetError", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetError(IntPtr handle, ref ushort no);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetErrMsg", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetErrMsg(IntPtr handle, ushort no, StringBuilder buf, uint len);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetComment", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetComment(IntPtr handle, ref ushort no);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetComMsg", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetComMsg(IntPtr handle, ushort no, StringBuilder buf, uint len);
		/// <summary>
		/// EnumAxisNo crosses the boundary as its underlying integer value, and the position comes
		/// back as a signed int.
		/// </summary>
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetMachine", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetMachine(IntPtr handle, EnumAxisNo axis, ref int pos);
		/// <summary>
		/// Besides the axis, this takes a coordinate selector of the same ushort type that
		/// EdmGetCoordSys writes out.
		/// </summary>
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetPosition", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetPosition(IntPtr handle, EnumAxisNo axis, ushort coord, ref int pos);
		/// <summary>
		/// RM_EDM_POSINFO is filled in place through ref, so its managed layout has to match the
		/// native one field for field. The same holds for the alarm, state, display, condition and
		/// version structs below.
		/// </summary>
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetPosInfo", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetPosInfo(IntPtr handle, EnumAxisNo axis, ref RM_EDM_POSINFO info);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetCoordSys", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetCoordSys(IntPtr handle, ref ushort coord);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetAbsInc", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetAbsInc(IntPtr handle, ref ushort absinc);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetAlarm", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetAlarm(IntPtr handle, ref RM_EDM_ALARM alarm);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetMState", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetMState(IntPtr handle, ref RM_EDM_MSTATE mstate);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetDispNc", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetDispNc(IntPtr handle, ref RM_EDM_DISPNC dispnc);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetCondition", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetCondition(IntPtr handle, ref RM_EDM_CONDS conds);
		/// <summary>
		/// These timers come back as uint. Such a value can go straight into the CTime(uint)
		/// constructor, or into timer2text, where it widens to ulong without loss.
		/// </summary>
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetRunTime", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetRunTime(IntPtr handle, ref uint time);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetCndTime", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetCndTime(IntPtr handle, ref uint time);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetCutTime", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetCutTime(IntPtr handle, ref uint time);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetG04Time", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetG04Time(IntPtr handle, ref uint time);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetG85Time", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetG85Time(IntPtr handle, ref uint time);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetQscNestCnt", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetQscNestCnt(IntPtr handle, ref uint count);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetM98LoopCnt", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetM98LoopCnt(IntPtr handle, ref uint count);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetM98CurrCnt", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetM98CurrCnt(IntPtr handle, ref uint count);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetToolNo", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetToolNo(IntPtr handle, ref uint no);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetPowerIn", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetPowerIn(IntPtr handle, ref uint onoff);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetVoltage", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetVoltage(IntPtr handle, ref int vol);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetCurrent", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetCurrent(IntPtr handle, ref int cur);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetVersion", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetVersion(IntPtr handle, ref RM_CNC_VERSION ver);
		/// <summary>
		/// The Local variants carry an extra fnid buffer that the Global variants lack. The Get
		/// forms return the value through ref int, while the Set forms take it by value.
		/// </summary>
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmSetLocalHosei", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmSetLocalHosei(IntPtr handle, uint hosei, int val, StringBuilder fnid);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetLocalHosei", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetLocalHosei(IntPtr handle, uint hosei, ref int val, StringBuilder fnid);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmSetGlobalHosei", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmSetGlobalHosei(IntPtr handle, uint hosei, int val);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmGetGlobalHosei", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmGetGlobalHosei(IntPtr handle, uint hosei, ref int val);
		/// <summary>
		/// The four Req calls take only the handle and report only an int status. The machine's
		/// resulting state has to be read separately, for example through EdmCtrlStatus or
		/// EdmGetMState.
		/// </summary>
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmReqNcStart", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmReqNcStart(IntPtr handle);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmReqNcHalt", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmReqNcHalt(IntPtr handle);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmReqNcStop", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmReqNcStop(IntPtr handle);
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmReqNcReset", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmReqNcReset(IntPtr handle);
		/// <summary>
		/// Paths here and in the other Prg calls are StringBuilder buffers rather than strings, so
		/// each is marshaled as a writable ANSI buffer.
		/// </summary>
		[DllImport("ElraTor64.dll", EntryPoint = "RmPrgAddDir", CallingConvention = CallingConvention.Cdecl)]
		public static extern int PrgAddDir(IntPtr handle, StringBuilder path);
		[DllImport("ElraTor64.dll", EntryPoint = "RmPrgDelAll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int PrgDelAll(IntPtr handle, StringBuilder path);
		[DllImport("ElraTor64.dll", EntryPoint = "RmPrgDel", CallingConvention = CallingConvention.Cdecl)]
		public static extern int PrgDel(IntPtr handle, StringBuilder path);
		[DllImport("ElraTor64.dll", EntryPoint = "RmPrgCopy", CallingConvention = CallingConvention.Cdecl)]
		public static extern int PrgCopy(IntPtr handle, StringBuilder srcPath, StringBuilder destPath);
		[DllImport("ElraTor64.dll", EntryPoint = "RmPrgMove", CallingConvention = CallingConvention.Cdecl)]
		public static extern int PrgMove(IntPtr handle, StringBuilder srcPath, StringBuilder destPath);
		/// <summary>
		/// PrgUpload and PrgDownload take their two paths in the same order, controller-side
		/// destPath first and localPath second. Swapping them at a call site is not caught by the
		/// types.
		/// </summary>
		[DllImport("ElraTor64.dll", EntryPoint = "RmPrgUpload", CallingConvention = CallingConvention.Cdecl)]
		public static extern int PrgUpload(IntPtr handle, StringBuilder destPath, StringBuilder localPath);
		[DllImport("ElraTor64.dll", EntryPoint = "RmPrgDownload", CallingConvention = CallingConvention.Cdecl)]
		public static extern int PrgDownload(IntPtr handle, StringBuilder destPath, StringBuilder localPath);
		/// <summary>
		/// list is a raw pointer, so the caller supplies unmanaged memory, for example from
		/// Marshal.AllocHGlobal, and reads entries out of it itself. num is ref, so the native side
		/// can both read and overwrite the count.
		/// </summary>
		[DllImport("ElraTor64.dll", EntryPoint = "RmPrgReadList", CallingConvention = CallingConvention.Cdecl)]
		public static extern int PrgReadList(IntPtr handle, StringBuilder path, ref uint num, IntPtr list);
		[DllImport("ElraTor64.dll", EntryPoint = "RmPrgSetSelMain", CallingConvention = CallingConvention.Cdecl)]
		public static extern int PrgSetSelMain(IntPtr handle, StringBuilder path);
		/// <summary>
		/// Writes the selected main program's path into buf, bounded by the len the caller passes.
		/// </summary>
		[DllImport("ElraTor64.dll", EntryPoint = "RmPrgGetSelMain", CallingConvention = CallingConvention.Cdecl)]
		public static extern int PrgGetSelMain(IntPtr handle, StringBuilder buf, uint len);
		// 工具オフセット指令
		[DllImport("ElraTor64.dll", EntryPoint = "RmSetToolOffset", CallingConvention = CallingConvention.Cdecl)]
		public static extern int SetToolOffset(IntPtr handle, RM_TOOL_OFFSET tofs);
		// 工具オフセット値取得
		[DllImport("ElraTor64.dll", EntryPoint = "RmGetToolOffset", CallingConvention = CallingConvention.Cdecl)]
		public static extern int GetToolOffset(IntPtr handle, ref RM_TOOL_OFFSET tofs);
		// フロントドアを制御
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmCtrlFrontDoor", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmCtrlFrontDoor(IntPtr handle, [MarshalAs(UnmanagedType.Bool)] bool onoff);
		// マガジンターン指令
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmCtrlMagaginTurn", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmCtrlMagaginTurn(IntPtr handle, int toolno);
		// ワンタッチチャック/クランプ指令
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmCtrlSpindleChuck", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmCtrlSpindleChuck(IntPtr handle, [MarshalAs(UnmanagedType.Bool)] bool onoff);
		// パレット制御
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmCtrlWorkbenChunk", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmCtrlWorkbenChunk(IntPtr handle, [MarshalAs(UnmanagedType.Bool)] bool onoff);
		// 自動ドア動作状態取得
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmStatFrontDoor", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmStatFrontDoor(IntPtr handle, ref ushort stat);
		// ワンタッチチャック動作状態取得
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmStatSpindleChuck", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmStatSpindleChuck(IntPtr handle, ref ushort stat);
		// マガジン動作状態取得
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmStatMagaginTurn", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmStatMagaginTurn(IntPtr handle, ref ushort stat);
		// マガジン工具状態
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmStatMagaginExistTool", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmStatMagaginExistTool(IntPtr handle, ref ushort stat);
		// マガジン現在工具番号取得
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmStatMagaginCurToolNo", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmStatMagaginCurToolNo(IntPtr handle, ref ushort toolno);
		// ワンタッチチャック工具情報
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmStatSpindleExistTool", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmStatSpindleExistTool(IntPtr handle, ref ushort stat);
		// パレット工具情報
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmStatWorkbenExistPiece", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmStatWorkbenExistPiece(IntPtr handle, ref ushort stat);
		// 工具交換要求状態情報
		[DllImport("ElraTor64.dll", EntryPoint = "RmEdmStatReqExchangeTool", CallingConvention = CallingConvention.Cdecl)]
		public static extern int EdmStatReqExchangeTool(IntPtr handle, ref ushort stat);
		// 経過時間変換（digit[hour:minute:second]）
		[DllImport("ElraTor64.dll", EntryPoint = "timer2time", CallingConvention = CallingConvention.Cdecl)]
		public static extern void timer2time(ulong time, ref RM_TIME t);
		// 経過時間変換（text[Hour:Minute:Second]）
		[DllImport("ElraTor64.dll", EntryPoint = "timer2text", CallingConvention = CallingConvention.Cdecl)]
		public static extern void timer2text(ulong time, StringBuilder buf, uint len);
	}



	/// <summary>
	/// Managed hour/minute/second triple for an elapsed time. It is built either empty or by
	/// converting a raw timer count through the native timer2time.
	/// </summary>
	public class CTime{
		/// <summary>
		/// Public mutable fields with no range checks. Anything assigned here shows up unchanged in
		/// ToString.
		/// </summary>
		public uint hour;
		public uint minute;
		public uint second;
		/// <summary>
		/// Produces "0000:00:00" through ToString. The explicit zeros match what the fields would
		/// default to anyway.
		/// </summary>
		public CTime(){
			hour = 0;
			minute = 0;
			second = 0;
		}
		/// <summary>
		/// The uint argument widens implicitly to the ulong that timer2time takes, so every uint
		/// value passes through unchanged.
		/// </summary>
		public CTime(uint time){
			// IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one. The test routes the call
			// to the import set whose DLL bitness matches the running process, since loading the
			// other set's DLL would fail.
			bool isx64 = (IntPtr.Size == 8);
			// A fresh RM_TIME is passed by ref, and the native converter fills in its hour, minute
			// and second.
			RM_TIME t = new RM_TIME();
			if(isx64)
				CClientX64API.timer2time(time, ref t);
			else
				CClientX86API.timer2time(time, ref t);
			// Copies the converted parts into the managed fields, so the RM_TIME local is not used
			// after this.
			hour = t.hour;
			minute = t.minute;
			second = t.second;
		}
		/// <summary>
		/// Hours are zero-padded to four digits, minutes and seconds to two. For example, hour 5,
		/// minute 7, second 3 gives "0005:07:03". D padding never truncates, so 12345 hours gives
		/// "12345:07:03".
		/// </summary>
		public override string ToString() {
			return String.Format("{0:D4}:{1:D2}:{2:D2}", hour, minute, second);
		}
	}

	/// <summary>
	/// Managed holder for the six alarm bytes that RM_EDM_ALARM carries, matching the struct
	/// EdmGetAlarm fills.
	/// </summary>
	public class CAlarm {
		public byte e_alarm1;
		public byte e_alarm2;
		public byte e_alarm3;
		public byte e_alarm4;
		public byte e_alarm5;
		public byte e_alarm6;

		/// <summary>
		/// Zeroing all six bytes is the same as the field defaults, so a new CAlarm reads as
		/// all-clear bytes.
		/// </summary>
		public CAlarm() {
			e_alarm1 = 0;
			e_alarm2 = 0;
			e_alarm3 = 0;
			e_alarm4 = 0;
			e_alarm5 = 0;
			e_alarm6 = 0;
		}

		/// <summary>
		/// Copies each of the six bytes field by field. Later changes made through the CAlarm
		/// fields are not written back to the RM_EDM_ALARM argument.
		/// </summary>
		public CAlarm(RM_EDM_ALARM alarm) {
			e_alarm1 = alarm.e_alarm1;
			e_alarm2 = alarm.e_alarm2;
			e_alarm3 = alarm.e_alarm3;
			e_alarm4 = alarm.e_alarm4;
			e_alarm5 = alarm.e_alarm5;
			e_alarm6 = alarm.e_alarm6;
		}
	}
}
