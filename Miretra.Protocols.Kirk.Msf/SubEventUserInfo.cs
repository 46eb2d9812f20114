/*
 * Represents a user-info element in both directions. Parsed elements expose the cr and key
 * attributes, while the two building constructors write cr, dsp, u1 and cb in that order. The dsp
 * text always passes through a display formatter first.
 */
using System;
using System.Xml.Linq;

namespace Miretra.Protocols.Kirk.Msf
{
    public class SubEventUserInfo : ISubEvent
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

        public string Key
        {
            get
            {
                XAttribute attribute = this.xElement.Attribute("key");

                return attribute == null ? null : attribute.Value;
            }
        }

        public SubEventUserInfo(XElement xElement)
        {
            this.xElement = xElement;
        }

        /// <summary>
        /// Uses DefaultDisplayFormatter, so a three-line text becomes 36 characters, with each line
        /// cut or padded to 12. A null cr, callback or u1 makes XAttribute throw
        /// ArgumentNullException.
        /// </summary>
        public SubEventUserInfo(string cr, string displayMessage, string callback, string u1)
        {
            this.xElement = new XElement("user-info",
                                         new XAttribute("cr", cr),
                                         new XAttribute("dsp", new DefaultDisplayFormatter().FormatString(displayMessage)),
                                         new XAttribute("u1", u1),
                                         new XAttribute("cb", callback));
        }

        /// <summary>
        /// Builds the same element with a caller-supplied formatter, whose output is written into
        /// dsp unchanged.
        /// </summary>
        public SubEventUserInfo(string cr, string displayMessage, string callback, string u1, IDisplayFormatter formatter)
        {
            this.xElement = new XElement("user-info",
                                         new XAttribute("cr", cr),
                                         new XAttribute("dsp", formatter.FormatString(displayMessage)),
                                         new XAttribute("u1", u1),
                                         new XAttribute("cb", callback));
        }
    }
}
