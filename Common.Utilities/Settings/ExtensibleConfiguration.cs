namespace Common.Utilities.Settings
{
  /// <summary>
  /// Represents a configuration with an root extensible section.
  /// </summary>
  public class ExtensibleConfiguration : ConfigurationBase
  {
    protected override ISection CreateRootSectionInstance()
    {
      // The root section is always named "Root".
      return new ExtensibleSection( "Root" );
    }
  }
}
