namespace Common.Utilities.Settings
{
  /// <summary>
  /// Represents a configuration with an root simple section.
  /// </summary>
  public class SimpleConfiguration : ConfigurationBase
  {
    protected override ISection CreateRootSectionInstance()
    {
      // The root section is always named "Root".
      return new SimpleSection( "Root" );
    }
  }
}
