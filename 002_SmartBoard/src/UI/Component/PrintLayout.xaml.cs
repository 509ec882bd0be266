using static SmartBoard.Model.Common;
using System.Windows.Controls;

namespace SmartBoard.UI.Component
{
    /// <summary>
    /// PrintLayout.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PrintLayout : UserControl
    {
        /// <summary>
        /// Print-page view; its content and layout come entirely from its XAML.
        /// </summary>
        public PrintLayout()
        {
            InitializeComponent();
        }
    }
}
