// STAND-IN for System.Windows.Interactivity (see Behavior.cs): the behaviours of one element;
// adding attaches a behaviour to it, removing detaches it.
using System.Collections.ObjectModel;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Unlike the library's freezable collection of Behavior, this stub is a plain Collection of
    /// any IAttachedObject, given its owner when built.
    /// </summary>
    public class BehaviorCollection : Collection<IAttachedObject>
    {
        private readonly DependencyObject _owner;

        public BehaviorCollection(DependencyObject owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, IAttachedObject item)
        {
            base.InsertItem(index, item);
            item.Attach(_owner);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, IAttachedObject item)
        {
            this[index].Detach();
            base.SetItem(index, item);
            item.Attach(_owner);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                item.Detach();
            }
            base.ClearItems();
        }
    }
}
