using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Common.Utilities.Collections
{
  /// <summary>
  /// Represents a collection whose add, remove, replace, and
  /// clear operations are wrapped so that traces are generated
  /// before and after the operation.
  /// </summary>
  /// <remarks>
  /// <para>
  /// If a handler of the changed event throws while an item is
  /// being inserted, removed or replaced, that operation is undone
  /// before the exception is passed on.
  /// </para>
  /// </remarks>
  /// <typeparam name="T">A collection item type.</typeparam>
  [ SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling" ) ]
  public class TraceableCollection< T > : Collection< T >, ITraceableList< T >
  {
    // Manage the event listeners manually
    // in order to get optimal performance
            
    private EventHandler< CollectionChangeEventArgs< T > > collectionChanging;
    public event EventHandler< CollectionChangeEventArgs< T > > CollectionChanging
    {
      [ MethodImpl( MethodImplOptions.Synchronized ) ]
      add { collectionChanging += value; }
      [ MethodImpl( MethodImplOptions.Synchronized ) ]
      remove { collectionChanging -= value; }
    }
    
    private EventHandler< CollectionChangeEventArgs< T > > collectionChanged;
    public event EventHandler< CollectionChangeEventArgs< T > > CollectionChanged
    {
      [ MethodImpl( MethodImplOptions.Synchronized ) ]
      add { collectionChanged += value; }
      [ MethodImpl( MethodImplOptions.Synchronized ) ]
      remove { collectionChanged -= value; }
    }

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="TraceableCollection{T}"/> class.
    /// </summary>
    public TraceableCollection()
    {
    }

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="TraceableCollection{T}"/> class with items
    /// from a list.
    /// </summary>
    /// <param name="list">List of items.</param>
    public TraceableCollection( IList< T > list )
      : base( list )
    {
    }

    /// <summary>
    /// Removes all the items in the collection.
    /// </summary>
    protected virtual void InternalClearItems()
    {
      base.ClearItems();
    }

    /// <summary>
    /// Adds an item to the collection.
    /// </summary>
    protected virtual void InternalInsertItem( int index, T item )
    {
      base.InsertItem( index, item );
    }

    /// <summary>
    /// Removes an item in the collection.
    /// </summary>
    /// <param name="index">Position of item to remove.</param>
    protected virtual void InternalRemoveItem( int index )
    {
      base.RemoveItem( index );
    }

    /// <summary>
    /// Replaces an item in the collection.
    /// </summary>
    protected virtual void InternalSetItem( int index, T item )
    {
      base.SetItem( index, item );
    }

    protected override void ClearItems()
    {
      // Clear reports index -1 and default items because no single position is affected.
      CollectionChangeEventArgs< T > eventArgs = new CollectionChangeEventArgs< T >(
        CollectionChangeType.Clear, -1, default( T ), default( T ) );
      
      // A handler that throws here stops the change before anything is modified.
      OnCollectionChanging( eventArgs );
      
      InternalClearItems();
      
      OnCollectionChanged( eventArgs );
    }

    protected override void InsertItem( int index, T item )
    {
      CollectionChangeEventArgs< T > eventArgs = new CollectionChangeEventArgs< T >(
        CollectionChangeType.Insert, index, item, default( T ) );

      OnCollectionChanging( eventArgs );

      // The item is already in place when CollectionChanged fires, so handlers see the new state.
      InternalInsertItem( index, item );

      try
      {
        OnCollectionChanged( eventArgs );
      }
      catch
      {
        // If a changed handler throws, the insert is undone and the same exception is passed on
        // unchanged.
        InternalRemoveItem( index );
        throw;
      }
    }

    protected override void RemoveItem( int index )
    {
      // The old item is kept so it can be reported and put back if a handler fails.
      T oldItem = Items[ index ];
      CollectionChangeEventArgs< T > eventArgs = new CollectionChangeEventArgs< T >(
        CollectionChangeType.Remove, index, default( T ), oldItem );

      OnCollectionChanging( eventArgs );

      InternalRemoveItem( index );

      try
      {
        OnCollectionChanged( eventArgs );
      }
      catch
      {
        // A failing handler brings the removed item back at its old index.
        InternalInsertItem( index, oldItem );
        throw;
      }
    }

    protected override void SetItem( int index, T item )
    {
      T oldItem = Items[ index ];
      CollectionChangeEventArgs< T > eventArgs = new CollectionChangeEventArgs< T >(
        CollectionChangeType.Replace, index, item, oldItem );

      OnCollectionChanging( eventArgs );

      InternalSetItem( index, item );
      try
      {
        OnCollectionChanged( eventArgs );
      }
      catch
      {
        // The old item is restored through InternalSetItem, so subclass logic runs for the
        // rollback too.
        InternalSetItem( index, oldItem );
        throw;
      }
    }

    /// <summary>
    /// Handlers run before the change, so an exception here leaves the collection untouched.
    /// </summary>
    protected virtual void OnCollectionChanging( CollectionChangeEventArgs< T > e )
    {
      if ( collectionChanging != null )
        collectionChanging( this, e );
    }

    protected virtual void OnCollectionChanged( CollectionChangeEventArgs< T > e )
    {
      if ( collectionChanged != null )
        collectionChanged( this, e );
    }
  }
}
