/*
 * Marks the server's password prompt; it carries only its type, which the channel handler answers
 * by writing the password.
 */
using System;

namespace Miretra.Protocols.Kirk.Msf
{
    public class MsfLoginPasswordRequested : IMsfMessage
    {
        public MsfLoginPasswordRequested() { }

        #region IMessage Members

        public MsfMessageTypes Type
        {
            get { return MsfMessageTypes.LoginPasswordRequested; }
        }

        #endregion
    }
}
