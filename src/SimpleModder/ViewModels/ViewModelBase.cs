/*
 * Raises PropertyChanged with the given property name so bindings refresh; without subscribers,
 * calling it does nothing.
 */
using System.ComponentModel;

namespace SimpleModder.ViewModels
{
	public class ViewModelBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public void OnPropertyChanged(string name)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}
	}
}
