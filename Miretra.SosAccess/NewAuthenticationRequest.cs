/*
 * Holds a request for new authentication, made of an optional reference and three mandatory
 * transmitter values, mapped to and from children of a "requestnewauthentication" element. The XML
 * constructor, ToXml and Validate look up each property's SosAccessElement attribute by name
 * through AttributeOf. The shared deserializer, serializer or validator then act on that property.
 * Properties and limits match PingRequest's; only the element name differs.
 */
using System.Xml;
using System.Collections.Generic;

namespace Miretra.SosAccess
{
  public class NewAuthenticationRequest : ISosAccessSerializable
  {
    static readonly string elementName = "requestnewauthentication";

    string reference;
    string authentication;
    string transmitterType;
    string transmitterCode;

    [SosAccessElement("reference", MaximumLength = 50)]
    public string Reference
    {
      set { reference = value; }
      get { return reference; }
    }

    /// <summary>
    /// Exactly 15 characters when present; absent or empty gives Missing, and e.g. 14 characters
    /// gives TooShort.
    /// </summary>
    [SosAccessElement("authentication", MaximumLength = 15, MinimumLength = 15, IsMandatory = true)]
    public string Authentication
    {
      set { authentication = value; }
      get { return authentication; }
    }

    /// <summary>
    /// Exactly five characters, and mandatory.
    /// </summary>
    [SosAccessElement("transmittertype", MaximumLength = 5, MinimumLength = 5, IsMandatory = true)]
    public string TransmitterType
    {
      set { transmitterType = value; }
      get { return transmitterType; }
    }

    [SosAccessElement("transmittercode", MaximumLength = 15, IsMandatory = true)]
    public string TransmitterCode
    {
      set { transmitterCode = value; }
      get { return transmitterCode; }
    }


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

    /// <summary>
    /// Checks TransmitterCode before TransmitterType, unlike ToXml, so report entries come in that
    /// order; every property is checked and the result is false if any failed.
    /// </summary>
    public bool Validate(List<ValidationReportItem> validationReport)
    {
      bool noerror = true;
      if (!SosAccessElementValidator.ValidateElement<string>(Reference, AttributeOf("Reference"), validationReport)) noerror = false;
      if (!SosAccessElementValidator.ValidateElement<string>(Authentication, AttributeOf("Authentication"), validationReport)) noerror = false;
      if (!SosAccessElementValidator.ValidateElement<string>(TransmitterCode, AttributeOf("TransmitterCode"), validationReport)) noerror = false;
      if (!SosAccessElementValidator.ValidateElement<string>(TransmitterType, AttributeOf("TransmitterType"), validationReport)) noerror = false;
      return noerror;
    }

    public NewAuthenticationRequest()
    {
    }

    public NewAuthenticationRequest(string reference, string authentication, string transmitterType, string transmitterCode)
    {
      this.reference = reference;
      this.authentication = authentication;
      this.transmitterType = transmitterType;
      this.transmitterCode = transmitterCode;
    }

    /// <summary>
    /// Missing children leave properties null, and Validate then reports the three mandatory ones
    /// as Missing.
    /// </summary>
    public NewAuthenticationRequest(XmlElement element)
    {
      Reference = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("Reference"));
      Authentication = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("Authentication"));
      TransmitterType = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("TransmitterType"));
      TransmitterCode = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("TransmitterCode"));
    }


    public string GetElementName()
    {
      return elementName;
    }

    /// <summary>
    /// Writes reference, authentication, transmittertype and transmittercode in that order,
    /// skipping null or empty values, so even an object that fails Validate serializes without
    /// error.
    /// </summary>
    public void ToXml(XmlElement element)
    {
      SosAccessElementSerializer.SerializeElement<string>(element, Reference, AttributeOf("Reference"));
      SosAccessElementSerializer.SerializeElement<string>(element, Authentication, AttributeOf("Authentication"));
      SosAccessElementSerializer.SerializeElement<string>(element, TransmitterType, AttributeOf("TransmitterType"));
      SosAccessElementSerializer.SerializeElement<string>(element, TransmitterCode, AttributeOf("TransmitterCode"));
    }
  }
}
