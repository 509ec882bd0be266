/*
 * Holds the state for a loading indicator: a label, a visibility flag and a now/total progress
 * pair, from which IsCounted is derived. Constructing an instance registers it as
 * Model.Common.Engine.IndicatorWindowViewModel, so a later instance replaces an earlier one.
 * UpdateProgress queues progress changes onto the application dispatcher.
 */
using SmartBoard.Model;
using System.Windows;

namespace SmartBoard.ViewModel
{
    public class IndicatorWindowViewModel : ViewModelBase
    {

        public EngineModel Engine { get { return Model.Common.Engine; } }

        string _loadingText = "Loading";
        public string LoadingText
        {
            get
            {
                return _loadingText;
            }
            set
            {
                _loadingText = value;
                OnPropertyChanged("LoadingText");
            }
        }

        int _progressTotal = 1;
        public int ProgressTotal
        {
            get { return _progressTotal; }
            set
            {
                _progressTotal = value;
                OnPropertyChanged("ProgressTotal");
                // IsCounted depends on both counts, so each count setter also notifies it.
                OnPropertyChanged("IsCounted");
            }
        }

        int _progressNow = 1;
        public int ProgressNow
        {
            get { return _progressNow; }
            set
            {
                _progressNow = value;
                OnPropertyChanged("ProgressNow");
                OnPropertyChanged("IsCounted");
                // Unlike ProgressTotal, this setter calls Common.Utils.DoEvent after notifying.
                Common.Utils.DoEvent();
            }
        }

        public bool IsCounted
        {
            get
            {
                // The result is false only when both counts are 0. For example, 0 of 5 gives true,
                // and the default 1 of 1 gives true.
                if (ProgressNow == 0 && ProgressTotal == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        bool _isVisible = false;
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                OnPropertyChanged("IsVisible");
                Common.Utils.DoEvent();
            }
        }

        public IndicatorWindowViewModel()
        {
            Model.Common.Engine.IndicatorWindowViewModel = this;
        }

        public void UpdateProgress(int now, int total)
        {
            // BeginInvoke queues the work and returns at once, so callers on any thread may use
            // it. ProgressNow is applied before ProgressTotal.
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                this.ProgressNow = now;
                this.ProgressTotal = total;
            }));
        }
    }
}
