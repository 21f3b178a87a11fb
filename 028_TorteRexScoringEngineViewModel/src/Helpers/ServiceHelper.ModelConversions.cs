/*
 * Converts scoring-engine view models and data-model records into the list and object types
 * defined in the DeviceCenter, Broadcasting and Cloud namespaces, by building new objects and
 * copying fields across. Each method is a private static member of ServiceHelper that takes its
 * input, fills a new list in input order and returns it; the race-entry conversion calls the lap
 * conversion for each entry. Several conversions read shared global state: the permanent-number
 * choice depends on ScoringEngineGlobal.SelectedEvent, and the driver conversion queries
 * ScoringEngineGlobal.DataManager. Null handling is not uniform: some methods return an empty list
 * for a null argument, while the event and practice-lap conversions enumerate their argument
 * directly and need it non-null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using TorteRex.Broadcasting.Objects.Methods;
using TorteRex.Cloud.Objects.Methods;
using TorteRex.DeviceCenter.Objects.Enums;
using Concurrent = System.Collections.Concurrent;
using Event = TorteRex.DeviceCenter.Objects.Methods.Event;
using DriverRaceClassTransponder = TorteRex.DeviceCenter.Objects.Methods.DriverRaceClassTransponder;
using EventDriverRaceClassTransponderRental = TorteRex.DeviceCenter.Objects.Methods.EventDriverRaceClassTransponderRental;
using PracticeLap = TorteRex.DeviceCenter.Objects.Methods.PracticeLap;
using Country = TorteRex.ScoringEngine.Model.Country;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class ServiceHelper
    {
        /// <summary>
        /// Builds one LiveGPSDriver per replay vehicle that has at least one GPS record and a race
        /// entry; vehicles failing either test are left out, so the result can be shorter than the
        /// input or empty. Position and timestamp come from the vehicle's latest GPS record, taken
        /// as the last element of its record collection.
        /// </summary>
        private static List<LiveGPSDriver> ConvertGPSVehicleViewModelsToLiveGPSDrivers(ObservableCollection<ReplayGPSVehicleViewModel> replayGPSVehicleViewModels)
        {
            List<LiveGPSDriver> liveGPSDrivers = new List<LiveGPSDriver>();

            // The loop runs over this array copy, so items added to or removed from the observable
            // collection after this point do not change what is converted.
            ReplayGPSVehicleViewModel[] arrayCopy = replayGPSVehicleViewModels.ToArray();

            foreach (ReplayGPSVehicleViewModel replayGPSVehicleViewModel in arrayCopy)
            {
                // Vehicles with no records are skipped here because the Last() calls below throw
                // on an empty sequence.
                if (replayGPSVehicleViewModel.GPSRecordViewModels != null &&
                    replayGPSVehicleViewModel.GPSRecordViewModels.Count() > 0)
                {
                    // RaceEntryLID is nullable, and the explicit long cast below throws when it
                    // has no value, so vehicles without a race entry are skipped.
                    if (replayGPSVehicleViewModel.RaceEntryLID != null)
                    {
                        LiveGPSDriver liveGPSDriver = new LiveGPSDriver();
                        liveGPSDriver.RaceEntryLID = (long)replayGPSVehicleViewModel.RaceEntryLID;
                        liveGPSDriver.TransponderNumber = replayGPSVehicleViewModel.TransponderNumber;
                        // Latitude, longitude and timestamp each call Last() on the same
                        // collection, so they describe one record only while that collection is
                        // not changed between the calls.
                        liveGPSDriver.Latitude = replayGPSVehicleViewModel.GPSRecordViewModels.Last().Latitude;
                        liveGPSDriver.Longitude = replayGPSVehicleViewModel.GPSRecordViewModels.Last().Longitude;
                        // Speed is read from the vehicle view model itself, not from the GPS
                        // record whose position is sent.
                        liveGPSDriver.SpeedKPH = replayGPSVehicleViewModel.SpeedKPH;

                        // The record stores microseconds in UTC; TimeHelper turns that into a
                        // local DateTime for the outgoing object.
                        liveGPSDriver.Timestamp =
                            TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(replayGPSVehicleViewModel
                                .GPSRecordViewModels.Last().MicrosecondsUTC);

                        liveGPSDriver.PermanentNumber = replayGPSVehicleViewModel.PermanentNumber;
                        // Both colors pass through ColorHelper.ConvertFromXAMLToWebWithHash rather
                        // than being copied as stored on the view model.
                        liveGPSDriver.PrimaryColor =
                            ColorHelper.ConvertFromXAMLToWebWithHash(replayGPSVehicleViewModel.PrimaryColor);
                        liveGPSDriver.SecondaryColor =
                            ColorHelper.ConvertFromXAMLToWebWithHash(replayGPSVehicleViewModel.SecondaryColor);
                        liveGPSDriver.Name = replayGPSVehicleViewModel.DriverName;

                        liveGPSDrivers.Add(liveGPSDriver);
                    }
                }
            }


            return liveGPSDrivers;
        }

        /// <summary>
        /// Builds one LiveRaceEntry for every race entry, with no filtering, so the output has the
        /// same count and order as the snapshot taken below. Each entry also carries its recent
        /// laps, produced by ConvertRaceLapLiveViewModelsToLiveRaceEntryLaps.
        /// </summary>
        private static List<LiveRaceEntry> ConvertRaceEntryLiveViewModelsToLiveRaceEntries(ObservableCollection<RaceEntryLiveViewModel> raceEntryLiveViewModels)
        {
            List<LiveRaceEntry> liveRaceEntries = new List<LiveRaceEntry>();

            // The entries are copied to an array first so the loop works on a fixed set of view
            // models.
            RaceEntryLiveViewModel[] arrayCopy = raceEntryLiveViewModels.ToArray();

            foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in arrayCopy)
            {
                LiveRaceEntry liveRaceEntry = new LiveRaceEntry();
                liveRaceEntry.RaceEntryLID = raceEntryLiveViewModel.RaceEntryLID;
                liveRaceEntry.Position = raceEntryLiveViewModel.Position;
                liveRaceEntry.FrequencyName = raceEntryLiveViewModel.FrequencyName;
                // The raw frequency color goes into the secondary slot, and the primary slot gets
                // a color computed from it by DisplayHelper.GetReadableForegroundColor.
                liveRaceEntry.FrequencyPrimaryColor = DisplayHelper.GetReadableForegroundColor(raceEntryLiveViewModel.FrequencyColor);
                liveRaceEntry.FrequencySecondaryColor = raceEntryLiveViewModel.FrequencyColor;
                liveRaceEntry.IsTopQualifyingRunIconVisible = raceEntryLiveViewModel.IsTopQualifyingRunIconVisible;

                // ManualNumber is nullable; when it has no value the default of its type is sent
                // instead of null.
                liveRaceEntry.ManualNumber = raceEntryLiveViewModel.ManualNumber.GetValueOrDefault();
                // With a selected event that uses permanent car numbers, the PermanentNumber
                // string is sent; otherwise the numeric CarNumber is turned into a string. For
                // example, CarNumber 7 and PermanentNumber "77" give "77" in that case and "7"
                // when no event is selected or the flag is off. The result depends on the global
                // selection at the moment of the call.
                liveRaceEntry.Number = (ScoringEngineGlobal.SelectedEvent != null && ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers ? raceEntryLiveViewModel.PermanentNumber : raceEntryLiveViewModel.CarNumber.ToString());
                liveRaceEntry.PrimaryColor = raceEntryLiveViewModel.PrimaryColor;
                liveRaceEntry.SecondaryColor = raceEntryLiveViewModel.SecondaryColor;
                liveRaceEntry.IsDriverTransponderCheckedIn = raceEntryLiveViewModel.IsDriverTransponderCheckedIn;
                liveRaceEntry.IsDriverStaggeredStartBegin = raceEntryLiveViewModel.IsDriverStaggeredStartBegin;
                liveRaceEntry.IsRacingStarted = raceEntryLiveViewModel.IsRacingStarted;
                liveRaceEntry.IsBroken = raceEntryLiveViewModel.IsBroken;
                liveRaceEntry.IsDisqualified = raceEntryLiveViewModel.IsDisqualified;
                liveRaceEntry.IsDidNotStart = raceEntryLiveViewModel.IsDidNotStart;
                liveRaceEntry.IsFalseStart = raceEntryLiveViewModel.IsFalseStart;
                liveRaceEntry.IsDidNotFinish = raceEntryLiveViewModel.IsDidNotFinish;
                liveRaceEntry.IsComplete = raceEntryLiveViewModel.IsComplete;
                liveRaceEntry.DriverLID = raceEntryLiveViewModel.DriverLID;
                liveRaceEntry.DriverName = raceEntryLiveViewModel.DriverName;
                liveRaceEntry.Hometown = raceEntryLiveViewModel.Hometown;
                // City and state come from the Analysis display properties of the view model.
                liveRaceEntry.CityName = raceEntryLiveViewModel.AnalysisCityDisplay;
                liveRaceEntry.StateName = raceEntryLiveViewModel.AnalysisStateDisplay;
                // The null-conditional operator makes a missing Country give null for both the
                // name and the three-letter abbreviation instead of throwing.
                liveRaceEntry.CountryName = raceEntryLiveViewModel.Country?.Name;
                liveRaceEntry.CountryAbbreviationThreeLetter = raceEntryLiveViewModel.Country?.AbbreviationThreeLetter;
                liveRaceEntry.LastDragRaceFinalElapsedTime = raceEntryLiveViewModel.LastDragRaceFinalElapsedTime;
                // Manufacturer and chassis manufacturer are likewise optional; only their names
                // are sent, and null when absent.
                liveRaceEntry.GlobalManufacturerName = raceEntryLiveViewModel.GlobalManufacturer?.Name;
                liveRaceEntry.GlobalChassisManufacturerName = raceEntryLiveViewModel.GlobalChassisManufacturer?.Name;
                liveRaceEntry.DialInTime = raceEntryLiveViewModel.DialInTime;
                liveRaceEntry.ReactionTime = raceEntryLiveViewModel.ReactionTime;
                liveRaceEntry.SixtyFootTime = raceEntryLiveViewModel.SixtyFootTime;
                liveRaceEntry.MidElapsedTime = raceEntryLiveViewModel.MidElapsedTime;
                liveRaceEntry.FinalElapsedTime = raceEntryLiveViewModel.FinalElapsedTime;
                liveRaceEntry.HoleShotTime = raceEntryLiveViewModel.HoleShotTime;
                // The lap count sent is the view model's SortLaps value.
                liveRaceEntry.Laps = raceEntryLiveViewModel.SortLaps;
                liveRaceEntry.LapTime = raceEntryLiveViewModel.LapTime;
                liveRaceEntry.SpeedTrapKPH = raceEntryLiveViewModel.SpeedTrapKPH;
                // The race-line speed sent is the fastest value the view model holds, not the
                // latest one.
                liveRaceEntry.RaceLineKPH = raceEntryLiveViewModel.FastestRaceLineKPH;
                // Sectors S1 to S20 are copied as pairs of last-lap value and active flag; the two
                // members of each pair must stay matched, and a sector added to one type needs a
                // matching pair on the other.
                liveRaceEntry.S1LastLap = raceEntryLiveViewModel.S1LastLap;
                liveRaceEntry.S1IsActive = raceEntryLiveViewModel.S1IsActive;
                liveRaceEntry.S2LastLap = raceEntryLiveViewModel.S2LastLap;
                liveRaceEntry.S2IsActive = raceEntryLiveViewModel.S2IsActive;
                liveRaceEntry.S3LastLap = raceEntryLiveViewModel.S3LastLap;
                liveRaceEntry.S3IsActive = raceEntryLiveViewModel.S3IsActive;
                liveRaceEntry.S4LastLap = raceEntryLiveViewModel.S4LastLap;
                liveRaceEntry.S4IsActive = raceEntryLiveViewModel.S4IsActive;
                liveRaceEntry.S5LastLap = raceEntryLiveViewModel.S5LastLap;
                liveRaceEntry.S5IsActive = raceEntryLiveViewModel.S5IsActive;
                liveRaceEntry.S6LastLap = raceEntryLiveViewModel.S6LastLap;
                liveRaceEntry.S6IsActive = raceEntryLiveViewModel.S6IsActive;
                liveRaceEntry.S7LastLap = raceEntryLiveViewModel.S7LastLap;
                liveRaceEntry.S7IsActive = raceEntryLiveViewModel.S7IsActive;
                liveRaceEntry.S8LastLap = raceEntryLiveViewModel.S8LastLap;
                liveRaceEntry.S8IsActive = raceEntryLiveViewModel.S8IsActive;
                liveRaceEntry.S9LastLap = raceEntryLiveViewModel.S9LastLap;
                liveRaceEntry.S9IsActive = raceEntryLiveViewModel.S9IsActive;
                liveRaceEntry.S10LastLap = raceEntryLiveViewModel.S10LastLap;
                liveRaceEntry.S10IsActive = raceEntryLiveViewModel.S10IsActive;
                liveRaceEntry.S11LastLap = raceEntryLiveViewModel.S11LastLap;
                liveRaceEntry.S11IsActive = raceEntryLiveViewModel.S11IsActive;
                liveRaceEntry.S12LastLap = raceEntryLiveViewModel.S12LastLap;
                liveRaceEntry.S12IsActive = raceEntryLiveViewModel.S12IsActive;
                liveRaceEntry.S13LastLap = raceEntryLiveViewModel.S13LastLap;
                liveRaceEntry.S13IsActive = raceEntryLiveViewModel.S13IsActive;
                liveRaceEntry.S14LastLap = raceEntryLiveViewModel.S14LastLap;
                liveRaceEntry.S14IsActive = raceEntryLiveViewModel.S14IsActive;
                liveRaceEntry.S15LastLap = raceEntryLiveViewModel.S15LastLap;
                liveRaceEntry.S15IsActive = raceEntryLiveViewModel.S15IsActive;
                liveRaceEntry.S16LastLap = raceEntryLiveViewModel.S16LastLap;
                liveRaceEntry.S16IsActive = raceEntryLiveViewModel.S16IsActive;
                liveRaceEntry.S17LastLap = raceEntryLiveViewModel.S17LastLap;
                liveRaceEntry.S17IsActive = raceEntryLiveViewModel.S17IsActive;
                liveRaceEntry.S18LastLap = raceEntryLiveViewModel.S18LastLap;
                liveRaceEntry.S18IsActive = raceEntryLiveViewModel.S18IsActive;
                liveRaceEntry.S19LastLap = raceEntryLiveViewModel.S19LastLap;
                liveRaceEntry.S19IsActive = raceEntryLiveViewModel.S19IsActive;
                liveRaceEntry.S20LastLap = raceEntryLiveViewModel.S20LastLap;
                liveRaceEntry.S20IsActive = raceEntryLiveViewModel.S20IsActive;
                // The SG1 to SG20 series follows the same pairing of last-lap value and active
                // flag as the S series above.
                liveRaceEntry.SG1LastLap = raceEntryLiveViewModel.SG1LastLap;
                liveRaceEntry.SG1IsActive = raceEntryLiveViewModel.SG1IsActive;
                liveRaceEntry.SG2LastLap = raceEntryLiveViewModel.SG2LastLap;
                liveRaceEntry.SG2IsActive = raceEntryLiveViewModel.SG2IsActive;
                liveRaceEntry.SG3LastLap = raceEntryLiveViewModel.SG3LastLap;
                liveRaceEntry.SG3IsActive = raceEntryLiveViewModel.SG3IsActive;
                liveRaceEntry.SG4LastLap = raceEntryLiveViewModel.SG4LastLap;
                liveRaceEntry.SG4IsActive = raceEntryLiveViewModel.SG4IsActive;
                liveRaceEntry.SG5LastLap = raceEntryLiveViewModel.SG5LastLap;
                liveRaceEntry.SG5IsActive = raceEntryLiveViewModel.SG5IsActive;
                liveRaceEntry.SG6LastLap = raceEntryLiveViewModel.SG6LastLap;
                liveRaceEntry.SG6IsActive = raceEntryLiveViewModel.SG6IsActive;
                liveRaceEntry.SG7LastLap = raceEntryLiveViewModel.SG7LastLap;
                liveRaceEntry.SG7IsActive = raceEntryLiveViewModel.SG7IsActive;
                liveRaceEntry.SG8LastLap = raceEntryLiveViewModel.SG8LastLap;
                liveRaceEntry.SG8IsActive = raceEntryLiveViewModel.SG8IsActive;
                liveRaceEntry.SG9LastLap = raceEntryLiveViewModel.SG9LastLap;
                liveRaceEntry.SG9IsActive = raceEntryLiveViewModel.SG9IsActive;
                liveRaceEntry.SG10LastLap = raceEntryLiveViewModel.SG10LastLap;
                liveRaceEntry.SG10IsActive = raceEntryLiveViewModel.SG10IsActive;
                liveRaceEntry.SG11LastLap = raceEntryLiveViewModel.SG11LastLap;
                liveRaceEntry.SG11IsActive = raceEntryLiveViewModel.SG11IsActive;
                liveRaceEntry.SG12LastLap = raceEntryLiveViewModel.SG12LastLap;
                liveRaceEntry.SG12IsActive = raceEntryLiveViewModel.SG12IsActive;
                liveRaceEntry.SG13LastLap = raceEntryLiveViewModel.SG13LastLap;
                liveRaceEntry.SG13IsActive = raceEntryLiveViewModel.SG13IsActive;
                liveRaceEntry.SG14LastLap = raceEntryLiveViewModel.SG14LastLap;
                liveRaceEntry.SG14IsActive = raceEntryLiveViewModel.SG14IsActive;
                liveRaceEntry.SG15LastLap = raceEntryLiveViewModel.SG15LastLap;
                liveRaceEntry.SG15IsActive = raceEntryLiveViewModel.SG15IsActive;
                liveRaceEntry.SG16LastLap = raceEntryLiveViewModel.SG16LastLap;
                liveRaceEntry.SG16IsActive = raceEntryLiveViewModel.SG16IsActive;
                liveRaceEntry.SG17LastLap = raceEntryLiveViewModel.SG17LastLap;
                liveRaceEntry.SG17IsActive = raceEntryLiveViewModel.SG17IsActive;
                liveRaceEntry.SG18LastLap = raceEntryLiveViewModel.SG18LastLap;
                liveRaceEntry.SG18IsActive = raceEntryLiveViewModel.SG18IsActive;
                liveRaceEntry.SG19LastLap = raceEntryLiveViewModel.SG19LastLap;
                liveRaceEntry.SG19IsActive = raceEntryLiveViewModel.SG19IsActive;
                liveRaceEntry.SG20LastLap = raceEntryLiveViewModel.SG20LastLap;
                liveRaceEntry.SG20IsActive = raceEntryLiveViewModel.SG20IsActive;
                // JokerLaneTime holds the number of joker-lane passes as text, not a time; a count
                // of 2 is sent as "2".
                liveRaceEntry.JokerLaneTime = raceEntryLiveViewModel.JokerLanePassedCount.ToString();
                liveRaceEntry.JokerLaneIsActive = raceEntryLiveViewModel.IsJokerLanePassed;
                liveRaceEntry.PitLaneTime = raceEntryLiveViewModel.PitLaneTime;
                liveRaceEntry.PitLaneLast = raceEntryLiveViewModel.PitLaneLast;
                // The pit lane counts as active whenever PitLaneOrderNumberActive has a value,
                // whatever that value is.
                liveRaceEntry.PitLaneIsActive = raceEntryLiveViewModel.PitLaneOrderNumberActive != null;
                liveRaceEntry.Pace = raceEntryLiveViewModel.Pace;
                // The gaps to the leader and to the position above are sent in the Sort-prefixed
                // fields of the outgoing object.
                liveRaceEntry.SortTimeBehindLeader = raceEntryLiveViewModel.TimeBehindLeader;
                liveRaceEntry.SortTimeBehindPositionAbove = raceEntryLiveViewModel.TimeBehindPreceding;
                liveRaceEntry.Time = raceEntryLiveViewModel.Time;
                liveRaceEntry.StaggeredRaceTimeElapsed = raceEntryLiveViewModel.StaggeredRaceTimeElapsed;
                // A SortAverageLap of -1 is sent as null and any other value unchanged, so -1
                // becomes null and 52.3 stays 52.3; the cast to decimal? gives both branches of
                // the conditional one type.
                liveRaceEntry.SortAverageLap = (raceEntryLiveViewModel.SortAverageLap != -1 ? (decimal?)raceEntryLiveViewModel.SortAverageLap : null);
                liveRaceEntry.FastestLap = raceEntryLiveViewModel.FastestLap;
                liveRaceEntry.IsFastestLapInRace = raceEntryLiveViewModel.IsFastestLapInRace;
                liveRaceEntry.IsFastestHoleShotInRace = raceEntryLiveViewModel.IsFastestHoleShotInRace;
                liveRaceEntry.Top2Consecutive = raceEntryLiveViewModel.Top2Consecutive;
                liveRaceEntry.Top3Consecutive = raceEntryLiveViewModel.Top3Consecutive;
                liveRaceEntry.LiveEstimatedQualifyingPosition = raceEntryLiveViewModel.LiveEstimatedQualifyingPosition;
                liveRaceEntry.StartEstimatedQualifyingPosition = raceEntryLiveViewModel.StartEstimatedQualifyingPosition;
                liveRaceEntry.SignalStrength = raceEntryLiveViewModel.SignalStrength;
                liveRaceEntry.NumberOfHits = raceEntryLiveViewModel.NumberOfHits;
                liveRaceEntry.Voltage = raceEntryLiveViewModel.Voltage;
                liveRaceEntry.TemperatureCelcius = raceEntryLiveViewModel.TemperatureCelcius;
                liveRaceEntry.Top5Average = raceEntryLiveViewModel.Top5Average;
                liveRaceEntry.Top10Average = raceEntryLiveViewModel.Top10Average;
                liveRaceEntry.Top15Average = raceEntryLiveViewModel.Top15Average;
                liveRaceEntry.CurrentSectorNumber = raceEntryLiveViewModel.CurrentSectorNumber;
                liveRaceEntry.CurrentSplitNumber = raceEntryLiveViewModel.CurrentSplitNumber;
                liveRaceEntry.PersonalBest = raceEntryLiveViewModel.PersonalBest;
                liveRaceEntry.RaceClassLID = raceEntryLiveViewModel.RaceClassLID;
                liveRaceEntry.RaceClassColor = raceEntryLiveViewModel.RaceClassColor;
                liveRaceEntry.RaceClassName = raceEntryLiveViewModel.RaceClassName;
                liveRaceEntry.EventRaceClassSettingsOrderNumber = raceEntryLiveViewModel.EventRaceClassSettingsOrderNumber;
                // Only the view model's latest-ten lap collection is passed on, and the lap
                // conversion enumerates it without a null check, so it must not be null.
                liveRaceEntry.LiveRaceEntryLaps = ConvertRaceLapLiveViewModelsToLiveRaceEntryLaps(raceEntryLiveViewModel.RaceLapLiveViewModelsLatestTen);

                liveRaceEntries.Add(liveRaceEntry);
            }

            return liveRaceEntries;
        }

        /// <summary>
        /// Copies laps in collection order into LiveRaceEntryLap objects, keeping the lap time and
        /// the bad-lap and fastest-lap flags, and stops after RACE_LAP_TRANSMIT_LIMIT laps. Unlike
        /// the methods above it enumerates the observable collection directly, without an array
        /// copy.
        /// </summary>
        private static List<LiveRaceEntryLap> ConvertRaceLapLiveViewModelsToLiveRaceEntryLaps(ObservableCollection<RaceLapLiveViewModel> raceLapLiveViewModels)
        {
            List<LiveRaceEntryLap> liveRaceEntryLaps = new List<LiveRaceEntryLap>();

            foreach (RaceLapLiveViewModel raceLapLiveViewModel in raceLapLiveViewModels)
            {
                LiveRaceEntryLap liveRaceEntryLap = new LiveRaceEntryLap();
                liveRaceEntryLap.LapTimeSeconds = raceLapLiveViewModel.LapTimeSeconds;
                liveRaceEntryLap.IsBadLap = raceLapLiveViewModel.IsBadLap;
                liveRaceEntryLap.IsFastestLap = raceLapLiveViewModel.IsFastestLap;

                liveRaceEntryLaps.Add(liveRaceEntryLap);

                // The limit is tested after each Add, so the list never exceeds the limit when the
                // limit is positive; with a limit of 5 and ten laps, the first five are kept. With
                // a limit of zero or less, one lap is still added before the loop breaks.
                if (liveRaceEntryLaps.Count >= RACE_LAP_TRANSMIT_LIMIT)
                    break;
            }

            return liveRaceEntryLaps;
        }

        /// <summary>
        /// Maps each listed RaceState to the RaceDisplayState of the same meaning.
        /// RaceTimerFinishedWaitingForDrivers maps to the differently named
        /// RaceFinishedWaitingForDrivers, and any state not listed here gives Unknown instead of
        /// throwing.
        /// </summary>
        private static RaceDisplayState ConvertRaceStateToRaceDisplayState(RaceState raceState)
        {
            switch (raceState)
            {
                case RaceState.BumpUpSelection:
                    return RaceDisplayState.BumpUpSelection;
                case RaceState.DriversReady:
                    return RaceDisplayState.DriversReady;
                case RaceState.NoRaceLoaded:
                    return RaceDisplayState.NoRaceLoaded;
                case RaceState.RaceFinished:
                    return RaceDisplayState.RaceFinished;
                case RaceState.RaceTimerFinishedWaitingForDrivers:
                    return RaceDisplayState.RaceFinishedWaitingForDrivers;
                case RaceState.Racing:
                    return RaceDisplayState.Racing;
                case RaceState.StaggeredStartAwaitingAllToPassLoop:
                    return RaceDisplayState.StaggeredStartAwaitingAllToPassLoop;
                case RaceState.WaitingForDriversToCheckIn:
                    return RaceDisplayState.WaitingForDriversToCheckIn;
                default:
                    return RaceDisplayState.Unknown;
            }
        }

        /// <summary>
        /// Joins each model transponder with its race class by RaceClassLID and emits a service
        /// transponder that carries the class LID, color and name. A null transponder list or a
        /// null class list gives an empty list. A transponder whose class is not found is dropped
        /// without notice.
        /// </summary>
        private static List<DriverRaceClassTransponder> ConvertModelDriverRaceClassTranspondersToServiceDriverRaceClassTransponders(List<Model.DriverRaceClassTransponder> modelDriverRaceClassTransponders, List<Model.RaceClass> modelRaceClasses)
        {
            List<DriverRaceClassTransponder> driverRaceClassTransponders = new List<DriverRaceClassTransponder>();

            if (modelDriverRaceClassTransponders == null)
                return driverRaceClassTransponders;

            if (modelRaceClasses == null)
                return driverRaceClassTransponders;

            foreach (Model.DriverRaceClassTransponder modelDriverRaceClassTransponder in modelDriverRaceClassTransponders)
            {
                // Linear search through the classes for each transponder; if several classes share
                // the LID, the first one in list order is used.
                Model.RaceClass modelRaceClass = modelRaceClasses.Where(x => x.LID == modelDriverRaceClassTransponder.RaceClassLID).FirstOrDefault();

                if (modelRaceClass != null)
                {
                    // The class fields come from the matched class and the transponder fields from
                    // the model transponder, and the model's Type is sent as TransponderType.
                    DriverRaceClassTransponder driverRaceClassTransponder = new DriverRaceClassTransponder()
                    {
                        RaceClassLID = modelRaceClass.LID,
                        RaceClassColor = modelRaceClass.Color,
                        RaceClassName = modelRaceClass.Name,
                        TransponderType = modelDriverRaceClassTransponder.Type,
                        IsPrimary = modelDriverRaceClassTransponder.IsPrimary,
                        TransponderNumber = modelDriverRaceClassTransponder.TransponderNumber,
                        CarID = modelDriverRaceClassTransponder.CarID
                    };

                    driverRaceClassTransponders.Add(driverRaceClassTransponder);
                }
            }

            return driverRaceClassTransponders;
        }

        /// <summary>
        /// Builds one LocalDriver per driver, copying name, team and picture fields, and fills the
        /// country name by going from the driver's profile to a country record. A null list gives
        /// an empty list; both lookups are loaded once before the loop instead of once per driver.
        /// </summary>
        private static List<LocalDriver> ConvertDriversIntoLocalDrivers(List<Driver> drivers)
        {
            List<LocalDriver> localDrivers = new List<LocalDriver>();

            if (drivers == null)
                return localDrivers;

            // All countries are loaded in one call and searched in memory for each driver below.
            List<Country> countries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();

            // Profiles for every driver LID in the input are fetched in one call, and each
            // driver's profile is then found in this list.
            List<DriverProfile> driverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(drivers.Select(x => x.LID).ToList());

            foreach (Driver driver in drivers)
            {
                // CountryName starts as an empty string, not null, and stays empty when the driver
                // has no profile or the profile's CountryID matches no country.
                LocalDriver localDriver = new LocalDriver()
                {
                    DriverLID = driver.LID,
                    DriverPGID = driver.PGID,
                    FirstName = driver.FirstName,
                    LastName = driver.LastName,
                    NickName = driver.NickName,
                    PhoneticName = driver.PhoneticName,
                    TeamName = driver.TeamName,
                    Picture = driver.Picture,
                    CountryName = string.Empty
                };

                // When a driver has more than one profile in the returned list, the first one
                // found is used.
                DriverProfile driverProfile = driverProfiles.Where(x => x.DriverLID == driver.LID).FirstOrDefault();

                if (driverProfile != null)
                {
                    // The country is matched by its ID against the profile's CountryID; with no
                    // match the empty default set above remains.
                    Country country = countries.Where(x => x.ID == driverProfile.CountryID).FirstOrDefault();

                    if (country != null)
                    {
                        localDriver.CountryName = country.Name;
                    }
                }

                localDrivers.Add(localDriver);
            }

            return localDrivers;
        }

        /// <summary>
        /// Joins each model transponder rental with its race class by RaceClassLID, the same way as
        /// the transponder conversion above: either list null gives an empty list, and rentals
        /// whose class is missing are dropped. Only rentals with a matching class reach the output,
        /// in input order.
        /// </summary>
        private static List<EventDriverRaceClassTransponderRental> ConvertModelEventDriverRaceClassTransponderRentalsToServiceEventDriverRaceClassTransponderRentals(List<Model.EventDriverRaceClassTransponderRental> modelEventDriverRaceClassTransponderRentals, List<Model.RaceClass> modelRaceClasses)
        {
            List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals = new List<EventDriverRaceClassTransponderRental>();

            if (modelEventDriverRaceClassTransponderRentals == null)
                return eventDriverRaceClassTransponderRentals;

            if (modelRaceClasses == null)
                return eventDriverRaceClassTransponderRentals;

            foreach (Model.EventDriverRaceClassTransponderRental modelEventDriverRaceClassTransponderRental in modelEventDriverRaceClassTransponderRentals)
            {
                // First matching class wins, found by a linear search through the class list for
                // each rental.
                Model.RaceClass modelRaceClass = modelRaceClasses.Where(x => x.LID == modelEventDriverRaceClassTransponderRental.RaceClassLID).FirstOrDefault();

                if (modelRaceClass != null)
                {
                    // Rental state such as payment, return status and return time is copied as is,
                    // while the class color and name come from the matched class, not from the
                    // rental.
                    EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRental = new EventDriverRaceClassTransponderRental()
                    {
                        EventLID = modelEventDriverRaceClassTransponderRental.EventLID,
                        DriverLID = modelEventDriverRaceClassTransponderRental.DriverLID,
                        RaceClassLID = modelRaceClass.LID,
                        RaceClassColor = modelRaceClass.Color,
                        RaceClassName = modelRaceClass.Name,
                        Type = modelEventDriverRaceClassTransponderRental.Type,
                        Color = modelEventDriverRaceClassTransponderRental.Color,
                        Number = modelEventDriverRaceClassTransponderRental.Number,
                        TransponderNumber = modelEventDriverRaceClassTransponderRental.TransponderNumber,
                        InUse = modelEventDriverRaceClassTransponderRental.InUse,
                        IsPaid = modelEventDriverRaceClassTransponderRental.IsPaid,
                        IsReturned = modelEventDriverRaceClassTransponderRental.IsReturned,
                        ReturnedDateTime = modelEventDriverRaceClassTransponderRental.ReturnedDateTime
                    };

                    eventDriverRaceClassTransponderRentals.Add(eventDriverRaceClassTransponderRental);
                }
            }

            return eventDriverRaceClassTransponderRentals;
        }

        /// <summary>
        /// Converts each model event through ConvertModelEventToServiceEvent, keeping input order.
        /// There is no null check, so a null list throws when the foreach starts, and a null
        /// element throws inside the single-event conversion.
        /// </summary>
        private static List<Event> ConvertModelEventsToServiceEvents(List<Model.Event> modelEvents)
        {
            List<Event> events = new List<Event>();

            foreach (Model.Event modelEvent in modelEvents)
            {
                Event event_ = ConvertModelEventToServiceEvent(modelEvent);

                events.Add(event_);
            }

            return events;
        }

        /// <summary>
        /// Copies a fixed set of event fields into a new service event; the model's
        /// OnlineRegistrationEventID is sent as OnlineRegistrationEventLID.
        /// </summary>
        private static Event ConvertModelEventToServiceEvent(Model.Event modelEvent)
        {
            Event event_ = new Event()
            {
                LID = modelEvent.LID,
                OnlineRegistrationEventLID = modelEvent.OnlineRegistrationEventID,
                Name = modelEvent.Name,
                StartDateTime = modelEvent.StartDateTime,
                EndDateTime = modelEvent.EndDateTime,
                IsRaceStationEventTransponderAddingAllowed = modelEvent.IsRaceStationEventTransponderAddingAllowed,
                IsComplete = modelEvent.IsComplete
            };

            return event_;
        }


        /// <summary>
        /// Converts practice laps one for one, in input order, and adds a Pace value computed by
        /// DisplayHelper.RaceResult from the lap's pace lap count and pace total time. The list is
        /// enumerated without a null check, so it must not be null.
        /// </summary>
        private static List<PracticeLap> ConvertModelPracticeLapsToServicePracticeLaps(List<Model.PracticeLap> modelPracticeLaps)
        {
            List<PracticeLap> practiceLaps = new List<PracticeLap>();

            foreach (Model.PracticeLap modelPracticeLap in modelPracticeLaps)
            {
                PracticeLap practiceLap = new PracticeLap();
                // The model's IsValid flag is sent under the name IsValidLap.
                practiceLap.IsValidLap = modelPracticeLap.IsValid;
                practiceLap.LapNumber = modelPracticeLap.LapNumber;
                practiceLap.LapTimeSeconds = modelPracticeLap.LapTimeSeconds;
                practiceLap.ElapsedTimeSeconds = modelPracticeLap.ElapsedTimeSeconds;
                practiceLap.PaceLaps = modelPracticeLap.PaceLaps;
                practiceLap.PaceTotalTimeSeconds = modelPracticeLap.PaceTotalTimeSeconds;
                // Pace depends only on PaceLaps and PaceTotalTimeSeconds of this lap; every other
                // argument of DisplayHelper.RaceResult is a fixed literal.
                practiceLap.Pace = DisplayHelper.RaceResult(false, modelPracticeLap.PaceLaps, modelPracticeLap.PaceTotalTimeSeconds, false, false, false, null, true);

                practiceLaps.Add(practiceLap);
            }

            return practiceLaps;
        }
    }
}
