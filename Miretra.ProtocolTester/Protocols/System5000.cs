/*
 * Sends a CareTech System 5000 alarm as one ASCII line: "<", the local date as two-digit year,
 * month and day, the time with a dot before the seconds, the id and a three-digit type code, ended
 * by "\n\r". Start and Stop do nothing and nothing is read back.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Text;

using Miretra.Tools.CommunicationTraceViewer;

namespace Miretra.ProtocolTester.Protocols {
    [Protocol("CareTech System 5000")]
    class System5000 : IProtocol {
        Stream outputStream;

        public int DataBits { get { return 8; } }
        public int BaudRate { get { return 9600; } }
        public Parity Parity { get { return Parity.None; } }
        public StopBits StopBits { get { return StopBits.One; } }

        string ConvertType(string t) {
            string result = "000";

            switch (t) {
                case "EMERGENCY": result = "010"; break;
                case "PANIC": result = "013"; break;
                case "PRESENCE": result = "060"; break;
                case "PLANNED_PRESENCE": result = "062"; break;
                case "RESET": result = "012"; break;
                // Unknown types get "008".
                default: result = "008"; break;
            }

            return result;
        }

        public Stream OutputStream { set { outputStream = value; } }

        public void Start() {
        }

        public void Stop() {
        }

        public void SendAlarm(string id, string type) {
            StringBuilder sb = new StringBuilder();
            DateTime dt = DateTime.Now;

            sb.Append("<");
            // Keeps the characters at index 2 and 3 of the year, its last two digits for a
            // four-digit year.
            sb.Append(dt.Year.ToString().Substring(2, 2));
            sb.Append(dt.Month.ToString("00"));
            sb.Append(dt.Day.ToString("00"));
            sb.Append(" ");
            sb.Append(dt.Hour.ToString("00"));
            sb.Append(":");
            sb.Append(dt.Minute.ToString("00"));
            sb.Append(".");
            sb.Append(dt.Second.ToString("00"));
            sb.Append(" ");
            // The id is appended unchanged, so its width depends on the caller.
            sb.Append(id);
            sb.Append(" ");
            sb.Append(ConvertType(type));
            // Line feed comes before carriage return here.
            sb.Append("\n\r");

            // Encoding.ASCII replaces any character outside 0 to 127 with '?'.
            byte[] data = Encoding.ASCII.GetBytes(sb.ToString());

            outputStream.Write(data, 0, data.Length);
            CommunicationTrace.FromLocal(sb.ToString());
        }
    }
}
