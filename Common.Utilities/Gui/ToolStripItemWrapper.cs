/*
 * Adapts a ToolStripItem to ComponentWrapper: a click on the item calls Trigger, and
 * IsComponentEnabled reads and writes the item's own Enabled property.
 */
using System;
using System.Windows.Forms;

namespace Common.Utilities.Gui
{
  internal class ToolStripItemWrapper : ComponentWrapper
  {
    private void Click( object sender, EventArgs e )
    {
      this.Trigger();
    }

    protected override void BindToComponent()
    {
      base.BindToComponent();
      ( this.Component as ToolStripItem ).Click += this.Click;
    }

    /// <summary>
    /// The Click handler is detached before the base unbinding, the reverse of the order used in
    /// BindToComponent.
    /// </summary>
    protected override void UnbindFromComponent()
    {
      ( this.Component as ToolStripItem ).Click -= this.Click;
      base.UnbindFromComponent();
    }

    public override bool IsComponentEnabled
    {
      get { return ( this.Component as ToolStripItem ).Enabled; }
      set { ( this.Component as ToolStripItem ).Enabled = value; }
    }

    public ToolStripItemWrapper( ToolStripItem component ) : base( component ) { }
  }
}
