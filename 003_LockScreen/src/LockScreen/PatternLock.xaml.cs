/*
 * Shows a modal dialog with a 4x4 grid of check boxes and checks the boxes' state against the
 * Pattern stored in Settings.xml. On a match it either opens Settings or marks MainWindow for
 * closing, as chosen at construction; on a mismatch it shows a message and stays open. Back sets
 * MainWindow's CloseMC to false, so MainWindow.CloseMetroClock keeps the lock window open.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Xml;
using MetroClock;

namespace LockScreen
{
    /// <summary>
    /// Interaction logic for PatternLock.xaml
    /// </summary>
    public partial class PatternLock : Window
    {
        bool openSettings = false;
        MainWindow mainWindow = null;
        SideBar sidebar = null;
        /// <summary>
        /// Folder holding the confirm button images and the background mask.
        /// </summary>
        string appFilesPath = System.Windows.Forms.Application.StartupPath + "\\MetroClock\\PatternLock";
        /// <summary>
        /// openSettings chooses what a correct pattern does: true opens Settings, and false marks
        /// the main window for closing.
        /// </summary>
        public PatternLock(MainWindow mw, bool openSettings)
        {
            InitializeComponent();
            this.openSettings = openSettings;
            mainWindow = mw;
            this.Width = 350+20;
            this.Height = 300+20+20;
            // The window is 370 by 340 but is centered using 350 by 320: a 1920x1080 screen gives
            // Left 785 and Top 380.
            Left = (SystemParameters.PrimaryScreenWidth - 350) / 2;
            Top = (SystemParameters.PrimaryScreenHeight - 320) / 2;
            LoadImages();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void LoadImages()
        {
            // CP1 is the resting image, CP2 the hover image and CP3 the pressed image.
            Confirm.Source = new BitmapImage(new Uri(appFilesPath + "\\CP1.png"));
            rectangle1.OpacityMask = new ImageBrush(new BitmapImage(new Uri(appFilesPath + "\\Back.png")));
        }

        private void Confirm_MouseEnter(object sender, MouseEventArgs e)
        {
            Confirm.Source = new BitmapImage(new Uri(appFilesPath + "\\CP2.png"));
        }

        private void Confirm_MouseLeave(object sender, MouseEventArgs e)
        {
            Confirm.Source = new BitmapImage(new Uri(appFilesPath + "\\CP1.png"));
        }

        private void Confirm_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Confirm.Source = new BitmapImage(new Uri(appFilesPath + "\\CP2.png"));
            #region Check Pattern
            // Each box adds "t" or "f", so checking only the first and fifth boxes gives
            // "tfffttffffffffff" without the second t: "tffftfffffffffff".
            string[] PatternArray = 
            {
                p1.IsChecked.ToString().ToLower().Substring(0,1),
                p2.IsChecked.ToString().ToLower().Substring(0,1),
                p3.IsChecked.ToString().ToLower().Substring(0,1),
                p4.IsChecked.ToString().ToLower().Substring(0,1),
                p5.IsChecked.ToString().ToLower().Substring(0,1),
                p6.IsChecked.ToString().ToLower().Substring(0,1),
                p7.IsChecked.ToString().ToLower().Substring(0,1),
                p8.IsChecked.ToString().ToLower().Substring(0,1),
                p9.IsChecked.ToString().ToLower().Substring(0,1),
                p10.IsChecked.ToString().ToLower().Substring(0,1),
                p11.IsChecked.ToString().ToLower().Substring(0,1),
                p12.IsChecked.ToString().ToLower().Substring(0,1),
                p13.IsChecked.ToString().ToLower().Substring(0,1),
                p14.IsChecked.ToString().ToLower().Substring(0,1),
                p15.IsChecked.ToString().ToLower().Substring(0,1),
                p16.IsChecked.ToString().ToLower().Substring(0,1)
            };

            string Pattern = String.Concat(PatternArray);
            string CurrentSetPattern = "";
            StreamReader sr = new StreamReader(System.Windows.Forms.Application.StartupPath + "\\MetroClock\\Settings.xml");
            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            using (sr)
            {
                xd.Load(sr);
            }
            XmlNodeList nl = xd.SelectNodes("/Settings");
            foreach (XmlNode n1 in nl)
            {
                // With several /Settings nodes, the last one's Pattern wins.
                CurrentSetPattern = n1["Pattern"].InnerText;
            }
            if (CurrentSetPattern == Pattern)
            {
                if (openSettings == true)
                {
                    this.Close();
                    // The dialog closes before Settings opens.
                    Settings set = new Settings(mainWindow, sidebar);
                    set.ShowDialog();
                }
                else
                {
                    if (openSettings == false)
                    {
                        // MainWindow reads this after ShowDialog returns and then runs its close
                        // animation.
                        mainWindow.CloseMC = true;
                        this.Close();
                    }
                }
            }
            else
            {
                MetroClock.MetroMessageBox msg = new MetroClock.MetroMessageBox("Wrong Pattern", "Pattern you selected is not correct. Please try again", null, false);
                msg.ShowDialog();
            }
            #endregion
        }

        private void Confirm_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Confirm.Source = new BitmapImage(new Uri(appFilesPath + "\\CP3.png"));
        }

        private void Back_MouseUp(object sender, MouseButtonEventArgs e)
        {
            mainWindow.PattLock = null;
            // False keeps MainWindow from closing after this dialog returns.
            mainWindow.CloseMC = false;
            this.Close();
        }
    }
}
