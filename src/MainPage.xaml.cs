/*
 * Joins several ItemSelectan controls into a chain of dependent choices and writes a summary of
 * them into elements of the hosting HTML page. OnChangeItemSelectan handles a selector's change by
 * its name: it refills or clears the selectors that depend on it, then calls CreateViewString.
 * That method builds four summary strings, and SetViewString writes one pair of them into the
 * page, the pair chosen by blIsViewSeiryoku1. Clicking one of two HTML cells flips that flag,
 * recolours the cells through a page script function and redisplays the strings without rebuilding
 * them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.Xml.Linq;
using System.Linq;

namespace slMap
{
    public partial class MainPage : UserControl
    {

        String[] strView;
        /// <summary>
        /// These elements are looked up when the fields are initialised, before the constructor
        /// body runs, so the host page must already contain these ids when the page is created.
        /// </summary>
        HtmlElement htlResTab1 = HtmlPage.Document.GetElementById("td_ResSeiryoku1");
        HtmlElement htlResTab2 = HtmlPage.Document.GetElementById("td_ResSeiryoku2");
        HtmlElement htlResTabText1 = HtmlPage.Document.GetElementById("spnResSeiryoku1");
        HtmlElement htlResTabText2 = HtmlPage.Document.GetElementById("spnResSeiryoku2");
        HtmlElement htlResAll1 = HtmlPage.Document.GetElementById("spnResAllType1");
        HtmlElement htlResAll2 = HtmlPage.Document.GetElementById("spnResAllType2");
        /// <summary>
        /// True shows strView[0] and [1], false shows strView[2] and [3].
        /// </summary>
        Boolean blIsViewSeiryoku1 = true;


        public MainPage()
        {

            InitializeComponent();

            strView = new String[4];
            HtmlElement htlTestLog = HtmlPage.Document.GetElementById("spnTestLog");
            // Shows the XAP address with the text "slmap.xap" replaced by "mst.xml"; Replace is
            // case-sensitive, so an address without that exact text is shown unchanged.
            htlTestLog.SetProperty("innerHTML",Application.Current.Host.Source.AbsoluteUri.Replace("slmap.xap","mst.xml"));
            

            // Both cells share one handler, which tells them apart by Id.
            htlResTab1.AttachEvent("click", OnClick_TD_ResSeiryoku);
            htlResTab2.AttachEvent("click", OnClick_TD_ResSeiryoku);
        }

        /// <summary>
        /// Strings 0 and 1 open with the second side, strings 2 and 3 with the first; all four then
        /// add the time and the three senjou choices, and strings 1 and 3 also add the bushou
        /// picked for side 1 or side 2.
        /// </summary>
        private void CreateViewString()
        {
 
            strView = new String[4];
            String[] strSenjouMuki = new String[2];


            strView[0] = "対" + sltSeiryoku2.Text + " ";
            strView[1] = "対" + sltSeiryoku2.Text + " ";
            strView[2] = sltSeiryoku1.Text+"対 ";
            strView[3] = sltSeiryoku1.Text+"対 ";
            // With hour "10" and minute "30" each string gains "10:30" followed by the range mark.
            strView[0] += sltHour.Text + ":" + sltMinute.Text + "～　";
            strView[1] += sltHour.Text + ":" + sltMinute.Text + "～　";
            strView[2] += sltHour.Text + ":" + sltMinute.Text + "～　";
            strView[3] += sltHour.Text + ":" + sltMinute.Text + "～　";
            strView[0] += sltJikanShubetu.Text + "％ｎ";
            strView[1] += sltJikanShubetu.Text + "％ｎ";
            strView[2] += sltJikanShubetu.Text + "％ｎ";
            strView[3] += sltJikanShubetu.Text + "％ｎ";
            // Index 0 of the returned pair is used for strings 0 and 1, index 1 for strings 2 and
            // 3.
            strSenjouMuki = getSenjouMuki(sltSenjou1.Text);
            strView[0] += sltSenjou1.Text + strSenjouMuki[0]+"　";
            strView[1] += sltSenjou1.Text + strSenjouMuki[0] + "：" + sltS1Bushou1.Text + "　";
            strView[2] += sltSenjou1.Text + strSenjouMuki[1]+"　";
            strView[3] += sltSenjou1.Text +strSenjouMuki[1]+ "：" + sltS2Bushou1.Text + "　";
            strSenjouMuki = getSenjouMuki(sltSenjou2.Text);
            strView[0] += sltSenjou2.Text + strSenjouMuki[0]+"　";
            strView[1] += sltSenjou2.Text + strSenjouMuki[0] + "：" + sltS1Bushou2.Text + "　";
            strView[2] += sltSenjou2.Text + strSenjouMuki[1] + "　";
            strView[3] += sltSenjou2.Text + strSenjouMuki[1] + "：" + sltS2Bushou2.Text + "　";
            strSenjouMuki = getSenjouMuki(sltSenjou3.Text);
            strView[0] += sltSenjou3.Text + strSenjouMuki[0];
            strView[1] += sltSenjou3.Text + strSenjouMuki[0] + "：" + sltS1Bushou3.Text + "　";
            strView[2] += sltSenjou3.Text + strSenjouMuki[1] + "　";
            strView[3] += sltSenjou3.Text + strSenjouMuki[1] + "：" + sltS2Bushou3.Text + "　";

            SetViewString();
              
        }

        private void OnClick_TD_ResSeiryoku(object sender, EventArgs e)
        {

            HtmlElement htlBase = (HtmlElement)sender;

            if (htlBase.Id == "td_ResSeiryoku1")
            {
                
                blIsViewSeiryoku1 = true;
                // Calls a script function of the host page, so the page must define Change_BgColor
                // taking an element id and a colour.
                HtmlPage.Window.Invoke("Change_BgColor","td_ResSeiryoku1","aquamarine");
                HtmlPage.Window.Invoke("Change_BgColor","td_ResSeiryoku2","silver");

            }
            else
            {
                blIsViewSeiryoku1 = false;
                HtmlPage.Window.Invoke("Change_BgColor","td_ResSeiryoku1","silver");
                HtmlPage.Window.Invoke("Change_BgColor","td_ResSeiryoku2","aquamarine");

            }

            // Only redisplays the strings already built; it does not read the selectors again.
            SetViewString();

        }

        private void SetViewString()
        {
            if (blIsViewSeiryoku1)
            {
                htlResAll1.SetProperty("innerHTML", strView[0]);
                htlResAll2.SetProperty("innerHTML", strView[1]);

            }
            else
            {
                htlResAll1.SetProperty("innerHTML", strView[2]);
                htlResAll2.SetProperty("innerHTML", strView[3]);

            }

        }

        /// <summary>
        /// Loads data.xml on each call, three times per rebuild. With no matching senjou element
        /// both entries stay null and add nothing when concatenated; with several matches the last
        /// one wins.
        /// </summary>
        private String[] getSenjouMuki(String strSenjou)
        {

            String[] strRetText = new String[2];
            System.Xml.Linq.XElement xmlSenjouMukiDoc = System.Xml.Linq.XElement.Load("data.xml");
            var xmlSenjouMukiRec = from xmlSenjouMuki in xmlSenjouMukiDoc.Elements("senjou")
                                   where xmlSenjouMuki.Attribute("value").Value == strSenjou
                                   select xmlSenjouMuki;

            foreach (XElement xmlDat in xmlSenjouMukiRec)
            {
                strRetText[0] = xmlDat.Attribute("seiryoku1").Value;
                strRetText[1] = xmlDat.Attribute("seiryoku2").Value;
            }
            return strRetText;
        }

        private void OnChangeItemSelectan(object sender, RoutedEventArgs e)
        {
 
            ItemSelectan sltBase = (ItemSelectan)sender;


            // Senders not named here, such as the time selectors, go straight to the rebuild
            // below.
            switch (sltBase.Name)
            {
                case "sltSeiryoku1":

                    htlResTabText1.SetProperty("innerHTML",sltSeiryoku1.Text);
                    // The second cell's label goes back to a fixed text because the second side is
                    // cleared below.
                    htlResTabText2.SetProperty("innerHTML","弐");

                    // The selected side name is used as the XML element name, so its bushou list
                    // comes from elements named after that side.
                    sltS1Bushou1.SetSelectItems("data.xml",sltSeiryoku1.Text);

                    sltS1Bushou2.ClearSelectItems();
                    sltS1Bushou3.ClearSelectItems();
                    // The second side's list is reloaded from "seiryoku" elements without the
                    // first side's choice, so both sides differ.
                    sltSeiryoku2.SetSelectItems(new String[] { sltSeiryoku1.Text },"seiryoku");
                    sltS2Bushou1.ClearSelectItems();
                    sltS2Bushou2.ClearSelectItems();
                    sltS2Bushou3.ClearSelectItems();
                    break;

                case "sltSeiryoku2":

                    htlResTabText2.SetProperty("innerHTML",sltSeiryoku2.Text);

                    sltS2Bushou1.SetSelectItems("data.xml",sltSeiryoku2.Text);

                    sltS2Bushou2.ClearSelectItems();
                    sltS2Bushou3.ClearSelectItems();
                    break;

                case "sltS1Bushou1":

                    sltS1Bushou2.SetSelectItems(new String[] { sltS1Bushou1.Text }
                    ,sltSeiryoku1.Text);

                    sltS1Bushou3.ClearSelectItems();
                    break;

                case "sltS1Bushou2":

                    // Excluding both earlier picks keeps the three bushou of a side distinct; side
                    // 2 below follows the same pattern.
                    sltS1Bushou3.SetSelectItems(new String[] { sltS1Bushou1.Text, sltS1Bushou2.Text }
                    ,sltSeiryoku1.Text);
                    break;

                case "sltS2Bushou1":

                    sltS2Bushou2.SetSelectItems(new String[] { sltS2Bushou1.Text }
                    ,sltSeiryoku2.Text);

                    sltS2Bushou3.ClearSelectItems();
                    break;

                case "sltS2Bushou2":

                    sltS2Bushou3.SetSelectItems(new String[] { sltS2Bushou1.Text, sltS2Bushou2.Text }
                     ,sltSeiryoku2.Text);
                    break;

            }
            // Every change, handled above or not, ends by rebuilding and redisplaying the summary.
            CreateViewString();

        }
    }
}
