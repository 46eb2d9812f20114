/*
 * Event data carrying one received response message, set at construction and read-only afterwards.
 */
using System;

namespace Miretra.SosAccess
{
  public class ResponseReceivedEventArgs : EventArgs
  {
    private SosAccessMessage response;

    public SosAccessMessage Response
    {
      get { return response; }
    }
    public ResponseReceivedEventArgs(SosAccessMessage response)
      : base()
    {
      this.response = response;
    }
  }
}
