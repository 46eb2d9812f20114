using System;
using System.ComponentModel;

namespace Common.Utilities.Gui
{
  /// <summary>
  /// An action that an <see cref="ActionProvider"/> binds to controls and tool strip items: they
  /// follow its enabled state, and clicking them performs it.
  /// </summary>
  public class Action : Component
  {
    private bool enabled = true;

    public event EventHandler EnabledChanged;

    public event EventHandler Performed;

    [ DefaultValue( true ) ]
    public bool Enabled
    {
      get { return enabled; }
      set
      {
        if ( value == enabled )
          return;

        enabled = value;
        if ( EnabledChanged != null )
          EnabledChanged( this, EventArgs.Empty );
      }
    }

    public void Perform()
    {
      if ( Performed != null )
        Performed( this, EventArgs.Empty );
    }
  }
}
