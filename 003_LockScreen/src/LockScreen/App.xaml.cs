/*
 * Chooses the window to open from the command-line arguments. When the first argument ends in
 * "vshost.exe", or the switch is "/s", it shows MainWindow. With no switch or a "/c" prefix it
 * shows Settings, and "/p" ends the application with exit code 1. Any exception during startup is
 * caught and ignored.
 */
using System;
using System.Windows;

namespace LockScreen
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                string[] s = Environment.GetCommandLineArgs();
                // s[0] is the path of the running executable, so this test looks at the host
                // process and not at a switch.
                if (s[0].EndsWith("vshost.exe"))
                {
                    MainWindow w = new MainWindow();
                    w.Show();
                }
                else
                {
                    if (s.Length == 1)
                    {
                        // Settings opens non-modally here. The return skips the switch checks,
                        // because with only one argument reading s[1] would throw.
                        Settings set = new Settings(null, null);
                        set.Show();
                        return;
                    }
                    // These are separate ifs rather than else-ifs, but "/s" and "/p" never start
                    // with "/c", so at most one branch runs.
                    if (s[1].ToLower() == "/s")
                    {
                        MainWindow w = new MainWindow();
                        w.Show();
                    }
                    // StartsWith because the configure switch can carry a suffix such as
                    // "/c:1234", and in either case like the other switches.
                    if (s[1].ToLower().StartsWith("/c"))
                    {
                        Settings set = new Settings(null, null);
                        set.ShowDialog();
                    }
                    if (s[1].ToLower() == "/p")
                    {
                        // The exit code 1 makes "/p" end the application without showing any
                        // window.
                        Shutdown(1);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
