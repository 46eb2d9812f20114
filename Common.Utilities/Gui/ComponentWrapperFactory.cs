/*
 * Chooses the wrapper for a component, which must be a ToolStripItem or a Control. CanWrap accepts
 * exactly the types CreateWrapper handles, and any other type makes CreateWrapper throw
 * ArgumentException.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Common.Utilities.Gui
{
  internal static class ComponentWrapperFactory
  {
    public static bool CanWrap( Component component )
    {
      return component is ToolStripItem || component is Control;
    }

    public static ComponentWrapper CreateWrapper( Component component )
    {
      if ( component is ToolStripItem)
        return new ToolStripItemWrapper( component as ToolStripItem );

      if ( component is Control)
        return new ControlWrapper( component as Control );

      throw new ArgumentException( "Unsupported component type.", "component" );
    }
  }
}
