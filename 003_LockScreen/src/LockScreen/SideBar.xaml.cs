/*
 * Shows a 74-pixel-wide, full-height bar parked so that only 4 pixels of it stay on screen at the
 * right edge of the combined desktop. Mouse enter slides it in and brings the settings button into
 * view. Mouse leave and lost focus slide it back out. A click on the image opens PatternLock or
 * the Settings dialog, depending on the flag given to the constructor, and passes the owning
 * MainWindow along. Other code can call CloseSB and ShowSB to close or activate it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace LockScreen
{
    /// <summary>
    /// Interaction logic for SideBar.xaml
    /// </summary>
    public partial class SideBar : Window
    {
        /// <summary>
        /// Widths are summed across all screens while the height is the tallest one. For example,
        /// two 1920x1080 screens give WinWidth 3840 and WinHeight 1080.
        /// </summary>
        double WinWidth = 0, WinHeight = 0;
        MainWindow mwin = null;
        bool patt = false;
        public bool ShowSettings = true;
        public SideBar(MainWindow mw, bool pattern)
        {
            InitializeComponent();
            mwin = mw;
            patt = pattern;
            System.Windows.Forms.Screen[] AllScreens = System.Windows.Forms.Screen.AllScreens;
            for (int a = 0; a < AllScreens.Length; a++)
            {
                System.Drawing.Rectangle rect = AllScreens[a].Bounds;
                WinWidth += rect.Width;
                if (WinHeight < rect.Height)
                {
                    WinHeight = rect.Height;
                }
            }
            // This centres 92 pixels of content vertically. With WinHeight 1080, TopSpace becomes
            // (1080 - 92) / 2 = 494.
            TopSpace.Height = (WinHeight - 92) / 2;
            Height = WinHeight;
            Width = 74;
            Top = 0;
            // The window is 74 wide, so Left = WinWidth - 4 leaves only a 4-pixel strip visible to
            // catch the mouse.
            Left = WinWidth - 4;
            // The icon is loaded from a path under the application's startup folder.
            image1.Source = new BitmapImage(new Uri(System.Windows.Forms.Application.StartupPath + "\\MetroClock\\SideBar\\Settings.png"));
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.NoResize;
        }
        private void Window_MouseLeave(object sender, MouseEventArgs e)
        {
            // Returns to the same 4-pixel parking spot set in the constructor. At the same time, a
            // left margin of 74 pushes the button out of the bar's width.
            DoubleAnimation HideBar = new DoubleAnimation(WinWidth - 4, new Duration(TimeSpan.FromMilliseconds(350)));
            HideBar.AccelerationRatio = 0.75;
            ThicknessAnimation HideButton = new ThicknessAnimation(new Thickness(74, 20, 0, 0), new Duration(TimeSpan.FromMilliseconds(250)));
            HideButton.DecelerationRatio = 0.75;
            SettingsButton.BeginAnimation(StackPanel.MarginProperty, HideButton);
            this.BeginAnimation(Window.LeftProperty, HideBar);
        }
        private void Window_MouseEnter(object sender, MouseEventArgs e)
        {
            // Opens at the right edge of the combined desktop, where the 4-pixel strip sits.
            DoubleAnimation ShowBar = new DoubleAnimation(WinWidth - 74, new Duration(TimeSpan.FromMilliseconds(100)));
            ShowBar.DecelerationRatio = 0.75;
            // A zero left margin brings the button back inside the bar as the bar slides in.
            ThicknessAnimation ShowButton = new ThicknessAnimation(new Thickness(0, 20, 0, 0), new Duration(TimeSpan.FromMilliseconds(200)));
            ShowButton.DecelerationRatio = 0.75;
            this.BeginAnimation(Window.LeftProperty,  ShowBar);
            SettingsButton.BeginAnimation(StackPanel.MarginProperty, ShowButton);
        }
        private void Window_LostFocus(object sender, RoutedEventArgs e)
        {
            // A faster hide with no button animation, so the button keeps whatever margin it last
            // had.
            DoubleAnimation HideBar = new DoubleAnimation(WinWidth - 4, new Duration(TimeSpan.FromMilliseconds(75)));
            this.BeginAnimation(Window.LeftProperty, HideBar);
        }
        private void image1_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clears the darker pressed colour set in SettingsButton_MouseDown.
            SolidColorBrush SettingsButtonBrush = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#000000")));
            SettingsButton.Background = SettingsButtonBrush;
            // The pattern flag chosen at construction decides between the pattern lock and the
            // Settings dialog. Settings is modal and receives both the MainWindow and this bar.
            if (patt)
            {
                PatternLock pl = new PatternLock(mwin, true);
                pl.Show();
            }
            else
            {
                Settings sett = new Settings(mwin, this);
                sett.ShowDialog();
            }
        }
        public void CloseSB()
        {
            this.Close();
        }
        public void ShowSB()
        {
            this.Activate();
        }
        private void image1_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the image also restores black, so a press that is dragged off does not stay
            // highlighted.
            SolidColorBrush SettingsButtonBrush = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#000000")));
            SettingsButton.Background = SettingsButtonBrush;
        }
        private void SettingsButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // #222222 marks the pressed state until the mouse is released over the image or leaves
            // it.
            SolidColorBrush SettingsButtonBrush = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#222222")));
            SettingsButton.Background = SettingsButtonBrush;
        }
    }
}
