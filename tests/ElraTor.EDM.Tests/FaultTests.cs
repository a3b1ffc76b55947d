/*
 * Drives CClient into refusals and checks both the result and the GetLastError code each leaves.
 * Most tests use the connected m_client from Machine, while the connection tests build their own
 * CClient against a freed port or a TcpListener that accepts but never answers. Refused pairs a
 * false result with its expected code, so each path or range case fits one line.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ElraTor.EDM;
using Xunit;

namespace ElraTor.EDM.Tests
{
    // 機械やライブラリが断るとき: false（またはエラーコード）と GetLastError の理由
    public class FaultTests : Machine
    {
        [Fact]
        public void ConnectFailsWhereNothingListensOrTheAddressIsMissing()
        {
            // Port 0 lets the OS choose a free port; stopping the listener leaves a port where
            // most likely nothing listens.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            uint port = (uint)((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            CClient c = new CClient();
            Assert.False(c.Connect("127.0.0.1", port));
            Assert.Equal(EnumErrCode.Unconn, c.GetLastError());
            Assert.False(c.IsConnected());
            // A client whose Connect failed refuses later requests with Unconn as well.
            Assert.False(c.EdmReqNcStop());
            Assert.Equal(EnumErrCode.Unconn, c.GetLastError());
            // An empty host or port 0 is refused with Param, not Unconn.
            Assert.False(c.Connect("", m_port));
            Assert.Equal(EnumErrCode.Param, c.GetLastError());
            Assert.False(c.Connect("127.0.0.1", 0));
            Assert.Equal(EnumErrCode.Param, c.GetLastError());
        }

        [Fact]
        public void ClientThatNeverConnectedIsRefused()
        {
            // A client that never called Connect is refused with Handle, unlike a failed Connect,
            // which gives Unconn.
            CClient c = new CClient();
            Assert.False(c.IsConnected());
            Assert.False(c.SetToolOffset(new CToolOffset()));
            Assert.Equal(EnumErrCode.Handle, c.GetLastError());
            Assert.False(c.PrgSetSelMain(@"EDM_HDD\X.NC"));
            Assert.Equal(EnumErrCode.Handle, c.GetLastError());
        }

        [Fact]
        public void MachineThatStopsAnsweringOrClosesLeavesTheClientUnconnected()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            CClient c = new CClient();
            Assert.True(c.Connect("127.0.0.1", (uint)((IPEndPoint)l.LocalEndpoint).Port));
            // The accepted socket is kept open but never read or written, so the request goes out
            // and no reply comes back.
            using (Socket silent = l.AcceptSocket())
            {
                // The short timeout keeps the wait for the missing reply brief.
                Assert.True(c.SetTimeout(200));
                // After the timeout the client counts itself as disconnected and reports Unconn.
                Assert.False(c.EdmReqNcStop());
                Assert.Equal(EnumErrCode.Unconn, c.GetLastError());
                Assert.False(c.IsConnected());
            }
            l.Stop();

            m_machine.Kill();
            m_machine.WaitForExit();
            // The client may notice the closed connection only after a delay, so this polls up to
            // 50 times at 20 ms, about one second, before asserting.
            for (int i = 0; i < 50 && m_client.IsConnected(); i++)
            {
                System.Threading.Thread.Sleep(20);
            }
            Assert.False(m_client.IsConnected());
        }

        // 呼び出しが false を返し、GetLastError がその理由を言う
        private void Refused(EnumErrCode code, bool ok)
        {
            Assert.False(ok);
            Assert.Equal(code, m_client.GetLastError());
        }

        [Fact]
        public void ProgramPathsAreChecked()
        {
            // P.NC must exist on the machine for the Existing cases below.
            String local = LocalFile("P.NC", new byte[] { 1 });
            Assert.True(m_client.PrgUpload(CClient.EDM_HDD, local));
            Refused(EnumErrCode.Invpath, m_client.PrgAddDir(@"D:\PRG"));
            // A .. segment is refused as Invpath even though the path starts with EDM_HDD.
            Refused(EnumErrCode.Invpath, m_client.PrgDel(@"EDM_HDD\..\P.NC"));
            // The copy target is not under EDM_HDD.
            Refused(EnumErrCode.Invpath, m_client.PrgCopy(@"EDM_HDD\P.NC", "PRG"));
            Refused(EnumErrCode.Existing, m_client.PrgAddDir(@"EDM_HDD\P.NC"));
            // Copying a file onto itself counts as Existing.
            Refused(EnumErrCode.Existing, m_client.PrgCopy(@"EDM_HDD\P.NC", @"EDM_HDD\P.NC"));
            Refused(EnumErrCode.NotExist, m_client.PrgMove(@"EDM_HDD\Q.NC", @"EDM_HDD\R.NC"));
            Refused(EnumErrCode.NotExist, m_client.PrgDel(@"EDM_HDD\Q.NC"));
            // SUB was never created.
            Refused(EnumErrCode.NotExist, m_client.PrgDelAll(@"EDM_HDD\SUB"));
            Refused(EnumErrCode.NotExist, m_client.PrgUpload(@"EDM_HDD\SUB\P.NC", local));
            Refused(EnumErrCode.NotExist, m_client.PrgDownload(@"EDM_HDD\Q.NC", local));
            Refused(EnumErrCode.NotExist, m_client.PrgSetSelMain(@"EDM_HDD\Q.NC"));
            // PrgReadList returns a list, not a bool, so a non-empty count stands for success
            // here.
            Refused(EnumErrCode.NotExist, m_client.PrgReadList(@"EDM_HDD\SUB").Count() != 0);
            // FileIOErr marks a missing PC-side source or destination folder, distinct from
            // NotExist on the machine side.
            Refused(EnumErrCode.FileIOErr, m_client.PrgUpload(CClient.EDM_HDD, Path.Combine(m_folder, "none.nc")));
            Refused(EnumErrCode.FileIOErr, m_client.PrgDownload(@"EDM_HDD\P.NC", Path.Combine(m_folder, "none", "P.NC")));
        }

        [Fact]
        public void CorrectionNumbersOutsideTheirRangesAreRefused()
        {
            Int32 val = 0;
            // Together with ClientTests these bound the ranges: local numbers 0 and 200 are
            // accepted and 201 refused; global numbers 301 and 400 are accepted, 300 and 401
            // refused.
            Refused(EnumErrCode.Param, m_client.EdmSetLocallHosei(201, 1, "WORK1.HOS"));
            Refused(EnumErrCode.Param, m_client.EdmGetLocalHosei(201, ref val, "WORK1.HOS"));
            Refused(EnumErrCode.Param, m_client.EdmSetGlobalHosei(300, 1));
            Refused(EnumErrCode.Param, m_client.EdmGetGlobalHosei(401, ref val));
            Assert.True(m_client.EdmSetGlobalHosei(400, 5));
            Assert.True(m_client.EdmGetLocalHosei(0, ref val, "WORK1.HOS"));
        }

        [Fact]
        public void NcStartIsRefusedWhileAnErrorIsSet()
        {
            // The stub starts with an error set, so start is EdmBusy and the state stays Halt;
            // halting while halted is EdmStop; after a reset start succeeds.
            Refused(EnumErrCode.EdmBusy, m_client.EdmReqNcStart());
            Assert.Equal(EnumEdmStatus.Halt, m_client.EdmCtrlStatus());
            Refused(EnumErrCode.EdmStop, m_client.EdmReqNcHalt());
            Assert.True(m_client.EdmReqNcReset());
            Assert.True(m_client.EdmReqNcStart());
        }

        [Fact]
        public void UnknownAxisCoordinateOrMessageIsRefused()
        {
            // Refused reads return 0 or an empty string and set Param, so the value alone cannot
            // tell a refusal from a real 0.
            Assert.Equal(0, m_client.EdmGetPosition(EnumAxisNo.X, 9));
            Assert.Equal(EnumErrCode.Param, m_client.GetLastError());
            Assert.Equal(0, m_client.EdmGetMachine((EnumAxisNo)5));
            Assert.Equal(EnumErrCode.Param, m_client.GetLastError());
            Assert.Equal("", m_client.EdmGetErrMsg(1));
            Assert.Equal(EnumErrCode.Param, m_client.GetLastError());
        }

        [Fact]
        public void ErrTypeFollowsTheErrorBits()
        {
            // 0x1000 gives Error even with 0x2000 also set, 0x2000 alone gives Hallt, and neither
            // bit gives NoErr whatever the low bits hold.
            Assert.Equal(EnumErrType.Error, m_client.EdmGetErrType(0x3005));
            Assert.Equal(EnumErrType.Hallt, m_client.EdmGetErrType(0x2003));
            Assert.Equal(EnumErrType.NoErr, m_client.EdmGetErrType(0x0fff));
        }

        [Fact]
        public void PrgInfoListOutsideItsRange()
        {
            // Get outside the range returns an entry with an empty name rather than throwing;
            // Remove outside it returns false and leaves the count as it was.
            CPrgInfoList list = new CPrgInfoList();
            list.Add(new CPrgInfo { name = "A.NC" });
            Assert.Equal("", list.Get(1).name);
            Assert.Equal("", list.Get(-1).name);
            Assert.False(list.Remove(1));
            Assert.Equal(1, list.Count());
        }
    }
}
