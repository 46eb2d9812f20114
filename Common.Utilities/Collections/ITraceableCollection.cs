using System;
using System.Collections.Generic;

namespace Common.Utilities.Collections
{
    /// <summary>
    /// Type of collection change.
    /// </summary>
    public enum CollectionChangeType
    {
        /// <summary>
        /// Clear carries no item; Insert uses ItemInserted, Remove uses ItemRemoved, and Replace
        /// uses both.
        /// </summary>
        Clear,
        Insert,
        Remove,
        Replace
    }
    
    /// <summary>
    /// Interface of a collection that tracks it's changes.
    /// </summary>
    /// <typeparam name="T">Collection type.</typeparam>
    public interface ITraceableCollection<T> : ICollection<T>
    {
        /// <summary>
        /// Raised before change occured.
        /// </summary>
        event EventHandler<CollectionChangeEventArgs<T>> CollectionChanging;

        /// <summary>
        /// Raised after change occured.
        /// </summary>
        event EventHandler<CollectionChangeEventArgs<T>> CollectionChanged;
    }
}
