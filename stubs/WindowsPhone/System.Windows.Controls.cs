// Stand-in of the Windows Phone platform: the controls of Silverlight for Windows Phone that
// PhotoLock uses, with the state that its pages read and set. Nothing is drawn or laid out.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public enum SelectionMode
    {
        Single,
        Multiple,
        Extended
    }

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class Control : FrameworkElement
    {
        public Control()
        {
            IsEnabled = true;
        }

        public bool IsEnabled { get; set; }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>
        /// The user presses the button.
        /// </summary>
        internal void Press()
        {
            // Click is raised even when IsEnabled is false, unlike Silverlight, where a disabled
            // button cannot be clicked.
            if (Click != null)
            {
                Click(this, new RoutedEventArgs());
            }
        }
    }

    public class TextBlock : FrameworkElement
    {
        /// <summary>
        /// Text starts as null in this stub, unlike Silverlight's TextBlock, where it starts as an
        /// empty string.
        /// </summary>
        public string Text { get; set; }
    }

    public class TextBox : Control
    {
        private string text = "";

        public event TextChangedEventHandler TextChanged;

        /// <summary>
        /// Typing into the box sets its text; a change raises TextChanged.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                if (value == text)
                {
                    return;
                }
                text = value;
                if (TextChanged != null)
                {
                    TextChanged(this, new TextChangedEventArgs());
                }
            }
        }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class ProgressBar : Control
    {
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public double Value { get; set; }
    }

    public class UIElementCollection : Collection<UIElement>
    {
    }

    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection();
        }

        public UIElementCollection Children { get; private set; }
        public Brush Background { get; set; }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class Canvas : Panel
    {
        public static void SetLeft(UIElement element, double length)
        {
            element.Left = length;
        }

        public static void SetTop(UIElement element, double length)
        {
            element.Top = length;
        }
    }

    public class ItemCollection : Collection<object>
    {
        private readonly ItemsControl owner;

        internal ItemCollection(ItemsControl owner)
        {
            this.owner = owner;
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            owner.OnItemsCleared();
        }
    }

    public class ItemsControl : Control
    {
        public ItemsControl()
        {
            Items = new ItemCollection(this);
        }

        public ItemCollection Items { get; private set; }

        internal virtual void OnItemsCleared()
        {
        }
    }

    public class ListBox : ItemsControl
    {
        private readonly SelectedItemCollection selection;

        public ListBox()
        {
            selection = new SelectedItemCollection(this);
        }

        public event SelectionChangedEventHandler SelectionChanged;

        public SelectionMode SelectionMode { get; set; }

        /// <summary>
        /// Adding to it is the user's tap on an item of a multiple-selection list.
        /// </summary>
        public IList SelectedItems
        {
            // SelectionMode is never checked, so items can be added to SelectedItems in Single
            // mode too, where Silverlight's ListBox throws an InvalidOperationException.
            get { return selection; }
        }

        public object SelectedItem
        {
            get { return selection.Count > 0 ? selection[0] : null; }
        }

        /// <summary>
        /// Setting it is the user's tap on an item of a single-selection list.
        /// </summary>
        public int SelectedIndex
        {
            get { return SelectedItem == null ? -1 : Items.IndexOf(SelectedItem); }
            set { Select(value == -1 ? new object[0] : new[] { Items[value] }); }
        }

        public void SelectAll()
        {
            Select(Items.ToArray());
        }

        /// <summary>
        /// Only clearing Items removes items from the selection here; removing one selected item
        /// with Remove leaves it selected, unlike Silverlight, where an item removed from Items is
        /// dropped from the selection.
        /// </summary>
        internal override void OnItemsCleared()
        {
            // Items that are gone are no longer selected.
            if (selection.Count > 0)
            {
                Select(new object[0]);
            }
        }

        /// <summary>
        /// Every call raises SelectionChanged, even when the same items are selected again, and its
        /// args carry no added or removed items; Silverlight's ListBox raises the event only when
        /// the selection changes, with those lists filled.
        /// </summary>
        private void Select(IEnumerable<object> items)
        {
            selection.Replace(items);
            OnSelectionChanged();
        }

        private void OnSelectionChanged()
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, new SelectionChangedEventArgs());
            }
        }

        private class SelectedItemCollection : Collection<object>
        {
            private readonly ListBox owner;

            public SelectedItemCollection(ListBox owner)
            {
                this.owner = owner;
            }

            public void Replace(IEnumerable<object> items)
            {
                base.ClearItems();
                foreach (object item in items)
                {
                    base.InsertItem(Count, item);
                }
            }

            protected override void InsertItem(int index, object item)
            {
                base.InsertItem(index, item);
                owner.OnSelectionChanged();
            }

            protected override void RemoveItem(int index)
            {
                base.RemoveItem(index);
                owner.OnSelectionChanged();
            }

            protected override void ClearItems()
            {
                base.ClearItems();
                owner.OnSelectionChanged();
            }
        }
    }
}
