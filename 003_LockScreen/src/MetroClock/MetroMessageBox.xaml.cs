/*
 * A draggable dialog that shows a title and a wrapped message and beeps when created. With a
 * Settings object it shows the info icon; without one it shows the error icon and disables
 * checkBox1. The save flag turns it into a yes/no prompt: button1 asks Settings to save, and the
 * OK button, relabelled "No", just closes. If checkBox1 was ticked, OK first reloads Settings.xml
 * and then rewrites it with ShowWarnings set to false. The constructor hides the checkbox.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.IO;
using System.Xml;

namespace MetroClock
{
    /// <summary>
    /// Interaction logic for MetroMessageBox.xaml
    /// </summary>
    public partial class MetroMessageBox : Window
    {
        LockScreen.Settings Sett = null;
        private bool isMouseDown = false;
        private Point LastCursorPosition;
        /// <summary>
        /// These fields mirror the elements of Settings.xml. LoadSettings fills them so that
        /// SaveSettings can write them back, with only ShowWarnings taken from the checkbox.
        /// </summary>
        string BackgroundPath = "", ImageChangeSpeed = "", RPL = "", LockScreen = "", Pattern = "", UsePattern = "";
        bool savewarn = false;

        public MetroMessageBox(string title, string message, LockScreen.Settings s, bool save)
        {
            InitializeComponent();
            this.Height = 174;
            this.Width = 483;
            TitleLabel.Content = title;
            TextBlock tb = new TextBlock();
            tb.Text = message;
            tb.TextWrapping = TextWrapping.Wrap;
            MessageLabel.Content = tb;
            if(s != null)
            {
                Sett = s;
                MessageIcon.Source = new BitmapImage(new Uri(System.Windows.Forms.Application.StartupPath + "\\MetroClock\\Icons\\Info.png"));
            }
            else
            {
                checkBox1.IsEnabled = false;
                MessageIcon.Source = new BitmapImage(new Uri(System.Windows.Forms.Application.StartupPath + "\\MetroClock\\Icons\\Error.png"));
            }
            // In save mode OK reads "No" next to button1. Otherwise button1 is hidden and OK is
            // the only choice.
            if (save)
            {
                OKButton.Content = "No";
            }
            else
            {
                button1.Visibility = Visibility.Hidden;
            }
            checkBox1.Visibility = System.Windows.Visibility.Hidden;
            System.Media.SystemSounds.Beep.Play();
        }
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Loading runs before saving so that the rewrite keeps every other stored value.
            if (savewarn)
            {
                LoadSettings();
                SaveSettings();
            }
            Close();
        }

        private void TitleLabel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The grab point is stored in TitleLabel coordinates.
            LastCursorPosition = new Point(e.GetPosition(TitleLabel).X, e.GetPosition(TitleLabel).Y);
            isMouseDown = true;
        }

        private void TitleLabel_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown)
            {
                // The window moves by the cursor's offset from the grab point. For example, with a
                // grab at (10,5) and the cursor now at (14,5), Left grows by 4, which keeps the
                // grab point under the cursor.
                this.Top = this.Top - (LastCursorPosition.Y - e.GetPosition(TitleLabel).Y);
                this.Left = this.Left - (LastCursorPosition.X - e.GetPosition(TitleLabel).X);
            }
        }

        private void TitleLabel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            isMouseDown = false;
        }

        private void TitleLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the label ends the drag, so a quick move past its edge stops moving the
            // window.
            isMouseDown = false;
        }
        private void LoadSettings()
        {
            StreamReader sr = new StreamReader(System.Windows.Forms.Application.StartupPath + "\\MetroClock\\Settings.xml");
            XmlDocument doc = new XmlDocument();
            // With a null resolver, no external resources are resolved while the file loads.
            doc.XmlResolver = null;
            using (sr)
            {
                doc.Load(sr);
            }
            // "/Settings" matches only the root element, so the loop body runs at most once. A
            // missing child element makes node[...] null, and reading InnerText then throws.
            XmlNodeList nodelist = doc.SelectNodes("/Settings");
            foreach (XmlNode node in nodelist)
            {
                BackgroundPath = node["BackgroundPath"].InnerText;
                ImageChangeSpeed = node["ImageChangeSpeed"].InnerText;
                // RPL and UsePattern are stored lower-cased, so the rewrite saves them in lower
                // case.
                RPL = node["RPL"].InnerText.ToLower();
                LockScreen = node["LockScreen"].InnerText;
                UsePattern = node["UsePattern"].InnerText.ToLower();
                Pattern = node["Pattern"].InnerText;
            }
        }
        private void SaveSettings()
        {
            // A Hashtable does not keep insertion order, so the element order in the written file
            // is unspecified.
            Hashtable ht = new Hashtable();
            XmlDocument xmlDocument = new XmlDocument();
            // The document starts from an empty root, so each save replaces the whole file rather
            // than editing it.
            string emptyXml = "<Settings></Settings>";
            xmlDocument.LoadXml(emptyXml);
            ht.Add("ImageChangeSpeed", ImageChangeSpeed);
            ht.Add("Pattern", Pattern);
            ht.Add("UsePattern", UsePattern);
            if (checkBox1.IsChecked == true)
            {
                ht.Add("ShowWarnings", "false");
            }
            else
            {
                ht.Add("ShowWarnings", "true");
            }
            ht.Add("BackgroundPath", BackgroundPath);
            ht.Add("RPL", RPL);
            ht.Add("LockScreen", LockScreen);
            foreach (string key in ht.Keys)
            {
                XmlElement xmlUserSetting = xmlDocument.CreateElement(key);
                xmlUserSetting.InnerText = ht[key].ToString();
                xmlDocument.DocumentElement.AppendChild(xmlUserSetting);
            }
            string filePath = System.Windows.Forms.Application.StartupPath + "\\MetroClock\\Settings.xml";
            // A null encoding makes the writer use its default UTF-8 output.
            XmlTextWriter xtw = new XmlTextWriter(filePath, null);
            xtw.Formatting = Formatting.Indented;
            xmlDocument.Save(xtw);
            // Closing the writer flushes and releases the file.
            xtw.Close();
        }

        private void checkBox1_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so comparing with true treats an indeterminate state
            // as unticked.
            if (checkBox1.IsChecked == true)
            {
                savewarn = true;
            }
            else
            {
                savewarn = false;
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If the dialog was built without Settings, Sett is null here. The exception that
                // follows is caught and shown like any other save error.
                Sett.SaveSettings();
            }
            catch (Exception ex)
            {
                // Passing null Settings and false gives this nested box the error icon and a
                // single button.
                MetroMessageBox err = new MetroMessageBox("Settings not saved", ex.Message, null, false);
                err.ShowDialog();
            }
            // The dialog closes whether or not the save succeeded.
            Close();
        }
    }
}
