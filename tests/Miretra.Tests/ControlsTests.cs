/*
 * Tests the static CommunicationTrace and the WinForms controls. Each trace test swaps in a
 * RecordingListener through Listen, writes local, remote and information text, flushes, and
 * compares the runs received with the strings the CommunicationTraceViewer helpers build for each
 * side. The viewer tests feed the trace into a started viewer. One checks what text the viewer
 * keeps once it is too long; the other checks that a flush on another thread is not held up by the
 * viewer's own thread. The shape test draws a Rectangle and an Ellipse into a bitmap and checks a
 * fill pixel and an outline pixel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Miretra.Tools.CommunicationTraceViewer;
using Miretra.WinForms.Graphics;
using Xunit;

namespace Miretra.Tests
{
    /// <summary>
    /// The classes whose code writes to the one static CommunicationTrace run one at a time, and so do
    /// those that create WinForms controls: Mono's WinForms and GDI+ crash the process when two threads
    /// use them at once.
    /// </summary>
    [CollectionDefinition("CommunicationTrace")]
    public class CommunicationTraceCollection
    {
    }

    [Collection("CommunicationTrace")]
    public class ControlsTests
    {
        /// <summary>
        /// Each Write or WriteLine call adds one entry, so Runs holds the runs in the order the
        /// trace hands them to its listener.
        /// </summary>
        class RecordingListener : TraceListener
        {
            public readonly List<string> Runs = new List<string>();
            public override void Write(string message) { Runs.Add(message); }
            public override void WriteLine(string message) { Runs.Add(message); }
        }

        /// <summary>
        /// Flushing while no listener is registered sends text left by an earlier test nowhere, as
        /// the dropped-text test asserts. The new listener therefore sees only runs traced after
        /// Listen returns.
        /// </summary>
        static RecordingListener Listen()
        {
            CommunicationTrace.RegisteredListener = null;
            CommunicationTrace.Flush();
            var listener = new RecordingListener();
            CommunicationTrace.RegisteredListener = listener;
            return listener;
        }

        [Fact]
        public void EachSideGetsItsOwnRunWrappedForItsSide()
        {
            RecordingListener listener = Listen();
            CommunicationTrace.FromLocal(new byte[] { 0x05, 0x32 });
            CommunicationTrace.FromLocal("text");
            CommunicationTrace.FromRemote(0x06);
            CommunicationTrace.Information("info");
            CommunicationTrace.Flush();
            CommunicationTrace.RegisteredListener = null;
            Assert.Equal(new[]
            {
                CommunicationTraceViewer.LocalSide("[05][32]text"),
                CommunicationTraceViewer.RemoteSide("[06]"),
                CommunicationTraceViewer.Header("info"),
            }, listener.Runs);
        }

        [Fact]
        public void RunThatWouldPassTheCapacityIsSplit()
        {
            RecordingListener listener = Listen();
            string first = new string('x', 1000), second = new string('y', 30);
            CommunicationTrace.FromRemote(first);
            CommunicationTrace.FromRemote(second);
            CommunicationTrace.Flush();
            CommunicationTrace.RegisteredListener = null;
            Assert.Equal(new[] { CommunicationTraceViewer.RemoteSide(first), CommunicationTraceViewer.RemoteSide(second) }, listener.Runs);
        }

        [Fact]
        public void TextTracedWithoutAListenerIsDropped()
        {
            Listen();
            CommunicationTrace.RegisteredListener = null;
            CommunicationTrace.FromLocal("lost");
            CommunicationTrace.Flush();
            var listener = new RecordingListener();
            CommunicationTrace.RegisteredListener = listener;
            CommunicationTrace.Flush();
            CommunicationTrace.RegisteredListener = null;
            Assert.Empty(listener.Runs);
        }

        [Fact]
        public void FlushIfOlderFlushesOnlyAnOldRun()
        {
            RecordingListener listener = Listen();
            CommunicationTrace.Information("young");
            CommunicationTrace.FlushIfOlder(TimeSpan.FromMinutes(1));
            Assert.Empty(listener.Runs);
            Thread.Sleep(50);
            CommunicationTrace.FlushIfOlder(TimeSpan.FromMilliseconds(10));
            CommunicationTrace.RegisteredListener = null;
            Assert.Equal(new[] { CommunicationTraceViewer.Header("young") }, listener.Runs);
        }

        [Fact]
        public void ViewerDropsWholeGroupsFromTheFrontWhenTooLong()
        {
            using (var viewer = new CommunicationTraceViewer())
            {
                Listen();
                viewer.Start();
                for (int run = 0; run < 14; run++)
                {
                    CommunicationTrace.FromLocal(CommunicationTraceViewer.Message("run" + run + new string('.', 900)));
                    CommunicationTrace.FromRemote("{" + CommunicationTraceViewer.Control("nested" + run) + "}");
                }
                CommunicationTrace.Flush();
                viewer.Stop();

                // The kept text is read from the viewer's private sb field by reflection.
                string kept = typeof(CommunicationTraceViewer).GetField("sb", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(viewer).ToString();
                Assert.True(kept.Length <= 10 * 1024 + 1100);
                Assert.DoesNotContain("run0.", kept);
                Assert.Contains("run13.", kept);
                // Starting with {\pard and having as many { as } means the front was cut at the
                // start of a whole group, not inside one.
                Assert.StartsWith(@"{\pard", kept);
                Assert.Equal(kept.Count(c => c == '{'), kept.Count(c => c == '}'));
                Assert.Contains("nested13", viewer.Controls[0].Text);
            }
        }

        [Fact]
        public void FlushOnAnotherThreadDoesNotWaitForTheViewersThread()
        {
            using (var viewer = new CommunicationTraceViewer())
            {
                Listen();
                IntPtr handle = viewer.Handle;
                // Its timer stays still, so that a flush still waiting here cannot lock this thread.
                ((System.Windows.Forms.Timer)typeof(CommunicationTraceViewer).GetField("timer1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(viewer)).Enabled = false;
                viewer.Start();
                CommunicationTrace.FromLocal("[05]");
                // The viewer's thread is busy here, as it is when its timer waits for the trace lock.
                var flusher = new Thread(CommunicationTrace.Flush);
                flusher.Start();
                // Join(5000) records whether the flush returned while this thread was not pumping
                // messages. The second Join waits in any case, so the flushing thread has finished
                // before the viewer is stopped and disposed.
                bool returned = flusher.Join(5000);
                // DoEvents pumps this thread's messages so that the viewer takes in what the flush
                // handed it; only then does its text show [05].
                Application.DoEvents();
                flusher.Join();
                viewer.Stop();
                Assert.True(returned);
                Assert.Contains("[05]", viewer.Controls[0].Text);
            }
        }

        /// <summary>
        /// The shape is sized to 100 by 60, the same as the bitmap. Its fill is expected to be red
        /// at the inside point and its outline blue at the border point.
        /// </summary>
        static void AssertPainted(Control shape, Point inside, Point border)
        {
            shape.Size = new Size(100, 60);
            using (var bitmap = new Bitmap(100, 60))
            {
                shape.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, 100, 60));
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(inside.X, inside.Y).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(border.X, border.Y).ToArgb());
            }
        }

        [Fact]
        public void ShapesPaintTheirFillInsideAndTheirOutlineAtTheBorder()
        {
            // Both border points lie on the middle row, y = 30, at the left edge, where an ellipse
            // also meets its bounds. With a pen two pixels wide, x = 1 still falls on the
            // ellipse's outline.
            AssertPainted(new Miretra.WinForms.Graphics.Rectangle { FillStyle = Miretra.WinForms.Graphics.Rectangle.FillStyles.Solid, FillColor = Color.Red, ForeColor = Color.Blue, ForegroundPenWidth = 2 },
                new Point(50, 30), new Point(0, 30));
            AssertPainted(new Ellipse { FillStyle = Ellipse.FillStyles.Solid, FillColor = Color.Red, ForeColor = Color.Blue, ForegroundPenWidth = 2 },
                new Point(50, 30), new Point(1, 30));
        }
    }
}
