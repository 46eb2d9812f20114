/*
 * Keeps a list of actions and lets each supported component have one attached action through a
 * designer extender property. Every change to Actions runs the nested collection's hooks, which
 * subscribe to an action's Performed event so it is raised again as ActionPerformed.
 * SetAttachedAction gives a component a wrapper from ComponentWrapperFactory that follows the
 * action's Enabled state and performs the action. Removing an action drops every wrapper bound to
 * it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Common.Utilities.Gui
{
  [ SuppressMessage( "Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Actually, the collection is instantiated during construction." ) ]
  [ ProvideProperty( "AttachedAction", typeof( Component ) ) ]
  public class ActionProvider : Component, IExtenderProvider
  {
    #region Private Classes
    
    // Ensures that the collection logic will be observed
    // in case the collection is manipulated directly.
    [ SuppressMessage( "Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible" ) ]
    private class ActionCollection : Collections.TraceableCollection< Action >
    {
      private ActionProvider owner;

      /// <summary>
      /// Unregisters each item while Items still holds it, then empties the list.
      /// </summary>
      protected override void InternalClearItems()
      {
        foreach ( Action item in Items )
        {
          owner.UnregisterAction( item );
        }

        base.InternalClearItems();
      }

      protected override void InternalInsertItem( int index, Action item )
      {
        // Registers before inserting. If a changed handler then throws, the base class rolls back
        // through InternalRemoveItem, which unregisters the item again.
        owner.RegisterAction( item );
        base.InternalInsertItem( index, item );
      }

      protected override void InternalRemoveItem( int index )
      {
        // Unregistering also drops every component association to this action.
        owner.UnregisterAction( Items[ index ] );
        base.InternalRemoveItem( index );
      }

      protected override void InternalSetItem( int index, Action item )
      {
        // The outgoing item is unregistered before the new one is registered. A rollback after a
        // throwing changed handler calls this again with the old item, which reverses both steps.
        owner.UnregisterAction( Items[ index ] );
        owner.RegisterAction( item );
        base.InternalSetItem( index, item );
      }
      
      [ SuppressMessage( "Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods" ) ]
      public ActionCollection( ActionProvider owner )
      {
        this.owner = owner;
      }
    }
    
    #endregion

    #region Event Implementations

    // Manage the event listeners manually
    // in order to get optimal performance
    private EventHandler<ActionPerformedEventArgs> actionPerformed;
    public event EventHandler<ActionPerformedEventArgs> ActionPerformed
    {
      [ MethodImpl( MethodImplOptions.Synchronized ) ]
      add { actionPerformed += value; }
      [ MethodImpl( MethodImplOptions.Synchronized ) ]
      remove { actionPerformed -= value; }
    }

    #endregion

    #region Private Fields

    private readonly ActionCollection actions;
    /// <summary>
    /// Holds an entry only for components with a non-null attached action. SetAttachedAction and
    /// UnregisterAction both unbind a wrapper before removing its entry.
    /// </summary>
    private readonly Dictionary< Component, ComponentWrapper > associations = new Dictionary< Component, ComponentWrapper >();
    private IContainer components;
    
    #endregion

    #region Event Handling

    private void Action_OnPerformed( object sender, EventArgs e )
    {
      OnActionPerformed( new ActionPerformedEventArgs( sender as Action ) );
    }

    #endregion

    #region Private Methods
    
    private void RegisterAction( Action action )
    {
      // In design mode the action is not hooked, so performing it raises nothing here.
      if ( DesignMode )
        return;

      action.Performed += Action_OnPerformed;
    }

    private void UnregisterAction( Action action )
    {
      if ( DesignMode )
        return;

      action.Performed -= Action_OnPerformed;

      // Keys are collected first because the dictionary cannot be changed while it is being
      // enumerated. With two components on this action and one on another, two entries are
      // removed.
      List< Component > associationsToRemove = new List< Component >();
      foreach ( KeyValuePair< Component, ComponentWrapper > association in associations )
      {
        if ( association.Value.AttachedAction == action )
          associationsToRemove.Add( association.Key );
      }

      // Each wrapper is unbound first, so its component leaves the action and gets its own enabled
      // state back.
      associationsToRemove.ForEach( component =>
      {
        associations[ component ].AttachedAction = null;
        associations.Remove( component );
      } );
    }
    
    #endregion

    #region Protected Methods
    
    protected virtual void OnActionPerformed( ActionPerformedEventArgs e )
    {
      if ( actionPerformed != null )
        actionPerformed( this, e );
    }
    
    #endregion

    #region Public Interface

    [ SuppressMessage( "Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods" ) ]
    [ DesignerSerializationVisibility( DesignerSerializationVisibility.Content ) ]
    public Collection< Action > Actions
    {
      get { return actions; }
    }

    public ActionProvider()
    {
      InitializeComponent();
      actions = new ActionCollection( this );
    }

    public ActionProvider( IContainer container )
    {
      container.Add( this );
      InitializeComponent();
      actions = new ActionCollection( this );
    }
    
    [ Category( "Action Provider" ) ]
    [ DefaultValue( null ) ]
    [ TypeConverter( typeof( ActionConverter ) ) ]
    public Action GetAttachedAction( Component component )
    {
      ComponentWrapper wrapper;
      if ( associations.TryGetValue( component, out wrapper ) )
        return wrapper.AttachedAction;
      else
        return null;
    }

    public void SetAttachedAction( Component component, Action value )
    {
      // Setting the current value again keeps the existing wrapper and its saved enabled state.
      if ( value == GetAttachedAction( component ) )
        return;

      if ( associations.ContainsKey( component ) )
      {
        // Clearing the action first gives the component back its original Enabled value and
        // removes the handlers. For example, a disabled button attached to an enabled action
        // becomes enabled. Switching to another action first returns it to disabled, so the new
        // wrapper records disabled as the original.
        associations[ component ].AttachedAction = null;
        associations.Remove( component );
      }
      
      if ( value != null )
      {
        // CreateWrapper throws ArgumentException for a component type it does not wrap, and then
        // no entry is added.
        associations.Add( component, ComponentWrapperFactory.CreateWrapper( component ) );
        associations[ component ].AttachedAction = value;
      }
    }


    #endregion

    #region IExtenderProvider Members
    
    bool IExtenderProvider.CanExtend( object extendee )
    {
      // Matches ComponentWrapperFactory.CanWrap, so the designer offers the property only where
      // SetAttachedAction can create a wrapper.
      return
          extendee is Component &&
          ComponentWrapperFactory.CanWrap( extendee as Component );
    }

    #endregion

    #region IDisposable Members

    protected override void Dispose( bool disposing )
    {
      if ( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #endregion

    #region Designer Generated Code

    [ SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling" ) ]
    private void InitializeComponent()
    {
      components = new Container();
    }

    #endregion
  }
}
