// Stand-in of the Windows Phone platform: the XAML reader behind Application.LoadComponent. It
// creates the elements whose types this stand-in holds, sets their properties and events, adds
// their children and registers their names; markup extensions and templates are skipped.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace WindowsPhone
{
    internal static class Xaml
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string PresentationNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly string[] PresentationClrNamespaces = { "System.Windows", "System.Windows.Controls", "System.Windows.Media" };

        /// <summary>
        /// The x:Class of a XAML file embedded in the app's assembly under its file name.
        /// </summary>
        internal static string ClassOf(Assembly assembly, string fileName)
        {
            return (string)Read(assembly, fileName).Root.Attribute(XName.Get("Class", XamlNamespace));
        }

        internal static void Load(object component, Uri resourceLocator)
        {
            // "/PhotoLock;component/Page.xaml"
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(new[] { ";component/" }, StringSplitOptions.None);
            XElement root = Read(Assembly.Load(new AssemblyName(parts[0])), parts[1]).Root;
            string className = (string)root.Attribute(XName.Get("Class", XamlNamespace));
            if (className != component.GetType().FullName)
            {
                throw new InvalidOperationException(parts[1] + ": x:Class " + className + " names no class of the component " + component.GetType().FullName + ".");
            }
            FrameworkElement names = component as FrameworkElement;
            Fill(component, root, component, names);
        }

        private static XDocument Read(Assembly assembly, string fileName)
        {
            using (Stream stream = assembly.GetManifestResourceStream(fileName))
            {
                if (stream == null)
                {
                    throw new FileNotFoundException("No XAML " + fileName + " in " + assembly.GetName().Name + ".");
                }
                return XDocument.Load(stream);
            }
        }

        private static object Create(XElement element, object component, FrameworkElement names)
        {
            Type type = TypeOf(element.Name);
            if (type == null)
            {
                return null;
            }
            object created = Activator.CreateInstance(type);
            Fill(created, element, component, names);
            return created;
        }

        private static void Fill(object target, XElement element, object component, FrameworkElement names)
        {
            Type type = target.GetType();
            // Attributes that name neither an event nor a writable property are passed over
            // without error; Silverlight's parser throws for them.
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string name = attribute.Name.LocalName;
                if (attribute.Name.NamespaceName == XamlNamespace)
                {
                    if (name == "Name" && names != null)
                    {
                        names.Names[attribute.Value] = target;
                    }
                }
                else if (attribute.Value.StartsWith("{"))
                {
                    // A markup extension: {StaticResource}, {Binding}.
                }
                else if (name.Contains('.'))
                {
                    SetAttached(target, attribute);
                }
                else if (type.GetEvent(name) != null)
                {
                    EventInfo info = type.GetEvent(name);
                    MethodInfo handler = component.GetType().GetMethod(attribute.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (handler == null)
                    {
                        // Silverlight reports a handler it cannot find as a XamlParseException;
                        // here it is a MissingMethodException.
                        throw new MissingMethodException(component.GetType().FullName + " has no handler " + attribute.Value + " for " + name + ".");
                    }
                    info.AddEventHandler(target, Delegate.CreateDelegate(info.EventHandlerType, component, handler));
                }
                else if (type.GetProperty(name) != null && type.GetProperty(name).CanWrite)
                {
                    PropertyInfo property = type.GetProperty(name);
                    property.SetValue(target, Convert(attribute.Value, property.PropertyType));
                }
            }
            foreach (XElement child in element.Elements())
            {
                if (child.Name.LocalName.Contains('.'))
                {
                    SetPropertyElement(target, child, component, names);
                }
                else
                {
                    object created = Create(child, component, names);
                    if (created != null)
                    {
                        AddChild(target, created);
                    }
                }
            }
        }

        // <ApplicationBar.MenuItems>, <Application.ApplicationLifetimeObjects>, <Page.ApplicationBar>.
        private static void SetPropertyElement(object target, XElement element, object component, FrameworkElement names)
        {
            PropertyInfo property = target.GetType().GetProperty(element.Name.LocalName.Split('.')[1]);
            if (property == null)
            {
                // A property element naming no property of the target is skipped with its
                // children, where Silverlight throws.
                return;
            }
            foreach (XElement child in element.Elements())
            {
                object created = Create(child, component, names);
                if (created == null)
                {
                    continue;
                }
                if (typeof(IList).IsAssignableFrom(property.PropertyType))
                {
                    ((IList)property.GetValue(target)).Add(created);
                }
                else
                {
                    property.SetValue(target, created);
                }
            }
        }

        private static void AddChild(object parent, object child)
        {
            if (parent is Panel)
            {
                ((Panel)parent).Children.Add((UIElement)child);
            }
            else if (parent is ItemsControl)
            {
                ((ItemsControl)parent).Items.Add(child);
            }
            else if (parent is ContentControl)
            {
                ((ContentControl)parent).Content = child;
            }
            else if (parent is ApplicationBar)
            {
                ((ApplicationBar)parent).Buttons.Add(child);
            }
        }

        // Canvas.Left="145": the owner's static SetLeft, where the stand-in holds one.
        private static void SetAttached(object target, XAttribute attribute)
        {
            string[] parts = attribute.Name.LocalName.Split('.');
            Type owner = TypeOf(attribute.Name.Namespace + parts[0]);
            MethodInfo setter = owner == null ? null : owner.GetMethod("Set" + parts[1], BindingFlags.Static | BindingFlags.Public);
            if (setter != null)
            {
                setter.Invoke(null, new[] { target, Convert(attribute.Value, setter.GetParameters()[1].ParameterType) });
            }
        }

        private static Type TypeOf(XName name)
        {
            Assembly platform = typeof(Xaml).Assembly;
            string ns = name.NamespaceName == "" ? PresentationNamespace : name.NamespaceName;
            if (ns == PresentationNamespace)
            {
                return PresentationClrNamespaces.Select(n => platform.GetType(n + "." + name.LocalName)).FirstOrDefault(t => t != null);
            }
            if (ns.StartsWith("clr-namespace:"))
            {
                return platform.GetType(ns.Substring("clr-namespace:".Length).Split(';')[0] + "." + name.LocalName);
            }
            return null;
        }

        private static object Convert(string text, Type type)
        {
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            if (type == typeof(double))
            {
                return text == "Auto" ? double.NaN : double.Parse(text, CultureInfo.InvariantCulture);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type == typeof(Brush))
            {
                // Any brush text, a colour name or hex value alike, gives a default
                // SolidColorBrush with no colour read from it; Silverlight builds a brush of that
                // colour.
                return new SolidColorBrush();
            }
            if (type == typeof(ImageSource))
            {
                return new BitmapImage(new Uri(text, UriKind.Relative));
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
