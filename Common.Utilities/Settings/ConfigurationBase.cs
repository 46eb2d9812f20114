/*
 * Root is created through the subclass hook on first read, and the same section is returned on
 * every later read.
 */
namespace Common.Utilities.Settings
{
  public abstract class ConfigurationBase : IConfiguration
  {
    private ISection root;

    protected abstract ISection CreateRootSectionInstance();

    protected ConfigurationBase()
    {
    }

    public ISection Root
    {
      get
      {
        if ( root == null )
          root = CreateRootSectionInstance();

        return root;
      }
    }
  }
}
