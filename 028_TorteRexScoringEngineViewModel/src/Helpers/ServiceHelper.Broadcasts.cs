/*
 * Builds response objects from scoring engine state and passes them to the device center service
 * module, which sends them to connected clients as race timing, settings and messages. Each
 * broadcast method first calls IsServiceHostingConnections and returns early when it is false, so
 * nothing is built when no clients are hosted. The service module is reached through
 * ScoringEngineGlobal.DeviceCenterManager with a null-conditional call, so a null module drops the
 * broadcast without an error. Only the race time sync is sent from a thread pool task; the setting
 * and message broadcasts run on the caller's thread. The edition converter maps model enum values
 * onto service enum values with matching names.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.SharedResources;
using TorteRex.TimingEngine.Enums;
using DriverDisplayType = TorteRex.ScoringEngine.Model.Enums.DriverDisplayType;
using SoftwareEdition = TorteRex.ScoringEngine.Model.Enums.SoftwareEdition;
using ServiceSoftwareEdition = TorteRex.DeviceCenter.Objects.Enums.SoftwareEdition;
using VehicleType = TorteRex.ScoringEngine.Model.Enums.VehicleType;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class ServiceHelper
{
    /// <summary>
    /// Packs the caller's clock, lap and flag state into a LiveRaceTimeSyncResponse marked IsOK
    /// with an empty Error. Every argument is copied through unchanged and nothing is derived here,
    /// so the caller must pass values taken from one consistent moment of the race clock.
    /// </summary>
    public static void BroadcastLiveRaceTimeSyncResponse(LengthType raceLengthType, bool isTimerRunning, TimeSpan? timeUntilStart, TimeSpan raceLength, TimeSpan timeElapsed, long lapsLeft, FlagType flagType, bool isInCaution, TimeSpan cautionElapsed, bool isClockPausedUnderCaution)
    {
        // Checked before the response is allocated, so frequent timer calls cost almost nothing
        // while no clients are connected.
        if (!IsServiceHostingConnections())
        {
            return;
        }

        LiveRaceTimeSyncResponse liveRaceTimeSyncResponse = new LiveRaceTimeSyncResponse
        {
            IsOK = true,
            Error = string.Empty,
            LengthType = raceLengthType,
            IsTimerRunning = isTimerRunning,
            TimeUntilStart = timeUntilStart,
            RaceLength = raceLength,
            TimeElapsed = timeElapsed,
            LapsLeft = lapsLeft,
            FlagType = flagType,
            IsInCaution = isInCaution,
            CautionElapsed = cautionElapsed,
            IsClockPausedUnderCaution = isClockPausedUnderCaution
        };
        // Task.Run makes this fire-and-forget: the method returns before the send runs, any
        // exception thrown by the send stays in the unobserved task, and two quick calls are not
        // guaranteed to reach the module in call order. The lambda captures the local response,
        // which is fully built and not changed after this line.
        Task.Run(() => ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.BroadcastLiveRaceTimeSyncResponse(liveRaceTimeSyncResponse));
    }
    
    /// <summary>
    /// Takes no arguments and reads every value from ScoringEngineGlobal at call time, so it
    /// reflects whatever settings are current when it runs. Model enums are converted to their
    /// service counterparts. MeasurementUnitType is assigned directly without a converter.
    /// </summary>
    public static void BroadcastLiveSettingResponse()
    {
        if (!IsServiceHostingConnections())
        {
            return;
        }
        
        // Each SectorN and SegmentN name looks up the first entry whose Number equals N, for N
        // from 1 to 20, and falls back to "Sector N" or "Segment N" when no entry exists or its
        // Name is null. For example, with sectors numbered 1 and 3 named "Start" and "Back",
        // Sector2Name becomes "Sector 2" and Sector3Name becomes "Back". An empty Name is kept
        // because ?? only replaces null. With duplicate numbers, the first in enumeration order
        // wins. Entries numbered outside 1 to 20 are not sent.
        LiveSettingResponse liveSettingResponse = new LiveSettingResponse
        {
            SoftwareEdition = ConvertModelSoftwareEditionToServiceSoftwareEdition(ScoringEngineGlobal.SoftwareEdition),
            PlanType = ConvertViewModelPlanTypeToServicePlanType(ScoringEngineGlobal.PlanType),
            DragLaneType = ConvertModelDragLaneTypeToServiceDragLaneType(ScoringEngineGlobal.DragLaneType),
            DriverDisplayType = ConvertModelDriverDisplayTypeToServiceDriverDisplayType(ScoringEngineGlobal.DriverDisplayType),
            VehicleType = ConvertModelVehicleTypeToServiceVehicleType(ScoringEngineGlobal.VehicleType),
            TemperatureDisplayType = ConvertModelTemperatureDisplayTypeToServiceTemperatureDisplayType(ScoringEngineGlobal.TemperatureDisplayType),
            MeasurementUnitType = ScoringEngineGlobal.MeasurementUnitType,
            Sector1Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 1).FirstOrDefault()?.Name ?? "Sector 1",
            Sector2Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 2).FirstOrDefault()?.Name ?? "Sector 2",
            Sector3Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 3).FirstOrDefault()?.Name ?? "Sector 3",
            Sector4Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 4).FirstOrDefault()?.Name ?? "Sector 4",
            Sector5Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 5).FirstOrDefault()?.Name ?? "Sector 5",
            Sector6Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 6).FirstOrDefault()?.Name ?? "Sector 6",
            Sector7Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 7).FirstOrDefault()?.Name ?? "Sector 7",
            Sector8Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 8).FirstOrDefault()?.Name ?? "Sector 8",
            Sector9Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 9).FirstOrDefault()?.Name ?? "Sector 9",
            Sector10Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 10).FirstOrDefault()?.Name ?? "Sector 10",
            Sector11Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 11).FirstOrDefault()?.Name ?? "Sector 11",
            Sector12Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 12).FirstOrDefault()?.Name ?? "Sector 12",
            Sector13Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 13).FirstOrDefault()?.Name ?? "Sector 13",
            Sector14Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 14).FirstOrDefault()?.Name ?? "Sector 14",
            Sector15Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 15).FirstOrDefault()?.Name ?? "Sector 15",
            Sector16Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 16).FirstOrDefault()?.Name ?? "Sector 16",
            Sector17Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 17).FirstOrDefault()?.Name ?? "Sector 17",
            Sector18Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 18).FirstOrDefault()?.Name ?? "Sector 18",
            Sector19Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 19).FirstOrDefault()?.Name ?? "Sector 19",
            Sector20Name = ScoringEngineGlobal.TrackDecoderSectors.Where(x => x.Number == 20).FirstOrDefault()?.Name ?? "Sector 20",
            Segment1Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 1).FirstOrDefault()?.Name ?? "Segment 1",
            Segment2Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 2).FirstOrDefault()?.Name ?? "Segment 2",
            Segment3Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 3).FirstOrDefault()?.Name ?? "Segment 3",
            Segment4Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 4).FirstOrDefault()?.Name ?? "Segment 4",
            Segment5Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 5).FirstOrDefault()?.Name ?? "Segment 5",
            Segment6Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 6).FirstOrDefault()?.Name ?? "Segment 6",
            Segment7Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 7).FirstOrDefault()?.Name ?? "Segment 7",
            Segment8Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 8).FirstOrDefault()?.Name ?? "Segment 8",
            Segment9Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 9).FirstOrDefault()?.Name ?? "Segment 9",
            Segment10Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 10).FirstOrDefault()?.Name ?? "Segment 10",
            Segment11Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 11).FirstOrDefault()?.Name ?? "Segment 11",
            Segment12Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 12).FirstOrDefault()?.Name ?? "Segment 12",
            Segment13Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 13).FirstOrDefault()?.Name ?? "Segment 13",
            Segment14Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 14).FirstOrDefault()?.Name ?? "Segment 14",
            Segment15Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 15).FirstOrDefault()?.Name ?? "Segment 15",
            Segment16Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 16).FirstOrDefault()?.Name ?? "Segment 16",
            Segment17Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 17).FirstOrDefault()?.Name ?? "Segment 17",
            Segment18Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 18).FirstOrDefault()?.Name ?? "Segment 18",
            Segment19Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 19).FirstOrDefault()?.Name ?? "Segment 19",
            Segment20Name = ScoringEngineGlobal.TrackDecoderSegments.Where(x => x.Number == 20).FirstOrDefault()?.Name ?? "Segment 20"
        };
        
        // Unlike the time sync, this send is synchronous, so the caller waits for the module and
        // sees any exception it throws.
        ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.BroadcastLiveSettingResponse(liveSettingResponse);
    }
    
    /// <summary>
    /// Forwards a text message and its display timeout to all clients. Both values pass through
    /// unchanged: a null message or a zero or negative timeout is sent as given.
    /// </summary>
    public static void BroadcastMessageResponse(string message, int timeoutSeconds)
    {
        if (!IsServiceHostingConnections())
        {
            return;
        }
        
        // IsOK and an empty Error are set here as fixed values, because this call only pushes
        // information and there is no failure case to report.
        MessageResponse messageResponse = new MessageResponse
        {
            IsOK = true,
            Error = string.Empty,
            Message = message,
            TimeoutSeconds = timeoutSeconds
        };
        
        ScoringEngineGlobal.DeviceCenterManager.ServiceModule?.BroadcastMessageResponse(messageResponse);
    }
    
    /// <summary>
    /// Matches the model edition by name, one case per listed member, and returns the service
    /// member with the same name. Adding a model edition without adding a case here makes it fall
    /// through to the default branch.
    /// </summary>
    public static ServiceSoftwareEdition ConvertModelSoftwareEditionToServiceSoftwareEdition(SoftwareEdition softwareEdition)
    {
        switch (softwareEdition)
        {
            case SoftwareEdition.TorteRex:
                return ServiceSoftwareEdition.TorteRex;
            case SoftwareEdition.DragTime:
                return ServiceSoftwareEdition.DragTime;
            case SoftwareEdition.RaceStarter:
                return ServiceSoftwareEdition.RaceStarter;
            case SoftwareEdition.SoloPlus:
                return ServiceSoftwareEdition.SoloPlus;
            case SoftwareEdition.SoloTime:
                return ServiceSoftwareEdition.SoloTime;
            case SoftwareEdition.DragQuick:
                return ServiceSoftwareEdition.DragQuick;
            case SoftwareEdition.Alpha:
                return ServiceSoftwareEdition.Alpha;
            // Any value not listed, for example an integer cast to the model enum, yields
            // default(ServiceSoftwareEdition), which is the value 0 of the service enum, not an
            // error.
            default:
                return default;
        }
    }
}
