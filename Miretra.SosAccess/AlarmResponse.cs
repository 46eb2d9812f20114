/*
 * Holds a response to an alarm, made of a reference, status and info text plus an arrival time
 * stamp, and maps it to and from children of an "alarmresponse" element. As in the other message
 * classes, AttributeOf fetches each property's SosAccessElement attribute, and the shared
 * serializer, deserializer and validator act on the property with it. ArrivalTime goes through
 * their ProtocolTimeStamp handling, and none of the four values is mandatory.
 */
using System.Xml;
using System.Collections.Generic;

namespace Miretra.SosAccess
{
  public class AlarmResponse : ISosAccessSerializable
  {
    static readonly string elementName = "alarmresponse";

    string reference;
    string status;
    string info;
    ProtocolTimeStamp arrivalTime;

    [SosAccessElement("reference", MaximumLength = 50)]
    public string Reference
    {
      set { reference = value; }
      get { return reference; }
    }

    /// <summary>
    /// Without MaximumLength the attribute keeps its int.MaxValue default, so any non-empty status
    /// passes validation.
    /// </summary>
    [SosAccessElement("status")]
    public string Status
    {
      set { status = value; }
      get { return status; }
    }

    [SosAccessElement("info", MaximumLength = 255)]
    public string Info
    {
      set { info = value; }
      get { return info; }
    }

    /// <summary>
    /// Written with ProtocolTimeStamp's ToString and read back with ProtocolTimeStamp.Parse.
    /// </summary>
    [SosAccessElement("arrivaltime")]
    public ProtocolTimeStamp ArrivalTime
    {
      set { arrivalTime = value; }
      get { return arrivalTime; }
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
    /// Each check adds its own report entry, so all four run even after a failure; e.g. a
    /// 256-character Info gives TooLong and a false result.
    /// </summary>
    public bool Validate(List<ValidationReportItem> validationReport)
    {
      bool noerror = true;
      if (!SosAccessElementValidator.ValidateElement<string>(Reference, AttributeOf("Reference"), validationReport)) noerror = false;
      if (!SosAccessElementValidator.ValidateElement<string>(Status, AttributeOf("Status"), validationReport)) noerror = false;
      if (!SosAccessElementValidator.ValidateElement<ProtocolTimeStamp>(ArrivalTime, AttributeOf("ArrivalTime"), validationReport)) noerror = false;
      if (!SosAccessElementValidator.ValidateElement<string>(Info, AttributeOf("Info"), validationReport)) noerror = false;
      return noerror;
    }

    public AlarmResponse()
    {
    }

    /// <summary>
    /// A missing arrivaltime child leaves ArrivalTime null, which ToXml then skips; text in another
    /// format makes ProtocolTimeStamp.Parse throw out of this constructor.
    /// </summary>
    public AlarmResponse(XmlElement element)
    {
      Reference = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("Reference"));
      Status = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("Status"));
      Info = SosAccessElementDeserializer.DeserializeElement<string>(element, AttributeOf("Info"));
      ArrivalTime = SosAccessElementDeserializer.DeserializeElement<ProtocolTimeStamp>(element, AttributeOf("ArrivalTime"));
    }

    /// <summary>
    /// The arrival time is the local clock at construction, since the ProtocolTimeStamp constructor
    /// takes DateTime.Now.
    /// </summary>
    public AlarmResponse(string reference, string status, string info)
    {
      this.reference = reference;
      this.status = status;
      this.info = info;
      arrivalTime = new ProtocolTimeStamp();
    }

    public string GetElementName()
    {
      return elementName;
    }

    public void ToXml(XmlElement element)
    {
      SosAccessElementSerializer.SerializeElement<string>(element, Reference, AttributeOf("Reference"));
      SosAccessElementSerializer.SerializeElement<string>(element, Status, AttributeOf("Status"));
      SosAccessElementSerializer.SerializeElement<string>(element, Info, AttributeOf("Info"));
      SosAccessElementSerializer.SerializeElement<ProtocolTimeStamp>(element, ArrivalTime, AttributeOf("ArrivalTime"));
    }
  }
}
