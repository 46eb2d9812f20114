using System.ComponentModel;

namespace Common.Utilities.Binding
{
    /// <summary>
    /// Entity wrapper for binding.
    /// </summary>
    /// <typeparam name="T">Wrapped entity type.</typeparam>
    public interface IEntityBindingWrapper<T> : INotifyPropertyChanged
    {
        /// <summary>
        /// Wrapped entity.
        /// </summary>
        T WrappedEntity { get; }
    }
}
