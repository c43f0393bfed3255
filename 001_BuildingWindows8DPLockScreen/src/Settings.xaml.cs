/*
 * Provides the lock screen's settings dialog, which shows the saved settings, previews each change
 * directly on the LockScreen passed to the constructor, and writes the current state back to
 * Settings.xml. Window_Loaded fills the font list before reading the file, so the saved font can
 * be selected. The handlers edit the lock screen's labels, icons and LongDate flag as the user
 * works. Save writes values read back from the lock screen itself, and Cancel closes the dialog
 * and makes the lock screen reload the file, which undoes unsaved previews.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System;
using System.Drawing.Text;
using System.Windows.Threading;
using System.IO;
using System.Xml;
using System.Collections;

namespace BuildingWindows8DPLockScreen
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : Window
    {
         /// <summary>
         /// The lock screen being edited. Every preview handler writes to its controls, so the
         /// constructor must set it before any handler runs.
         /// </summary>
         LockScreen lockScreen = null;
         /// <summary>
         /// True from a press on the opacity bar until the mouse-up; the move handler only resizes
         /// the bar while it is true.
         /// </summary>
         bool isMouseDown = false;

         public Settings(LockScreen LS)
         {
             InitializeComponent();
             lockScreen = LS;
         }

         private void Window_Loaded(object sender, RoutedEventArgs e)
         {
             // The font list is filled first, so the saved font can be selected in it.
             InstalledFontCollection installedFontCollection = new InstalledFontCollection();

             // Examine the Families property array.
             for (int i = 0; i < installedFontCollection.Families.Length; ++i)
             {
                 // Names are stored as plain strings so that the saved Font text can select an
                 // item by equality in LoadSettings.
                 comboBox2.Items.Add(installedFontCollection.Families[i].Name);
             }

             LoadSettings();
         }

         /// <summary>
         /// Mirrors LockScreen.LoadSettings but fills the dialog's controls instead of the lock
         /// screen's. A checkbox only changes on "false" ("true" for checkBox3), so any other value
         /// leaves its existing state. Errors are swallowed, leaving controls set up to the failing
         /// element.
         /// </summary>
         void LoadSettings()
         {
             try
             {
                 StreamReader streamReader = new StreamReader(LockScreenPath() + "\\Settings.xml");

                 //Create an XML document object
                 XmlDocument xmldoc = new XmlDocument();
                 xmldoc.XmlResolver = null;

                 //Load the xml file into the XML document object
                 using (streamReader)
                 {
                     xmldoc.Load(streamReader);
                 }
                 XmlNodeList nodeList2 = xmldoc.SelectNodes("/Settings");
                 foreach (XmlNode node2 in nodeList2)
                 {
                     if (node2["AccessibilityButton"].InnerText == "false")
                     {
                         checkBox1.IsChecked = false;
                     }

                     if (node2["BatteryInfo"].InnerText == "false")
                     {
                         checkBox2.IsChecked = false;
                     }

                     if (node2["FontAligment"].InnerText.ToLower() == "left")
                     {
                         // The index order left, center, right matches comboBox1_SelectionChanged,
                         // which runs when the index changes and applies the same alignment to the
                         // lock screen.
                         comboBox1.SelectedIndex = 0;
                     }
                     else if (node2["FontAligment"].InnerText.ToLower() == "center")
                     {
                         comboBox1.SelectedIndex = 1;
                     }
                     else if (node2["FontAligment"].InnerText.ToLower() == "right")
                     {
                         comboBox1.SelectedIndex = 2;
                     }

                     // If the saved name is not among the installed fonts, no item is selected.
                     comboBox2.SelectedItem = node2["Font"].InnerText;

                     // The fill width is opacity times 100, so opacity 0.5 gives width 50; the
                     // move handler reverses this mapping.
                     rectangle3.Width = Convert.ToDouble(node2["FontOpacity"].InnerText) * 100;

                     // Setting the text raises textBox1_TextChanged, which also applies the color
                     // to the lock screen.
                     textBox1.Text = node2["FontColor"].InnerText;
                     SolidColorBrush scb = new SolidColorBrush((Color)ColorConverter.ConvertFromString(node2["FontColor"].InnerText));
                     rectangle1.Fill = scb;

                     if (node2["LongDate"].InnerText == "true")
                     {
                         checkBox3.IsChecked = true;
                     }

                 }
             }
             catch
             {
             }
         }

         private string LockScreenPath()
         {
             return this.GetType().Assembly.Location.Remove(this.GetType().Assembly.Location.Length - "\\LockScreen.dll".Length, "\\LockScreen.dll".Length);
         }
      
         private void rectangle3_MouseDown(object sender, MouseButtonEventArgs e)
         {
             isMouseDown = true;
         }

         /// <summary>
         /// Sets the fill width to the pointer's X position within whichever rectangle raised the
         /// event, then turns the width into opacity at 0.01 per unit. E.g. X = 37 gives width 37
         /// and opacity 0.37 on both labels.
         /// </summary>
         private void rectangle2_MouseMove(object sender, MouseEventArgs e)
         {
             // A release outside the window sends no mouse-up, so a move with no button held
             // ends the drag.
             if (isMouseDown == true && (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed))
             {
                 if (sender == rectangle2)
                 {
                     rectangle3.Width = e.GetPosition(rectangle2).X;
                 }
                 else if (sender == rectangle3)
                 {
                     rectangle3.Width = e.GetPosition(rectangle3).X;
                 }

                double v = 1;
                 if (rectangle3.Width == 100)
                 {
                     v = 1;
                 }
                 else
                 {
                     v = rectangle3.Width * 0.01;
                 }

                lockScreen.TimeLabel2.Opacity = v;
                lockScreen.DateLabel2.Opacity = v;
             }
         }

         /// <summary>
         /// Ends the drag that rectangle3_MouseDown started.
         /// </summary>
         private void rectangle2_MouseUp(object sender, MouseButtonEventArgs e)
         {
             isMouseDown = false;
         }

         /// <summary>
         /// Previews the chosen family on both labels; SaveSettings later reads it back from
         /// DateLabel2.
         /// </summary>
         private void comboBox2_SelectionChanged(object sender, SelectionChangedEventArgs e)
         {
             lockScreen.TimeLabel2.FontFamily = new System.Windows.Media.FontFamily(comboBox2.SelectedItem.ToString());
             lockScreen.DateLabel2.FontFamily = new System.Windows.Media.FontFamily(comboBox2.SelectedItem.ToString());
         }

         /// <summary>
         /// A positive delta (wheel up) adds 1 to the date size and any other delta takes 1 away.
         /// The label changes at once, but the size is stored only when SaveSettings runs.
         /// </summary>
         private void label8_MouseWheel(object sender, MouseWheelEventArgs e)
         {
             // Size 1 is the floor: at that size a wheel-down returns before any change, so the
             // date size never reaches 0.
             if (lockScreen.DateLabel2.FontSize - 1 == 0 && e.Delta <= 0)
             {
                 return;
             }

             if (e.Delta <= 0)
             {
                 lockScreen.DateLabel2.FontSize = lockScreen.DateLabel2.FontSize - 1;
             }
             else if (e.Delta >= 0)
             {
                 lockScreen.DateLabel2.FontSize = lockScreen.DateLabel2.FontSize + 1;
             }
         }

         /// <summary>
         /// Works like label8_MouseWheel, but on the time label.
         /// </summary>
         private void label9_MouseWheel(object sender, MouseWheelEventArgs e)
         {
             if (lockScreen.TimeLabel2.FontSize - 1 == 0 && e.Delta <= 0)
             {
                 return;
             }

             if (e.Delta <= 0)
             {
                 lockScreen.TimeLabel2.FontSize = lockScreen.TimeLabel2.FontSize - 1;
             }
             else if (e.Delta >= 0)
             {
                 lockScreen.TimeLabel2.FontSize = lockScreen.TimeLabel2.FontSize + 1;
             }
         }

         /// <summary>
         /// Indexes 0, 1 and 2 map to left, center and right, the same order LoadSettings uses; any
         /// other index changes nothing.
         /// </summary>
         private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
         {
             if (comboBox1.SelectedIndex == 0)
             {
                 lockScreen.TimeLabel2.HorizontalContentAlignment = HorizontalAlignment.Left; 
                 lockScreen.DateLabel2.HorizontalContentAlignment = HorizontalAlignment.Left;
             }
             else if (comboBox1.SelectedIndex == 1)
             {
                 lockScreen.TimeLabel2.HorizontalContentAlignment = HorizontalAlignment.Center;
                 lockScreen.DateLabel2.HorizontalContentAlignment = HorizontalAlignment.Center;
             }
             else if (comboBox1.SelectedIndex == 2)
             {
                 lockScreen.TimeLabel2.HorizontalContentAlignment = HorizontalAlignment.Right;
                 lockScreen.DateLabel2.HorizontalContentAlignment = HorizontalAlignment.Right;
             }
         }

         private void label1_MouseDown(object sender, MouseButtonEventArgs e)
         {
             //Next command moves a window :D
             try
             {
                 // DragMove throws when the left button is not held, e.g. on a right-click, and
                 // the catch ignores that.
                 this.DragMove();
             }
             catch
             { }
         }

         /// <summary>
         /// Text that ColorConverter cannot parse, such as a half-typed "#FF00F", throws and is
         /// ignored, so the labels keep the last valid color.
         /// </summary>
         private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
         {
             //Change a font color
             try
             { 
             SolidColorBrush scb = new SolidColorBrush((Color)ColorConverter.ConvertFromString(textBox1.Text));
             lockScreen.TimeLabel2.Foreground = scb;
             lockScreen.DateLabel2.Foreground = scb;
             }
             catch { }

             
         }

         /// <summary>
         /// Closes without saving. Reloading the lock screen's settings from the file then discards
         /// every preview made in the dialog.
         /// </summary>
         private void button2_Click(object sender, RoutedEventArgs e)
         {
             this.Close();
             lockScreen.LoadSettings();
         }

         private void button1_Click(object sender, RoutedEventArgs e)
         {
             try
             {
                 SaveSettings();
                 // If saving throws, its message is shown instead.
                 MessageBox.Show("Settings Saved");
             }
             catch (Exception ex)
             {
                 MessageBox.Show(ex.Message);
             }

             
         }

         /// <summary>
         /// Previews the accessibility icon: width 0 hides it and 24 shows it, as in
         /// LockScreen.LoadSettings.
         /// </summary>
         private void checkBox1_Checked(object sender, RoutedEventArgs e)
         {
             try
             {
                 if (checkBox1.IsChecked == false)
                 {
                     lockScreen.Icon1.Width = 0;
                 }
                 else
                 {
                     lockScreen.Icon1.Width = 24;
                 }
             }
             catch { }

         }

         /// <summary>
         /// Same as checkBox1_Checked, but for the battery icon.
         /// </summary>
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
             catch { }

         }

         /// <summary>
         /// Builds a new &lt;Settings&gt; document from the checkbox states and from values read
         /// back off the lock screen's labels, then overwrites Settings.xml in the assembly's
         /// folder. Hashtable order is not fixed, so element order in the file can vary; both
         /// loaders find elements by name. Exceptions reach button1_Click.
         /// </summary>
         public void SaveSettings()
         {
             Hashtable hs = new Hashtable();
             
             //Create an XML document object
             XmlDocument xmldoc = new XmlDocument();

             //Create an element in the doc object
             xmldoc.LoadXml("<Settings></Settings>");

             //Create the following elements by using the doc object
             if (checkBox3.IsChecked == false)
             {
                 hs.Add("LongDate", "false");
             }
             else
             {
                 hs.Add("LongDate", "true");
             }

             if (checkBox1.IsChecked == false)
             {
                 hs.Add("AccessibilityButton", "false");
             }
             else
             {
                 hs.Add("AccessibilityButton", "true");
             }

             if (checkBox2.IsChecked == false)
             {
                 hs.Add("BatteryInfo", "false");
             }
             else
             {
                 hs.Add("BatteryInfo", "true");
             }
             
             // FontFamily.ToString returns the family name, which the loaders pass back to the
             // FontFamily constructor and match against the font list.
             hs.Add("Font", lockScreen.DateLabel2.FontFamily.ToString());
             
             // Alignment, sizes and opacity are read from the labels themselves; alignment and
             // opacity come from TimeLabel2 alone, since the dialog always sets both labels
             // together.
             if (lockScreen.TimeLabel2.HorizontalContentAlignment == HorizontalAlignment.Left)
             {
                 hs.Add("FontAligment", "left");
             }
             else if (lockScreen.TimeLabel2.HorizontalContentAlignment == HorizontalAlignment.Center)
             {
                 hs.Add("FontAligment", "center");
             }
             else if (lockScreen.TimeLabel2.HorizontalContentAlignment == HorizontalAlignment.Right)
             {
                 hs.Add("FontAligment", "right");
             }

             hs.Add("TimeSize", lockScreen.TimeLabel2.FontSize.ToString());

             hs.Add("DateSize", lockScreen.DateLabel2.FontSize.ToString());

             hs.Add("FontOpacity", lockScreen.TimeLabel2.Opacity.ToString());

             // A SolidColorBrush turns into its color's #AARRGGBB text, which ColorConverter
             // parses on load.
             hs.Add("FontColor", lockScreen.DateLabel2.Foreground.ToString());

             foreach (string tmpKey in hs.Keys)
             {
                 XmlElement xmlelem = xmldoc.CreateElement(tmpKey);
                 xmlelem.InnerText = hs[tmpKey].ToString();

                 //Add all elements to the document
                 xmldoc.DocumentElement.AppendChild(xmlelem);
             }

             string path = LockScreenPath() + "\\Settings.xml";

             //Create the file stream
             XmlTextWriter textWriter = new XmlTextWriter(path, null);
             textWriter.Formatting = Formatting.Indented;

             //Save the xmldocument to disk
             xmldoc.Save(textWriter);

             //Close the TextWriter object
             textWriter.Close();

         }

         private void checkBox3_Click(object sender, RoutedEventArgs e)
         {
             if (checkBox3.IsChecked == true)
             {
                 // The lock screen timer reads LongDate every 500 ms, so the date style changes at
                 // the next tick.
                 lockScreen.LongDate = true;
             }
             else
             {
                 lockScreen.LongDate = false;
             }

         }
    }
}
