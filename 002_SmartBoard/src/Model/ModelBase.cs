/*
 * Base for bindable models: subclasses call OnPropertyChanged with a property name to tell
 * listeners, such as UI bindings, which value changed.
 */
using System.ComponentModel;

namespace SmartBoard.Model {
    public class ModelBase: INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propName) {
            if(PropertyChanged!=null)
            PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
    }
}
