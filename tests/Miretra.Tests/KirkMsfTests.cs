using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using KirkMsfServer;
using Miretra.KirkMsfTester;
using Miretra.Protocols.Kirk.Msf;
using Xunit;

namespace Miretra.Tests
{
    public class KirkMsfTests
    {
        /// <summary>
        /// Checks the condition every 50 ms and fails the test through Assert.True once 15 seconds
        /// have passed since the first check.
        /// </summary>
        static void WaitFor(Func<bool> condition)
        {
            DateTime deadline = DateTime.Now.AddSeconds(15);
            while (!condition())
            {
                Assert.True(DateTime.Now < deadline, "timed out");
                Thread.Sleep(50);
            }
        }

        static MsfServer StartServer(StringWriter output)
        {
            // Port 0 lets the system pick a free port, which the caller then reads from
            // server.Port. The writer is synchronized because the server's threads write to it
            // while the test reads it with ToString.
            var server = new MsfServer(0, "admin", "secret", TextWriter.Synchronized(output));
            server.Start();
            return server;
        }

        [Fact]
        public void BeerMenuIsWalkedByKeyPressesAndKeyZeroEndsTheCallClosed()
        {
            var output = new StringWriter();
            MsfServer server = StartServer(output);
            var handler = new MsfHandler("127.0.0.1", server.Port, "admin", "secret");
            var call = new BeerTextCall("1234");
            var disposed = new ManualResetEvent(false);
            call.Disposed += (s, e) => disposed.Set();
            handler.Start();
            handler.EnqueueTextCall(call);
            try
            {
                WaitFor(() => output.ToString().Contains("handset 1234 call 1 screen:"));
                server.Command("answer 1");
                WaitFor(() => call.IsConnected);
                // Each key 2 is expected to move the beer menu on one step, shown by the next row
                // the server prints, Irish first and then Kozlak.
                server.Command("key 1 2");
                WaitFor(() => output.ToString().Contains("| 1 = Irish"));
                server.Command("key 1 2");
                WaitFor(() => output.ToString().Contains("| 1 = Kozlak"));
                // Key 0 must end the call: the call is disposed and closed, and the server has
                // received a disc for call reference 1.
                server.Command("key 1 0");
                Assert.True(disposed.WaitOne(15000));
                Assert.True(call.IsClosed);
                Assert.Contains("<disc cr=\"1\"", output.ToString());
            }
            finally
            {
                handler.Stop();
                server.Stop();
            }
        }

        [Fact]
        public void TextCallReleasedByTheHandsetIsClosedAndTextMessagesArrive()
        {
            var output = new StringWriter();
            MsfServer server = StartServer(output);
            var handler = new MsfHandler("127.0.0.1", server.Port, "admin", "secret");
            handler.Encoding = CobsEncoding.GetEncoding("COBS1");
            TextMessageReceivedEventArgs message = null;
            handler.TextMessageReceived += (s, e) => message = e;
            var call = new SimpleTextCall("1234", "Fire in room 12");
            ReleaseReason? reason = null;
            bool closed = false;
            call.Released += (s, e) => reason = e.Reason;
            call.Closed += (s, e) => closed = true;
            handler.Start();
            handler.EnqueueTextCall(call);
            try
            {
                WaitFor(() => output.ToString().Contains("| Fire in room"));
                // The handset releases call 1 with reason 15. The release reason is read as hex,
                // as the hex test below checks, and is expected to come out as UserRejection.
                server.Command("release 1 15");
                WaitFor(() => closed);
                Assert.Equal(ReleaseReason.UserRejection, reason);
                Assert.Contains("<close cr=\"1\"", output.ToString());

                server.Command("sms 5678 Anna Coffee at ten?");
                WaitFor(() => message != null);
                Assert.Equal("5678", message.Source);
                Assert.Equal("Anna", message.SourceName);
                Assert.Equal("Coffee at ten?", message.Text);
                Assert.Equal("admin", message.Destination);
            }
            finally
            {
                handler.Stop();
                server.Stop();
            }
        }

