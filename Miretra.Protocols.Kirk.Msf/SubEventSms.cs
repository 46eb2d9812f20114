/*
 * Wraps a received text-message element and reads its attributes on each access. Each property
 * returns null when its attribute is missing, and the channel handler passes all four properties
 * into TextMessageReceivedEventArgs.
 */
using System;
using System.Xml.Linq;

namespace Miretra.Protocols.Kirk.Msf
{
    public class SubEventSms : ISubEvent
    {
        XElement xElement;

        public XElement GetXElement()
        {
            return xElement;
        }

        public string Source
        {
            get
            {
                XAttribute attr = xElement.Attribute("e164");
                return attr != null ? attr.Value : null;
            }
        }

        public string Destination
        {
            get
            {
                XAttribute attr = xElement.Attribute("dest");
                return attr != null ? attr.Value : null;
            }
        }

        /// <summary>
        /// The channel handler passes this value on as the Text of TextMessageReceivedEventArgs.
        /// </summary>
        public string DisplayText
        {
            get
            {
                XAttribute attr = xElement.Attribute("dsp");
                return attr != null ? attr.Value : null;
            }
        }

        public string SourceName
        {
            get
            {
                XAttribute attr = xElement.Attribute("cn");
                return attr != null ? attr.Value : null;
            }
        }

        public SubEventSms(XElement xElement)
        {
            this.xElement = xElement;
        }
    }
}
