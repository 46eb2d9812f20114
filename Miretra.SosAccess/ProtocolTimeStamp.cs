/*
 * Wraps a DateTime and formats or parses it as year-month-day, a space, then hours:minutes:seconds
 * with milliseconds, using the invariant culture so the text is the same on every machine; Parse
 * throws on text in any other format.
 */
using System;
using System.Globalization;

namespace Miretra.SosAccess
{
  public class ProtocolTimeStamp
  {
    private const string timeFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss'.'fff";

    DateTime timeStamp;

    public DateTime AsDateTime()
    {
      return timeStamp;
    }

    public ProtocolTimeStamp()
    {
      timeStamp = DateTime.Now;
    }

    public override string ToString()
    {
      return timeStamp.ToString(timeFormat, CultureInfo.InvariantCulture);
    }

    public static ProtocolTimeStamp Parse(string s)
    {
      ProtocolTimeStamp timeStamp = new ProtocolTimeStamp();
      timeStamp.timeStamp = DateTime.ParseExact(s, timeFormat, CultureInfo.InvariantCulture);
      return timeStamp;
    }
  }
}
