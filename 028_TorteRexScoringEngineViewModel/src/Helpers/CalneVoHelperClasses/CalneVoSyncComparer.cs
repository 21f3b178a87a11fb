/*
 * CalneVoSync records count as equal when Type and RowLID both match, and the hash XORs those two
 * fields' hashes; neither argument may be null.
 */
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.CalneVoHelperClasses
{
    public class CalneVoSyncComparer : IEqualityComparer<CalneVoSync>
    {
        public bool Equals(CalneVoSync x, CalneVoSync y)
        {
            return x.Type == y.Type && x.RowLID == y.RowLID;
        }

        public int GetHashCode(CalneVoSync calneVoSync)
        {
            return calneVoSync.Type.GetHashCode() ^ calneVoSync.RowLID.GetHashCode();
        }
    }
}
