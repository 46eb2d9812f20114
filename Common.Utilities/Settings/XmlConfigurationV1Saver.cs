/*
 * Writes an IConfiguration as version 1 XML, the layout XmlConfigurationV1Loader reads back. The
 * SaveConfiguration overloads chain from file to document to element. The document overload
 * replaces the content with a Configuration element marked FormatVersion 1, and the element
 * overload adds RootSection and calls WriteSection. WriteSection recurses depth-first, writing a
 * Subsections list and then a Settings list for each section. Every value is stored as text plus a
 * Type attribute chosen from its runtime type.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Common.Utilities.Settings
{
  /// <summary>
  /// Provides methods to save <see cref="IConfiguration"/> as version 1 XML files.
  /// </summary>
  public static class XmlConfigurationV1Saver
  {
    private static void WriteSection( ISection section, XmlElement sectionElement )
    {
      // Both lists are written even when empty, because the loader throws if either is missing.
      XmlElement subsectionListElement = sectionElement.OwnerDocument.CreateElement( "Subsections" );

      foreach ( ISection subsection in section.Subsections )
      {
        // Elements come from the same OwnerDocument, since AppendChild rejects nodes created by
        // another document.
        XmlElement subsectionElement = subsectionListElement.OwnerDocument.CreateElement( "Section" );
        subsectionElement.SetAttribute( "SectionName", subsection.Name );
        WriteSection( subsection, subsectionElement );
        subsectionListElement.AppendChild( subsectionElement );
      }

      sectionElement.AppendChild( subsectionListElement );

      XmlElement settingListElement = sectionElement.OwnerDocument.CreateElement( "Settings" );

      foreach ( string settingName in section.GetSettingNames() )
      {
        XmlElement settingElement = settingListElement.OwnerDocument.CreateElement( "Setting" );
        settingElement.SetAttribute( "SettingName", settingName );

        XmlElement settingValueElement = settingElement.OwnerDocument.CreateElement( "Value" );

        object settingValue = section.GetSettingValue( settingName, null );

        string settingValueTypeName;

        // Null is tested first because every is check below fails on null. It is written as type
        // Null with empty text.
        if ( settingValue == null )
        {
          settingValueTypeName = "Null";
          settingValueElement.InnerText = "";
        }
        else if ( settingValue is bool )
        {
          settingValueTypeName = "Bool";
          // A bool is written as True or False, which bool.Parse reads back.
          settingValueElement.InnerText = ( (bool) settingValue ).ToString( CultureInfo.InvariantCulture );
        }
        else if ( settingValue is byte )
        {
          settingValueTypeName = "Byte";
          settingValueElement.InnerText = ( (byte) settingValue ).ToString( CultureInfo.InvariantCulture );
        }
        else if ( settingValue is DateTime )
        {
          settingValueTypeName = "DateTime";
          // The round-trip form keeps fractions of a second and the Kind; the loader reads it,
          // and the older invariant form, back.
          settingValueElement.InnerText = ( (DateTime) settingValue ).ToString( "o", CultureInfo.InvariantCulture );
        }
        else if ( settingValue is Guid )
        {
          settingValueTypeName = "Guid";
          // The default Guid format, 32 hex digits with hyphens, is what new Guid(string) parses.
          settingValueElement.InnerText = ( (Guid) settingValue ).ToString();
        }
        else if ( settingValue is int )
        {
          settingValueTypeName = "Int";
          settingValueElement.InnerText = ( (int) settingValue ).ToString( CultureInfo.InvariantCulture );
        }
        else if ( settingValue is long )
        {
          settingValueTypeName = "Long";
          settingValueElement.InnerText = ( (long) settingValue ).ToString( CultureInfo.InvariantCulture );
        }
        else if ( settingValue is short )
        {
          settingValueTypeName = "Short";
          settingValueElement.InnerText = ( (short) settingValue ).ToString( CultureInfo.InvariantCulture );
        }
        else if ( settingValue is string )
        {
          settingValueTypeName = "String";
          settingValueElement.InnerText = (string) settingValue;
        }
        else if ( settingValue is TimeSpan )
        {
          settingValueTypeName = "TimeSpan";
          // Stored as ticks: 1.5 seconds becomes 15000000, and the loader rebuilds it with
          // TimeSpan.FromTicks.
          settingValueElement.InnerText = ( (TimeSpan) settingValue ).Ticks.ToString( CultureInfo.InvariantCulture );
        }
        else
          throw new SettingsException(
            string.Format( "Setting has value of type {0} which is not supported by this saver.", settingValue.GetType().Name ) );

        // Reached only for the supported types. Any other type, such as float, has already thrown,
        // leaving a partly built tree and, for the file overload, no saved file.
        settingValueElement.SetAttribute( "Type", settingValueTypeName );
        settingElement.AppendChild( settingValueElement );

        settingListElement.AppendChild( settingElement );
      }

      sectionElement.AppendChild( settingListElement );
    }

    public static void SaveConfiguration( IConfiguration configuration, string fileName )
    {
      if ( configuration == null )
        throw new ArgumentNullException( "configuration" );

      if ( fileName == null )
        throw new ArgumentNullException( "fileName" );

      XmlDocument document = new XmlDocument();
      // With whitespace preserved, Save adds no indentation, so the output contains only the
      // elements built here.
      document.PreserveWhitespace = true;
      SaveConfiguration( configuration, document );
      document.Save( fileName );
    }

    public static void SaveConfiguration( IConfiguration configuration, XmlDocument document )
    {
      if ( configuration == null )
        throw new ArgumentNullException( "configuration" );

      if ( document == null )
        throw new ArgumentNullException( "document" );

      // Clearing first lets the new Configuration element become the single document element,
      // since a document may hold only one.
      document.RemoveAll();

      XmlElement configurationElement = document.CreateElement( "Configuration" );
      configurationElement.SetAttribute( "FormatVersion", "1" );
      SaveConfiguration( configuration, configurationElement );
      document.AppendChild( configurationElement );
    }

    public static void SaveConfiguration( IConfiguration configuration, XmlElement configurationElement )
    {
      if ( configuration == null )
        throw new ArgumentNullException( "configuration" );

      if ( configurationElement == null )
        throw new ArgumentNullException( "configurationElement" );

      // Working from an element lets a configuration sit inside any XML document. The loader's
      // element overload reads it back from the same element.
      XmlElement rootSectionElement = configurationElement.OwnerDocument.CreateElement( "RootSection" );
      WriteSection( configuration.Root, rootSectionElement );
      configurationElement.AppendChild( rootSectionElement );
    }
  }
}
