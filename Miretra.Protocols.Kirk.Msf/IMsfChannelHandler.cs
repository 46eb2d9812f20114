/*
 * Takes a message to write and returns a message as result.
 */
namespace Miretra.Protocols.Kirk.Msf
{
    public interface IMsfChannelHandler
    {
        IMsfMessage WriteMessage(IMsfMessage message);
    }
}
