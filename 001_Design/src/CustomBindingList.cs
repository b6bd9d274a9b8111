using System;
using System.ComponentModel;
namespace Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor
{
    [Serializable]
    public class ListChangedEventArgsItemDeleted<T> : ListChangedEventArgs
    {
        private readonly T _item;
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
        protected override void RemoveItem(int index)
        {
            if (index < Count)
            {
                ListChangedEventArgs eventArgs = new ListChangedEventArgsItemDeleted<T>(this[index], index);

                OnListChanged(eventArgs);
                base.RemoveItem(index);
            }
        }
    }
}
