/*
 * These tests drive the app through the console host's own Start, Do and Show, and read each
 * result back from the screen text that Show builds. Run opens the test page and builds a new App,
 * then plays its lines. Act plays more lines on whatever app is current, so state from earlier
 * lines in the same test carries over. Shows and AssertColours pick single values out of that
 * screen text. The host, page, window and Application.Current are static, so every test works on
 * the one app most recently started.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using slMap.Host;
using Xunit;

namespace slMap.Tests
{
    /// <summary>
    /// One test a job that the app offers, driven as the host drives the app. One class, so the
    /// tests share the stand-in's state one at a time.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// These are colours as they appear in the serialised inline style of the two tab cells;
        /// AssertColours looks for them just after "background-color: ".
        /// </summary>
        const string Silver = "rgba(192, 192, 192, 1)", Aquamarine = "rgba(127, 255, 212, 1)";

        static string Run(params string[] lines)
        {
            // Start opens the page file again and replaces the page, the window and
            // Application.Current, so a Run begins from the page's own markup and not from an
            // earlier test's clicks.
            Program.Start("slMapTestPage.html");
            return Act(lines);
        }

        /// <summary>Each pick first moves the pointer into the selector, which opens its list.</summary>
        static string Act(params string[] lines)
        {
            foreach (string line in lines)
            {
                if (line.StartsWith("pick "))
                {
                    // No leave follows, so a picked selector may still have the pointer in it when
                    // the screen is taken.
                    Program.Do("enter " + line.Split(' ')[1]);
                }
                Program.Do(line);
            }
            return Program.Show();
        }

        /// <summary>What a selector shows (its text, then its open list's rows), or a page span's text.</summary>
        static string Shows(string screen, string name)
        {
            // A selector line reads "NAME: text | row | row", so the prefix with ": " finds only
            // selector lines. For a span, the regex takes the text between id="NAME"> and the next
            // tag: id="spnResSeiryoku1">上杉< gives 上杉. Where neither matches, Groups[1].Value of a
            // failed match is the empty string.
            string line = screen.Split('\n').FirstOrDefault(l => l.StartsWith(name + ": "));
            return line != null ? line.Substring(name.Length + 2) : Regex.Match(screen, "id=\"" + name + "\">([^<]*)<").Groups[1].Value;
        }

        static void AssertColours(string screen, string tab1, string tab2)
        {
            // The match depends on the serialised markup putting style directly after the id, as
            // in id="td_ResSeiryoku1" style="background-color: rgba(...".
            Assert.Contains("td_ResSeiryoku1\" style=\"background-color: " + tab1, screen);
            Assert.Contains("td_ResSeiryoku2\" style=\"background-color: " + tab2, screen);
        }

        [Fact]
        public void StartLogsDataAddressAndFillsSelectors()
        {
            // Entering a selector opens its list and nothing leaves it, so Show prints both
            // selectors' rows after their text.
            string s = Run("enter sltSeiryoku1", "enter sltSenjou3");
            Assert.EndsWith("/ClientBin/mst.xml", Shows(s, "spnTestLog"));
            Assert.Equal("未選択 | 織田 | 武田 | 上杉", Shows(s, "sltSeiryoku1"));
            Assert.Equal("未選択 | 北砦 | 本陣 | 南砦", Shows(s, "sltSenjou3"));
        }

        [Fact]
        public void SideOneListsItsCommandersAndTheOtherSides()
        {
            string s = Run("pick sltSeiryoku1 織田", "pick sltSeiryoku2 武田", "pick sltS2Bushou1 信玄",
                "pick sltSeiryoku1 上杉", "enter sltS1Bushou1", "enter sltSeiryoku2", "enter sltS2Bushou1");
            Assert.Equal("上杉", Shows(s, "spnResSeiryoku1"));
            Assert.Equal("弐", Shows(s, "spnResSeiryoku2"));
            Assert.Equal("未選択 | 謙信 | 景勝 | 兼続 | 景綱", Shows(s, "sltS1Bushou1"));
            Assert.Equal("未選択 | 織田 | 武田", Shows(s, "sltSeiryoku2"));
            // The part before the first " | " is the selector's text. "未選択 | " means the open
            // list's rows join to nothing.
            Assert.Equal("未選択 | ", Shows(s, "sltS2Bushou1"));
        }

        [Fact]
        public void SideTwoListsItsCommanders()
        {
            string s = Run("pick sltSeiryoku1 織田", "pick sltSeiryoku2 武田", "pick sltS2Bushou1 信玄",
                "pick sltS2Bushou2 勝頼", "pick sltSeiryoku2 上杉", "enter sltS2Bushou1", "enter sltS2Bushou2");
            Assert.Equal("上杉", Shows(s, "spnResSeiryoku2"));
            Assert.Equal("未選択 | 謙信 | 景勝 | 兼続 | 景綱", Shows(s, "sltS2Bushou1"));
            Assert.Equal("未選択 | ", Shows(s, "sltS2Bushou2"));
        }

        [Fact]
        public void CommandersExcludeThoseChosenBefore()
        {
            string s = Run("pick sltSeiryoku1 織田", "pick sltSeiryoku2 武田", "pick sltS1Bushou1 信長", "pick sltS1Bushou2 秀吉",
                "pick sltS2Bushou1 信玄", "pick sltS2Bushou2 勝頼", "enter sltS1Bushou3", "enter sltS2Bushou3");
            Assert.Equal("未選択 | 勝家 | 利家", Shows(s, "sltS1Bushou3"));
            Assert.Equal("未選択 | 信繁 | 昌幸", Shows(s, "sltS2Bushou3"));
            // Act does not restart, so these picks build on the six above.
            s = Act("pick sltS1Bushou3 勝家", "pick sltS1Bushou1 利家", "pick sltS2Bushou3 信繁", "pick sltS2Bushou1 昌幸",
                "enter sltS1Bushou2", "enter sltS1Bushou3", "enter sltS2Bushou2", "enter sltS2Bushou3");
            Assert.Equal("未選択 | 信長 | 秀吉 | 勝家", Shows(s, "sltS1Bushou2"));
            Assert.Equal("未選択 | ", Shows(s, "sltS1Bushou3"));
            Assert.Equal("未選択 | 信玄 | 勝頼 | 信繁", Shows(s, "sltS2Bushou2"));
            Assert.Equal("未選択 | ", Shows(s, "sltS2Bushou3"));
        }

        [Fact]
        public void SummariesShowEachBattlefieldForTheViewingSide()
        {
            string s = Run("pick sltSeiryoku1 織田", "pick sltSeiryoku2 武田", "pick sltHour 9", "pick sltMinute 30",
                "pick sltJikanShubetu 延長", "pick sltSenjou1 北砦", "pick sltSenjou2 本陣", "pick sltSenjou3 南砦",
                "pick sltS1Bushou1 信長", "pick sltS2Bushou1 信玄");
            Assert.Equal("対武田 9:30～　延長％ｎ北砦(攻)　本陣(守)　南砦(攻)", Shows(s, "spnResAllType1"));
            Assert.Equal("対武田 9:30～　延長％ｎ北砦(攻)：信長　本陣(守)：未選択　南砦(攻)：未選択　", Shows(s, "spnResAllType2"));
            // The click keeps every pick above and changes only which side the two summaries are
            // written from, so 攻 and 守 swap.
            s = Act("click td_ResSeiryoku2");
            Assert.Equal("織田対 9:30～　延長％ｎ北砦(守)　本陣(攻)　南砦(守)　", Shows(s, "spnResAllType1"));
            Assert.Equal("織田対 9:30～　延長％ｎ北砦(守)：信玄　本陣(攻)：未選択　南砦(守)：未選択　", Shows(s, "spnResAllType2"));
        }

        [Fact]
        public void TabClickColoursTheCellsAndShowsThatSidesPair()
        {
            string s = Run("click td_ResSeiryoku2");
            AssertColours(s, Silver, Aquamarine);
            // Before any pick the summary spans hold no text, which Shows reports as the empty
            // string.
            Assert.Equal("", Shows(s, "spnResAllType1"));
            Assert.Equal("", Shows(s, "spnResAllType2"));
            s = Act("pick sltSeiryoku1 織田", "click td_ResSeiryoku1");
            AssertColours(s, Aquamarine, Silver);
            Assert.StartsWith("対未選択 ", Shows(s, "spnResAllType1"));
        }

        [Fact]
        public void EscapedErrorIsReportedInThePageAndTheAppGoesOn()
        {
            string page = Path.GetTempFileName();
            // The page copy no longer defines Change_BgColor, so any call the app makes to it
            // fails. The first assertion expects that failure written to standard error as an
            // uncaught script error.
            File.WriteAllText(page, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "slMapTestPage.html")).Replace("Change_BgColor", "Other"));
            StringWriter console = new StringWriter();
            // Standard error stays redirected after this test. The assertion below reads
            // everything written to it since this line.
            Console.SetError(console);
            Program.Start(page);
            string s = Act("click td_ResSeiryoku1", "pick sltSeiryoku1 織田");
            File.Delete(page);
            Assert.StartsWith("Uncaught Error: Unhandled Error in Silverlight Application ", console.ToString());
            // The pick after the failed click still updates the page, so the app carried on past
            // the error.
            Assert.Equal("織田", Shows(s, "spnResSeiryoku1"));
        }

        [Fact]
        public void SelectorOpensWithThePointerScrollsAndRefillsQuietly()
        {
            // One notch of -120 moves the first shown row down by one, so the rows after the text
            // start at 1 instead of 0. The +120 below moves them back.
            string s = Run("enter sltHour", "wheel sltHour -120");
            Assert.StartsWith("未選択 | 1 | 2 |", Shows(s, "sltHour"));
            s = Act("wheel sltHour 120");
            Assert.StartsWith("未選択 | 0 | 1 |", Shows(s, "sltHour"));
            ((ItemSelectan)((MainPage)Application.Current.RootVisual).FindName("sltHour")).XMLKey = "";
            Assert.Equal("未選択 | ", Shows(Program.Show(), "sltHour"));
            // After leave the sltHour line has no " | ", so its list is closed. Picking side one
            // again clears side two's pick, as the sltSeiryoku2 assertion checks.
            s = Act("leave sltHour", "pick sltSeiryoku1 織田", "pick sltSeiryoku2 武田", "pick sltSeiryoku1 上杉");
            Assert.Equal("未選択", Shows(s, "sltHour"));
            Assert.Equal("上杉", Shows(s, "sltSeiryoku1"));
            Assert.Equal("未選択", Shows(s, "sltSeiryoku2"));
            Assert.StartsWith("対未選択 ", Shows(s, "spnResAllType1"));
        }
    }
}
