/*
 * Splash screen that closes itself when its sbClose storyboard, started by CloseAnimation,
 * completes.
 */
using System;
using System.Windows;

namespace SmartBoard.UI
{
    /// <summary>
    /// SplashWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SplashWindow : Window
    {
        public SplashWindow()
        {
            InitializeComponent();
        }

        public void CloseAnimation()
        {
            // sbClose must be a Storyboard in the window's resources for Begin to run.
            var sb = (System.Windows.Media.Animation.Storyboard)this.Resources["sbClose"];
            sb.Begin();
        }

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
