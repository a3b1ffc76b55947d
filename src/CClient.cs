/*
 * Wraps a native client library for an electric discharge machine. CClient picks the 64-bit or
 * 32-bit API class once, from the process pointer size, and sends each native call through one
 * handle. Connect must run first, because it creates the handle that the other native-calling
 * methods pass along; Disconnect and the finalizer delete that handle, and the finalizer also
 * deinitializes the library that the constructor initialized. Readers prefill a value, struct or
 * text buffer, let the native call fill it, then return it raw or wrapped in a C# class. The file
 * also declares the enums and marshaled structs those calls share, plus a small list type for
 * program entries.
 */
using System;
using System.Text;
using System.Security;
using System.Runtime.InteropServices;
using System.Collections.Generic;

// ---------------------------------------------------------------------------
namespace ElraTor.EDM
{
// ---------------------------------------------------------------------------
    public class CClient
    {
        public static readonly String EDM_HDD = "EDM_HDD";

        /// <summary>
        /// Set once in the constructor from IntPtr.Size, which is 8 in a 64-bit process and 4 in a
        /// 32-bit one. Each native call branches on this flag to reach CClientX64API or
        /// CClientX86API, so the two API classes must keep matching signatures for every method
        /// used here.
        /// </summary>
        private bool m_is64bit;
        /// <summary>
        /// Native connection handle; IntPtr.Zero means none exists. CreateHandle fills it by ref
        /// inside Connect, and it is reset to zero only after DeleteHandle has been called. Methods
        /// other than Connect pass it unchanged, so calling them before Connect hands IntPtr.Zero
        /// to the native side.
        /// </summary>
        private IntPtr m_handle = IntPtr.Zero;

