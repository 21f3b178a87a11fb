/*
 * Reports, for the plan type stored in the static ScoringEngineGlobal.PlanType, whether each
 * statistic kind and each length kind may be used. Every method takes no arguments, reads that
 * shared value when it is called and maps it through a switch to a fixed true or false, so nothing
 * is cached and a changed global takes effect on the next call. The named members form seven
 * families (RC, FPV, MX, KART, MS, SCALEDRAG, DRAG), and every tier in a family, Expired included,
 * gets the same answer. Any value without its own case reaches default and gets false.
 */
using TorteRex.ScoringEngine.ViewModel.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class PlanTypeHelper
    {
        /// <summary>
        /// Returns true for each of the 26 named PlanType members, RCExpired through DRAGPremium,
        /// so the class statistic is open to all seven families and all their tiers. Only a value
        /// matching none of these cases reaches default and returns false. Example: with the global
        /// set to MXStandard the switch lands on that case and returns true, and DRAGExpired does
        /// the same. The result depends only on the global at the moment of the call, so it must be
        /// set before this method is asked.
        /// </summary>
        public static bool IsStatisticTypeClassAllowed() 
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                // Expired tiers are listed beside the paid ones and return the same value, so a
                // lapsed plan still keeps this statistic.
                case PlanType.RCExpired:
                    return true;
                case PlanType.RCBasic:
                    return true;
                case PlanType.RCStandard:
                    return true;
                case PlanType.RCPremium:
                    return true;
                case PlanType.FPVExpired:
                    return true;
                case PlanType.FPVBasic:
                    return true;
                case PlanType.FPVStandard:
                    return true;
                case PlanType.FPVPremium:
                    return true;
                case PlanType.FPVBroadcast:
                    return true;
                case PlanType.FPVBroadcastNoDeviceCenter:
                    return true;
                case PlanType.MXExpired:
                    return true;
                case PlanType.MXStandard:
                    return true;
                case PlanType.MXPremium:
                    return true;
                case PlanType.KARTExpired:
                    return true;
                case PlanType.KARTStandard:
                    return true;
                case PlanType.KARTPremium:
                    return true;
                case PlanType.MSExpired:
                    return true;
                case PlanType.MSBasic:
                    return true;
                case PlanType.MSStandard:
                    return true;
                case PlanType.MSPremium:
                    return true;
                // The drag families get true here as well, unlike in the timing checks further
                // down, where they are the only ones that do.
                case PlanType.SCALEDRAGExpired:
                    return true;
                case PlanType.SCALEDRAGStandard:
                    return true;
                case PlanType.SCALEDRAGPremium:
                    return true;
                case PlanType.DRAGExpired:
                    return true;
                case PlanType.DRAGStandard:
                    return true;
                case PlanType.DRAGPremium:
                    return true;
                // Any PlanType value not listed above ends here and is refused, including an enum
                // member that has no case in this switch.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gives the same answers as IsStatisticTypeClassAllowed: true for every named member of
        /// all seven families and false only through default. The two checks are separate switches,
        /// so a change to one plan's answer must be made in each switch where it should apply.
        /// Example: FPVBroadcastNoDeviceCenter returns true from both methods, and a value outside
        /// the listed cases returns false from both.
        /// </summary>
        public static bool IsStatisticTypeSponsorsAllowed() 
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                // Like every other case in this switch, the RC tiers return true.
                case PlanType.RCExpired:
                    return true;
                case PlanType.RCBasic:
                    return true;
                case PlanType.RCStandard:
                    return true;
                case PlanType.RCPremium:
                    return true;
                case PlanType.FPVExpired:
                    return true;
                case PlanType.FPVBasic:
                    return true;
                case PlanType.FPVStandard:
                    return true;
                case PlanType.FPVPremium:
                    return true;
                case PlanType.FPVBroadcast:
                    return true;
                case PlanType.FPVBroadcastNoDeviceCenter:
                    return true;
                case PlanType.MXExpired:
                    return true;
                case PlanType.MXStandard:
                    return true;
                case PlanType.MXPremium:
                    return true;
                case PlanType.KARTExpired:
                    return true;
                case PlanType.KARTStandard:
                    return true;
                case PlanType.KARTPremium:
                    return true;
                case PlanType.MSExpired:
                    return true;
                case PlanType.MSBasic:
                    return true;
                case PlanType.MSStandard:
                    return true;
                case PlanType.MSPremium:
                    return true;
                case PlanType.SCALEDRAGExpired:
                    return true;
                case PlanType.SCALEDRAGStandard:
                    return true;
                case PlanType.SCALEDRAGPremium:
                    return true;
                case PlanType.DRAGExpired:
                    return true;
                case PlanType.DRAGStandard:
                    return true;
                case PlanType.DRAGPremium:
                    return true;
                // Reached only by a value with no case above, which makes sponsors the one
                // statistic here that is denied solely through default.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Allows dial-in time only for the six drag members, that is, the three SCALEDRAG tiers
        /// and the three DRAG tiers. The twenty RC, FPV, MX, KART and MS members return false case
        /// by case, and anything else falls to default. Example: with the global at RCPremium the
        /// matching case returns false, while SCALEDRAGStandard returns true.
        /// </summary>
        public static bool IsStatisticTypeDialInTimeAllowed() 
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                // Because each non-drag member returns false explicitly, a non-drag plan gets the
                // same false whether it is listed here or falls through to default.
                case PlanType.RCExpired:
                    return false;
                case PlanType.RCBasic:
                    return false;
                case PlanType.RCStandard:
                    return false;
                case PlanType.RCPremium:
                    return false;
                case PlanType.FPVExpired:
                    return false;
                case PlanType.FPVBasic:
                    return false;
                case PlanType.FPVStandard:
                    return false;
                case PlanType.FPVPremium:
                    return false;
                case PlanType.FPVBroadcast:
                    return false;
                case PlanType.FPVBroadcastNoDeviceCenter:
                    return false;
                case PlanType.MXExpired:
                    return false;
                case PlanType.MXStandard:
                    return false;
                case PlanType.MXPremium:
                    return false;
                case PlanType.KARTExpired:
                    return false;
                case PlanType.KARTStandard:
                    return false;
                case PlanType.KARTPremium:
                    return false;
                case PlanType.MSExpired:
                    return false;
                case PlanType.MSBasic:
                    return false;
                case PlanType.MSStandard:
                    return false;
                case PlanType.MSPremium:
                    return false;
                // The true cases begin here: every SCALEDRAG and DRAG tier, Expired included, gets
                // true.
                case PlanType.SCALEDRAGExpired:
                    return true;
                case PlanType.SCALEDRAGStandard:
                    return true;
                case PlanType.SCALEDRAGPremium:
                    return true;
                case PlanType.DRAGExpired:
                    return true;
                case PlanType.DRAGStandard:
                    return true;
                case PlanType.DRAGPremium:
                    return true;
                // A value outside the 26 listed members gets false, the same answer as the
                // non-drag families.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Uses the same six-member rule as IsStatisticTypeDialInTimeAllowed, so reaction time is
        /// offered only when the global plan belongs to SCALEDRAG or DRAG. Example: FPVBroadcast
        /// returns false, DRAGPremium returns true, and an unlisted value returns false through
        /// default.
        /// </summary>
        public static bool IsStatisticTypeReactionTimeAllowed() 
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case PlanType.RCExpired:
                    return false;
                case PlanType.RCBasic:
                    return false;
                case PlanType.RCStandard:
                    return false;
                case PlanType.RCPremium:
                    return false;
                case PlanType.FPVExpired:
                    return false;
                case PlanType.FPVBasic:
                    return false;
                case PlanType.FPVStandard:
                    return false;
                case PlanType.FPVPremium:
                    return false;
                case PlanType.FPVBroadcast:
                    return false;
                case PlanType.FPVBroadcastNoDeviceCenter:
                    return false;
                case PlanType.MXExpired:
                    return false;
                case PlanType.MXStandard:
                    return false;
                case PlanType.MXPremium:
                    return false;
                case PlanType.KARTExpired:
                    return false;
                case PlanType.KARTStandard:
                    return false;
                case PlanType.KARTPremium:
                    return false;
                case PlanType.MSExpired:
                    return false;
                case PlanType.MSBasic:
                    return false;
                case PlanType.MSStandard:
                    return false;
                case PlanType.MSPremium:
                    return false;
                // All six drag members return true from here to the end of the cases.
                case PlanType.SCALEDRAGExpired:
                    return true;
                case PlanType.SCALEDRAGStandard:
                    return true;
                case PlanType.SCALEDRAGPremium:
                    return true;
                case PlanType.DRAGExpired:
                    return true;
                case PlanType.DRAGStandard:
                    return true;
                case PlanType.DRAGPremium:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Sixty-foot time follows the drag-only rule it shares with the dial-in, reaction, mid
        /// elapsed and final elapsed checks, so these five methods return identical values for
        /// every PlanType. Each one has its own switch, though, so extending one of them to another
        /// family leaves the other four unchanged. Example: MSPremium returns false from all five,
        /// and SCALEDRAGPremium returns true from all five.
        /// </summary>
        public static bool IsStatisticTypeSixtyFootTimeAllowed() 
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case PlanType.RCExpired:
                    return false;
                case PlanType.RCBasic:
                    return false;
                case PlanType.RCStandard:
                    return false;
                case PlanType.RCPremium:
                    return false;
                case PlanType.FPVExpired:
                    return false;
                case PlanType.FPVBasic:
                    return false;
                case PlanType.FPVStandard:
                    return false;
                case PlanType.FPVPremium:
                    return false;
                case PlanType.FPVBroadcast:
                    return false;
                case PlanType.FPVBroadcastNoDeviceCenter:
                    return false;
                case PlanType.MXExpired:
                    return false;
                case PlanType.MXStandard:
                    return false;
                case PlanType.MXPremium:
                    return false;
                case PlanType.KARTExpired:
                    return false;
                case PlanType.KARTStandard:
                    return false;
                case PlanType.KARTPremium:
                    return false;
                case PlanType.MSExpired:
                    return false;
                case PlanType.MSBasic:
                    return false;
                case PlanType.MSStandard:
                    return false;
                case PlanType.MSPremium:
                    return false;
                // The drag tiers, expired or not, are the only ones allowed the sixty-foot time.
                case PlanType.SCALEDRAGExpired:
                    return true;
                case PlanType.SCALEDRAGStandard:
                    return true;
                case PlanType.SCALEDRAGPremium:
                    return true;
                case PlanType.DRAGExpired:
                    return true;
                case PlanType.DRAGStandard:
                    return true;
                case PlanType.DRAGPremium:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Mid elapsed time is allowed only for the SCALEDRAG and DRAG tiers, with false for the
        /// other twenty named members and for default. Example: KARTStandard reaches a false case,
        /// while SCALEDRAGExpired reaches a true case, so even an expired drag plan can use this
        /// statistic.
        /// </summary>
        public static bool IsStatisticTypeMidElapsedTimeAllowed() 
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case PlanType.RCExpired:
                    return false;
                case PlanType.RCBasic:
                    return false;  
                case PlanType.RCStandard:
                    return false;
                case PlanType.RCPremium:
                    return false;
                case PlanType.FPVExpired:
                    return false;
                case PlanType.FPVBasic:
                    return false;
                case PlanType.FPVStandard:
                    return false;
                case PlanType.FPVPremium:
                    return false;
                case PlanType.FPVBroadcast:
                    return false;
                case PlanType.FPVBroadcastNoDeviceCenter:
                    return false;
                case PlanType.MXExpired:
                    return false;
                case PlanType.MXStandard:
                    return false;
                case PlanType.MXPremium:
                    return false;
                case PlanType.KARTExpired:
                    return false;
                case PlanType.KARTStandard:
                    return false;
                case PlanType.KARTPremium:
                    return false;
                case PlanType.MSExpired:
                    return false;
                case PlanType.MSBasic:
                    return false;
                case PlanType.MSStandard:
                    return false;
                case PlanType.MSPremium:
                    return false;
                // Six true cases follow, one for each tier of the two drag families.
                case PlanType.SCALEDRAGExpired:
                    return true;
                case PlanType.SCALEDRAGStandard:
                    return true;
                case PlanType.SCALEDRAGPremium:
                    return true;
                case PlanType.DRAGExpired:
                    return true;
                case PlanType.DRAGStandard:
                    return true;
                case PlanType.DRAGPremium:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Final elapsed time uses the same drag-only mapping: six true cases, twenty explicit
        /// false cases, and false on default. Example: MXExpired returns false and DRAGStandard
        /// returns true, matching what the mid elapsed check gives for the same plans.
        /// </summary>
        public static bool IsStatisticTypeFinalElapsedTimeAllowed() 
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case PlanType.RCExpired:
                    return false;
                case PlanType.RCBasic:
                    return false;
                case PlanType.RCStandard:
                    return false;
                case PlanType.RCPremium:
                    return false;
                case PlanType.FPVExpired:
                    return false;
                case PlanType.FPVBasic:
                    return false;
                case PlanType.FPVStandard:
                    return false;
                case PlanType.FPVPremium:
                    return false;
                case PlanType.FPVBroadcast:
                    return false;
                case PlanType.FPVBroadcastNoDeviceCenter:
                    return false;
                case PlanType.MXExpired:
                    return false;
                case PlanType.MXStandard:
                    return false;
                case PlanType.MXPremium:
                    return false;
                case PlanType.KARTExpired:
                    return false;
                case PlanType.KARTStandard:
                    return false;
                case PlanType.KARTPremium:
                    return false;
                case PlanType.MSExpired:
                    return false;
                case PlanType.MSBasic:
                    return false;
                case PlanType.MSStandard:
                    return false;
                case PlanType.MSPremium:
                    return false;
                // From here every case returns true, because final elapsed time is offered to all
                // six drag tiers.
                case PlanType.SCALEDRAGExpired:
                    return true;
                case PlanType.SCALEDRAGStandard:
                    return true;
                case PlanType.SCALEDRAGPremium:
                    return true;
                case PlanType.DRAGExpired:
                    return true;
                case PlanType.DRAGStandard:
                    return true;
                case PlanType.DRAGPremium:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Allowing Time as a length type is the reverse of the drag statistics: true for the
        /// twenty RC, FPV, MX, KART and MS members and false for the six SCALEDRAG and DRAG
        /// members. Example: MSBasic returns true here, while DRAGStandard returns false here and
        /// true from IsLengthTypeNoneAllowed.
        /// </summary>
        public static bool IsLengthTypeTimeAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case PlanType.RCExpired:
                    return true;
                case PlanType.RCBasic:
                    return true;
                case PlanType.RCStandard:
                    return true;
                case PlanType.RCPremium:
                    return true;
                case PlanType.FPVExpired:
                    return true;
                case PlanType.FPVBasic:
                    return true;
                case PlanType.FPVStandard:
                    return true;
                case PlanType.FPVPremium:
                    return true;
                case PlanType.FPVBroadcast:
                    return true;
                case PlanType.FPVBroadcastNoDeviceCenter:
                    return true;
                case PlanType.MXExpired:
                    return true;
                case PlanType.MXStandard:
                    return true;
                case PlanType.MXPremium:
                    return true;
                case PlanType.KARTExpired:
                    return true;
                case PlanType.KARTStandard:
                    return true;
                case PlanType.KARTPremium:
                    return true;
                case PlanType.MSExpired:
                    return true;
                case PlanType.MSBasic:
                    return true;
                case PlanType.MSStandard:
                    return true;
                case PlanType.MSPremium:
                    return true;
                // Drag plans are refused the Time length; of the three length checks, only
                // IsLengthTypeNoneAllowed returns true for them.
                case PlanType.SCALEDRAGExpired:
                    return false;
                case PlanType.SCALEDRAGStandard:
                    return false;
                case PlanType.SCALEDRAGPremium:
                    return false;
                case PlanType.DRAGExpired:
                    return false;
                case PlanType.DRAGStandard:
                    return false;
                case PlanType.DRAGPremium:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Laps gives exactly the same answers as IsLengthTypeTimeAllowed for every PlanType. Any
        /// named non-drag plan may therefore choose either Time or Laps, and a drag plan may choose
        /// neither. Example: KARTPremium returns true from both, and SCALEDRAGStandard returns
        /// false from both.
        /// </summary>
        public static bool IsLengthTypeLapsAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case PlanType.RCExpired:
                    return true;
                case PlanType.RCBasic:
                    return true;
                case PlanType.RCStandard:
                    return true;
                case PlanType.RCPremium:
                    return true;
                case PlanType.FPVExpired:
                    return true;
                case PlanType.FPVBasic:
                    return true;
                case PlanType.FPVStandard:
                    return true;
                case PlanType.FPVPremium:
                    return true;
                case PlanType.FPVBroadcast:
                    return true;
                case PlanType.FPVBroadcastNoDeviceCenter:
                    return true;
                case PlanType.MXExpired:
                    return true;
                case PlanType.MXStandard:
                    return true;
                case PlanType.MXPremium:
                    return true;
                case PlanType.KARTExpired:
                    return true;
                case PlanType.KARTStandard:
                    return true;
                case PlanType.KARTPremium:
                    return true;
                case PlanType.MSExpired:
                    return true;
                case PlanType.MSBasic:
                    return true;
                case PlanType.MSStandard:
                    return true;
                case PlanType.MSPremium:
                    return true;
                // All six drag members return false, the same as the default case below.
                case PlanType.SCALEDRAGExpired:
                    return false;
                case PlanType.SCALEDRAGStandard:
                    return false;
                case PlanType.SCALEDRAGPremium:
                    return false;
                case PlanType.DRAGExpired:
                    return false;
                case PlanType.DRAGStandard:
                    return false;
                case PlanType.DRAGPremium:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// None is the length type for drag plans: true for the six SCALEDRAG and DRAG members and
        /// false for the other twenty, the exact opposite of the Time and Laps checks. For each of
        /// the 26 named members, either None alone or the pair Time and Laps is allowed, never
        /// both. Example: FPVStandard gets false here and true from both Time and Laps.
        /// </summary>
        public static bool IsLengthTypeNoneAllowed()
        {
            switch (ScoringEngineGlobal.PlanType)
            {
                case PlanType.RCExpired:
                    return false;
                case PlanType.RCBasic:
                    return false;
                case PlanType.RCStandard:
                    return false;
                case PlanType.RCPremium:
                    return false;
                case PlanType.FPVExpired:
                    return false;
                case PlanType.FPVBasic:
                    return false;
                case PlanType.FPVStandard:
                    return false;
                case PlanType.FPVPremium:
                    return false;
                case PlanType.FPVBroadcast:
                    return false;
                case PlanType.FPVBroadcastNoDeviceCenter:
                    return false;
                case PlanType.MXExpired:
                    return false;
                case PlanType.MXStandard:
                    return false;
                case PlanType.MXPremium:
                    return false;
                case PlanType.KARTExpired:
                    return false;
                case PlanType.KARTStandard:
                    return false;
                case PlanType.KARTPremium:
                    return false;
                case PlanType.MSExpired:
                    return false;
                case PlanType.MSBasic:
                    return false;
                case PlanType.MSStandard:
                    return false;
                case PlanType.MSPremium:
                    return false;
                // Drag tiers are allowed None, which is their only allowed length type.
                case PlanType.SCALEDRAGExpired:
                    return true;
                case PlanType.SCALEDRAGStandard:
                    return true;
                case PlanType.SCALEDRAGPremium:
                    return true;
                case PlanType.DRAGExpired:
                    return true;
                case PlanType.DRAGStandard:
                    return true;
                case PlanType.DRAGPremium:
                    return true;
                // Default is false here and also in the Time and Laps checks, so a value without a
                // case gets no length type from any of the three methods. A new plan therefore
                // needs a case in each switch where it should be allowed.
                default:
                    return false;
            }
        }
    }
}
