/*
 * Maps the current plan type to feature switches and default settings for vehicle types, number
 * colors, permanent car numbers, transponder rental distribution, starting the next race and flag
 * options. Every method is a stateless lookup that switches over the PlanType enum, with an
 * explicit arm for each listed value and a fallback for anything else. Only
 * GetDefaultIsUsingPermanentCarNumbers accepts a plan type argument. The others read
 * ScoringEngineGlobal.PlanType each time they are called, so a change to that global is reflected
 * on the next call because nothing is cached. Adding a PlanType member means adding an arm to each
 * table here; otherwise the value gets the fallback result, which is false, or Rentals for the
 * distribution type.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class PlanTypeHelper
{
    /// <summary>
    /// Tells me whether vehicleType quad is allowed. You still need to save it in the database. 
    /// </summary>
    /// <returns>Whether vehicleType quad is allowed or not.</returns>
    public static bool IsVehicleTypeQuadAllowed()
    {
        // Only the six FPV plan types return true, including FPVExpired and
        // FPVBroadcastNoDeviceCenter, so an expired FPV plan still allows quads. Every RC, MX,
        // KART, MS, SCALEDRAG and DRAG plan returns false, and so does any value not listed,
        // through the discard arm.
        return ScoringEngineGlobal.PlanType switch
        {
            PlanType.RCExpired => false,
            PlanType.RCStandard => false,
            PlanType.RCPremium => false,
            PlanType.RCBasic => false,
            PlanType.FPVStandard => true,
            PlanType.FPVPremium => true,
            PlanType.FPVBroadcast => true,
            PlanType.FPVBasic => true,
            PlanType.FPVExpired => true,
            PlanType.FPVBroadcastNoDeviceCenter => true,
            PlanType.MXPremium => false,
            PlanType.MXExpired => false,
            PlanType.MXStandard => false,
            PlanType.KARTExpired => false,
            PlanType.KARTPremium => false,
            PlanType.KARTStandard => false,
            PlanType.MSPremium => false,
            PlanType.MSStandard => false,
            PlanType.MSBasic => false,
            PlanType.MSExpired => false,
            PlanType.SCALEDRAGExpired => false,
            PlanType.SCALEDRAGStandard => false,
            PlanType.SCALEDRAGPremium => false,
            PlanType.DRAGExpired => false,
            PlanType.DRAGStandard => false,
            PlanType.DRAGPremium => false,
            _ => false,
        };
    }

    /// <summary>
    /// Tells me whether vehicleType wing is allowed. You still need to save it in the database. 
    /// </summary>
    /// <returns>Whether vehicleType wing is allowed or not.</returns>
    public static bool IsVehicleTypeWingAllowed()
    {
        // This table matches the quad table arm for arm: true only for the six FPV plans and false
        // for everything else. The two lookups are written out separately, so editing one leaves
        // the other unchanged.
        return ScoringEngineGlobal.PlanType switch
        {
            PlanType.RCExpired => false,
            PlanType.RCStandard => false,
            PlanType.RCPremium => false,
            PlanType.RCBasic => false,
            PlanType.FPVStandard => true,
            PlanType.FPVPremium => true,
            PlanType.FPVBroadcast => true,
            PlanType.FPVBasic => true,
            PlanType.FPVExpired => true,
            PlanType.FPVBroadcastNoDeviceCenter => true,
            PlanType.MXPremium => false,
            PlanType.MXExpired => false,
            PlanType.MXStandard => false,
            PlanType.KARTExpired => false,
            PlanType.KARTPremium => false,
            PlanType.KARTStandard => false,
            PlanType.MSPremium => false,
            PlanType.MSStandard => false,
            PlanType.MSBasic => false,
            PlanType.MSExpired => false,
            PlanType.SCALEDRAGExpired => false,
            PlanType.SCALEDRAGStandard => false,
            PlanType.SCALEDRAGPremium => false,
            PlanType.DRAGExpired => false,
            PlanType.DRAGStandard => false,
            PlanType.DRAGPremium => false,
            _ => false,
        };
    }

    /// <summary>
    /// Tells me whether or not the number colors are available
    /// </summary>
    /// <returns>Whether number colors are available or not</returns>
    public static bool IsNumberColorsAvailable()
    {
        // True only for the four RC plans, RCExpired included, and false for every other family
        // and for unlisted values. Of the lookups here, this is the only one that is true for a
        // single family alone.
        return ScoringEngineGlobal.PlanType switch
        {
            PlanType.RCExpired => true,
            PlanType.RCBasic => true,
            PlanType.RCStandard => true,
            PlanType.RCPremium => true,
            PlanType.FPVExpired => false,
            PlanType.FPVBasic => false,
            PlanType.FPVStandard => false,
            PlanType.FPVPremium => false,
            PlanType.FPVBroadcast => false,
            PlanType.FPVBroadcastNoDeviceCenter => false,
            PlanType.MXExpired => false,
            PlanType.MXStandard => false,
            PlanType.MXPremium => false,
            PlanType.KARTExpired => false,
            PlanType.KARTStandard => false,
            PlanType.KARTPremium => false,
            PlanType.MSExpired => false,
            PlanType.MSBasic => false,
            PlanType.MSStandard => false,
            PlanType.MSPremium => false,
            PlanType.SCALEDRAGExpired => false,
            PlanType.SCALEDRAGStandard => false,
            PlanType.SCALEDRAGPremium => false,
            PlanType.DRAGExpired => false,
            PlanType.DRAGStandard => false,
            PlanType.DRAGPremium => false,
            _ => false,
        };
    }

    /// <summary>
    /// Gets whether or not the PermanentCarNumber is available
    /// </summary>
    /// <returns>Whether PermanentCarNumber is available or not</returns>
    public static bool IsPermanentCarNumbersAvailable()
    {
        // True for every listed family except FPV, and false for the six FPV plans and for
        // unlisted values. Default use, decided in GetDefaultIsUsingPermanentCarNumbers, is true
        // only for MX, KART and MS. So RC, SCALEDRAG and DRAG plans offer permanent car numbers
        // but leave them off by default. No listed plan defaults them on without also offering
        // them here.
        return ScoringEngineGlobal.PlanType switch
        {
            PlanType.RCExpired => true,
            PlanType.RCBasic => true,
            PlanType.RCStandard => true,
            PlanType.RCPremium => true,
            PlanType.FPVExpired => false,
            PlanType.FPVBasic => false,
            PlanType.FPVStandard => false,
            PlanType.FPVPremium => false,
            PlanType.FPVBroadcast => false,
            PlanType.FPVBroadcastNoDeviceCenter => false,
            PlanType.MXExpired => true,
            PlanType.MXStandard => true,
            PlanType.MXPremium => true,
            PlanType.KARTExpired => true,
            PlanType.KARTStandard => true,
            PlanType.KARTPremium => true,
            PlanType.MSExpired => true,
            PlanType.MSBasic => true,
            PlanType.MSStandard => true,
            PlanType.MSPremium => true,
            PlanType.SCALEDRAGExpired => true,
            PlanType.SCALEDRAGStandard => true,
            PlanType.SCALEDRAGPremium => true,
            PlanType.DRAGExpired => true,
            PlanType.DRAGStandard => true,
            PlanType.DRAGPremium => true,
            _ => false,
        };
    }

    /// <summary>
    /// Gets whether or not PermanentCarNumbers are used by default
    /// </summary>
    /// <returns>Whether PermanentCarNumbers are used by default or not</returns>
    public static bool GetDefaultIsUsingPermanentCarNumbers(PlanType? planType = null)
    {
        // An explicit argument takes priority over the global. For example, passing
        // PlanType.KARTStandard returns true whatever the current global plan is, and omitting the
        // argument makes this behave like the other lookups.
        planType ??= ScoringEngineGlobal.PlanType;
        // planType is still null here only if the global also produced no value. In that case the
        // switch is skipped and the method returns false below.
        if (planType != null)
        {
            // This is a switch statement, not a switch expression, so a value with no matching
            // case falls out of the switch to the closing return instead of reaching a discard
            // arm.
            switch (planType)
            {
                case PlanType.RCExpired:
                    return false;
                case PlanType.RCBasic:
                    return false;
                case PlanType.RCStandard:
                    return false;
                case PlanType.RCPremium:
                    return false;
                // All six FPV plans default to false here, which agrees with
                // IsPermanentCarNumbersAvailable reporting the feature as unavailable for FPV.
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
                // MX, KART and MS plans, including their expired variants, are the only ones that
                // default to permanent car numbers.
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
                // SCALEDRAG and DRAG plans default to false even though
                // IsPermanentCarNumbersAvailable reports the feature as available for them, so
                // users can turn it on but it starts off.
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
            }
        }
        // Reached when planType is null or is a value that none of the cases cover, so the result
        // is false just as in the discard arms of the other tables.
        return false;
    }

    /// <summary>
    /// Gets whether or not the IsTransponderRentalDistributionTypeChoiceAvailable is available
    /// </summary>
    /// <returns>Whether IsTransponderRentalDistributionTypeChoiceAvailable is available or not</returns>
    public static bool IsTransponderRentalDistributionTypeChoiceAvailable()
    {
        // True for RC, KART and SCALEDRAG plans, which is the same set that
        // IsTransponderRentalRoundAssignmentsAllowed accepts. For FPV, MX, MS and DRAG plans no
        // choice is offered, and the default from GetDefaultTransponderRentalDistributionType,
        // which is Rentals for all of them, is what applies.
        return ScoringEngineGlobal.PlanType switch
        {
            PlanType.RCExpired => true,
            PlanType.RCBasic => true,
            PlanType.RCStandard => true,
            PlanType.RCPremium => true,
            PlanType.FPVExpired => false,
            PlanType.FPVBasic => false,
            PlanType.FPVStandard => false,
            PlanType.FPVPremium => false,
            PlanType.FPVBroadcast => false,
            PlanType.FPVBroadcastNoDeviceCenter => false,
            PlanType.MXExpired => false,
            PlanType.MXStandard => false,
            PlanType.MXPremium => false,
            PlanType.KARTExpired => true,
            PlanType.KARTStandard => true,
            PlanType.KARTPremium => true,
            PlanType.MSExpired => false,
            PlanType.MSBasic => false,
            PlanType.MSStandard => false,
            PlanType.MSPremium => false,
            PlanType.SCALEDRAGExpired => true,
            PlanType.SCALEDRAGStandard => true,
            PlanType.SCALEDRAGPremium => true,
            PlanType.DRAGExpired => false,
            PlanType.DRAGStandard => false,
            PlanType.DRAGPremium => false,
            _ => false,
        };
    }

    /// <summary>
    /// Tells me whether or not default behavior uses transponders or rentals
    /// </summary>
    /// <returns>Which way the default behavoir is.</returns>
    public static TransponderRentalDistributionType GetDefaultTransponderRentalDistributionType()
    {
        // Transponders is returned only for the four RC plans and the three SCALEDRAG plans; every
        // other plan and any unlisted value gets Rentals. KART plans let the user choose between
        // the two but start on Rentals. For example, KARTStandard returns Rentals here while
        // IsTransponderRentalDistributionTypeChoiceAvailable returns true.
        return ScoringEngineGlobal.PlanType switch
        {
            PlanType.RCExpired => TransponderRentalDistributionType.Transponders,
            PlanType.RCBasic => TransponderRentalDistributionType.Transponders,
            PlanType.RCStandard => TransponderRentalDistributionType.Transponders,
            PlanType.RCPremium => TransponderRentalDistributionType.Transponders,
            PlanType.FPVExpired => TransponderRentalDistributionType.Rentals,
            PlanType.FPVBasic => TransponderRentalDistributionType.Rentals,
            PlanType.FPVStandard => TransponderRentalDistributionType.Rentals,
            PlanType.FPVPremium => TransponderRentalDistributionType.Rentals,
            PlanType.FPVBroadcast => TransponderRentalDistributionType.Rentals,
            PlanType.FPVBroadcastNoDeviceCenter => TransponderRentalDistributionType.Rentals,
            PlanType.MXExpired => TransponderRentalDistributionType.Rentals,
            PlanType.MXStandard => TransponderRentalDistributionType.Rentals,
            PlanType.MXPremium => TransponderRentalDistributionType.Rentals,
            PlanType.KARTExpired => TransponderRentalDistributionType.Rentals,
            PlanType.KARTStandard => TransponderRentalDistributionType.Rentals,
            PlanType.KARTPremium => TransponderRentalDistributionType.Rentals,
            PlanType.MSExpired => TransponderRentalDistributionType.Rentals,
            PlanType.MSBasic => TransponderRentalDistributionType.Rentals,
            PlanType.MSStandard => TransponderRentalDistributionType.Rentals,
            PlanType.MSPremium => TransponderRentalDistributionType.Rentals,
            PlanType.SCALEDRAGExpired => TransponderRentalDistributionType.Transponders,
            PlanType.SCALEDRAGStandard => TransponderRentalDistributionType.Transponders,
            PlanType.SCALEDRAGPremium => TransponderRentalDistributionType.Transponders,
            PlanType.DRAGExpired => TransponderRentalDistributionType.Rentals,
            PlanType.DRAGStandard => TransponderRentalDistributionType.Rentals,
            PlanType.DRAGPremium => TransponderRentalDistributionType.Rentals,
            _ => TransponderRentalDistributionType.Rentals,
        };
    }

    /// <summary>
    /// Tells me whether or not the IsTransponderRentalRoundAssignmentsAllowed is available
    /// </summary>
    /// <returns>Whether IsTransponderRentalRoundAssignmentsAllowed is available or not</returns>
    public static bool IsTransponderRentalRoundAssignmentsAllowed()
    {
        // True for RC, KART and SCALEDRAG plans, matching
        // IsTransponderRentalDistributionTypeChoiceAvailable arm for arm. The two lookups are
        // written out separately, so a change to one does not carry over to the other.
        return ScoringEngineGlobal.PlanType switch
        {
            PlanType.RCExpired => true,
            PlanType.RCBasic => true,
            PlanType.RCStandard => true,
            PlanType.RCPremium => true,
            PlanType.FPVExpired => false,
            PlanType.FPVBasic => false,
            PlanType.FPVStandard => false,
            PlanType.FPVPremium => false,
            PlanType.FPVBroadcast => false,
            PlanType.FPVBroadcastNoDeviceCenter => false,
            PlanType.MXExpired => false,
            PlanType.MXStandard => false,
            PlanType.MXPremium => false,
            PlanType.KARTExpired => true,
            PlanType.KARTStandard => true,
            PlanType.KARTPremium => true,
            PlanType.MSExpired => false,
            PlanType.MSBasic => false,
            PlanType.MSStandard => false,
            PlanType.MSPremium => false,
            PlanType.SCALEDRAGExpired => true,
            PlanType.SCALEDRAGStandard => true,
            PlanType.SCALEDRAGPremium => true,
            PlanType.DRAGExpired => false,
            PlanType.DRAGStandard => false,
            PlanType.DRAGPremium => false,
            _ => false,
        };
    }

    /// <summary>
    /// Tells me whether or not StartNextRace is available
    /// </summary>
    /// <returns>Whether start next race is available or not</returns>
    public static bool IsStartNextRaceAvailable()
    {
        // True only for MXPremium and MSPremium. The standard and expired MX and MS plans, and
        // every other family, return false, which makes this the only lookup here that depends on
        // the plan tier rather than the family alone.
        return ScoringEngineGlobal.PlanType switch
        {
            PlanType.RCExpired => false,
            PlanType.RCBasic => false,
            PlanType.RCStandard => false,
            PlanType.RCPremium => false,
            PlanType.FPVExpired => false,
            PlanType.FPVBasic => false,
            PlanType.FPVStandard => false,
            PlanType.FPVPremium => false,
            PlanType.FPVBroadcast => false,
            PlanType.FPVBroadcastNoDeviceCenter => false,
            PlanType.MXExpired => false,
            PlanType.MXStandard => false,
            PlanType.MXPremium => true,
            PlanType.KARTExpired => false,
            PlanType.KARTStandard => false,
            PlanType.KARTPremium => false,
            PlanType.MSExpired => false,
            PlanType.MSBasic => false,
            PlanType.MSStandard => false,
            PlanType.MSPremium => true,
            PlanType.SCALEDRAGExpired => false,
            PlanType.SCALEDRAGStandard => false,
            PlanType.SCALEDRAGPremium => false,
            PlanType.DRAGExpired => false,
            PlanType.DRAGStandard => false,
            PlanType.DRAGPremium => false,
            _ => false,
        };
    }

    /// <summary>
    /// Tells me whether flagOptions is allowed. You still need to save it in the database. 
    /// </summary>
    /// <returns>Whether flag options is allowed or not.</returns>
    public static bool IsFlagOptionsAvailable()
    {
        // True for all RC, FPV, MX, KART and MS plans, and false for every SCALEDRAG and DRAG plan
        // and for unlisted values. The result only reports availability; as the summary says, the
        // setting still has to be saved separately.
        return ScoringEngineGlobal.PlanType switch
        {
            PlanType.RCExpired => true,
            PlanType.RCBasic => true,
            PlanType.RCStandard => true,
            PlanType.RCPremium => true,
            PlanType.FPVExpired => true,
            PlanType.FPVBasic => true,
            PlanType.FPVStandard => true,
            PlanType.FPVPremium => true,
            PlanType.FPVBroadcast => true,
            PlanType.FPVBroadcastNoDeviceCenter => true,
            PlanType.MXExpired => true,
            PlanType.MXStandard => true,
            PlanType.MXPremium => true,
            PlanType.KARTExpired => true,
            PlanType.KARTStandard => true,
            PlanType.KARTPremium => true,
            PlanType.MSExpired => true,
            PlanType.MSBasic => true,
            PlanType.MSStandard => true,
            PlanType.MSPremium => true,
            PlanType.SCALEDRAGExpired => false,
            PlanType.SCALEDRAGStandard => false,
            PlanType.SCALEDRAGPremium => false,
            PlanType.DRAGExpired => false,
            PlanType.DRAGStandard => false,
            PlanType.DRAGPremium => false,
            _ => false,
        };
    }
}
