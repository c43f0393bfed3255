/*
 * Implements a settings window for the lock screen. It reads MetroClock\Settings.xml under the
 * application's startup folder into the controls, lets the user edit the background file or
 * folder, the image change interval, the lock screen folder, a 16-cell pattern and the stretch
 * mode, and writes every value back into a new XML document on save. The tab labels slide one wide
 * panel sideways by animating its margin. The askforsave flag tracks unsaved edits: edit handlers
 * set it, the close button checks it, and a successful save or the end of the constructor clears
 * it. Stretch choices are also applied at once to the main window's two image elements.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.XPath;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using MetroClock;


namespace LockScreen
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : Window
    {
        /// <summary>
        /// Main window whose OldImage and NewImage get the chosen stretch in Stretch_Checked.
        /// </summary>
        private MainWindow mWindow = null;
        private SideBar sBar = null;
        /// <summary>
        /// True once the user has changed something; CloseB_Click then asks before closing.
        /// </summary>
        private bool askforsave = false;

        #region Need to SAVE

        /// <summary>
        /// One character per pattern cell, p1 to p16 in order, 't' for checked and 'f' for
        /// unchecked; sixteen 'f' characters mean no cell is set.
        /// </summary>
        private string currentPattern = "ffffffffffffffff";

        #endregion

        /// <summary>
        /// When true, a successful save is confirmed with a message box.
        /// </summary>
        private Boolean showMessage = true;

        #region Message Box

        /// <summary>
        /// Cursor position relative to this window, taken when the title label is pressed; the drag
        /// handlers move the window by the cursor's change from it.
        /// </summary>
        private Point LastCursorPosition;
        private Boolean isMouseDown = false;

        #endregion

        /// <summary>
        /// The lock screen names must be in the list before LoadSettings runs, so that the saved
        /// name can be selected.
        /// </summary>
        public Settings(MainWindow mw, SideBar sb)
        {
            InitializeComponent();
            ResizeMode = System.Windows.ResizeMode.NoResize;
            mWindow = mw;
            sBar = sb;
            Width = 551;
            Height = 477;
            BackgroundTab.FontSize = 22;

            // Each subfolder of MetroClock\LockScreens is one selectable lock screen.
            String[] tmp = Directory.GetDirectories(System.Windows.Forms.Application.StartupPath + "\\MetroClock\\LockScreens");
            for (int i = 0; i < tmp.Length; i++)
            {
                // Only the folder name is kept, e.g. StartupPath\MetroClock\LockScreens\Blue
                // becomes "Blue", which is also the value stored under LockScreen.
                LockScreens.Items.Add(tmp[i].Replace(System.Windows.Forms.Application.StartupPath + "\\MetroClock\\LockScreens\\", ""));
            }

            AboutPic.Source = new BitmapImage(new Uri(System.Windows.Forms.Application.StartupPath + "\\MetroClock\\Icons\\Lock.ico"));
            this.Icon = BitmapFrame.Create(new Uri(System.Windows.Forms.Application.StartupPath + "\\MetroClock\\Icons\\Settings.ico"));

            LoadSettings();
            // Filling the controls in LoadSettings can raise change handlers that set the flag, so
            // it is cleared only after loading.
            askforsave = false;
        }

        private void LoadSettings()
        {
            StreamReader objS;
            objS = new StreamReader(System.Windows.Forms.Application.StartupPath + "\\MetroClock\\Settings.xml");

            XmlDocument doc = new XmlDocument();
            // With no resolver, no external resources such as a DTD are fetched while the file is
            // parsed.
            doc.XmlResolver = null;
            using (objS)
            {
                doc.Load(objS);
            }
            // The path matches only a root element named Settings, so the loop body runs once for
            // a normal file and not at all otherwise.
            XmlNodeList xNodeList = doc.SelectNodes("/Settings");
            foreach (XmlNode xnode in xNodeList)
            {
                // The indexer returns null for a missing child element, so a missing
                // BackgroundPath, ImageChangeSpeed, RPL, LockScreen, UsePattern or Pattern element
                // throws here or below; only BackgroundStretch is read inside a try.
                BkgPath.Text = xnode["BackgroundPath"].InnerText;
                ImgInterval.Text = xnode["ImageChangeSpeed"].InnerText;
                // Only "true" in any letter case checks the box; other text leaves it as the
                // markup set it.
                if (xnode["RPL"].InnerText.ToLower() == "true")
                    RPL.IsChecked = true;

                LockScreens.SelectedItem = xnode["LockScreen"].InnerText;
                // UsePattern false together with the all-'f' pattern means no pattern was ever
                // saved, so the user is prompted instead of loading it.
                if (xnode["UsePattern"].InnerText.ToLower() == "false" && xnode["Pattern"].InnerText == "ffffffffffffffff")
                {
                    PatternStatus.Content = "Enter your new pattern";
                }
                else
                {
                    if (xnode["UsePattern"].InnerText.ToLower() == "true")
                        UsePatt.IsChecked = true;
                    // Kept so that saving without confirming a new pattern writes the old one
                    // back.
                    this.currentPattern = xnode["Pattern"].InnerText;
                }

                // A missing BackgroundStretch element, or one that SaveSettings left out because
                // no radio button was checked, is ignored here and leaves the radio buttons as
                // they were.
                try
                {
                    if (xnode["BackgroundStretch"].InnerText == "none")
                        radioButton1.IsChecked = true;
                    else if (xnode["BackgroundStretch"].InnerText == "fill")
                        radioButton2.IsChecked = true;
                    else if (xnode["BackgroundStretch"].InnerText == "uniform")
                        radioButton3.IsChecked = true;
                    else if (xnode["BackgroundStretch"].InnerText == "uniformtofill")
                        radioButton4.IsChecked = true;
                }
                catch { }
            }
            checkBox1.Visibility = System.Windows.Visibility.Hidden;
        }

        #region Tabs

        private void BackgroundTab_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // GridStack holds all the pages side by side; a left margin of 0 shows the background
            // page, and -545, -1093 and -1631 show the lock screen, pattern and about pages.
            ThicknessAnimation animatePanel = new ThicknessAnimation(new Thickness(0, 0, 0, 0), new Duration(TimeSpan.FromMilliseconds(150)));
            animatePanel.DecelerationRatio = 0.5;
            GridStack.BeginAnimation(StackPanel.MarginProperty, animatePanel);

            // Every other tab label shrinks to 16 while the chosen one grows to 22, marking the
            // active tab.
            DoubleAnimation fontAnimate = new DoubleAnimation(16, new Duration(TimeSpan.FromMilliseconds(75)));
            LockScreenTab.BeginAnimation(Label.FontSizeProperty, fontAnimate);
            PatternTab.BeginAnimation(Label.FontSizeProperty, fontAnimate);
            AboutTab.BeginAnimation(Label.FontSizeProperty, fontAnimate);

            DoubleAnimation fontAnimate2 = new DoubleAnimation(22, new Duration(TimeSpan.FromMilliseconds(75)));
            BackgroundTab.BeginAnimation(Label.FontSizeProperty, fontAnimate2);
        }

        private void LockScreenTab_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ThicknessAnimation animatePanel = new ThicknessAnimation(new Thickness(-545, 0, 0, 0), new Duration(TimeSpan.FromMilliseconds(150)));
            animatePanel.DecelerationRatio = 0.5;
            GridStack.BeginAnimation(StackPanel.MarginProperty, animatePanel);

            DoubleAnimation fontAnimate = new DoubleAnimation(16, new Duration(TimeSpan.FromMilliseconds(75)));
            BackgroundTab.BeginAnimation(Label.FontSizeProperty, fontAnimate);
            PatternTab.BeginAnimation(Label.FontSizeProperty, fontAnimate);
            AboutTab.BeginAnimation(Label.FontSizeProperty, fontAnimate);

            DoubleAnimation fontAnimate2 = new DoubleAnimation(22, new Duration(TimeSpan.FromMilliseconds(75)));
            LockScreenTab.BeginAnimation(Label.FontSizeProperty, fontAnimate2);

        }

        private void PatternTab_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ThicknessAnimation animatePanel = new ThicknessAnimation(new Thickness(-1093, 0, 0, 0), new Duration(TimeSpan.FromMilliseconds(150)));
            animatePanel.DecelerationRatio = 0.5;
            GridStack.BeginAnimation(StackPanel.MarginProperty, animatePanel);

            DoubleAnimation fontAnimate = new DoubleAnimation(16, new Duration(TimeSpan.FromMilliseconds(75)));
            BackgroundTab.BeginAnimation(Label.FontSizeProperty, fontAnimate);
            LockScreenTab.BeginAnimation(Label.FontSizeProperty, fontAnimate);
            AboutTab.BeginAnimation(Label.FontSizeProperty, fontAnimate);

            DoubleAnimation fontAnimate2 = new DoubleAnimation(22, new Duration(TimeSpan.FromMilliseconds(75)));
            PatternTab.BeginAnimation(Label.FontSizeProperty, fontAnimate2);
        }

        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void button5_Click(object sender, RoutedEventArgs e)
        {
            // The interval is parsed from the text; empty text, which the digit filter can leave,
            // makes Convert.ToInt16 throw a FormatException, and values above 32767 throw an
            // OverflowException.
            ImgInterval.Text = (Convert.ToInt16(ImgInterval.Text) + 1).ToString();
            askforsave = true;
        }

        private void button6_Click(object sender, RoutedEventArgs e)
        {
            // The comparison is on the text, so only exactly "10" stops the decrement: "11"
            // becomes "10" and then stays, but "010" or a typed "5" still goes down.
            if (ImgInterval.Text != "10")
            {
                ImgInterval.Text = (Convert.ToInt16(ImgInterval.Text) - 1).ToString();
            }
            askforsave = true;
        }

        #region Tabs

        private void AboutTab_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ThicknessAnimation animatePanel = new ThicknessAnimation(new Thickness(-1631, 0, 0, 0), new Duration(TimeSpan.FromMilliseconds(150)));
            animatePanel.DecelerationRatio = 0.5;
            GridStack.BeginAnimation(StackPanel.MarginProperty, animatePanel);

            DoubleAnimation fontAnimate = new DoubleAnimation(16, new Duration(TimeSpan.FromMilliseconds(75)));
            BackgroundTab.BeginAnimation(Label.FontSizeProperty, fontAnimate);
            LockScreenTab.BeginAnimation(Label.FontSizeProperty, fontAnimate);
            PatternTab.BeginAnimation(Label.FontSizeProperty, fontAnimate);

            DoubleAnimation fontAnimate2 = new DoubleAnimation(22, new Duration(TimeSpan.FromMilliseconds(75)));
            AboutTab.BeginAnimation(Label.FontSizeProperty, fontAnimate2);
        }

        #endregion

        private void label3_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Opens the address through the shell's default handler.
            Process.Start("Http://author.example");
        }
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            // Each pair of entries is the label shown to the user and the semicolon-separated
            // patterns it matches; the first pair combines all supported images and videos.
            dlg.Filter = "All Supported Files (*.avi, *.bmp, *.flv, *.gif, *.jpg, *.jpeg, *.mov, *.mp4, *.png, *.wmv, *.wtv)|*.jpg; *.bmp; *.png; *.jpeg; *.wmv; *.avi; *.flv; *.mov; *.mp4; *.wtv; *.gif" +
                         "|All Images (*.bmp, *.gif, *.jpg, *.jpeg, *.png)|*.jpg; *.bmp; *.png; *.jpeg; *.gif" +
                         "|Animated Gif(*.gif)|*.gif" +
                         "|Bitmap Image(*.bmp)|*.bmp" +
                         "|JPEG Image(*.jpg, *.jpeg)|*.jpg; *.jpeg" +
                         "|PNG Image(*.png)|*.png" +
                         "|All Videos(*.avi, *.mov, *.mp4, *.wmv, *.wtv)|*.wmv; *.avi; *.mov; *.mp4; *.wtv" +
                         "|Windows Video(*.avi)|*.avi" +
                         "|Adobe Flash Video(*.flv|*.flv" +
                         "|Quick Time Video(*.mov)|*.mov" +
                         "|MP4 Video File(*.mp4)|*.mp4" +
                         "|Windows Media Video(*.wmv)|*.wmv" +
                         "|Recorded TV Show(*.wtv)|*.wtv";
            dlg.Title = "Select Lock Screen Background";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // A single file is stored as the background; button2_Click stores a folder in the
                // same field instead.
                BkgPath.Text = dlg.FileName;
                askforsave = true;
            }
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            dlg.Description = "Selec folder that contains *.jpg files for Lock Screen background slide show";
            // The dialog starts in the folder of the current background file, or in the current
            // background folder if the field holds a folder path.
            if (File.Exists(BkgPath.Text))
            {
                FileInfo file = new FileInfo(BkgPath.Text);
                dlg.SelectedPath = file.DirectoryName;
            }
            if (Directory.Exists(BkgPath.Text))
                dlg.SelectedPath = BkgPath.Text;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Only *.jpg files at the top level of the folder count; other image types or
                // subfolders do not make it acceptable.
                string[] files = Directory.GetFiles(dlg.SelectedPath, "*.jpg");
                if (files.Length == 0)
                {
                    MetroMessageBox mmb = new MetroMessageBox("Wrong Folder", "Selected folder does not contain any images. Please select another one", null, false);
                    mmb.ShowDialog();
                    // The dialog reopens until the user picks a folder with at least one .jpg or
                    // cancels; the outer call then ends without changing anything.
                    button2_Click(null, null);
                }
                else
                {
                    BkgPath.Text = dlg.SelectedPath;
                    askforsave = true;
                }
            }
        }

        private void LockScreens_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // Each lock screen folder is expected to hold LockScreen.dll and Preview.jpg, which
            // this handler reads.
            string path = System.Windows.Forms.Application.StartupPath + "\\MetroClock\\LockScreens\\" + LockScreens.SelectedItem.ToString() + "\\LockScreen.dll";
            // The author and description come from the assembly's Company and Description
            // attributes; if the Company attribute is missing, the cast gives null and reading
            // Company throws.
            AssemblyCompanyAttribute objAttr = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(Assembly.LoadFile(path), typeof(AssemblyCompanyAttribute));
            AuthorLabel.Content = "Author: " + objAttr.Company;
            AssemblyDescriptionAttribute objAttrDec = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(Assembly.LoadFile(path), typeof(AssemblyDescriptionAttribute));
            // A wrapping TextBlock lets long descriptions break over several lines inside the
            // label.
            TextBlock tmp = new TextBlock();
            tmp.Text = "Descripton: " + Convert.ToString(objAttrDec.Description);
            tmp.TextWrapping = TextWrapping.Wrap;
            DescriptionLabel.Content = tmp;
            PreviewPic.Source = new BitmapImage(new Uri(System.Windows.Forms.Application.StartupPath + "\\MetroClock\\LockScreens\\" + LockScreens.SelectedItem.ToString() + "\\Preview.jpg"));
            // Also set when LoadSettings selects the saved lock screen, which is why the
            // constructor clears the flag afterwards.
            askforsave = true;
        }

        #region Pattern

        private void button4_Click(object sender, RoutedEventArgs e)
        {
            ReloadPattern();
        }

        /// <summary>
        /// Unchecks all sixteen cells so a new pattern can be drawn; currentPattern is left
        /// unchanged until the pattern is confirmed.
        /// </summary>
        private void ReloadPattern()
        {
            p1.IsChecked = false;
            p2.IsChecked = false;
            p3.IsChecked = false;
            p4.IsChecked = false;
            p5.IsChecked = false;
            p6.IsChecked = false;
            p7.IsChecked = false;
            p8.IsChecked = false;
            p9.IsChecked = false;
            p10.IsChecked = false;
            p11.IsChecked = false;
            p12.IsChecked = false;
            p13.IsChecked = false;
            p14.IsChecked = false;
            p15.IsChecked = false;
            p16.IsChecked = false;
        }

        private void ConfPatt_Click(object sender, RoutedEventArgs e)
        {
            askforsave = true;
            // Only confirming the pattern replaces currentPattern; cells checked without
            // confirming are not saved.
            currentPattern = GetPattern();
        }

        /// <summary>
        /// Builds the pattern from p1 to p16 in that order: IsChecked prints as "True" or "False",
        /// and only its first lowercased letter is kept. With p1 and p5 checked the result is
        /// "tffftfffffffffff". A null IsChecked prints as an empty string, and Substring then
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private string GetPattern()
        {
            string retString;
            retString = p1.IsChecked.ToString().ToLower().Substring(0, 1);
            retString += p2.IsChecked.ToString().ToLower().Substring(0, 1);
            retString += p3.IsChecked.ToString().ToLower().Substring(0, 1);
            retString += p4.IsChecked.ToString().ToLower().Substring(0, 1);
            retString += p5.IsChecked.ToString().ToLower().Substring(0, 1);
            retString += p6.IsChecked.ToString().ToLower().Substring(0, 1);
            retString += p7.IsChecked.ToString().ToLower().Substring(0, 1);
            retString += p8.IsChecked.ToString().ToLower().Substring(0, 1);
            retString += p9.IsChecked.ToString().ToLower().Substring(0, 1);
            retString += p10.IsChecked.ToString().ToLower().Substring(0, 1);
            retString += p11.IsChecked.ToString().ToLower().Substring(0, 1);
            retString += p12.IsChecked.ToString().ToLower().Substring(0, 1);
            retString += p13.IsChecked.ToString().ToLower().Substring(0, 1);
            retString += p14.IsChecked.ToString().ToLower().Substring(0, 1);
            retString += p15.IsChecked.ToString().ToLower().Substring(0, 1);
            retString += p16.IsChecked.ToString().ToLower().Substring(0, 1);
            return retString;
        }

        #endregion

        private void CloseB_Click(object sender, RoutedEventArgs e)
        {
            // The message box receives this window, and this window closes as soon as that dialog
            // returns, whatever the user chose in it.
            if (askforsave == true)
            {
                MetroMessageBox mmb = new MetroMessageBox("Save Settings", "Settings have been changed do you wish to save them?", this, true);
                mmb.ShowDialog();
                Close();
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Rebuilds the whole file from the controls instead of editing the loaded document, so any
        /// element not added here is dropped from the file.
        /// </summary>
        public void SaveSettings()
        {

            // Hashtable does not keep insertion order, so the elements can appear in any order in
            // the file; LoadSettings looks them up by name, so order does not matter. Each key is
            // added at most once, since a duplicate Add would throw.
            Hashtable xmlVals = new Hashtable();
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml("<Settings></Settings>");

            xmlVals.Add("ImageChangeSpeed", ImgInterval.Text);
            xmlVals.Add("Pattern", currentPattern.ToLower());
            if (UsePatt.IsChecked == true)
            {
                xmlVals.Add("UsePattern", "true");
            }
            if (UsePatt.IsChecked == false)
            {
                xmlVals.Add("UsePattern", "false");
            }
            // If no radio button is checked, BackgroundStretch is left out, which LoadSettings
            // tolerates.
            if (radioButton1.IsChecked == true)
            {
                xmlVals.Add("BackgroundStretch", "none");
            }
            else if (radioButton2.IsChecked == true)
            {
                xmlVals.Add("BackgroundStretch", "fill");
            }
            else if (radioButton3.IsChecked == true)
            {
                xmlVals.Add("BackgroundStretch", "uniform");
            }
            else if (radioButton4.IsChecked == true)
            {
                xmlVals.Add("BackgroundStretch", "uniformtofill");
            }
            xmlVals.Add("BackgroundPath", BkgPath.Text);
            if (RPL.IsChecked == true)
            {
                xmlVals.Add("RPL", "true");
            }
            if (RPL.IsChecked == false)
            {
                xmlVals.Add("RPL", "false");
            }
            // Throws a NullReferenceException when no lock screen is selected; SaveB_Click reports
            // it as an unsaved change.
            xmlVals.Add("LockScreen", LockScreens.SelectedItem.ToString());

            foreach (string k in xmlVals.Keys)
            {
                XmlElement xel = xmldoc.CreateElement(k); xel.InnerText = xmlVals[k].ToString();
                xmldoc.DocumentElement.AppendChild(xel);
            }

            String path = System.Windows.Forms.Application.StartupPath + "\\MetroClock\\Settings.xml";
            // Overwrites Settings.xml in place with indented output.
            System.Xml.XmlTextWriter textWriter = new XmlTextWriter(path, null);
            textWriter.Formatting = Formatting.Indented;
            xmldoc.Save(textWriter);
            textWriter.Close();
        }

        private void SaveB_Click(object sender, RoutedEventArgs e)
        {
            // Exceptions from SaveSettings, such as an unwritable file or a missing selection, are
            // caught here.
            try
            {
                SaveSettings();
            }
            catch (Exception ex)
            {
                // A settings file that cannot be written is reported, and the changes stay
                // unsaved.
                MetroMessageBox err = new MetroMessageBox("Settings not saved", ex.Message, null, false);
                err.ShowDialog();
                return;
            }
            // Cleared only after a save succeeds, so a failed save still triggers the prompt on
            // close.
            askforsave = false;
            if (showMessage)
            {
                MetroMessageBox mmb = new MetroMessageBox("", "Settings saved", this, false);
                mmb.ShowDialog();
            }
        }

        private void RPL_Click(object sender, RoutedEventArgs e)
        {
           askforsave = true;
        }

        /// <summary>
        /// Removes every non-digit character from the interval box as the user types.
        /// </summary>
        private void ImgInterval_TextChanged(object sender, TextChangedEventArgs e)
        {
            string toWrite = ImgInterval.Text;
            string Num = ImgInterval.Text;
            // Removing the digits leaves only the unwanted characters, e.g. "1a2b" leaves "ab".
            toWrite = toWrite.Replace("0", "");
            toWrite = toWrite.Replace("1", "");
            toWrite = toWrite.Replace("2", "");
            toWrite = toWrite.Replace("3", "");
            toWrite = toWrite.Replace("4", "");
            toWrite = toWrite.Replace("5", "");
            toWrite = toWrite.Replace("6", "");
            toWrite = toWrite.Replace("7", "");
            toWrite = toWrite.Replace("8", "");
            toWrite = toWrite.Replace("9", "");

            for (int i = 0; i < toWrite.Length; i++)
            {
                // Each unwanted character is then removed from the original text, so "1a2b"
                // becomes "12".
                Num = Num.Replace(toWrite.Substring(i, 1), "");
            }
            // Writing only on a change matters because setting Text raises this handler again; the
            // second pass finds nothing to remove and stops.
            if (Num != ImgInterval.Text)
            {
                ImgInterval.Text = Num;
                // Moves the caret to the end, since replacing the text would otherwise reset its
                // position.
                ImgInterval.CaretIndex = Num.Length;
            }
        }
        private void LockScreenSettingsTab_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Pressing the title label starts a window drag.
        /// </summary>
        private void label6_MouseDown(object sender, MouseButtonEventArgs e)
        {
            LastCursorPosition = new Point(
                e.GetPosition(this).X,
                e.GetPosition(this).Y);
            isMouseDown = true;
        }

        private void label6_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown)
            {
                // The position is relative to the window, so moving the window by the cursor's
                // change puts the cursor back at the recorded offset. For example, pressing at
                // (100,20) and moving to (110,25) moves the window 10 right and 5 down.
                Top -= LastCursorPosition.Y - e.GetPosition(this).Y;
                Left -= LastCursorPosition.X - e.GetPosition(this).X;
            }
        }

        private void label6_MouseUp(object sender, MouseButtonEventArgs e)
        {
            isMouseDown = false;
        }

        private void label6_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the label also ends the drag, so a fast move that escapes the label stops
            // moving the window.
            isMouseDown = false;
        }

        /// <summary>
        /// Applies the chosen stretch at once to both of the main window's image elements.
        /// </summary>
        private void Stretch_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The sender identifies which radio button was checked; SaveSettings stores the
                // same choice under the names none, fill, uniform and uniformtofill.
                if (sender == radioButton1)
                {
                    mWindow.OldImage.Stretch = Stretch.None;
                    mWindow.NewImage.Stretch = Stretch.None;
                }
                else if (sender == radioButton2)
                {
                    mWindow.OldImage.Stretch = Stretch.Fill;
                    mWindow.NewImage.Stretch = Stretch.Fill;
                }
                else if (sender == radioButton3)
                {
                    mWindow.OldImage.Stretch = Stretch.Uniform;
                    mWindow.NewImage.Stretch = Stretch.Uniform;
                }
                else if (sender == radioButton4)
                {
                    mWindow.OldImage.Stretch = Stretch.UniformToFill;
                    mWindow.NewImage.Stretch = Stretch.UniformToFill;
                }
            }
            catch { }
        }
    }
}
