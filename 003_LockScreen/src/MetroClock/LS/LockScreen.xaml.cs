using System.Windows;
using System.Windows.Controls;

namespace MetroClock.LS
{
    /// <summary>
    /// Interaction logic for LockScreen.xaml
    /// </summary>
    public partial class LockScreen : UserControl
    {
        /// <summary>
        /// Holds no logic beyond loading the XAML's empty grid.
        /// </summary>
        public LockScreen()
        {
            InitializeComponent();
        }
    }
}