        [Fact]
        public void StreamReaderFramesPromptsLoginAndMessages()
        {
            // The frames in order should give three login prompts, a message with id 7, two frames
            // that cannot be parsed and so are Unknown, and an empty msf. Text before the XML, as
            // abc and user is:x here, is expected not to stop the message being read. After the
            // last frame, the empty stream must throw EndOfStreamException.
            string input = "noise\nuser:\npassword:\n$\nabc\u0010<msf id=\"7\"/>$\nbbbb$\n<broken$\nuser is:x\u0010<msf/>$";
            var reader = new MsfStreamReader(new MemoryStream(Encoding.ASCII.GetBytes(input)), Encoding.ASCII);
            Assert.Equal(MsfMessageTypes.LoginUserRequested, reader.ReadMessage().Type);
            Assert.Equal(MsfMessageTypes.LoginPasswordRequested, reader.ReadMessage().Type);
            Assert.Equal(MsfMessageTypes.LoginOk, reader.ReadMessage().Type);
            IMsfMessage second = reader.ReadMessage();
            Assert.Equal("7", ((Msf)second).Id);
            Assert.Equal(MsfMessageTypes.Unknown, reader.ReadMessage().Type);
            Assert.Equal(MsfMessageTypes.Unknown, reader.ReadMessage().Type);
            // A ':' that is no login prompt does not end the frame.
            Assert.Equal("<msf />", reader.ReadMessage().ToString());
            Assert.Throws<EndOfStreamException>(() => reader.ReadMessage());
        }

        [Fact]
        public void SetupPutsTheLowFlagByteInS1AndTheRestInExt()
        {
            var setup = new SubEventSetup("1234", "Hi", SetupFlags.TextCall | SetupFlags.DisplayLeftArrow | SetupFlags.KeyNotification | SetupFlags.TurnOnLED,
                "99", AlertPattern.Alarm, AlertTone.KeyBeep, 0x1e, 0x3c).GetXElement();
            Assert.Equal("a0", (string)setup.Attribute("s1"));
            Assert.Equal("0240040d1e3c00", (string)setup.Attribute("ext"));
            // The display text is padded to one full row of 12 characters.
            Assert.Equal("Hi".PadRight(12), (string)setup.Attribute("dsp"));
        }

        [Fact]
        public void DisplayFormatterKeepsThreeRowsOfTwelve()
        {
            var formatter = new DefaultDisplayFormatter();
            // Each line becomes one row of 12 characters, so two lines give 24 characters, not
            // three full rows.
            Assert.Equal("Hi          Yo          ", formatter.FormatString("Hi\nYo"));
            // The first line is cut from 14 to 12 characters, and \r\n counts as one line break.
            // The fourth line, d, is dropped, because only three rows are kept.
            Assert.Equal("Thirteen cha" + "b".PadRight(12) + "c".PadRight(12), formatter.FormatString("Thirteen chars\r\nb\nc\nd"));
        }

        [Fact]
        public void CobsEncodingsAreFoundByNameInAnyCaseAndMapUnknownCharactersToQuestionMarks()
        {
            // Looking up a name in any letter case returns the same instance. A name with no COBS
            // encoding throws NotSupportedException.
            Assert.Same(CobsEncoding.GetEncoding("COBS2"), CobsEncoding.GetEncoding("cobs2"));
            Assert.Throws<NotSupportedException>(() => CobsEncoding.GetEncoding("COBS9"));
            CobsEncoding cobs = CobsEncoding.GetEncoding("COBS1");
            Assert.Equal("<msf op=\"poll\"/> Åäö", cobs.GetString(cobs.GetBytes("<msf op=\"poll\"/> Åäö")));
            // The euro sign is not in COBS1, so it is encoded as the byte for '?'.
            Assert.Equal(new[] { (byte)'a', (byte)'?' }, cobs.GetBytes("a\u20ac"));
        }

