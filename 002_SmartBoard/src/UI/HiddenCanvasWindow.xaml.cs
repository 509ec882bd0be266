/*
 * Gives the window's ink canvas to the shared engine, reached through the view model in
 * DataContext, so the engine can use this window's canvas.
 */
using ExtendedInkCanvas;
using SmartBoard.UI.Component;
using SmartBoard.ViewModel;
using System.Windows.Ink;

namespace SmartBoard.UI
{
    /// <summary>
    /// HiddenCanvasWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class HiddenCanvasWindow : NoActiveWindow
    {
        public HiddenCanvasWindow()
        {
            InitializeComponent();
            var vm = (HiddenCanvasWindowViewModel)DataContext;
            vm.Engine.HiddenInkCanvas = this.ink;
        }
    }
}
