/*
 * Code-behind for a user control whose constructor only loads the content defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace ExtendedInkCanvas.Common
{
    /// <summary>
    /// SuperCursor.xaml の相互作用ロジック
    /// </summary>
    public partial class SuperCursor : UserControl
    {
        public SuperCursor()
        {
            InitializeComponent();
        }
    }
}
