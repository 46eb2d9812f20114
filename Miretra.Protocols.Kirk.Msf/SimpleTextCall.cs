/*
 * Starts a text call carrying one message to one destination, flagged as a text call, with a
 * two-minute deadline.
 */
using System;

namespace Miretra.Protocols.Kirk.Msf
{
    public class SimpleTextCall : TextCallBase
    {
        public SimpleTextCall(string destination, string message) :
            base(new SubEventSetup(destination, message, 
            SetupFlags.TextCall, String.Empty), new TimeSpan(0, 0, 2, 0))
        {
        }
    }
}
