/*
 * Holds managed copies of records that the controller returns in native structs: version strings,
 * machining condition settings, machine function flags, axis position details and the displayed NC
 * text with its cursors. Each class pairs a parameterless constructor that sets fixed starting
 * values with one that copies every field from the matching RM_ struct, which callers fill through
 * the ref parameters of the Edm query bindings. Plain values copy field by field, integer codes
 * become enum values by cast, and the fixed cursor array is copied into new storage so the object
 * never shares memory with the struct it came from.
 */
using System;

namespace ElraTor.EDM
{
    /// <summary>
    /// バージョン情報を表現するクラスです。
    /// </summary>
    public class CVersion
    {
        /// <summary>
        /// バージョン情報
        /// </summary>
        public string version0;
        /// <summary>
        /// バージョン情報
        /// </summary>
        public string version1;
        /// <summary>
        /// バージョン情報
        /// </summary>
        public string version2;

        /// <summary>
        /// RM_CNC_VERSION構造体に対応するコンストラクタです。
        /// </summary>
        public CVersion()
        {
            // Empty strings rather than null, so a default instance can be printed or concatenated
            // without null checks before any version has been read.
            this.version0 = "";
            this.version1 = "";
            this.version2 = "";
        }
        /// <summary>
        /// RM_CNC_VERSION構造体に対応するコンストラクタです。
        /// </summary>
        public CVersion(RM_CNC_VERSION ver)
        {
            // String references are copied; .NET strings are immutable, so later reuse of the
            // struct cannot change this object, but a null field in the struct stays null here.
            this.version0 = ver.version0;
            this.version1 = ver.version1;
            this.version2 = ver.version2;
        }
    }

    /// <summary>
    /// 加工条件情報を表現するクラスです。
    /// </summary>
    public class CCondition
    {
        /// <summary>
        /// 加工条件番号
        /// </summary>
        public ushort cond;
        /// <summary>
        /// ON時間
        /// </summary>
        public ushort on;
        /// <summary>
        /// OFF時間
        /// </summary>
        public ushort off;
        /// <summary>
        /// MA3番号
        /// </summary>
        public ushort ma;
        /// <summary>
        /// IP3番号
        /// </summary>
        public ushort ip;
        /// <summary>
        /// SV3番号
        /// </summary>
        public ushort sv;
        /// <summary>
        /// UP時間
        /// </summary>
        public ushort up;
        /// <summary>
        /// DN時間
        /// </summary>
        public ushort dn;
        /// <summary>
        /// NL2番号
        /// </summary>
        public ushort ln;
        /// <summary>
        /// キャパシタ
        /// </summary>
        public uint step;
        /// <summary>
        /// 偏波
        /// </summary>
        public ushort pl;
        /// <summary>
        /// NL1番号
        /// </summary>
        public ushort v;
        /// <summary>
        /// 重畳
        /// </summary>
        public ushort hp;
        /// <summary>
        /// パターン発振器
        /// </summary>
        public ushort pp;
        /// <summary>
        /// ディレイ
        /// </summary>
        public ushort c;
        /// <summary>
        /// 極性
        /// </summary>
        public ushort l;
        /// <summary>
        /// 波形
        /// </summary>
        public ushort s;
        /// <summary>
        /// ラージパルス
        /// </summary>
        public ushort lp;
        /// <summary>
        /// 無負荷検出
        /// </summary>
        public ushort al;
        /// <summary>
        /// 開回路検出
        /// </summary>
        public ushort oc;
        /// <summary>
        /// ロングDN
        /// </summary>
        public ushort ld;
        /// <summary>
        /// JOBENC数
        /// </summary>
        public ushort js;
        /// <summary>
        /// JOBENC開始位置
        /// </summary>
        public ushort jm;

