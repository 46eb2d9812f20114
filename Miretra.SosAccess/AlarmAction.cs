/*
 * Holds one alarm action as three strings and moves it between object and XML form. The XML
 * constructor, ToXml and Validate each fetch a property's SosAccessElement attribute by name
 * through AttributeOf. They then hand the value and that attribute to the shared deserializer,
 * serializer or validator, so child element names and limits live only on the properties. Values
 * are fixed at construction, because the properties have no setters.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace Miretra.SosAccess
{
  public class AlarmAction : IAlarmAction, ISosAccessSerializable
  {
    /// <summary>
    /// Type codes a caller can pass as the type argument; nothing here restricts Type to these
    /// three, only to at most 4 characters.
    /// </summary>
    public const string Sms = "SMS";
    public const string Telephone = "TEL";
    public const string EMail = "MAIL";

    /// <summary>
    /// Returned by GetElementName as the name of the containing element, while the property
    /// attributes name its children.
    /// </summary>
    private const string elementName = "action";

    string type;
    string text;
    string address;

    [SosAccessElement("text", IsMandatory = true, MaximumLength = 255)]
    public string Text
    {
      get { return text; }
    }

    [SosAccessElement("addr", MaximumLength = 40)]
    public string Address
    {
      get { return address; }
    }

    [SosAccessElement("type", MaximumLength = 4)]
    public string Type
    {
      get { return type; }
    }

    public AlarmAction(string type, string text, string address)
    {
      this.text = text;
      this.address = address;
      this.type = type;
    }
 
    /// <summary>
    /// Reads the type, text and addr children of the given element; a missing child leaves its
    /// field null.
    /// </summary>
    public AlarmAction(XmlElement actionElement)
    {
      type = SosAccessElementDeserializer.DeserializeElement<string>(actionElement, AttributeOf("Type"));
      text = SosAccessElementDeserializer.DeserializeElement<string>(actionElement, AttributeOf("Text"));
      address = SosAccessElementDeserializer.DeserializeElement<string>(actionElement, AttributeOf("Address"));
    }

    public AlarmAction()
    {
    }

    public void ToXml(XmlElement actionElement)
    {
      SosAccessElementSerializer.SerializeElement<string>(actionElement, Type, AttributeOf("Type"));
      SosAccessElementSerializer.SerializeElement<string>(actionElement, Text, AttributeOf("Text"));
      SosAccessElementSerializer.SerializeElement<string>(actionElement, Address, AttributeOf("Address"));
    }

    public string GetTypeId()
    {
      return type;
    }

    /// <summary>
    /// Checks all three properties even after one fails, so the report gets an entry for each; the
    /// result is true only if none failed, and Text is the only mandatory one.
    /// </summary>
    public bool Validate(List<ValidationReportItem> validationReport)
    {
      bool noerror = true;
      if (!SosAccessElementValidator.ValidateElement<string>(Type, AttributeOf("Type"), validationReport)) noerror = false;
      if (!SosAccessElementValidator.ValidateElement<string>(Text, AttributeOf("Text"), validationReport)) noerror = false;
      if (!SosAccessElementValidator.ValidateElement<string>(Address, AttributeOf("Address"), validationReport)) noerror = false;
      return noerror;
    }

    /// <summary>
    /// Finds the member with exactly this name by reflection and returns its SosAccessElement
    /// attribute, or null if there is no such member or it has none; renaming a property means
    /// renaming the string literals passed here too.
    /// </summary>
    private SosAccessElementAttribute AttributeOf(string name)
    {
      System.Reflection.MemberInfo[] members = GetType().GetMember(name);
      if (members.Length > 0)
      {
        SosAccessElementAttribute[] attributes = (SosAccessElementAttribute[])members[0].GetCustomAttributes(typeof(SosAccessElementAttribute), false);
        if (attributes.Length > 0)
        {
          return attributes[0];
        }
      }
      return null;
    }

    public string GetElementName()
    {
      return elementName;
    }
  }
}
