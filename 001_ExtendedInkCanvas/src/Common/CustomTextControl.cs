/*
 * Templated text control that focuses its inner TextBox and opens the on-screen keyboard when its
 * bound CustomObjectModel is the only selected object. It also moves the caret when the model asks
 * for it. After each DataContext change it listens to the model's PropertyChanged: "IsSelected"
 * reruns the focus check, and "SetCursorPosition" maps the model's CursorPosition to a character
 * index. The template must provide a TextBox named "txt" and a ScrollViewer named "scroll".
 */
using System.Windows;
using System.Windows.Controls;
using ExtendedInkCanvas.Args;
using ExtendedInkCanvas.Model;
using System;

namespace ExtendedInkCanvas.Common
{
    public class CustomTextControl : Control
    {
        #region Business logic for 'templating'

        static CustomTextControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(CustomTextControl),
                new FrameworkPropertyMetadata(typeof(CustomTextControl)));
        }

        public CustomTextControl()
        {
            DataContextChanged += CustomTextControl_DataContextChanged;
        }

        TextBox _textBox;

        public override void OnApplyTemplate()
        {
            _textBox = (TextBox)GetTemplateChild("txt");

            var scrollViewer = (ScrollViewer) GetTemplateChild("scroll");
            // Marking scroll changes handled stops them bubbling to the control's ancestors.
            scrollViewer.ScrollChanged += scroll_ScrollChanged;
            // Runs after _textBox is assigned, because FocusMine uses it; a model that is already
            // selected when the template loads gets focus at once.
            FocusMine();
            base.OnApplyTemplate();
        }

        void scroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            e.Handled = true;
        }

        void CustomTextControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only CustomObjectModel contexts are watched; any other DataContext value is ignored.
            if(DataContext is CustomObjectModel)
            {
                var model = (CustomObjectModel)DataContext;
                model.PropertyChanged += model_PropertyChanged;
            }
        }

        void FocusMine()
        {
            if (DataContext is CustomObjectModel)
            {
                var model = (CustomObjectModel)DataContext;
                if (model.IsSelected && model.NowDataModel.SelectionInfo.IsSingleSelect)
                {
                    // Focus and keyboard launch are queued on the dispatcher instead of running
                    // inside the property-change or template call.
                    _textBox.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _textBox.Focus();

                        // Walks up the visual tree to the enclosing ExtendedInkCanvas.
                        var inkCanvas = Utils.GetInkCanvas(this);
                        inkCanvas.ShowKeyboard();
                    }));
                }
            }
        }

        void model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "IsSelected")
            {
                FocusMine();
            }
            else if (e.PropertyName == "SetCursorPosition")
            {
                var model = DataContext as CustomObjectModel;
                if (model != null && _textBox != null)
                {
                    Point p = model.CursorPosition;
                    // With snapToText true, a point outside any character gives the nearest index
                    // instead of -1.
                    int i = _textBox.GetCharacterIndexFromPoint(p, true);
                    // Collapses any selection, leaving its text, before the caret is placed at the
                    // index nearest the stored point.
                    _textBox.SelectionLength = 0;
                    _textBox.SelectionStart = 0;
                    _textBox.SelectionStart = i;
                    _textBox.SelectionLength = 0;
                }
            }
        }

        #endregion
    }
}
