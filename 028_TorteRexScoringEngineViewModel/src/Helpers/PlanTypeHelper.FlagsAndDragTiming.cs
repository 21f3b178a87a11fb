/*
 * Answers, for the plan held in ScoringEngineGlobal.PlanType, whether each of ten flag,
 * manufacturer and timing features applies. Every method is a stateless switch over the same list
 * of plans, and each call reads the global again, so a change to the plan type changes every later
 * answer with no reset or notification here. The plans fall into the RC, FPV, MX, KART, MS,
 * SCALEDRAG and DRAG families. Within each family, the Expired, Basic, Standard, Premium and
 * broadcast variants get the same answer from every method. Any plan value not listed falls to the
 * default branch and gets false everywhere.
 */
using TorteRex.ScoringEngine.ViewModel.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers {
    public static partial class PlanTypeHelper {

        /// <summary>
        /// Returns true only for the MX, KART and MS families, ten cases in all; RC, FPV, SCALEDRAG
        /// and DRAG plans return false. For example, with PlanType set to KARTExpired the switch
        /// reaches its KART case and yields true even though the plan is expired. No plan returns
        /// true both here and from IsAutomaticPurpleFlagOnRaceLoad, so callers get at most one of
        /// those two flag behaviours for any plan.
        /// </summary>
        public static bool IsFlagOptionsAlwaysUsed() {
            // The global is read at the moment of the call and nothing is cached, so the answer
            // matches whatever plan value the global holds when this runs.
            switch (ScoringEngineGlobal.PlanType) {
                case PlanType.RCExpired: return false;
                case PlanType.RCBasic: return false;
                case PlanType.RCStandard: return false;
                case PlanType.RCPremium: return false;
                case PlanType.FPVExpired: return false;
                case PlanType.FPVBasic: return false;
                case PlanType.FPVStandard: return false;
                case PlanType.FPVPremium: return false;
                case PlanType.FPVBroadcast: return false;
                case PlanType.FPVBroadcastNoDeviceCenter: return false;
                // The true answers start here; the RC and FPV cases above and the SCALEDRAG and
                // DRAG cases below all return false.
                case PlanType.MXExpired: return true;
                case PlanType.MXStandard: return true;
                case PlanType.MXPremium: return true;
                case PlanType.KARTExpired: return true;
                case PlanType.KARTStandard: return true;
                case PlanType.KARTPremium: return true;
                case PlanType.MSExpired: return true;
                case PlanType.MSBasic: return true;
                case PlanType.MSStandard: return true;
                case PlanType.MSPremium: return true;
                case PlanType.SCALEDRAGExpired: return false;
                case PlanType.SCALEDRAGStandard: return false;
                case PlanType.SCALEDRAGPremium: return false;
                case PlanType.DRAGExpired: return false;
                case PlanType.DRAGStandard: return false;
                case PlanType.DRAGPremium: return false;
                // Any PlanType member with no case of its own lands here and gets false. The same
                // default appears in every method of this class, so giving a plan a feature means
                // adding its case to each relevant switch.
                default: return false;
            }
        }

        /// <summary>
        /// Returns true only for the six SCALEDRAG and DRAG cases. IsDialInTimeAvailable,
        /// IsReactionTimeAvailable, IsSixtyFootTimeAvailable, IsMidElapsedTimeAvailable and
        /// IsFinalElapsedTimeAvailable have exactly the same truth table. Changing which plans get
        /// one of these features without changing the others makes the six checks disagree.
        /// </summary>
        public static bool IsLightOptionsAvailable() {
            switch (ScoringEngineGlobal.PlanType) {
                case PlanType.RCExpired: return false;
                case PlanType.RCBasic: return false;
                case PlanType.RCStandard: return false;
                case PlanType.RCPremium: return false;
                case PlanType.FPVExpired: return false;
                case PlanType.FPVBasic: return false;
                case PlanType.FPVStandard: return false;
                case PlanType.FPVPremium: return false;
                case PlanType.FPVBroadcast: return false;
                case PlanType.FPVBroadcastNoDeviceCenter: return false;
                case PlanType.MXExpired: return false;
                case PlanType.MXStandard: return false;
                case PlanType.MXPremium: return false;
                case PlanType.KARTExpired: return false;
                case PlanType.KARTStandard: return false;
                case PlanType.KARTPremium: return false;
                case PlanType.MSExpired: return false;
                case PlanType.MSBasic: return false;
                case PlanType.MSStandard: return false;
                case PlanType.MSPremium: return false;
                // Both drag-named families start answering true here, in every tier including
                // Expired.
                case PlanType.SCALEDRAGExpired: return true;
                case PlanType.SCALEDRAGStandard: return true;
                case PlanType.SCALEDRAGPremium: return true;
                case PlanType.DRAGExpired: return true;
                case PlanType.DRAGStandard: return true;
                case PlanType.DRAGPremium: return true;
                // Unlisted plans get false, as in the other methods.
                default: return false;
            }
        }

        /// <summary>
        /// Returns true for all four RC plans and all six FPV plans, including both broadcast
        /// variants; every MX, KART, MS, SCALEDRAG and DRAG plan returns false. For the RC, FPV,
        /// MX, KART and MS families, this is the reverse of IsFlagOptionsAlwaysUsed. SCALEDRAG and
        /// DRAG plans get false from both methods, so those plans get neither behaviour.
        /// </summary>
        public static bool IsAutomaticPurpleFlagOnRaceLoad() {
            switch (ScoringEngineGlobal.PlanType) {
                case PlanType.RCExpired: return true;
                case PlanType.RCBasic: return true;
                case PlanType.RCStandard: return true;
                case PlanType.RCPremium: return true;
                case PlanType.FPVExpired: return true;
                case PlanType.FPVBasic: return true;
                case PlanType.FPVStandard: return true;
                case PlanType.FPVPremium: return true;
                // The two broadcast plans follow the rest of the FPV family here, as they do in
                // every method of this class.
                case PlanType.FPVBroadcast: return true;
                case PlanType.FPVBroadcastNoDeviceCenter: return true;
                // From here down every case is false, so only the first ten plans trigger this
                // behaviour.
                case PlanType.MXExpired: return false;
                case PlanType.MXStandard: return false;
                case PlanType.MXPremium: return false;
                case PlanType.KARTExpired: return false;
                case PlanType.KARTStandard: return false;
                case PlanType.KARTPremium: return false;
                case PlanType.MSExpired: return false;
                case PlanType.MSBasic: return false;
                case PlanType.MSStandard: return false;
                case PlanType.MSPremium: return false;
                case PlanType.SCALEDRAGExpired: return false;
                case PlanType.SCALEDRAGStandard: return false;
                case PlanType.SCALEDRAGPremium: return false;
                case PlanType.DRAGExpired: return false;
                case PlanType.DRAGStandard: return false;
                case PlanType.DRAGPremium: return false;
                default: return false;
            }
        }

        /// <summary>
        /// Returns true for MX, KART, MS and DRAG plans and false for RC, FPV and SCALEDRAG. For
        /// any listed plan, at most one of this method and IsChassisManufacturersAvailable returns
        /// true, and FPV plans get false from both. For example, DRAGStandard yields true here
        /// while SCALEDRAGStandard yields false, so the two drag families use different
        /// manufacturer lists.
        /// </summary>
        public static bool IsManufacturersAvailable() {
            switch (ScoringEngineGlobal.PlanType) {
                case PlanType.RCExpired: return false;
                case PlanType.RCBasic: return false;
                case PlanType.RCStandard: return false;
                case PlanType.RCPremium: return false;
                case PlanType.FPVExpired: return false;
                case PlanType.FPVBasic: return false;
                case PlanType.FPVStandard: return false;
                case PlanType.FPVPremium: return false;
                case PlanType.FPVBroadcast: return false;
                case PlanType.FPVBroadcastNoDeviceCenter: return false;
                case PlanType.MXExpired: return true;
                case PlanType.MXStandard: return true;
                case PlanType.MXPremium: return true;
                case PlanType.KARTExpired: return true;
                case PlanType.KARTStandard: return true;
                case PlanType.KARTPremium: return true;
                case PlanType.MSExpired: return true;
                case PlanType.MSBasic: return true;
                case PlanType.MSStandard: return true;
                case PlanType.MSPremium: return true;
                // SCALEDRAG is the only drag family left out here; IsChassisManufacturersAvailable
                // returns true for it instead.
                case PlanType.SCALEDRAGExpired: return false;
                case PlanType.SCALEDRAGStandard: return false;
                case PlanType.SCALEDRAGPremium: return false;
                // DRAG plans return true here, matching their false answer in
                // IsChassisManufacturersAvailable.
                case PlanType.DRAGExpired: return true;
                case PlanType.DRAGStandard: return true;
                case PlanType.DRAGPremium: return true;
                default: return false;
            }
        }

        /// <summary>
        /// Returns true only for the four RC plans and the three SCALEDRAG plans, seven cases in
        /// all; every other listed plan, DRAG and FPV included, returns false. This is the reverse
        /// of IsManufacturersAvailable for every family except FPV, which gets false from both.
        /// </summary>
        public static bool IsChassisManufacturersAvailable() {
            switch (ScoringEngineGlobal.PlanType) {
                case PlanType.RCExpired: return true;
                case PlanType.RCBasic: return true;
                case PlanType.RCStandard: return true;
                case PlanType.RCPremium: return true;
                // FPV plans, broadcast variants included, get false here and also from
                // IsManufacturersAvailable.
                case PlanType.FPVExpired: return false;
                case PlanType.FPVBasic: return false;
                case PlanType.FPVStandard: return false;
                case PlanType.FPVPremium: return false;
                case PlanType.FPVBroadcast: return false;
                case PlanType.FPVBroadcastNoDeviceCenter: return false;
                case PlanType.MXExpired: return false;
                case PlanType.MXStandard: return false;
                case PlanType.MXPremium: return false;
                case PlanType.KARTExpired: return false;
                case PlanType.KARTStandard: return false;
                case PlanType.KARTPremium: return false;
                case PlanType.MSExpired: return false;
                case PlanType.MSBasic: return false;
                case PlanType.MSStandard: return false;
                case PlanType.MSPremium: return false;
                // SCALEDRAG is the only family besides RC that returns true here.
                case PlanType.SCALEDRAGExpired: return true;
                case PlanType.SCALEDRAGStandard: return true;
                case PlanType.SCALEDRAGPremium: return true;
                case PlanType.DRAGExpired: return false;
                case PlanType.DRAGStandard: return false;
                case PlanType.DRAGPremium: return false;
                default: return false;
            }
        }

        /// <summary>
        /// Gives the same answers as IsLightOptionsAvailable: true for the three SCALEDRAG and
        /// three DRAG plans only, and false for every other listed or unlisted plan.
        /// </summary>
        public static bool IsDialInTimeAvailable() {
            switch (ScoringEngineGlobal.PlanType) {
                case PlanType.RCExpired: return false;
                case PlanType.RCBasic: return false;
                case PlanType.RCStandard: return false;
                case PlanType.RCPremium: return false;
                case PlanType.FPVExpired: return false;
                case PlanType.FPVBasic: return false;
                case PlanType.FPVStandard: return false;
                case PlanType.FPVPremium: return false;
                case PlanType.FPVBroadcast: return false;
                case PlanType.FPVBroadcastNoDeviceCenter: return false;
                case PlanType.MXExpired: return false;
                case PlanType.MXStandard: return false;
                case PlanType.MXPremium: return false;
                case PlanType.KARTExpired: return false;
                case PlanType.KARTStandard: return false;
                case PlanType.KARTPremium: return false;
                case PlanType.MSExpired: return false;
                case PlanType.MSBasic: return false;
                case PlanType.MSStandard: return false;
                case PlanType.MSPremium: return false;
                // The timing answers depend only on the family, so an Expired drag plan still
                // reports this time as available.
                case PlanType.SCALEDRAGExpired: return true;
                case PlanType.SCALEDRAGStandard: return true;
                case PlanType.SCALEDRAGPremium: return true;
                case PlanType.DRAGExpired: return true;
                case PlanType.DRAGStandard: return true;
                case PlanType.DRAGPremium: return true;
                default: return false;
            }
        }

        /// <summary>
        /// Returns true only for SCALEDRAG and DRAG plans, the same set as the other timing checks
        /// in this class. The plan tier does not change the result.
        /// </summary>
        public static bool IsReactionTimeAvailable() {
            switch (ScoringEngineGlobal.PlanType) {
                case PlanType.RCExpired: return false;
                case PlanType.RCBasic: return false;
                case PlanType.RCStandard: return false;
                case PlanType.RCPremium: return false;
                case PlanType.FPVExpired: return false;
                case PlanType.FPVBasic: return false;
                case PlanType.FPVStandard: return false;
                case PlanType.FPVPremium: return false;
                case PlanType.FPVBroadcast: return false;
                case PlanType.FPVBroadcastNoDeviceCenter: return false;
                case PlanType.MXExpired: return false;
                case PlanType.MXStandard: return false;
                case PlanType.MXPremium: return false;
                case PlanType.KARTExpired: return false;
                case PlanType.KARTStandard: return false;
                case PlanType.KARTPremium: return false;
                case PlanType.MSExpired: return false;
                case PlanType.MSBasic: return false;
                case PlanType.MSStandard: return false;
                case PlanType.MSPremium: return false;
                // The same six true cases as IsDialInTimeAvailable begin here.
                case PlanType.SCALEDRAGExpired: return true;
                case PlanType.SCALEDRAGStandard: return true;
                case PlanType.SCALEDRAGPremium: return true;
                case PlanType.DRAGExpired: return true;
                case PlanType.DRAGStandard: return true;
                case PlanType.DRAGPremium: return true;
                default: return false;
            }
        }

        /// <summary>
        /// Returns true only for the SCALEDRAG and DRAG families, matching the reaction and dial-in
        /// checks case by case.
        /// </summary>
        public static bool IsSixtyFootTimeAvailable() {
            switch (ScoringEngineGlobal.PlanType) {
                case PlanType.RCExpired: return false;
                case PlanType.RCBasic: return false;
                case PlanType.RCStandard: return false;
                case PlanType.RCPremium: return false;
                case PlanType.FPVExpired: return false;
                case PlanType.FPVBasic: return false;
                case PlanType.FPVStandard: return false;
                case PlanType.FPVPremium: return false;
                case PlanType.FPVBroadcast: return false;
                case PlanType.FPVBroadcastNoDeviceCenter: return false;
                case PlanType.MXExpired: return false;
                case PlanType.MXStandard: return false;
                case PlanType.MXPremium: return false;
                case PlanType.KARTExpired: return false;
                case PlanType.KARTStandard: return false;
                case PlanType.KARTPremium: return false;
                case PlanType.MSExpired: return false;
                case PlanType.MSBasic: return false;
                case PlanType.MSStandard: return false;
                case PlanType.MSPremium: return false;
                // The drag families are the only plans that report this time.
                case PlanType.SCALEDRAGExpired: return true;
                case PlanType.SCALEDRAGStandard: return true;
                case PlanType.SCALEDRAGPremium: return true;
                case PlanType.DRAGExpired: return true;
                case PlanType.DRAGStandard: return true;
                case PlanType.DRAGPremium: return true;
                default: return false;
            }
        }

        /// <summary>
        /// Returns true only for SCALEDRAG and DRAG plans, so for any plan its answer matches
        /// IsFinalElapsedTimeAvailable.
        /// </summary>
        public static bool IsMidElapsedTimeAvailable() {
            switch (ScoringEngineGlobal.PlanType) {
                case PlanType.RCExpired: return false;
                case PlanType.RCBasic: return false;
                case PlanType.RCStandard: return false;
                case PlanType.RCPremium: return false;
                case PlanType.FPVExpired: return false;
                case PlanType.FPVBasic: return false;
                case PlanType.FPVStandard: return false;
                case PlanType.FPVPremium: return false;
                case PlanType.FPVBroadcast: return false;
                case PlanType.FPVBroadcastNoDeviceCenter: return false;
                case PlanType.MXExpired: return false;
                case PlanType.MXStandard: return false;
                case PlanType.MXPremium: return false;
                case PlanType.KARTExpired: return false;
                case PlanType.KARTStandard: return false;
                case PlanType.KARTPremium: return false;
                case PlanType.MSExpired: return false;
                case PlanType.MSBasic: return false;
                case PlanType.MSStandard: return false;
                case PlanType.MSPremium: return false;
                // The true cases start at the first drag family, as in the other timing checks.
                case PlanType.SCALEDRAGExpired: return true;
                case PlanType.SCALEDRAGStandard: return true;
                case PlanType.SCALEDRAGPremium: return true;
                case PlanType.DRAGExpired: return true;
                case PlanType.DRAGStandard: return true;
                case PlanType.DRAGPremium: return true;
                default: return false;
            }
        }

        /// <summary>
        /// Returns true only for the six SCALEDRAG and DRAG cases. It returns the same answer as
        /// IsMidElapsedTimeAvailable for every plan, including unlisted ones, which get false from
        /// both.
        /// </summary>
        public static bool IsFinalElapsedTimeAvailable() {
            switch (ScoringEngineGlobal.PlanType) {
                case PlanType.RCExpired: return false;
                case PlanType.RCBasic: return false;
                case PlanType.RCStandard: return false;
                case PlanType.RCPremium: return false;
                case PlanType.FPVExpired: return false;
                case PlanType.FPVBasic: return false;
                case PlanType.FPVStandard: return false;
                case PlanType.FPVPremium: return false;
                case PlanType.FPVBroadcast: return false;
                case PlanType.FPVBroadcastNoDeviceCenter: return false;
                case PlanType.MXExpired: return false;
                case PlanType.MXStandard: return false;
                case PlanType.MXPremium: return false;
                case PlanType.KARTExpired: return false;
                case PlanType.KARTStandard: return false;
                case PlanType.KARTPremium: return false;
                case PlanType.MSExpired: return false;
                case PlanType.MSBasic: return false;
                case PlanType.MSStandard: return false;
                case PlanType.MSPremium: return false;
                case PlanType.SCALEDRAGExpired: return true;
                case PlanType.SCALEDRAGStandard: return true;
                case PlanType.SCALEDRAGPremium: return true;
                case PlanType.DRAGExpired: return true;
                case PlanType.DRAGStandard: return true;
                case PlanType.DRAGPremium: return true;
                // Unlisted plans get false here too, so no timing check reports a feature for a
                // plan that has no case.
                default: return false;
            }
        }
    }
}