        /// <summary>
        /// RM_EDM_CONDS構造体に対応するコンストラクタです。
        /// </summary>
        public CCondition()
        {
            // Every setting starts at zero. step is the one uint among ushort fields, so it alone
            // can hold values above 65535.
            this.cond = 0;
            this.on = 0;
            this.off = 0;
            this.ma = 0;
            this.ip = 0;
            this.sv = 0;
            this.up = 0;
            this.dn = 0;
            this.ln = 0;
            this.step = 0;
            this.pl = 0;
            this.v = 0;
            this.hp = 0;
            this.pp = 0;
            this.c = 0;
            this.l = 0;
            this.s = 0;
            this.lp = 0;
            this.al = 0;
            this.oc = 0;
            this.ld = 0;
            this.js = 0;
            this.jm = 0;
        }
        /// <summary>
        /// RM_EDM_CONDS構造体に対応するコンストラクタです。
        /// </summary>
        public CCondition(RM_EDM_CONDS conds)
        {
            // Field-for-field copy with no conversion: each struct field must convert implicitly
            // to the class field's type, so widening a struct field, say from ushort to uint,
            // breaks compilation here rather than truncating silently. A field added to the struct
            // needs a matching field and assignment here, or its value is dropped.
            this.cond = conds.cond;
            this.on = conds.on;
            this.off = conds.off;
            this.ma = conds.ma;
            this.ip = conds.ip;
            this.sv = conds.sv;
            this.up = conds.up;
            this.dn = conds.dn;
            this.ln = conds.ln;
            this.step = conds.step;
            this.pl = conds.pl;
            this.v = conds.v;
            this.hp = conds.hp;
            this.pp = conds.pp;
            this.c = conds.c;
            this.l = conds.l;
            this.s = conds.s;
            this.lp = conds.lp;
            this.al = conds.al;
            this.oc = conds.oc;
            this.ld = conds.ld;
            this.js = conds.js;
            this.jm = conds.jm;
        }
    }

    /// <summary>
    /// 加工機の機械状態情報を表現するクラスです。
    /// </summary>
    public class CMState
    {
        /// <summary>
        /// フロート機能
        /// </summary>
        public byte e_float;
        /// <summary>
        /// S&T機能
        /// </summary>
        public byte e_st;
        /// <summary>
        /// HSV機能
        /// </summary>
        public byte e_hsv;
        /// <summary>
        /// ポンプ機能
        /// </summary>
        public byte e_pump;
        /// <summary>
        /// ドライ機能
        /// </summary>
        public byte e_dry;
        /// <summary>
        /// シングルブロック機能
        /// </summary>
        public byte e_single;
        /// <summary>
        /// 無人運転機能
        /// </summary>
        public byte e_noman;
        /// <summary>
        /// ブロックスキップ機能
        /// </summary>
        public byte e_skip;
        /// <summary>
        /// AJC機能
        /// </summary>
        public byte e_ajc;
        /// <summary>
        /// ファン機能
        /// </summary>
        public byte e_fan;
        /// <summary>
        /// ブロック終了停止機能
        /// </summary>
        public byte e_halt;
        /// <summary>
        /// タンク液面検出機能
        /// </summary>
        public byte e_tank;
        /// <summary>
        /// ミラー機能(X軸)
        /// </summary>
        public byte e_mirrx;
        /// <summary>
        /// ミラー機能(Y軸)
        /// </summary>
        public byte e_mirry;
        /// <summary>
        /// ミラー機能(Z軸)
        /// </summary>
        public byte e_mirrz;
        /// <summary>
        /// X,Y軸入れ替え機能
        /// </summary>
        public byte e_xychg;

        /// <summary>
        /// RM_EDM_MSTATE構造体に対応するコンストラクタです。
        /// </summary>
        public CMState()
        {
            // All sixteen flags start at zero.
            this.e_float = 0;
            this.e_st = 0;
            this.e_hsv = 0;
            this.e_pump = 0;
            this.e_dry = 0;
            this.e_single = 0;
            this.e_noman = 0;
            this.e_skip = 0;
            this.e_ajc = 0;
            this.e_fan = 0;
            this.e_halt = 0;
            this.e_tank = 0;
            this.e_mirrx = 0;
            this.e_mirry = 0;
            this.e_mirrz = 0;
            this.e_xychg = 0;
        }
        /// <summary>
        /// RM_EDM_MSTATE構造体に対応するコンストラクタです。
        /// </summary>
        public CMState(RM_EDM_MSTATE mstate)
        {
            // Each byte is copied as-is with no normalization to 0 or 1, so a controller value
            // such as 2 stays 2; callers testing a flag should compare with zero rather than with
            // one.
            this.e_float = mstate.e_float;
            this.e_st = mstate.e_st;
            this.e_hsv = mstate.e_hsv;
            this.e_pump = mstate.e_pump;
            this.e_dry = mstate.e_dry;
            this.e_single = mstate.e_single;
            this.e_noman = mstate.e_noman;
            this.e_skip = mstate.e_skip;
            this.e_ajc = mstate.e_ajc;
            this.e_fan = mstate.e_fan;
            this.e_halt = mstate.e_halt;
            this.e_tank = mstate.e_tank;
            this.e_mirrx = mstate.e_mirrx;
            this.e_mirry = mstate.e_mirry;
            this.e_mirrz = mstate.e_mirrz;
            this.e_xychg = mstate.e_xychg;
        }
    }

