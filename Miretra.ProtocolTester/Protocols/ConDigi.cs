/*
 * Sends a ConDigi alarm as a fixed 17-byte binary frame over the stream set through OutputStream;
 * Start and Stop do nothing and nothing is read back. SendAlarm maps the type to two ASCII digits,
 * fits the id into four characters, fills the frame with its checksum, writes it and traces the
 * bytes.
 */
using System.IO;
using System.IO.Ports;

using Miretra.Tools.CommunicationTraceViewer;

namespace Miretra.ProtocolTester.Protocols {
    [Protocol("ConDigi")]
    class ConDigi : IProtocol {
        Stream outputStream;

        public int DataBits { get { return 8; } }
        public int BaudRate { get { return 9600; } }
        public Parity Parity { get { return Parity.None; } }
        public StopBits StopBits { get { return StopBits.One; } }
        
        string ConvertType(string t) {
            string result = "00";

            switch (t) {
                case "EMERGENCY": result = "30"; break;
                case "PANIC": result = "19"; break;
                case "PRESENCE": result = "11"; break;
                case "PLANNED_PRESENCE": result = "11"; break;
                case "RESET": result = "40"; break;
                // Unknown types fall back to the EMERGENCY code "30", so the "00" start value is
                // never returned.
                default: result = "30"; break;
            }

            return result;
        }

        public Stream OutputStream { set { outputStream = value; } }

        public void Start() {
        }

        public void Stop() {
        }

        public void SendAlarm(string alarmId, string alarmType) {
            alarmType = ConvertType(alarmType);

            // Pads with leading zeros and keeps the first four characters: "7" becomes "0007",
            // while "12345" becomes "1234".
            alarmId = alarmId.PadLeft(4, '0').Substring(0, 4);

            byte[] alarmMessage = new byte[17];
            alarmMessage[0] = 0x02;
            alarmMessage[1] = 11; // Length of message.

            alarmMessage[2] = 0xFF;
            alarmMessage[3] = 0x43;
            alarmMessage[4] = (byte)alarmType[0];
            alarmMessage[5] = (byte)alarmType[1];
            alarmMessage[6] = (byte)alarmId[0];
            alarmMessage[7] = (byte)alarmId[1];
            alarmMessage[8] = (byte)alarmId[2];
            alarmMessage[9] = (byte)alarmId[3];
            alarmMessage[10] = 0x30;
            alarmMessage[11] = 0x33; // Not sure about these.

            alarmMessage[12] = 0x02;
            alarmMessage[13] = 0x00;
            alarmMessage[14] = 0x00;
            alarmMessage[15] = 0x00;
            alarmMessage[16] = 0x03;

            // Byte 15 is still zero here, so the sum covers bytes 1 to 14 and wraps modulo 256 in
            // the byte.
            for (int i = 1; i < 15; i++)
                alarmMessage[15] += alarmMessage[i];

            // Two's complement of the sum, so bytes 1 to 15 add up to zero modulo 256; a sum of
            // 0x05 gives 0xFB.
            alarmMessage[15] = (byte)(~alarmMessage[15] + 1);

            outputStream.Write(alarmMessage, 0, alarmMessage.Length);
            CommunicationTrace.FromLocal(alarmMessage);
        }
    }
}
