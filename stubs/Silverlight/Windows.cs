// Stand-in for Silverlight's System.Windows runtime: only the members that slMap and its views
// use, doing their work in plain .NET so that the app runs without the browser plug-in.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using System.Windows.Automation.Peers;
using System.Windows.Input;
using System.Windows.Threading;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public class StartupEventArgs : EventArgs { }
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex) { ExceptionObject = ex; }
        public Exception ExceptionObject { get; private set; }
        public bool Handled { get; set; }
    }

    public class SilverlightHost
    {
        /// <summary>The XAP's address, set by the plug-in from the page's object tag.</summary>
        public Uri Source { get; internal set; }
    }

    public class Application
    {
        internal static readonly SilverlightHost host = new SilverlightHost();

        public Application() { Current = this; }
        public static Application Current { get; private set; }
        public SilverlightHost Host { get { return host; } }
        public UIElement RootVisual { get; set; }
        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void OnStartup() { Startup?.Invoke(this, new StartupEventArgs()); }
        internal void OnExit() { Exit?.Invoke(this, EventArgs.Empty); }

        /// <summary>Raises UnhandledException and tells whether a handler marked it handled.</summary>
        internal bool OnUnhandled(Exception ex)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(ex);
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }

        /// <summary>
        /// Builds the view "/Assembly;component/View.xaml", embedded in the component's assembly,
        /// on the component.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string path = resourceLocator.OriginalString;
            using (IO.Stream s = component.GetType().Assembly.GetManifestResourceStream(path.Substring(path.IndexOf("component/") + 10)))
            {
                Build(component, component, XElement.Load(s));
            }
        }

        static void Build(object component, object target, XElement xml)
        {
            foreach (XAttribute a in xml.Attributes())
            {
                string name = a.Name.LocalName;
                if (a.IsNamespaceDeclaration || name == "Class")
                {
                    continue;
                }
                // A name used twice in one view silently overwrites the earlier entry here, unlike
                // Silverlight's XAML parser, which rejects duplicate names in a namescope.
                if (name == "Name")
                {
                    ((FrameworkElement)target).Name = a.Value;
                    ((FrameworkElement)component).names[a.Value] = target;
                    continue;
                }
                EventInfo ev = target.GetType().GetEvent(name);
                if (ev != null)
                {
                    ev.AddEventHandler(target, Delegate.CreateDelegate(ev.EventHandlerType, component, a.Value));
                    continue;
                }
                PropertyInfo p = target.GetType().GetProperty(name);
                // Values go only through Enum.Parse or Convert.ChangeType, so an attribute such as
                // a brush colour fails in this stub. Silverlight's XAML parser converts such
                // values with type converters.
                p.SetValue(target, p.PropertyType.IsEnum ? Enum.Parse(p.PropertyType, a.Value)
                    : Convert.ChangeType(a.Value, p.PropertyType, CultureInfo.InvariantCulture));
            }
            foreach (XElement x in xml.Elements())
            {
                // The default xmlns holds the controls; a clr-namespace prefix names the component's own.
                string ns = x.Name.NamespaceName;
                Type t = ns.StartsWith("clr-namespace:")
                    ? component.GetType().Assembly.GetType(ns.Substring(14) + "." + x.Name.LocalName)
                    : typeof(Application).Assembly.GetType("System.Windows.Controls." + x.Name.LocalName);
                object child = Activator.CreateInstance(t);
                Build(component, child, x);
                PropertyInfo children = target.GetType().GetProperty("Children");
                if (children != null)
                {
                    ((IList)children.GetValue(target)).Add(child);
                }
                else
                {
                    (target.GetType().GetProperty("Content") ?? target.GetType().GetProperty("Child")).SetValue(target, child);
                }
            }
        }
    }

    public class Deployment
    {
        static readonly Deployment current = new Deployment();
        readonly Dispatcher dispatcher = new Dispatcher();
        public static Deployment Current { get { return current; } }
        public Dispatcher Dispatcher { get { return dispatcher; } }
    }

    public class UIElement
    {
        internal AutomationPeer peer;
        public Visibility Visibility { get; set; }
        public event MouseEventHandler MouseEnter, MouseLeave;
        public event MouseWheelEventHandler MouseWheel;

        internal void OnPointer(bool enter) { (enter ? MouseEnter : MouseLeave)?.Invoke(this, new MouseEventArgs()); }
        internal void OnWheel(int delta) { MouseWheel?.Invoke(this, new MouseWheelEventArgs { Delta = delta }); }
        protected internal virtual AutomationPeer OnCreateAutomationPeer() { return null; }
    }

    public class FrameworkElement : UIElement
    {
        /// <summary>The names that this element's view gave, for FindName.</summary>
        internal readonly Dictionary<string, object> names = new Dictionary<string, object>();
        public string Name { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;

        /// <summary>
        /// Only names given by a view built on this very element are found, so a child element
        /// gives null. In Silverlight, FindName on any element of a namescope finds names across
        /// the whole scope.
        /// </summary>
        public object FindName(string name)
        {
            object element;
            names.TryGetValue(name, out element);
            return element;
        }
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        /// <summary>Run by the plug-in once the current input has returned.</summary>
        internal readonly Queue<Action> queue = new Queue<Action>();
        public void BeginInvoke(Action a) { queue.Enqueue(a); }
    }
}

namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs { }
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public class MouseWheelEventArgs : MouseEventArgs { public int Delta { get; internal set; } }
    public delegate void MouseWheelEventHandler(object sender, MouseWheelEventArgs e);
}

namespace System.Windows.Media
{
    public class Brush { }
}

// Only named by slMap's using directives: a namespace is seen from another assembly through a type.
namespace System.Windows.Ink { internal class Unused { } }
namespace System.Windows.Media.Animation { internal class Unused { } }
namespace System.Windows.Documents { internal class Unused { } }
