/*
 * Contract for message parts: the name of their own element, writing their children into an
 * element, and validating into a report list.
 */
using System.Collections.Generic;
using System.Xml;

namespace Miretra.SosAccess
{
  public interface ISosAccessSerializable
  {
    string GetElementName();
    void ToXml(XmlElement element);
    bool Validate(List<ValidationReportItem> validationReport);
  }
}
