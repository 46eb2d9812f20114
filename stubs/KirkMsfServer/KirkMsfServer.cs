// Stand-in for the KIRK messaging server (MSF), a device that cannot be had here. It listens on
// 127.0.0.1, logs clients in, answers init, listen, poll, send and end as MsfHandler expects, and
// plays the handset side from commands typed on its standard input:
//   answer CR | key CR K | sms FROM NAME TEXT | release CR [REASON] | drop
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace KirkMsfServer
{
    public class MsfServer
    {
        private readonly string user;
        private readonly string password;
        private readonly TcpListener listener;
        private readonly TextWriter output;
        private readonly object sync = new object();
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private readonly Dictionary<string, Queue<string>> sessions = new Dictionary<string, Queue<string>>();
        private string lastSession;
        private int nextSession = 1;
        private int nextCallReference = 1;

        public MsfServer(int port, string user, string password, TextWriter output)
        {
            this.user = user;
            this.password = password;
            this.output = output;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            Drop();
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (sync)
                        clients.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Print(string line)
        {
            lock (output)
                output.WriteLine(line);
        }

        /// <summary>Closes every connection, so that the clients reconnect.</summary>
        public void Drop()
        {
            lock (sync)
            {
                foreach (TcpClient client in clients)
                    client.Close();
                clients.Clear();
                Monitor.PulseAll(sync);
            }
        }

        /// <summary>Queues an event for the newest session, for the poll that waits on it.</summary>
        public void Queue(XElement subEvent)
        {
            lock (sync)
            {
                if (lastSession == null)
                {
                    Print("no session yet");
                    return;
                }
                sessions[lastSession].Enqueue(new XElement("msf", subEvent).ToString(SaveOptions.DisableFormatting));
                Monitor.PulseAll(sync);
            }
        }

        /// <summary>Carries out one handset command typed on the console.</summary>
        public void Command(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0] : "";
            if (command == "answer" && words.Length == 2)
                Queue(new XElement("conn", new XAttribute("cr", words[1])));
            else if (command == "key" && words.Length == 3)
                Queue(new XElement("user-info", new XAttribute("cr", words[1]), new XAttribute("key", words[2])));
            else if (command == "sms" && words.Length == 4)
                Queue(new XElement("sms", new XAttribute("e164", words[1]), new XAttribute("dest", user),
                    new XAttribute("cn", words[2]), new XAttribute("dsp", words[3])));
            else if (command == "release" && (words.Length == 2 || words.Length == 3))
                Queue(new XElement("rel", new XAttribute("cr", words[1]), new XAttribute("reason", words.Length == 3 ? words[2] : "00")));
            else if (command == "drop")
                Drop();
            else if (command != "")
                Print("commands: answer CR | key CR K | sms FROM NAME TEXT | release CR [REASON] | drop");
        }

        private void Serve(TcpClient client)
        {
            Stream stream = client.GetStream();
            Encoding encoding = Encoding.GetEncoding("iso-8859-1");
            Action<string> send = text =>
            {
                byte[] bytes = encoding.GetBytes("\n" + text);
                stream.Write(bytes, 0, bytes.Length);
            };
            try
            {
                send("user:");
                string givenUser = ReadLine(stream);
                send("password:");
                string givenPassword = ReadLine(stream);
                if (givenUser != user || givenPassword != password)
                {
                    Print("login refused for " + givenUser);
                    return;
                }
                send("$");
                while (true)
                {
                    string message = ReadLine(stream);
                    if (message == null)
                        return;
                    Print("<- " + message);
                    string answer = Answer(message, client);
                    if (answer == null)
                        return;
                    send(answer + "$");
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            finally
            {
                client.Close();
                lock (sync)
                    clients.Remove(client);
            }
        }

        private static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != '\r')
            {
                if (b < 0)
                    return null;
                line.Append((char)b);
            }
            return line.ToString();
        }

        /// <summary>The reply to one client message, or null when the connection is gone.</summary>
        private string Answer(string message, TcpClient client)
        {
            XElement msf;
            try
            {
                msf = XElement.Parse(message);
            }
            catch (System.Xml.XmlException)
            {
                return "<msf error=\"syntax\"/>";
            }
            string op = (string)msf.Attribute("op");
            if (op == "init")
            {
                lock (sync)
                {
                    lastSession = (nextSession++).ToString();
                    sessions[lastSession] = new Queue<string>();
                    return new XElement("msf", new XAttribute("id", lastSession)).ToString(SaveOptions.DisableFormatting);
                }
            }
            if (op == "poll")
                return WaitForEvent((string)msf.Attribute("id"), client);
            if (op == "send")
            {
                XElement setup = msf.Element("setup");
                if (setup != null)
                {
                    string callReference;
                    lock (sync)
                        callReference = (nextCallReference++).ToString();
                    PrintScreen(callReference, (string)setup.Attribute("e164"), (string)setup.Attribute("dsp"));
                    return "<msf><new cr=\"" + callReference + "\"/></msf>";
                }
                XElement userInfo = msf.Element("user-info");
                if (userInfo != null)
                    PrintScreen((string)userInfo.Attribute("cr"), null, (string)userInfo.Attribute("dsp"));
                XElement disc = msf.Element("disc");
                if (disc != null)
                    Queue(new XElement("rel", new XAttribute("cr", (string)disc.Attribute("cr")), new XAttribute("reason", "00")));
            }
            return "<msf/>";
        }

        private string WaitForEvent(string session, TcpClient client)
        {
            lock (sync)
            {
                Queue<string> events;
                if (session == null || !sessions.TryGetValue(session, out events))
                    return "<msf error=\"session\"/>";
                while (events.Count == 0)
                {
                    if (!clients.Contains(client))
                        return null;
                    Monitor.Wait(sync);
                }
                return events.Dequeue();
            }
        }

        /// <summary>Shows a display text, three rows of twelve characters, as the handset's screen.</summary>
        private void PrintScreen(string callReference, string number, string display)
        {
            StringBuilder screen = new StringBuilder((number != null ? "handset " + number + " " : "") + "call " + callReference + " screen:");
            for (int row = 0; display != null && row < display.Length; row += 12)
                screen.Append(Environment.NewLine + "  | " + display.Substring(row, Math.Min(12, display.Length - row)));
            Print(screen.ToString());
        }

        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("usage: KirkMsfServer PORT USER PASSWORD");
                return 1;
            }
            MsfServer server = new MsfServer(int.Parse(args[0]), args[1], args[2], Console.Out);
            server.Start();
            Console.WriteLine("KIRK messaging server stand-in on 127.0.0.1:" + server.Port);
            string line;
            while ((line = Console.ReadLine()) != null)
                server.Command(line);
            server.Stop();
            return 0;
        }
    }
}
