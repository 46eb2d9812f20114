using System.Collections.Generic;
using System.ComponentModel;
using Common.Utilities.Collections;

namespace Common.Utilities.Binding
{
    /// <summary>
    /// An implementation of <see cref="SortableBindingList{TEntityWrapper}"/> which operates on wrapped entities in the underlying collection.
    /// </summary>
    /// <typeparam name="TEntity">Entity typ.</typeparam>
    /// <typeparam name="TEntityWrapper">Entity wrapper type.</typeparam>
    public abstract class WrappedEntityBindingList<TEntity, TEntityWrapper> : SortableBindingList<TEntityWrapper>
        where TEntity : class where TEntityWrapper : IEntityBindingWrapper<TEntity>
    {
        #region Private Fields

        /// <summary>
        /// Source collection being mirrored; while it is set, Items holds exactly one wrapper per
        /// entity, in the order they were enumerated.
        /// </summary>
        private ITraceableCollection<TEntity> wrappedList;

        #endregion Private Fields

        #region Properties

        /// <summary>
        /// Inner list as a target for data binding.
        /// </summary>
        public ITraceableCollection<TEntity> WrappedList
        {
            get { return wrappedList; }
            set
            {
                // Assigning the same list again is a no-op, so it never gets double-subscribed or
                // refilled.
                if (value != wrappedList)
                {
                    if (wrappedList != null)
                    {
                        // Unsubscribe before dropping the old list, otherwise its later changes
                        // would still edit this list.
                        wrappedList.CollectionChanged -= WrappedList_OnCollectionChanged;
                        Items.Clear();
                    }

                    wrappedList = value;
                    if (wrappedList != null)
                    {
                        // Заполнение ассоциированного списка
                        foreach (TEntity entity in WrappedList)
                            Items.Add(CreateEntityWrapper(entity));

                        // Subscribing only after the fill means events raised during enumeration
                        // cannot add duplicate wrappers.
                        wrappedList.CollectionChanged += WrappedList_OnCollectionChanged;
                    }

                    // Сообщение об изменении списка
                    OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
                }
            }
        }

        #endregion Properties

        #region Instance Init / Events

        /// <summary>
        /// Create new entity wrapper using specified entity.
        /// </summary>
        /// <param name="entity">Wrapped entity.</param>
        /// <returns>Created wrapper.</returns>
        protected abstract TEntityWrapper CreateEntityWrapper(TEntity entity);

        /// <summary>
        /// Replace is handled as insert of the new entity plus removal of the old one. Wrappers are
        /// matched by reference, and one wrapper goes per removed entity, the first found, so the
        /// wrapper of another copy, or the one just added for the same entity, stays.
        /// </summary>
        private void WrappedList_OnCollectionChanged(object sender, CollectionChangeEventArgs<TEntity> e)
        {
            // Очистка
            if (e.ChangeType == CollectionChangeType.Clear)
                Clear();

            // Добавление или замена элемента - добавление бертки
            if (e.ChangeType == CollectionChangeType.Insert || 
                e.ChangeType == CollectionChangeType.Replace)
                Add(CreateEntityWrapper(e.ItemInserted));

            // Удаление или замена элемента - поиск и удаление обёртки
            if (e.ChangeType == CollectionChangeType.Remove || 
                e.ChangeType == CollectionChangeType.Replace)
            {
                // Matches are collected first because removing while enumerating Items would
                // invalidate the enumerator.
                var removeList = new List<TEntityWrapper>();

                // Поиск удаляемого элемента в коллекции
                foreach (TEntityWrapper entityWrapper in Items)
                    if (ReferenceEquals(entityWrapper.WrappedEntity, e.ItemRemoved))
                    {
                        removeList.Add(entityWrapper);
                        break;
                    }

                // Удаление обнаруженных
                foreach (TEntityWrapper entityWrapper in removeList)
                    Remove(entityWrapper);
            }

            // Сообщение об изменении списка
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        #endregion Instance Init / Events
    }
}
