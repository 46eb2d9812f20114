/*
 * Wraps one protocol object as a message and moves it over a stream as a single ISO-8859-1 XML
 * document. Reading parses the document and asks RequestResponseFactory for the object that
 * matches its root element name. Writing creates a root element named by the object and lets the
 * object fill in its children.
 */
using System.Xml;
using System.IO;

namespace Miretra.SosAccess
{
    public class SosAccessMessage
    {
        
        /// <summary>
        /// Null when the factory does not know the received root name. WriteTo needs it to be
        /// non-null.
        /// </summary>
        private ISosAccessSerializable communicationItem = null;

        public ISosAccessSerializable CommunicationItem
        {
            get { return communicationItem; }
            set { communicationItem = value; }
        }

        public SosAccessMessage(ISosAccessSerializable communicationItem)
        {
            this.communicationItem = communicationItem;
        }

        /// <summary>
        /// XmlStreamReader stops yielding characters once the root element closes, so Load can
        /// finish without waiting for the stream to end.
        /// </summary>
        public SosAccessMessage(Stream stream)
        {
            // we want a stream with a xml message here.
            TextReader tr = new XmlStreamReader(stream, System.Text.Encoding.GetEncoding("iso-8859-1"));
            XmlDocument xmlDoc = new XmlDocument();
            // A null XmlResolver stops the document from fetching external resources such as DTDs.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(tr);
            communicationItem = RequestResponseFactory.Instance.BuildObject(xmlDoc.DocumentElement.Name, xmlDoc.DocumentElement);
        }

        /// <summary>
        /// Reset clears the parse state left by the previous message, so one reader can parse
        /// successive messages.
        /// </summary>
        public SosAccessMessage(XmlStreamReader reader)
        {
            // we want a stream with a xml message here.
            reader.Reset();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(reader);            
            communicationItem = RequestResponseFactory.Instance.BuildObject(xmlDoc.DocumentElement.Name, xmlDoc.DocumentElement);
        }

        public void WriteTo(Stream stream)
        {
            TextWriter tw = new StreamWriter(stream, System.Text.Encoding.GetEncoding("iso-8859-1"));
            XmlDocument xmlDoc = ToXml();
            xmlDoc.Save(tw);
        }

        private XmlDocument ToXml()
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement messageElement = xmlDoc.CreateElement(communicationItem.GetElementName());
            communicationItem.ToXml(messageElement);
            xmlDoc.AppendChild(messageElement);
            return xmlDoc;
        }
    }
}
