/*
 * Writes either a plain string or a whole MSF message.
 */
namespace Miretra.Protocols.Kirk.Msf
{
    using System;
    using System.Net.Sockets;

    public interface IMsfStreamWriter
    {
        void WriteString(String s);
        void WriteMessage(IMsfMessage message);
    }
}
