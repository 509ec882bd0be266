using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using SmartBoard.External;
using SmartBoard.UI;
using static SmartBoard.Model.Common;

namespace SmartBoard
{
    /// <summary>
    /// The start. This window never shows: its handle receives the wake-up broadcast of a second
    /// launch, the power notices and message 1933. It starts the board and hides it on exit until
    /// a wake shows it again.
    /// </summary>
    public partial class MainWindow : Window
    {
        private TopWindow _topWindow;

        public MainWindow()
        {
            InitializeComponent();

            // A second launch has shut the dispatcher down after waking the first one.
            if (Dispatcher.HasShutdownStarted)
            {
                return;
            }

            ExternalControl.Init(this, HwndSource.FromHwnd(new WindowInteropHelper(this).EnsureHandle()));
            AppRefresh();

            _topWindow = new TopWindow();
            Application.Current.MainWindow = _topWindow;
            Engine.PropertyChanged += Engine_PropertyChanged;
            if (Engine.IsBackgroundStart)
            {
                _topWindow.Loaded += (sender, e) => Engine.IsExit = true;
            }
            _topWindow.Show();
        }

        private void Engine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsExit")
            {
                if (Engine.IsExit)
                {
                    _topWindow.Hide();
                }
                else
                {
                    _topWindow.Show();
                    _topWindow.Activate();
                }
            }
        }
    }
}
