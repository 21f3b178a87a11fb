/*
 * Translates view-model and model enum values into the matching device-center service enums, plus
 * round types into display strings, as private static helpers of the ServiceHelper partial class.
 * Each enum converter is a switch that maps a member to the service member of the same name. Any
 * value without a case falls to a fixed default, which is the first member the switch lists,
 * instead of throwing. The two round-type converters turn a nullable round type into a name or
 * abbreviation from ScoringEngineGlobal and return null when there is nothing to map. The file
 * also declares four static response objects that are built once when the type is initialized.
 */
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ServiceHelper
    {
        /// <summary>
        /// Converts a view-model plan type to the service PlanType; for example,
        /// Enums.PlanType.FPVBroadcastNoDeviceCenter comes back as
        /// DeviceCenter.Objects.Enums.PlanType.FPVBroadcastNoDeviceCenter.
        /// </summary>
        private static PlanType ConvertViewModelPlanTypeToServicePlanType(Enums.PlanType planType)
        {
            // The switch pairs members by name, not by numeric value, so the two enums need not
            // declare their members in the same order or with the same numbers, as a plain cast
            // would require.
            switch (planType)
            {
                case Enums.PlanType.RCExpired:
                    return DeviceCenter.Objects.Enums.PlanType.RCExpired;
                case Enums.PlanType.RCBasic:
                    return DeviceCenter.Objects.Enums.PlanType.RCBasic;
                case Enums.PlanType.RCStandard:
                    return DeviceCenter.Objects.Enums.PlanType.RCStandard;
                case Enums.PlanType.RCPremium:
                    return DeviceCenter.Objects.Enums.PlanType.RCPremium;
                case Enums.PlanType.FPVExpired:
                    return DeviceCenter.Objects.Enums.PlanType.FPVExpired;
                case Enums.PlanType.FPVBasic:
                    return DeviceCenter.Objects.Enums.PlanType.FPVBasic;
                case Enums.PlanType.FPVStandard:
                    return DeviceCenter.Objects.Enums.PlanType.FPVStandard;
                case Enums.PlanType.FPVPremium:
                    return DeviceCenter.Objects.Enums.PlanType.FPVPremium;
                case Enums.PlanType.FPVBroadcast:
                    return DeviceCenter.Objects.Enums.PlanType.FPVBroadcast;
                case Enums.PlanType.FPVBroadcastNoDeviceCenter:
                    return DeviceCenter.Objects.Enums.PlanType.FPVBroadcastNoDeviceCenter;
                case Enums.PlanType.MXExpired:
                    return DeviceCenter.Objects.Enums.PlanType.MXExpired;
                case Enums.PlanType.MXStandard:
                    return DeviceCenter.Objects.Enums.PlanType.MXStandard;
                case Enums.PlanType.MXPremium:
                    return DeviceCenter.Objects.Enums.PlanType.MXPremium;
                case Enums.PlanType.KARTExpired:
                    return DeviceCenter.Objects.Enums.PlanType.KARTExpired;
                case Enums.PlanType.KARTStandard:
                    return DeviceCenter.Objects.Enums.PlanType.KARTStandard;
                case Enums.PlanType.KARTPremium:
                    return DeviceCenter.Objects.Enums.PlanType.KARTPremium;
                case Enums.PlanType.MSExpired:
                    return DeviceCenter.Objects.Enums.PlanType.MSExpired;
                case Enums.PlanType.MSBasic:
                    return DeviceCenter.Objects.Enums.PlanType.MSBasic;
                case Enums.PlanType.MSStandard:
                    return DeviceCenter.Objects.Enums.PlanType.MSStandard;
                case Enums.PlanType.MSPremium:
                    return DeviceCenter.Objects.Enums.PlanType.MSPremium;
                case Enums.PlanType.SCALEDRAGExpired:
                    return DeviceCenter.Objects.Enums.PlanType.SCALEDRAGExpired;
                case Enums.PlanType.SCALEDRAGStandard:
                    return DeviceCenter.Objects.Enums.PlanType.SCALEDRAGStandard;
                case Enums.PlanType.SCALEDRAGPremium:
                    return DeviceCenter.Objects.Enums.PlanType.SCALEDRAGPremium;
                case Enums.PlanType.DRAGExpired:
                    return DeviceCenter.Objects.Enums.PlanType.DRAGExpired;
                case Enums.PlanType.DRAGStandard:
                    return DeviceCenter.Objects.Enums.PlanType.DRAGStandard;
                case Enums.PlanType.DRAGPremium:
                    return DeviceCenter.Objects.Enums.PlanType.DRAGPremium;
                // A plan type with no case here becomes RCExpired, and so does an integer cast to
                // the enum that matches no member. A plan added to the view-model enum must get
                // its own case, or it is sent to the service as an expired RC plan without any
                // error.
                default:
                    return DeviceCenter.Objects.Enums.PlanType.RCExpired;
            }
        }

        /// <summary>
        /// Maps the model drag lane to the service lane by name. Any value other than LeftLane or
        /// RightLane becomes LeftLane.
        /// </summary>
        private static DragLaneType ConvertModelDragLaneTypeToServiceDragLaneType(Model.Enums.DragLaneType dragLaneType)
        {
            switch (dragLaneType)
            {
                case Model.Enums.DragLaneType.LeftLane:
                    return DragLaneType.LeftLane;
                case Model.Enums.DragLaneType.RightLane:
                    return DragLaneType.RightLane;
                default:
                    return DragLaneType.LeftLane;
            }
        }

        /// <summary>
        /// Maps the model driver display choice to the service one by name. An unlisted value falls
        /// back to showing the bib.
        /// </summary>
        private static DriverDisplayType ConvertModelDriverDisplayTypeToServiceDriverDisplayType(Model.Enums.DriverDisplayType driverDisplayType)
        {
            switch (driverDisplayType)
            {
                case Model.Enums.DriverDisplayType.Bib:
                    return DriverDisplayType.Bib;
                case Model.Enums.DriverDisplayType.DriverName:
                    return DriverDisplayType.DriverName;
                case Model.Enums.DriverDisplayType.DriverAbbreviation:
                    return DriverDisplayType.DriverAbbreviation;
                default:
                    return DriverDisplayType.Bib;
            }
        }

        /// <summary>
        /// Maps the model vehicle type to the service one by name. RC_P2P and MS_P2P have their own
        /// service members, so they are not folded into RC or MS. Any unlisted value becomes FPV.
        /// </summary>
        private static VehicleType ConvertModelVehicleTypeToServiceVehicleType(Model.Enums.VehicleType vehicleType)
        {
            switch (vehicleType)
            {
                case Model.Enums.VehicleType.FPV:
                    return VehicleType.FPV;
                case Model.Enums.VehicleType.RC:
                    return VehicleType.RC;
                case Model.Enums.VehicleType.Motorcycle:
                    return VehicleType.Motorcycle;
                case Model.Enums.VehicleType.Kart:
                    return VehicleType.Kart;
                case Model.Enums.VehicleType.RC_P2P:
                    return VehicleType.RC_P2P;
                case Model.Enums.VehicleType.MS:
                    return VehicleType.MS;
                case Model.Enums.VehicleType.MS_P2P:
                    return VehicleType.MS_P2P;
                default:
                    return VehicleType.FPV;
            }
        }

        /// <summary>
        /// Maps the model temperature unit to the service unit by name. Any value other than
        /// Celsius or Fahrenheit is reported as Celsius.
        /// </summary>
        private static TemperatureDisplayType ConvertModelTemperatureDisplayTypeToServiceTemperatureDisplayType(Model.Enums.TemperatureDisplayType temperatureDisplayType)
        {
            switch (temperatureDisplayType)
            {
                case Model.Enums.TemperatureDisplayType.Celsius:
                    return TemperatureDisplayType.Celsius;
                case Model.Enums.TemperatureDisplayType.Fahrenheit:
                    return TemperatureDisplayType.Fahrenheit;
                default:
                    return TemperatureDisplayType.Celsius;
            }
        }

        /// <summary>
        /// Returns the display name for a round type from the ScoringEngineGlobal constants. For
        /// example, Qualifying yields ScoringEngineGlobal.QualifyingRoundName. Callers must handle
        /// a null result.
        /// </summary>
        private static string ConvertModelRoundTypeToServiceRoundName(Model.Enums.RoundType? roundType)
        {
            // A null roundType skips the switch and goes straight to the null return below.
            if (roundType.HasValue)
            {
                switch (roundType.Value)
                {
                    case Model.Enums.RoundType.Practice:
                        return ScoringEngineGlobal.PracticeRoundName;
                    case Model.Enums.RoundType.Seeding:
                        return ScoringEngineGlobal.SeedingRoundName;
                    case Model.Enums.RoundType.Qualifying:
                        return ScoringEngineGlobal.QualifyingRoundName;
                    case Model.Enums.RoundType.SuperPole:
                        return ScoringEngineGlobal.SuperPoleRoundName;
                    case Model.Enums.RoundType.LastChanceQualifier:
                        return ScoringEngineGlobal.LastChanceQualifierRoundName;
                    case Model.Enums.RoundType.Main:
                        return ScoringEngineGlobal.MainRoundName;
                    default:
                        // An unlisted round type leaves the switch here and falls through to the
                        // same null return as a missing value.
                        break;
                }
            }
            // Null is returned in two cases, a missing round type and an unlisted one, so the
            // caller cannot tell them apart.
            return null;
        }

        /// <summary>
        /// Returns the abbreviation for a round type, following the same case list as the name
        /// converter above. A round type added to one method needs a matching case in the other, or
        /// only one of its two strings comes back non-null.
        /// </summary>
        private static string ConvertModelRoundTypeToServiceRoundAbbreviation(Model.Enums.RoundType? roundType)
        {
            // As in the name converter, a null input bypasses the switch and yields null.
            if (roundType.HasValue)
            {
                switch (roundType.Value)
                {
                    case Model.Enums.RoundType.Practice:
                        return ScoringEngineGlobal.PracticeRoundAbbreviation;
                    case Model.Enums.RoundType.Seeding:
                        return ScoringEngineGlobal.SeedingRoundAbbreviation;
                    case Model.Enums.RoundType.Qualifying:
                        return ScoringEngineGlobal.QualifyingRoundAbbreviation;
                    case Model.Enums.RoundType.SuperPole:
                        return ScoringEngineGlobal.SuperPoleRoundAbbreviation;
                    case Model.Enums.RoundType.LastChanceQualifier:
                        return ScoringEngineGlobal.LastChanceQualifierRoundAbbreviation;
                    case Model.Enums.RoundType.Main:
                        return ScoringEngineGlobal.MainRoundAbbreviation;
                    default:
                        break;
                }
            }
            // Reached for a null input and for any round type without a case.
            return null;
        }

		/// <summary>
		/// Shared static response objects created once at type initialization. Every use of these
		/// fields within ServiceHelper reads the same instances instead of a new object per call,
		/// so whatever is stored in them stays there from one call to the next.
		/// </summary>
		private static LivePracticeSessionResponse _livePracticeSessionResponse = new LivePracticeSessionResponse();
        private static LivePracticeStateResponse _livePracticeStateResponse = new LivePracticeStateResponse();
		private static LiveRaceEntryResponse _liveRaceEntryResponse = new LiveRaceEntryResponse();
        private static LiveRaceStateResponse _liveRaceStateResponse = new LiveRaceStateResponse();
    }
}
