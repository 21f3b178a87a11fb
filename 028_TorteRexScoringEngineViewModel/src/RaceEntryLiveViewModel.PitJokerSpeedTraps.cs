/*
 * Derives per-lap pit stop, joker lane and speed trap records for a live race entry, and refreshes
 * the entry's transponder details from an updated transponder list. The three Calculate methods
 * share one pattern. Each builds record number 1 from lapNumber and the lap's excess over
 * FastestLap, adds it unless an equal record is already present, and raises a change notification
 * for that collection. All three lock _raceEntriesLocker, so their checks and adds never
 * interleave with each other. In CalneVo races a record is added only through a transponder match,
 * and its time is zero. UpdateTransponderViewModels copies the first matching Other or GPSSpot
 * record onto every transponder view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using TorteRex.Cloud;

using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Interfaces;

using TorteRex.TimingEngine.ViewModels;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;


namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceEntryLiveViewModel : RaceEntryViewModel, IDataErrorInfo, IEventFPVFrequencyChangable
    {
        /// <summary>
        /// Shared by the three Calculate methods below, so only one of them at a time can read and
        /// change the pit stop, joker lane and speed trap collections.
        /// </summary>
        private readonly object _raceEntriesLocker = new object();

        /// <summary>
        /// Records pit stop number 1 spanning lap 1 to the lap before lapNumber, timed as this
        /// lap's excess over the entry's fastest lap. For example, lapNumber 5 with a 42.0 s
        /// lap against a 30.5 s reference gives laps 1 to 4 and 11.5 s. All work runs under
        /// _raceEntriesLocker, so the collection is never changed concurrently by the other
        /// Calculate methods.
        /// </summary>
        private void CalculatePitStops(int lapNumber, decimal laptimeSeconds)
        {
            // The lock covers building, checking and adding, so no other Calculate method running
            // on another thread can slip an Add between the duplicate check and the Add here.
            lock (_raceEntriesLocker)
            {
                // LapNumberFinish is lapNumber - 1, so lapNumber 1 yields finish 0, and the range
                // check below rejects it for non-CalneVo races.
                RacePitStopViewModel newRacePitStopViewModel = new RacePitStopViewModel() { PitStopNumber = 1, LapNumberStart = 1, LapNumberFinish = lapNumber - 1, PitStopTimeSeconds = (laptimeSeconds - base.FastestLap.GetValueOrDefault()) };

                // Both conditions must hold: a non-empty lap range and no CalneVo race ID. A
                // CalneVo race skips this branch and is handled only by the loop below.
                if ((newRacePitStopViewModel.LapNumberFinish >= newRacePitStopViewModel.LapNumberStart) && (_raceViewModel.CalneVoRaceID == null))
                {
                    // SingleOrDefault yields null when no stop has the same number and lap range,
                    // and throws if two such stops exist. Every Add here is preceded by this
                    // check, so the collection keeps at most one stop per key.
                    RacePitStopViewModel existingRacePitStopToAdd = RacePitStopViewModels.SingleOrDefault(x => x.PitStopNumber == newRacePitStopViewModel.PitStopNumber && x.LapNumberStart == newRacePitStopViewModel.LapNumberStart && x.LapNumberFinish == newRacePitStopViewModel.LapNumberFinish);

                    // When no match was found, Contains(null) is false for a collection without
                    // nulls, so the Add runs. A found match is already in the collection, which
                    // blocks the Add.
                    if (!RacePitStopViewModels.Contains(existingRacePitStopToAdd))
                    {
                        RacePitStopViewModels.Add(newRacePitStopViewModel);
                    }
                }

                // In a CalneVo race, a stop is recorded only when some CalneVo transponder matches
                // the first transponder's number and car, and its time is forced to zero.
                if (_raceViewModel.CalneVoRaceID != null)
                {
                    // Each CalneVo transponder of the entry is compared with the first
                    // transponder. If several match, the stop is still added once, because after
                    // the first Add the duplicate check finds it.
                    foreach (RaceTransponderViewModel interfaceRaceTransponderViewModel in RaceTransponderViewModels)
                    {
                        // The cast expects every element to be a RaceTransponderLiveViewModel. Any
                        // other type throws here, and this method has no catch.
                        RaceTransponderLiveViewModel raceTransponderLiveViewModel = (RaceTransponderLiveViewModel)interfaceRaceTransponderViewModel;

                        if (raceTransponderLiveViewModel.DriverRaceClassTransponder.Type == TorteRex.TimingEngine.Enums.TransponderType.CalneVoTransponder)
                        {
                            // Compares against RaceTransponderViewModels[0], so an empty
                            // collection never reaches here, because the loop has nothing to
                            // iterate.
                            if (raceTransponderLiveViewModel.DriverRaceClassTransponder.TransponderNumber == RaceTransponderViewModels[0].TransponderNumber && raceTransponderLiveViewModel.DriverRaceClassTransponder.CarID == RaceTransponderViewModels[0].CarID)
                            {
                                // No lap range check applies on this path, so lapNumber 1 records
                                // a stop spanning lap 1 to lap 0 with a zero time.
                                newRacePitStopViewModel.PitStopTimeSeconds = 0;

                                RacePitStopViewModel existingRacePitStopToAdd = RacePitStopViewModels.SingleOrDefault(x => x.PitStopNumber == newRacePitStopViewModel.PitStopNumber && x.LapNumberStart == newRacePitStopViewModel.LapNumberStart && x.LapNumberFinish == newRacePitStopViewModel.LapNumberFinish);

                                if (!RacePitStopViewModels.Contains(existingRacePitStopToAdd))
                                {
                                    RacePitStopViewModels.Add(newRacePitStopViewModel);
                                }
                            }
                        }
                    }
                }

                // Raised on every call, whether or not a stop was added.
                NotifyPropertyChanged("RacePitStopViewModels");
            }
        }


        /// <summary>
        /// Records joker lane 1 on lapNumber itself, timed as the lap's excess over
        /// the entry's fastest lap. For example, 38.0 s against 33.0 s gives 5.0 s. Unlike
        /// pit stops and speed traps, no lap range is involved.
        /// </summary>
        private void CalculateJokerLanes(int lapNumber, decimal laptimeSeconds)
        {
            lock (_raceEntriesLocker)
            {
                // A null FastestLap counts as 0, so before any fastest lap exists the whole lap
                // time, such as 38.0 s, becomes the joker time.
                RaceJokerLaneViewModel newRaceJokerLaneViewModel = new RaceJokerLaneViewModel() { JokerLaneNumber = 1, LapNumber = lapNumber, JokerLaneTimeSeconds = (laptimeSeconds - base.FastestLap.GetValueOrDefault()) };

                // Outside CalneVo races this branch records the joker lane for any lapNumber,
                // including 1. Inside them it is skipped, and the loop below decides.
                if ((newRaceJokerLaneViewModel.LapNumber >= newRaceJokerLaneViewModel.LapNumber) && (_raceViewModel.CalneVoRaceID == null))
                {
                    // Keyed on joker lane number and lap, so each lap gets at most one joker lane
                    // 1 record. A second call for the same lap with a different time keeps the
                    // first time.
                    RaceJokerLaneViewModel existingRaceJokerLaneToAdd = RaceJokerLaneViewModels.SingleOrDefault(x => x.JokerLaneNumber == newRaceJokerLaneViewModel.JokerLaneNumber && x.LapNumber == newRaceJokerLaneViewModel.LapNumber);

                    if (!RaceJokerLaneViewModels.Contains(existingRaceJokerLaneToAdd))
                    {
                        RaceJokerLaneViewModels.Add(newRaceJokerLaneViewModel);
                    }
                }

                if (_raceViewModel.CalneVoRaceID != null)
                {
                    // Uses the same transponder match as CalculatePitStops: a CalneVo transponder
                    // whose number and car equal those of the first transponder.
                    foreach (RaceTransponderViewModel interfaceRaceTransponderViewModel in RaceTransponderViewModels)
                    {
                        RaceTransponderLiveViewModel raceTransponderLiveViewModel = (RaceTransponderLiveViewModel)interfaceRaceTransponderViewModel;

                        if (raceTransponderLiveViewModel.DriverRaceClassTransponder.Type == TorteRex.TimingEngine.Enums.TransponderType.CalneVoTransponder)
                        {
                            if (raceTransponderLiveViewModel.DriverRaceClassTransponder.TransponderNumber == RaceTransponderViewModels[0].TransponderNumber && raceTransponderLiveViewModel.DriverRaceClassTransponder.CarID == RaceTransponderViewModels[0].CarID)
                            {
                                // CalneVo entries store a zero joker time rather than the computed
                                // excess.
                                newRaceJokerLaneViewModel.JokerLaneTimeSeconds = 0;

                                RaceJokerLaneViewModel existingRaceJokerLaneToAdd = RaceJokerLaneViewModels.SingleOrDefault(x => x.JokerLaneNumber == newRaceJokerLaneViewModel.JokerLaneNumber && x.LapNumber == newRaceJokerLaneViewModel.LapNumber);

                                if (!RaceJokerLaneViewModels.Contains(existingRaceJokerLaneToAdd))
                                {
                                    RaceJokerLaneViewModels.Add(newRaceJokerLaneViewModel);
                                }
                            }
                        }
                    }
                }

                // Raised even when the record was already present and nothing changed.
                NotifyPropertyChanged("RaceJokerLaneViewModels");
            }
        }

        /// <summary>
        /// Follows the same pattern as CalculatePitStops: speed trap 1 over laps 1 to lapNumber -
        /// 1, timed as the excess over the entry's fastest lap, and zeroed for CalneVo.
        /// </summary>
        private void CalculateSpeedTraps(int lapNumber, decimal laptimeSeconds)
        {
            lock (_raceEntriesLocker)
            {
                // The difference is stored without clamping, so a lap faster than FastestLap gives
                // a negative time, for example 29.0 s against 30.0 s gives -1.0 s.
                RaceSpeedTrapViewModel newRaceSpeedTrapViewModel = new RaceSpeedTrapViewModel() { SpeedTrapNumber = 1, LapNumberStart = 1, LapNumberFinish = lapNumber - 1, SpeedTrapTimeSeconds = (laptimeSeconds - base.FastestLap.GetValueOrDefault()) };

                // lapNumber 1 produces an empty range (1 to 0) and is skipped outside CalneVo.
                if ((newRaceSpeedTrapViewModel.LapNumberFinish >= newRaceSpeedTrapViewModel.LapNumberStart) && (_raceViewModel.CalneVoRaceID == null))
                {
                    // The range always starts at 1, so each lapNumber gives a distinct key. Calls
                    // for laps 3 and 4 add two traps, spanning laps 1 to 2 and 1 to 3.
                    RaceSpeedTrapViewModel existingRaceSpeedTrapToAdd = RaceSpeedTrapViewModels.SingleOrDefault(x => x.SpeedTrapNumber == newRaceSpeedTrapViewModel.SpeedTrapNumber && x.LapNumberStart == newRaceSpeedTrapViewModel.LapNumberStart && x.LapNumberFinish == newRaceSpeedTrapViewModel.LapNumberFinish);

                    if (!RaceSpeedTrapViewModels.Contains(existingRaceSpeedTrapToAdd))
                    {
                        RaceSpeedTrapViewModels.Add(newRaceSpeedTrapViewModel);
                    }
                }

                if (_raceViewModel.CalneVoRaceID != null)
                {
                    foreach (RaceTransponderViewModel interfaceRaceTransponderViewModel in RaceTransponderViewModels)
                    {
                        RaceTransponderLiveViewModel raceTransponderLiveViewModel = (RaceTransponderLiveViewModel)interfaceRaceTransponderViewModel;

                        if (raceTransponderLiveViewModel.DriverRaceClassTransponder.Type == TorteRex.TimingEngine.Enums.TransponderType.CalneVoTransponder)
                        {
                            // In a match, the trap is added with its time zeroed and with no lap
                            // range check, as for pit stops.
                            if (raceTransponderLiveViewModel.DriverRaceClassTransponder.TransponderNumber == RaceTransponderViewModels[0].TransponderNumber && raceTransponderLiveViewModel.DriverRaceClassTransponder.CarID == RaceTransponderViewModels[0].CarID)
                            {
                                newRaceSpeedTrapViewModel.SpeedTrapTimeSeconds = 0;

                                RaceSpeedTrapViewModel existingRaceSpeedTrapToAdd = RaceSpeedTrapViewModels.SingleOrDefault(x => x.SpeedTrapNumber == newRaceSpeedTrapViewModel.SpeedTrapNumber && x.LapNumberStart == newRaceSpeedTrapViewModel.LapNumberStart && x.LapNumberFinish == newRaceSpeedTrapViewModel.LapNumberFinish);

                                if (!RaceSpeedTrapViewModels.Contains(existingRaceSpeedTrapToAdd))
                                {
                                    RaceSpeedTrapViewModels.Add(newRaceSpeedTrapViewModel);
                                }
                            }
                        }
                    }
                }

                // Raised on every call, whether or not a trap was added.
                NotifyPropertyChanged("RaceSpeedTrapViewModels");
            }
        }

        /// <summary>
        /// Replaces DriverRaceClassTransponder on every transponder view model of this entry. The
        /// replacement is a record from updatedViewModels with the first view model's
        /// TransponderNumber and CarID, first of type Other and then of type GPSSpot. When both
        /// types match, the GPSSpot record stays in place because it is assigned last. Exceptions,
        /// such as a null list or a failed cast, are logged and not rethrown.
        /// </summary>
        public void UpdateTransponderViewModels(List<DriverRaceClassTransponder> updatedViewModels)
        {
            try
            {
                // ToList enumerates at once, so an element of another type throws
                // InvalidCastException here and goes to the catch.
                List<RaceTransponderLiveViewModel> raceTransponderLiveViewModels = RaceTransponderViewModels.Cast<RaceTransponderLiveViewModel>().ToList();
                // Built from the same collection, so both lists hold the same view models in the
                // same order.
                List<RaceTransponderLiveViewModel> gpsRaceTransponderLiveViewModels = RaceTransponderViewModels.Cast<RaceTransponderLiveViewModel>().ToList();

                // R1 is only for transponders
                if (raceTransponderLiveViewModels?.Any() == true)
                {
                    // Only the first view model's number and car form the key. An empty
                    // updatedViewModels gives an empty list, and nothing changes.
                    var matchingTransponders = updatedViewModels.Where(x => x.Type == TorteRex.TimingEngine.Enums.TransponderType.Other && x.TransponderNumber == raceTransponderLiveViewModels[0].TransponderNumber && x.CarID == raceTransponderLiveViewModels[0].CarID).ToList();

                    if (matchingTransponders?.Any() == true)
                    {
                        // Update the relevant RaceTransponderLiveViewModel instances
                        foreach (var raceTransponderViewModel in raceTransponderLiveViewModels)
                        {
                            // Every view model receives the first matching record, including those
                            // whose own number differs from the key.
                            raceTransponderViewModel.DriverRaceClassTransponder = matchingTransponders[0];
                            // Notified per item, so bindings on each transponder refresh as well
                            // as the collection binding.
                            raceTransponderViewModel.NotifyPropertyChanged("DriverRaceClassTransponder");
                        }
                    }
                }

                // R2 is only for GPS Spot
                if (gpsRaceTransponderLiveViewModels?.Any() == true)
                {
                    // Same key as the Other pass, but only GPSSpot records qualify. Running
                    // second, this pass overwrites any Other record just assigned.
                    var matchingGPSSpots = updatedViewModels.Where(x => x.Type == TorteRex.TimingEngine.Enums.TransponderType.GPSSpot && x.TransponderNumber == gpsRaceTransponderLiveViewModels[0].TransponderNumber && x.CarID == gpsRaceTransponderLiveViewModels[0].CarID).ToList();

                    if (matchingGPSSpots?.Any() == true)
                    {
                        foreach (var raceTransponderViewModel in gpsRaceTransponderLiveViewModels)
                        {
                            // Update the relevant RaceTransponderLiveViewModel instances
                            raceTransponderViewModel.DriverRaceClassTransponder = matchingGPSSpots[0];
                            raceTransponderViewModel.NotifyPropertyChanged("DriverRaceClassTransponder");
                        }
                    }
                }

                // Notify update
                NotifyPropertyChanged("RaceTransponderViewModels");
            }
            catch (Exception ex)
            {
                // When an exception occurs, the collection notification above is skipped and the
                // call ends after logging.
                TorteRex.Logging.Logger.Log(ex.ToString());
            }
        }
    }
}
