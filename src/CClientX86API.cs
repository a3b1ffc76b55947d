/*
 * Declares the native calls a client uses to reach the controller, plus two managed wrappers for
 * records those calls exchange. Every binding uses the C calling convention and returns an int
 * that goes back to the caller without being checked here. CreateHandle turns an address string
 * and port into a handle that is then the first argument of every per-machine call until it is
 * passed to DeleteHandle. Values come back through ref parameters or through StringBuilder buffers
 * the caller sizes. CToolOffset converts between RM_TOOL_OFFSET and a managed form in both
 * directions for SetToolOffset and GetToolOffset, while CPrgInfo copies one RM_PRG_LIST entry.
 */
using System;
using System.Runtime.InteropServices;

namespace ElraTor.EDM
{
    /// <summary>
    /// Only static extern members and no fields, so it keeps no state between calls; the caller
    /// owns the handle and the order of calls.
    /// </summary>
    public class CClientX86API
    {
        /// <summary>
        /// Each declaration needs CallingConvention.Cdecl to match the export; the default StdCall
        /// would leave the stack unbalanced on x86 and trip the stack-imbalance check under a
        /// debugger.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmLibraryInit", CallingConvention = CallingConvention.Cdecl)]
        public static extern int LibraryInit();
        [DllImport("ElraTor32.dll", EntryPoint = "RmLibraryDeinit", CallingConvention = CallingConvention.Cdecl)]
        public static extern int LibraryDeinit();
        /// <summary>
        /// This reads the library's own error through its RmGetLastError export, not the Win32
        /// error: none of these imports set SetLastError, so Marshal.GetLastWin32Error reports
        /// nothing about them.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmGetLastError", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetLastError();
        /// <summary>
        /// Output buffer: with the default ANSI marshaling the caller creates a StringBuilder with
        /// enough capacity and passes that capacity as len; the native side writes into it and the
        /// text is copied back on return. len must not exceed that capacity.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmGetLastErrString", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetLastErrString(System.Text.StringBuilder buf, uint len);

        /// <summary>
        /// ip goes in as an ANSI string and port as an unsigned number; handle is passed by ref so
        /// the native side can write the new handle into the caller's variable.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmCreateHandle", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CreateHandle(System.Text.StringBuilder ip, uint port, ref IntPtr handle);
        /// <summary>
        /// The handle goes by value, so the caller's IntPtr still holds the old value afterwards
        /// and has to be reset by the caller to keep it from being used again.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmDeleteHandle", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DeleteHandle(IntPtr handle);

        /// <summary>
        /// ms is unsigned, so a negative int cast to it wraps around: (uint)-1 arrives as
        /// 4294967295 milliseconds.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmSetTimeout", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetTimeout(IntPtr handle, uint ms);

