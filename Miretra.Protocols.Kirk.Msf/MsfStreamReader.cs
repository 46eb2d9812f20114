/*
 * Splits incoming characters into MSF messages. Text after each newline is collected, and each
 * time a ':' or '$' is added, the text so far is reported through DataReceived and offered to
 * TryParseMessage.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace Miretra.Protocols.Kirk.Msf
{
    public class MsfStreamReader : BinaryReader, IMsfStreamReader
    {
        #region Read Message Members
        private readonly char startOfMessage = '\n';
        private readonly char triggerForLogin = ':';
        private readonly char triggerForMessage = '$';
        private readonly string userRequested = "user:";
        private readonly string passwordRequested = "password:";
        #endregion Read Message

        public MsfStreamReader(Stream stream, System.Text.Encoding encoding) : base(stream, encoding)
        {
        }

        public IMsfMessage ReadMessage()
        {
            StringBuilder buffer = null;
            char charRead;
            while (true)
            {
                // ReadChar throws EndOfStreamException at the end of the stream, which is this
                // loop's only exit besides a parsed message.
                charRead = ReadChar();
                System.Diagnostics.Debug.Write(charRead);

                if (charRead == startOfMessage)
                {
                    // A newline always starts a fresh buffer and drops unfinished text; characters
                    // before the first newline are discarded.
                    buffer = new StringBuilder();
                }
                else if (buffer != null)
                {
                    buffer.Append(charRead);
                    if (charRead == triggerForLogin || charRead == triggerForMessage)
                    {
                        OnDataReceived(buffer.ToString());
                        IMsfMessage message;
                        // A failed parse keeps the buffer, so text holding a ':' simply continues
                        // until the next trigger character.
                        if (TryParseMessage(buffer, out message))
                        {
                            return message;
                        }
                    }
                }

            }
        }

        private bool TryParseMessage(StringBuilder buffer, out IMsfMessage message)
        {            
            // The buffer cannot be empty here because a trigger was just appended. "user:" gives
            // MsfLoginUserRequested, while "us:" matches neither prompt and falls through.
            if (buffer[0] == userRequested[0] || // 'u'
                buffer[0] == passwordRequested[0])  // 'p'
            {
                string s = buffer.ToString();
                if (s.StartsWith(userRequested))
                {
                    message = new MsfLoginUserRequested();
                    return true;
                }
                else if (s.StartsWith(passwordRequested))
                {
                    message = new MsfLoginPasswordRequested();
                    return true;
                }
            }
            if (buffer[0] == triggerForMessage) // $
            {
                message = new MsfLoginOk();
                return true;
            }
            else if (buffer.Length > 0 &&
                buffer[buffer.Length - 1] == triggerForMessage) // $
            {
                // "<a/>$" is parsed as "<a/>"; text beginning with "bbbb" becomes MsfUnknown
                // without XML parsing.
                string s = buffer.ToString().Substring(0, buffer.Length - 1);

                if (s.StartsWith("bbbb"))
                {
                    message = new MsfUnknown();
                    return true;
                }
                else
                {
                    // The first piece that parses as XML wins, and otherwise the result is
                    // MsfUnknown, so a '$'-terminated buffer always yields a message.
                    string[] strings = s.Split('\x0010');

                    foreach (string x in strings)
                    {

                        if (Msf.TryParseXml(x, out message))
                            return true;
                    }

                    message = new MsfUnknown();
                    return true;
                }
            }
            else
            {
                message = null;
                return false;
            }
        }

        protected void OnDataReceived(string data)
        {
            if (DataReceived != null)
            {
                DataReceived(this, new RawDataEventArgs(data, true));
            }
        }

        public event EventHandler<RawDataEventArgs> DataReceived;
    }
}
