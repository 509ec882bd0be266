/*
 * Code-behind for the tab strip. Clicking the tab that is already selected toggles the view
 * model's IsHide flag, and clicking a scene button makes that scene the selected tab's current
 * scene. Dragging across the list scrolls its inner ScrollViewer in fixed steps. The drag origin
 * is kept in the static _swipeStart, which every instance shares. A button press sets it, and
 * mouse-up or leaving the control resets it to (-1, -1).
 */
using SmartBoard.Model;
using static SmartBoard.Model.Common;
using SmartBoard.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace SmartBoard.UI
{
    /// <summary>
    /// TabArea.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class TabArea : UserControl
    {
        public TabArea()
        {
            InitializeComponent();
        }

        /// <summary>
        /// SelectedTab is checked for null first, so Equals is only compared against a real tab. A
        /// press on any other tab does nothing here.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            TabAreaViewModel viewModel = (TabAreaViewModel)DataContext;

            if (viewModel.Engine.NowDocumentModel.SelectedTab != null &&
                element.DataContext.Equals(viewModel.Engine.NowDocumentModel.SelectedTab))
            {
                viewModel.IsHide = !viewModel.IsHide;
            }
        }

        private void ListView_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ListView listView = (ListView)sender;
            // Keeps the newly selected item visible when the selection changes from code or the
            // keyboard rather than from a click.
            listView.ScrollIntoView(listView.SelectedItem);
        }

        private void ListView_ManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops the boundary feedback from reaching the window, so a
            // touch pan past the end of the list does not shift the window.
            e.Handled = true;
        }

        private void btnTab_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext must be a SceneModel, and it becomes the current
            // scene of whichever tab the engine's document has selected.
            Model.Common.Engine.NowDocumentModel.SelectedTab.SelectedScene =
                (SceneModel)((FrameworkElement)sender).DataContext;
        }

        private void TabControl_MouseLeave(object sender, MouseEventArgs e)
        {
            _swipeStart = new Point(-1, -1);
        }

        /// <summary>
        /// (-1, -1) means no press is in progress. Any X of 0 or less is read as that state.
        /// </summary>
        private static Point _swipeStart = new Point(-1, -1);

        private void btnTab_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            _swipeStart = e.GetPosition(this);
        }

        private void list_PreviewMouseMove(object sender, MouseEventArgs e)
        {

            Point currentOut = e.GetPosition(this);

            // Holds how far the pointer has moved left of the origin, so a positive value means a
            // leftward drag.
            currentOut.X = _swipeStart.X - currentOut.X;

            // One step is 65 units of drag. For example, an origin at X 300 and the pointer at X
            // 200 gives 100 / 65 = 1.53, truncated to 1, which scrolls one step.
            double leftScrollUnit = currentOut.X / 65;
            int leftScrollIntUnit = (int)leftScrollUnit;


            // 마우스가 눌린경우가 아니면 스크롤을 하지 않는다.
            if (_swipeStart.X <= 0 || leftScrollIntUnit == 0)
                return;

            ListView listView = sender as ListView;
            ScrollViewer scrollViewer = FindVisualChild<ScrollViewer>(listView);


            // Every step moves the offset by exactly 1.0, however far the pointer travelled beyond
            // 65.
            double leftScrollQuantity = 0.5 * 2;

            if (leftScrollIntUnit < 0)
            {
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - leftScrollQuantity);
            }
            else 
            {
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + leftScrollQuantity);
            }

            // Moving the origin to the current point means the next scroll step needs another 65
            // units of drag.
            _swipeStart.X = e.GetPosition(this).X;
        }

        private void btnTab_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            _swipeStart = new Point(-1, -1);
        }

        /// <summary>
        /// Searches depth-first through the visual tree and returns the first descendant of type T,
        /// or null when none exists.
        /// </summary>
        private static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is T)
                {
                    return (T)child;
                }
                else
                {
                    T childOfChild = FindVisualChild<T>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

    }
}
