/*
 * Small helpers for creating and reading child elements.
 */
using System;
using System.Xml;

namespace Miretra.SosAccess
{
    static class XmlHelper
    {

        public static XmlElement AppendChild(XmlElement parent, String name)
        {
            // The child is created by the parent's owner document, so the parent must belong to a
            // document. The child is appended after any existing children.
            XmlElement child = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(child);

            return child;
        }

        public static XmlElement GetChild(XmlElement parent, String childName)
        {
            // The indexer returns the first child element with this name. A missing child throws
            // ApplicationException instead of returning null.
            XmlElement child = parent[childName];
            if (child != null)
            {
                return child;
            }
            else
            {
                throw new ApplicationException(String.Format("XML element {0} must have child named: {1}.", parent.Name, childName));
            }
        }

        public static String GetChildText(XmlElement parent, String childName)
        {
            return GetChild(parent, childName).InnerText;
        }
    }
}
