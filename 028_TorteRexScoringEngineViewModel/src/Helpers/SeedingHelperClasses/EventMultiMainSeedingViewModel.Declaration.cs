namespace TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses
{
	public partial class EventMultiMainSeedingViewModel : ViewModelBase
	{
	}
}
