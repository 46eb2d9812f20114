using System.Collections.Generic;

namespace Common.Utilities.Collections
{
    /// <summary>
    /// Interface of a list that tracks it's changes.
    /// </summary>
    /// <typeparam name="T">List type.</typeparam>
    public interface ITraceableList<T> : ITraceableCollection<T>, IList<T>
    {
    }
}
