/*
 * Base for MSF messages; callers tell kinds apart through Type.
 */
namespace Miretra.Protocols.Kirk.Msf
{
    using System;

    public interface IMsfMessage
    {
        MsfMessageTypes Type { get; }
    }
}
