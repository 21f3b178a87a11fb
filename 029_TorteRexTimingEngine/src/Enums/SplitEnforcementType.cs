/*
 * Two split enforcement rules: NumberOfUniqueLoops is 0, GreaterUnlessLap 1.
 */
namespace TorteRex.TimingEngine.Enums
{
    public enum SplitEnforcementType
    {
        NumberOfUniqueLoops,
        GreaterUnlessLap
    }
}
