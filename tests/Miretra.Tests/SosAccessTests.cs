/*
 * Tests the XML alarm message layer over TCP and in memory. SosAccessMessage wraps one
 * communication item: it can write the item to a stream, or read one root element from a stream or
 * an XmlStreamReader. In the reading case it exposes the item, or null when the root is unknown.
 * The network tests pair SosTcpServer, whose RequestReceived handler answers on the client's
 * stream, with SosTcpClient on a loopback port from FreePort, and shut both down in finally. Other
 * tests check validation reports, timestamp text, and that numbers and times are written and read
 * the same under any thread culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using Miretra.SosAccess;
using Xunit;

namespace Miretra.Tests
{
    public class SosAccessTests
    {
        /// <summary>
        /// Binds a listener to port 0 so the system picks a free loopback port, reads that port and
        /// then releases it for the test's own server.
        /// </summary>
        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void AlarmRequestReachesTheServerAndItsResponseComesBack()
        {
            int port = FreePort();
            var server = new SosTcpServer(port);
            AlarmRequest received = null;
            // The handler runs on the server side: it keeps the request, writes the response to
            // the same client's stream and flushes so the response goes out at once.
            server.RequestReceived += (s, e) =>
            {
                received = (AlarmRequest)e.Request.CommunicationItem;
                new SosAccessMessage(new AlarmResponse(received.Reference, "OK", "got it")).WriteTo(e.ClientStream);
                e.ClientStream.Flush();
            };
            server.Start();
            var client = new SosTcpClient(new Uri("tcp://127.0.0.1:" + port));
            try
            {
                client.Connect();
                var alarm = new AlarmRequest("123456789012345", "ARC-1", "TT001", "100200", "FIRE");
                alarm.Reference = "r-1";
                alarm.TransmitterTime = ProtocolTimeStamp.Parse("2024-05-06 07:08:09.010");
                alarm.Address = new AlarmAddress { VisitingAddress = "Main Street 1", PostCode = "12345" };
                alarm.ActionPlan = new AlarmActionCollection { new AlarmAction(AlarmAction.Sms, "Go", "0701234567") };
                alarm.Position = new AlarmPosition { PositionString = "N592000E0180300", Velocity = 1.5, Direction = 90 };
                client.Send(new SosAccessMessage(alarm));

                // Receive returns only after the handler has written its response, and the handler
                // sets received before writing, so received is filled by the time the asserts
                // below read it.
                var response = (AlarmResponse)client.Receive().CommunicationItem;
                Assert.Equal("r-1", response.Reference);
                Assert.Equal("OK", response.Status);
                Assert.Equal("got it", response.Info);

                Assert.Equal("123456789012345", received.Authentication);
                Assert.Equal("ARC-1", received.Receiver);
                Assert.Equal("FIRE", received.EventCode);
                // The timestamp arrives in the same text form it was parsed from.
                Assert.Equal("2024-05-06 07:08:09.010", received.TransmitterTime.ToString());
                Assert.Equal("Main Street 1", received.Address.VisitingAddress);
                Assert.Equal("12345", received.Address.PostCode);
                var action = (AlarmAction)received.ActionPlan.Single();
                Assert.Equal(new[] { "SMS", "Go", "0701234567" }, new[] { action.Type, action.Text, action.Address });
                Assert.Equal("N592000E0180300", received.Position.PositionString);
                Assert.Equal(1.5, received.Position.Velocity);
                Assert.Equal(90, received.Position.Direction);
            }
            finally
            {
                // Disconnect and Stop run in finally so the client and server are shut down even
                // when an assertion fails.
                client.Disconnect();
                server.Stop();
            }
        }

        /// <summary>
        /// Runs the validator on one value, asserts its return value, and returns the single report
        /// item, or null when none was added. SingleOrDefault throws if two items are added, so at
        /// most one item per value passes.
        /// </summary>
        static ValidationReportItem Validate(string value, SosAccessElementAttribute attribute, bool expected)
        {
            var report = new List<ValidationReportItem>();
            Assert.Equal(expected, SosAccessElementValidator.ValidateElement(value, attribute, report));
            return report.SingleOrDefault();
        }

        [Fact]
        public void ValidatorReportsTooLongThenTooShortThenPatternAndMissingOnlyWhenMandatory()
        {
            var rule = new SosAccessElementAttribute("x") { MaximumLength = 3, MinimumLength = 2, Pattern = "^[a-z]+$" };
            // "ABCD" is both too long and off-pattern yet reports TooLong, and "A" is too short
            // and off-pattern yet reports TooShort, so the length checks come before the pattern
            // check.
            Assert.Equal(ValidationStatus.TooLong, Validate("ABCD", rule, false).Status);
            Assert.Equal(ValidationStatus.TooShort, Validate("A", rule, false).Status);
            Assert.Equal(ValidationStatus.PatternMismatch, Validate("AB", rule, false).Status);
            // A passing value still adds an item, with status Ok.
            Assert.Equal(ValidationStatus.Ok, Validate("ab", rule, true).Status);

            // Null and empty are accepted with no item while the rule is optional, and both become
            // Missing once it is mandatory.
            Assert.Null(Validate(null, rule, true));
            Assert.Null(Validate("", rule, true));
            rule.IsMandatory = true;
            Assert.Equal(ValidationStatus.Missing, Validate(null, rule, false).Status);
            Assert.Equal(ValidationStatus.Missing, Validate("", rule, false).Status);
        }

        [Fact]
        public void NestedElementFailuresGoToSubItemsAndTheResult()
        {
            var alarm = new AlarmRequest("123456789012345", "ARC-1", "TT001", "100200", "FIRE");
            // An 11-character post code is too long.
            alarm.Address = new AlarmAddress { PostCode = "12345678901" };
            var report = new List<ValidationReportItem>();
            Assert.False(alarm.Validate(report));
            // The failure is reported among the address item's SubItems while the address item
            // itself stays Ok, yet Validate still returns false.
            ValidationReportItem address = report.Single(item => item.FieldName == "address");
            Assert.Equal(ValidationStatus.Ok, address.Status);
            Assert.Equal(ValidationStatus.TooLong, address.SubItems.Single(item => item.FieldName == "postcode").Status);
            Assert.All(report.Where(item => item != address), item => Assert.Equal(ValidationStatus.Ok, item.Status));

            alarm.Address = null;
            // A null address passes, and a 21-character receiver is reported TooLong at the top
            // level.
            alarm.Receiver = new string('r', 21);
            report.Clear();
            Assert.False(alarm.Validate(report));
            Assert.Equal(ValidationStatus.TooLong, report.Single(item => item.FieldName == "receiver").Status);
        }

        [Fact]
        public void RequestSentRightAfterConnectingReachesTheHandlerAttachedBeforeStart()
        {
            // A raw listener on port 0 yields a connected socket pair without any server class.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var client = new TcpClient();
            client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            TcpClient accepted = listener.AcceptTcpClient();
            // Stopping the listener leaves the already accepted connection open.
            listener.Stop();
            // The ping is written before any ClientConnection exists, so it waits in the socket.
            new SosAccessMessage(new PingRequest("p-1", "123456789012345", "TT001", "100200")).WriteTo(client.GetStream());
            client.GetStream().Flush();

            // The server attaches its handler a moment after it has made the connection.
            var connection = new ClientConnection(accepted);
            // The pause leaves the ping buffered before the handler is attached and Start is
            // called, and the event must still fire within five seconds.
            Thread.Sleep(300);
            var received = new ManualResetEvent(false);
            connection.RequestReceived += (s, e) => received.Set();
            connection.Start();
            try
            {
                Assert.True(received.WaitOne(5000));
            }
            finally
            {
                connection.Terminate();
                client.Close();
            }
        }

        [Fact]
        public void RejectedClientIsClosedAndRaisesNoRequest()
        {
            int port = FreePort();
            var server = new SosTcpServer(port);
            int requests = 0;
            // Every connecting client is rejected.
            server.ClientConnecting += (s, e) => e.Reject = true;
            server.RequestReceived += (s, e) => requests++;
            server.Start();
            var client = new SosTcpClient(new Uri("tcp://127.0.0.1:" + port));
            try
            {
                client.Connect();
                client.Send(new SosAccessMessage(new PingRequest("p-1", "123456789012345", "TT001", "100200")));
                // Receive fails once the server has closed the rejected connection.
                Assert.ThrowsAny<Exception>(() => client.Receive());
                // The pause gives a late RequestReceived time to be raised before the count is
                // checked.
                Thread.Sleep(200);
                Assert.Equal(0, requests);
            }
            finally
            {
                client.Disconnect();
                server.Stop();
            }
        }

        /// <summary>
        /// Writes each item as its own message, back to back, into one byte array.
        /// </summary>
        static byte[] Wire(params ISosAccessSerializable[] items)
        {
            var stream = new MemoryStream();
            foreach (ISosAccessSerializable item in items)
                new SosAccessMessage(item).WriteTo(stream);
            return stream.ToArray();
        }

        [Fact]
        public void StreamReaderStopsAfterTheRootSoMessagesAreReadOneAtATime()
        {
            // A '/' in a value or a text ends no element, and a self-closing root ends its message.
            byte[] wire = Encoding.ASCII.GetBytes("<hello a=\"x/y\"><a>1/2</a></hello><hello/>")
                .Concat(Wire(new PingRequest("p-1", "123456789012345", "TT001", "100200"), new PingRequest("p-2", "123456789012345", "TT001", "100200"))).ToArray();
            // Each SosAccessMessage built on the same reader takes one root element and leaves the
            // rest for the next. The two unknown roots give null items, and then the pings come
            // out in order.
            var reader = new XmlStreamReader(new MemoryStream(wire), Encoding.GetEncoding("iso-8859-1"));
            Assert.Null(new SosAccessMessage(reader).CommunicationItem);
            Assert.Null(new SosAccessMessage(reader).CommunicationItem);
            Assert.Equal("p-1", ((PingRequest)new SosAccessMessage(reader).CommunicationItem).Reference);
            Assert.Equal("p-2", ((PingRequest)new SosAccessMessage(reader).CommunicationItem).Reference);
        }

        [Fact]
        public void UnknownRootElementGivesNoCommunicationItem()
        {
            // An XML declaration before an unknown root still yields a message, whose item is
            // null.
            var message = new SosAccessMessage(new MemoryStream(Encoding.ASCII.GetBytes("<?xml version=\"1.0\"?><hello><a/></hello>")));
            Assert.Null(message.CommunicationItem);
        }

        [Fact]
        public void TimeStampHasOneTextFormAndRefusesAnother()
        {
            // Only the form with a space between date and time and milliseconds after a dot is
            // accepted, and the form with 'T' throws FormatException.
            Assert.Equal(new DateTime(2024, 5, 6, 17, 8, 9, 10), ProtocolTimeStamp.Parse("2024-05-06 17:08:09.010").AsDateTime());
            Assert.Equal("2024-05-06 17:08:09.010", ProtocolTimeStamp.Parse("2024-05-06 17:08:09.010").ToString());
            Assert.Throws<FormatException>(() => ProtocolTimeStamp.Parse("2024-05-06T17:08:09"));
        }

        static XmlElement PositionElement(AlarmPosition position)
        {
            // ToXml fills the element it is given, so a fresh element is made from a new document.
            XmlElement element = new XmlDocument().CreateElement("position");
            position.ToXml(element);
            return element;
        }

        [Fact]
        public void TimesAndNumbersAreWrittenAndReadTheSameInAnyCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // th-TH formats dates with the Thai Buddhist calendar by default, so any
                // culture-dependent formatting would change the year.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("th-TH");
                Assert.Equal("2024-05-06 17:08:09.010", ProtocolTimeStamp.Parse("2024-05-06 17:08:09.010").ToString());
                // The position's time is written as six date digits, a space and the time.
                Assert.Equal("240506 07:08:09", PositionElement(new AlarmPosition { TimeStamp = new DateTime(2024, 5, 6, 7, 8, 9) })["time"].InnerText);

                // de-DE uses a comma as its decimal separator, yet the velocity must be written
                // with a point and read back as 1.5.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                XmlElement element = PositionElement(new AlarmPosition { Velocity = 1.5 });
                Assert.Equal("1.5", element["velocity"].InnerText);
                Assert.Equal(1.5, new AlarmPosition(element).Velocity);
            }
            finally
            {
                // The thread's culture is restored so later tests on this thread keep their own.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void PositionReadsUnparsableNumbersAsNaN()
        {
            var document = new XmlDocument();
            // An unparsable velocity becomes NaN instead of throwing, and the other fields are
            // still read.
            document.LoadXml("<position><velocity>fast</velocity><direction>12.5</direction><pos>N592000E0180300</pos></position>");
            var position = new AlarmPosition(document.DocumentElement);
            Assert.True(double.IsNaN(position.Velocity));
            Assert.Equal(12.5, position.Direction);
            Assert.Equal("N592000E0180300", position.PositionString);
        }
    }
}
