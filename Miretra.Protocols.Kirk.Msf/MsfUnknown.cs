/*
 * Message with no content that reports only the Unknown message type.
 */
using System;

namespace Miretra.Protocols.Kirk.Msf
{
    public class MsfUnknown : IMsfMessage
    {
        public MsfMessageTypes Type
        {
            get { return MsfMessageTypes.Unknown; }
        }
    }
}
