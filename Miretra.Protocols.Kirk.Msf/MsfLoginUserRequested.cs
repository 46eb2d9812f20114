/*
 * Message with no content, recognized only by its LoginUserRequested type.
 */
using System;

namespace Miretra.Protocols.Kirk.Msf
{
    public class MsfLoginUserRequested : IMsfMessage
    {
        public MsfMessageTypes Type
        {
            get { return MsfMessageTypes.LoginUserRequested; }
        }
    }
}
