/*
 * Holds an alarm address of five optional strings, with maximum lengths from 10 to 255 characters,
 * and turns it to and from child elements of an "address" element. Every read, write and check
 * goes property by property through AttributeOf. AttributeOf fetches the SosAccessElement
 * attribute carrying the child name and limits, and the value and attribute go to the shared
 * deserializer, serializer or validator. The type converter lets a property grid show the object
 * as expandable into its properties.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml;

namespace Miretra.SosAccess
{
  [TypeConverter(typeof(AlarmAddressAttributeConverter))]
  public class AlarmAddress : ISosAccessSerializable
  {
    /// <summary>
    /// Name of the containing element, returned by GetElementName.
    /// </summary>
    static readonly string elementName = "address";
    string visitingAddress;
    string addressNote;
    string postCode;
    string communityName;
    string routeDirections;

    [SosAccessElement("visitingaddress", MaximumLength = 50)]
    public string VisitingAddress
    {
      set { visitingAddress = value; }
      get { return visitingAddress; }
    }

    [SosAccessElement("addressnote", MaximumLength = 50)]
    public string AddressNote
    {
      set { addressNote = value; }
      get { return addressNote; }
    }

    [SosAccessElement("postcode", MaximumLength = 10)]
    public string PostCode
    {
      set { postCode = value; }
      get { return postCode; }
    }

    [SosAccessElement("communityname", MaximumLength = 50)]
    public string CommunityName
    {
      set { communityName = value; }
      get { return communityName; }
    }

    [SosAccessElement("routedirections", MaximumLength = 255)]
    public string RouteDirections
    {
      set { routeDirections = value; }
      get { return routeDirections; }
    }
    public AlarmAddress()
    {
    }

    /// <summary>
    /// Copies each named child's text into the matching property; an absent child leaves its
    /// property null, and children with other names are ignored.
    /// </summary>
    public AlarmAddress(XmlElement element)
    {
      VisitingAddress = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("VisitingAddress"));
      AddressNote = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("AddressNote"));
      PostCode = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("PostCode"));
      CommunityName = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("CommunityName"));
      RouteDirections = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("RouteDirections"));
    }
    public string GetElementName()
    {
      return elementName;
    }

    /// <summary>
    /// Appends children in a fixed order; a null or empty property writes no child at all, so after
    /// a round trip an empty string comes back as null.
    /// </summary>
    public void ToXml(XmlElement element)
    {
      SosAccessElementSerializer.SerializeElement<string>(element, VisitingAddress, AttributeOf("VisitingAddress"));
      SosAccessElementSerializer.SerializeElement<string>(element, AddressNote, AttributeOf("AddressNote"));
      SosAccessElementSerializer.SerializeElement<string>(element, PostCode, AttributeOf("PostCode"));
      SosAccessElementSerializer.SerializeElement<string>(element, CommunityName, AttributeOf("CommunityName"));
      SosAccessElementSerializer.SerializeElement<string>(element, RouteDirections, AttributeOf("RouteDirections"));
    }

    /// <summary>
    /// The string must match a property name exactly, otherwise null is returned and the helpers
    /// that read attribute.ElementName from it throw.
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

    /// <summary>
    /// No field is mandatory, so only an over-length value fails; e.g. an 11-character PostCode
    /// adds a TooLong entry and makes the result false, while the remaining fields are still
    /// checked.
    /// </summary>
    public bool Validate(List<ValidationReportItem> validationReport)
    {
      bool noerror = true;
      if (!SosAccessElementValidator.ValidateElement<string>(VisitingAddress, AttributeOf("VisitingAddress"), validationReport)) noerror = false;
      if (!SosAccessElementValidator.ValidateElement<string>(AddressNote, AttributeOf("AddressNote"), validationReport)) noerror = false;
      if (!SosAccessElementValidator.ValidateElement<string>(PostCode, AttributeOf("PostCode"), validationReport)) noerror = false;
      if (!SosAccessElementValidator.ValidateElement<string>(CommunityName, AttributeOf("CommunityName"), validationReport)) noerror = false;
      if (!SosAccessElementValidator.ValidateElement<string>(RouteDirections, AttributeOf("RouteDirections"), validationReport)) noerror = false;
      return noerror;
    }
  }

  /// <summary>
  /// Converting to string falls back to the address object's own ToString; every other conversion
  /// is left to ExpandableObjectConverter.
  /// </summary>
  public class AlarmAddressAttributeConverter : System.ComponentModel.ExpandableObjectConverter
  {
    /// <summary>
    /// Claims conversion to AlarmAddress itself and leaves other target types to the base
    /// converter.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType == typeof(AlarmAddress))
        return true;

      return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && value is AlarmAddress)
      {
        return value.ToString();
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
