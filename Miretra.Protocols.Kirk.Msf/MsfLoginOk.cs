/*
 * Message with no content, recognized only by its LoginOk type.
 */
using System;

namespace Miretra.Protocols.Kirk.Msf
{
    public class MsfLoginOk : IMsfMessage
    {
        public MsfMessageTypes Type
        {
            get { return MsfMessageTypes.LoginOk; }
        }
    }
}
