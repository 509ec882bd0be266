/*
 * Base view-model for tool windows. It exposes the shared engine and config from Model.Common,
 * plus IsVisible and IsRight flags that raise change notifications.
 */
using SmartBoard.Model;

namespace SmartBoard.ViewModel
{
    public class ToolWindowBase : ViewModelBase
    {

        public EngineModel Engine { get { return Model.Common.Engine; } }
        public ConfigModel Config { get { return Model.Common.Config; } }

        bool _isVisible = false;
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                // Assigning the value IsVisible already holds raises no notification, whereas
                // IsRight notifies on every assignment.
                if (value != _isVisible)
                {
                    _isVisible = value;
                    OnPropertyChanged("IsVisible");
                }

            }
        }

        public double AnimationX
        {
            get
            {
                // This returns 0 whatever IsRight is; IsRight's notification only makes bindings
                // read it again.
                return 0;
            }
        }


        bool _isRight = false;
        public bool IsRight
        {
            get { return _isRight; }
            set
            {
                _isRight = value;
                OnPropertyChanged("IsRight");
                OnPropertyChanged("AnimationX");
            }
        }
    }
}
