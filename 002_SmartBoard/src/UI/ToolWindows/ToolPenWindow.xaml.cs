/*
 * Handles the pen tool window's buttons, passing each choice to the ToolPenWindowViewModel held in
 * DataContext. Preset and custom pen buttons carry their PenModel in their own DataContext, which
 * goes to SetPenIndex or SetCustomPen. btnPenCustom opens ToolPenCustomWindow modally and, on
 * confirm, adds the new pen with AddCustomPen and selects it with SetCustomPen.
 */
using SmartBoard.ViewModel;
using SmartBoard.Model;
using SmartBoard.UI.Component;
using System.Windows;
using System.Windows.Input;

namespace SmartBoard.UI.ToolWindows
{
    public partial class ToolPenWindow : ToolWindow
    {
        public ToolPenWindow()
        {
            InitializeComponent();
        }

        #region 自定义笔按钮事件
        private void btnCustomPen_Click(object sender, RoutedEventArgs e)
        {
            ToolPenWindowViewModel viewModel = (ToolPenWindowViewModel)DataContext;

            FrameworkElement button = (FrameworkElement)sender;
            // The sender's DataContext must be a PenModel, or the cast throws.
            viewModel.SetCustomPen((PenModel)button.DataContext);
            if (viewModel.IsConfigMode)
            {
                HideToolbar(false);
            }

        }

        private void Grid_StylusDown(object sender, StylusDownEventArgs e)
        {
            // Marking the stylus event handled stops it from bubbling to ancestor elements.
            e.Handled = true;
        }

        #endregion

        #region 切换选项卡

        /// <summary>
        /// If DataContext is another type, the as cast yields null and setting SelectedTabIndex
        /// throws NullReferenceException.
        /// </summary>
        private void btnTab1_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ToolPenWindowViewModel).SelectedTabIndex = 0;
        }

        private void btnTab2_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ToolPenWindowViewModel).SelectedTabIndex = 1;
        }

        private void btnTab3_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as ToolPenWindowViewModel).SelectedTabIndex = 2;
        }

        #endregion

        #region 预设按钮事件
        private void CustomTouchButton_Click(object sender, RoutedEventArgs e)
        {
            ToolPenWindowViewModel viewModel = (ToolPenWindowViewModel)DataContext;

            FrameworkElement button = (FrameworkElement)sender;
            viewModel.SetPenIndex((PenModel)button.DataContext);
            if (viewModel.IsConfigMode)
            {
                HideToolbar(false);
            }

            // When IsConfigMode is on and IsMoved is false, HideToolbar runs twice, first with
            // false and then with true.
            if (!IsMoved)
            {
                HideToolbar(true);
            }
        }

        private void btnPenCustom_Click(object sender, RoutedEventArgs e)
        {
            ToolPenCustomWindow win = new ToolPenCustomWindow();
            win.IsModal = true;
            win.ModalTarget = btnPenCustom;
            win.ModalTargetControl = this;

            ToolPenCustomWindowViewModel viewModel = (ToolPenCustomWindowViewModel)win.DataContext;
            viewModel.IsColorOnly = false;
            // Engine.IsModal stays true only while the dialog is open, because ShowDialog returns
            // when the dialog closes.
            viewModel.Engine.IsModal = true;
            win.ShowDialog();
            viewModel.Engine.IsModal = false;
            if (win.ModalResult)
            {
                ToolPenWindowViewModel vm = (ToolPenWindowViewModel)DataContext;

                vm.SetCustomPen(vm.AddCustomPen(viewModel.UserColor, viewModel.Size));

            }

        }
        #endregion

    }
}
