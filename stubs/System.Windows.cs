// Stands in for the phone: the core of its Silverlight runtime (System.Windows), with only what
// MultiPhotoChooser and its XAML use. LoadComponent builds a page from its embedded XAML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        // The phone's theme brushes that the page reads.
        public Dictionary<string, object> Resources { get; } = new Dictionary<string, object>
        {
            ["PhoneAccentBrush"] = new SolidColorBrush(),
            ["PhoneBackgroundBrush"] = new SolidColorBrush()
        };

        public SilverlightHost Host { get; } = new SilverlightHost();

        // Loads the XAML resource that resourceLocator names ("/Assembly;component/Resource") into
        // component, the XAML's root element.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            using var xaml = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]);
            Build((FrameworkElement)component, XElement.Load(xaml), component);
        }

        // Sets element's attributes on target, then builds its child elements into target.
        // Markup extensions, attached properties and property elements are skipped.
        static void Build(FrameworkElement root, XElement element, object target)
        {
            Type type = target.GetType();
            foreach (XAttribute attribute in element.Attributes())
            {
                string name = attribute.Name.LocalName, value = attribute.Value;
                if (attribute.Name.NamespaceName == "http://schemas.microsoft.com/winfx/2006/xaml" && name == "Name")
                    root.names[value] = target;
                if (attribute.IsNamespaceDeclaration || attribute.Name.Namespace != XNamespace.None || name.Contains('.') || value.StartsWith('{'))
                    continue;
                EventInfo handler = type.GetEvent(name);
                PropertyInfo property = type.GetProperty(name);
                if (handler != null)
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root, value));
                else if (property != null && property.CanWrite)
                    property.SetValue(target, property.PropertyType.IsEnum ? Enum.Parse(property.PropertyType, value)
                        : Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
            }
            foreach (XElement child in element.Elements().Where(e => !e.Name.LocalName.Contains('.')))
            {
                object item = Activator.CreateInstance(typeof(Application).Assembly.GetTypes().Single(t => t.Name == child.Name.LocalName));
                Build(root, child, item);
                if (target is Panel panel)
                    panel.Children.Add((UIElement)item);
                else if (target is Pivot pivot)
                    pivot.Items.Add(item);
                else
                    ((ContentControl)target).Content = item;
            }
        }
    }

    public class Deployment : DependencyObject
    {
        public static Deployment Current { get; } = new Deployment();
    }

    public class DependencyObject
    {
        public Dispatcher Dispatcher => Dispatcher.UIThread;
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class FrameworkElement : UIElement
    {
        // The name scope that LoadComponent fills on the root element.
        internal readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public double Width { get; set; }
        public double Height { get; set; }

        public event RoutedEventHandler Loaded;

        public object FindName(string name) => names.GetValueOrDefault(name);

        internal void OnLoaded() => Loaded?.Invoke(this, new RoutedEventArgs());
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    // No screen here: a message is written as a line on standard output.
    public static class MessageBox
    {
        public static void Show(string messageBoxText) => Console.WriteLine(messageBoxText);
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Content Content { get; } = new Content();
    }

    // The phone's 480x800 screen.
    public class Content
    {
        public double ActualWidth => 480;
        public double ActualHeight => 800;
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }
}
