/*
 * Wraps a release element and reads its call reference and reason attributes on each access,
 * returning null when an attribute is absent. The channel handler parses the reason as hex into a
 * ReleaseReason.
 */
using System;
using System.Xml.Linq;

namespace Miretra.Protocols.Kirk.Msf
{
    public class SubEventRel : ISubEvent
    {
        XElement xElement;

        public XElement GetXElement()
        {
            return xElement;
        }

 
        public string Cr
        {
            get
            {
                XAttribute attr = xElement.Attribute("cr");
                return attr != null ? attr.Value : null;
            }
        }

        public string Reason
        {
            get
            {
                XAttribute attr = xElement.Attribute("reason");
                return attr != null ? attr.Value : null;
            }
        }

        public SubEventRel(XElement xElement)
        {
            this.xElement = xElement;
        }
    }
}
