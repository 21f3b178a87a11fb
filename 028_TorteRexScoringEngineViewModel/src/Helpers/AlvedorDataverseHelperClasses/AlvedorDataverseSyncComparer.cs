/*
 * Treats two AlvedorDataverseSync records as one entry when both Type and RowLID match, and hashes
 * by XOR of those two fields' hashes; neither argument may be null.
 */
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.AlvedorDataverseHelperClasses
{
    public class AlvedorDataverseSyncComparer : IEqualityComparer<AlvedorDataverseSync>
    {
        public bool Equals(AlvedorDataverseSync x, AlvedorDataverseSync y)
        {
            return x.Type == y.Type && x.RowLID == y.RowLID;
        }

        public int GetHashCode(AlvedorDataverseSync alvedorDataverseSync)
        {
            return alvedorDataverseSync.Type.GetHashCode() ^ alvedorDataverseSync.RowLID.GetHashCode();
        }
    }
}
