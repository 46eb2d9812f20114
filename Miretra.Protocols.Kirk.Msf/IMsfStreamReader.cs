/*
 * Produces one MSF message for each ReadMessage call it receives.
 */
namespace Miretra.Protocols.Kirk.Msf
{
    using System.Net.Sockets;

    public interface IMsfStreamReader
    {
        IMsfMessage ReadMessage();
    }
}
