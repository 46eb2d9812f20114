/*
 * Event data for one received message: the parsed request, the sender's end point, and the client
 * stream a handler writes its reply to. ClientConnection passes null as the sender.
 */
using System;
using System.Net;

namespace Miretra.SosAccess
{
  public class RequestReceivedEventArgs : EventArgs
  {
    private SosAccessMessage request;
    private IPEndPoint sender;
    private System.IO.Stream clientStream;

    public SosAccessMessage Request
    {
      get { return request; }
    }
    public IPEndPoint Sender
    {
      get { return sender; }
    }
    public System.IO.Stream ClientStream
    {
      get { return clientStream; }
    }
    public RequestReceivedEventArgs(SosAccessMessage request, IPEndPoint sender, System.IO.Stream clientStream) 
      : base()
    {
      this.request = request;
      this.sender = sender;
      this.clientStream = clientStream;
    }
  }
}
