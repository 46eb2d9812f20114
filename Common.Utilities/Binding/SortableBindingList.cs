using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Common.Utilities.Binding
{
    /// <summary>
    /// A binding list that sorts its items by a property when a bound control asks it to.
    /// </summary>
    /// <typeparam name="T">Item type.</typeparam>
    public class SortableBindingList<T> : BindingList<T>
    {
        private PropertyDescriptor sortProperty;
        private ListSortDirection sortDirection;

        /// <summary>
        /// Item order from before the first sort, given back when the sort is removed.
        /// </summary>
        private List<T> unsortedItems;

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        protected override bool IsSortedCore
        {
            get { return sortProperty != null; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return sortProperty; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return sortDirection; }
        }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            var items = (List<T>)Items;
            if (unsortedItems == null)
                unsortedItems = new List<T>(items);

            // OrderBy is stable, so items with equal keys keep their current order.
            List<T> sorted = direction == ListSortDirection.Ascending
                ? items.OrderBy(item => prop.GetValue(item), Comparer<object>.Default).ToList()
                : items.OrderByDescending(item => prop.GetValue(item), Comparer<object>.Default).ToList();
            items.Clear();
            items.AddRange(sorted);

            sortProperty = prop;
            sortDirection = direction;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            if (unsortedItems != null)
            {
                var items = (List<T>)Items;
                // Items removed while sorted stay gone, and items added while sorted go to the end.
                List<T> restored = unsortedItems.FindAll(items.Contains);
                restored.AddRange(items.FindAll(item => !restored.Contains(item)));
                items.Clear();
                items.AddRange(restored);
                unsortedItems = null;
            }

            sortProperty = null;
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }
    }
}
