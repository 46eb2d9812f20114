/*
 * Event data for an incoming client: its remote end point, and a Reject flag that starts false and
 * that a handler can set.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Miretra.SosAccess
{
  public class ClientConnectingEventArgs : EventArgs
  {
    private EndPoint remoteEndPoint;
    private bool reject;

    public ClientConnectingEventArgs(EndPoint remoteEndPoint)
    {
      this.remoteEndPoint = remoteEndPoint;
      reject = false;
    }

    public EndPoint RemoteEndPoint
    {
      get { return remoteEndPoint; }
    }

    public bool Reject
    {
      get { return reject; }
      set { reject = value; }
    }
  }
}
