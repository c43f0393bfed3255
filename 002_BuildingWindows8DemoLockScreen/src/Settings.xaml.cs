/*
 * Provides a dialog for changing how the lock screen's clock labels and icons look, and writes the
 * choices to the Settings.xml file that the lock screen loads at start. It keeps the LockScreen
 * passed to its constructor, and each input handler changes that control's labels and icons
 * directly. Every edit therefore shows at once and stays even if the window is closed without
 * saving. On load it lists the installed font families, then reflects the saved file in its
 * inputs. Save builds a new XML document from the check boxes and the lock screen's current label
 * state, and overwrites the file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Drawing.Text;
using System.Xml;
using System.IO;

namespace BuildingWindows8DemoLockScreen
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : Window
    {
        /// <summary>
        /// Set once in the constructor and used by every handler as the live target of all edits.
        /// </summary>
        LockScreen lockScreen = null;

        public Settings(LockScreen LS)
        {
            InitializeComponent();

            lockScreen = LS;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Adds GDI+ family names as plain strings, which comboBox2_SelectionChanged later
            // turns into WPF FontFamily objects.
            InstalledFontCollection ifc = new InstalledFontCollection();

            for (int i = 0; i < ifc.Families.Length; i++)
            {
                comboBox2.Items.Add(ifc.Families[i].Name);
            }

            LoadSettings();
        }

        private void LoadSettings()
        {
            try
            {
                // Uses the same path and parsing as the lock screen's own LoadSettings, but any
                // failure here is silently ignored and leaves the inputs at their XAML defaults.
                StreamReader SR = new StreamReader(LockScreenPath() + "\\Settings.xml");
                XmlDocument XDoc = new XmlDocument();
                XDoc.XmlResolver = null;


                using (SR)
                {
                    XDoc.Load(SR);
                }

                XmlNodeList XNlist = XDoc.SelectNodes("/Settings");

                foreach (XmlNode node in XNlist)
                {


                    // Only a saved false changes a check box; any other text leaves it as declared
                    // in XAML.
                    if (node["AccessibilityButton"].InnerText == "false")
                    {
                        checkBox1.IsChecked = false;
                    }

                    if (node["BatteryInfo"].InnerText == "false")
                    {
                        checkBox2.IsChecked = false;
                    }

                    // Indices 0, 1 and 2 map to left, center and right, the same order
                    // comboBox1_SelectionChanged uses.
                    if (node["FontAligment"].InnerText.ToLower() == "left")
                    {
                        comboBox1.SelectedIndex = 0;
                    }
                    else if (node["FontAligment"].InnerText.ToLower() == "center")
                    {
                        comboBox1.SelectedIndex = 1;
                    }
                    else if (node["FontAligment"].InnerText.ToLower() == "right")
                    {
                        comboBox1.SelectedIndex = 2;
                    }

                    // This only selects a font if it is already in the list; the font families are
                    // added before LoadSettings runs in Window_Loaded.
                    comboBox2.SelectedItem = node["Font"].InnerText;


                    // The opacity slider is a fill rectangle whose width is the opacity times 100,
                    // so 0.75 draws it 75 units wide.
                    rectangle3.Width = Convert.ToDouble(node["FontOpacity"].InnerText) * 100;

                    // Shows the raw colour text and previews it in rectangle1.
                    textBox1.Text = node["FontColor"].InnerText;
                    SolidColorBrush solid = new SolidColorBrush((Color)ColorConverter.ConvertFromString(node["FontColor"].InnerText));
                    rectangle1.Fill = solid;

                }
            }
            catch (Exception)
            {
                
            }


        }

        private string LockScreenPath()
        {
            return this.GetType().Assembly.Location.Remove(this.GetType().Assembly.Location.Length - "\\LockScreen.dll".Length, "\\LockScreen.dll".Length);
        }

        /// <summary>
        /// True between a press on the fill rectangle and a release over the track; MouseMove drags
        /// only while it is set.
        /// </summary>
        bool isMouseDown = false;

        private void rectangle3_MouseDown(object sender, MouseButtonEventArgs e)
        {
            isMouseDown = true;
        }

        /// <summary>
        /// Serves both rectangles: the pointer's X, measured from the sender's left edge, becomes
        /// the fill width.
        /// </summary>
        private void rectangle2_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {

            // A release outside the window sends no mouse-up, so a move with no button held
            // ends the drag.
            if (isMouseDown && (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed))
            {
                if (sender == rectangle2)
                {
                    rectangle3.Width = e.GetPosition(rectangle2).X;
                }
                else if (sender == rectangle3)
                {
                    rectangle3.Width = e.GetPosition(rectangle3).X;
                }




                // Width converts to opacity at 0.01 per unit, so a width of 40 gives 0.4 and 100
                // gives full opacity; the value goes to all three labels at once.
                double opacity = 1;
                if (rectangle3.Width == 100)
                {
                    opacity = 1;
                }
                else
                {
                    opacity = rectangle3.Width * 0.01;
                }


                lockScreen.TimeLabel2.Opacity = opacity;
                lockScreen.DateLabel2.Opacity = opacity;
                lockScreen.WeekDayLabel2.Opacity = opacity;

            }


        }

        /// <summary>
        /// Ends the drag; MouseMove also stops dragging once no button is held.
        /// </summary>
        private void rectangle2_MouseUp(object sender, MouseButtonEventArgs e)
        {
            isMouseDown = false;
        }

        /// <summary>
        /// Each selection builds a new FontFamily from the chosen name for all three labels, and
        /// SaveSettings later reads that name back from DateLabel2.
        /// </summary>
        private void comboBox2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            lockScreen.TimeLabel2.FontFamily = new System.Windows.Media.FontFamily(comboBox2.SelectedItem.ToString());
            lockScreen.DateLabel2.FontFamily = new System.Windows.Media.FontFamily(comboBox2.SelectedItem.ToString());
            lockScreen.WeekDayLabel2.FontFamily = new System.Windows.Media.FontFamily(comboBox2.SelectedItem.ToString());
        }

        /// <summary>
        /// Wheel down, or a zero delta, shrinks the weekday label by one point, and wheel up grows
        /// it by one; the first branch ignores wheel-down at size 1, so a size of 2 goes to 1 and
        /// stops there.
        /// </summary>
        private void label7_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {



            if (lockScreen.WeekDayLabel2.FontSize - 1 == 0 && e.Delta <= 0)
            {
                
            }
            else if (e.Delta <= 0)
            {
                lockScreen.WeekDayLabel2.FontSize = lockScreen.WeekDayLabel2.FontSize - 1;
            }
            else  if (e.Delta >= 0)
            {
                lockScreen.WeekDayLabel2.FontSize = lockScreen.WeekDayLabel2.FontSize + 1;
            }
        }

        /// <summary>
        /// Same stepping as label7_MouseWheel, applied to the date label.
        /// </summary>
        private void label8_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {

            if (lockScreen.DateLabel2.FontSize - 1 == 0 && e.Delta <= 0)
            {
                
            }
            else if (e.Delta <= 0)
            {
                lockScreen.DateLabel2.FontSize = lockScreen.DateLabel2.FontSize - 1;
            }
            else if (e.Delta >= 0)
            {
                lockScreen.DateLabel2.FontSize = lockScreen.DateLabel2.FontSize + 1;
            }
        }

        /// <summary>
        /// Same stepping as label7_MouseWheel, applied to the time label.
        /// </summary>
        private void label9_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {

            if (lockScreen.TimeLabel2.FontSize - 1 == 0 && e.Delta <= 0)
            {
                
            }
            else if (e.Delta <= 0)
            {
                lockScreen.TimeLabel2.FontSize = lockScreen.TimeLabel2.FontSize - 1;
            }
            else if (e.Delta >= 0)
            {
                lockScreen.TimeLabel2.FontSize = lockScreen.TimeLabel2.FontSize + 1;
            }

            
        }

        /// <summary>
        /// Sets the alignment on all three labels together, which lets SaveSettings read it from
        /// TimeLabel2 alone; an index outside 0 to 2 changes nothing.
        /// </summary>
        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboBox1.SelectedIndex == 0)
            {
                lockScreen.TimeLabel2.HorizontalContentAlignment = HorizontalAlignment.Left;
                lockScreen.DateLabel2.HorizontalContentAlignment = HorizontalAlignment.Left;
                lockScreen.WeekDayLabel2.HorizontalContentAlignment = HorizontalAlignment.Left;
            }
            else if (comboBox1.SelectedIndex == 1)
            {
                lockScreen.TimeLabel2.HorizontalContentAlignment = HorizontalAlignment.Center;
                lockScreen.DateLabel2.HorizontalContentAlignment = HorizontalAlignment.Center;
                lockScreen.WeekDayLabel2.HorizontalContentAlignment = HorizontalAlignment.Center;
            }
            else if (comboBox1.SelectedIndex == 2)
            {
                lockScreen.TimeLabel2.HorizontalContentAlignment = HorizontalAlignment.Right;
                lockScreen.DateLabel2.HorizontalContentAlignment = HorizontalAlignment.Right;
                lockScreen.WeekDayLabel2.HorizontalContentAlignment = HorizontalAlignment.Right;
            }

            

        }

        private void label1_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is not down, for example on a right-click,
                // and the catch ignores that.
                this.DragMove();
            }
            catch
            {
                
            }
        }

        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each keystroke is tried as a colour; partial text that ColorConverter cannot parse
            // throws and is ignored, so the labels keep the last valid colour.
            try
            {
                SolidColorBrush solid = new SolidColorBrush((Color)ColorConverter.ConvertFromString(textBox1.Text));
                lockScreen.TimeLabel2.Foreground = solid;
                lockScreen.DateLabel2.Foreground = solid;
                lockScreen.WeekDayLabel2.Foreground = solid;
            }
            catch
            {
                
            }
        }

        private void button2_Click(object sender, RoutedEventArgs e)
        {
            // Closing does not undo the live edits already made to the lock screen.
            this.Close();
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // A settings file that cannot be written is reported instead of ending the program.
            try
            {
                SaveSettings();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void checkBox1_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reads IsChecked instead of assuming a state, so it sets the right width
                // whichever check-box event calls it; 0 collapses the icon and 24 restores it.
                if (checkBox1.IsChecked == false)
                {
                    lockScreen.Icon1.Width = 0;
                }
                else
                {
                    lockScreen.Icon1.Width = 24;
                }
            }
            catch
            {
                
            }
        }

        private void checkBox2_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (checkBox2.IsChecked == false)
                {
                    lockScreen.Icon2.Width = 0;
                }
                else
                {
                    lockScreen.Icon2.Width = 24;
                }
            }
            catch
            {
                
            }
        }

        public void SaveSettings()
        {
            // Hashtable enumeration order is unspecified, so the child elements come out in any
            // order; the readers look each one up by name.
            Hashtable property = new Hashtable();


            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml("<Settings></Settings>");




            // A null IsChecked counts as checked and saves true.
            if (checkBox1.IsChecked == false)
            {
                property.Add("AccessibilityButton", "false");
            }
            else
            {
                property.Add("AccessibilityButton", "true");
            }

            if (checkBox2.IsChecked == false)
            {
                property.Add("BatteryInfo", "false");
            }
            else
            {
                property.Add("BatteryInfo", "true");
            }

            // Font, alignment and opacity are each read from a single label; both LoadSettings and
            // the handlers set those three properties alike on all three labels.
            property.Add("Font", lockScreen.DateLabel2.FontFamily.ToString());


            // If the alignment is none of the three values, no FontAligment element is written.
            if (lockScreen.TimeLabel2.HorizontalContentAlignment == HorizontalAlignment.Left)
            {
                property.Add("FontAligment", "left");
            }
            else if (lockScreen.TimeLabel2.HorizontalContentAlignment == HorizontalAlignment.Center)
            {
                property.Add("FontAligment", "center");
            }
            else if (lockScreen.TimeLabel2.HorizontalContentAlignment == HorizontalAlignment.Right)
            {
                property.Add("FontAligment", "right");
            }


            property.Add("TimeSize", lockScreen.TimeLabel2.FontSize.ToString());
            property.Add("DateSize", lockScreen.DateLabel2.FontSize.ToString());
            property.Add("WeekSize", lockScreen.WeekDayLabel2.FontSize.ToString());

            property.Add("FontOpacity", lockScreen.TimeLabel2.Opacity.ToString());
            // A SolidColorBrush prints as #AARRGGBB, a form ColorConverter reads back on load.
            property.Add("FontColor", lockScreen.DateLabel2.Foreground.ToString());



            foreach (string key in property.Keys)
            {
                XmlElement element = xmldoc.CreateElement(key);
                element.InnerText = property[key].ToString();
                xmldoc.DocumentElement.AppendChild(element);
            }

            string path = LockScreenPath() + "\\Settings.xml";
            // A null encoding writes UTF-8 and the file is replaced, not appended to; exceptions
            // propagate to button1_Click, which shows them.
            XmlTextWriter writer = new XmlTextWriter(path, null);
            writer.Formatting = Formatting.Indented;
            xmldoc.Save(writer);
            writer.Close();
        }

        
        

        
    }
}
