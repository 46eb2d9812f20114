/*
 * Holds a ping request, an optional reference and three mandatory transmitter values, written as
 * children of a "pingrequest" element. The string name passed to AttributeOf selects which
 * property's SosAccessElement attribute is used. That attribute gives the child name and limits
 * that the shared deserializer, serializer and validator apply. NewAuthenticationRequest has the
 * same four properties and limits.
 */
using System.Xml;
using System.Collections.Generic;

namespace Miretra.SosAccess
{
  public class PingRequest : ISosAccessSerializable
  {
    static readonly string elementName = "pingrequest";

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
    /// MinimumLength equal to MaximumLength makes the length exact: 15 characters pass, 16 give
    /// TooLong and 14 give TooShort, with the maximum checked first.
    /// </summary>
    [SosAccessElement("authentication", MaximumLength = 15, MinimumLength=15, IsMandatory = true)]
    public string Authentication
    {
      set { authentication = value; }
      get { return authentication; }
    }

    /// <summary>
    /// Exactly five characters; IsMandatory turns null or empty into a Missing error.
    /// </summary>
    [SosAccessElement("transmittertype", MaximumLength = 5, MinimumLength=5, IsMandatory = true)]
    public string TransmitterType
    {
      set { transmitterType = value; }
      get { return transmitterType; }
    }

    /// <summary>
    /// Any length from 1 to 15; empty counts as missing.
    /// </summary>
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
    /// All four checks run even after a failure, with TransmitterCode checked before
    /// TransmitterType, and the result is false if any failed.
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

    /// <summary>
    /// Leaves the reference null, so ToXml writes no reference child and Validate accepts it as
    /// optional.
    /// </summary>
    public PingRequest(string authentication, string transmitterType, string transmitterCode)
    {
      this.authentication = authentication;
      this.transmitterType = transmitterType;
      this.transmitterCode = transmitterCode;
    }

    public PingRequest(string reference, string authentication, string transmitterType, string transmitterCode)
    {
      this.reference = reference;
      this.authentication = authentication;
      this.transmitterType = transmitterType;
      this.transmitterCode = transmitterCode;
    }

    public PingRequest()
    {
    }

    /// <summary>
    /// An absent child leaves its property null; no length or presence rule is applied until
    /// Validate is called.
    /// </summary>
    public PingRequest(XmlElement element)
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
    /// Null or empty values add no child, so the element holds only the values that were set.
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
