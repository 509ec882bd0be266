using System.Windows;

namespace SmartBoard.UI.Notification
{
    /// <summary>
    /// SplashWindow.xaml에 대한 상호 작용 논리입니다.
    /// </summary>
    public partial class SplashWindow : Window
    {
        /// <summary>
        /// Startup splash window; its content comes entirely from its XAML.
        /// </summary>
        public SplashWindow()
        {
            InitializeComponent();
        }
    }
}
