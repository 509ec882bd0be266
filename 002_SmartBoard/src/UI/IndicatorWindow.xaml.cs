/*
 * Indicator window whose Window_Closing handler cancels every close request, so a close attempt
 * leaves the window open.
 */
using SmartBoard.UI.Component;
using System.ComponentModel;
using System.Windows;

namespace SmartBoard.UI
{
    /// <summary>
    /// IndicatorWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class IndicatorWindow : NoActiveWindow
    {
        public IndicatorWindow()
        {
            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
           e.Cancel = true;
        }
    }
}
