/*
 * Reads one child, named by the attribute, from a parent element and converts its text by the
 * requested type. Strings are returned as is, uint? and ProtocolTimeStamp are parsed, and
 * ISosAccessSerializable types go through RequestResponseFactory. A missing child or any other
 * type gives default(T), for example null for string.
 */
using System.Xml;

namespace Miretra.SosAccess
{
  public static class SosAccessElementDeserializer
  {
    public static T DeserializeElement<T>(XmlElement parentElement, SosAccessElementAttribute attribute)
    {
      XmlElement childElement = parentElement[attribute.ElementName];
      if (childElement != null)
      {
        if (typeof(T) == typeof(string))
        {
          return (T)(object)childElement.InnerText;
        }
        if (typeof(T) == typeof(uint?))
        {
          // Throws on text that is not an unsigned integer rather than returning null.
          return (T)(object)uint.Parse(childElement.InnerText);
        }
        if (typeof(T) == typeof(ProtocolTimeStamp))
        {
          return (T)(object)ProtocolTimeStamp.Parse(childElement.InnerText);
        }
        if (typeof(T).GetInterface("ISosAccessSerializable") != null)
        {
          return (T)(object)RequestResponseFactory.Instance.BuildObject(attribute.ElementName, parentElement[attribute.ElementName]);
        }
      }
      return default(T);
    }
  }
}
