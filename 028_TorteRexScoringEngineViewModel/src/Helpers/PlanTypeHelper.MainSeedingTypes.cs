/*
 * Reports, for the plan type currently held in ScoringEngineGlobal.PlanType, whether each main
 * seeding option may be offered. Each of the ten public static methods takes no arguments, reads
 * that global value on every call without caching it, and maps it through a switch to true or
 * false. The answer therefore follows whatever plan type is set at the moment of the call. Nine
 * methods share one mapping: every RC, FPV, MX, KART and MS tier, including the Expired tiers,
 * returns true, while SCALEDRAG, DRAG and any unlisted value return false. The online registration
 * date check is narrower and allows only the MX and MS families.
 */
using TorteRex.ScoringEngine.ViewModel.Enums;

#pragma warning disable CA1861 // Avoid constant arrays as arguments

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class PlanTypeHelper
    {
        /// <summary>
        /// Returns true for 20 of the 26 listed plan types, which are all the RC, FPV, MX, KART and
        /// MS tiers. For example, with PlanType set to KARTExpired, the switch lands on the
        /// KARTExpired case and returns true, so this option stays available after a plan lapses.
        /// </summary>
        public static bool IsMainSeedingTypeTop3ConsecutiveAllowed()
        {
            // The global is read fresh here, so a caller that stores the result must query again
            // after the plan type changes, or it will keep showing the answer for the old plan.
            switch (ScoringEngineGlobal.PlanType)
            {
                // Expired tiers are listed beside the paid tiers and get the same answer, so a
                // lapsed plan does not lose this seeding option within any family.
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
                // Both drag families, SCALEDRAG and DRAG, are refused at every tier, Premium
                // included, so moving up a tier within those families never enables this option.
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
                // Any PlanType value without its own case lands here and is refused. A newly added
                // enum member therefore stays disallowed until a case for it is written in each
                // method that should allow it.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gives the same answer as IsMainSeedingTypeTop3ConsecutiveAllowed for every case. The two
        /// are separate switches, though, so changing which plans allow one leaves the other as it
        /// is, and an edit meant for both must be made in both.
        /// </summary>
        public static bool IsMainSeedingTypeTop5AverageAllowed()
        {
            // The result depends only on the global plan type; nothing about the event or its
            // entrants is consulted.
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
                // The three SCALEDRAG tiers return false here, and the three DRAG tiers below do
                // too, which is the same value the default gives.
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
                // The drag cases are named explicitly, so changing this default to true would open
                // the option only for unlisted plan types, not for the drag families.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Allowed for the RC, FPV, MX, KART and MS families and refused for the drag families and
        /// for unknown values. For example, FPVBroadcastNoDeviceCenter returns true here, the same
        /// as FPVBroadcast.
        /// </summary>
        public static bool IsMainSeedingTypeFastestLapAllowed()
        {
            // With PlanType at DRAGStandard, control reaches the DRAGStandard case further down
            // and the method returns false, so fastest-lap seeding is not offered for that plan.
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
                // False from here to the end of the switch, because every case below belongs to a
                // drag family or is the default.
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
        /// Uses the shared nine-method mapping, so every non-drag listed tier returns true and
        /// everything else returns false. MSBasic, for instance, reaches its own case and returns
        /// true.
        /// </summary>
        public static bool IsMainSeedingTypeQualPointsAllowed()
        {
            // Two calls to this method can return different values if the global plan type is
            // reassigned between them, so evaluate it at the point where the answer is used.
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
                // SCALEDRAG tiers are refused even at Premium. A drag plan therefore cannot be
                // given qualifying-points seeding by upgrading it.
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
        /// Gives the same answers as IsMainSeedingTypeQualPointsAllowed for every listed plan type.
        /// RCStandard returns true from both, and DRAGPremium returns false from both.
        /// </summary>
        public static bool IsMainSeedingTypeRacePointsAllowed()
        {
            // The switch has exactly one case per listed PlanType member, and each case returns a
            // value directly, with no fall-through between cases.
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
                // The drag rows keep race-points seeding refused for all six SCALEDRAG and DRAG
                // tiers, regardless of tier level.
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
                // A plan type not named above is refused, so a new enum member has no race-points
                // seeding until a case is added.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Allows pill-number seeding for the same 20 plan types as the methods above. For example,
        /// RCBasic returns true and SCALEDRAGPremium returns false.
        /// </summary>
        public static bool IsMainSeedingTypePillNumberAllowed()
        {
            // Nothing is passed in; the decision comes entirely from ScoringEngineGlobal.PlanType
            // as it stands at this call.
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
                // From SCALEDRAGExpired through DRAGPremium, every case returns false, so
                // pill-number seeding is never offered to a drag plan.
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
        /// Seeding from a completed event's final results is allowed for each RC, FPV, MX, KART and
        /// MS tier. MXExpired, for instance, returns true, the same as MXPremium.
        /// </summary>
        public static bool IsMainSeedingTypeCompletedEventFinalResultsAllowed()
        {
            // Because the value is read on each call, any screen built from this result must
            // recompute it after the plan type changes.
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
                // The drag families are refused here, as in every other method in this class.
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
                // Unknown plan types fall back to false, which keeps this option hidden for values
                // not mapped above.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Active series position seeding shares the common mapping: true for the 20 non-drag
        /// listed tiers and false for the drag tiers and unlisted values.
        /// </summary>
        public static bool IsMainSeedingTypeActiveSeriesPositionAllowed()
        {
            // For example, with PlanType set to FPVBasic, the FPVBasic case below returns true.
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
                // Each SCALEDRAG and DRAG tier returns false, matching the default beneath.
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
                // The default returns false, so only plan types that are explicitly listed with
                // true can offer this option.
                default:
                    return false;
            }
        }

        /// <summary>
        /// This is the only method here with a narrower mapping. Of the 26 listed plan types, it
        /// returns true for seven: the three MX tiers and the four MS tiers. It returns false for
        /// the RC, FPV, KART and drag families and for unlisted values. For example, FPVPremium
        /// returns false here, although it returns true in every other method.
        /// </summary>
        public static bool IsMainSeedingTypeOnlineRegistrationDateAllowed()
        {
            // As in the other checks, the global plan type is read once per call and no other
            // input is used.
            switch (ScoringEngineGlobal.PlanType)
            {
                // All ten RC and FPV tiers are refused here, Premium and Broadcast included,
                // unlike in the other nine methods.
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
                // All three MX tiers are allowed, including MXExpired, so a lapsed MX plan still
                // offers registration-date seeding.
                case PlanType.MXExpired: 
                    return true;
                case PlanType.MXStandard: 
                    return true;
                case PlanType.MXPremium: 
                    return true;
                // The KART tiers are refused at every level, even though the MX cases above and
                // the MS cases below are allowed, so the family cannot be inferred from where it
                // sits in the switch.
                case PlanType.KARTExpired: 
                    return false;
                case PlanType.KARTStandard: 
                    return false;
                case PlanType.KARTPremium: 
                    return false;
                // All four MS tiers, from MSExpired through MSPremium, are allowed.
                case PlanType.MSExpired: 
                    return true;
                case PlanType.MSBasic: 
                    return true;
                case PlanType.MSStandard: 
                    return true;
                case PlanType.MSPremium: 
                    return true;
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
                // An unlisted plan type is refused, matching 19 of the 26 explicit cases in this
                // method.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gives the same answer as IsMainSeedingTypeFastestLapAllowed for every case, so the two
        /// lap-based options are offered together or refused together for any plan type as long as
        /// both switches are kept in step.
        /// </summary>
        public static bool IsMainSeedingTypeSecondFastestLapAllowed()
        {
            // For example, with PlanType at MSStandard this returns true, and with
            // SCALEDRAGExpired it returns false.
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
                // The drag families are refused for second-fastest-lap seeding at every tier.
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
                // Values outside the listed cases return false, so this option is refused for any
                // plan type that is not mapped above.
                default:
                    return false;
            }
        }
    }
}
