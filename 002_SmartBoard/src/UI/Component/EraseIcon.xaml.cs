/*
 * WPF user control whose code-behind does nothing but build its visual content.
 */
using System.Windows.Controls;

namespace SmartBoard.UI.Component
{
    /// <summary>
    ///     EraseIcon.xaml 的交互逻辑
    /// </summary>
    public partial class EraseIcon : UserControl
    {
        public EraseIcon()
        {
            // Loads and connects the control's XAML markup.
            InitializeComponent();
        }
    }
}
