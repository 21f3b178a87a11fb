using System.ComponentModel;

namespace TorteRex.Decoder.Shared
{
	/// <summary>
	/// Base for screen models whose bound properties must tell listeners when their values change.
	/// </summary>
	public abstract class ViewModelBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler? PropertyChanged;

		public void NotifyPropertyChanged(string propertyName)
		{
			if (PropertyChanged is not null)
			{
				// Reads the event once into a local so no handler is skipped if one unsubscribes
				// mid-call.
				PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