        [Theory]
        [InlineData("1a", ReleaseReason.ExternalHandoverNotSupported - 0x21 + 0x1a)]
        [InlineData("zz", ReleaseReason.UnknownReleaseReason)]
        [InlineData(null, ReleaseReason.UnknownReleaseReason)]
        public void ReleaseReasonIsReadAsHex(string reason, ReleaseReason expected)
        {
            string rel = reason == null ? "<rel cr=\"4\"/>" : "<rel cr=\"4\" reason=\"" + reason + "\"/>";
            // The stream holds one frame, a newline before the msf element and $ after it. Started
            // on it, the channel raises CallReleased with cr 4.
            var stream = new MemoryStream(Encoding.ASCII.GetBytes("\n<msf>" + rel + "</msf>$"));
            var channel = new MsfChannelHandler(stream, "u", "p", Encoding.ASCII);
            var released = new ManualResetEvent(false);
            CallSetupEventArgs args = null;
            channel.CallReleased += (s, e) => { args = e; released.Set(); };
            channel.Start();
            Assert.True(released.WaitOne(5000));
            Assert.Equal("4", args.Cr);
            Assert.Equal(expected, args.Reason);
        }

        [Fact]
        public void RequestWithNoReplyGetsNullNotTheLastMessageRead()
        {
            using (var line = new StreamPair())
            {
                var channel = new MsfChannelHandler(line.Near, "u", "p", Encoding.ASCII);
                var session = new ManualResetEvent(false);
                channel.SessionCreated += (s, e) => session.Set();
                channel.Start();
                try
                {
                    // The only message on the line is the session reply with id 7.
                    line.Write(Encoding.ASCII.GetBytes("\n<msf id=\"7\"/>$"));
                    Assert.True(session.WaitOne(5000));
                    Thread.Sleep(200);
                    // Nothing answers the poll, so WriteMessage must give null instead of
                    // returning the session message read earlier.
                    Assert.Null(channel.WriteMessage(new Msf(Msf.Poll, "7")));
                }
                finally
                {
                    channel.Stop();
                }
            }
        }

        [Fact]
        public void EverySubscriberOfAnEventIsCalledAndTheConnectionStays()
        {
            using (var line = new StreamPair())
            {
                var channel = new MsfChannelHandler(line.Near, "u", "p", Encoding.ASCII);
                var first = new ManualResetEvent(false);
                var released = new ManualResetEvent(false);
                bool broken = false;
                // Two handlers are attached to CallReleased, and both must be called for a single
                // release.
                channel.CallReleased += (s, e) => first.Set();
                channel.CallReleased += (s, e) => released.Set();
                channel.ConnectionBroken += (s, e) => broken = true;
                channel.Start();
                try
                {
                    line.Write(Encoding.ASCII.GetBytes("\n<msf><rel cr=\"4\"/></msf>$"));
                    Assert.True(released.WaitOne(5000) && first.WaitOne(5000));
                    // For 200 ms after the release is handled, ConnectionBroken must not have been
                    // raised.
                    Thread.Sleep(200);
                    Assert.False(broken);
                }
                finally
                {
                    channel.Stop();
                }
            }
        }

        /// <summary>
        /// Records each message's text and answers every write, whatever was sent, with a reply
        /// holding a new call, cr 9.
        /// </summary>
        class RecordingChannel : IMsfChannelHandler
        {
            public readonly List<string> Sent = new List<string>();

            public IMsfMessage WriteMessage(IMsfMessage message)
            {
                Sent.Add(message.ToString());
                IMsfMessage reply;
                Msf.TryParseXml("<msf><new cr=\"9\"/></msf>", out reply);
                return reply;
            }
        }

        [Fact]
        public void BeerCallSendsTimeIsUpOnTheFirstExpiryAndDisconnectsOnTheSecond()
        {
            var channel = new RecordingChannel();
            var call = new BeerTextCall("1234");
            // Setup writes the first message, Sent[0], and takes cr 9 from the channel's reply.
            call.OnSetup(channel);
            call.OnConnected();

            // The first expiry returns true and sends exactly one more message, the one with Time
            // is up!.
            Assert.True(call.OnExpiring());
            Assert.Contains("Time is up!", channel.Sent[1]);
            Assert.Equal(2, channel.Sent.Count);

            // The second expiry sends a disc for cr 9, the reference the recording channel gave at
            // setup.
            Assert.True(call.OnExpiring());
            Assert.Contains("<disc cr=\"9\"", channel.Sent[2]);
        }
    }
}
