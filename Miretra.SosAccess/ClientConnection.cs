/*
 * Reads XML messages from one TCP client on its own thread and raises RequestReceived for each,
 * passing the socket stream so a handler can write its reply. The constructor wraps the stream in
 * a reader decoding ISO-8859-1, and Start begins the loop. The loop ends at the first exception,
 * for example from a closed socket or a parse error, after which the reader is closed.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Text;

namespace Miretra.SosAccess
{
  internal class ClientConnection
  {
    DateTime connectionTime;

    private static readonly TimeSpan requestTimeOut = new TimeSpan(0, 10, 0);

    private Thread clientThread;
    private volatile bool terminated = false;

    private Stream socketStream;
    private XmlStreamReader streamReader;

    public event EventHandler<RequestReceivedEventArgs> RequestReceived;

    /// <summary>
    /// The read thread is created here but runs only after Start, so that a handler attached before
    /// gets the first request too.
    /// </summary>
    public ClientConnection(TcpClient clientSocket)
    {
      connectionTime = DateTime.Now;

      socketStream = clientSocket.GetStream();
      streamReader = new XmlStreamReader(socketStream, Encoding.GetEncoding("iso-8859-1"));
      clientThread = new Thread(new ThreadStart(ClientThread));
    }

    public void Start()
    {
      clientThread.Start();
    }

    private void ClientThread()
    {
      try
      {
        do
        {
          streamReader.Reset();

          SosAccessMessage request = new SosAccessMessage(streamReader);
          // Handlers run on this read thread, so the next message is not read until every handler
          // returns; the sender end point is passed as null.
          OnRequestReceived(new RequestReceivedEventArgs(request, null, socketStream));
        }
        while (!terminated);
      }
      catch (Exception)  // duty to catch exceptions inside a new thread
      {
      }
      finally
      {
        // Set in finally so the flag is true whatever ended the loop; closing errors are swallowed
        // so they cannot escape the thread.
        terminated = true;
        try
        {
          streamReader.Close();
        }
        catch (Exception)
        {
        }
      }
    }

    public void Terminate()
    {
      clientThread.Abort();
    }

    protected void OnRequestReceived(RequestReceivedEventArgs e)
    {
      if (RequestReceived != null)
      {
        RequestReceived(this, e);
      }
    }
  }
}
