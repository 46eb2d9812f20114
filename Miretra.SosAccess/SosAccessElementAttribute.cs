/*
 * Marks a property with its child element name and the rules the validator applies to it: length
 * bounds, whether it is mandatory, and an optional regular expression. Only the element name is a
 * constructor argument; the other settings are given as named arguments.
 */
using System;

namespace Miretra.SosAccess
{
  public class SosAccessElementAttribute : Attribute
  {
    private int maximumLength;
    private int minimumLength;
    private string elementName;
    private bool isMandatory;

    private string pattern;

    public int MaximumLength
    {
      get { return maximumLength; }
      set { maximumLength = value; }
    }

    public int MinimumLength
    {
      get { return minimumLength; }
      set { minimumLength = value; }
    }
    public string ElementName
    {
      get { return elementName; }
    }
    public bool IsMandatory
    {
      get { return isMandatory; }
      set { isMandatory = value; }
    }
    public string Pattern
    {
      get { return pattern; }
      set { pattern = value; }
    }

    public SosAccessElementAttribute(string elementName)
    {
      // The defaults mean no limit: maximum int.MaxValue, minimum 0, not mandatory and no pattern.
      maximumLength = int.MaxValue;
      minimumLength = 0;
      this.elementName = elementName;
    }
  }
}
