/*
 * Writes outgoing MSF text, ending each item with a carriage return and flushing at once. DataSent
 * reports the text with its terminator before the write, outside the lock.
 */
using System;
using System.Text;
using System.IO;

namespace Miretra.Protocols.Kirk.Msf
{
    public class MsfStreamWriter : BinaryWriter, IMsfStreamWriter
    {
        Encoding encoding;
        /// <summary>
        /// Login answers are written on the reading thread and messages on others, so each write
        /// holds this lock until it is flushed.
        /// </summary>
        readonly object writeLock = new object();
        
        public MsfStreamWriter(Stream output, Encoding encoding) : base(output, encoding)
        { 
            this.encoding = encoding;
        }

        public void WriteString(string s)
        {
            OnDataSent(s + "\r");
            lock (writeLock)
            {
                // Writing a char array rather than the string avoids BinaryWriter's length prefix,
                // so only the characters, encoded by the writer's encoding, reach the stream.
                Write(s.ToCharArray());
                Write('\r');
                Flush();
            }
        }

        public void WriteMessage(IMsfMessage message)
        {
            string data = message.ToString();
            OnDataSent(data + "\r");
            lock (writeLock)
            {
                // The message's ToString form is encoded with the stored encoding and written as
                // raw bytes.
                Write(encoding.GetBytes(data));
                Write('\r');
                Flush();
            }
        }

        protected void OnDataSent(string data)
        {
            if (DataSent != null)
            {
                DataSent(this, new RawDataEventArgs(data, false));
            }
        }

        public event EventHandler<RawDataEventArgs> DataSent;
    }
}
