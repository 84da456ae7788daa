/*
 * Tests a TestBoard against a TestBenchStandIn over loopback UDP. Each test calls Connect first,
 * which picks a free port, has the board listen on it, starts a bench that reports there, and
 * waits until the board shows itself connected. The tests cover writing a CV and reading it back,
 * a DC run in which an event handler shorts the bench partway through, and CV access on a bench
 * that is already shorted. Each test disconnects the board before the using block disposes the
 * bench.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DorviRo.Stubs;
using LanrotixProgrammer;
using Xunit;

namespace DorviRo.Tests
{
    public class TestBoardTests
    {
        /// <summary>Connects a TestBoard on a free port and starts a bench that reports to it.</summary>
        static TestBoard Connect(out TestBenchStandIn bench)
        {
            // Binding to port 0 lets the OS choose a free port, and closing the probe releases
            // that port so the board can take it.
            var probe = new UdpClient(0);
            int port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            probe.Close();
            var board = new TestBoard();
            board.Connect(port);
            // Calling Connect alone leaves the board disconnected until the bench has reported.
            Assert.False(board.IsConnected);
            bench = new TestBenchStandIn(new IPEndPoint(IPAddress.Loopback, port));
            // Polls up to 100 times at 50 ms, so the bench gets about 5 seconds to be seen.
            for (int i = 0; i < 100 && !board.IsConnected; i++) Thread.Sleep(50);
            Assert.True(board.IsConnected);
            return board;
        }

        [Fact]
        public void WritesACvAndReadsItBack()
        {
            TestBenchStandIn bench;
            TestBoard board = Connect(out bench);
            using (bench)
            {
                Assert.True(board.CVWrite(3, 0x5A));
                // CV 3 lands at index 2, so CV numbers are one-based against the bench's
                // zero-based array.
                Assert.Equal(0x5A, bench.CV[2]);
                Assert.Equal(0x5A, board.CVRead(3));
                board.Disconnect();
            }
        }

        [Fact]
        public void DcRunReportsItsStagesAndStopsWhenTheBenchShorts()
        {
            TestBenchStandIn bench;
            TestBoard board = Connect(out bench);
            using (bench)
            {
                var events = new List<DaltaTiaTestEventArgs>();
                board.EventDeviceTest += (s, e) =>
                {
                    events.Add(new DaltaTiaTestEventArgs { EventCode = e.EventCode, EventType = e.EventType, EventString = e.EventString });
                    // When the event for reverse stage 0x0F arrives, the bench is shorted so that
                    // the run fails partway through reversing.
                    if (e.EventString == "正在反向测试:0x0F") bench.Short = true;
                };

                int code = board.TestDC(0x1FFF3F);

                Assert.Equal(TESTBOARD_CONST.DC_RESULT_SHORT, code);
                // All eight forward speeds passed their checks before the reverse run began.
                Assert.Equal(8, events.FindAll(e => e.EventString.StartsWith("正在正向测试")).Count);
                Assert.Equal("芯片短路", events[events.Count - 2].EventString);
                Assert.Equal(TESTBOARD_CONST.DC_RESULT_SHORT, events[events.Count - 2].EventCode);
                var last = events[events.Count - 1];
                Assert.Equal("测试停止", last.EventString);
                Assert.Equal(TestEventType.TEST_DC, last.EventType);
                // The stop handling set the bench's output back to speed 0.
                for (int i = 0; i < 100 && bench.Level != 0; i++) Thread.Sleep(20);
                Assert.Equal(0, bench.Level);
                board.Disconnect();
            }
        }

        [Fact]
        public void CvAccessOnAShortedBenchFailsWithTheShortText()
        {
            TestBenchStandIn bench;
            TestBoard board = Connect(out bench);
            using (bench)
            {
                bench.Short = true;
                // On a short, CVRead throws with the short text, while CVWrite returns false and
                // leaves CV 1's slot at 0.
                Assert.Equal("测试台短路", Assert.Throws<Exception>(() => board.CVRead(1)).Message);
                Assert.False(board.CVWrite(1, 3));
                Assert.Equal(0, bench.CV[0]);
                board.Disconnect();
            }
        }
    }
}
