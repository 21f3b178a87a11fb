/*
 * Translates a plan type into the settings that depend on it: the software edition, the
 * alternate-name and staff labels, the default driver display, and which vehicle types may be
 * chosen. It also goes the other way, from an edition to its expired plan. Every switch sorts plan
 * types into the same seven families (RC, FPV, MX, KARTS, MS, SCALEDRAG, DRAG), and the tier
 * inside a family, including Expired, never changes the answer. The mapping methods take their
 * input as an argument, while the five vehicle checks read ScoringEngineGlobal.PlanType when
 * called. Any plan type not listed falls to each switch's default.
 */
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class PlanTypeHelper
    {
        /// <summary>
        /// Extension method, so callers can write plan.SoftwareEditionFromPlanType(). Each family's
        /// tiers collapse to one edition; for example, FPVBroadcastNoDeviceCenter and FPVBasic both
        /// give FPXLive. The seven listed editions round-trip: passing an edition to
        /// GetSoftwareEditionExpiredPlanType yields that family's Expired plan, and passing that
        /// plan back here returns the same edition.
        /// </summary>
        public static SoftwareEdition SoftwareEditionFromPlanType(this PlanType planType)
        {
            switch (planType)
            {
                // Expired plans sit in the same group as the paid tiers, so an expired plan keeps
                // its family's edition rather than falling to the default.
                case PlanType.RCExpired:
                case PlanType.RCStandard:
                case PlanType.RCPremium:
                case PlanType.RCBasic:
                    return SoftwareEdition.RaceCaptain;
                case PlanType.FPVStandard:
                case PlanType.FPVPremium:
                case PlanType.FPVBroadcast:
                case PlanType.FPVBasic:
                case PlanType.FPVExpired:
                case PlanType.FPVBroadcastNoDeviceCenter:
                    return SoftwareEdition.FPXLive;
                case PlanType.MXPremium:
                case PlanType.MXExpired:
                case PlanType.MXStandard:
                    return SoftwareEdition.MotoXLive;
                case PlanType.KARTExpired:
                case PlanType.KARTPremium:
                case PlanType.KARTStandard:
                    return SoftwareEdition.KartLive;
                case PlanType.MSPremium:
                case PlanType.MSStandard:
                case PlanType.MSBasic:
                case PlanType.MSExpired:
                    return SoftwareEdition.MotorSportLive;
                case PlanType.SCALEDRAGExpired:
                case PlanType.SCALEDRAGStandard:
                case PlanType.SCALEDRAGPremium:
                    return SoftwareEdition.ScaleDrag;
                case PlanType.DRAGExpired:
                case PlanType.DRAGStandard:
                case PlanType.DRAGPremium:
                    return SoftwareEdition.Drag;
                // Reached only for plan type values not listed above, including any integer cast
                // to PlanType that names no member; those are treated as RaceCaptain.
                default:
                    return SoftwareEdition.RaceCaptain; // fallback
            }
        }

        /// <summary>
        /// Not an extension method, so it is called as
        /// PlanTypeHelper.AlternateNameTypeFromPlanType(plan). Only the FPV group yields CallSign;
        /// every other listed family and the default give NickName, so a new FPV tier gets NickName
        /// unless it is added to that group.
        /// </summary>
        public static AlternateNameType AlternateNameTypeFromPlanType(PlanType planType)
        {
            switch (planType)
            {
                case PlanType.RCExpired:
                case PlanType.RCStandard:
                case PlanType.RCPremium:
                case PlanType.RCBasic:
                    return AlternateNameType.NickName;
                case PlanType.FPVStandard:
                case PlanType.FPVPremium:
                case PlanType.FPVBroadcast:
                case PlanType.FPVBasic:
                case PlanType.FPVExpired:
                case PlanType.FPVBroadcastNoDeviceCenter:
                    return AlternateNameType.CallSign;
                case PlanType.MXPremium:
                case PlanType.MXExpired:
                case PlanType.MXStandard:
                    return AlternateNameType.NickName;
                case PlanType.KARTExpired:
                case PlanType.KARTPremium:
                case PlanType.KARTStandard:
                    return AlternateNameType.NickName;
                case PlanType.MSPremium:
                case PlanType.MSStandard:
                case PlanType.MSBasic:
                case PlanType.MSExpired:
                    return AlternateNameType.NickName;
                case PlanType.SCALEDRAGExpired:
                case PlanType.SCALEDRAGStandard:
                case PlanType.SCALEDRAGPremium:
                    return AlternateNameType.NickName;
                case PlanType.DRAGExpired:
                case PlanType.DRAGStandard:
                case PlanType.DRAGPremium:
                    return AlternateNameType.NickName;
                default:
                    return AlternateNameType.NickName;
            }
        }

        /// <summary>
        /// Same shape as AlternateNameTypeFromPlanType. The FPV group alone maps to Spotter, and
        /// every other listed family plus the default maps to Marshall. It is also not an extension
        /// method.
        /// </summary>
        public static StaffType StaffTypeFromPlanType(PlanType planType)
        {
            switch (planType)
            {
                case PlanType.RCExpired:
                case PlanType.RCStandard:
                case PlanType.RCPremium:
                case PlanType.RCBasic:
                    return StaffType.Marshall;
                case PlanType.FPVStandard:
                case PlanType.FPVPremium:
                case PlanType.FPVBroadcast:
                case PlanType.FPVBasic:
                case PlanType.FPVExpired:
                case PlanType.FPVBroadcastNoDeviceCenter:
                    return StaffType.Spotter;
                case PlanType.MXPremium:
                case PlanType.MXExpired:
                case PlanType.MXStandard:
                    return StaffType.Marshall;
                case PlanType.KARTExpired:
                case PlanType.KARTPremium:
                case PlanType.KARTStandard:
                    return StaffType.Marshall;
                case PlanType.MSPremium:
                case PlanType.MSStandard:
                case PlanType.MSBasic:
                case PlanType.MSExpired:
                    return StaffType.Marshall;
                case PlanType.SCALEDRAGExpired:
                case PlanType.SCALEDRAGStandard:
                case PlanType.SCALEDRAGPremium:
                    return StaffType.Marshall;
                case PlanType.DRAGExpired:
                case PlanType.DRAGStandard:
                case PlanType.DRAGPremium:
                    return StaffType.Marshall;
                default:
                    return StaffType.Marshall;
            }
        }

        /// <summary>
        /// Reverse lookup that finds the Expired tier of an edition; for example, MotoXLive gives
        /// MXExpired. The nullable return type lets an edition with no case here be told apart from
        /// a real plan.
        /// </summary>
        public static PlanType? GetSoftwareEditionExpiredPlanType(this SoftwareEdition softwareEdition)
        {
            switch (softwareEdition)
            {
                case SoftwareEdition.RaceCaptain:
                    return PlanType.RCExpired;
                case SoftwareEdition.FPXLive:
                    return PlanType.FPVExpired;
                case SoftwareEdition.MotoXLive:
                    return PlanType.MXExpired;
                case SoftwareEdition.KartLive:
                    return PlanType.KARTExpired;
                case SoftwareEdition.MotorSportLive:
                    return PlanType.MSExpired;
                case SoftwareEdition.ScaleDrag:
                    return PlanType.SCALEDRAGExpired;
                case SoftwareEdition.Drag:
                    return PlanType.DRAGExpired;
            }
            // Reached for any SoftwareEdition value without a case above, since the switch has no
            // default branch. Callers must handle null before using the result as a PlanType.
            return null;
        }

        /// <summary>
        /// Extension method that picks which number identifies a driver by default for the given
        /// plan.
        /// </summary>
        public static DriverDisplayType GetDefaultDriverDisplayType(this PlanType planType)
        {
            switch (planType)
            {
                case PlanType.RCExpired:
                case PlanType.RCStandard:
                case PlanType.RCPremium:
                case PlanType.RCBasic:
                    return DriverDisplayType.CarNumber;
                case PlanType.FPVStandard:
                case PlanType.FPVPremium:
                case PlanType.FPVBroadcast:
                case PlanType.FPVBasic:
                case PlanType.FPVExpired:
                case PlanType.FPVBroadcastNoDeviceCenter:
                    // FPV plans, in every tier, label entrants by pilot number.
                    return DriverDisplayType.PilotNumber;
                case PlanType.MXPremium:
                case PlanType.MXExpired:
                case PlanType.MXStandard:
                    // MX is the only family that gives BikeNumber; KART, MS, SCALEDRAG, DRAG, RC
                    // and the default all give CarNumber.
                    return DriverDisplayType.BikeNumber;
                case PlanType.KARTExpired:
                case PlanType.KARTPremium:
                case PlanType.KARTStandard:
                    return DriverDisplayType.CarNumber;
                case PlanType.MSPremium:
                case PlanType.MSStandard:
                case PlanType.MSBasic:
                case PlanType.MSExpired:
                    return DriverDisplayType.CarNumber;
                case PlanType.SCALEDRAGExpired:
                case PlanType.SCALEDRAGStandard:
                case PlanType.SCALEDRAGPremium:
                    return DriverDisplayType.CarNumber;
                case PlanType.DRAGExpired:
                case PlanType.DRAGStandard:
                case PlanType.DRAGPremium:
                    return DriverDisplayType.CarNumber;
                default:
                    return DriverDisplayType.CarNumber;
            }
        }

        /// <summary>
        /// Together with the four checks below, this forms a table of vehicle types per family. RC
        /// allows car and boat, FPV drone only, MX bike only, and KART kart only. MS allows car,
        /// bike and boat, while SCALEDRAG and DRAG allow car and boat. Here the true cases are RC,
        /// MS, SCALEDRAG and DRAG.
        /// </summary>
        public static bool IsVehicleTypeCarAllowed()
        {
            // Reads the shared ScoringEngineGlobal.PlanType instead of taking a parameter. The
            // answer therefore follows whatever plan is current at call time and cannot be asked
            // about any other plan; the four checks below do the same.
            var planType = ScoringEngineGlobal.PlanType;

            switch (planType)
            {
                case PlanType.RCExpired:
                case PlanType.RCStandard:
                case PlanType.RCPremium:
                case PlanType.RCBasic:
                    return true;
                case PlanType.FPVStandard:
                case PlanType.FPVPremium:
                case PlanType.FPVBroadcast:
                case PlanType.FPVBasic:
                case PlanType.FPVExpired:
                case PlanType.FPVBroadcastNoDeviceCenter:
                    return false;
                case PlanType.MXPremium:
                case PlanType.MXExpired:
                case PlanType.MXStandard:
                    return false;
                case PlanType.KARTExpired:
                case PlanType.KARTPremium:
                case PlanType.KARTStandard:
                    return false;
                case PlanType.MSPremium:
                case PlanType.MSStandard:
                case PlanType.MSBasic:
                case PlanType.MSExpired:
                    return true;
                case PlanType.SCALEDRAGExpired:
                case PlanType.SCALEDRAGStandard:
                case PlanType.SCALEDRAGPremium:
                    return true;
                case PlanType.DRAGExpired:
                case PlanType.DRAGStandard:
                case PlanType.DRAGPremium:
                    return true;
                // An unlisted plan type allows no vehicle type at all, because all five checks
                // return false in their default branch.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Drone is the only vehicle type the FPV group allows, and no other family allows it, so
        /// an FPV plan gets exactly one vehicle type.
        /// </summary>
        public static bool IsVehicleTypeDroneAllowed()
        {
            var planType = ScoringEngineGlobal.PlanType;

            switch (planType)
            {
                case PlanType.RCExpired:
                case PlanType.RCStandard:
                case PlanType.RCPremium:
                case PlanType.RCBasic:
                    return false;
                case PlanType.FPVStandard:
                case PlanType.FPVPremium:
                case PlanType.FPVBroadcast:
                case PlanType.FPVBasic:
                case PlanType.FPVExpired:
                case PlanType.FPVBroadcastNoDeviceCenter:
                    // Every FPV tier returns true, including Expired and
                    // FPVBroadcastNoDeviceCenter.
                    return true;
                case PlanType.MXPremium:
                case PlanType.MXExpired:
                case PlanType.MXStandard:
                    return false;
                case PlanType.KARTExpired:
                case PlanType.KARTPremium:
                case PlanType.KARTStandard:
                    return false;
                case PlanType.MSPremium:
                case PlanType.MSStandard:
                case PlanType.MSBasic:
                case PlanType.MSExpired:
                    return false;
                case PlanType.SCALEDRAGExpired:
                case PlanType.SCALEDRAGStandard:
                case PlanType.SCALEDRAGPremium:
                    return false;
                case PlanType.DRAGExpired:
                case PlanType.DRAGStandard:
                case PlanType.DRAGPremium:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Kart is allowed for KART plans alone, and KART plans allow no other vehicle type among
        /// the five checks.
        /// </summary>
        public static bool IsVehicleTypeKartAllowed()
        {
            var planType = ScoringEngineGlobal.PlanType;

            switch (planType)
            {
                case PlanType.RCExpired:
                case PlanType.RCStandard:
                case PlanType.RCPremium:
                case PlanType.RCBasic:
                    return false;
                case PlanType.FPVStandard:
                case PlanType.FPVPremium:
                case PlanType.FPVBroadcast:
                case PlanType.FPVBasic:
                case PlanType.FPVExpired:
                case PlanType.FPVBroadcastNoDeviceCenter:
                    return false;
                case PlanType.MXPremium:
                case PlanType.MXExpired:
                case PlanType.MXStandard:
                    return false;
                case PlanType.KARTExpired:
                case PlanType.KARTPremium:
                case PlanType.KARTStandard:
                    // All three KART tiers return true, so an expired kart plan still offers the
                    // kart vehicle type.
                    return true;
                case PlanType.MSPremium:
                case PlanType.MSStandard:
                case PlanType.MSBasic:
                case PlanType.MSExpired:
                    return false;
                case PlanType.SCALEDRAGExpired:
                case PlanType.SCALEDRAGStandard:
                case PlanType.SCALEDRAGPremium:
                    return false;
                case PlanType.DRAGExpired:
                case PlanType.DRAGStandard:
                case PlanType.DRAGPremium:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Bike is allowed for two families: MX, where it is the only vehicle type, and MS, which
        /// also allows car and boat.
        /// </summary>
        public static bool IsVehicleTypeBikeAllowed()
        {
            var planType = ScoringEngineGlobal.PlanType;

            switch (planType)
            {
                case PlanType.RCExpired:
                case PlanType.RCStandard:
                case PlanType.RCPremium:
                case PlanType.RCBasic:
                    return false;
                case PlanType.FPVStandard:
                case PlanType.FPVPremium:
                case PlanType.FPVBroadcast:
                case PlanType.FPVBasic:
                case PlanType.FPVExpired:
                case PlanType.FPVBroadcastNoDeviceCenter:
                    return false;
                case PlanType.MXPremium:
                case PlanType.MXExpired:
                case PlanType.MXStandard:
                    return true;
                case PlanType.KARTExpired:
                case PlanType.KARTPremium:
                case PlanType.KARTStandard:
                    return false;
                case PlanType.MSPremium:
                case PlanType.MSStandard:
                case PlanType.MSBasic:
                case PlanType.MSExpired:
                    // MS is the only family for which three of the five checks return true: car,
                    // bike and boat.
                    return true;
                case PlanType.SCALEDRAGExpired:
                case PlanType.SCALEDRAGStandard:
                case PlanType.SCALEDRAGPremium:
                    return false;
                case PlanType.DRAGExpired:
                case PlanType.DRAGStandard:
                case PlanType.DRAGPremium:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Boat gives the same answer as IsVehicleTypeCarAllowed for every listed family and for
        /// the default. For example, a DRAGPremium plan gets true from both checks, and an
        /// MXStandard plan gets false from both.
        /// </summary>
        public static bool IsVehicleTypeBoatAllowed()
        {
            var planType = ScoringEngineGlobal.PlanType;

            switch (planType)
            {
                case PlanType.RCExpired:
                case PlanType.RCStandard:
                case PlanType.RCPremium:
                case PlanType.RCBasic:
                    return true;
                case PlanType.FPVStandard:
                case PlanType.FPVPremium:
                case PlanType.FPVBroadcast:
                case PlanType.FPVBasic:
                case PlanType.FPVExpired:
                case PlanType.FPVBroadcastNoDeviceCenter:
                    return false;
                case PlanType.MXPremium:
                case PlanType.MXExpired:
                case PlanType.MXStandard:
                    return false;
                case PlanType.KARTExpired:
                case PlanType.KARTPremium:
                case PlanType.KARTStandard:
                    return false;
                case PlanType.MSPremium:
                case PlanType.MSStandard:
                case PlanType.MSBasic:
                case PlanType.MSExpired:
                    return true;
                case PlanType.SCALEDRAGExpired:
                case PlanType.SCALEDRAGStandard:
                case PlanType.SCALEDRAGPremium:
                    return true;
                case PlanType.DRAGExpired:
                case PlanType.DRAGStandard:
                case PlanType.DRAGPremium:
                    return true;
                // Unlisted plan types get false here too, matching the other four checks.
                default:
                    return false;
            }
        }
    }
}
