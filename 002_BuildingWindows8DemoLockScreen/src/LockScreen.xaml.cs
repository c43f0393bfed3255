/*
 * Fills a control spanning all monitors with a clock, a date, a weekday and a battery icon, styled
 * from a Settings.xml file beside the assembly. The constructor sizes the control, starts two
 * WinForms timers, loads the icons and then applies the saved settings. The clock timer rewrites
 * the three labels every half second, and the battery timer swaps the battery image every second.
 * Every file path comes from LockScreenPath. Clicking the settings icon opens a modal Settings
 * window, which receives this control and edits its labels and icons directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Globalization;
using System.Windows.Media.Imaging;
using System.IO;
using System.Threading;
using System.Xml;
using System.Windows.Forms;
using HorizontalAlignment = System.Windows.HorizontalAlignment;


namespace BuildingWindows8DemoLockScreen
{

    public partial class LockScreen : System.Windows.Controls.UserControl
    {


        public LockScreen()
        {
            InitializeComponent();

            // Width adds up across monitors while height keeps the tallest, so the control covers
            // screens laid side by side; a 1920x1080 screen and a 1280x1024 screen give 3200 by
            // 1080.
            double WW = 0;
            double WH = 0;

            Screen[] sc;
            sc = Screen.AllScreens;
            for (int i = 0; i < sc.Length; i++)
            {
                System.Drawing.Rectangle r1 = sc[i].Bounds;

                WW = WW + r1.Width;


                if (WH <= r1.Height)
                {
                    WH = r1.Height;
                }
            }


            this.Width = WW;
            this.Height = WH;




            // WinForms timers raise Tick on the thread that created them, here the UI thread, so
            // the handlers can touch WPF elements directly; the labels stay empty until the first
            // tick, 500 ms after construction.
            System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
            t.Tick += new System.EventHandler(time_Tick);
            t.Interval = 500;
            t.Start();


            System.Windows.Forms.Timer BatteryTimer = new System.Windows.Forms.Timer();
            BatteryTimer.Interval = 1000;
            BatteryTimer.Tick += new EventHandler(BatteryTimer_Tick);
            BatteryTimer.Start();



            // Icons load from absolute file URIs built from the assembly folder, so the image
            // folders must sit next to the DLL.
            Icon1.Source = new BitmapImage(new Uri(LockScreenPath() + "\\Accessibility Button\\AccessibilityButton.png"));
            Icon3.Source = new BitmapImage(new Uri(LockScreenPath() + "\\Settings\\Settings.png"));

            // Runs after the icons are loaded, so a saved false can still collapse an icon by
            // setting its width to 0.
            LoadSettings();
        }

        void BatteryTimer_Tick(object sender, System.EventArgs e)
        {

            // chargeStatus becomes a file-name prefix: "c" while on mains power, and empty when
            // offline or unknown.
            string chargeStatus = "";
            string chargeImage = "0%.png";



            PowerStatus pwr = SystemInformation.PowerStatus;
            // BatteryLifePercent is a fraction; multiplying by 100 and casting truncates, so 0.559
            // gives 55.
            int percent = (int)(pwr.BatteryLifePercent * 100);


            switch (pwr.PowerLineStatus)
            {
                case System.Windows.Forms.PowerLineStatus.Online:
                    chargeStatus = "c";
                    break;

                case System.Windows.Forms.PowerLineStatus.Offline:
                    chargeStatus = "";
                    break;
                case System.Windows.Forms.PowerLineStatus.Unknown:
                default:
                    break;
            }


            // Picks the image for the band the level falls in, in steps of 14 points, with 84 to
            // 99 sharing one image; 55 falls in 42 to 55 and, on mains power, loads c42%.png. A
            // negative value matches no band and keeps the 0%.png default.
            if (percent >= 0 && percent <= 13) { chargeImage = "0%.png"; }
            else if (percent >= 14 && percent <= 27) { chargeImage = "14%.png"; }
            else if (percent >= 28 && percent <= 41) { chargeImage = "28%.png"; }
            else if (percent >= 42 && percent <= 55) { chargeImage = "42%.png"; }
            else if (percent >= 56 && percent <= 69) { chargeImage = "56%.png"; }
            else if (percent >= 70 && percent <= 83) { chargeImage = "70%.png"; }
            else if (percent >= 84 && percent <= 99) { chargeImage = "84%.png"; }
            else if (percent >= 100) { chargeImage = "100%.png"; }



            

            // The tooltip shows the exact level, which the banded image cannot.
            Icon2.ToolTip = percent.ToString()+"%";
            Icon2.Source = new BitmapImage(new Uri(LockScreenPath() + "\\Battery\\" + chargeStatus + chargeImage));
        }

        private void LoadSettings()
        {
            try
            {
                StreamReader SR = new StreamReader(LockScreenPath() + "\\Settings.xml");
                XmlDocument XDoc = new XmlDocument();
                // With no resolver, the document loads without fetching any external DTD or
                // entity.
                XDoc.XmlResolver = null;

                
                using (SR)
                {
                    XDoc.Load(SR);
                }
  
                // Selects the root element only when it is named Settings, so the loop runs at
                // most once; any other root leaves every setting at its XAML value.
                XmlNodeList XNlist = XDoc.SelectNodes("/Settings");

                foreach (XmlNode node in XNlist)
                {

                    
                    // Only the exact text false hides an icon. A missing element makes the indexer
                    // return null and throw, which the outer catch reports, and anything applied
                    // before that point is kept.
                    if (node["AccessibilityButton"].InnerText == "false")
                    {
                        Icon1.Width = 0;
                    }

                    if (node["BatteryInfo"].InnerText == "false")
                    {
                        Icon2.Width = 0;
                    }

                    TimeLabel2.FontFamily = new System.Windows.Media.FontFamily(node["Font"].InnerText);
                    DateLabel2.FontFamily = new System.Windows.Media.FontFamily(node["Font"].InnerText);
                    WeekDayLabel2.FontFamily = new System.Windows.Media.FontFamily(node["Font"].InnerText);


                    if (node["FontAligment"].InnerText.ToLower() == "left")
                    {
                        TimeLabel2.HorizontalContentAlignment = HorizontalAlignment.Left;
                        DateLabel2.HorizontalContentAlignment = HorizontalAlignment.Left;
                        WeekDayLabel2.HorizontalContentAlignment = HorizontalAlignment.Left;
                    }
                    else if (node["FontAligment"].InnerText.ToLower() == "center")
                    {
                        TimeLabel2.HorizontalContentAlignment = HorizontalAlignment.Center;
                        DateLabel2.HorizontalContentAlignment = HorizontalAlignment.Center;
                        WeekDayLabel2.HorizontalContentAlignment = HorizontalAlignment.Center;
                    }
                    else if (node["FontAligment"].InnerText.ToLower() == "right")
                    {
                        TimeLabel2.HorizontalContentAlignment = HorizontalAlignment.Right;
                        DateLabel2.HorizontalContentAlignment = HorizontalAlignment.Right;
                        WeekDayLabel2.HorizontalContentAlignment = HorizontalAlignment.Right;
                    }

                    try
                    {
                        TimeLabel2.FontSize = Convert.ToDouble(node["TimeSize"].InnerText);
                        DateLabel2.FontSize = Convert.ToDouble(node["DateSize"].InnerText);
                        WeekDayLabel2.FontSize = Convert.ToDouble(node["WeekSize"].InnerText);
                    }
                    catch
                    {

                    }


                    TimeLabel2.Opacity = Convert.ToDouble(node["FontOpacity"].InnerText);
                    DateLabel2.Opacity = Convert.ToDouble(node["FontOpacity"].InnerText);
                    WeekDayLabel2.Opacity = Convert.ToDouble(node["FontOpacity"].InnerText);

                    // One brush is built from text such as a colour name or #AARRGGBB and shared
                    // by all three labels.
                    SolidColorBrush solid = new SolidColorBrush((Color)ColorConverter.ConvertFromString(node["FontColor"].InnerText));
                    TimeLabel2.Foreground = solid;
                    DateLabel2.Foreground = solid;
                    WeekDayLabel2.Foreground = solid;
                    
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing file, is shown to the user instead of stopping
                // construction.
                System.Windows.MessageBox.Show(ex.Message);
            }


        }

        private string LockScreenPath()
        {
            // Cuts the last 15 characters, the length of \LockScreen.dll, from the assembly's full
            // path, so C:\App\LockScreen.dll yields C:\App with no trailing separator; callers add
            // their own backslash.
            return this.GetType().Assembly.Location.Remove(this.GetType().Assembly.Location.Length - "\\LockScreen.dll".Length, "\\LockScreen.dll".Length);
        }

        private void time_Tick(object sender, EventArgs e)
        {

            // DayOfWeek counts from Sunday as 0, the same order DayNames uses.
            string weekdayname = CultureInfo.CurrentCulture.DateTimeFormat.DayNames[(int)DateTime.Now.DayOfWeek];

            string date = DateTime.Now.Day.ToString();

            // Pads single-digit days, so day 7 becomes 07.
            if (date.Length == 1)
            {
                date = "0" + date;
            }

            // MonthNames is zero-based, hence Month - 1.
            string month = CultureInfo.CurrentCulture.DateTimeFormat.MonthNames[DateTime.Now.Month - 1];

            // Capitalises only the first letter and lowercases the rest, so monday or MONDAY shows
            // as Monday, and DateLabel2 reads like March 07.
            WeekDayLabel2.Content = weekdayname.Substring(0, 1).ToUpper() + weekdayname.Substring(1, weekdayname.Length - 1).ToLower();
            TimeLabel2.Content = DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
            DateLabel2.Content = month.Substring(0, 1).ToUpper() + month.Substring(1, month.Length - 1).ToLower() + " " + date;



        }





        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {

            System.Windows.MessageBox.Show(LockScreenPath());

        }

        private void Icon3_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {

        }

        private void Icon3_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            Settings settings = new Settings(this);
            // The window gets this control so its edits show live; ShowDialog blocks until the
            // window closes.
            settings.ShowDialog();

        }




    }
}
