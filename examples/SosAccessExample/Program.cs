using System;
using System.Collections.Generic;
using Miretra.SosAccess;

namespace SosAccessExample
{
    /// <summary>
    /// An alarm receiving centre (SosTcpServer) and an alarm transmitter (SosTcpClient) on one
    /// loopback port: the client sends alarm, ping and new-authentication requests, the server
    /// answers each through the request's client stream, and the client prints the answers and the
    /// validation report of each request.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Every request carries this same fifteen-character authentication. The new-authentication
        /// answer hands back a different one, but it is only printed, never used.
        /// </summary>
        const string Authentication = "123456789012345";

        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: SosAccessExample PORT");
                return 1;
            }
            int port = int.Parse(args[0]);

            // RequestReceived is attached before Start, so the first request already finds a
            // handler.
            SosTcpServer server = new SosTcpServer(port);
            server.RequestReceived += Server_RequestReceived;
            server.Start();

            // The client's Uri is built from loopback and the same port, so it reaches the server
            // started just above.
            SosTcpClient client = new SosTcpClient(new Uri("tcp://127.0.0.1:" + port));
            client.Connect();

            AlarmRequest alarm = new AlarmRequest(Authentication, "ARC-1", "TT001", "100200", "FIRE");
            alarm.Reference = "alarm-1";
            alarm.TransmitterTime = new ProtocolTimeStamp();
            alarm.AlarmType = "AL";
            alarm.EventText = "Smoke detector, room 12";
            alarm.Address = new AlarmAddress { VisitingAddress = "Main Street 1", PostCode = "12345", CommunityName = "Springfield" };
            alarm.ActionPlan = new AlarmActionCollection { new AlarmAction(AlarmAction.Telephone, "Call the caretaker", "+4681234567") };
            alarm.Position = new AlarmPosition { PositionString = "N592000E0180300", TimeStamp = DateTime.Now, Velocity = 0, Direction = 90 };
            Exchange(client, alarm);

            // This alarm sets only its reference and an event text longer than the first alarm's.
            // It still goes through Exchange, which sends a request whatever Validate returns.
            AlarmRequest tooLong = new AlarmRequest(Authentication, "ARC-1", "TT001", "100200", "FIRE");
            tooLong.Reference = "alarm-2";
            tooLong.EventText = "A text that is far longer than the forty characters allowed";
            Exchange(client, tooLong);

            Exchange(client, new PingRequest("ping-1", Authentication, "TT001", "100200"));
            Exchange(client, new NewAuthenticationRequest("auth-1", Authentication, "TT001", "100200"));

            // The client disconnects before the server stops, so the connection is closed from its
            // own side first.
            client.Disconnect();
            server.Stop();
            return 0;
        }

        /// <summary>
        /// The handler maps each request type to its response type and reuses the request's
        /// Reference. A request of any other type leaves response null, and nothing is written
        /// back.
        /// </summary>
        static void Server_RequestReceived(object sender, RequestReceivedEventArgs e)
        {
            ISosAccessSerializable response = null;
            if (e.Request.CommunicationItem is AlarmRequest)
            {
                AlarmRequest alarm = (AlarmRequest)e.Request.CommunicationItem;
                response = new AlarmResponse(alarm.Reference, "OK", "Alarm " + alarm.EventCode + " received");
            }
            else if (e.Request.CommunicationItem is PingRequest)
                response = new PingResponse(((PingRequest)e.Request.CommunicationItem).Reference, "OK", "Alive");
            else if (e.Request.CommunicationItem is NewAuthenticationRequest)
                response = new NewAuthenticationResponse(((NewAuthenticationRequest)e.Request.CommunicationItem).Reference, "OK", "New authentication issued", "543210987654321");

            if (response != null)
            {
                // The answer goes to the stream of the client that sent the request. Flush pushes
                // the written bytes out now instead of leaving them buffered.
                new SosAccessMessage(response).WriteTo(e.ClientStream);
                e.ClientStream.Flush();
            }
        }

        /// <summary>
        /// Validation only fills and prints the report; the request is sent either way. Receive is
        /// called once per request, so each answer read belongs to the request just sent. An answer
        /// of a type not tested below is read but not printed.
        /// </summary>
        static void Exchange(SosTcpClient client, ISosAccessSerializable request)
        {
            List<ValidationReportItem> report = new List<ValidationReportItem>();
            bool valid = request.Validate(report);
            Console.WriteLine("{0} is {1}:", request.GetElementName(), valid ? "valid" : "NOT valid");
            PrintReport(report, "    ");

            client.Send(new SosAccessMessage(request));
            ISosAccessSerializable answer = client.Receive().CommunicationItem;
            if (answer is AlarmResponse)
            {
                AlarmResponse response = (AlarmResponse)answer;
                Console.WriteLine("  answer alarmresponse: reference {0}, status {1}, info {2}, arrival {3}", response.Reference, response.Status, response.Info, response.ArrivalTime);
            }
            else if (answer is PingResponse)
            {
                PingResponse response = (PingResponse)answer;
                Console.WriteLine("  answer pingresponse: reference {0}, status {1}, info {2}", response.Reference, response.Status, response.Info);
            }
            else if (answer is NewAuthenticationResponse)
            {
                NewAuthenticationResponse response = (NewAuthenticationResponse)answer;
                Console.WriteLine("  answer newauthenticationresponse: reference {0}, status {1}, info {2}, new authentication {3}", response.Reference, response.Status, response.Info, response.NewAuthentication);
            }
        }

        /// <summary>
        /// Prints the report tree depth first, each nesting level four spaces deeper. An item whose
        /// SubItems is null is treated as a leaf.
        /// </summary>
        static void PrintReport(List<ValidationReportItem> report, string indent)
        {
            foreach (ValidationReportItem item in report)
            {
                Console.WriteLine("{0}{1}: {2} {3}", indent, item.FieldName, item.Status, item.FieldValue);
                if (item.SubItems != null)
                    PrintReport(item.SubItems, indent + "    ");
            }
        }
    }
}
