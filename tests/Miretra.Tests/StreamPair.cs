/*
 * Connects a TcpClient to a TcpListener on a loopback port so a test can use Near as the device
 * side and read or answer on Far. The listener stops once its single connection is accepted. Read
 * and ReadUntil block on Far for up to its 20-second read timeout.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Miretra.Tests
{
    /// <summary>Two connected loopback streams, standing in for the two ends of a serial line.</summary>
    sealed class StreamPair : IDisposable
    {
        public readonly NetworkStream Near;
        public readonly NetworkStream Far;

        public StreamPair()
        {
            // Port 0 lets the system choose a free port, which Connect then reads back from
            // LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var client = new TcpClient();
            client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            Near = client.GetStream();
            Far = listener.AcceptTcpClient().GetStream();
            listener.Stop();
            Far.ReadTimeout = 20000;
        }

        public byte[] Read(int count)
        {
            var data = new byte[count];
            // Read may return fewer bytes than asked for, so this loops until count bytes have
            // arrived; for count 5, reads of 3 and then 2 end after two calls.
            for (int read = 0; read < count; )
                read += Far.Read(data, read, count - read);
            return data;
        }

        /// <summary>Reads one frame that ends with the given byte.</summary>
        public byte[] ReadUntil(byte end)
        {
            var frame = new MemoryStream();
            int b;
            do
            {
                b = Far.ReadByte();
                // The byte is stored before the loop test, so the returned frame includes the end
                // byte.
                frame.WriteByte((byte)b);
            } while (b != end);
            return frame.ToArray();
        }

        public void Write(params byte[] data)
        {
            Far.Write(data, 0, data.Length);
        }

        public void Dispose()
        {
            Near.Close();
            Far.Close();
        }
    }
}
