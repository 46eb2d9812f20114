/*
 * Sub-event that renders itself as an XML element, like SubEventSetup does.
 */
namespace Miretra.Protocols.Kirk.Msf
{
    using System.Xml.Linq;

    public interface ISubEvent
    {
        XElement GetXElement();
    }
}
