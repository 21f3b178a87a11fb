/*
 * Answers, for the plan type currently held in ScoringEngineGlobal.PlanType, whether each sorting
 * option may be offered. Each of the nine methods takes no arguments, reads that shared global at
 * the moment it is called and maps it through its own switch to a bool, so a change to the global
 * shows up on the next call and nothing is cached here. The named plan types fall into two groups:
 * the twenty RC, FPV, MX, KART and MS values, and the six SCALEDRAG and DRAG values. Eight methods
 * allow their option for the first group only, the drag race result method allows its option for
 * the second group only, and the combined race class option is allowed for both groups. Any value
 * not named in a switch falls to that switch's default and gets false.
 */
namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class PlanTypeHelper
    {
        /// <summary>
        /// Returns true for the twenty RC, FPV, MX, KART and MS plan types and false for the six
        /// SCALEDRAG and DRAG types, so per-class race class sorting is withheld exactly where drag
        /// race result sorting becomes available. Example: with PlanType set to KARTStandard the
        /// switch reaches its KARTStandard case and returns true; with SCALEDRAGPremium it returns
        /// false.
        /// </summary>
        public static bool IsRaceClassSortingTypePerClassAllowed()
        {
            // The value is read from the global on every call, so the answer depends on PlanType
            // having been set before the call; whatever value it holds at that instant is the one
            // judged.
            switch (ScoringEngineGlobal.PlanType)
            {
                // Expired plan types sit beside the Basic, Standard and Premium ones and get the
                // same answer as the rest of their family, so in this method an expired plan keeps
                // the option.
                case Enums.PlanType.RCExpired:
                    return true;
                case Enums.PlanType.RCBasic:
                    return true;
                case Enums.PlanType.RCStandard:
                    return true;
                case Enums.PlanType.RCPremium:
                    return true;
                case Enums.PlanType.FPVExpired:
                    return true;
                case Enums.PlanType.FPVBasic:
                    return true;
                case Enums.PlanType.FPVStandard:
                    return true;
                case Enums.PlanType.FPVPremium:
                    return true;
                // Both FPV broadcast variants get the same answer as the other FPV plan types
                // here.
                case Enums.PlanType.FPVBroadcast:
                    return true;
                case Enums.PlanType.FPVBroadcastNoDeviceCenter:
                    return true;
                case Enums.PlanType.MXExpired:
                    return true;
                case Enums.PlanType.MXStandard:
                    return true;
                case Enums.PlanType.MXPremium:
                    return true;
                case Enums.PlanType.KARTExpired:
                    return true;
                case Enums.PlanType.KARTStandard:
                    return true;
                case Enums.PlanType.KARTPremium:
                    return true;
                case Enums.PlanType.MSExpired:
                    return true;
                case Enums.PlanType.MSBasic:
                    return true;
                case Enums.PlanType.MSStandard:
                    return true;
                case Enums.PlanType.MSPremium:
                    return true;
                // The six SCALEDRAG and DRAG cases return the same false as the default branch, so
                // dropping them would not change the result for these values; giving one of them
                // the option only needs that single case changed to true.
                case Enums.PlanType.SCALEDRAGExpired:
                    return false;
                case Enums.PlanType.SCALEDRAGStandard:
                    return false;
                case Enums.PlanType.SCALEDRAGPremium:
                    return false;
                case Enums.PlanType.DRAGExpired:
                    return false;
                case Enums.PlanType.DRAGStandard:
                    return false;
                case Enums.PlanType.DRAGPremium:
                    return false;
                // Reached by any PlanType value that none of the cases above names, such as an
                // enum member not listed in this switch or an integer cast to the enum that
                // matches no member; such a value is refused the option rather than allowed.
                default:
                    return false;
           }
        }

        /// <summary>
        /// Unlike the other eight methods, this one returns true for all twenty-six named plan
        /// types, both the RC, FPV, MX, KART and MS group and the SCALEDRAG and DRAG group, so
        /// combined race class sorting is the one option shared by both groups. Example: PlanType
        /// DRAGExpired gives true here, while IsRaceClassSortingTypePerClassAllowed gives false for
        /// the same value.
        /// </summary>
        public static bool IsRaceClassSortingTypeCombinedAllowed()
        {
            // No named case in this switch returns false, so the only way to get false from this
            // method is a PlanType that none of the twenty-six cases matches.
            switch (ScoringEngineGlobal.PlanType)
            {
                case Enums.PlanType.RCExpired:
                    return true;
                case Enums.PlanType.RCBasic:
                    return true;
                case Enums.PlanType.RCStandard:
                    return true;
                case Enums.PlanType.RCPremium:
                    return true;
                case Enums.PlanType.FPVExpired:
                    return true;
                case Enums.PlanType.FPVBasic:
                    return true;
                case Enums.PlanType.FPVStandard:
                    return true;
                case Enums.PlanType.FPVPremium:
                    return true;
                case Enums.PlanType.FPVBroadcast:
                    return true;
                case Enums.PlanType.FPVBroadcastNoDeviceCenter:
                    return true;
                case Enums.PlanType.MXExpired:
                    return true;
                case Enums.PlanType.MXStandard:
                    return true;
                case Enums.PlanType.MXPremium:
                    return true;
                case Enums.PlanType.KARTExpired:
                    return true;
                case Enums.PlanType.KARTStandard:
                    return true;
                case Enums.PlanType.KARTPremium:
                    return true;
                case Enums.PlanType.MSExpired:
                    return true;
                case Enums.PlanType.MSBasic:
                    return true;
                case Enums.PlanType.MSStandard:
                    return true;
                case Enums.PlanType.MSPremium:
                    return true;
                // These six drag cases are where this method differs from
                // IsRaceClassSortingTypePerClassAllowed: there they return false, here they return
                // true.
                case Enums.PlanType.SCALEDRAGExpired:
                    return true;
                case Enums.PlanType.SCALEDRAGStandard:
                    return true;
                case Enums.PlanType.SCALEDRAGPremium:
                    return true;
                case Enums.PlanType.DRAGExpired:
                    return true;
                case Enums.PlanType.DRAGStandard:
                    return true;
                case Enums.PlanType.DRAGPremium:
                    return true;
                // The only false result of this method; it comes from an unnamed PlanType value,
                // so even the combined option is withheld when the plan type is unknown to this
                // switch.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Same mapping as IsRaceClassSortingTypePerClassAllowed: true for the RC, FPV, MX, KART
        /// and MS types and false for the SCALEDRAG and DRAG types. For each named plan type this
        /// method and IsSortingTypeDragRaceResultAllowed give opposite answers, so a caller
        /// offering both options shows exactly one of them for any named plan type.
        /// </summary>
        public static bool IsSortingTypeResultAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case Enums.PlanType.RCExpired:
                    return true;
                case Enums.PlanType.RCBasic:
                    return true;
                case Enums.PlanType.RCStandard:
                    return true;
                case Enums.PlanType.RCPremium:
                    return true;
                case Enums.PlanType.FPVExpired:
                    return true;
                case Enums.PlanType.FPVBasic:
                    return true;
                case Enums.PlanType.FPVStandard:
                    return true;
                case Enums.PlanType.FPVPremium:
                    return true;
                case Enums.PlanType.FPVBroadcast:
                    return true;
                case Enums.PlanType.FPVBroadcastNoDeviceCenter:
                    return true;
                case Enums.PlanType.MXExpired:
                    return true;
                case Enums.PlanType.MXStandard:
                    return true;
                case Enums.PlanType.MXPremium:
                    return true;
                case Enums.PlanType.KARTExpired:
                    return true;
                case Enums.PlanType.KARTStandard:
                    return true;
                case Enums.PlanType.KARTPremium:
                    return true;
                case Enums.PlanType.MSExpired:
                    return true;
                case Enums.PlanType.MSBasic:
                    return true;
                case Enums.PlanType.MSStandard:
                    return true;
                case Enums.PlanType.MSPremium:
                    return true;
                // A drag plan type is refused the plain result sorting here;
                // IsSortingTypeDragRaceResultAllowed is the method that returns true for these
                // values.
                case Enums.PlanType.SCALEDRAGExpired:
                    return false;
                case Enums.PlanType.SCALEDRAGStandard:
                    return false;
                case Enums.PlanType.SCALEDRAGPremium:
                    return false;
                case Enums.PlanType.DRAGExpired:
                    return false;
                case Enums.PlanType.DRAGStandard:
                    return false;
                case Enums.PlanType.DRAGPremium:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Result and sector sorting follows the same twenty-true, six-false split as the plain
        /// result sorting, so the two methods agree for every named plan type; allowing one without
        /// the other for some plan type would need a case changed in only one of the two switches.
        /// </summary>
        public static bool IsSortingTypeResultAndSectorAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case Enums.PlanType.RCExpired:
                    return true;
                case Enums.PlanType.RCBasic:
                    return true;
                case Enums.PlanType.RCStandard:
                    return true;
                case Enums.PlanType.RCPremium:
                    return true;
                case Enums.PlanType.FPVExpired:
                    return true;
                case Enums.PlanType.FPVBasic:
                    return true;
                case Enums.PlanType.FPVStandard:
                    return true;
                case Enums.PlanType.FPVPremium:
                    return true;
                case Enums.PlanType.FPVBroadcast:
                    return true;
                case Enums.PlanType.FPVBroadcastNoDeviceCenter:
                    return true;
                case Enums.PlanType.MXExpired:
                    return true;
                case Enums.PlanType.MXStandard:
                    return true;
                case Enums.PlanType.MXPremium:
                    return true;
                case Enums.PlanType.KARTExpired:
                    return true;
                case Enums.PlanType.KARTStandard:
                    return true;
                case Enums.PlanType.KARTPremium:
                    return true;
                case Enums.PlanType.MSExpired:
                    return true;
                case Enums.PlanType.MSBasic:
                    return true;
                case Enums.PlanType.MSStandard:
                    return true;
                case Enums.PlanType.MSPremium:
                    return true;
                case Enums.PlanType.SCALEDRAGExpired:
                    return false;
                case Enums.PlanType.SCALEDRAGStandard:
                    return false;
                case Enums.PlanType.SCALEDRAGPremium:
                    return false;
                case Enums.PlanType.DRAGExpired:
                    return false;
                case Enums.PlanType.DRAGStandard:
                    return false;
                case Enums.PlanType.DRAGPremium:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Result and split sorting uses the same split again: each of the twenty RC, FPV, MX, KART
        /// and MS values returns true and each SCALEDRAG and DRAG value returns false. Example:
        /// FPVBroadcastNoDeviceCenter returns true, DRAGPremium returns false.
        /// </summary>
        public static bool IsSortingTypeResultAndSplitAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case Enums.PlanType.RCExpired:
                    return true;
                case Enums.PlanType.RCBasic:
                    return true;
                case Enums.PlanType.RCStandard:
                    return true;
                case Enums.PlanType.RCPremium:
                    return true;
                case Enums.PlanType.FPVExpired:
                    return true;
                case Enums.PlanType.FPVBasic:
                    return true;
                case Enums.PlanType.FPVStandard:
                    return true;
                case Enums.PlanType.FPVPremium:
                    return true;
                case Enums.PlanType.FPVBroadcast:
                    return true;
                case Enums.PlanType.FPVBroadcastNoDeviceCenter:
                    return true;
                case Enums.PlanType.MXExpired:
                    return true;
                case Enums.PlanType.MXStandard:
                    return true;
                case Enums.PlanType.MXPremium:
                    return true;
                case Enums.PlanType.KARTExpired:
                    return true;
                case Enums.PlanType.KARTStandard:
                    return true;
                case Enums.PlanType.KARTPremium:
                    return true;
                case Enums.PlanType.MSExpired:
                    return true;
                case Enums.PlanType.MSBasic:
                    return true;
                case Enums.PlanType.MSStandard:
                    return true;
                case Enums.PlanType.MSPremium:
                    return true;
                case Enums.PlanType.SCALEDRAGExpired:
                    return false;
                case Enums.PlanType.SCALEDRAGStandard:
                    return false;
                case Enums.PlanType.SCALEDRAGPremium:
                    return false;
                case Enums.PlanType.DRAGExpired:
                    return false;
                case Enums.PlanType.DRAGStandard:
                    return false;
                case Enums.PlanType.DRAGPremium:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Top 2 consecutive sorting is allowed for the same twenty plan types as the result
        /// options. The switch repeats its cases instead of sharing them with the neighbouring
        /// methods, so changing which plan types get this option means editing this switch alone,
        /// and the neighbouring methods keep their answers.
        /// </summary>
        public static bool IsSortingTypeTop2ConsecutiveAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case Enums.PlanType.RCExpired:
                    return true;
                case Enums.PlanType.RCBasic:
                    return true;
                case Enums.PlanType.RCStandard:
                    return true;
                case Enums.PlanType.RCPremium:
                    return true;
                case Enums.PlanType.FPVExpired:
                    return true;
                case Enums.PlanType.FPVBasic:
                    return true;
                case Enums.PlanType.FPVStandard:
                    return true;
                case Enums.PlanType.FPVPremium:
                    return true;
                case Enums.PlanType.FPVBroadcast:
                    return true;
                case Enums.PlanType.FPVBroadcastNoDeviceCenter:
                    return true;
                case Enums.PlanType.MXExpired:
                    return true;
                case Enums.PlanType.MXStandard:
                    return true;
                case Enums.PlanType.MXPremium:
                    return true;
                case Enums.PlanType.KARTExpired:
                    return true;
                case Enums.PlanType.KARTStandard:
                    return true;
                case Enums.PlanType.KARTPremium:
                    return true;
                case Enums.PlanType.MSExpired:
                    return true;
                case Enums.PlanType.MSBasic:
                    return true;
                case Enums.PlanType.MSStandard:
                    return true;
                case Enums.PlanType.MSPremium:
                    return true;
                case Enums.PlanType.SCALEDRAGExpired:
                    return false;
                case Enums.PlanType.SCALEDRAGStandard:
                    return false;
                case Enums.PlanType.SCALEDRAGPremium:
                    return false;
                case Enums.PlanType.DRAGExpired:
                    return false;
                case Enums.PlanType.DRAGStandard:
                    return false;
                case Enums.PlanType.DRAGPremium:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gives the same answer as IsSortingTypeTop2ConsecutiveAllowed for each named plan type
        /// and for unnamed ones; the two methods are separate switches, so either can be given a
        /// different answer without touching the other.
        /// </summary>
        public static bool IsSortingTypeTop3ConsecutiveAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case Enums.PlanType.RCExpired:
                    return true;
                case Enums.PlanType.RCBasic:
                    return true;
                case Enums.PlanType.RCStandard:
                    return true;
                case Enums.PlanType.RCPremium:
                    return true;
                case Enums.PlanType.FPVExpired:
                    return true;
                case Enums.PlanType.FPVBasic:
                    return true;
                case Enums.PlanType.FPVStandard:
                    return true;
                case Enums.PlanType.FPVPremium:
                    return true;
                case Enums.PlanType.FPVBroadcast:
                    return true;
                case Enums.PlanType.FPVBroadcastNoDeviceCenter:
                    return true;
                case Enums.PlanType.MXExpired:
                    return true;
                case Enums.PlanType.MXStandard:
                    return true;
                case Enums.PlanType.MXPremium:
                    return true;
                case Enums.PlanType.KARTExpired:
                    return true;
                case Enums.PlanType.KARTStandard:
                    return true;
                case Enums.PlanType.KARTPremium:
                    return true;
                case Enums.PlanType.MSExpired:
                    return true;
                case Enums.PlanType.MSBasic:
                    return true;
                case Enums.PlanType.MSStandard:
                    return true;
                case Enums.PlanType.MSPremium:
                    return true;
                case Enums.PlanType.SCALEDRAGExpired:
                    return false;
                case Enums.PlanType.SCALEDRAGStandard:
                    return false;
                case Enums.PlanType.SCALEDRAGPremium:
                    return false;
                case Enums.PlanType.DRAGExpired:
                    return false;
                case Enums.PlanType.DRAGStandard:
                    return false;
                case Enums.PlanType.DRAGPremium:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Top 5 average sorting follows the same twenty-true, six-false split. Example: MSBasic
        /// reaches its case and returns true, SCALEDRAGExpired reaches its case and returns false,
        /// and an unnamed value reaches the default and also returns false.
        /// </summary>
        public static bool IsSortingTypeTop5AverageAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case Enums.PlanType.RCExpired:
                    return true;
                case Enums.PlanType.RCBasic:
                    return true;
                case Enums.PlanType.RCStandard:
                    return true;
                case Enums.PlanType.RCPremium:
                    return true;
                case Enums.PlanType.FPVExpired:
                    return true;
                case Enums.PlanType.FPVBasic:
                    return true;
                case Enums.PlanType.FPVStandard:
                    return true;
                case Enums.PlanType.FPVPremium:
                    return true;
                case Enums.PlanType.FPVBroadcast:
                    return true;
                case Enums.PlanType.FPVBroadcastNoDeviceCenter:
                    return true;
                case Enums.PlanType.MXExpired:
                    return true;
                case Enums.PlanType.MXStandard:
                    return true;
                case Enums.PlanType.MXPremium:
                    return true;
                case Enums.PlanType.KARTExpired:
                    return true;
                case Enums.PlanType.KARTStandard:
                    return true;
                case Enums.PlanType.KARTPremium:
                    return true;
                case Enums.PlanType.MSExpired:
                    return true;
                case Enums.PlanType.MSBasic:
                    return true;
                case Enums.PlanType.MSStandard:
                    return true;
                case Enums.PlanType.MSPremium:
                    return true;
                case Enums.PlanType.SCALEDRAGExpired:
                    return false;
                case Enums.PlanType.SCALEDRAGStandard:
                    return false;
                case Enums.PlanType.SCALEDRAGPremium:
                    return false;
                case Enums.PlanType.DRAGExpired:
                    return false;
                case Enums.PlanType.DRAGStandard:
                    return false;
                case Enums.PlanType.DRAGPremium:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Fastest lap sorting is the last of the eight options tied to the RC, FPV, MX, KART and
        /// MS group; like the others it is refused for all six SCALEDRAG and DRAG plan types.
        /// </summary>
        public static bool IsSortingTypeFastestLapAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case Enums.PlanType.RCExpired:
                    return true;
                case Enums.PlanType.RCBasic:
                    return true;
                case Enums.PlanType.RCStandard:
                    return true;
                case Enums.PlanType.RCPremium:
                    return true;
                case Enums.PlanType.FPVExpired:
                    return true;
                case Enums.PlanType.FPVBasic:
                    return true;
                case Enums.PlanType.FPVStandard:
                    return true;
                case Enums.PlanType.FPVPremium:
                    return true;
                case Enums.PlanType.FPVBroadcast:
                    return true;
                case Enums.PlanType.FPVBroadcastNoDeviceCenter:
                    return true;
                case Enums.PlanType.MXExpired:
                    return true;
                case Enums.PlanType.MXStandard:
                    return true;
                case Enums.PlanType.MXPremium:
                    return true;
                case Enums.PlanType.KARTExpired:
                    return true;
                case Enums.PlanType.KARTStandard:
                    return true;
                case Enums.PlanType.KARTPremium:
                    return true;
                case Enums.PlanType.MSExpired:
                    return true;
                case Enums.PlanType.MSBasic:
                    return true;
                case Enums.PlanType.MSStandard:
                    return true;
                case Enums.PlanType.MSPremium:
                    return true;
                case Enums.PlanType.SCALEDRAGExpired:
                    return false;
                case Enums.PlanType.SCALEDRAGStandard:
                    return false;
                case Enums.PlanType.SCALEDRAGPremium:
                    return false;
                case Enums.PlanType.DRAGExpired:
                    return false;
                case Enums.PlanType.DRAGStandard:
                    return false;
                case Enums.PlanType.DRAGPremium:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The mirror image of the eight options above: false for each of the twenty RC, FPV, MX,
        /// KART and MS plan types and true only for the six SCALEDRAG and DRAG types. Together with
        /// IsRaceClassSortingTypeCombinedAllowed it leaves a drag plan two options, combined race
        /// class and drag race result, since every other method here returns false for those
        /// values.
        /// </summary>
        public static bool IsSortingTypeDragRaceResultAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                // Each of the twenty non-drag plan types, expired or not, is refused this option.
                case Enums.PlanType.RCExpired:
                    return false;
                case Enums.PlanType.RCBasic:
                    return false;
                case Enums.PlanType.RCStandard:
                    return false;
                case Enums.PlanType.RCPremium:
                    return false;
                case Enums.PlanType.FPVExpired:
                    return false;
                case Enums.PlanType.FPVBasic:
                    return false;
                case Enums.PlanType.FPVStandard:
                    return false;
                case Enums.PlanType.FPVPremium:
                    return false;
                case Enums.PlanType.FPVBroadcast:
                    return false;
                case Enums.PlanType.FPVBroadcastNoDeviceCenter:
                    return false;
                case Enums.PlanType.MXExpired:
                    return false;
                case Enums.PlanType.MXStandard:
                    return false;
                case Enums.PlanType.MXPremium:
                    return false;
                case Enums.PlanType.KARTExpired:
                    return false;
                case Enums.PlanType.KARTStandard:
                    return false;
                case Enums.PlanType.KARTPremium:
                    return false;
                case Enums.PlanType.MSExpired:
                    return false;
                case Enums.PlanType.MSBasic:
                    return false;
                case Enums.PlanType.MSStandard:
                    return false;
                case Enums.PlanType.MSPremium:
                    return false;
                // Expired drag plan types get the option as well, just as expired plan types in
                // the other methods keep theirs.
                case Enums.PlanType.SCALEDRAGExpired:
                    return true;
                case Enums.PlanType.SCALEDRAGStandard:
                    return true;
                case Enums.PlanType.SCALEDRAGPremium:
                    return true;
                case Enums.PlanType.DRAGExpired:
                    return true;
                case Enums.PlanType.DRAGStandard:
                    return true;
                case Enums.PlanType.DRAGPremium:
                    return true;
                // An unnamed PlanType value is refused this option too, so such a value gets false
                // from all nine methods and no sorting option is allowed for it.
                default:
                    return false;
            }
        }

    }
}
