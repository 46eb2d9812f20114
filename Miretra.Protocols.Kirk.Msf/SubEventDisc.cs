using System.Xml.Linq;

namespace Miretra.Protocols.Kirk.Msf
{
    /// <summary>
    /// Builds an outgoing "disc" element that carries the call reference and the reason.
    /// </summary>
    public class SubEventDisc : ISubEvent
    {
        private XElement xElement;

        public XElement GetXElement()
        {
            return xElement;
        }

        /// <summary>if client has received the message he replies with close</summary>
        public SubEventDisc(string cr, string reason)
        {
            xElement = new XElement("disc", new XAttribute("cr", cr), new XAttribute("reason", reason));
        }
    }
}
