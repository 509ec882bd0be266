/*
 * Base class for serializable models that raise PropertyChanged with the given property name
 * whenever OnPropertyChanged is called.
 */
using System;
using System.ComponentModel;

namespace ExtendedInkCanvas.Model
{
	[Serializable()]
	public class ModelBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public void OnPropertyChanged(string propName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this,new PropertyChangedEventArgs(propName));
			}
		}
	}
}
