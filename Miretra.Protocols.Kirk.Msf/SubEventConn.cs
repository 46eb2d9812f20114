/*
 * Wraps a received conn element without copying or checking it; Cr reads the cr attribute on every
 * access and is null when the attribute is absent.
 */
using System;
using System.Xml.Linq;

namespace Miretra.Protocols.Kirk.Msf
{
    public class SubEventConn : ISubEvent
    {
        private XElement xElement;

        public XElement GetXElement()
        {
            return xElement;
        }

        public string Cr
        {
            get
            {
                XAttribute attribute = this.xElement.Attribute("cr");

                return attribute == null ? null : attribute.Value;
            }
        }

        public SubEventConn(XElement xElement)
        {
            this.xElement = xElement;
        }
    }
}
