using System;

namespace Common.Utilities.Collections
{
    /// <summary>
    /// Arguments of a collection change event.
    /// </summary>
    /// <typeparam name="T">Collection type.</typeparam>
    public class CollectionChangeEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Type of change.
        /// </summary>
        public CollectionChangeType ChangeType { get; private set; }

        /// <summary>
        /// Position of the change, -1 when no single position is affected.
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// Item that is inserted (Insert, Replace).
        /// </summary>
        public T ItemInserted { get; private set; }

        /// <summary>
        /// Item that is removed (Remove, Replace).
        /// </summary>
        public T ItemRemoved { get; private set; }

        public CollectionChangeEventArgs(CollectionChangeType changeType, int index, T itemInserted, T itemRemoved)
        {
            ChangeType = changeType;
            Index = index;
            ItemInserted = itemInserted;
            ItemRemoved = itemRemoved;
        }
    }
}
