/*
 * Sends and receives messages over one TCP connection to the host and port taken from a Uri.
 * Connect must be called before Send or Receive, and Disconnect closes the socket.
 */
using System;
using System.Net.Sockets;

namespace Miretra.SosAccess
{
    public class SosTcpClient
    {
        Uri server;
        TcpClient clientSocket;

        public SosTcpClient(Uri server)
        {
            this.server = server;
            this.clientSocket = new TcpClient();
        }

        public void Connect()
        {
            this.clientSocket.Connect(server.Host, server.Port);
        }

        public void Disconnect()
        {
            this.clientSocket.Close();
        }

        public void Send(SosAccessMessage message)
        {
            System.IO.Stream stream = this.clientSocket.GetStream();
            message.WriteTo(stream);
            stream.Flush();
        }

        /// <summary>
        /// Blocks until the stream yields a complete root element or ends.
        /// </summary>
        public SosAccessMessage Receive()
        {
            System.IO.Stream stream = this.clientSocket.GetStream();
            SosAccessMessage message = new SosAccessMessage(stream);
            return message;
        }
    }
}
