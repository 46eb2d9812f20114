/*
 * Event data holding one IMsfMessage, set in the constructor and read-only to handlers.
 */
using System;

namespace Miretra.Protocols.Kirk.Msf
{
    public class MsfMessageEventArgs : EventArgs
    {
        private IMsfMessage message;

        public MsfMessageEventArgs(IMsfMessage message)
        {
          this.Message = message;
        }

        public IMsfMessage Message { get => message; private set => message = value; }
    }
}
