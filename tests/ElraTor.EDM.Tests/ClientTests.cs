/*
 * Exercises each CClient call against the stub machine that the Machine base class starts and
 * connects for every test, so each test sees the values loaded from the stub file and nothing left
 * by another test. Read calls are compared with fixed expected values. Write calls are checked by
 * reading back through the matching getter in the same test, as EdmSetGlobalHosei then
 * EdmGetGlobalHosei. Program tests upload files made by LocalFile and inspect the machine side
 * through PrgReadList or the hdd folder under m_folder. CurToolNo reaches one status call through
 * the raw CClientX64API bindings over its own handle and connection.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ElraTor.EDM;
using Xunit;

namespace ElraTor.EDM.Tests
{
    // CClient の用途 1 つにつき 1 つ。値は stubs/machine.txt のもの、または前の呼び出しの結果
    public class ClientTests : Machine
    {
        [Fact]
        public void ConnectSetTimeoutIsConnectedDisconnect()
        {
            // The base constructor has already connected, so no Connect is needed first; the
            // Disconnect then Connect on the same object shows it can reconnect to the same port.
            Assert.True(m_client.SetTimeout(1000));
            Assert.True(m_client.IsConnected());
            Assert.True(m_client.Disconnect());
            Assert.False(m_client.IsConnected());
            Assert.True(m_client.Connect("127.0.0.1", m_port));
            Assert.True(m_client.IsConnected());
        }

        [Fact]
        public void LastErrorTellsWhy()
        {
            // A path not under EDM_HDD is refused with Invpath, and the next successful call puts
            // GetLastError back to Ok, so the last error reflects only the latest call.
            Assert.False(m_client.PrgAddDir(@"C:\PRG"));
            Assert.Equal(EnumErrCode.Invpath, m_client.GetLastError());
            Assert.Equal("不正なパス指定", m_client.GetLastErrString());
            Assert.True(m_client.PrgAddDir(@"EDM_HDD\PRG"));
            Assert.Equal(EnumErrCode.Ok, m_client.GetLastError());
            Assert.Equal("正常", m_client.GetLastErrString());
        }

        [Fact]
        public void ControlStatus()
        {
            // The stub starts halted; NcRequests shows the moves to Run and Stop.
            Assert.Equal(EnumEdmStatus.Halt, m_client.EdmCtrlStatus());
        }

        [Fact]
        public void MachineError()
        {
            // The number read here is passed to both lookups; 4101 is 0x1005, which FaultTests'
            // ErrTypeFollowsTheErrorBits cases also map to Error.
            UInt16 no = m_client.EdmGetError();
            Assert.Equal(4101, no);
            Assert.Equal(EnumErrType.Error, m_client.EdmGetErrType(no));
            Assert.Equal("Z軸ストロークオーバー", m_client.EdmGetErrMsg(no));
        }

        [Fact]
        public void MachineComment()
        {
            Assert.Equal(17, m_client.EdmGetComment());
            Assert.Equal("加工液面を確認してください", m_client.EdmGetComMsg(17));
        }

        [Fact]
        public void AxisPositions()
        {
            // For U, pos 4500 with dec 2 matches data 45 (4500 / 10^2).
            Assert.Equal(-45250, m_client.EdmGetMachine(EnumAxisNo.Y));
            // The second argument is a coordinate system number; 2 matches EdmGetCoordSys below,
            // and 9 is refused with Param in FaultTests.
            Assert.Equal(15075, m_client.EdmGetPosition(EnumAxisNo.Z, 2));
            CPosInfo pi = m_client.EdmGetPosInfo(EnumAxisNo.U);
            Assert.Equal((4500, 45, (byte)2, EnumUnit.Degree, EnumType.Rotary, 'U'), (pi.pos, pi.data, pi.dec, pi.unit, pi.kind, pi.name));
            Assert.Equal(2, m_client.EdmGetCoordSys());
            Assert.Equal(EnumAbsInc.Inc, m_client.EdmGetAbsInc());
        }

        [Fact]
        public void Alarm()
        {
            CAlarm a = m_client.EdmGetAlarm();
            // Each alarm byte carries a different single bit, so a field read from the wrong place
            // gives a mismatch.
            Assert.Equal(new byte[] { 1, 2, 4, 8, 16, 32 }, new[] { a.e_alarm1, a.e_alarm2, a.e_alarm3, a.e_alarm4, a.e_alarm5, a.e_alarm6 });
        }

        [Fact]
        public void FunctionFlags()
        {
            CMState m = m_client.EdmGetMState();
            // The stub gives the 16 flags the values 1 to 16 in this field order, so any swapped
            // or shifted field fails the comparison.
            Assert.Equal(Enumerable.Range(1, 16).Select(i => (byte)i), new[] { m.e_float, m.e_st, m.e_hsv, m.e_pump, m.e_dry, m.e_single,
                m.e_noman, m.e_skip, m.e_ajc, m.e_fan, m.e_halt, m.e_tank, m.e_mirrx, m.e_mirry, m.e_mirrz, m.e_xychg });
        }

        [Fact]
        public void NcDisplay()
        {
            CDispNc d = m_client.EdmGetDispNc();
            Assert.Equal(new uint[] { 3, 1, 4, 15, 9, 26, 5, 35 }, d.cursor);
            // The NC text comes back as one string with blocks separated by semicolons.
            Assert.Equal("N0010 G92 X0 Y0 Z0;N0020 M98 P1000 L5;N0030 M02;", d.nc);
        }

        [Fact]
        public void Condition()
        {
            CCondition c = m_client.EdmGetCondition();
            // Expected values and fields are in the same order, so position i in one array pairs
            // with position i in the other; step is the one large value, 70000.
            Assert.Equal(new uint[] { 201, 16, 17, 3, 4, 45, 5, 6, 7, 70000, 8, 9, 10, 11, 12, 13, 14, 15, 18, 19, 20, 21, 22 },
                new uint[] { c.cond, c.on, c.off, c.ma, c.ip, c.sv, c.up, c.dn, c.ln, c.step, c.pl, c.v, c.hp, c.pp, c.c, c.l, c.s,
                    c.lp, c.al, c.oc, c.ld, c.js, c.jm });
        }

        [Fact]
        public void Timers()
        {
            CTime run = m_client.EdmGetRunTime();
            Assert.Equal((12u, 34u, 56u), (run.hour, run.minute, run.second));
            // ToString writes four-digit hours, then two-digit minutes and seconds, so 12:34:56
            // becomes 0012:34:56.
            Assert.Equal(new[] { "0012:34:56", "0001:02:05", "0002:03:04", "0000:01:05", "0100:02:05" },
                new[] { run, m_client.EdmGetCndTime(), m_client.EdmGetCutTime(), m_client.EdmGetG04Time(), m_client.EdmGetG85Time() }
                    .Select(t => t.ToString()));
            // The buffer capacity, 32, is passed as the size the native call may write into.
            StringBuilder s = new StringBuilder(32);
            // timer2text turns a count of seconds into the same text: 360125 = 100 * 3600 + 2 * 60
            // + 5, giving 0100:02:05, which also equals the G85 time above.
            CClientX64API.timer2text(360125, s, (uint)s.Capacity);
            Assert.Equal("0100:02:05", s.ToString());
        }

        [Fact]
        public void CountersAndMeters()
        {
            // Results are widened to long so all seven, including the negative current -12, fit
            // one array.
            Assert.Equal(new long[] { 23, 25, 24, 1207, 1500, 85, -12 }, new long[] { m_client.EdmGetQscNestCnt(), m_client.EdmGetM98LoopCnt(),
                m_client.EdmGetM98CurrCnt(), m_client.EdmGetToolNo(), m_client.EdmGetPowerIn(), m_client.EdmGetVoltage(), m_client.EdmGetCurrent() });
        }

        [Fact]
        public void Version()
        {
            CVersion v = m_client.EdmGetVersion();
            Assert.Equal(("CNC-2.41", "PLC-1.07", "SRV-3.15"), (v.version0, v.version1, v.version2));
        }

        [Fact]
        public void LocalCorrection()
        {
            Int32 val = 0;
            // Local correction values are kept per file name: the value set in WORK1.HOS reads
            // back, while WORK2.HOS reads 0 for the same number.
            Assert.True(m_client.EdmSetLocallHosei(200, -120, "WORK1.HOS"));
            Assert.True(m_client.EdmGetLocalHosei(200, ref val, "WORK1.HOS"));
            Assert.Equal(-120, val);
            Assert.True(m_client.EdmGetLocalHosei(200, ref val, "WORK2.HOS"));
            Assert.Equal(0, val);
        }

        [Fact]
        public void GlobalCorrection()
        {
            Int32 val = 0;
            // 301 lies in the accepted global range; FaultTests shows 300 and 401 refused and 400
            // accepted.
            Assert.True(m_client.EdmSetGlobalHosei(301, 777));
            Assert.True(m_client.EdmGetGlobalHosei(301, ref val));
            Assert.Equal(777, val);
        }

        [Fact]
        public void NcRequests()
        {
            // Reset clears the stub's starting error 4101; without it EdmReqNcStart fails with
            // EdmBusy, as FaultTests shows.
            Assert.True(m_client.EdmReqNcReset());
            Assert.Equal(0, m_client.EdmGetError());
            Assert.True(m_client.EdmReqNcStart());
            Assert.Equal(EnumEdmStatus.Run, m_client.EdmCtrlStatus());
            Assert.True(m_client.EdmReqNcHalt());
            Assert.Equal(EnumEdmStatus.Halt, m_client.EdmCtrlStatus());
            Assert.True(m_client.EdmReqNcStop());
            Assert.Equal(EnumEdmStatus.Stop, m_client.EdmCtrlStatus());
        }

        [Fact]
        public void ManageFoldersAndFiles()
        {
            // The copy below uses a forward slash in its target, so both separators are accepted.
            Assert.True(m_client.PrgAddDir(@"EDM_HDD\A"));
            Assert.True(m_client.PrgUpload(@"EDM_HDD\A", LocalFile("P1.NC", new byte[] { 1, 2, 3 })));
            // Copying folder A creates B holding its own P1.NC.
            Assert.True(m_client.PrgCopy(@"EDM_HDD\A", "EDM_HDD/B"));
            // Moving the file out of B to the root as P2.NC leaves B empty but still listed.
            Assert.True(m_client.PrgMove(@"EDM_HDD\B\P1.NC", @"EDM_HDD\P2.NC"));
            // Here and in ReadList the expected order is by name, not grouped by kind.
            Assert.Equal(new[] { "A", "B", "P2.NC" }, Names(CClient.EDM_HDD));
            Assert.Equal(new[] { "P1.NC" }, Names(@"EDM_HDD\A"));
            // PrgDel removes a folder that still holds a file.
            Assert.True(m_client.PrgDel(@"EDM_HDD\A"));
            Assert.Equal(new[] { "B", "P2.NC" }, Names(CClient.EDM_HDD));
            // PrgDelAll empties the root, which can still be listed afterwards.
            Assert.True(m_client.PrgDelAll(CClient.EDM_HDD));
            Assert.Empty(Names(CClient.EDM_HDD));
        }

        /// <summary>
        /// Collects the names from PrgReadList in list order; for a path that does not exist the
        /// list is empty, so this returns an empty array.
        /// </summary>
        private String[] Names(String path)
        {
            CPrgInfoList list = m_client.PrgReadList(path);
            return Enumerable.Range(0, list.Count()).Select(i => list.Get(i).name).ToArray();
        }

        [Fact]
        public void UploadAndDownload()
        {
            // All 256 byte values, so any text conversion or truncation on the way would change
            // the downloaded bytes.
            byte[] data = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
            // With a folder as target the local file name is kept; ReadList shows that a full
            // target path renames the file instead.
            Assert.True(m_client.PrgUpload(CClient.EDM_HDD, LocalFile("UP.NC", data)));
            String local = Path.Combine(m_folder, "DOWN.NC");
            Assert.True(m_client.PrgDownload(@"EDM_HDD\UP.NC", local));
            Assert.Equal(data, File.ReadAllBytes(local));
        }

        [Fact]
        public void ReadList()
        {
            Assert.True(m_client.PrgAddDir(@"EDM_HDD\SUB"));
            // The target is a full path, so the local x.nc is stored on the machine as MAIN.NC.
            Assert.True(m_client.PrgUpload(@"EDM_HDD\MAIN.NC", LocalFile("x.nc", new byte[1234])));
            CPrgInfoList list = m_client.PrgReadList(CClient.EDM_HDD);
            Assert.Equal(2, list.Count());
            CPrgInfo f = list.Get(0);
            // The stub keeps its program storage in the hdd folder that Machine passes to it.
            DateTime t = File.GetLastWriteTime(Path.Combine(m_folder, "hdd", "MAIN.NC"));
            Assert.Equal((EnmPrgKind.File, "MAIN.NC", @"EDM_HDD\MAIN.NC", 1234u), (f.kind, f.name, f.path, f.size));
            // year counts from 1900 and mon from 0, so both are shifted before comparing with the
            // file's write time.
            Assert.Equal((t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second), (f.year + 1900, f.mon + 1, f.day, f.hour, f.min, f.sec));
            Assert.Equal(EnmPrgKind.Dir, list.Get(1).kind);
            // Removing entry 0 moves SUB down to index 0.
            Assert.True(list.Remove(0));
            Assert.Equal("SUB", list.Get(0).name);
            list.Clear();
            Assert.Equal(0, list.Count());
        }

        [Fact]
        public void SelectMainProgram()
        {
            Assert.True(m_client.PrgUpload(CClient.EDM_HDD, LocalFile("SEQ.PSE", new byte[] { 7 })));
            Assert.True(m_client.PrgSetSelMain(@"EDM_HDD\SEQ.PSE"));
            Assert.Equal(@"EDM_HDD\SEQ.PSE", m_client.PrgGetSelMain());
        }

        [Fact]
        public void ToolOffsets()
        {
            // An offset holds four values; tool 8, never set, reads back four zeros.
            CToolOffset set = new CToolOffset();
            set.toolno = 7;
            set.offset = new[] { 100, -200, 300, -400 };
            Assert.True(m_client.SetToolOffset(set));
            Assert.Equal(set.offset, m_client.GetToolOffset(7).offset);
            Assert.Equal(new int[4], m_client.GetToolOffset(8).offset);
        }

        [Fact]
        public void ToolChangeCommands()
        {
            // Each control call returns 0 when accepted, and EdmStatFrontDoor then reads 1, 3, 5
            // and 6 in turn, so every command here changes that state as well.
            Assert.Equal(0, m_client.EdmCtrlFrontDoor(true));
            Assert.Equal(1, m_client.EdmStatFrontDoor());
            // Turning the magazine to 9 is seen through CurToolNo below.
            Assert.Equal(0, m_client.EdmCtrlMagaginTurn(9));
            Assert.Equal(3, m_client.EdmStatFrontDoor());
            Assert.Equal(9, CurToolNo());
            Assert.Equal(0, m_client.EdmCtrlSpindleChuck(false));
            Assert.Equal((5, 0), (m_client.EdmStatFrontDoor(), m_client.EdmStatSpindleChuck()));
            Assert.Equal(0, m_client.EdmCtrlWorkbenChunk(true));
            Assert.Equal(6, m_client.EdmStatFrontDoor());
        }

        [Fact]
        public void ToolChangeStates()
        {
            // These are the states as loaded from the stub file, before any control call.
            Assert.Equal(new ushort[] { 5, 1, 65535, 2, 3, 4, 6 }, new[] { m_client.EdmStatFrontDoor(), m_client.EdmStatSpindleChuck(),
                m_client.EdmStatMagaginTurn(), m_client.EdmStatMagaginExistTool(), m_client.EdmStatSpindleExistTool(),
                m_client.EdmStatWorkbenExistPiece(), m_client.EdmStatReqExchangeTool() });
            // The stub starts at 14; ToolChangeCommands shows EdmCtrlMagaginTurn changing it.
            Assert.Equal(14, CurToolNo());
        }

        // CClient に無い EdmStatMagaginCurToolNo はバインディングを直接呼ぶ
        private ushort CurToolNo()
        {
            // Opens a second connection to the same stub, separate from m_client: init, create
            // handle, connect, make the single call, then delete the handle and deinit in reverse
            // order; a return of 0 means the call succeeded.
            IntPtr h = IntPtr.Zero;
            ushort no = 0;
            CClientX64API.LibraryInit();
            CClientX64API.CreateHandle(new StringBuilder("127.0.0.1"), m_port, ref h);
            CClientX64API.Connect(h);
            Assert.Equal(0, CClientX64API.EdmStatMagaginCurToolNo(h, ref no));
            CClientX64API.DeleteHandle(h);
            CClientX64API.LibraryDeinit();
            return no;
        }
    }
}
