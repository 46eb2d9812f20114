/*
 * Opens a configuration from a file or from a loaded XmlDocument. It checks that the root element
 * is Configuration with FormatVersion 1 and hands it to XmlConfigurationV1Loader. Anything else
 * throws SettingsException.
 */
using System;
using System.Xml;

namespace Common.Utilities.Settings
{
  /// <summary>
  /// Provides methods to load XML files into <see cref="IConfiguration"/> objects.
  /// </summary>
  public static class XmlConfigurationLoader
  {
    public static void ReadConfiguration( string fileName, IConfiguration target )
    {
      if ( fileName == null )
        throw new ArgumentNullException( "fileName" );

      XmlDocument document = new XmlDocument();
      // With no resolver, external resources such as a referenced DTD are not fetched.
      document.XmlResolver = null;
      // Whitespace becomes text nodes, which the version 1 reader skips when walking subsections.
      document.PreserveWhitespace = true;
      document.Load( fileName );
      ReadConfiguration( document, target );
    }

    public static void ReadConfiguration( XmlDocument document, IConfiguration target )
    {
      if ( document == null )
        throw new ArgumentNullException( "document" );

      XmlElement configurationElement = document.DocumentElement;

      if ( !configurationElement.Name.Equals( "Configuration", StringComparison.InvariantCulture ) )
        throw new SettingsException( "XML document does not contain configuration." );

      // GetAttribute returns an empty string when the attribute is absent, which leads to the
      // unsupported-version error.
      string configurationFormatVersion = configurationElement.GetAttribute( "FormatVersion" );

      if ( configurationFormatVersion.Equals( "1", StringComparison.InvariantCulture ) )
      {
        XmlConfigurationV1Loader.ReadConfiguration( configurationElement, target );
        return;
      }

      throw new SettingsException( "XML document contains unsupported configuration version." );
    }
  }
}
