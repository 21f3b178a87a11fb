/*
 * Treats two CloudSync records as equal when Type and RowLID both match, and hashes the XOR of
 * those two hashes, so sets and Distinct merge them; a null record throws.
 */
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.CloudHelperClasses
{
    public class CloudSyncComparer : IEqualityComparer<CloudSync?>
    {
        public bool Equals(CloudSync? x, CloudSync? y)
        {
            if (x!.Type == y!.Type && x.RowLID == y.RowLID)
                return true;
            return false;
        }

        public int GetHashCode(CloudSync? cloudSync)
        {
            return cloudSync!.Type.GetHashCode() ^ cloudSync.RowLID.GetHashCode();
        }
    }
}