    /// <summary>
    /// 加工機の位置情報を表現するクラスです。
    /// </summary>
    public class CPosInfo
    {
        /// <summary>
        /// DROの位置
        /// </summary>
        public int pos;
        /// <summary>
        /// DROのデータ
        /// </summary>
        public int data;
        /// <summary>
        /// DROの小数点以下の桁数
        /// </summary>
        public byte dec;
        /// <summary>
        /// DROの単位
        /// </summary>
        public EnumUnit unit;
        /// <summary>
        /// DROの表示種類
        /// </summary>
        public EnumType kind;
        /// <summary>
        /// DROの座標名称
        /// </summary>
        public char name;

        /// <summary>
        /// RM_EDM_POSINFO構造体に対応するコンストラクタです。
        /// </summary>
        public CPosInfo()
        {
            // Defaults: zero position and data, MM unit, Undef kind and the NUL character as name,
            // which is not a printable axis letter.
            this.pos = 0;
            this.data = 0;
            // Unlike the other numeric defaults, dec starts at three rather than zero, so a
            // default instance reports three digits after the decimal point.
            this.dec = 3;
            this.unit = EnumUnit.MM;
            this.kind = EnumType.Undef;
            this.name = '\0';
        }
        /// <summary>
        /// RM_EDM_POSINFO構造体に対応するコンストラクタです。
        /// </summary>
        public CPosInfo(RM_EDM_POSINFO info)
        {
            // pos and data are copied as separate signed ints with no scaling; dec travels beside
            // them unchanged.
            this.pos = info.pos;
            this.data = info.data;
            this.dec = info.dec;
            // These casts do not check range: a code with no named member in EnumUnit or EnumType
            // still converts and is stored as that raw number, so a switch over unit or kind needs
            // a default branch. For example, an unknown code of 9 becomes (EnumUnit)9, and
            // Enum.IsDefined returns false for it.
            this.unit = (EnumUnit)info.unit;
            this.kind = (EnumType)info.kind;
            this.name = info.name;
        }
    }

    /// <summary>
    /// 加工機の表示NC情報を表現するクラスです。
    /// </summary>
    public class CDispNc
    {
        /// <summary>
        /// 表示NC情報のカーソル
        /// </summary>
        public uint[] cursor;
        /// <summary>
        /// 表示NC情報の文字列
        /// </summary>
        public string nc;

        /// <summary>
        /// RM_EDM_DISPNC構造体に対応するコンストラクタです。
        /// </summary>
        public CDispNc()
        {
            // An empty string and an eight-slot cursor array of zeros, the same length the copy
            // constructor produces, so code indexing cursor 0 through 7 works on either kind of
            // instance.
            this.nc = "";
            this.cursor = new uint[8];
        }
        /// <summary>
        /// RM_EDM_DISPNC構造体に対応するコンストラクタです。
        /// </summary>
        public CDispNc(RM_EDM_DISPNC dispnc)
        {
            // The display text is taken by reference, as in the other wrappers; a null disp_nc
            // leaves nc null, unlike the default constructor's empty string.
            this.nc = dispnc.disp_nc;
            // A new array is allocated so this object never shares storage with the struct.
            // Array.Copy takes exactly eight elements: a longer disp_cursor is cut to its first
            // eight, a shorter one throws ArgumentException, and a null one throws
            // ArgumentNullException.
            this.cursor = new uint[8];
            Array.Copy(dispnc.disp_cursor, this.cursor, 8);
        }
    }
}
