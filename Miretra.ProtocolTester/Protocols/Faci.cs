/*
 * Sends a FACI GIGA alarm as one ASCII line, id=code followed by a carriage return, over the
 * stream set through OutputStream; Start and Stop do nothing and nothing is read back.
 */
using System.IO;
using System.IO.Ports;
using System.Text;

using Miretra.Tools.CommunicationTraceViewer;

namespace Miretra.ProtocolTester.Protocols {
    [Protocol("FACI GIGA")]
    class Faci : IProtocol {
        Stream outputStream;

        public int DataBits { get { return 8; } }
        public int BaudRate { get { return 9600; } }
        public Parity Parity { get { return Parity.None; } }
        public StopBits StopBits { get { return StopBits.One; } }

        string ConvertType(string t) {
            string result = "00";

            switch (t) {
                case "EMERGENCY": result = "TK"; break;
                case "PANIC": result = "NK"; break;
                case "PRESENCE": result = "NV"; break;
                case "PLANNED_PRESENCE": result = "NV"; break;
                case "RESET": result = "SB"; break;
                // Unknown types get the EMERGENCY code "TK".
                default: result = "TK"; break;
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

            // The id goes in unchanged, so id "12" with PANIC gives "12=NK" and a carriage return.
            sb.Append(id);
            sb.Append("=");
            sb.Append(ConvertType(type));
            sb.Append("\r");

            // Encoding.ASCII replaces any character outside 0 to 127 with '?'.
            byte[] data = Encoding.ASCII.GetBytes(sb.ToString());

            outputStream.Write(data, 0, data.Length);
            CommunicationTrace.FromLocal(sb.ToString());
        }
    }
}
