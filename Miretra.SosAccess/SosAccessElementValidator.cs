/*
 * Checks one value against its SosAccessElement attribute, records the outcome in a report list,
 * and returns false on failure. A nested serializable value gets an Ok entry of its own whose
 * SubItems list receives its children's results. For other values the ToString text is checked in
 * a fixed order, first maximum length, then minimum length, then pattern, stopping at the first
 * failure.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Miretra.SosAccess
{
  public static class SosAccessElementValidator
  {
    public static bool ValidateElement<T>(T value, SosAccessElementAttribute attribute, List<ValidationReportItem> validationErrors)
    {
      if (value is ISosAccessSerializable)
      {
        ISosAccessSerializable serializableValue = (ISosAccessSerializable)(object)value;
        // The entry is added as Ok even when the nested validation fails; the failure shows only
        // in SubItems and in the return value.
        ValidationReportItem item = new ValidationReportItem(attribute.ElementName, ValidationStatus.Ok, "");
        validationErrors.Add(item);
        item.SubItems = new List<ValidationReportItem>();
        return serializableValue.Validate(item.SubItems);
      }
      else if (value != null)
      {
        Regex pattern = null;
        if (!string.IsNullOrEmpty(attribute.Pattern))
        {
          pattern = new Regex(attribute.Pattern);
        }

        string stringValue = value.ToString();
        // Empty text counts as absent: it passes with no report entry unless the element is
        // mandatory.
        if (!string.IsNullOrEmpty(stringValue))
        {
          if (stringValue.Length > attribute.MaximumLength)
          {
            validationErrors.Add(new ValidationReportItem(attribute.ElementName, ValidationStatus.TooLong, stringValue));
            return false;
          }
          if (stringValue.Length < attribute.MinimumLength)
          {
            validationErrors.Add(new ValidationReportItem(attribute.ElementName, ValidationStatus.TooShort, stringValue));
            return false;
          }
          if (pattern != null && !pattern.IsMatch(stringValue))
          {
            validationErrors.Add(new ValidationReportItem(attribute.ElementName, ValidationStatus.PatternMismatch, stringValue));
            return false;
          }
          validationErrors.Add(new ValidationReportItem(attribute.ElementName, ValidationStatus.Ok, stringValue));
        }
        else if (attribute.IsMandatory)
        {
          validationErrors.Add(new ValidationReportItem(attribute.ElementName, ValidationStatus.Missing, ""));
          return false;
        }
        return true;
      }
      else if (attribute.IsMandatory)
      {
        validationErrors.Add(new ValidationReportItem(attribute.ElementName, ValidationStatus.Missing, ""));
        return false;
      }
      // A null optional value passes and adds no report entry.
      return true;
    }
  }
}
