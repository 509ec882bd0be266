/*
 * Carries the point where a selection was requested and the model chosen for it. Replacing the
 * chosen model clears the IsSelected flag of the model held before.
 */
using System;
using System.Windows;
using ExtendedInkCanvas.Model;

namespace ExtendedInkCanvas.Args
{
    internal class SelectionEventArgs : EventArgs
    {
        #region Field(s)

        private CustomObjectModel _selectedModel;

        #endregion

        internal CustomObjectModel SelectedModel
        {
            get => _selectedModel;
            set
            {
                // Only the outgoing model is unselected; the incoming value's flag is left as it
                // is.
                if (_selectedModel != null)
                {
                    _selectedModel.IsSelected = false;
                }

                _selectedModel = value;
            }
        }

        internal Point SelectedPoint = new Point();

        public SelectionEventArgs(Point point)
        {
            SelectedPoint = point;
        }
    }
}
