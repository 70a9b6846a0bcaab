// Stands in for the phone: its page, pivot and list controls (Microsoft.Phone.Controls, with the
// toolkit's LongListMultiSelector), its shell and its choosers. A tap is what the phone would do:
// setting a selection raises SelectionChanged with the items added and removed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : ContentControl
    {
        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }
    }

    public class PivotItem : ContentControl
    {
    }

    public class Pivot : System.Windows.FrameworkElement
    {
        int selectedIndex;

        public List<object> Items { get; } = new List<object>();

        public event SelectionChangedEventHandler SelectionChanged;

        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (value == selectedIndex)
                    return;
                object removed = Items[selectedIndex];
                selectedIndex = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(new[] { removed }, new[] { Items[value] }));
            }
        }
    }

    public class LongListSelector : System.Windows.FrameworkElement
    {
        object selectedItem;

        public IList ItemsSource { get; set; }

        public event SelectionChangedEventHandler SelectionChanged;

        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                if (value == selectedItem)
                    return;
                object removed = selectedItem;
                selectedItem = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(new[] { removed }, new[] { value }));
            }
        }
    }

    public class LongListMultiSelector : System.Windows.FrameworkElement
    {
        IList itemsSource;

        public LongListMultiSelector()
        {
            SelectedItems = new SelectedItemCollection(this);
        }

        public IList SelectedItems { get; }

        public event SelectionChangedEventHandler SelectionChanged;
        /// <summary>
        /// Raised here only by ScrollTo, once per call for that one item and in a new container
        /// even if it was realized before; the phone realizes whichever items come into view and
        /// reuses containers.
        /// </summary>
        public event EventHandler<ItemRealizationEventArgs> ItemRealized;

        // Another list drops the selection, as the phone's selectors do.
        public IList ItemsSource
        {
            get => itemsSource;
            set { itemsSource = value; SelectedItems.Clear(); }
        }

        // Scrolling item into view realizes it.
        public void ScrollTo(object item) => ItemRealized?.Invoke(this, new ItemRealizationEventArgs
        {
            ItemKind = LongListSelectorItemKind.Item,
            Container = new ContentControl { Content = item }
        });

        class SelectedItemCollection : Collection<object>
        {
            readonly LongListMultiSelector owner;

            public SelectedItemCollection(LongListMultiSelector owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, object item)
            {
                base.InsertItem(index, item);
                Changed(new object[0], new[] { item });
            }

            protected override void RemoveItem(int index)
            {
                object item = this[index];
                base.RemoveItem(index);
                Changed(new[] { item }, new object[0]);
            }

            protected override void ClearItems()
            {
                object[] removed = this.ToArray();
                base.ClearItems();
                if (removed.Length > 0)
                    Changed(removed, new object[0]);
            }

            void Changed(IList removed, IList added) => owner.SelectionChanged?.Invoke(owner, new SelectionChangedEventArgs(removed, added));
        }
    }

    public class ItemRealizationEventArgs : EventArgs
    {
        public LongListSelectorItemKind ItemKind { get; set; }
        public ContentControl Container { get; set; }
    }

    public enum LongListSelectorItemKind
    {
        Item
    }
}

namespace Microsoft.Phone.Shell
{
    public static class SystemTray
    {
        public static ProgressIndicator ProgressIndicator { get; set; }
    }

    public class ProgressIndicator
    {
        public string Text { get; set; }
        public bool IsIndeterminate { get; set; }
        public bool IsVisible { get; set; }
    }
}

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult
    {
        None,
        OK
    }

    public class TaskEventArgs : EventArgs
    {
    }

    public abstract class ChooserBase<TTaskEventArgs> where TTaskEventArgs : TaskEventArgs
    {
        public abstract void Show();
    }
}
