using System;
using System.ComponentModel;
using System.Threading;

namespace SimpleModder.ViewModels
{
	public class ViewModelBase : INotifyPropertyChanged
	{
		private PropertyChangedEventHandler _PropertyChanged;

		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler pc = this._PropertyChanged;
				PropertyChangedEventHandler v;
				do
				{
					v = pc;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(v, value);
					pc = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._PropertyChanged, value2, v);
				}
				while ((object)pc != v);
			}
			remove
			{
				PropertyChangedEventHandler pc = this._PropertyChanged;
				PropertyChangedEventHandler v;
				do
				{
					v = pc;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(v, value);
					pc = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._PropertyChanged, value2, v);
				}
				while ((object)pc != v);
			}
		}

		public void OnPropertyChanged(string name)
		{
			if (this._PropertyChanged != null)
			{
				this._PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}
	}
}
