/*
 * Builds a close element carrying a call reference, ready to embed in an outgoing msf message; a
 * null cr makes XAttribute throw ArgumentNullException.
 */
using System.Xml.Linq;

namespace Miretra.Protocols.Kirk.Msf
{
    public class SubEventClose : ISubEvent
    {
        private XElement xElement;

        public XElement GetXElement()
        {
            return xElement;
        }

        public SubEventClose(string cr)
        {
            xElement = new XElement("close", new XAttribute("cr", cr));
        }
    }
}
