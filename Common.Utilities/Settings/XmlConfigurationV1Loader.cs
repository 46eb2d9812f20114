/*
 * Fills an IConfiguration from the version 1 layout that XmlConfigurationV1Saver writes.
 * ReadConfiguration finds RootSection and passes it, with target.Root, to ReadSection, which
 * recurses. ReadSection first reads the Subsections list: it creates each child through the
 * parent's CreateSubsection, fills it completely, and only then adds it. It then reads the
 * Settings list, turns each Value into a typed object according to its Type attribute, and stores
 * it with SetSettingValue.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Common.Utilities.Settings
{
  /// <summary>
  /// Provides methods to read version 1 XML configurations into
  /// <see cref="IConfiguration"/> objects.
  /// </summary>
  public static class XmlConfigurationV1Loader
  {
    private static void ReadSection( XmlElement sectionElement, ISection section )
    {
      // Both lists must be present even when empty. The indexer takes the first child element with
      // that name.
      XmlElement subsectionListElement = sectionElement[ "Subsections" ];

      if ( subsectionListElement == null )
        throw new SettingsException( "Malformatted XML (section does not contain subsection list)." );

      foreach ( XmlNode node in subsectionListElement.ChildNodes )
      {
        XmlElement subsectionElement = node as XmlElement;
        // Whitespace nodes, comments and elements other than Section are skipped.
        if ( subsectionElement != null && subsectionElement.Name.Equals( "Section", StringComparison.InvariantCulture ) )
        {
          // A missing SectionName attribute gives an empty name.
          string subsectionName = subsectionElement.GetAttribute( "SectionName" );
          ISection subsection = section.CreateSubsection( subsectionName );
          ReadSection( subsectionElement, subsection );
          section.Subsections.Add( subsection );
        }
      }

      XmlElement settingListElement = sectionElement[ "Settings" ];

      if ( settingListElement == null )
        throw new SettingsException( "Malformatted XML (section does not contain setting list)." );

      // GetElementsByTagName matches Setting elements at any depth below the list, not only direct
      // children.
      foreach ( XmlElement settingElement in settingListElement.GetElementsByTagName( "Setting" ) )
      {
        string settingName = settingElement.GetAttribute( "SettingName" );
        XmlElement settingValueElement = settingElement[ "Value" ];
        
        if ( settingValueElement == null )
          throw new SettingsException( "Malformatted XML (setting does not contain value)." );

        string settingValueTypeName = settingValueElement.GetAttribute( "Type" );

        object settingValue;

        // Type names must match exactly, case included, and an unknown name throws
        // SettingsException. Bad text makes the Parse call throw; for example, Byte with 300
        // overflows. TimeSpan text is a tick count, so 600000000 reads as one minute. Null ignores
        // the element's text.
        if ( settingValueTypeName.Equals( "Bool", StringComparison.InvariantCulture ) )
          settingValue = bool.Parse( settingValueElement.InnerText );
        else
        if ( settingValueTypeName.Equals( "Byte", StringComparison.InvariantCulture ) )
          settingValue = byte.Parse( settingValueElement.InnerText, CultureInfo.InvariantCulture );
        else
        if ( settingValueTypeName.Equals( "DateTime", StringComparison.InvariantCulture ) )
          settingValue = DateTime.Parse( settingValueElement.InnerText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind );
        else
        if ( settingValueTypeName.Equals( "Guid", StringComparison.InvariantCulture ) )
          settingValue = new Guid( settingValueElement.InnerText );
        else
          if ( settingValueTypeName.Equals( "Int", StringComparison.InvariantCulture ) )
          settingValue = int.Parse( settingValueElement.InnerText, CultureInfo.InvariantCulture );
        else
        if ( settingValueTypeName.Equals( "Long", StringComparison.InvariantCulture ) )
          settingValue = long.Parse( settingValueElement.InnerText, CultureInfo.InvariantCulture );
        else
        if ( settingValueTypeName.Equals( "Null", StringComparison.InvariantCulture ) )
          settingValue = null;
        else
        if ( settingValueTypeName.Equals( "Short", StringComparison.InvariantCulture ) )
          settingValue = short.Parse( settingValueElement.InnerText, CultureInfo.InvariantCulture );
        else
        if ( settingValueTypeName.Equals( "String", StringComparison.InvariantCulture ) )
          settingValue = settingValueElement.InnerText;
        else
        if ( settingValueTypeName.Equals( "TimeSpan", StringComparison.InvariantCulture ) )
          settingValue = TimeSpan.FromTicks( long.Parse( settingValueElement.InnerText, CultureInfo.InvariantCulture ) );
        else
          throw new SettingsException( string.Format( "Setting value type \"{0}\" is not supported.", settingValueTypeName ) );
        
        // Called once per Setting element, in document order.
        section.SetSettingValue( settingName, settingValue );
      }
    }
    
    public static void ReadConfiguration( XmlElement configurationElement, IConfiguration target )
    {
      XmlElement rootSectionElement = configurationElement[ "RootSection" ];

      if ( rootSectionElement == null )
        throw new SettingsException( "Malformatted XML (configuration does not contain root section)." );

      // For a ConfigurationBase target, reading Root here creates the root section if it does not
      // exist yet.
      ReadSection( rootSectionElement, target.Root );
    }
  }
}
