/*
 * Event data naming the changed class setting by its EventRaceClassSettingLID.
 */
namespace TorteRex.ScoringEngine.ViewModel.EventArguments
{
    public class EventRaceClassSettingChangeArguments : EventArgs
    {
        public long EventRaceClassSettingLID { get; set; }
    }
}
