/*
 * Appends one child element, named by the attribute, for a value: strings only when non-empty,
 * ISosAccessSerializable values always, as an element they fill through ToXml, and other non-null
 * values as their ToString text. Null adds nothing.
 */
using System.Xml;

namespace Miretra.SosAccess
{
  public static class SosAccessElementSerializer
  {
    public static void SerializeElement<T>(XmlElement parentElement, T value, SosAccessElementAttribute attribute)
    {
      if (value is string)
      {
        string stringValue = (string)(object)value;
        if (!string.IsNullOrEmpty(stringValue))
        {
          XmlHelper.AppendChild(parentElement, attribute.ElementName).InnerText = stringValue;
        }
      }
      else if (value is ISosAccessSerializable) // child is required in any way!
      {
        ISosAccessSerializable serializableValue = (ISosAccessSerializable)(object)value;

        XmlElement element = XmlHelper.AppendChild(parentElement, attribute.ElementName);
        serializableValue.ToXml(element);
      }
      else if (value != null)
      {
        XmlHelper.AppendChild(parentElement, attribute.ElementName).InnerText = value.ToString();
      }
    }
  }
}
