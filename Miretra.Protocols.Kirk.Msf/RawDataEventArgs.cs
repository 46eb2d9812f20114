/*
 * Event data holding a raw text string and a flag, true when it was received, both fixed at
 * construction.
 */
namespace Miretra.Protocols.Kirk.Msf
{
    using System;

    public class RawDataEventArgs : EventArgs
    {
        public string Data { get; private set; }
        public bool Received { get; private set; }

        public RawDataEventArgs(string data, bool received)
        {
            this.Data = data;
            this.Received = received;
        }
    }
}
