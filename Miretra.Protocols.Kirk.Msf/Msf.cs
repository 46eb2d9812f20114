/*
 * Wraps one "msf" XML element that is either built for sending or parsed from received text. The
 * constructors build outgoing messages from an "op" attribute taken from the operation constants,
 * an optional "id" and an optional child produced by an ISubEvent. ToString serializes the element
 * on one line. Incoming messages come from TryParseXml, and the properties read attributes and
 * children only when accessed, so nothing is checked until a property is read.
 */
using System;
using System.Xml.Linq;

namespace Miretra.Protocols.Kirk.Msf
{
    public class Msf : IMsfMessage
    {
        /// <summary>
        /// Operation names written into the op attribute; MsfHandler sends poll with the session
        /// id, init and listen after login, and end when a command channel is replaced.
        /// </summary>
        public static readonly string Poll = "poll";
        public static readonly string Send = "send";
        public static readonly string Init = "init";
        public static readonly string Listen = "listen";
        public static readonly string End = "end";

        private XElement xElement;

        public string Id
        {
            get
            {
                XAttribute attribute = this.xElement.Attribute("id");

                return attribute == null ? null : attribute.Value;
            }
        }

        public string Error
        {
            get
            {
                XAttribute attribute = this.xElement.Attribute("error");

                return attribute == null ? null : attribute.Value;
            }
        }

        /// <summary>
        /// Each sub-event getter wraps the first child with that name in a new object on every read
        /// and returns null when no such child exists.
        /// </summary>
        public SubEventSms Sms
        {
            get
            {
                XElement element = this.xElement.Element("sms");

                if (element != null)
                {
                    return new SubEventSms(element);
                }

                return null;
            }
        }

        public SubEventNew New
        {
            get
            {
                XElement element = this.xElement.Element("new");

                if (element != null)
                {
                    return new SubEventNew(element);
                }

                return null;
            }
        }

        public SubEventRel Rel
        {
            get
            {
                XElement element = this.xElement.Element("rel");

                if (element != null)
                {
                    return new SubEventRel(element);
                }

                return null;
            }
        }

        public SubEventConn Conn
        {
            get
            {
                XElement element = this.xElement.Element("conn");

                if (element != null)
                {
                    return new SubEventConn(element);
                }

                return null;
            }
        }

        public SubEventUserInfo UserInfo
        {
            get
            {
                XElement element = this.xElement.Element("user-info");

                if (element != null)
                {
                    return new SubEventUserInfo(element);
                }

                return null;
            }
        }


        
        public Msf(XElement xElement)
        {
            this.xElement = xElement;
        }

        /// <summary>
        /// Writes no op attribute; the element holds only the sub-event's element.
        /// </summary>
        public Msf(ISubEvent subEvent)
        {
            this.xElement = new XElement("msf", subEvent.GetXElement());
        }


        public Msf(string operation, ISubEvent subEvent)
        {
            this.xElement = new XElement("msf",
                                         new XAttribute("op", operation),
                                         subEvent.GetXElement());
        }

        public Msf(string operation)
        {
            this.xElement = new XElement("msf", new XAttribute("op", operation));
        }

        /// <summary>
        /// Used for poll messages carrying the session id; XAttribute rejects a null id with
        /// ArgumentNullException.
        /// </summary>
        public Msf(string operation, string id)
        {
            this.xElement = new XElement("msf", new XAttribute("op", operation), new XAttribute("id", id));
        }

        public MsfMessageTypes Type
        {
            get
            {
                return MsfMessageTypes.Msf;
            }
        }

        /// <summary>
        /// Returns false with msf set to null on any failure, including null or malformed text,
        /// because every exception is caught. The root element's name is not checked, so any
        /// well-formed XML yields a message.
        /// </summary>
        public static bool TryParseXml(
            string xml,
            out IMsfMessage msf)
        {
            try
            {
                XElement xElement = XElement.Parse(xml.Trim());

                msf = new Msf(xElement);

                return true;
            }
            catch (Exception)
            {
                msf = null;

                return false;
            }
        }

        public override string ToString()
        {
            // Example: new Msf(Msf.Poll, "42") gives <msf op="poll" id="42" />.
            return this.xElement.ToString(SaveOptions.DisableFormatting).Trim();
        }
    }
}
