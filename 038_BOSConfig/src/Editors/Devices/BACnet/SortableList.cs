using System.ComponentModel;

namespace BOSCommon.ViewModels.Objects
{
    /// <summary>
    /// A binding list a grid can sort by a column (a click on its header): the items are ordered by that
    /// property's value, ascending or descending.
    /// </summary>
    public class SortableList<T> : BindingList<T>
    {
        private PropertyDescriptor mSortProperty;
        private ListSortDirection mSortDirection;

        protected override bool SupportsSortingCore => true;

        protected override bool IsSortedCore => mSortProperty != null;

        protected override PropertyDescriptor SortPropertyCore => mSortProperty;

        protected override ListSortDirection SortDirectionCore => mSortDirection;

        protected override void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
        {
            mSortProperty = property;
            mSortDirection = direction;
            var sorted = direction == ListSortDirection.Ascending ? Items.OrderBy(x => property.GetValue(x)).ToList() : Items.OrderByDescending(x => property.GetValue(x)).ToList();
            Items.Clear();
            sorted.ForEach(Items.Add);
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        protected override void RemoveSortCore()
        {
            mSortProperty = null;
        }
    }
}
