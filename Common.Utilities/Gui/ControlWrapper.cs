/*
 * Wraps a Windows Forms control, reading and writing its Enabled property and performing the
 * attached action on each Click.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Common.Utilities.Gui
{
  internal class ControlWrapper : ComponentWrapper
  {
    private void Click( object sender, EventArgs e )
    {
      this.Trigger();
    }

    protected override void BindToComponent()
    {
      // Base binding runs first, so the original state is saved and the action's Enabled is
      // applied before any click is handled.
      base.BindToComponent();
      ( this.Component as Control ).Click += this.Click;
    }

    protected override void UnbindFromComponent()
    {
      ( this.Component as Control ).Click -= this.Click;
      base.UnbindFromComponent();
    }

    public override bool IsComponentEnabled
    {
      get { return ( this.Component as Control ).Enabled; }
      set { ( this.Component as Control ).Enabled = value; }
    }

    public ControlWrapper( Control component ) : base( component ) { }
  }
}
