// Stand-in for the Silverlight browser plug-in: opens the host page, starts slMap.App and hands it
// a user's input, one action a line, printing after each what the user then sees:
//   enter NAME / leave NAME   the pointer enters or leaves the selector NAME
//   wheel NAME DELTA          a wheel notch over NAME's open list (-120 scrolls down)
//   pick NAME ROW             a click on the row ROW of NAME's open list
//   click ID                  a click on the page's element ID
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Silverlight;

namespace slMap.Host
{
    public static class Program
    {
        static App app;

        public static void Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            Start(args.Length > 0 ? Path.GetFullPath(args[0]) : "slMapTestPage.html");
            Console.WriteLine(Show());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    Do(line);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex.Message);
                }
                Console.WriteLine(Show());
            }
            Plugin.Exit(app);
        }

        /// <summary>Opens the page and starts the app where data.xml lies.</summary>
        public static void Start(string page)
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Plugin.Open(page);
            app = new App();
            Plugin.Start(app);
        }

        public static void Do(string line)
        {
            string[] words = line.Trim().Split(' ');
            if (words[0] == "click")
            {
                Plugin.Click(words[1]);
                return;
            }
            ItemSelectan selector = (ItemSelectan)((MainPage)app.RootVisual).FindName(words[1]) ?? throw new ArgumentException("no selector " + words[1]);
            ListBox list = (ListBox)selector.FindName("lstSelect");
            if (words[0] == "enter" || words[0] == "leave")
            {
                Plugin.Pointer(selector, words[0] == "enter");
                return;
            }
            if (list.Visibility != Visibility.Visible)
            {
                throw new InvalidOperationException(words[1] + "'s list is closed");
            }
            if (words[0] == "wheel")
            {
                Plugin.Wheel(list, int.Parse(words[2]));
            }
            else if (words[0] == "pick")
            {
                Plugin.Pick(list, words[2]);
            }
            else
            {
                throw new ArgumentException("unknown action " + words[0]);
            }
        }

        /// <summary>The page's body, then each selector's text and, where its list is open, its rows.</summary>
        public static string Show()
        {
            StringBuilder screen = new StringBuilder(Plugin.Body()).Append('\n');
            foreach (ItemSelectan selector in ((StackPanel)((MainPage)app.RootVisual).Content).Children)
            {
                ListBox list = (ListBox)selector.FindName("lstSelect");
                screen.Append(selector.Name + ": " + selector.Text);
                if (list.Visibility == Visibility.Visible)
                {
                    screen.Append(" | " + string.Join(" | ", Plugin.Shown(list)));
                }
                screen.Append('\n');
            }
            return screen.ToString();
        }
    }
}
