using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses
{
    public partial class EventEstimatedPositionViewModel : ViewModelBase
    {
    }
}
