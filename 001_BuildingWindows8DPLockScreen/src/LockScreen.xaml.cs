/*
 * Runs a lock-screen overlay that stretches across all monitors and shows the time, the date, an
 * accessibility icon, a battery icon and a settings icon. The constructor sizes the control,
 * starts two timers, loads the icon images and applies the saved appearance, all from the folder
 * holding the assembly. The clock timer redraws the time and date every 500 ms in the style chosen
 * by LongDate, and the battery timer picks a battery picture every second. LoadSettings reads
 * Settings.xml into the icons and labels. The Settings dialog, opened from the settings icon,
 * edits the same labels live and calls LoadSettings again on cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Globalization;

using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.IO;

using System.Xml;



namespace BuildingWindows8DPLockScreen
{
    /// <summary>
    /// Interaction logic for LockScreen.xaml
    /// </summary>
    public partial class LockScreen : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Chooses the date style on each clock tick: true gives weekday, month and day, and false
        /// gives day and month. LoadSettings and the Settings dialog both set it.
        /// </summary>
        public bool LongDate = false;
        
        public LockScreen()
        {
            InitializeComponent();

            //////Resolutions

            double W = 0;
            double H = 0;

            Screen[] screens = Screen.AllScreens;
  
            // Width is the sum of all screen widths and height is the tallest screen's height, so
            // the control covers monitors placed side by side; e.g. 1920x1080 plus 1280x1024 gives
            // 3200x1080.
            for (int i = 0; i < screens.Length; ++i)
            {
                System.Drawing.Rectangle r = screens[i].Bounds;
                W += r.Width;
                if (H <= r.Height)
                {
                    H = r.Height;
                }
            }

            this.Width = W;
            this.Height = H;

            //////

            System.Windows.Forms.Timer time = new System.Windows.Forms.Timer();
            // A Windows Forms timer raises Tick on the thread that created it, so both handlers
            // can set the WPF controls directly.
            time.Tick += new EventHandler(time_Tick);
            time.Interval = 500;
            time.Start();


            System.Windows.Forms.Timer BatteryTimer = new System.Windows.Forms.Timer();
            BatteryTimer.Interval = 1000;
            BatteryTimer.Tick += new EventHandler(BatteryTimer_Tick);
            BatteryTimer.Start();


            // Image files are looked up in subfolders of the folder returned by LockScreenPath.
            Icon1.Source = new BitmapImage(new Uri(LockScreenPath() + "\\Accessibility Button\\AccessibilityButton.png"));
            Icon3.Source = new BitmapImage(new Uri(LockScreenPath() + "\\Settings\\Settings.png"));

            LoadSettings();
        }

        /// <summary>
        /// Builds the battery image name from a charge prefix and a 14-point band: "c" on mains
        /// power, and empty on battery or when the status is Unknown. E.g. 50% on mains gives the
        /// band "42%.png", the file Battery\c42%.png and the tooltip "50%".
        /// </summary>
        void BatteryTimer_Tick(object sender, EventArgs e)
        {
            string BatteryChargeStatus= "";
            string BatteryChargeLabel = "0%.png";

            var powerStatus = SystemInformation.PowerStatus;

            // BatteryLifePercent is a fraction, so 0.5 becomes 50, and the cast truncates, so
            // 0.999 gives 99. A value below 0 matches no branch and keeps the "0%.png" default,
            // and 100 or more maps to "100%.png".
            int thePercent = (int)(powerStatus.BatteryLifePercent * 100);

            switch (powerStatus.PowerLineStatus)
            {
                case System.Windows.Forms.PowerLineStatus.Online:
                    {
                        BatteryChargeStatus = "c";
                        break;
                    }
                case System.Windows.Forms.PowerLineStatus.Offline:
                    {
                        BatteryChargeStatus = "";
                        break;
                    }
                case System.Windows.Forms.PowerLineStatus.Unknown:
                    {
                        break;
                    }
            }

            //////////////////////////////////////

            if (thePercent >= 0 && thePercent <= 13)
            {
                BatteryChargeLabel = "0%.png";
            }
            else if (thePercent >= 14 && thePercent <= 27)
            {
                BatteryChargeLabel = "14%.png";
            }
            else if (thePercent >= 28 && thePercent <= 41)
            {
                BatteryChargeLabel = "28%.png";
            }
            else if (thePercent >= 42 && thePercent <= 55)
            {
                BatteryChargeLabel = "42%.png";
            }
            else if (thePercent >= 56 && thePercent <= 69)
            {
                BatteryChargeLabel = "56%.png";
            }
            else if (thePercent >= 70 && thePercent <= 83)
            {
                BatteryChargeLabel = "70%.png";
            }
            else if (thePercent >= 84 && thePercent <= 99)
            {
                BatteryChargeLabel = "84%.png";
            }
            else if (thePercent >= 100)
            {
                BatteryChargeLabel = "100%.png";
            }

            Icon2.ToolTip = thePercent.ToString() + "%";
            Icon2.Source = new BitmapImage(new Uri(LockScreenPath() + "\\Battery\\" + BatteryChargeStatus + BatteryChargeLabel));
        }

        /// <summary>
        /// Reads the /Settings element of Settings.xml and applies its children to the icons and
        /// labels. The outer catch swallows any failure, such as a missing file, a missing element,
        /// a bad number or a bad color. Settings applied before the failing step stay in place.
        /// </summary>
        public void LoadSettings()
        {
            try
            {
                StreamReader streamReader = new StreamReader(LockScreenPath() + "\\Settings.xml");

                //Create an XML document object
                XmlDocument xmldoc = new XmlDocument();
                // A null resolver stops the parser from fetching external resources that the file
                // refers to.
                xmldoc.XmlResolver = null;

                //Load the xml file into the XML document object
                using (streamReader)
                {
                    xmldoc.Load(streamReader);
                }
                XmlNodeList nodeList2 = xmldoc.SelectNodes("/Settings");
                foreach (XmlNode node2 in nodeList2)
                {

                    // Width 0 hides an icon and 24 shows it; any text other than "false" shows it.
                    if (node2["AccessibilityButton"].InnerText == "false")
                    {
                        Icon1.Width = 0;
                    }
                    else
                    {
                        Icon1.Width = 24;
                    }

                    if (node2["BatteryInfo"].InnerText == "false")
                    {
                        Icon2.Width = 0;
                    }
                    else
                    {
                        Icon2.Width = 24;
                    }

                    TimeLabel2.FontFamily = new System.Windows.Media.FontFamily(node2["Font"].InnerText);
                    DateLabel2.FontFamily = new System.Windows.Media.FontFamily(node2["Font"].InnerText);


                    // Alignment is matched without regard to case, and an unrecognised value
                    // leaves the current alignment unchanged.
                    if (node2["FontAligment"].InnerText.ToLower() == "left")
                    {
                        TimeLabel2.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                        DateLabel2.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                    }
                    else if (node2["FontAligment"].InnerText.ToLower() == "center")
                    {
                        TimeLabel2.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                        DateLabel2.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                    }
                    else if (node2["FontAligment"].InnerText.ToLower() == "right")
                    {
                        TimeLabel2.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
                        DateLabel2.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
                    }

                    // The sizes have their own catch, so a bad size does not stop opacity, color
                    // and LongDate from loading. A bad TimeSize also skips DateSize.
                    try
                    {
                        TimeLabel2.FontSize = Convert.ToDouble(node2["TimeSize"].InnerText);
                        DateLabel2.FontSize = Convert.ToDouble(node2["DateSize"].InnerText);
                    }
                    catch { }

                    TimeLabel2.Opacity = Convert.ToDouble(node2["FontOpacity"].InnerText);
                    DateLabel2.Opacity = Convert.ToDouble(node2["FontOpacity"].InnerText);

                    // FontColor accepts any string ColorConverter can parse, such as a color name
                    // or the #AARRGGBB form that SaveSettings writes.
                    SolidColorBrush scb = new SolidColorBrush((Color)ColorConverter.ConvertFromString(node2["FontColor"].InnerText));
                    TimeLabel2.Foreground = scb;
                    DateLabel2.Foreground = scb;

                    // Only "true" sets LongDate; any other value clears it, so a reload also undoes
                    // an unsaved change.
                    if (node2["LongDate"].InnerText == "true")
                    {
                        LongDate = true;
                    }
                    else
                    {
                        LongDate = false;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes as many trailing characters as "\\LockScreen.dll" has from the assembly path.
        /// When the assembly file has that name, this leaves its folder, e.g. C:\LS\LockScreen.dll
        /// gives C:\LS.
        /// </summary>
        private string LockScreenPath()
        {
            return this.GetType().Assembly.Location.Remove(this.GetType().Assembly.Location.Length - "\\LockScreen.dll".Length, "\\LockScreen.dll".Length);
        }

        /// <summary>
        /// Runs every 500 ms, so the shown minute changes within half a second of the system clock.
        /// </summary>
        public void time_Tick(object sender, EventArgs e)
        {
            //Get current time
            TimeLabel2.Content = DateTime.Now.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);

            if (LongDate == true)
            {
                // DayOfWeek counts from Sunday as 0, matching the order of DayNames, and
                // MonthNames is zero-based, hence Month - 1. Each name is recased to one capital
                // followed by lower case, so Monday and March on the 5th give "Monday, March 5".
                string a = CultureInfo.CurrentCulture.DateTimeFormat.DayNames[(int)DateTime.Now.DayOfWeek];
                string b = CultureInfo.CurrentCulture.DateTimeFormat.MonthNames[DateTime.Now.Month - 1];
                DateLabel2.Content = a.Substring(0, 1).ToUpper() + a.Substring(1, a.Length - 1).ToLower() + ", " + b.Substring(0, 1).ToUpper() + b.Substring(1, b.Length - 1).ToLower() + " " + DateTime.Now.Day.ToString();

            }
            else
            {
                // The short form uses the culture's month name without recasing, e.g. "5. March".
                DateLabel2.Content = DateTime.Now.Day.ToString() + ". " + CultureInfo.CurrentCulture.DateTimeFormat.MonthNames[DateTime.Now.Month - 1];
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Icon3_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {

        }

        /// <summary>
        /// ShowDialog blocks until the dialog closes, and passing this lets the dialog edit the
        /// lock screen's labels while it is open.
        /// </summary>
        private void Icon3_MouseUp(object sender, MouseButtonEventArgs e)
         {
             Settings m = new Settings(this);
             m.ShowDialog();
         }
    }
}