        [DllImport("ElraTor32.dll", EntryPoint = "RmConnect", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Connect(IntPtr handle);
        [DllImport("ElraTor32.dll", EntryPoint = "RmDisconnect", CallingConvention = CallingConvention.Cdecl)]
        public static extern int Disconnect(IntPtr handle);
        /// <summary>
        /// A ref bool marshals as a four-byte Win32 BOOL by default, so conn reads any non-zero
        /// 32-bit value written by the native side as true.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmIsConnected", CallingConvention = CallingConvention.Cdecl)]
        public static extern int IsConnected(IntPtr handle, ref bool conn);

        /// <summary>
        /// Single-value queries like this write their value through the ref parameter and keep it
        /// separate from the int the call returns.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmCtrlStatus", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmCtrlStatus(IntPtr handle, ref ushort status);

        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetError", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetError(IntPtr handle, ref ushort no);
        /// <summary>
        /// Takes a ushort number, the same type EdmGetError writes, and fills buf with up to len
        /// characters under the same buffer rule as GetLastErrString.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetErrMsg", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetErrMsg(IntPtr handle, ushort no, System.Text.StringBuilder buf, uint len);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetComment", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetComment(IntPtr handle, ref ushort no);
        /// <summary>
        /// Same shape as EdmGetErrMsg, taking the ushort type that EdmGetComment writes.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetComMsg", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetComMsg(IntPtr handle, ushort no, System.Text.StringBuilder buf, uint len);

        /// <summary>
        /// EnumAxisNo is marshaled as its underlying integer, so its member values must equal the
        /// numbers the native side expects for each axis.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetMachine", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetMachine(IntPtr handle, EnumAxisNo axis, ref int pos);
        /// <summary>
        /// coord is a plain ushort, the type EdmGetCoordSys writes, rather than an enum, so no
        /// range check happens on the managed side.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetPosition", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetPosition(IntPtr handle, EnumAxisNo axis, ushort coord, ref int pos);
        /// <summary>
        /// The struct goes by ref so the native side fills it in place; CPosInfo's copy constructor
        /// then turns it into a managed object. EdmGetMState, EdmGetDispNc, EdmGetCondition and
        /// EdmGetVersion follow the same pattern with CMState, CDispNc, CCondition and CVersion.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetPosInfo", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetPosInfo(IntPtr handle, EnumAxisNo axis, ref RM_EDM_POSINFO info);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetCoordSys", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetCoordSys(IntPtr handle, ref ushort coord);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetAbsInc", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetAbsInc(IntPtr handle, ref ushort absinc);

        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetAlarm", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetAlarm(IntPtr handle, ref RM_EDM_ALARM alarm);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetMState", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetMState(IntPtr handle, ref RM_EDM_MSTATE mstate);

        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetDispNc", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetDispNc(IntPtr handle, ref RM_EDM_DISPNC dispnc);

        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetCondition", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetCondition(IntPtr handle, ref RM_EDM_CONDS conds);
        /// <summary>
        /// Each timer query writes a uint; timer2time and timer2text take a UInt64, to which a uint
        /// widens implicitly without loss.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetRunTime", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetRunTime(IntPtr handle, ref uint time);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetCndTime", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetCndTime(IntPtr handle, ref uint time);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetCutTime", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetCutTime(IntPtr handle, ref uint time);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetG04Time", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetG04Time(IntPtr handle, ref uint time);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetG85Time", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetG85Time(IntPtr handle, ref uint time);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetQscNestCnt", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetQscNestCnt(IntPtr handle, ref uint count);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetM98LoopCnt", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetM98LoopCnt(IntPtr handle, ref uint count);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetM98CurrCnt", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetM98CurrCnt(IntPtr handle, ref uint count);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetToolNo", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetToolNo(IntPtr handle, ref uint no);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetPowerIn", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetPowerIn(IntPtr handle, ref uint onoff);
        /// <summary>
        /// Voltage and current are signed ints, unlike the unsigned counters and timers around
        /// them.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetVoltage", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetVoltage(IntPtr handle, ref int vol);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetCurrent", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetCurrent(IntPtr handle, ref int cur);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetVersion", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetVersion(IntPtr handle, ref RM_CNC_VERSION ver);

        /// <summary>
        /// fnid is a StringBuilder in both the setter and the getter, marshaled as an ANSI buffer;
        /// val goes by value to the setter and by ref to the getter. The global pair below has the
        /// same shape without fnid.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmSetLocalHosei", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmSetLocalHosei(IntPtr handle, uint hosei, int val, System.Text.StringBuilder fnid);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetLocalHosei", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetLocalHosei(IntPtr handle, uint hosei, ref int val, System.Text.StringBuilder fnid);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmSetGlobalHosei", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmSetGlobalHosei(IntPtr handle, uint hosei, int val);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmGetGlobalHosei", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmGetGlobalHosei(IntPtr handle, uint hosei, ref int val);

        /// <summary>
        /// The four Req calls take only the handle and report back only through their int return.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmReqNcStart", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmReqNcStart(IntPtr handle);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmReqNcHalt", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmReqNcHalt(IntPtr handle);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmReqNcStop", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmReqNcStop(IntPtr handle);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmReqNcReset", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmReqNcReset(IntPtr handle);


        /// <summary>
        /// Path arguments are StringBuilder, which marshals in both directions as an ANSI buffer
        /// sized by its capacity.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmPrgAddDir", CallingConvention = CallingConvention.Cdecl)]
        public static extern int PrgAddDir(IntPtr handle, System.Text.StringBuilder path);
        [DllImport("ElraTor32.dll", EntryPoint = "RmPrgDelAll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int PrgDelAll(IntPtr handle, System.Text.StringBuilder path);
        [DllImport("ElraTor32.dll", EntryPoint = "RmPrgDel", CallingConvention = CallingConvention.Cdecl)]
        public static extern int PrgDel(IntPtr handle, System.Text.StringBuilder path);
        [DllImport("ElraTor32.dll", EntryPoint = "RmPrgCopy", CallingConvention = CallingConvention.Cdecl)]
        public static extern int PrgCopy(IntPtr handle, System.Text.StringBuilder srcPath, System.Text.StringBuilder destPath);
        [DllImport("ElraTor32.dll", EntryPoint = "RmPrgMove", CallingConvention = CallingConvention.Cdecl)]
        public static extern int PrgMove(IntPtr handle, System.Text.StringBuilder srcPath, System.Text.StringBuilder destPath);

        /// <summary>
        /// Upload and Download share one signature, destPath then localPath, so passing the two
        /// paths in the wrong order still compiles.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmPrgUpload", CallingConvention = CallingConvention.Cdecl)]
        public static extern int PrgUpload(IntPtr handle, System.Text.StringBuilder destPath, System.Text.StringBuilder localPath);
        [DllImport("ElraTor32.dll", EntryPoint = "RmPrgDownload", CallingConvention = CallingConvention.Cdecl)]
        public static extern int PrgDownload(IntPtr handle, System.Text.StringBuilder destPath, System.Text.StringBuilder localPath);
        /// <summary>
        /// list is a raw pointer to unmanaged memory the caller allocates and frees; num goes by
        /// ref so the native side can both read and update it.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmPrgReadList", CallingConvention = CallingConvention.Cdecl)]
        public static extern int PrgReadList(IntPtr handle, System.Text.StringBuilder path, ref uint num, IntPtr list);

        [DllImport("ElraTor32.dll", EntryPoint = "RmPrgSetSelMain", CallingConvention = CallingConvention.Cdecl)]
        public static extern int PrgSetSelMain(IntPtr handle, System.Text.StringBuilder path);
        /// <summary>
        /// Same output-buffer rule as GetLastErrString: len is the capacity of buf.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmPrgGetSelMain", CallingConvention = CallingConvention.Cdecl)]
        public static extern int PrgGetSelMain(IntPtr handle, System.Text.StringBuilder buf, uint len);

        /// <summary>
        /// SetToolOffset takes the struct by value and GetToolOffset by ref;
        /// CToolOffset.ToStructure produces the value for the first, and its copy constructor can
        /// wrap the result of the second.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmSetToolOffset", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetToolOffset(IntPtr handle, RM_TOOL_OFFSET tofs);
        [DllImport("ElraTor32.dll", EntryPoint = "RmGetToolOffset", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetToolOffset(IntPtr handle, ref RM_TOOL_OFFSET tofs);

        /// <summary>
        /// The bool arguments of these control calls marshal as four-byte BOOL values, as conn does
        /// in IsConnected.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmCtrlFrontDoor", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmCtrlFrontDoor(IntPtr handle, bool onoff);
        /// <summary>
        /// toolno is a signed int here, while EdmStatMagaginCurToolNo writes a ushort and
        /// EdmGetToolNo a uint, so a number read from either needs a cast before it is passed in; a
        /// uint above int.MaxValue turns negative under an unchecked cast.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmCtrlMagaginTurn", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmCtrlMagaginTurn(IntPtr handle, int toolno);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmCtrlSpindleChuck", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmCtrlSpindleChuck(IntPtr handle, bool onoff);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmCtrlWorkbenChunk", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmCtrlWorkbenChunk(IntPtr handle, bool onoff);

        /// <summary>
        /// The Stat queries each write one ushort through ref, separate from the int return.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmStatFrontDoor", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmStatFrontDoor(IntPtr handle, ref ushort stat);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmStatSpindleChuck", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmStatSpindleChuck(IntPtr handle, ref ushort stat);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmStatMagaginTurn", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmStatMagaginTurn(IntPtr handle, ref ushort stat);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmStatMagaginExistTool", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmStatMagaginExistTool(IntPtr handle, ref ushort stat);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmStatMagaginCurToolNo", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmStatMagaginCurToolNo(IntPtr handle, ref ushort toolno);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmStatSpindleExistTool", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmStatSpindleExistTool(IntPtr handle, ref ushort stat);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmStatWorkbenExistPiece", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmStatWorkbenExistPiece(IntPtr handle, ref ushort stat);
        [DllImport("ElraTor32.dll", EntryPoint = "RmEdmStatReqExchangeTool", CallingConvention = CallingConvention.Cdecl)]
        public static extern int EdmStatReqExchangeTool(IntPtr handle, ref ushort stat);

        /// <summary>
        /// These two exports have no Rm prefix; each EntryPoint must match the exported symbol's
        /// spelling, while the C# method name is free. timer2time fills RM_TIME in place through
        /// ref.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "timer2time", CallingConvention = CallingConvention.Cdecl)]
        public static extern void timer2time(UInt64 time, ref RM_TIME t);
        /// <summary>
        /// Returns void, so this call has no result to check; len is the capacity of buf, as in the
        /// other output-buffer calls.
        /// </summary>
        [DllImport("ElraTor32.dll", EntryPoint = "timer2text", CallingConvention = CallingConvention.Cdecl)]
        public static extern void timer2text(UInt64 time, System.Text.StringBuilder buf, uint len);
    }

    /// <summary>
    /// プログラムのファイル名情報を表現するクラスです。
    /// </summary>
    public class CPrgInfo
    {
        /// <summary>
        /// プログラムの種別
        /// </summary>
        public EnmPrgKind kind;
        /// <summary>
        /// プログラムの更新年
        /// </summary>
        public ushort year;
        /// <summary>
        /// プログラムの更新月
        /// </summary>
        public ushort mon;
        /// <summary>
        /// プログラムの更新日
        /// </summary>
        public ushort day;
        /// <summary>
        /// プログラムの更新時
        /// </summary>
        public ushort hour;
        /// <summary>
        /// プログラムの更新分
        /// </summary>
        public ushort min;
        /// <summary>
        /// プログラムの更新秒
        /// </summary>
        public ushort sec;
        /// <summary>
        /// プログラムのファイルサイズ
        /// </summary>
        public uint size;
        /// <summary>
        /// プログラムのファイル名称
        /// </summary>
        public string name;
        /// <summary>
        /// プログラムのファイルパス
        /// </summary>
        public string path;
        /// <summary>
        /// Defaults: kind is Dir, all timestamp parts and size are zero, and name and path are
        /// empty strings rather than null.
        /// </summary>
        public CPrgInfo()
        {
            this.kind = EnmPrgKind.Dir;
            this.year = 0;
            this.mon = 0;
            this.day = 0;
            this.hour = 0;
            this.min = 0;
            this.sec = 0;
            this.size = 0;
            this.name = "";
            this.path = "";
        }

        public CPrgInfo(RM_PRG_LIST p)
        {
            // Unchecked cast: any kind code converts, named in EnmPrgKind or not. The timestamp
            // parts are copied as separate ushorts without validation, so a zero month stays zero,
            // and passing them to the DateTime constructor would then throw
            // ArgumentOutOfRangeException.
            this.kind = (EnmPrgKind)p.kind;
            this.year = p.year;
            this.mon = p.mon;
            this.day = p.day;
            this.hour = p.hour;
            this.min = p.min;
            this.sec = p.sec;
            this.size = p.size;
            // name and path are string references from the struct; a null in the struct stays null
            // here.
            this.name = p.name;
            this.path = p.path;
        }
    }

    /// <summary>
    /// ツールオフセット情報を表現するクラスです。
    /// </summary>
    public class CToolOffset
    {
        /// <summary>
        /// ツール番号
        /// </summary>
        public ushort toolno;
        /// <summary>
        /// ツールオフセット
        /// </summary>
        public int[] offset;

        public CToolOffset()
        {
            this.toolno = 0;
            // Four slots, the fixed count that the copy constructor and ToStructure also use.
            this.offset = new int[4];
        }

        public CToolOffset(RM_TOOL_OFFSET tofs)
        {
            this.toolno = tofs.toolno;
            // A new array keeps this object from sharing the struct's array. Copying exactly four
            // throws ArgumentException if tofs.offset is shorter, ArgumentNullException if it is
            // null, and ignores entries past the fourth.
            this.offset = new int[4];
            Array.Copy(tofs.offset, this.offset, 4);
        }

        public RM_TOOL_OFFSET ToStructure()
        {
            // Builds a fresh value with its own array, so the result and this object change
            // independently: with offset {10, -5, 0, 7}, setting the result's offset[0] to 99
            // leaves this.offset[0] at 10.
            RM_TOOL_OFFSET ret = new RM_TOOL_OFFSET();

            ret.toolno = this.toolno;
            ret.offset = new int[4];
            // offset is a public field a caller can replace: a shorter array makes this copy
            // throw, and a longer one is cut to its first four.
            Array.Copy(this.offset, ret.offset, 4);

            return ret;
        }
    }
}
