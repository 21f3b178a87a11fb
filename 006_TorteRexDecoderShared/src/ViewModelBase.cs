namespace TorteRex.Decoder.Shared
{
	/// <summary>
	/// Base for screen models whose bound properties must tell listeners when their values change.
	/// PropertyChanged and NotifyPropertyChanged come from the timing engine's ViewModelBase, the
	/// one copy the decoders and the timing view models share.
	/// </summary>
	public abstract class ViewModelBase : TorteRex.TimingEngine.ViewModels.ViewModelBase
	{
	}
}
