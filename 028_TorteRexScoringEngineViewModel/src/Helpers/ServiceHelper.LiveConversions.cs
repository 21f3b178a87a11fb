/*
 * Converts scoring-engine view models and enums into the live objects and enums of the
 * device-center service: practice sessions with their laps, estimated positions with a chosen
 * seeding result, GPS maps built from course and timeline shapes, and GPS driver positions. Every
 * converter builds fresh output lists and copies or formats each field, so the result holds no
 * references to the source collections. The practice, estimated-position and GPS-vehicle
 * converters iterate a ToArray snapshot, while the GPS map converters walk their collections
 * directly. Two helpers read ScoringEngineGlobal to decide whether the service has live
 * connections and which live state applies. No call order is required between the methods.
 */
using TorteRex.TimingEngine.Enums;
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ServiceHelper
    {
        /// <summary>
        /// Maps each of the seven shared color names one for one, for example RackColor.Blue to
        /// TransponderRentalColor.Blue; a null input or any RackColor value not listed below falls
        /// out of the switch and returns null.
        /// </summary>
        public static TransponderRentalColor? ConvertServiceRackColorToTransponderRentalColor(RackColor? rackColor)
        {
            // A null input returns here before the switch, so the switch only ever sees a value.
            if (rackColor == null)
                return null;

            switch (rackColor)
            {
                case RackColor.Black:
                    {
                        return TransponderRentalColor.Black;
                    }
                case RackColor.Blue:
                    {
                        return TransponderRentalColor.Blue;
                    }
                case RackColor.Green:
                    {
                        return TransponderRentalColor.Green;
                    }
                case RackColor.Orange:
                    {
                        return TransponderRentalColor.Orange;
                    }
                case RackColor.Red:
                    {
                        return TransponderRentalColor.Red;
                    }
                case RackColor.White:
                    {
                        return TransponderRentalColor.White;
                    }
                case RackColor.Yellow:
                    {
                        return TransponderRentalColor.Yellow;
                    }
            }

            //handle nulls and unhandled RackColors
            return null;
        }

        /// <summary>
        /// Both enums are named RoundType, so every case is fully qualified to tell the model enum
        /// from the device-center one. Six round types are mapped by name, for example Model
        /// Qualifier becomes DeviceCenter Qualifier; null or any other model value returns null.
        /// </summary>
        public static TorteRex.DeviceCenter.Objects.Enums.RoundType? ConvertModelRoundTypeToServiceRoundType(TorteRex.ScoringEngine.Model.Enums.RoundType? roundType)
        {
            if (roundType == null)
                return null;

            switch (roundType)
            {
                case TorteRex.ScoringEngine.Model.Enums.RoundType.Practice:
                    {
                        return TorteRex.DeviceCenter.Objects.Enums.RoundType.Practice;
                    }
                case TorteRex.ScoringEngine.Model.Enums.RoundType.Final:
                    {
                        return TorteRex.DeviceCenter.Objects.Enums.RoundType.Final;
                    }
                case TorteRex.ScoringEngine.Model.Enums.RoundType.Qualifier:
                    {
                        return TorteRex.DeviceCenter.Objects.Enums.RoundType.Qualifier;
                    }
                case TorteRex.ScoringEngine.Model.Enums.RoundType.Semifinal:
                    {
                        return TorteRex.DeviceCenter.Objects.Enums.RoundType.Semifinal;
                    }
                case TorteRex.ScoringEngine.Model.Enums.RoundType.Round16:
                    {
                        return TorteRex.DeviceCenter.Objects.Enums.RoundType.Round16;
                    }
                case TorteRex.ScoringEngine.Model.Enums.RoundType.Round8:
                    {
                        return TorteRex.DeviceCenter.Objects.Enums.RoundType.Round8;
                    }
            }

            //handle nulls and unhandled RoundTypes
            return null;
        }

        /// <summary>
        /// Returns true only when the manager exists, its service module exists and is active, and
        /// that module holds a non-null, non-empty DeviceConnections collection. The checks run in
        /// this order because each one guards the dereference in the next, so a missing manager or
        /// module yields false instead of a NullReferenceException.
        /// </summary>
        private static bool IsServiceHostingConnections()
        {
            if (ScoringEngineGlobal.DeviceCenterManager == null)
                return false;

            if (ScoringEngineGlobal.DeviceCenterManager.ServiceModule == null)
                return false;

            if (!ScoringEngineGlobal.DeviceCenterManager.ServiceModule.IsActive)
                return false;

            if (ScoringEngineGlobal.DeviceCenterManager.ServiceModule.DeviceConnections == null)
                return false;

            if (ScoringEngineGlobal.DeviceCenterManager.ServiceModule.DeviceConnections.Count == 0)
                return false;

            return true;
        }

        /// <summary>
        /// A running practice takes precedence: it yields Practice even when an event is also
        /// selected. Otherwise a missing selected event gives Inactive, and any selected event
        /// gives Race.
        /// </summary>
        private static LiveState GetLiveState()
        {
            if (ScoringEngineGlobal.IsPracticeRunning)
            {
                return LiveState.Practice;
            }

            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                return LiveState.Inactive;
            }

            return LiveState.Race;
        }

        /// <summary>
        /// Builds one LivePracticeSession per view model, in snapshot order, by copying identity,
        /// colors, sensor values, statistics and sector data, formatting some fields as display
        /// strings, then attaching at most PRACTICE_LAP_TRANSMIT_LIMIT laps. Passing a null
        /// collection makes ToArray throw ArgumentNullException.
        /// </summary>
        private static List<LivePracticeSession> ConvertPracticeSessionViewModelsToLivePracticeSessions(ObservableCollection<PracticeSessionLiveViewModel> practiceSessionLiveViewModels)
        {

            List<LivePracticeSession> livePracticeSessions = new List<LivePracticeSession>();

            // ToArray takes a copy, so changes made to the observable collection during the loop
            // do not invalidate the enumerator.
            foreach (var psvm in practiceSessionLiveViewModels.ToArray())
            {
                LivePracticeSession newLivePracticeSession = new LivePracticeSession();
                newLivePracticeSession.LID = psvm.PracticeSessionLID;
                newLivePracticeSession.Number = psvm.Number;
                newLivePracticeSession.PrimaryColor = psvm.PrimaryColor;
                newLivePracticeSession.SecondaryColor = psvm.SecondaryColor;
                newLivePracticeSession.DriverName = psvm.DriverName;
                newLivePracticeSession.TransponderDisplay = psvm.TransponderDisplay;
                newLivePracticeSession.RaceClassColor = psvm.RaceClassColor;
                newLivePracticeSession.RaceClassName = psvm.RaceClassName;
                // Missing signal strength or hit counts are sent as 0, so a receiver sees no
                // difference between an absent reading and a real zero.
                newLivePracticeSession.SignalStrength = psvm.SignalStrength == null ? 0 : (long)psvm.SignalStrength;
                newLivePracticeSession.NumberOfHits = psvm.NumberOfHits == null ? 0 : (long)psvm.NumberOfHits;
                newLivePracticeSession.Voltage = psvm.LastVoltage;
                newLivePracticeSession.TemperatureCelcius = psvm.LastTemperatureCelcius;
                // FastestLap goes out as a seconds string with three decimals, while AverageLap
                // and the other lap statistics below pass through unchanged.
                newLivePracticeSession.FastestLap = DisplayHelper.ToSecondsString(psvm.FastestLap, 3, "");
                newLivePracticeSession.AverageLap = psvm.AverageLap;
                newLivePracticeSession.Top5Average = psvm.Top5Average;
                newLivePracticeSession.Top10Average = psvm.Top10Average;
                newLivePracticeSession.Top15Average = psvm.Top15Average;
                newLivePracticeSession.Top2Consecutive = psvm.Top2Consecutive;
                newLivePracticeSession.Top3Consecutive = psvm.Top3Consecutive;
                newLivePracticeSession.StandardDeviation = psvm.StandardDeviation;
                newLivePracticeSession.ConsistencyPercent = psvm.ConsistencyPercent;
                // A missing speed-trap reading becomes an empty string. Otherwise the KPH value is
                // converted to the global MeasurementUnitType and the unit suffix from
                // MeasurementUnitTypeSpeedDisplay is appended, so the field holds display text
                // rather than a number.
                newLivePracticeSession.LastSpeedTrapKPH = psvm.LastSpeedTrapKPH == null ? string.Empty : SpeedHelper.DisplayMeasurementUnitsPerHour(psvm.LastSpeedTrapKPH, ScoringEngineGlobal.MeasurementUnitType) + DisplayHelper.MeasurementUnitTypeSpeedDisplay();
                newLivePracticeSession.FastestRaceLineKPH = psvm.FastestRaceLineKPH == null ? string.Empty : SpeedHelper.DisplayMeasurementUnitsPerHour(psvm.FastestRaceLineKPH, ScoringEngineGlobal.MeasurementUnitType) + DisplayHelper.MeasurementUnitTypeSpeedDisplay();
                // Twenty sector slots, S1 to S20, are copied one for one as a last-lap value and
                // an active flag. Adding a sector means adding a pair here as well.
                newLivePracticeSession.S1LastLap = psvm.S1LastLap;
                newLivePracticeSession.S1IsActive = psvm.S1IsActive;
                newLivePracticeSession.S2LastLap = psvm.S2LastLap;
                newLivePracticeSession.S2IsActive = psvm.S2IsActive;
                newLivePracticeSession.S3LastLap = psvm.S3LastLap;
                newLivePracticeSession.S3IsActive = psvm.S3IsActive;
                newLivePracticeSession.S4LastLap = psvm.S4LastLap;
                newLivePracticeSession.S4IsActive = psvm.S4IsActive;
                newLivePracticeSession.S5LastLap = psvm.S5LastLap;
                newLivePracticeSession.S5IsActive = psvm.S5IsActive;
                newLivePracticeSession.S6LastLap = psvm.S6LastLap;
                newLivePracticeSession.S6IsActive = psvm.S6IsActive;
                newLivePracticeSession.S7LastLap = psvm.S7LastLap;
                newLivePracticeSession.S7IsActive = psvm.S7IsActive;
                newLivePracticeSession.S8LastLap = psvm.S8LastLap;
                newLivePracticeSession.S8IsActive = psvm.S8IsActive;
                newLivePracticeSession.S9LastLap = psvm.S9LastLap;
                newLivePracticeSession.S9IsActive = psvm.S9IsActive;
                newLivePracticeSession.S10LastLap = psvm.S10LastLap;
                newLivePracticeSession.S10IsActive = psvm.S10IsActive;
                newLivePracticeSession.S11LastLap = psvm.S11LastLap;
                newLivePracticeSession.S11IsActive = psvm.S11IsActive;
                newLivePracticeSession.S12LastLap = psvm.S12LastLap;
                newLivePracticeSession.S12IsActive = psvm.S12IsActive;
                newLivePracticeSession.S13LastLap = psvm.S13LastLap;
                newLivePracticeSession.S13IsActive = psvm.S13IsActive;
                newLivePracticeSession.S14LastLap = psvm.S14LastLap;
                newLivePracticeSession.S14IsActive = psvm.S14IsActive;
                newLivePracticeSession.S15LastLap = psvm.S15LastLap;
                newLivePracticeSession.S15IsActive = psvm.S15IsActive;
                newLivePracticeSession.S16LastLap = psvm.S16LastLap;
                newLivePracticeSession.S16IsActive = psvm.S16IsActive;
                newLivePracticeSession.S17LastLap = psvm.S17LastLap;
                newLivePracticeSession.S17IsActive = psvm.S17IsActive;
                newLivePracticeSession.S18LastLap = psvm.S18LastLap;
                newLivePracticeSession.S18IsActive = psvm.S18IsActive;
                newLivePracticeSession.S19LastLap = psvm.S19LastLap;
                newLivePracticeSession.S19IsActive = psvm.S19IsActive;
                newLivePracticeSession.S20LastLap = psvm.S20LastLap;
                newLivePracticeSession.S20IsActive = psvm.S20IsActive;
                newLivePracticeSession.JokerLanePassedCount = psvm.JokerLanePassedCount;
                newLivePracticeSession.JokerLaneIsActive = psvm.IsJokerLanePassed;
                newLivePracticeSession.PitLaneTime = psvm.PitLaneTime;
                // Pit-lane activity is inferred from whether an order number is present rather
                // than read from a flag.
                newLivePracticeSession.PitLaneIsActive = psvm.PitLaneOrderNumberActive != null;
                newLivePracticeSession.NumberOfLaps = (int)psvm.CompletedLaps;
                // Session length is formatted as a seconds string with three decimals, the same as
                // FastestLap, but through the four-argument overload of ToSecondsString.
                newLivePracticeSession.SessionLength = DisplayHelper.ToSecondsString(psvm.CompletedTime, 3, false, false);
                newLivePracticeSession.Overall = psvm.Overall;

                var LivePracticeSessionLaps = new List<LivePracticeSessionLap>();

                // Laps are taken in the order PracticeLapLiveViewModels holds them, and this
                // collection is not snapshotted. With a limit of L and 120 laps, only the first L
                // in that order are sent.
                foreach (var l in psvm.PracticeLapLiveViewModels)
                {
                    LivePracticeSessionLap livePracticeSessionLap = new LivePracticeSessionLap();
                    livePracticeSessionLap.IsValidLap = l.IsValid;
                    livePracticeSessionLap.LapNumber = l.LapNumber;
                    livePracticeSessionLap.LapTimeSeconds = l.LapTimeSeconds;
                    // Pace is a display string built by RaceResult from the lap's pace lap count
                    // and pace total time.
                    livePracticeSessionLap.Pace = DisplayHelper.RaceResult(false, l.PaceLaps, l.PaceTotalTimeSeconds, false, false, false, null, true);

                    LivePracticeSessionLaps.Add(livePracticeSessionLap);

                    // The count is checked after each Add, so the list stops at exactly the limit.
                    // Because the check uses >=, a limit of zero or less still sends one lap: the
                    // first Add makes the count 1 and the loop breaks.
                    if (LivePracticeSessionLaps.Count >= PRACTICE_LAP_TRANSMIT_LIMIT)
                        break; //cancel the prep
                }

                newLivePracticeSession.LivePracticeSessionLaps = LivePracticeSessionLaps;

                livePracticeSessions.Add(newLivePracticeSession);
            }
            return livePracticeSessions;
        }

        /// <summary>
        /// Only SwitchMode maps to ContinuationTime. RoundMode and any other practice mode, through
        /// the default branch, map to SetTime.
        /// </summary>
        private static PracticeTimeSyncState ConvertPracticeModeToLivePracticeTimeSyncState(TorteRex.ScoringEngine.ViewModel.Enums.PracticeMode practiceMode)
        {
            switch (practiceMode)
            {
                case TorteRex.ScoringEngine.ViewModel.Enums.PracticeMode.RoundMode:
                    {
                        return PracticeTimeSyncState.SetTime;
                    }
                case TorteRex.ScoringEngine.ViewModel.Enums.PracticeMode.SwitchMode:
                    {
                        return PracticeTimeSyncState.ContinuationTime;
                    }
                default:
                    {
                        return PracticeTimeSyncState.SetTime;
                    }
            }
        }

        /// <summary>
        /// Inverse of the rack-to-rental mapping above, covering the same seven colors, so a listed
        /// color survives a round trip unchanged. Null or any unlisted rental color returns null.
        /// </summary>
        private static RackColor? ConvertTransponderRentalColorToServiceRackColor(TransponderRentalColor? rackColor)
        {
            if (rackColor == null)
                return null;

            switch (rackColor)
            {
                case TransponderRentalColor.Black:
                    {
                        return RackColor.Black;
                    }
                case TransponderRentalColor.Blue:
                    {
                        return RackColor.Blue;
                    }
                case TransponderRentalColor.Green:
                    {
                        return RackColor.Green;
                    }
                case TransponderRentalColor.Orange:
                    {
                        return RackColor.Orange;
                    }
                case TransponderRentalColor.Red:
                    {
                        return RackColor.Red;
                    }
                case TransponderRentalColor.White:
                    {
                        return RackColor.White;
                    }
                case TransponderRentalColor.Yellow:
                    {
                        return RackColor.Yellow;
                    }
            }

            //handle nulls and unhandled RackColors
            return null;
        }

        /// <summary>
        /// Emits one LiveEstimatedPosition for each visible view model, in snapshot order, and
        /// drops hidden ones entirely. The seven visibility flags are passed through unchanged to
        /// GetBestSeedingResult for every entry, so all entries in one call report the same kind of
        /// seeding result.
        /// </summary>
        private static List<LiveEstimatedPosition> ConvertEventEstimatedPositionViewModelsToLiveEstimatedPositions(bool isPracticeBestResultVisible, bool isPracticeBestTop2ConsecutiveVisible, bool isPracticeBestTop3ConsecutiveVisible, bool isPracticeBestTop5AverageVisible, bool isPracticeBestFastestLapVisible, bool isQualifyingBestResultVisible, bool isQualifyingCurrentRoundResultVisible, ObservableCollection<EventEstimatedPositionViewModel> eventEstimatedPositionViewModels)
        {
            List<LiveEstimatedPosition> liveEstimatedPositions = new List<LiveEstimatedPosition>();

            // Iterates a ToArray copy so that changes to the observable collection during
            // conversion do not break the loop.
            foreach (var ee in eventEstimatedPositionViewModels.ToArray())
            {
                if (ee.IsVisible)
                {
                    LiveEstimatedPosition liveEstimatedPosition = new LiveEstimatedPosition();
                    liveEstimatedPosition.DriverLID = ee.EventRegistration.DriverLID;
                    // IsInRace is true whenever the entry has a race-entry view model attached,
                    // whatever that entry's state is.
                    liveEstimatedPosition.IsInRace = ee.RaceEntryLiveViewModel != null;
                    liveEstimatedPosition.Position = ee.Position;
                    liveEstimatedPosition.PositionChange = ee.PositionChange;
                    liveEstimatedPosition.PermanentNumber = ee.PermanentNumber;
                    liveEstimatedPosition.PrimaryColor = ee.PrimaryColor;
                    liveEstimatedPosition.SecondaryColor = ee.SecondaryColor;
                    liveEstimatedPosition.DriverName = ee.DriverName;
                    liveEstimatedPosition.BestSeedingResult = GetBestSeedingResult(isPracticeBestResultVisible, isPracticeBestTop2ConsecutiveVisible, isPracticeBestTop3ConsecutiveVisible, isPracticeBestTop5AverageVisible, isPracticeBestFastestLapVisible, isQualifyingBestResultVisible, isQualifyingCurrentRoundResultVisible, ee);
                    liveEstimatedPosition.Points = ee.Points;
                    liveEstimatedPosition.PointBreakdown = ee.PointBreakdown;
                    liveEstimatedPosition.TieBreaker = ee.TieBreaker;

                    liveEstimatedPositions.Add(liveEstimatedPosition);
                }
            }

            return liveEstimatedPositions;
        }

        /// <summary>
        /// The first true flag in a fixed order picks the result: practice best result, then best
        /// top-2 consecutive, top-3 consecutive, top-5 average, fastest lap, then qualifying best
        /// result, then qualifying current round. For example, if both the top-3 and fastest-lap
        /// flags are true, the top-3 string is returned. When no flag is set, the result is an
        /// empty string.
        /// </summary>
        private static string GetBestSeedingResult(bool isPracticeBestResultVisible, bool isPracticeBestTop2ConsecutiveVisible, bool isPracticeBestTop3ConsecutiveVisible, bool isPracticeBestTop5AverageVisible, bool isPracticeBestFastestLapVisible, bool isQualifyingBestResultVisible, bool isQualifyingCurrentRoundResultVisible, EventEstimatedPositionViewModel eventEstimatedPositionViewModel)
        {
            if (isPracticeBestResultVisible)
            {
                // The best-result branches replace a null with "N/A". The top-2, top-3, top-5 and
                // fastest-lap branches below return their property as it is, null included.
                return eventEstimatedPositionViewModel.BestResultWithRoundTypeOrderNumber ?? "N/A";
            }
            else if (isPracticeBestTop2ConsecutiveVisible)
            {
                return eventEstimatedPositionViewModel.BestTop2ConsecutiveWithRoundTypeOrderNumber;
            }
            else if (isPracticeBestTop3ConsecutiveVisible)
            {
                return eventEstimatedPositionViewModel.BestTop3ConsecutiveWithRoundTypeOrderNumber;
            }
            else if (isPracticeBestTop5AverageVisible)
            {
                return eventEstimatedPositionViewModel.BestTop5AverageWithRoundTypeOrderNumber;
            }
            else if (isPracticeBestFastestLapVisible)
            {
                return eventEstimatedPositionViewModel.BestFastestLapWithRoundTypeOrderNumber;
            }
            else if (isQualifyingBestResultVisible)
            {
                // Qualifying best result reads the same property as the practice best-result
                // branch, so the two flags produce identical text.
                return eventEstimatedPositionViewModel.BestResultWithRoundTypeOrderNumber ?? "N/A";
            }
            else if (isQualifyingCurrentRoundResultVisible)
            {
                // The current-round choice uses BestResult, which is the variant without the round
                // type and order number.
                return eventEstimatedPositionViewModel.BestResult ?? "N/A";
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds a single map for the selected track. TrackName is null when no track is selected,
        /// because of the ?. operator. Each course becomes a Segment object and each timeline a
        /// Timeline object, and each object carries a web color, an opacity, a thickness and its
        /// copied latitude and longitude points. These collections are enumerated directly, so they
        /// must not change while the conversion runs.
        /// </summary>
        private static LiveGPSMap ConvertGPSCourseViewModelsGPSTimelineViewModelsToLiveGPSMap(ObservableCollection<GPSCourseViewModel> gpsCourseViewModels, ObservableCollection<GPSTimelineViewModel> gpsTimelineViewModels)
        {
            var liveGPSMap = new LiveGPSMap();

            liveGPSMap.TrackName = ScoringEngineGlobal.SelectedTrack?.Name;

            var liveGPSMapObjects = new List<LiveGPSMapObject>();

            foreach (var gpsCourseViewModel in gpsCourseViewModels)
            {
                var liveGPSMapObject = new LiveGPSMapObject();
                liveGPSMapObject.LID = gpsCourseViewModel.LID;
                liveGPSMapObject.Name = gpsCourseViewModel.Name;
                liveGPSMapObject.LiveGPSMapObjectType = LiveGPSMapObjectType.Segment;
                // XAML color strings are converted to their web form with a leading hash before
                // they are sent.
                liveGPSMapObject.Color = ColorHelper.ConvertFromXAMLToWebWithHash(gpsCourseViewModel.Color);
                liveGPSMapObject.Opacity = gpsCourseViewModel.Opacity;
                liveGPSMapObject.Thickness = gpsCourseViewModel.Thickness;

                var liveGPSMapObjectPoints = new List<LiveGPSMapObjectPoint>();

                // Points keep their source order, so the receiver can draw the shape by joining
                // consecutive points.
                foreach (var p in gpsCourseViewModel.TrackGPSObjectPoints)
                {
                    var liveGPSMapObjectPoint = new LiveGPSMapObjectPoint();
                    liveGPSMapObjectPoint.Latitude = p.Latitude;
                    liveGPSMapObjectPoint.Longitude = p.Longitude;

                    liveGPSMapObjectPoints.Add(liveGPSMapObjectPoint);
                }

                liveGPSMapObject.LiveGPSMapObjectPoints = liveGPSMapObjectPoints;

                liveGPSMapObjects.Add(liveGPSMapObject);
            }

            // Timelines are appended after all courses, so the object list always lists every
            // segment before any timeline.
            foreach (var gpsTimelineViewModel in gpsTimelineViewModels)
            {
                var liveGPSMapObject = new LiveGPSMapObject();
                liveGPSMapObject.LID = gpsTimelineViewModel.LID;
                liveGPSMapObject.Name = gpsTimelineViewModel.Name;
                liveGPSMapObject.LiveGPSMapObjectType = LiveGPSMapObjectType.Timeline;
                liveGPSMapObject.Color = ColorHelper.ConvertFromXAMLToWebWithHash(gpsTimelineViewModel.Color);
                liveGPSMapObject.Opacity = gpsTimelineViewModel.Opacity;
                liveGPSMapObject.Thickness = gpsTimelineViewModel.Thickness;

                var liveGPSMapObjectPoints = new List<LiveGPSMapObjectPoint>();

                foreach (var p in gpsTimelineViewModel.TrackGPSObjectPoints)
                {
                    var liveGPSMapObjectPoint = new LiveGPSMapObjectPoint();
                    liveGPSMapObjectPoint.Latitude = p.Latitude;
                    liveGPSMapObjectPoint.Longitude = p.Longitude;

                    liveGPSMapObjectPoints.Add(liveGPSMapObjectPoint);
                }

                liveGPSMapObject.LiveGPSMapObjectPoints = liveGPSMapObjectPoints;

                liveGPSMapObjects.Add(liveGPSMapObject);
            }

            liveGPSMap.LiveGPSMapObjects = liveGPSMapObjects;

            return liveGPSMap;
        }

        /// <summary>
        /// Overload for replay view models, chosen by its parameter types. It produces the same map
        /// shape as the overload above: the selected track name, segments first, then timelines,
        /// with the same color conversion and point copying.
        /// </summary>
        private static LiveGPSMap ConvertGPSCourseViewModelsGPSTimelineViewModelsToLiveGPSMap(ObservableCollection<ReplayGPSCourseViewModel> replayGPSCourseViewModels, ObservableCollection<ReplayGPSTimelineViewModel> replayGPSTimelineViewModels)
        {
            var liveGPSMap = new LiveGPSMap();

            liveGPSMap.TrackName = ScoringEngineGlobal.SelectedTrack?.Name;

            var liveGPSMapObjects = new List<LiveGPSMapObject>();

            foreach (var gpsCourseViewModel in replayGPSCourseViewModels)
            {
                var liveGPSMapObject = new LiveGPSMapObject();
                liveGPSMapObject.LID = gpsCourseViewModel.LID;
                liveGPSMapObject.Name = gpsCourseViewModel.Name;
                liveGPSMapObject.LiveGPSMapObjectType = LiveGPSMapObjectType.Segment;
                liveGPSMapObject.Color = ColorHelper.ConvertFromXAMLToWebWithHash(gpsCourseViewModel.Color);
                liveGPSMapObject.Opacity = gpsCourseViewModel.Opacity;
                liveGPSMapObject.Thickness = gpsCourseViewModel.Thickness;

                var liveGPSMapObjectPoints = new List<LiveGPSMapObjectPoint>();

                foreach (var p in gpsCourseViewModel.TrackGPSObjectPoints)
                {
                    var liveGPSMapObjectPoint = new LiveGPSMapObjectPoint();
                    liveGPSMapObjectPoint.Latitude = p.Latitude;
                    liveGPSMapObjectPoint.Longitude = p.Longitude;

                    liveGPSMapObjectPoints.Add(liveGPSMapObjectPoint);
                }

                liveGPSMapObject.LiveGPSMapObjectPoints = liveGPSMapObjectPoints;

                liveGPSMapObjects.Add(liveGPSMapObject);
            }

            // As in the live overload, timelines follow every course segment in the resulting
            // list.
            foreach (var gpsTimelineViewModel in replayGPSTimelineViewModels)
            {
                var liveGPSMapObject = new LiveGPSMapObject();
                liveGPSMapObject.LID = gpsTimelineViewModel.LID;
                liveGPSMapObject.Name = gpsTimelineViewModel.Name;
                liveGPSMapObject.LiveGPSMapObjectType = LiveGPSMapObjectType.Timeline;
                liveGPSMapObject.Color = ColorHelper.ConvertFromXAMLToWebWithHash(gpsTimelineViewModel.Color);
                liveGPSMapObject.Opacity = gpsTimelineViewModel.Opacity;
                liveGPSMapObject.Thickness = gpsTimelineViewModel.Thickness;

                var liveGPSMapObjectPoints = new List<LiveGPSMapObjectPoint>();

                foreach (var p in gpsTimelineViewModel.TrackGPSObjectPoints)
                {
                    var liveGPSMapObjectPoint = new LiveGPSMapObjectPoint();
                    liveGPSMapObjectPoint.Latitude = p.Latitude;
                    liveGPSMapObjectPoint.Longitude = p.Longitude;

                    liveGPSMapObjectPoints.Add(liveGPSMapObjectPoint);
                }

                liveGPSMapObject.LiveGPSMapObjectPoints = liveGPSMapObjectPoints;

                liveGPSMapObjects.Add(liveGPSMapObject);
            }

            liveGPSMap.LiveGPSMapObjects = liveGPSMapObjects;

            return liveGPSMap;
        }

        /// <summary>
        /// Produces one LiveGPSDriver for each vehicle that has at least one GPS record, in
        /// snapshot order. Latitude, longitude and timestamp come from the last record in the
        /// sequence, while speed comes from the vehicle itself. Vehicles with no records are
        /// omitted rather than sent with empty coordinates.
        /// </summary>
        private static List<LiveGPSDriver> ConvertGPSVehicleViewModelsToLiveGPSDrivers(ObservableCollection<GPSVehicleViewModel> gpsVehicleViewModels)
        {
            List<LiveGPSDriver> liveGPSDrivers = new List<LiveGPSDriver>();

            foreach (var gpsVehicleViewModel in gpsVehicleViewModels.ToArray())
            {
                // The null test runs first, so a vehicle with a null record collection is skipped
                // instead of throwing inside Count.
                if (gpsVehicleViewModel.GPSRecordViewModels != null && gpsVehicleViewModel.GPSRecordViewModels.Count() != 0)
                {
                    LiveGPSDriver liveGPSDriver = new LiveGPSDriver();
                    liveGPSDriver.RaceEntryLID = gpsVehicleViewModel.RaceEntryLID;
                    liveGPSDriver.TransponderNumber = gpsVehicleViewModel.TransponderNumber;
                    liveGPSDriver.Latitude = gpsVehicleViewModel.GPSRecordViewModels.Last().Latitude;
                    liveGPSDriver.Longitude = gpsVehicleViewModel.GPSRecordViewModels.Last().Longitude;
                    liveGPSDriver.SpeedKPH = gpsVehicleViewModel.SpeedKPH;
                    // The last record's UTC microsecond stamp is converted to a local DateTime
                    // before it is sent.
                    liveGPSDriver.Timestamp = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(gpsVehicleViewModel.GPSRecordViewModels.Last().MicrosecondsUTC);
                    liveGPSDriver.PermanentNumber = gpsVehicleViewModel.PermanentNumber;
                    // Driver colors get the same XAML-to-web conversion with a leading hash as the
                    // map objects.
                    liveGPSDriver.PrimaryColor = ColorHelper.ConvertFromXAMLToWebWithHash(gpsVehicleViewModel.PrimaryColor);
                    liveGPSDriver.SecondaryColor = ColorHelper.ConvertFromXAMLToWebWithHash(gpsVehicleViewModel.SecondaryColor);
                    liveGPSDriver.Name = gpsVehicleViewModel.DriverName;
                    liveGPSDrivers.Add(liveGPSDriver);
                }
            }
            return liveGPSDrivers;
        }
    }
}
