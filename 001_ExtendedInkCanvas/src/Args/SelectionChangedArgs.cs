using System;
using System.Collections.ObjectModel;
using ExtendedInkCanvas.Model;

namespace ExtendedInkCanvas.Args
{
    /// <summary>
    ///     선택된 객체 이벤트 인자
    /// </summary>
    public class SelectionChangedArgs : EventArgs
    {
        /// <summary>
        ///     선택된 모델들
        /// </summary>
        public ObservableCollection<CustomObjectModel> SelectedModels { get; set; }

        /// <summary>
        ///     인자생성자
        /// </summary>
        /// <param name="selectedModels"></param>
        public SelectionChangedArgs(ObservableCollection<CustomObjectModel> selectedModels)
        {
            // The caller's collection is kept by reference, so later changes to it show through
            // these args.
            SelectedModels = selectedModels;
        }
    }
}
