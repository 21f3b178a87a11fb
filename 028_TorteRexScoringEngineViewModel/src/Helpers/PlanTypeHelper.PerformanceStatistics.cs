/*
 * Decides, from the plan type held in ScoringEngineGlobal.PlanType, whether each of ten statistic
 * types is allowed. There is one static predicate per statistic, and the class keeps no state of
 * its own. Every predicate reads the global value again at call time and maps it through its own
 * switch over 26 listed PlanType members, so the global must be set before the answers mean
 * anything, and a change to it takes effect on the next call. Seven predicates return true for the
 * 20 RC, FPV, MX, KART and MS members and false for the six SCALEDRAG and DRAG members. The speed
 * trap, seed position and points predicates return true for all 26, and any value outside those
 * cases returns false everywhere.
 */
using TorteRex.ScoringEngine.ViewModel.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class PlanTypeHelper
    {
        
        /// <summary>
        /// Returns true when the current plan type is one of the 20 RC, FPV, MX, KART or MS
        /// members, and false for the six SCALEDRAG and DRAG members or any value not listed. With
        /// PlanType set to KARTExpired the result is true; with SCALEDRAGPremium it is false.
        /// </summary>
        public static bool IsStatisticTypeTop3ConsecutiveAllowed()
        {
            // The global is read once per call and nothing is cached, so the answer follows
            // whatever value it holds at the moment the switch runs.
            switch (ScoringEngineGlobal.PlanType)
            {
                // Expired members get the same answer as the other tiers of their family:
                // RCExpired returns true just as RCPremium does, so expiry alone does not remove
                // this statistic.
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

                // FPV is the only family with members beyond Expired, Basic, Standard and Premium;
                // FPVBroadcast and FPVBroadcastNoDeviceCenter each have their own case and return
                // true.
                case PlanType.FPVBroadcast:
                    return true;

                case PlanType.FPVBroadcastNoDeviceCenter:
                    return true;

                case PlanType.MXExpired:
                    return true;

                // MX lists no Basic member, only Expired, Standard and Premium, and each of the
                // three returns true.
                case PlanType.MXStandard:
                    return true;

                case PlanType.MXPremium:
                    return true;

                case PlanType.KARTExpired:
                    return true;

                // KART has the same three tiers as MX; KARTExpired through KARTPremium all return
                // true.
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

                // From here down, each SCALEDRAG and DRAG member returns false, so every tier of
                // those two families, Expired through Premium, is refused this statistic.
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

                // Any PlanType value not matched above, such as an enum member without a case or
                // an integer cast to PlanType outside the listed members, lands here and returns
                // false, so a new plan type hides this statistic until a case is added for it.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Uses the same table as the Top3Consecutive check: true for the 20 RC, FPV, MX, KART and
        /// MS members, false for the six SCALEDRAG and DRAG members and anything else. Each method
        /// keeps its own switch, so editing one table leaves the others unchanged.
        /// </summary>
        public static bool IsStatisticTypeStandardDeviationAllowed()
        {
            // As in every predicate here, the current global value picks the case; two calls made
            // on either side of a change to it can disagree.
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

                // SCALEDRAGExpired, SCALEDRAGStandard and SCALEDRAGPremium all return false,
                // matching the DRAG members below.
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

                // Unlisted values fall back to false, so this statistic is off unless the plan
                // type matches one of the 20 true cases above.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true for the RC, FPV, MX, KART and MS members and false otherwise; with MSBasic
        /// set as the plan type it returns true, with DRAGExpired false.
        /// </summary>
        public static bool IsStatisticTypeConsistencyPercentAllowed()
        {
            // Like the checks above, the value comes from the global at call time rather than a
            // parameter, so callers and tests must set ScoringEngineGlobal.PlanType first.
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

                // The six SCALEDRAG and DRAG members share the false result with the default, so
                // for this statistic those families behave the same as a plan type without a case.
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

                // Default false keeps the statistic off for any plan type value without its own
                // case.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true only when the current plan type is one of the 20 RC, FPV, MX, KART or MS
        /// members; FPVBroadcastNoDeviceCenter, for example, returns true, while DRAGStandard
        /// returns false.
        /// </summary>
        public static bool IsStatisticTypeJokerLanePassedCountAllowed()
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

                // Every SCALEDRAG and DRAG member returns false here, as in the other checks that
                // use the 20-true, six-false table.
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

                // Reached only by a value outside the 26 listed members; the result is false.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true for all 26 listed members, including the SCALEDRAG and DRAG ones, and false
        /// only for a value outside them. With PlanType set to DRAGStandard this returns true while
        /// the race line check below returns false, so callers gating several statistics on the
        /// same plan type can get mixed answers.
        /// </summary>
        public static bool IsStatisticTypeFastestSpeedTrapKPHAllowed()
        {
            // Each call reads the global again; the speed trap answer does not depend on any
            // earlier check.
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

                // Unlike the race line, behind leader and behind preceding checks, the SCALEDRAG
                // and DRAG members return true here, so plans of those families keep this
                // statistic.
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

                // With every listed member returning true, this default is the only route to
                // false.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true for the 20 RC, FPV, MX, KART and MS members and false for SCALEDRAG, DRAG
        /// and unlisted values, the same split as the behind leader and behind preceding checks.
        /// </summary>
        public static bool IsStatisticTypeFastestRaceLineKPHAllowed()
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

                // These cases return false, the opposite of the speed trap check above: under
                // DRAGPremium the speed trap statistic is allowed and this one is not.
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

                // Unlisted plan type values also return false.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true for the 20 RC, FPV, MX, KART and MS members; SCALEDRAG, DRAG and any value
        /// without a case return false. With MXStandard the result is true, with SCALEDRAGStandard
        /// false.
        /// </summary>
        public static bool IsStatisticTypeBehindLeaderAllowed()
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

                // All three SCALEDRAG members and all three DRAG members return false for this
                // statistic.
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

                // Default false: a plan type without a case here does not get this statistic.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Mirrors the behind leader check case for case: true for RC, FPV, MX, KART and MS
        /// members, false for SCALEDRAG, DRAG and anything unlisted.
        /// </summary>
        public static bool IsStatisticTypeBehindPrecedingAllowed()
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

                // SCALEDRAG and DRAG members return false here, so under those plan types neither
                // this nor the behind leader statistic is allowed.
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

                // Any unlisted value returns false.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true for all 26 listed members, the same table as the speed trap and points
        /// checks; only a plan type value without a case returns false. Under SCALEDRAGExpired, for
        /// instance, this returns true.
        /// </summary>
        public static bool IsStatisticTypeSeedPositionAllowed()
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

                // The SCALEDRAG and DRAG members return true here, so this statistic stays
                // available to every tier of those families, Expired included.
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

                // The only false result comes from a value outside the 26 listed members.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true for all 26 listed members and false only for an unlisted value, like the
        /// speed trap and seed position checks. Under any RC, FPV, MX, KART, MS, SCALEDRAG or DRAG
        /// member this returns true, so no tier within those families withholds this statistic.
        /// </summary>
        public static bool IsStatisticTypePointsAllowed()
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

                // SCALEDRAG and DRAG members return true, unlike the seven checks that refuse
                // them.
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

                // An unlisted plan type value returns false, matching the default of every other
                // check in this class.
                default:
                    return false;
            }
        }
    }
}
