// Stand-in for Silverlight's controls and UI automation: only the members that slMap and its
// views use.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class UserControl : FrameworkElement { public UIElement Content { get; set; } }
    public class StackPanel : FrameworkElement { public List<UIElement> Children { get; } = new List<UIElement>(); }
    public class TextBlock : FrameworkElement { public string Text { get; set; } }

    public class Border : FrameworkElement
    {
        public Brush Background { get; set; }
        public UIElement Child { get; set; }
    }

    /// <summary>Read-only while the list's ItemsSource is set.</summary>
    public class ItemCollection : Collection<object>
    {
        internal bool bound;

        /// <summary>
        /// Only Clear is refused while the list is bound. Add, Insert and Remove still change the
        /// rows in this stub, unlike Silverlight, where any change to Items throws while
        /// ItemsSource is set.
        /// </summary>
        protected override void ClearItems()
        {
            if (bound)
            {
                throw new InvalidOperationException("Operation not supported on read-only collection.");
            }
            base.ClearItems();
        }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs { }
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ListBox : FrameworkElement
    {
        /// <summary>Every row is this high, so a list shows Height / RowHeight rows.</summary>
        internal const double RowHeight = 20;
        /// <summary>The first row shown.</summary>
        internal int top;
        int index = -1;
        IEnumerable source;

        public ItemCollection Items { get; } = new ItemCollection();
        public string DisplayMemberPath { get; set; }
        public event SelectionChangedEventHandler SelectionChanged;

        public IEnumerable ItemsSource
        {
            get { return source; }
            set
            {
                source = value;
                // Rows added to Items by hand are dropped here without error, unlike Silverlight,
                // which throws when ItemsSource is set while Items holds rows of its own.
                Items.bound = false;
                Items.Clear();
                // The rows are copied once. Later changes to an observable source are not
                // followed, as Silverlight's ListBox would follow them.
                foreach (object item in value ?? new object[0])
                {
                    Items.Add(item);
                }
                Items.bound = value != null;
                top = 0;
                SelectedIndex = -1;
            }
        }

        public int SelectedIndex
        {
            get { return index; }
            set
            {
                if (index == value)
                {
                    return;
                }
                index = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }

        public object SelectedItem { get { return index < 0 ? null : Items[index]; } }

        protected internal override AutomationPeer OnCreateAutomationPeer() { return new ListBoxAutomationPeer(this); }
    }
}

namespace System.Windows.Automation
{
    public enum PatternInterface { Scroll }
    public enum ScrollAmount { SmallDecrement, NoAmount, SmallIncrement }
}

namespace System.Windows.Automation.Provider
{
    public interface IScrollProvider
    {
        bool VerticallyScrollable { get; }
        void Scroll(ScrollAmount horizontalAmount, ScrollAmount verticalAmount);
    }
}

namespace System.Windows.Automation.Peers
{
    public abstract class AutomationPeer
    {
        public virtual object GetPattern(PatternInterface patternInterface) { return null; }
    }

    public class FrameworkElementAutomationPeer : AutomationPeer
    {
        public static AutomationPeer FromElement(UIElement element) { return element.peer; }

        public static AutomationPeer CreatePeerForElement(UIElement element)
        {
            return element.peer ?? (element.peer = element.OnCreateAutomationPeer());
        }
    }

    class ListBoxAutomationPeer : FrameworkElementAutomationPeer, IScrollProvider
    {
        readonly Controls.ListBox list;
        public ListBoxAutomationPeer(Controls.ListBox list) { this.list = list; }
        int Shown { get { return (int)(list.Height / Controls.ListBox.RowHeight); } }

        public override object GetPattern(PatternInterface patternInterface) { return this; }
        public bool VerticallyScrollable { get { return list.Items.Count > Shown; } }

        public void Scroll(ScrollAmount horizontalAmount, ScrollAmount verticalAmount)
        {
            if (verticalAmount == ScrollAmount.SmallIncrement)
            {
                list.top = Math.Min(list.top + 1, list.Items.Count - Shown);
            }
            else if (verticalAmount == ScrollAmount.SmallDecrement)
            {
                list.top = Math.Max(list.top - 1, 0);
            }
        }
    }
}
