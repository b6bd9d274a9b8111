using System;
using System.ComponentModel;
namespace Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor
{
    [Serializable]
    public class ListChangedEventArgsItemDeleted<T> : ListChangedEventArgs
    {
        private readonly T _item;
        /// <summary>
        /// NewIndex and OldIndex are both the removed position.
        /// </summary>
        internal ListChangedEventArgsItemDeleted(T item, int index)
            : base(ListChangedType.ItemDeleted, index, index)
        {
            if (item == null) { throw new ArgumentNullException("item"); }
            _item = item;
        }

        public T Item { get { return _item; } }
    }

    [Serializable]
    public class CustomBindingList<T> : BindingList<T>
    {
        // The item that AddNew handed out and that is neither ended nor cancelled yet, and whether it was edited.
        private object _newItem;
        private bool _newItemChanged;
        // Set while the list itself inserts or removes an item, which ends the new item first.
        private bool _changingItems;

        protected override object AddNewCore()
        {
            // Mono's grid asks again while its new row is pending: it gets that row, not a second one.
            if (_newItem == null)
            {
                _newItemChanged = false;
                // Each new item starts out unedited.
                _newItem = base.AddNewCore();
            }
            return _newItem;
        }

        public override void EndNew(int itemIndex)
        {
            if (_newItem != null && itemIndex == IndexOf((T)_newItem))
            {
                _newItem = null;
                // During an insert or remove the base ends the new item itself; cancelling it then
                // would remove an item in the middle of that change.
                if (!_newItemChanged && !_changingItems)
                {
                    // Mono's grid ends a new row that was left untouched: it is dropped, as .NET's grid drops it.
                    CancelNew(itemIndex);
                    return;
                }
            }
            base.EndNew(itemIndex);
        }

        protected override void OnListChanged(ListChangedEventArgs e)
        {
            // Only a change at the pending item's own row marks it edited. IndexOf matches by
            // Equals.
            if (e.ListChangedType == ListChangedType.ItemChanged && _newItem != null && e.NewIndex == IndexOf((T)_newItem))
                _newItemChanged = true;
            base.OnListChanged(e);
        }

        protected override void InsertItem(int index, T item)
        {
            _changingItems = true;
            base.InsertItem(index, item);
            _changingItems = false;
        }

        protected override void RemoveItem(int index)
        {
            // An index at or past Count is ignored instead of throwing.
            if (index < Count)
            {
                // Built before the removal, while this[index] still holds the item.
                ListChangedEventArgs eventArgs = new ListChangedEventArgsItemDeleted<T>(this[index], index);

                // The base's own ItemDeleted is muted, so listeners get a single event: the one
                // carrying the removed item.
                RaiseListChangedEvents = false;
                _changingItems = true;
                base.RemoveItem(index);
                _changingItems = false;
                RaiseListChangedEvents = true;
                OnListChanged(eventArgs);
            }
        }
    }
}
