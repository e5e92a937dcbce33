/*
 * A drop-down style selector: a text box shows the current choice or a default text, and a list
 * below it is filled with items read from an XML file. The list is shown while the pointer is over
 * the control and hidden when it leaves or when an item is chosen. Picking an item copies its text
 * into the text box and raises OnChange. The SetSelectItems overloads all load the file, take the
 * child elements of the root whose name is the key, and wrap each element's value attribute in a
 * clsItems, optionally skipping values in an ignore list.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Peers;
using System.Windows.Automation;

namespace slMap {
    public partial class ItemSelectan : UserControl {
        //唯一のイベント
        public event RoutedEventHandler OnChange;

        //Properties
        private String strDefText = "未選択";
        
        /// <summary>
        /// Reads and writes the displayed text directly, so assigning it neither selects nor checks
        /// a list item.
        /// </summary>
        public String Text {
            get {
                return this.txtView.Text;
            }
            set {
                this.txtView.Text = value;
            }
        }

        /// <summary>
        /// Setting the default text also shows it at once; later clears and reloads reset the
        /// display to this value.
        /// </summary>
        public String strDef {
            get { return this.strDefText; }
        	set {
                this.strDefText = value;
                this.txtView.Text = value;
         	}
        }

        public System.Windows.Media.Brush BackGround {
            get {
                return this.bdrBase.Background;
            }
            set {
                this.bdrBase.Background = value;
            }
        }
        
        /// <summary>
        /// The stack panel and list are made this much wider than the border and text box; setting
        /// width to 100 gives a 100-wide border and text box and a 120-wide panel and list.
        /// </summary>
        private static double SELECTAN_WIDTH_OFFSET = 20;
        public double width
        {
        	get { return base.Width; }
        	set { 
                base.Width = value;
                this.stkPanel.Width = value + SELECTAN_WIDTH_OFFSET;
                this.bdrBase.Width = value;
                this.txtView.Width = value;
                this.lstSelect.Width = value + SELECTAN_WIDTH_OFFSET;
        	}
        }

        public double height
        {
            get { return this.bdrBase.Height; }
            set { this.bdrBase.Height = value; }
        }


        public double lstHeight {
            get {return this.lstSelect.Height;}
            set {
                this.lstSelect.Height = value;
            }
        }

        /// <summary>
        /// Applied to the list in the constructor, so lstHeight reads 160 until it is assigned.
        /// </summary>
        private double dblDefListHeight = 160;

        private String strDefXMLKey = "";
        /// <summary>
        /// A non-empty key at once reloads the list from strXMLName, using the key as the element
        /// name; an empty key empties the list but leaves the displayed text as it is.
        /// </summary>
        public String XMLKey
        {
        	get { return this.strDefXMLKey; }
        	set {
                this.strDefXMLKey = value;
                if (value.Length == 0){
                    this.lstSelect.ItemsSource = null;
                    }
                    else{
                    this.SetSelectItems(this.strXMLName);
                }
         		}
        }
        private String strXMLName = "data.xml";


        // Constructors
        public ItemSelectan() {
            // Must run before the lines below, which use txtView and lstSelect created from the
            // markup.
            InitializeComponent();
            
            // Initialize default values:
            txtView.Text = strDefText;
            this.lstSelect.Height = this.dblDefListHeight;
            this.lstSelect.MouseWheel += this.lstSelect_MouseWheel;
        }


        /// <summary>
        /// Drops every item and puts the default text back, leaving the selector empty until it is
        /// filled again.
        /// </summary>
        public void ClearSelectItems()
        {
            this.lstSelect.ItemsSource = null;
            this.Text = this.strDefText;
        }

        public void SetSelectItems(String strXMLFileName)
        {
            this.SetSelectItems(strXMLFileName, this.strDefXMLKey);
        }

        /// <summary>
        /// The file is loaded on every call, and only direct children of the root element named
        /// strXMLKey are taken; each must have a value attribute.
        /// </summary>
        public void SetSelectItems(String strXMLFileName, String strXMLKey)
        {
            System.Xml.Linq.XElement xmlDocument = System.Xml.Linq.XElement.Load(strXMLFileName);
            var xmlRecords = from xmlData in xmlDocument.Elements(strXMLKey)
                             select xmlData;

            List<clsItems> colItems = new List<clsItems>();

            foreach (XElement xmlDat in xmlRecords)
            {
                colItems.Add(new clsItems(xmlDat.Attribute("value").Value));
            }
            this.lstSelect.ItemsSource = colItems;
            this.Text = this.strDefText;

        }

        /// <summary>
        /// These three overloads fill in the default file name and/or the stored key and pass on to
        /// the four-argument version.
        /// </summary>
        public void SetSelectItems(String[] strIgnores)
        {
            SetSelectItems(strXMLName, this.strDefXMLKey, strIgnores);
        }
        public void SetSelectItems(String[] strIgnores, String strXMLKey)
        {
            SetSelectItems(strXMLName, strXMLKey, strIgnores);
        }
        public void SetSelectItems(String strXMLFileName, String[] strIgnores)
        {
            SetSelectItems(strXMLFileName, this.strDefXMLKey, strIgnores);
        }
        public void SetSelectItems(String strXMLFileName, String strXMLKey, String[] strIgnores)
        {
            
            this.Text = this.strDefText;

            System.Xml.Linq.XElement xmlDocument = System.Xml.Linq.XElement.Load(strXMLFileName);
            // Values listed in strIgnores are left out, so with ignores {"A"} and elements valued
            // A, B, C the list holds B and C.
            var xmlRecords = from xmlData in xmlDocument.Elements(strXMLKey)
                             where !strIgnores.Contains(xmlData.Attribute("value").Value)
                             select xmlData;

            List<clsItems> colItems = new List<clsItems>();

            foreach (XElement xmlDat in xmlRecords)
            {
                colItems.Add(new clsItems(xmlDat.Attribute("value").Value));
            }
            this.lstSelect.ItemsSource = colItems;
            this.Text = this.strDefText;


        }


        //EventHandlers
        private void OnMouseLeave(object sender, System.Windows.Input.MouseEventArgs e){
            this.lstSelect.Visibility = Visibility.Collapsed;
        }

        private void OnMouseEnter(object sender, System.Windows.Input.MouseEventArgs e){
            this.lstSelect.Visibility = Visibility.Visible;
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e){

            // A negative index means nothing is selected, as when the items are replaced; the
            // default text is shown and OnChange is not raised.
            if (this.lstSelect.SelectedIndex < 0)
            {
                this.txtView.Text = this.strDefText;
                return;
            }

            this.txtView.Text = ((clsItems)this.lstSelect.SelectedItem).text;

            // The list is hidden after a pick, and OnChange is raised only for a real selection.
            this.lstSelect.Visibility = Visibility.Collapsed;
            OnChange(this, new RoutedEventArgs());

 
        }
        /// <summary>
        /// Scrolls the list through its automation peer's scroll pattern, one small step per wheel
        /// event whatever the size of the turn.
        /// </summary>
        private void lstSelect_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            AutomationPeer ap = FrameworkElementAutomationPeer.FromElement((UIElement)sender);
            if (ap == null)
            {
                ap = FrameworkElementAutomationPeer.CreatePeerForElement((UIElement)sender);
            }
            if (ap != null)
            {
                // Only the sign is used: a Delta of -120 gives -1, so the list scrolls down one
                // small increment, and a positive Delta scrolls up.
                int delta = Math.Sign(e.Delta);
                ScrollAmount amount = delta < 0 ? ScrollAmount.SmallIncrement : ScrollAmount.SmallDecrement;
                IScrollProvider scroller = ap.GetPattern(PatternInterface.Scroll) as IScrollProvider;
                if (scroller != null && scroller.VerticallyScrollable)
                {
                    scroller.Scroll(ScrollAmount.NoAmount, amount);
                }
            }
        }



    }

    /// <summary>
    /// List item holding one value string, exposed through text for display and for reading back
    /// the selection.
    /// </summary>
    public class clsItems {

        private String strText;
        public clsItems(String strInit) {
            strText = strInit;
        }

        public String text {
            get { return strText; }
            set { strText = value; }
        }
    }
}
