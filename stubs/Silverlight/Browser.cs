// Stand-in for Silverlight's browser bridge and for the plug-in's side of it: the host page is
// kept by AngleSharp, and its own script is run by AngleSharp.Js.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Dom.Events;
using AngleSharp.Js;
using AngleSharp.Scripting;
using Jint;
using Jint.Runtime;

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlDocument Document { get; internal set; }
        public static HtmlWindow Window { get; internal set; }
    }

    public class HtmlDocument
    {
        internal readonly IDocument dom;
        internal HtmlDocument(IDocument dom) { this.dom = dom; }

        public HtmlElement GetElementById(string id)
        {
            IElement element = dom.GetElementById(id);
            return element == null ? null : new HtmlElement(element);
        }
    }

    public class HtmlElement
    {
        readonly IElement element;
        internal HtmlElement(IElement element) { this.element = element; }
        public string Id { get { return element.Id; } }

        /// <summary>Only innerHTML is set by slMap.</summary>
        public void SetProperty(string name, object value)
        {
            if (name != "innerHTML")
            {
                throw new NotSupportedException(name);
            }
            element.InnerHtml = value == null ? "" : value.ToString();
        }

        public bool AttachEvent(string eventName, EventHandler handler)
        {
            element.AddEventListener(eventName, (sender, e) => handler(this, EventArgs.Empty));
            return true;
        }
    }

    public class HtmlWindow
    {
        readonly Engine script;
        internal HtmlWindow(Engine script) { this.script = script; }

        /// <summary>Calls the page's script function; fails where the page lacks it.</summary>
        public object Invoke(string name, params object[] args) { return script.Invoke(name, args).ToObject(); }

        /// <summary>A script error is shown on standard error, as a browser's console would.</summary>
        public object Eval(string code)
        {
            try
            {
                return script.Evaluate(code).ToObject();
            }
            catch (JavaScriptException ex)
            {
                Console.Error.WriteLine("Uncaught " + ex.Error);
                throw;
            }
        }
    }
}

namespace Silverlight
{
    /// <summary>
    /// The plug-in's part: opens the host page, and hands the app each input through Input.
    /// </summary>
    public static class Plugin
    {
        public static void Open(string page)
        {
            IBrowsingContext context = BrowsingContext.New(Configuration.Default.WithCss().WithJs());
            string address = new Uri(Path.GetFullPath(page)).AbsoluteUri;
            IDocument dom = context.OpenAsync(r => r.Content(File.ReadAllText(page)).Address(address)).Result;
            HtmlPage.Document = new HtmlDocument(dom);
            HtmlPage.Window = new HtmlWindow(context.GetService<JsScriptingService>().GetOrCreateJint(dom));
            Application.host.Source = new Uri(new Uri(address), dom.QuerySelector("object param[name=source]").GetAttribute("value"));
        }

        public static void Start(Application app) { Input(app.OnStartup); }
        public static void Exit(Application app) { Input(app.OnExit); }
        public static void Pointer(UIElement element, bool enter) { Input(() => element.OnPointer(enter)); }
        public static void Wheel(UIElement element, int delta) { Input(() => element.OnWheel(delta)); }
        public static string Body() { return HtmlPage.Document.dom.Body.InnerHtml; }

        public static void Click(string id)
        {
            IElement element = HtmlPage.Document.dom.GetElementById(id) ?? throw new ArgumentException("no element " + id);
            Input(() => element.Dispatch(new Event("click", true, true)));
        }

        /// <summary>The rows' texts from the first one shown.</summary>
        public static string[] Shown(ListBox list)
        {
            return list.Items.Skip(list.top).Select(o => o.GetType().GetProperty(list.DisplayMemberPath).GetValue(o).ToString()).ToArray();
        }

        public static void Pick(ListBox list, string row)
        {
            int i = Array.IndexOf(Shown(list), row);
            if (i < 0)
            {
                throw new ArgumentException(row + " is not shown");
            }
            Input(() => list.SelectedIndex = list.top + i);
        }

        /// <summary>
        /// Runs one input, then the dispatcher's queue. An exception that escapes raises
        /// Application.UnhandledException; one left unhandled goes on up.
        /// </summary>
        public static void Input(Action input)
        {
            Queue<Action> queue = Deployment.Current.Dispatcher.queue;
            for (Action a = input; a != null; a = queue.Count > 0 ? queue.Dequeue() : null)
            {
                try
                {
                    a();
                }
                catch (Exception ex)
                {
                    if (!Application.Current.OnUnhandled(ex))
                    {
                        throw;
                    }
                }
            }
        }
    }
}