        // ---------------------------------------------------------------------------
        // コンストラクタ
        public CClient()
        {
            // The bitness test has to come before any native call, because it fixes which of the
            // two API classes this instance uses for its whole life.
            m_is64bit = (IntPtr.Size == 8);

            // Each instance initializes the library here and deinitializes it in its finalizer, so
            // the init and deinit calls stay paired per object.
            if (m_is64bit)
            {
                CClientX64API.LibraryInit();
            }
            else
            {
                CClientX86API.LibraryInit();
            }
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // デストラクタ
        ~CClient()
        {
            // The handle is deleted first, while the library is still initialized, and
            // LibraryDeinit runs afterwards; the reverse order would call DeleteHandle after
            // teardown. The finalizer runs on the garbage collector's finalizer thread, at a time
            // the collector chooses.
            if (m_handle != IntPtr.Zero)
            {
                if (m_is64bit)
                {
                    CClientX64API.DeleteHandle(m_handle);
                }
                else
                {
                    CClientX86API.DeleteHandle(m_handle);
                }
                m_handle = IntPtr.Zero;
            }

            if (m_is64bit)
            {
                CClientX64API.LibraryDeinit();
            }
            else
            {
                CClientX86API.LibraryDeinit();
            }
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 最後のエラーコードの取得
        public EnumErrCode GetLastError()
        {
            // The native int is cast straight to EnumErrCode. A code with no named member still
            // comes through as its number; for example, -20 becomes an unnamed EnumErrCode value
            // and does not raise an error.
            if (m_is64bit)
            {
                return (EnumErrCode)CClientX64API.GetLastError();
            }

            return (EnumErrCode)CClientX86API.GetLastError();  
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 最後のエラー文字列の取得
        public String GetLastErrString()
        {
            // The builder's capacity of 1024 is passed as the buffer length, which gives the
            // native call its limit for the text it writes.
            StringBuilder s = new StringBuilder(1024);

            if (m_is64bit)
            {
                CClientX64API.GetLastErrString(s, (uint)s.Capacity);
            }
            else
            {
                CClientX86API.GetLastErrString(s, (uint)s.Capacity);
            }

            return s.ToString();
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 放電加工機に接続する
        //  引数： ip  IPアドレス
        //        port ポート番号
        //   戻値： true 成功 / false 失敗
        public bool Connect(String ip, uint port)
        {
            // ハンドルがある場合は削除
            if (m_handle != IntPtr.Zero)
            {
                // Any earlier handle is deleted and zeroed before a new one is made, so calling
                // Connect again does not leave the previous native handle alive.
                if (m_is64bit)
                {
                    CClientX64API.DeleteHandle(m_handle);
                }
                else
                {
                    CClientX86API.DeleteHandle(m_handle);
                }
                m_handle = IntPtr.Zero;
            }

            // ハンドルの作成
            StringBuilder m = new StringBuilder(ip);
            int ret = 0;

            if(m_is64bit)
            {
                // CreateHandle writes the new handle into m_handle by ref. The connection is
                // attempted with that handle only when this call returns Ok.
                ret = CClientX64API.CreateHandle(m, port, ref m_handle);
            }
            else
            {
                ret = CClientX86API.CreateHandle(m, port, ref m_handle);
            }

            if (ret == (int)EnumErrCode.Ok)
            {
                // 接続
                if (m_is64bit)
                {
                    ret = CClientX64API.Connect(m_handle);
                }
                else
                { 
                    ret = CClientX86API.Connect(m_handle);
                }

                if (ret == (int)EnumErrCode.Ok)
                {
                    return true;
                }
            }

            // Reached when either step fails. If CreateHandle succeeded but Connect did not,
            // m_handle still holds the created handle, and the next Connect or the finalizer
            // deletes it. GetLastError and GetLastErrString can then be read for the reason.
            return false;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 接続を切る
        //  戻値： true 成功 / false 失敗
        public bool Disconnect()
        {
            int ret = 0;

            if (m_is64bit)
            {
                // Disconnect runs before DeleteHandle, and DeleteHandle is tried only after a
                // successful disconnect. m_handle is zeroed only when both return Ok; on any
                // failure the handle is kept and the method returns false.
                ret = CClientX64API.Disconnect(m_handle);
            }
            else
            {
                ret = CClientX86API.Disconnect(m_handle);
            }

            if (ret == (int)EnumErrCode.Ok)
            {
                if (m_is64bit)
                {
                    ret = CClientX64API.DeleteHandle(m_handle);
                }
                else
                { 
                    ret = CClientX86API.DeleteHandle(m_handle);
                }   

                if (ret == (int)EnumErrCode.Ok)
                {
                    m_handle = IntPtr.Zero;
                    return true;
                }
            }

            return false;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 通信タイムアウトの設定
        //  引数： ms   タイムアウト時間[ms]
        //   戻値： true 成功 / false 失敗
        public bool SetTimeout(uint ms)
        {
            int ret = 0;

            if (m_is64bit)
            {
                // The timeout is tied to m_handle, so it belongs after Connect. A call made before
                // Connect passes IntPtr.Zero, and ms is forwarded unchanged.
                ret = CClientX64API.SetTimeout(m_handle, ms);
            }
            else
            {
                ret = CClientX86API.SetTimeout(m_handle, ms);
            }

            if (ret == (int)EnumErrCode.Ok)
            {
                return true;
            }

            return false;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 通信接続状態
        public bool IsConnected()
        {
            // b starts false and the native return code is discarded, so the result is whatever
            // the call leaves in b. It stays false if the call never writes to it.
            bool b = false;

            if (m_is64bit)
            {
                CClientX64API.IsConnected(m_handle, ref b);
            }
            else
            {
                CClientX86API.IsConnected(m_handle, ref b);
            }

            return b;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 機械制御状態
        public EnumEdmStatus EdmCtrlStatus()
        {
            // The raw UInt16 is cast to EnumEdmStatus: 0, 1 and 2 become Stop, Run and Halt, and
            // any other number comes back as an unnamed enum value. The native return code is not
            // checked.
            UInt16 i = 0;

            if (m_is64bit)
            {
                CClientX64API.EdmCtrlStatus(m_handle, ref i);
            }
            else
            {
                CClientX86API.EdmCtrlStatus(m_handle, ref i);
            }

            return (EnumEdmStatus)i;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // エラー番号読込
        public UInt16 EdmGetError()
        {
            // Returns the machine's error number as read. EdmGetErrType can classify it, and
            // EdmGetErrMsg can turn it into text.
            UInt16 i = 0;

            if (m_is64bit)
            {
                CClientX64API.EdmGetError(m_handle, ref i);
            }
            else
            {
                CClientX86API.EdmGetError(m_handle, ref i);
            }

            return i;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // エラー番号からエラー種別を獲得する
        //   戻値： 0x1000 エラー
        //        : 0x2000 強制中断
        //        : 上記以外   異常なし
        public EnumErrType EdmGetErrType(UInt16 no)
        {
            // Tests bits rather than equality, and tests the Error bit before the Hallt bit.
            // Examples: 0x1005 & 0x1000 = 0x1000, so the result is Error; 0x2003 fails the first
            // test and passes the second, so Hallt; 0x3000 has both bits set and is reported as
            // Error; 0x0105 has neither and gives NoErr. The method makes no native call and needs
            // no connection.
            if ((no & (UInt16)EnumErrType.Error) == (UInt16)EnumErrType.Error)
            {
                return EnumErrType.Error;
            }
            else if ((no & (UInt16)EnumErrType.Hallt) == (UInt16)EnumErrType.Hallt)
            {
                return EnumErrType.Hallt;
            }

            return EnumErrType.NoErr;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // エラーメッセージ読込
        public String EdmGetErrMsg(UInt16 no)
        {
            // The 256-character buffer's capacity goes to the native call as its limit for the
            // message written for error number no.
            StringBuilder s = new StringBuilder(256);

            if (m_is64bit)
            {
                CClientX64API.EdmGetErrMsg(m_handle, no, s, (uint)s.Capacity);
            }
            else
            {
                CClientX86API.EdmGetErrMsg(m_handle, no, s, (uint)s.Capacity);
            }

            return s.ToString();
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 機械コメント番号読込
        public UInt16 EdmGetComment()
        {
            UInt16 i = 0;

            if (m_is64bit)
            {
                // Reads a comment number, not text. EdmGetComMsg turns such a number into its
                // message.
                CClientX64API.EdmGetComment(m_handle, ref i);
            }
            else
            {
                CClientX86API.EdmGetComment(m_handle, ref i);
            }

            return i;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 機械コメント読込
        public String EdmGetComMsg(UInt16 no)
        {
            // Same buffer pattern as EdmGetErrMsg: 256 characters, with the capacity passed as the
            // limit.
            StringBuilder s = new StringBuilder(256);

            if (m_is64bit)
            {
                CClientX64API.EdmGetComMsg(m_handle, no, s, (uint)s.Capacity);
            }
            else
            {
                CClientX86API.EdmGetComMsg(m_handle, no, s, (uint)s.Capacity);
            }

            return s.ToString();
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 機械座標値取得
        public Int32 EdmGetMachine(EnumAxisNo axis)
        {
            Int32 i = 0;

            if (m_is64bit)
            {
                // Returns only the integer coordinate for one axis. EdmGetPosInfo returns the same
                // kind of reading together with its decimal position, unit and axis kind.
                CClientX64API.EdmGetMachine(m_handle, axis, ref i);
            }
            else
            {
                CClientX86API.EdmGetMachine(m_handle, axis, ref i);
            }

            return i;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 座標値の取得
        public Int32 EdmGetPosition(EnumAxisNo axis, UInt16 coord)
        {
            Int32 i = 0;

            if (m_is64bit)
            {
                // coord and axis are both forwarded unchanged, and the result starts at 0. The
                // native return code is not checked.
                CClientX64API.EdmGetPosition(m_handle, axis, coord, ref i);
            }
            else
            {
                CClientX86API.EdmGetPosition(m_handle, axis, coord, ref i);
            }

            return i;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 座標値の取得
        public CPosInfo EdmGetPosInfo(EnumAxisNo axis)
        {
            RM_EDM_POSINFO i;
            // Every field is assigned before the struct is passed by ref, because C# requires a
            // definitely assigned local there. CPosInfo receives these zeros and '\0' for any
            // field the call does not write.
            i.pos = 0;
            i.data = 0;
            i.dec = 0;
            i.unit = 0;
            i.kind = 0;
            i.name = '\0';

            if (m_is64bit)
            {
                CClientX64API.EdmGetPosInfo(m_handle, axis, ref i);
            }
            else
            {
                CClientX86API.EdmGetPosInfo(m_handle, axis, ref i);
            }

            return new CPosInfo(i);
        }
//ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 現在座標系獲得
        public UInt16 EdmGetCoordSys()
        {
            UInt16 i = 0;

            if (m_is64bit)
            {
                // Returns the current coordinate system number raw, with no range check and no
                // check of the native return code.
                CClientX64API.EdmGetCoordSys(m_handle, ref i);
            }
            else
            {
                CClientX86API.EdmGetCoordSys(m_handle, ref i);
            }

            return i;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 座標値絶対値／増分値取得
        public EnumAbsInc EdmGetAbsInc()
        {
            UInt16 i = 0;
            
            if (m_is64bit)
            {
                CClientX64API.EdmGetAbsInc(m_handle, ref i);
            }
            else
            {
                CClientX86API.EdmGetAbsInc(m_handle, ref i);
            }

            // 0 becomes Abs and 1 becomes Inc; any other number is returned as an unnamed
            // EnumAbsInc value.
            return (EnumAbsInc)i;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 6つあるアラーム状態を取得する
        //   戻値： アラーム情報
        public CAlarm EdmGetAlarm()
        {
            RM_EDM_ALARM rm;
            
            // All six alarm bytes are zeroed so the local is fully assigned before the ref call.
            // CAlarm is then built from whatever the call wrote.
            rm.e_alarm1 = 0;
            rm.e_alarm2 = 0;
            rm.e_alarm3 = 0;
            rm.e_alarm4 = 0;
            rm.e_alarm5 = 0;
            rm.e_alarm6 = 0;

            if (m_is64bit)
            {
                CClientX64API.EdmGetAlarm(m_handle, ref rm);
            }
            else
            {
                CClientX86API.EdmGetAlarm(m_handle, ref rm);
            }

            return new CAlarm(rm);
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // EDM 機械制御情報の取得  
        //   戻値： EDM 機械制御情報構造体
       public CMState EdmGetMState()
       {
           RM_EDM_MSTATE rm;

           // All sixteen status bytes are zeroed so the struct can be passed by ref. CMState
           // receives it after the call, with zeros left in any byte the call did not fill.
           rm.e_float = 0;
           rm.e_st = 0;
           rm.e_hsv = 0;
           rm.e_pump = 0;
           rm.e_dry = 0;
           rm.e_single = 0;
           rm.e_noman = 0;
           rm.e_skip = 0;
           rm.e_ajc = 0;
           rm.e_fan = 0;
           rm.e_halt = 0;
           rm.e_tank = 0;
           rm.e_mirrx = 0;
           rm.e_mirry = 0;
           rm.e_mirrz = 0;
           rm.e_xychg = 0;

           if (m_is64bit)
           {
               CClientX64API.EdmGetMState(m_handle, ref rm);
           }
           else
           {
               CClientX86API.EdmGetMState(m_handle, ref rm);
           }

           return new CMState(rm);
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // NC表示行 > 8行＋カーソルの取得
        // 　　戻値： NC表示行
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        public CDispNc EdmGetDispNc()
        {
            RM_EDM_DISPNC rm;

            rm.disp_nc = "";
            // The cursor array is created with exactly 8 elements to match SizeConst = 8 on
            // disp_cursor. The empty disp_nc string is marshaled into the fixed 256-character
            // field.
            rm.disp_cursor = new UInt32[8];

            if (m_is64bit)
            {
                CClientX64API.EdmGetDispNc(m_handle, ref rm);
            }
            else
            {
                CClientX86API.EdmGetDispNc(m_handle, ref rm);
            }

            return new CDispNc(rm);
        }   
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 放電条件データの取得
        //   戻値： 型 > 型番号
        //        :  ON > パルスオンタイム
        //        : OFF > パルスオフタイム
        //        :  MA > 平均加工電流指令
        //        :  IP > ピーク加工電流指令
        //        :  SV > サーボ基準電圧
        //        :  UP > 上限オフ値
        //        :  DN > 下限オフ値
        //        :  LN > 加工ギャップ
        //        :STEP > ステップ回数
        //        : PL > パルス回数
        //        :   V > D/A回路電圧
        //        :  HP > 高周波電流値
        //        :  PP > 着地位置サーボ電圧倍率
        //        :   C > 前加工回数
        //        :   L > 前加工条件番号
        //        :   S > 前加工S値
        //        :  LP > 後加工回数
        //        :  AL > アイランドリルカット倍率
        //        :  OC > 軌跡オフセット
        //        :  LD > 補助放電
        //        :  JS > ジャンプサーボ
        //        :  JM > 入口段差量
        public CCondition EdmGetCondition()
        {
            RM_EDM_CONDS rm;

            // new UInt16() and new UInt32() are both 0. Every field is set so the local can be
            // passed by ref. step is the only 32-bit member, and this affects the field offsets of
            // the layout the native side fills.
            rm.cond = new UInt16();
            rm.on = new UInt16();
            rm.off = new UInt16();
            rm.ma = new UInt16();
            rm.ip = new UInt16();
            rm.sv = new UInt16();
            rm.up = new UInt16();
            rm.dn = new UInt16();
            rm.ln = new UInt16();
            rm.step = new UInt32();
            rm.pl = new UInt16();
            rm.v = new UInt16();
            rm.hp = new UInt16();
            rm.pp = new UInt16();
            rm.c = new UInt16();
            rm.l = new UInt16();
            rm.s = new UInt16();
            rm.lp = new UInt16();
            rm.al = new UInt16();
            rm.oc = new UInt16();
            rm.ld = new UInt16();
            rm.js = new UInt16();
            rm.jm = new UInt16();

            if (m_is64bit)
            {
                CClientX64API.EdmGetCondition(m_handle, ref rm);
            }
            else
            {
                CClientX86API.EdmGetCondition(m_handle, ref rm);
            }

            return new CCondition(rm);
        }
        // 運転時間の取得
        //   戻値： 時/分/秒
        public CTime EdmGetRunTime()
        {
            UInt32 now = new UInt32();

            if (m_is64bit)
            {
                // The native call yields a single UInt32. It is handed unchanged to CTime, which
                // produces the hours, minutes and seconds form described above.
                CClientX64API.EdmGetRunTime(m_handle, ref now);
            }
            else
            {
                CClientX86API.EdmGetRunTime(m_handle, ref now);
            }

            return new CTime(now);
        }
        // 加工条件設定時間の取得
        //   戻値： 時/分/秒
        public CTime EdmGetCndTime()
        {
            UInt32 now = new UInt32();

            if (m_is64bit)
            {
                // Same pattern as EdmGetRunTime: one UInt32 from the native call, wrapped in
                // CTime, with no check of the return code.
                CClientX64API.EdmGetCndTime(m_handle, ref now);
            }
            else
            {
                CClientX86API.EdmGetCndTime(m_handle, ref now);
            }

            return new CTime(now);
        }
        // 加工時間の取得
        //   戻値： 時/分/秒
        public CTime EdmGetCutTime()
        {
            UInt32 now = new UInt32();

            if (m_is64bit)
            {
                // Cutting time is read the same way as the other time getters and wrapped in
                // CTime.
                CClientX64API.EdmGetCutTime(m_handle, ref now);
            }
            else
            {
                CClientX86API.EdmGetCutTime(m_handle, ref now);
            }

            return new CTime(now);
        }
        // G04 ストップ時間の取得
        //   戻値： 時/分/秒
        public CTime EdmGetG04Time()
        {
            UInt32 now = new UInt32();

            if (m_is64bit)
            {
                // G04 stop time is read as one UInt32 and wrapped in CTime.
                CClientX64API.EdmGetG04Time(m_handle, ref now);
            }
            else
            {
                CClientX86API.EdmGetG04Time(m_handle, ref now);
            }

            return new CTime(now);
        }
        // G85 停止時間の取得
        //   戻値： 時/分/秒
        public CTime EdmGetG85Time()
        {
            UInt32 now = new UInt32();

            if (m_is64bit)
            {
                // G85 stop time is read as one UInt32 and wrapped in CTime.
                CClientX64API.EdmGetG85Time(m_handle, ref now);
            }
            else
            {
                CClientX86API.EdmGetG85Time(m_handle, ref now);
            }

            return new CTime(now);
        }
        // QSC ネスト数の取得
        //   戻値： 実行中のプログラム取消モードで取り消しできるネスト数
        public UInt32 EdmGetQscNestCnt()
        {
            UInt32 cnt = new UInt32();

            if (m_is64bit)
            {
                // Returned as the raw count. It is 0 if the call does not write it.
                CClientX64API.EdmGetQscNestCnt(m_handle, ref cnt);
            }
            else
            {
                CClientX86API.EdmGetQscNestCnt(m_handle, ref cnt);
            }

            return cnt;
        }
        // M98 指定回数の取得
        //   戻値： M98 サブプログラムを繰り返し実行しているときの指定回数
        public UInt32 EdmGetM98LoopCnt()
        {
            UInt32 cnt = new UInt32();

            if (m_is64bit)
            {
                // The specified count for M98 repeats. Read together with EdmGetM98CurrCnt it
                // shows progress; for example, 5 here and 2 there means the second of five
                // repeats.
                CClientX64API.EdmGetM98LoopCnt(m_handle, ref cnt);
            }
            else
            {
                CClientX86API.EdmGetM98LoopCnt(m_handle, ref cnt);
            }

            return cnt;
        }
        // M98 現在回数の取得
        //   戻値： M98 サブプログラムを繰り返し実行しているときの現在回数
        public UInt32 EdmGetM98CurrCnt()
        {
            UInt32 cnt = new UInt32();

            if (m_is64bit)
            {
                // The current repeat count, the partner of EdmGetM98LoopCnt.
                CClientX64API.EdmGetM98CurrCnt(m_handle, ref cnt);
            }
            else
            {
                CClientX86API.EdmGetM98CurrCnt(m_handle, ref cnt);
            }

            return cnt;
        }
        // 電極番号の取得
        //   戻値： 設定可能範囲 1 ～ 9999
        public UInt32 EdmGetToolNo()
        {
            UInt32 no = new UInt32();

            if (m_is64bit)
            {
                // The 1 to 9999 range is the machine's setting range; no check is made here. A
                // value of 0 comes back if the call leaves the preset value untouched.
                CClientX64API.EdmGetToolNo(m_handle, ref no);
            }
            else
            {
                CClientX86API.EdmGetToolNo(m_handle, ref no);
            }

            return no;
        }
        // 消費電力の取得
        //   戻値： 消費電力
        public UInt32 EdmGetPowerIn()
        {
            UInt32 val = new UInt32();

            if (m_is64bit)
            {
                // The raw number from the native call, with no unit conversion.
                CClientX64API.EdmGetPowerIn(m_handle, ref val);
            }
            else
            {
                CClientX86API.EdmGetPowerIn(m_handle, ref val);
            }

            return val;
        }
        // 加工電圧値の取得
        //   戻値： 加工電圧値　単位[V]
        public Int32 EdmGetVoltage()
        {
            Int32 val = new Int32();

            if (m_is64bit)
            {
                // Int32 is signed, so a negative reading passes through unchanged.
                CClientX64API.EdmGetVoltage(m_handle, ref val);
            }
            else
            {
                CClientX86API.EdmGetVoltage(m_handle, ref val);
            }

            return val;
        }
        // 加工電流値の取得
        //   戻値： 加工電流値　単位[A]
		public Int32 EdmGetCurrent()
		{
            Int32 val = new Int32();

            if (m_is64bit)
            {
                // The signed current value is returned exactly as the call leaves it.
                CClientX64API.EdmGetCurrent(m_handle, ref val);
            }
            else
            {
                CClientX86API.EdmGetCurrent(m_handle, ref val);
            }

            return val;
		}
        // バージョンの取得
        // 　　戻値： バージョン
        public CVersion EdmGetVersion()
        {
            RM_CNC_VERSION rm;

            // Three empty strings fill the local so it can be passed by ref. Each field marshals
            // as a fixed 16-character buffer.
            rm.version0 = "";
            rm.version1 = "";
            rm.version2 = "";

            if (m_is64bit)
            {
                CClientX64API.EdmGetVersion(m_handle, ref rm);
            }
            else
            {
                CClientX86API.EdmGetVersion(m_handle, ref rm);
            }

            return new CVersion(rm);
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// プログラム保護編集モードで、ローカル自動補正値ファイルの補正値を編集する
		// 　　引数： hosei    保護編集する補正値番号 0 ～ 200
		//            val     補正値
		//            fname    補正値記憶ファイル名
        // 戻値：  true  :正常終了
        //        false :エラー発生
        public bool EdmSetLocallHosei(UInt32 hosei, Int32 val, String fname)
        {
            int ret = 0;
            // fname goes to the native call inside a StringBuilder. hosei is not checked against 0
            // to 200 here, so an out-of-range number shows up only as a non-Ok native code, which
            // becomes false.
            StringBuilder m = new StringBuilder(fname);

            if (m_is64bit)
            {
                ret = CClientX64API.EdmSetLocalHosei(m_handle, hosei, val, m);
            }
            else
            {
                ret = CClientX86API.EdmSetLocalHosei(m_handle, hosei, val, m);
            }

            if (ret == (int)EnumErrCode.Ok)
            {
                return true;
            }

            return false;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// プログラム保護編集モードで、ローカル自動補正値ファイルの補正値を獲得する
		// 　　引数： hosei    取得する補正値番号 0 ～ 200
		//            val     補正値
		//            fname    補正値記憶ファイル名
        // 戻値：  true  :正常終了
        //        false :エラー発生
		public bool EdmGetLocalHosei(UInt32 hosei, ref Int32 val, String fname)
        {
            int ret = 0;
            StringBuilder m = new StringBuilder(fname);

            if (m_is64bit)
            {
                // val is passed through by ref, so the caller's own variable is written. Read it
                // only when the method returns true.
                ret = CClientX64API.EdmGetLocalHosei(m_handle, hosei, ref val, m);
            }
            else
            {
                ret = CClientX86API.EdmGetLocalHosei(m_handle, hosei, ref val, m);
            }

            if (ret == (int)EnumErrCode.Ok)
            {
                return true;
            }

            return false;
		}
		//ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// プログラム保護編集モードで、グローバル自動補正値ファイルの補正値を編集する
		// 　　引数： hosei    保護編集する補正値番号 301 ～ 400
		//            val     補正値
		public bool EdmSetGlobalHosei(UInt32 hosei, Int32 val)
        {
            int ret = 0;

            if (m_is64bit)
            {
                // Global numbers 301 to 400 are not checked here, and unlike the local variant no
                // file name is passed.
                ret = CClientX64API.EdmSetGlobalHosei(m_handle, hosei, val);
            }
            else
            {
                ret = CClientX86API.EdmSetGlobalHosei(m_handle, hosei, val);
            }

            if (ret == (int)EnumErrCode.Ok)
            {
                return true;
            }

            return false;
		}
		//ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// プログラム保護編集モードで、グローバル自動補正値ファイルの補正値を獲得する
		// 　　引数： hosei    取得する補正値番号 301 ～ 400
		//            val     補正値
		public bool EdmGetGlobalHosei(UInt32 hosei, ref Int32 val)
        {
            int ret = 0;

            if (m_is64bit)
            {
                // As with the local getter, the caller's val is written by ref; use it only when
                // true comes back.
                ret = CClientX64API.EdmGetGlobalHosei(m_handle, hosei, ref val);
            }
            else
            {
                ret = CClientX86API.EdmGetGlobalHosei(m_handle, hosei, ref val);
            }

            if (ret == (int)EnumErrCode.Ok)
            {
                return true;
            }

            return false;
		}
		//ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// 外部からサイクルスタート要求を行う
        // 戻値：  true  :正常終了
        //        false :エラー発生
        public bool EdmReqNcStart()
        {
            int ret = 0;

            if (m_is64bit)
            {
                // This only sends a request. true means the native call returned Ok, not that the
                // machine is running; EdmCtrlStatus reports the resulting Stop, Run or Halt state.
                ret = CClientX64API.EdmReqNcStart(m_handle);
            }
            else
            {
                ret = CClientX86API.EdmReqNcStart(m_handle);
            }

            if (ret == (int)EnumErrCode.Ok)
            {
                return true;
            }

            return false;
		}
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// 外部から一時停止要求を行う
		public bool EdmReqNcHalt()
        {
            int ret = 0;

            if (m_is64bit)
            {
                // A halt request. The result reflects only the native return code.
                ret = CClientX64API.EdmReqNcHalt(m_handle);
            }
            else
            {
                ret = CClientX86API.EdmReqNcHalt(m_handle);
            }

            if (ret == (int)EnumErrCode.Ok)
            {
                return true;
            }

            return false;
		}
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// 外部から動作停止要求を行う
		public bool EdmReqNcStop()
        {
            int ret = 0;

            if (m_is64bit)
            {
                // A stop request, mapped to bool in the same way as the other requests.
                ret = CClientX64API.EdmReqNcStop(m_handle);
            }
            else
            {
                ret = CClientX86API.EdmReqNcStop(m_handle);
            }

            if (ret == (int)EnumErrCode.Ok)
            {
                return true;
            }

            return false;
		}
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 外部からリセット要求を行う
        public bool EdmReqNcReset()
        {
            int ret = 0;

            if (m_is64bit)
            {
                // A reset request. A non-Ok code gives false, and GetLastError can then be read.
                ret = CClientX64API.EdmReqNcReset(m_handle);
            }
            else
            {
                ret = CClientX86API.EdmReqNcReset(m_handle);
            }

            if (ret == (int)EnumErrCode.Ok)
            {
                return true;
            }

            return false;
		}
		//ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// プログラムのディレクトリ作成
		// 引数： path プログラムディレクトリ名
        public bool PrgAddDir(String path)
        {
            // The path is wrapped in a StringBuilder and passed as is; no path checks are made
            // here.
            StringBuilder m = new StringBuilder(path);
            int ret = 0;

            if (m_is64bit)
            {
                ret = CClientX64API.PrgAddDir(m_handle, m);
            }
            else
            {
                ret = CClientX86API.PrgAddDir(m_handle, m);
            }

            if (ret == (int)EnumErrCode.Ok)
            {
                return true;
            }

            return false;
		}
		//ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// プログラムの一括削除
        // 引数： path プログラムディレクトリ名
        public bool PrgDelAll(String path)
        {
            StringBuilder m = new StringBuilder(path);
            int ret = 0;

            if (m_is64bit)
            {
                // The directory path is passed unchanged, and only Ok from the native call counts
                // as success.
                ret = CClientX64API.PrgDelAll(m_handle, m);
            }
            else
            {
                ret = CClientX86API.PrgDelAll(m_handle, m);
            }

            if (ret == (int)EnumErrCode.Ok)
            {
                return true;
            }

            return false;
		}
		//ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// プログラムの削除
		// 引数： path プログラムファイル名 / ディレクリ名
        public bool PrgDel(String path)
        {
            StringBuilder m = new StringBuilder(path);
            int ret = 0;

            if (m_is64bit)
            {
                // A single path is used for both files and directories, as the argument comment
                // states.
                ret = CClientX64API.PrgDel(m_handle, m);
            }
            else
            {
                ret = CClientX86API.PrgDel(m_handle, m);
            }

            if (ret == (int)EnumErrCode.Ok)
            {
                return true;
            }

            return false;
		}
		//ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// プログラムの複写
		// 引数： src プログラムファイル名 / ディレクトリ名
		//        dest プログラムファイル名 / ディレクトリ名
        public bool PrgCopy(String src, String dest)
        {
            StringBuilder srcstr = new StringBuilder(src);
            StringBuilder deststr = new StringBuilder(dest);
            int ret = 0;

            if (m_is64bit)
            {
                // Both paths are wrapped in StringBuilder objects and passed source first,
                // destination second.
                ret = CClientX64API.PrgCopy(m_handle, srcstr, deststr);
            }
            else
            {
                ret = CClientX86API.PrgCopy(m_handle, srcstr, deststr);
            }

            if (ret == (int)EnumErrCode.Ok)
            {
                return true;
            }

            return false;
		}
		//ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// プログラムの移動
		// 引数： src プログラムファイル名 / ディレクトリ名
		//        dest プログラムファイル名 / ディレクトリ名
        public bool PrgMove(String src, String dest)
        {
            StringBuilder srcstr = new StringBuilder(src);
            StringBuilder deststr = new StringBuilder(dest);
            int ret = 0;

            if (m_is64bit)
            {
                // Same argument order as PrgCopy: source first, destination second.
                ret = CClientX64API.PrgMove(m_handle, srcstr, deststr);
            }
            else
            {
                ret = CClientX86API.PrgMove(m_handle, srcstr, deststr);
            }

            if (ret == (int)EnumErrCode.Ok)
            {
                return true;
            }

            return false;
		}
		//ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// プログラムをPCからNC操作盤へ転送する
		// 引数： dest  プログラムファイル名 / ディレクトリ名
		//        local プログラムファイル名
        public bool PrgUpload(String dest, String local)
        {
            StringBuilder srcstr = new StringBuilder(local);
            StringBuilder deststr = new StringBuilder(dest);
            int ret = 0;

            if (m_is64bit)
            {
                // local is the PC-side file and dest the panel-side path. The native call receives
                // dest first and local second, the reverse of the source-then-destination order in
                // PrgCopy.
                ret = CClientX64API.PrgUpload(m_handle, deststr, srcstr);
            }
            else
            {
                ret = CClientX86API.PrgUpload(m_handle, deststr, srcstr);
            }

            if (ret == (int)EnumErrCode.Ok)
            {
                return true;
            }

            return false;
		}
		//ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// プログラムをNC操作盤からPCへ転送する
		// 引数： dest  プログラムファイル名 / ディレクトリ名
		//        local プログラムファイル名
        public bool PrgDownload(String dest, String local)
        {
            StringBuilder srcstr = new StringBuilder(local);
            StringBuilder deststr = new StringBuilder(dest);
            int ret = 0;

            if (m_is64bit)
            {
                // Uses the same argument order as PrgUpload, dest then local, even though the
                // transfer runs the other way.
                ret = CClientX64API.PrgDownload(m_handle, deststr, srcstr);
            }
            else
            {
                ret = CClientX86API.PrgDownload(m_handle, deststr, srcstr);
            }

            if (ret == (int)EnumErrCode.Ok)
            {
                return true;
            }

            return false;
		}
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // プログラム一覧取得
        // 引数： path 一覧取得するディレクトリ
        //戻値： プログラムリスト配列
        public CPrgInfoList PrgReadList(String path)
        {
            // This list is returned on the path that allocates a buffer. It stays empty if the
            // second native call fails; the early exit returns a separate new empty list.
            CPrgInfoList pl = new CPrgInfoList();

            UInt32 i = 0;
            StringBuilder p = new StringBuilder(path);
            int ret = 0;

            if (m_is64bit)
            {
                // First pass: with a null buffer the call is used only to fill i with the entry
                // count, so the buffer can be sized.
                ret = CClientX64API.PrgReadList(m_handle, p, ref i, IntPtr.Zero);
            }
            else
            {
                ret = CClientX86API.PrgReadList(m_handle, p, ref i, IntPtr.Zero);
            }

            // A failed first call, or a count of 0, skips allocation and returns an empty list.
            if ((ret == (int)EnumErrCode.Ok) && (i > 0))
            {
                // アンマネージドメモリを確保する。
                int sizeOfRmPrgList = Marshal.SizeOf(typeof(RM_PRG_LIST));
                // Marshal.SizeOf gives the unmanaged record size, including the fixed 64- and
                // 260-character string buffers. For example, with i = 3 the block holds three
                // consecutive records of that size.
                IntPtr ptr = Marshal.AllocHGlobal(sizeOfRmPrgList * (int)i);

                if (m_is64bit)
                {
                    // Second pass fills the buffer. i goes by ref again, so the loop uses whatever
                    // count this call leaves.
                    ret = CClientX64API.PrgReadList(m_handle, p, ref i, ptr);
                }
                else
                {
                    ret = CClientX86API.PrgReadList(m_handle, p, ref i, ptr);
                }

                // ret does not change inside the loop, so either every entry is read or, if the
                // second call failed, none is.
                for (int n = 0; (ret == (int)EnumErrCode.Ok) && (n < i); n++)
                {
                    // The address is computed in 64 bits: entry n starts n * sizeOfRmPrgList bytes
                    // into the block, so entry 2 starts two records in.
                    IntPtr ptrPrgInfo = new IntPtr(ptr.ToInt64() + sizeOfRmPrgList * n);

                    // PtrToStructure copies each record into a managed struct and turns the fixed
                    // name and path buffers into strings. This is why the unmanaged block can be
                    // freed right after the loop.
                    RM_PRG_LIST prgInfo = (RM_PRG_LIST)Marshal.PtrToStructure(ptrPrgInfo, typeof(RM_PRG_LIST));

                    pl.Add(new CPrgInfo(prgInfo));
                }

                // アンマネージドメモリを開放する。
                Marshal.FreeHGlobal(ptr);

                return pl;
            }

            return new CPrgInfoList();
    	}
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // シーケンス用親プログラムを設定する
        // 引数： path pse /ppg ファイルパス
        public bool PrgSetSelMain(String path)
        {      
            StringBuilder m = new StringBuilder(path);
            int ret = 0;

            if (m_is64bit)
            {
                // The path is passed as is; true means the native call returned Ok.
                ret = CClientX64API.PrgSetSelMain(m_handle, m);
            }
            else
            {
                ret = CClientX86API.PrgSetSelMain(m_handle, m);
            }

            if (ret == (int)EnumErrCode.Ok)
            {
                return true;
            }

            return false;
		}
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // シーケンス用親プログラムを取得する
        // 戻値： path /ppg ファイルパス
        public String PrgGetSelMain()
        {
            // 260 characters, the same as the path field in RM_PRG_LIST. The capacity is passed as
            // the limit.
            StringBuilder s = new StringBuilder(260);

            if (m_is64bit)
            {
                CClientX64API.PrgGetSelMain(m_handle, s, (uint)s.Capacity);
            }
            else
            {
                CClientX86API.PrgGetSelMain(m_handle, s, (uint)s.Capacity);
            }

            return s.ToString();
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 工具長更正パラメータ値を設定する   
        // 引数： tofs  工具長更正パラメータ値 
        // 戻値： true  成功
        //        false 失敗
        public bool SetToolOffset(CToolOffset tofs)
        {
            // ToStructure converts the wrapper into the marshaled struct, which is then passed by
            // value rather than by ref.
            RM_TOOL_OFFSET tool = tofs.ToStructure();
            int ret = 0;

            if (m_is64bit)
            {
                ret = CClientX64API.SetToolOffset(m_handle, tool);
            }
             else
            {
                ret = CClientX86API.SetToolOffset(m_handle,tool );
             }

            if (ret == (int)EnumErrCode.Ok)
            {
                return true;
            }

            return false;
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 工具長更正パラメータ値を獲得する   
        // 引数： toolno  工具番号（系統）
        // 戻値： CToolOffset  工具長更正パラメータ値 
        public CToolOffset GetToolOffset(UInt16 toolno)
        {
            RM_TOOL_OFFSET rm;
            // toolno is set before the call so the native side knows which tool to read. offset
            // gets 4 elements to match SizeConst = 4.
            rm.toolno = toolno;
            rm.offset = new int[4];

            if (m_is64bit)
            {
                CClientX64API.GetToolOffset(m_handle, ref rm);
            }
            else
            {
                CClientX86API.GetToolOffset(m_handle, ref rm);
            }

            return new CToolOffset(rm);
        }
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
        // 制御操作関数   
        //  引数： onoff > true > 開く
        //            :  > > > 閉じる
        //  戻値： ０   :正常終了
        //       : －１:指令なし
        //       : －２:タイムアウト
		//       : >0x4000 : GファンクションErr

		// 観音扉制御     
		public int EdmCtrlFrontDoor(bool onoff)
		{
            // Unlike most setters here, this returns the raw int instead of a bool, so callers can
            // tell the different failure codes apart.
            if (m_is64bit)
            {
                return CClientX64API.EdmCtrlFrontDoor(m_handle, onoff);
            }  
            
            return CClientX86API.EdmCtrlFrontDoor(m_handle, onoff);
		}
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// マガジンのターン制御   
		//  引数： toolno > 工具番号
        //            1: 定位置へターン
        //  戻値： ０   :正常終了
        //       : －１:指令なし
        //       : －２:タイムアウト
		//       : >0x4000 : GファンクションErr
		public int EdmCtrlMagaginTurn(int toolno)
		{
            if (m_is64bit)
            {
                // toolno is passed unchanged, and the native int is returned directly.
                return CClientX64API.EdmCtrlMagaginTurn(m_handle, toolno);
            } 
            
            return CClientX86API.EdmCtrlMagaginTurn(m_handle, toolno);
		}
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// スピンドルチャック制御   
		//  引数： onoff > true > 開く
		//            :  > > > 閉じる
        //  戻値： ０   :正常終了
        //       : －１:指令なし
        //       : －２:タイムアウト
		//       : >0x4000 : GファンクションErr
		public int EdmCtrlSpindleChuck(bool onoff)
		{
            if (m_is64bit)
            {
                // onoff is forwarded as a bool, and the result is the raw native code.
                return CClientX64API.EdmCtrlSpindleChuck(m_handle, onoff);
            } 
            
            return CClientX86API.EdmCtrlSpindleChuck(m_handle, onoff);
		}
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// ワークベンチャック制御   
		//  引数： onoff > true > 開く
		//            :  > > > 閉じる
        //  戻値： ０   :正常終了
        //       : －１:指令なし
        //       : －２:タイムアウト
		//       : >0x4000 : GファンクションErr
		public int EdmCtrlWorkbenChunk(bool onoff)
		{
            if (m_is64bit)
            {
                // Same shape as the other control calls: a bool in, the raw native int out.
                return CClientX64API.EdmCtrlWorkbenChunk(m_handle, onoff);
            } 
            
            return CClientX86API.EdmCtrlWorkbenChunk(m_handle, onoff);
		}
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// 工具交換の機械制御情報の取得​   
		//  戻値： 制御状態
		//        0x0000： 何も制御していない​
		//        0x0001: 観音扉　開
		//        0x0002: 観音扉　閉
		//        0x0003: マガジン回転
		//        0x0004: スピンドルチャック　開
		//        0x0005:スピンドルチャック　閉
		//        0x0006:ワークベンチャック　開
		//        0x0007: ワークベンチャック 閉
		public UInt16 EdmStatFrontDoor()
		{
            UInt16 status = new UInt16();

            if (m_is64bit)
            {
                // Returns one of the control codes 0 to 7 listed above, raw.
                CClientX64API.EdmStatFrontDoor(m_handle, ref status);
            }
            else
            {
                CClientX86API.EdmStatFrontDoor(m_handle, ref status);
            }

            return status;
		}
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// 工具交換のスピンドルチャックの状態を調査 
        //  戻値： 制御状態
        //        0：閉じた
        //        1：開いた
        //        -1： 不明（センサー故障等）​
		public UInt16 EdmStatSpindleChuck()
		{
            // status is an unsigned 16-bit value, so a native -1 would arrive here as 65535
            // (0xFFFF). Compare against that number to detect the unknown state.
            UInt16 status = new UInt16();

            if (m_is64bit)
            {
                CClientX64API.EdmStatSpindleChuck(m_handle, ref status);
            }
            else
            {
                CClientX86API.EdmStatSpindleChuck(m_handle, ref status);
            }

            return status;
		}
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// 工具交換のマガジンの外周位置を調査
        //  戻値： 制御状態
        //        0： 外周位置​
        //        1： 以外
        //        -1： 不明（センサー故障等）​
		public UInt16 EdmStatMagaginTurn()
		{
            UInt16 status = new UInt16();

            if (m_is64bit)
            {
                // Same status convention as the spindle chuck: 0, 1, or 65535 for a native -1.
                CClientX64API.EdmStatMagaginTurn(m_handle, ref status);
            }
            else
            {
                CClientX86API.EdmStatMagaginTurn(m_handle, ref status);
            }

            return status;
		}
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// 工具交換時, マガジンにツールが存在するか調査 
        //  戻値： 制御状態
        //        0： ツールがセット済み
        //        1： ツールが未セット
        //        -1： 不明（センサー故障等）​
		public UInt16 EdmStatMagaginExistTool()
		{
            UInt16 status = new UInt16();

            if (m_is64bit)
            {
                // 0 means a tool is set and 1 means none; an unknown reading arrives as 65535.
                CClientX64API.EdmStatMagaginExistTool(m_handle, ref status);
            }
            else
            {
                CClientX86API.EdmStatMagaginExistTool(m_handle, ref status);
            }

            return status;
		}
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// 工具交換時, スピンドルにツールが存在するか調査 
        //  戻値： 制御状態
        //        0： ツールがセット済み
        //        1：ツールが未セット
        //        -1：不明（センサー故障等）​
		public UInt16 EdmStatSpindleExistTool()
		{
            UInt16 status = new UInt16();

            if (m_is64bit)
            {
                // Same encoding as the magazine tool check.
                CClientX64API.EdmStatSpindleExistTool(m_handle, ref status);
            }
            else
            {
                CClientX86API.EdmStatSpindleExistTool(m_handle, ref status);
            }

            return status;
		}
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// 工具交換時, ワークベンにワークがセットされているか調査   
        //  戻値： 制御状態
        //        0： ワークがセット済み
        //        1：ワークが未セット
        //        -1：不明（センサー故障等）​
		public UInt16 EdmStatWorkbenExistPiece()
		{
            UInt16 status = new UInt16();

            if (m_is64bit)
            {
                // 0 means a workpiece is set and 1 means none; an unknown reading arrives as
                // 65535.
                CClientX64API.EdmStatWorkbenExistPiece(m_handle, ref status);
            }
            else
            {
                CClientX86API.EdmStatWorkbenExistPiece(m_handle, ref status);
            }

            return status;
		}
        //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
		// 工具交換のNCからPCへの工具交換リクエストの取得   
        //  戻値： 制御状態
        //            0:   ツール交換なし​
        //            1:   ツール交換有り​
        //            1以外:   不明（PLCからの応答不備等）
        //            -1:   PLC未接続
		public UInt16 EdmStatReqExchangeTool()
		{
            UInt16 status = new UInt16();

            if (m_is64bit)
            {
                // A native -1 for no PLC connection arrives as 65535 because of the unsigned type.
                CClientX64API.EdmStatReqExchangeTool(m_handle, ref status);
            }
            else
            {
                CClientX86API.EdmStatReqExchangeTool(m_handle, ref status);
            }           

            return status;
		}
	} // class CClient

    //---------------------------------------------------------------------------
    // ON / OFF
    //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
    public enum EnumOnOff : ushort
    {
        /// <summary>
        /// On is 0 and Off is 1, so converting a bool to a number (true = 1) gives the opposite
        /// member.
        /// </summary>
        On      = 0x0000,
        Off     = 0x0001
    };
    //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
    // EDM 座標値 絶対値／増分値
    public enum EnumAbsInc : ushort
    {
        // 絶対値
        Abs = 0x0000,
        // 増分値
        Inc = 0x0001
    }
    //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
    // EDM 軸番号
    public enum EnumAxisNo : ushort
    {
        /// <summary>
        /// Axis numbers start at 1, so 0 is not a valid axis.
        /// </summary>
        X = 0x0001,     // EDM X軸
        Y = 0x0002,     // EDM Y軸
        Z = 0x0003,     // EDM Z軸
        U = 0x0004,     // EDM U軸
        /// <summary>
        /// Max shares the value 4 with U, so the two compare equal, and ToString on that value may
        /// show either name.
        /// </summary>
        Max = 0x0004,   // EDM 軸最大数
    }
    //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
    public enum EnumEdmStatus : ushort
    {
        /// <summary>
        /// The values EdmCtrlStatus casts from the native UInt16.
        /// </summary>
        Stop   = 0x00, 	// 機械制御状態　停止中
        Run	   = 0x01, 	//                 運転中
        Halt   = 0x02  	//                 一時停止中
    };
    //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
    public enum EnumErrType : ushort
    {
        /// <summary>
        /// Single-bit flags that EdmGetErrType masks error numbers against.
        /// </summary>
        NoErr  = 0x0000,    // 異常なし
        Error  = 0x1000,    // エラー
        Hallt  = 0x2000     // 強制中断
    };
    //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
    public enum EnumErrCode
    {
        /// <summary>
        /// Ok is zero and every failure is negative. Each bool-returning method in CClient compares
        /// the native int only against Ok.
        /// </summary>
        Ok         =  0,  // 正常
        Unknown    = -1,  // 不明なエラー
        Init       = -2,  // 未初期化(どの関数でも起こりうるエラー)
        Param      = -3,  // パラメータエラー
        Handle     = -4,  // ハンドル値不正
        Unconn     = -5,  // 未接続
        Invpath    = -6,  // 不正なパス指定
        Existing   = -7,  // パスが存在している
        NotExist   = -8,  // パスが存在しない
        CallFail   = -9,  // 関数の戻り値が異常
        FileIOErr  = -10, // ファイルIOエラー
        EdmBusy    = -11, // 放電加工機が　Editモード中、メモリアクセスモード中、または、エラー中
        EdmStop    = -12, // 放電加工機が　停止モード または NC禁止モード中  
        EdmAlarm   = -13, // NCが初期化モード中    
    };
    //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
    public enum EnmPrgKind : ushort
    {
        /// <summary>
        /// Directory or program file.
        /// </summary>
        Dir   = 0x0000,   // ディレクトリ
        File  = 0x0001    // プログラムファイル
    };
    //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
    public struct RM_CNC_VERSION
    {
        /// <summary>
        /// Each version string occupies a fixed 16-character buffer in the native layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public String version0;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public String version1;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public String version2;
    };
    //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
    public struct RM_EDM_POSINFO
    {
        public Int32    pos;            // 設定された座標値を表す実数値
        public Int32    data;           // 座標値の整数値
        public Byte     dec;            // 小数点位置を示した数値
        /// <summary>
        /// The codes match EnumUnit: 0 MM, 1 Inch, 2 Degree.
        /// </summary>
        public Byte     unit;           // 単位 (0:mm / 1: inch / 2: degree)
        public Byte     kind;           // 軸種類
        public char     name;           // 座標軸名称を示す char 型
    };
    //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
    // EDM 機械アラーム状態
    public struct RM_EDM_ALARM
    {
        /// <summary>
        /// The six bytes are read together by EdmGetAlarm and wrapped in CAlarm.
        /// </summary>
        public Byte     e_alarm1;
        public Byte     e_alarm2;
        public Byte     e_alarm3;
        public Byte     e_alarm4;
        public Byte     e_alarm5;
        public Byte     e_alarm6;       
    };
    //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
    // EDM 機械制御情報
    public struct RM_EDM_MSTATE
    {
        /// <summary>
        /// Sixteen status bytes, filled in this order by EdmGetMState.
        /// </summary>
        public Byte e_float;
        public Byte e_st;
        public Byte e_hsv;
        public Byte e_pump;
        public Byte e_dry;
        public Byte e_single;
        public Byte e_noman;
        public Byte e_skip;
        public Byte e_ajc;
        public Byte e_fan;
        public Byte e_halt;
        public Byte e_tank;
        public Byte e_mirrx;
        public Byte e_mirry;
        public Byte e_mirrz;
        public Byte e_xychg; 
    };
    //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
    // NC表示行 > 8行＋カーソル
    public struct RM_EDM_DISPNC
    {
        /// <summary>
        /// Both sizes are fixed: 8 cursor values and 256 characters of display text.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public UInt32[]     disp_cursor;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public String       disp_nc;
    };
    //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
    // 放電条件
    public struct RM_EDM_CONDS
    {
        public UInt16   cond;
        public UInt16   on;       
        public UInt16   off;
        public UInt16   ma;
        public UInt16   ip;
        public UInt16   sv;
        public UInt16   up;
        public UInt16   dn;
        public UInt16   ln;
        /// <summary>
        /// The only 32-bit field in the condition record, so it shifts the offsets of the fields
        /// after it.
        /// </summary>
        public UInt32   step;
        public UInt16   pl;
        public UInt16   v;
        public UInt16   hp;
        public UInt16   pp;
        public UInt16   c;
        public UInt16   l;
        public UInt16   s;
        public UInt16   lp;
        public UInt16   al;
        public UInt16   oc;
        public UInt16   ld;
        public UInt16   js;
        public UInt16   jm;
    };
    //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
    public struct   RM_TIME
    {
        /// <summary>
        /// Hours, minutes and seconds as separate unsigned counts.
        /// </summary>
        public UInt32   hour;
        public UInt32   minute;
        public UInt32   second;
    }
    //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
    public enum     EnumUnit : byte
    {
        /// <summary>
        /// Byte values that match the unit field of RM_EDM_POSINFO.
        /// </summary>
        MM      = 0,
        Inch    = 1,
        Degree  = 2
    }
    //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
    public enum     EnumType : byte
    {
        /// <summary>
        /// Byte-sized axis kinds, 0 to 5.
        /// </summary>
        Undef   = 0,        // 未定義
        Main    = 1,        // メイン軸
        Taper   = 2,        // テーパ軸
        Assist  = 3,        // 補助軸
        Rotary  = 4,        // 回転軸
        Indepe  = 5         // 独立軸
    }
    // プログラム一覧
    public struct RM_PRG_LIST
    {
        /// <summary>
        /// Its values can be compared with EnmPrgKind: 0 for a directory, 1 for a file.
        /// </summary>
        public UInt16                       kind;
        /// <summary>
        /// year counts from 1900 and mon from 0, so add 1900 and 1 to get the calendar year and a
        /// 1-to-12 month.
        /// </summary>
        public UInt16                       year;           // Year since 1900	
        public UInt16                       mon;            // Mon 0 - 11		
        public UInt16                       day;            // Day of month 1 - 31	
        public UInt16                       hour;           // Hours 0 - 23		
        public UInt16                       min;            // Minutes 0 - 59	
        public UInt16                       sec;            // Seconds 0 - 59	
        public UInt32                       size;           // file size
        /// <summary>
        /// name and path are fixed buffers of 64 and 260 characters in the unmanaged record.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public String                       name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public String                       path;
    }
    //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
    // プログラム情報の配列ラッパー
    public class CPrgInfoList
    {
        /// <summary>
        /// Holds entries in the order Add was called, which for PrgReadList is the order of the
        /// native buffer.
        /// </summary>
        private List<CPrgInfo> list;

        // コンストラクタ
        public CPrgInfoList()
        {
            list = new List<CPrgInfo>();
            // The list is new and already empty, so this Clear changes nothing.
            list.Clear();
        }
        //ーーーーーーーーーーーー
        // 設定された要素数を返す
        public int Count()
        {
            return list.Count;
        }
        //ーーーーーーーーーーーー
        // リストに要素を追加する
        public void Add(CPrgInfo pi)
        {
            list.Add(pi);
        }
        //ーーーーーーーーーーーー
        // プログラム情報を取得する
        public CPrgInfo Get(int i)
        {
            // An out-of-range index, such as -1 or Count, returns a new default CPrgInfo instead
            // of throwing.
            if (i >= 0 && i < list.Count)
            {
                return list[i];
            }
            else
            {
                return new CPrgInfo();
            }
        }
        //ーーーーーーーーーーーー
        // 指定の要素を削除する
        public bool Remove(int i)
        {
            // Returns false for an out-of-range index; the list is left unchanged.
            if (i >= 0 && i < list.Count)
            {
                list.RemoveAt(i);
                return true;
            }

            return false;
        }
        //ーーーーーーーーーーーー
        // すべての要素を削除する
        public void Clear()
        {
            list.Clear();
        }
    }
    //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
    // 工具長更正パラメータ値
    public struct   RM_TOOL_OFFSET 
    { 
        /// <summary>
        /// Identifies which tool's offsets are set or read.
        /// </summary>
        public UInt16   toolno;	// 物理工具番号（系統）	
        /// <summary>
        /// Exactly four offsets; arrays placed here must have 4 elements to match SizeConst.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Int32[]  offset;
	}
    //ーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーーー
} // namespace ElraTor.EDM
