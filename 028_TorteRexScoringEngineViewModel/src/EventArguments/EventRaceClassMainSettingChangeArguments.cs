/*
 * Event data naming the changed main setting by its EventRaceClassMainSettingLID.
 */
namespace TorteRex.ScoringEngine.ViewModel.EventArguments
{
    public class EventRaceClassMainSettingChangeArguments : EventArgs
    {
        public long EventRaceClassMainSettingLID { get; set; }
    }
}
