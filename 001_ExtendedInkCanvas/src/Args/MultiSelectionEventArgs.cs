using System;
using System.Collections.ObjectModel;
using System.Windows;
using ExtendedInkCanvas.Model;

namespace ExtendedInkCanvas.Args
{
    /// <summary>
    ///     다중 선택 이벤트 인자
    /// </summary>
    internal class MultiSelectionEventArgs : EventArgs
    {
        /// <summary>
        ///     사각형의 사이즈와 위치 정보
        /// </summary>
        internal Rect SelectionRect { get; set; }

        /// <summary>
        ///     선택된 모델 컬렉션
        /// </summary>
        internal ObservableCollection<CustomObjectModel> SelectedModels { get; set; }

        /// <summary>
        ///     인자생성자
        /// </summary>
        /// <param name="rect"></param>
        public MultiSelectionEventArgs(Rect rect)
        {
            // The rectangle is copied in as given and is not normalized here.
            SelectionRect = rect;
            // Starts as an empty, non-null collection, so handlers can add the models found inside
            // the rect without a null check.
            SelectedModels = new ObservableCollection<CustomObjectModel>();
        }
    }
}
