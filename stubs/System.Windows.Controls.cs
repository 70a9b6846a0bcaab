// Stands in for the phone: the Silverlight controls (System.Windows.Controls) that
// MultiPhotoChooser and its XAML use. Nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    /// <summary>
    /// OnClick is public here so a caller can tap; Silverlight's ButtonBase keeps OnClick
    /// protected.
    /// </summary>
    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        // A tap on the button.
        public void OnClick() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public class TextBlock : FrameworkElement
    {
        /// <summary>
        /// Starts as null here; Silverlight's TextBlock starts with an empty string.
        /// </summary>
        public string Text { get; set; }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList AddedItems { get; }
        public IList RemovedItems { get; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace System.Windows.Controls.Primitives
{
    public class Popup : FrameworkElement
    {
        bool isOpen;
        UIElement child;
        UIElement loaded;

        public double VerticalOffset { get; set; }
        public double HorizontalOffset { get; set; }

        public bool IsOpen
        {
            get => isOpen;
            set { isOpen = value; Update(); }
        }

        public UIElement Child
        {
            get => child;
            set { child = value; Update(); }
        }

        // An open popup is listed; once it shows a child, the child's Loaded is raised on the UI thread.
        void Update()
        {
            VisualTreeHelper.openPopups.Remove(this);
            if (!isOpen)
            {
                loaded = null;
                return;
            }
            VisualTreeHelper.openPopups.Add(this);
            if (child is FrameworkElement shown && shown != loaded)
            {
                loaded = shown;
                Dispatcher.BeginInvoke(shown.OnLoaded);
            }
        }
    }
}
