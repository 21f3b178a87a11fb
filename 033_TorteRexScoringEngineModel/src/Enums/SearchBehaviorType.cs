/*
 * Long-backed Find (1) or Filter (2), each with one alias.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum SearchBehaviorType : long
    {
        Find = 1,
        Filter = 2,
        FilterResults = Filter,
        FindFirstMatch = Find,
    }
}
