/*
 * Links one component to an attached action. While an action is attached, the component's enabled
 * state follows the action's, and subclasses call Trigger to perform it. The AttachedAction setter
 * drives the order: unhook and unbind the old action, store the new one, then bind and hook it.
 * Binding saves the component's own enabled state, and unbinding puts it back.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Common.Utilities.Gui
{
  /// <summary>
  /// Generic class for so called "wrappers" intended to manage components which provide definitions
  /// to <see cref="ActionProvider"/>.
  /// </summary>
  /// <seealso cref="ControlWrapper"/>
  /// <seealso cref="ToolStripItemWrapper"/>
  [ SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling" ) ]
  internal abstract class ComponentWrapper
  {
    private readonly Component component;
    private Action attachedAction;
    /// <summary>
    /// Non-null only while an action is bound. UnbindFromComponent reads Value, so it may run only
    /// after BindToComponent.
    /// </summary>
    private bool? wasComponentOriginallyEnabled;

    private void AttachedAction_OnEnabledChanged( object sender, EventArgs e )
    {
      IsComponentEnabled = AttachedAction.Enabled;
    }

    protected ComponentWrapper( Component component )
    {
      this.component = component;
    }
    
    protected virtual void BindToComponent()
    {
      wasComponentOriginallyEnabled = IsComponentEnabled;
      IsComponentEnabled = AttachedAction.Enabled;
    }

    protected virtual void UnbindFromComponent()
    {
      IsComponentEnabled = wasComponentOriginallyEnabled.Value;
      wasComponentOriginallyEnabled = null;
    }

    protected void Trigger()
    {
      AttachedAction.Perform();
    }

    public abstract bool IsComponentEnabled { get; set; }

    public Component Component { get { return component; } }

    public Action AttachedAction
    {
      get { return attachedAction; }
      set
      {
        if ( value == attachedAction )
          return;

        if ( attachedAction != null )
        {
          attachedAction.EnabledChanged -= this.AttachedAction_OnEnabledChanged;
          UnbindFromComponent();
        }

        // Assigned between the two steps because BindToComponent reads AttachedAction.Enabled.
        attachedAction = value;

        if ( attachedAction != null )
        {
          BindToComponent();
          attachedAction.EnabledChanged += this.AttachedAction_OnEnabledChanged;
        }
      }
    }
  }
}
