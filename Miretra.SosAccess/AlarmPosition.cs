/*
 * Holds a position report and writes it as child elements of a "position" element. PositionString
 * is the only value with a SosAccessElement attribute, so it is the only one Validate checks. The
 * numeric and time values are parsed and formatted directly with the invariant culture. The XML
 * constructor reads back velocity, direction and pos, while ToXml also writes quality and time.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Miretra.SosAccess
{
  [TypeConverter(typeof(AlarmPositionAttributeConverter))]
  public class AlarmPosition : ISosAccessSerializable
  {
    const string elementName = "position";

    string positionString;
    DateTime timeStamp;
    PositionQualities quality;
    double direction;
    double velocity;

    /// <summary>
    /// Alternatives are N, 6 digits, E, 7 digits, optionally H with 3 digits, a dot and 1 digit; or
    /// x and y each with 7 digits, a dot and 3 digits, optionally h with 4.3 digits; having no
    /// anchors, they also match inside a longer string.
    /// </summary>
    [SosAccessElement("pos", Pattern = @"(N\d{6}E\d{7}H\d{3}\.\d)|(N\d{6}E\d{7})|(x\d{7}\.\d{3}y\d{7}\.\d{3}h\d{4}\.\d{3})|(x\d{7}\.\d{3}y\d{7}\.\d{3})")]
    public string PositionString
    {
      set { positionString = value; }
      get { return positionString; }
    }

    public DateTime TimeStamp
    {
      set { timeStamp = value; }
      get { return timeStamp; }
    }

    public PositionQualities Quality
    {
      set { quality = value; }
      get { return quality; }
    }
    
    public double Direction
    {
      set { direction = value; }
      get { return direction; }
    }

    public double Velocity
    {
      set { velocity = value; }
      get { return velocity; }
    }

    public AlarmPosition()
    {
    }

    /// <summary>
    /// An absent child leaves the field at 0, while text that is not a number sets it to NaN; e.g.
    /// &lt;velocity&gt;abc&lt;/velocity&gt; gives NaN but no velocity element gives 0.
    /// </summary>
    public AlarmPosition(XmlElement element)
    {
      if (element["velocity"] != null)
        if (!double.TryParse(element["velocity"].InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out velocity))
          velocity = double.NaN;

      if (element["direction"] != null)
        if (!double.TryParse(element["direction"].InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out direction))
          direction = double.NaN;

      if (element["pos"] != null)
      {
        positionString = element["pos"].InnerText;
      }
    }

    public string GetElementName()
    {
      return elementName;
    }

    /// <summary>
    /// Always writes velocity, direction, quality and time, and pos only when PositionString is
    /// non-empty; time is written as a two-digit year, month and day, one space, then
    /// hours:minutes:seconds.
    /// </summary>
    public void ToXml(XmlElement element)
    {
      XmlHelper.AppendChild(element, "velocity").InnerText = Velocity.ToString(CultureInfo.InvariantCulture);
      XmlHelper.AppendChild(element, "direction").InnerText = Direction.ToString(CultureInfo.InvariantCulture);
      XmlHelper.AppendChild(element, "quality").InnerText = Quality.ToString();
      XmlHelper.AppendChild(element, "time").InnerText = TimeStamp.ToString("yyMMdd' 'HH':'mm':'ss", CultureInfo.InvariantCulture);
      if (!string.IsNullOrEmpty(PositionString))
        XmlHelper.AppendChild(element, "pos").InnerText = PositionString;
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
    /// The position string is optional, so null or empty passes; any other value must match the
    /// pattern.
    /// </summary>
    public bool Validate(List<ValidationReportItem> validationReport)
    {
      bool noerror = true;
      if (!SosAccessElementValidator.ValidateElement<string>(PositionString, AttributeOf("PositionString"), validationReport)) noerror = false;
      return noerror;
    }
  }

  /// <summary>
  /// ToXml writes the name, not the number, e.g. a quality of 2 appears as DGps.
  /// </summary>
  public enum PositionQualities
  {
    NotUpdated = 0,
    Updated = 1,
    DGps = 2
  }

  public class AlarmPositionAttributeConverter : System.ComponentModel.ExpandableObjectConverter
  {
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      if (destinationType == typeof(AlarmPosition))
        return true;

      return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string) && value is AlarmPosition)
      {
        return value.ToString();
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }
  }
}
