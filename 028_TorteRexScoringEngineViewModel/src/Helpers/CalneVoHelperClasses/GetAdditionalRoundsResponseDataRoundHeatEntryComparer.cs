/*
 * Compares additional-rounds heat entries by pilotId only, so two entries for the same pilot are
 * treated as duplicates whatever their other fields hold, and the hash is pilotId's own hash.
 */
using TorteRex.CalneVo.Objects.Methods.Race.GetAdditionalRounds;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.CalneVoHelperClasses
{
    public class GetAdditionalRoundsResponseDataRoundHeatEntryComparer : IEqualityComparer<GetAdditionalRoundsResponseDataRoundHeatEntry>
    {
        public bool Equals(GetAdditionalRoundsResponseDataRoundHeatEntry x, GetAdditionalRoundsResponseDataRoundHeatEntry y)
        {
            return x.pilotId == y.pilotId;
        }

        public int GetHashCode(GetAdditionalRoundsResponseDataRoundHeatEntry getAdditionalRoundsResponseDataRoundHeatEntry)
        {
            return getAdditionalRoundsResponseDataRoundHeatEntry.pilotId.GetHashCode();
        }
    }
}
