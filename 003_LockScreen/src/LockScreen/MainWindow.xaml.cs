/*
 * Runs a lock window that spans every screen side by side, drops in from above, and unlocks when
 * dragged up, on Escape or Ctrl+Alt+Delete, or through a pattern dialog. LoadBackgroundSettings
 * reads Settings.xml and chooses a slide show, a video or a still picture, then loads an external
 * lock screen assembly into LockScreenHolder. The slide show crossfades two Image elements,
 * OldImage and NewImage, on each tick of a timer. The drop, bounce, drag and close paths all drive
 * Top, so each one clears or replaces the animation on Top before moving the window.
 * Window_Closing refuses to close until CloseMC is true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.IO;
using System.Xml;
using System.Reflection;
using MetroClock.LS;
using System.Windows.Markup;
using MetroClock;

namespace LockScreen
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Local Variables

        SideBar sbar = null;
        /// <summary>
        /// Full paths of the slide show pictures; emptied on each settings load and filled only for
        /// the default or folder backgrounds.
        /// </summary>
        string[] PicturesList;
        public PatternLock PattLock = null;
        /// <summary>
        /// Index into PicturesList of the picture last put into NewImage.
        /// </summary>
        int currentImage = 0;
        /// <summary>
        /// When true, each tick picks a random picture instead of the next one.
        /// </summary>
        bool RPL = false;
        System.Windows.Forms.Timer ChangeImage = new System.Windows.Forms.Timer();
        string videoBKG;
        /// <summary>
        /// Set for a single picture file, so VideoBackground_Unloaded does not try to restart
        /// media.
        /// </summary>
        bool stillBackground = false;
        bool UsePattern = false;
        /// <summary>
        /// Window_Closing lets the window close only while this is true; the unlock paths and
        /// PatternLock set it.
        /// </summary>
        public bool CloseMC = false;
        MetroClock.LS.LockScreen uc;
        DoubleAnimation fadeIn;
        DoubleAnimation fadeOut;
        /// <summary>
        /// True between a mouse press and its release, so a right-button drag and MouseLeave only
        /// act during a press.
        /// </summary>
        bool IsMouseDown = false;
        Point LastCursorPosition;
        /// <summary>
        /// Both are built in MCWindow_Loaded; daDrop brings Top back to 0 and, on completion,
        /// starts daBounce.
        /// </summary>
        DoubleAnimation daDrop;
        DoubleAnimation daBounce;

        #endregion

        public MainWindow()
        {
            InitializeComponent();

            fadeIn = new DoubleAnimation(1, new Duration(TimeSpan.FromMilliseconds(1500)));
            fadeIn.Completed += fadeIn_Completed;
            fadeOut = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(1500)));
            fadeOut.Completed += fadeOut_Completed;

            // The width is the sum of all screen widths and the height is the tallest screen: two
            // 1920x1080 screens beside a 1280x1024 one give 5120 by 1080.
            System.Windows.Forms.Screen[] allScreens = System.Windows.Forms.Screen.AllScreens;
            double totalSWidth = 0;
            double maxH = 0;

            foreach (System.Windows.Forms.Screen s in allScreens)
            {
                System.Drawing.Rectangle f = s.Bounds;

                totalSWidth = totalSWidth + f.Width;

                if (maxH <= f.Height)
                {
                    maxH = f.Height;
                }
            }
            LoadBackgroundSettings();
            
            Width = totalSWidth;
            Height = maxH;

            Left = 0;
            // Minus the height puts the window just above the screen, so the drop started in
            // MCWindow_Loaded slides it into view.
            Top = 0 - maxH;
            
            this.Icon = BitmapFrame.Create(new Uri(System.Windows.Forms.Application.StartupPath + "\\MetroClock\\Icons\\Lock.ico"));
        }

        void fadeOut_Completed(object sender, EventArgs e)
        {
            // Releasing the animation returns OldImage.Opacity to its local value of 1.
            OldImage.BeginAnimation(OpacityProperty, null);
        }

        void ChangeImage_Tick(object sender, EventArgs e)
        {
            // The shown picture moves to OldImage at full opacity and NewImage starts transparent,
            // so the fades below cross from the old picture to the new one.
            OldImage.Source = NewImage.Source;
            OldImage.Opacity = 1;
            NewImage.Opacity = 0;

                if (RPL == false)
                {
                    // The index moves on before the load, so a picture that fails to load leaves
                    // the previous one showing and the next tick goes on to the one after it.
                    try
                    {
                        // Sequential order wraps: with 3 pictures, index 2 goes back to 0. With an
                        // empty list the index goes to 1, the lookup throws and the catch leaves
                        // NewImage unchanged.
                        if (currentImage == PicturesList.Length - 1)
                        {
                            currentImage = 0;
                            NewImage.Source = new BitmapImage(new Uri(PicturesList[0]));
                        }
                        else
                        {
                            currentImage++;
                            NewImage.Source = new BitmapImage(new Uri(PicturesList[currentImage]));
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    if (RPL == true)
                    {
                        try
                        {
                            // Any index can come up, including the one already shown.
                            currentImage = new Random().Next(0, PicturesList.Length);
                            NewImage.Source = new BitmapImage(new Uri(PicturesList[currentImage]));
                        }
                        catch
                        {
                        }
                    }
                }
                OldImage.BeginAnimation(OpacityProperty, fadeOut);
                NewImage.BeginAnimation(OpacityProperty, fadeIn);
        }

        void fadeIn_Completed(object sender, EventArgs e)
        {
            OldImage.Source = NewImage.Source;
            // NewImage.Opacity falls back to its local 0 from the tick, while OldImage now holds
            // the same picture at its local opacity of 1.
            NewImage.BeginAnimation(OpacityProperty, null);
        }
        
        public void LoadBackgroundSettings()
        {
            try
            {
                // Stopping the timer first keeps a reload from ticking the old slide show while
                // the lists and sources change.
                ChangeImage.Stop();
                ChangeImage.Dispose();
            }
            catch
            { }
            PicturesList = new string[0];
            StreamReader sr = new StreamReader(System.Windows.Forms.Application.StartupPath + "\\MetroClock\\Settings.xml");
            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            using (sr)
            {
                xd.Load(sr);
            }
            // Every /Settings node is applied in turn; each needs the BackgroundPath,
            // ImageChangeSpeed, RPL, UsePattern and LockScreen elements, or the lookup throws.
            XmlNodeList nl = xd.SelectNodes("/Settings");
            foreach (XmlNode n1 in nl)
            {
                // "default" uses the Windows wallpaper folder, preferring its Landscapes
                // subfolder; only .jpg files are taken.
                if (n1["BackgroundPath"].InnerText.ToLower() == "default")
                {
                    currentImage = 0;
                    VideoBackground.Opacity = 0;
                    if (Directory.Exists(Environment.GetEnvironmentVariable("windir") + "\\Web\\Wallpaper\\Landscapes"))
                    {
                        PicturesList = Directory.GetFiles(Environment.GetEnvironmentVariable("windir") + "\\Web\\Wallpaper\\Landscapes", "*.jpg");
                    }
                    else
                    {
                        if (Directory.Exists(Environment.GetEnvironmentVariable("windir") + "\\Web\\Wallpaper"))
                        {
                            PicturesList = Directory.GetFiles(Environment.GetEnvironmentVariable("windir") + "\\Web\\Wallpaper", "*.jpg");
                        }
                    }
                    // ImageChangeSpeed is in seconds: "10" gives 10000 ms. Text outside the Int16
                    // range makes Convert.ToInt16 throw.
                    ChangeImage.Interval = Convert.ToInt16(n1["ImageChangeSpeed"].InnerText) * 1000;
                    try
                    {
                        // The first tick runs by hand so a picture appears at once rather than
                        // after the first interval. The handler is added first, so a failing
                        // first tick still leaves the slide show running.
                        ChangeImage.Tick += new EventHandler(ChangeImage_Tick);
                        ChangeImage_Tick(null, null);
                    }
                    catch
                    { }
                    ChangeImage.Start();
                }
                else
                {
                    // A folder path runs the slide show over its .jpg files. The first manual tick
                    // moves the index from 0 to 1, so with two or more files the second file
                    // appears first.
                    if (Directory.Exists(n1["BackgroundPath"].InnerText))
                    {
                        currentImage = 0;
                        VideoBackground.Opacity = 0;
                        PicturesList = Directory.GetFiles(n1["BackgroundPath"].InnerText, "*.jpg");
                        ChangeImage.Interval = Convert.ToInt16(n1["ImageChangeSpeed"].InnerText) * 1000;
                        try
                        {
                            ChangeImage.Tick += new EventHandler(ChangeImage_Tick);
                            ChangeImage_Tick(null, null);
                        }
                        catch
                        { }
                        ChangeImage.Start(); 
                    }
                    else
                    {
                        // A video path is used only if the file exists; otherwise nothing changes.
                        if (n1["BackgroundPath"].InnerText.ToLower().EndsWith(".avi") || n1["BackgroundPath"].InnerText.ToLower().EndsWith(".wmv") || n1["BackgroundPath"].InnerText.ToLower().EndsWith(".mov") || n1["BackgroundPath"].InnerText.ToLower().EndsWith(".gif") || n1["BackgroundPath"].InnerText.ToLower().EndsWith(".mp4") || n1["BackgroundPath"].InnerText.ToLower().EndsWith(".wtv"))
                        {
                            if (File.Exists(n1["BackgroundPath"].InnerText))
                            {
                                videoBKG = n1["BackgroundPath"].InnerText;
                                OldImage.Opacity = 0;
                                NewImage.Opacity = 0;
                                VideoBackground.Opacity = 1;
                                VideoBackground.Source = new Uri(n1["BackgroundPath"].InnerText);
                            }
                        }
                        else
                        {
                            // A single picture is shown in NewImage at full opacity with no timer;
                            // stillBackground keeps VideoBackground_Unloaded from starting
                            // playback.
                            if (n1["BackgroundPath"].InnerText.ToLower().EndsWith(".jpg") || n1["BackgroundPath"].InnerText.ToLower().EndsWith(".png") || n1["BackgroundPath"].InnerText.ToLower().EndsWith(".bmp") || n1["BackgroundPath"].InnerText.ToLower().EndsWith(".jpeg"))
                            {
                                stillBackground = true;
                                try
                                {
                                    VideoBackground.UnloadedBehavior = MediaState.Stop;
                                }
                                catch
                                {
                                }
                                VideoBackground.Opacity = 0;
                                NewImage.Opacity = 1;
                                NewImage.Source = new BitmapImage(new Uri(n1["BackgroundPath"].InnerText));
                            }
                        }
                    }
                }
                try
                {
                    // The match is exact and lower case; any other value leaves the stretch
                    // unchanged, and a missing element throws into the empty catch.
                    if (n1["BackgroundStretch"].InnerText == "none")
                    {
                        OldImage.Stretch = Stretch.None;
                        NewImage.Stretch = Stretch.None;
                    }
                    else
                    {
                        if (n1["BackgroundStretch"].InnerText == "fill")
                        {
                            OldImage.Stretch = Stretch.Fill;
                            NewImage.Stretch = Stretch.Fill;
                        }
                        else
                        {
                            if (n1["BackgroundStretch"].InnerText == "uniform")
                            {
                                OldImage.Stretch = Stretch.Uniform;
                                NewImage.Stretch = Stretch.Uniform;
                            }
                            else
                            {
                                if (n1["BackgroundStretch"].InnerText == "uniformtofill")
                                {
                                    OldImage.Stretch = Stretch.UniformToFill;
                                    NewImage.Stretch = Stretch.UniformToFill;
                                }
                            }
                        }
                    }
                }
                catch
                { }
                #region RPL True - False
                // Only the exact text "true" changes RPL, and it is read after the first tick, so
                // on the first load the opening picture is picked in sequence.
                if (n1["RPL"].InnerText == "true")
                {
                    RPL = true;
                }
                #endregion
                #region UsePattern True - False
                if (n1["UsePattern"].InnerText == "true")
                {
                    UsePattern = true;
                }
                else
                {
                    UsePattern = false;
                }
                #endregion
                #region Load External Lock Screen
                // The assembly comes from the LockScreens subfolder named by the LockScreen
                // setting.
                Assembly assembly = Assembly.LoadFile(System.Windows.Forms.Application.StartupPath + "\\MetroClock\\LockScreens\\" + n1["LockScreen"].InnerText + "\\LockScreen.dll");
                Type[] types = assembly.GetTypes();

                for (int i = 0; i < types.Length; i++)
                {
                    System.Type type = types[i];
                    if (type.Name == "LockScreen")
                    {
                        LockScreenHolder.Children.Clear();
                        // The type is created by the assembly name plus ".LockScreen", so the
                        // plugin's namespace must match its assembly name. The holder is cleared
                        // each time, so only the last match stays.
                        object instance = assembly.CreateInstance(assembly.GetName().Name + ".LockScreen");
                        uc = new MetroClock.LS.LockScreen();
                        uc.Content = instance;
                        LockScreenHolder.Children.Add(uc);
                    }
                }
                #endregion
            }
        }
        
        #region Key Event
        // KeyUp Event
        private void Window_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Either Ctrl+Alt+Delete or Escape starts an unlock; with a pattern set, the pattern
            // must still be entered.
            if (((Keyboard.Modifiers & ModifierKeys.Alt) > 0 && (Keyboard.Modifiers & ModifierKeys.Control) > 0 && e.Key == Key.Delete) || e.Key == Key.Escape)
            {
                CloseMC = true;
                CloseMetroClock();
            }
        }

        #endregion

        private void CloseMetroClock()
        {
            // ShowDialog blocks until the pattern dialog closes. A correct pattern sets CloseMC to
            // true and Back sets it to false, and the check below reads that result.
            if (this.UsePattern == true)
            {
                #region DropDown Like Animation
                daDrop = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(400)));
                daDrop.Completed += daDrop_Completed;
                BeginAnimation(MainWindow.TopProperty, daDrop);
                #endregion
                CloseMC = false;
                PattLock = new PatternLock(this, false);
                PattLock.ShowDialog();
            }
            if (CloseMC == true)
            {
                #region Close Animation
                // The close slides the window up to minus the primary screen height in 400 ms; a
                // 25 ms timer watches for the end.
                DoubleAnimation da = new DoubleAnimation(0 - SystemParameters.PrimaryScreenHeight, new Duration(TimeSpan.FromMilliseconds(400)));
                this.BeginAnimation(MainWindow.TopProperty, da);
                System.Windows.Forms.Timer tmrClose = new System.Windows.Forms.Timer();
                tmrClose.Interval = 25;
                tmrClose.Tick += new EventHandler(CloseTimer_Tick);
                tmrClose.Start();  
                #endregion
            }
        }

        private void CloseTimer_Tick(object sender, EventArgs e)
        {
            // Only once Top equals the animation target are the timer and sidebar closed; CloseMC
            // is set again so Window_Closing allows the close.
            if (Top == 0-SystemParameters.PrimaryScreenHeight)
            {
                System.Windows.Forms.Timer tmrClose = (System.Windows.Forms.Timer)sender;
                tmrClose.Stop();
                tmrClose.Dispose();
                CloseMC = true;
                sbar.CloseSB();
                Close();
            }
        }

        // Closing Event to prevent closing if user didn't use proper password\pattern
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (CloseMC == false)
            {
                e.Cancel = true;
            }
            else
            {
            }
        }

        #region Drag Events
        // MouseDown Event
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clearing the animation on Top is needed so that the direct assignments in MouseMove
            // take effect.
            this.BeginAnimation(MainWindow.TopProperty, null);

            IsMouseDown = true;

            LastCursorPosition = new Point(e.GetPosition(this).X, e.GetPosition(this).Y);
            
            this.Cursor = Cursors.Hand;
        }

        // MouseMove Event
        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed || (e.RightButton == MouseButtonState.Pressed && IsMouseDown))
            {
                // Dragging only moves the window up. GetPosition is relative to the window, so
                // once Top moves by the cursor's move the relative Y is back at
                // LastCursorPosition: cursor up 10 px, Top down by 10, relative Y unchanged.
                if (Top - (LastCursorPosition.Y-e.GetPosition(this).Y) >= 0)
                {
                    LastCursorPosition = new Point(e.GetPosition(this).X, e.GetPosition(this).Y);  
                }
                else
                {
                    Top = Top - (LastCursorPosition.Y-e.GetPosition(this).Y);
                }
            }
        }

        // MouseUp Event
        private void Window_MouseUp(object sender, MouseButtonEventArgs e)
        {
            IsMouseDown = false;

            // Past 60% of the height, the drag counts as an unlock: 1080 high gives a threshold of
            // -648.
            if (Top <= 0-((Height/100)*60))
            {
                CloseMC = true;
                CloseMetroClock();
            }
            else
            {
                // Within 3% of the top (-32.4 for 1080) the window snaps to 0; anything between
                // that and -648 drops back with the animation.
                if (Top >= 0 - ((Height / 100) * 3))
                {
                    Top = 0;
                }
                else
                {
                    this.BeginAnimation(MainWindow.TopProperty, daDrop);
                }
            }

            this.Cursor = Cursors.Arrow;
        }
        #endregion

        void daDrop_Completed(object sender, EventArgs e)
        {
            // After the drop comes a short bounce up and back.
            this.BeginAnimation(MainWindow.TopProperty, daBounce);
        }

        void daBounce_Completed(object sender, EventArgs e)
        {
            // Releasing the animation frees Top for dragging.
            this.BeginAnimation(TopProperty, null);
        }
        
        private void VideoBackground_Unloaded(object sender, RoutedEventArgs e)
        {
            // For a single picture there is no media to restart.
            if (stillBackground == true)
            {
                return;
            }
            try
            {
                // Playback is restarted when the media element unloads; if that fails, the source
                // is reset from videoBKG instead.
                VideoBackground.Play();
            }
            catch
            {
                try
                {
                    VideoBackground.Source = new Uri(videoBKG);
                }
                catch
                { }
            }
        }

        #region Get Focus Event
        // LostFocus Event
        private void MCWindow_LostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus pulls the window back to the front and drops it to its resting place.
            BringIntoView();
            Activate();

            BeginAnimation(MainWindow.TopProperty, daDrop);
        }

        // MouseLeave Event
        private void MCWindow_MouseLeave(object sender, MouseEventArgs e)
        {
            // The drop only runs while a drag is in progress.
            if (IsMouseDown == false)
            {
                return;
            }

            BeginAnimation(MainWindow.TopProperty, daDrop);
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            MetroClock.MetroMessageBox msg = new MetroClock.MetroMessageBox("Wrong Pattern", "Pattern you selected is not correct. Plese try again", null, false);
            msg.ShowDialog();
        }
        #endregion

        private void MCWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // daBounce rises to 3% of the primary screen height (-32.4 for 1080) and reverses back
            // over 250 ms each way.
            daBounce = new DoubleAnimation(0 - (SystemParameters.PrimaryScreenHeight / 100) * 3, new Duration(TimeSpan.FromMilliseconds(250)));
            daBounce.AutoReverse = true;
            daBounce.DecelerationRatio = 1;
            daBounce.Completed += daBounce_Completed;
            daDrop = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(600)));
            daDrop.AccelerationRatio = 1;
            daDrop.Completed += daDrop_Completed;
            // The first drop runs at 600 ms; the shorter 400 ms applies to drops started later.
            BeginAnimation(MainWindow.TopProperty, daDrop);
            daDrop.Duration = new Duration(TimeSpan.FromMilliseconds(400));

            // The sidebar is kept so CloseTimer_Tick can close it together with the window.
            sbar = new SideBar(this, UsePattern);
            sbar.Show();
        }
    }
}
