using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using TorteRex.Logging;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel {
    /// <summary>
    /// Represents a live view model for a race entry in the scoring engine, providing properties and methods for managing
    /// transponder information, driver check-in status, hit timing, and visual updates during a race. Extends <see
    /// cref="RaceEntryViewModel"/> to include real-time race functionality and data validation.
    /// </summary>
    /// <remarks>This class is designed for use in live race scenarios where timely updates to transponder
    /// assignments, driver check-in, and hit detection are required. It coordinates with shared scoring and timing
    /// engines to ensure accurate race participation tracking and UI updates.</remarks>
    public partial class RaceEntryLiveViewModel : TimingEngine.ViewModels.RaceEntryViewModel, IDataErrorInfo, IEventFPVFrequencyChangable {
        #region Methods Public

        /// <summary>
        /// Adds a transponder or FPV frequency assignment to the current race entry, updating related records and database.
        /// </summary>
        /// <param name="transponderType">The type of transponder to add, or null if not applicable. Specifies whether the transponder is a standard or GPS
        /// type.</param>
        /// <param name="transponderNumber">The unique number associated with the transponder, or null if unknown.</param>
        /// <param name="carID">The identifier of the car to which the transponder is assigned, or null if not assigned.</param>
        /// <param name="videoFrequency">The video frequency to associate with the race entry, or null if not used.</param>
        /// <param name="isTransponderRental">Indicates whether the transponder is a rental unit assigned to the driver for the duration of the event.</param>
        /// <param name="transponderRentalColor">The color of the rental transponder, or null if the transponder is not a rental.</param>
        /// <param name="transponderRentalNumber">The rental number assigned to the transponder, or null if the transponder is not a rental.</param>
        /// <param name="checkIn">Currently unused.</param>
        public void AddTransponderOrFPVFrequency(TimingEngine.Enums.TransponderType? transponderType, long? transponderNumber, long? carID, long? videoFrequency,
            bool isTransponderRental, TimingEngine.Enums.TransponderRentalColor? transponderRentalColor, long? transponderRentalNumber, bool checkIn = true) {
            // Transponder work needs type, number and car together. If any is missing only the
            // video frequency branch can apply.
            if (transponderType.HasValue && transponderNumber.HasValue && carID.HasValue) {
                var item = new RaceTransponderLiveViewModel() { Type = transponderType.Value, TransponderNumber = transponderNumber.Value, CarID = carID.Value, RentalColor = transponderRentalColor, RentalNumber = transponderRentalNumber };
                // The in-memory transponder list changes only while a round is selected. The
                // database and rental records below are updated either way.
                if (_raceViewModel.CurrentRound is not null) {
                    if (_raceViewModel.IsMultipleTranspondersAllowed) {
                        // Multiple transponders are allowed, so the new one is added in front and
                        // existing ones are kept, even a duplicate of the same number.
                        RaceTransponderViewModels.Insert(0, item);
                    } else {
                        // Iterating a snapshot lets entries be removed from the live collection
                        // inside the loop. Every existing transponder of the same type is dropped,
                        // leaving at most one per type.
                        foreach (var i in RaceTransponderViewModels.ToArray()) {
                            if (item.Type == i.Type) {
                                RaceTransponderViewModels.Remove(i);
                            }
                        }
                        RaceTransponderViewModels.Insert(0, item);
                    }
                    NotifyPropertyChanged("RaceTransponderLiveViewModels");
                }

                if (!isTransponderRental) {
                    // A non-rental chip replaces any rental shown for the same type, so the rental
                    // fields are cleared. Only the fields for the type being assigned are touched.
                    if (transponderType == TimingEngine.Enums.TransponderType.Chip && (TransponderRentalColor != null || TransponderRentalNumber != null || TransponderRentalTransponderNumber != null)) {
                        TransponderRentalColor = null;
                        TransponderRentalNumber = null;
                        TransponderRentalTransponderNumber = null;
                        Update();
                    } else if (transponderType == TimingEngine.Enums.TransponderType.GPS && (GPSTransponderRentalColor != null || GPSTransponderRentalNumber != null || GPSTransponderRentalTransponderNumber != null)) {
                        GPSTransponderRentalColor = null;
                        GPSTransponderRentalNumber = null;
                        GPSTransponderRentalTransponderNumber = null;
                        Update();
                    }

                    var driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLIDRaceClassLIDType(_driver!.LID, _raceClass!.LID, transponderType.Value).ToList();
                    var driverRaceClassTransponderWasFound = false;
                    // At most one record per driver, class and type ends up primary. A matching
                    // record is promoted, any other primary is demoted, and a new primary record
                    // is created when none matches.
                    foreach (var driverRaceClassTransponder in driverRaceClassTransponders) {
                        if (driverRaceClassTransponder.Type == transponderType && driverRaceClassTransponder.TransponderNumber == transponderNumber && driverRaceClassTransponder.CarID == carID) {
                            driverRaceClassTransponder.IsPrimary = true;
                            ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(driverRaceClassTransponder);
                            driverRaceClassTransponderWasFound = true;
                            continue;
                        }
                        if (driverRaceClassTransponder.Type == transponderType && driverRaceClassTransponder.IsPrimary) {
                            driverRaceClassTransponder.IsPrimary = false;
                            ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(driverRaceClassTransponder);
                        }
                    }
                    if (!driverRaceClassTransponderWasFound) {
                        ScoringEngineGlobal.DataManager.CreateDriverRaceClassTransponder(_driver!.LID, _raceClass!.LID, transponderType.Value, true, transponderNumber.Value, carID.Value);
                    }
                } else {
                    // A rental without both colour and number returns here. The notifications,
                    // child request, cloud queueing and frequency handling below are all skipped,
                    // even when a video frequency was passed.
                    if (transponderRentalColor == null || transponderRentalNumber == null) {
                        return;
                    }

                    // In check-in distribution, every rental of this driver, class and type is
                    // first set to not in use, so only the one just assigned is marked in use.
                    if (ScoringEngineGlobal.SelectedEvent!.TransponderRentalDistributionType == Model.Enums.TransponderRentalDistributionType.CheckIn) {
                        TransponderHelper.SetAllEventDriverRaceClassTransponderRentalsToNotBeInUse(ScoringEngineGlobal.SelectedEvent.LID, _driver!.LID, _raceClass!.LID, transponderType.Value);
                        var eventDriverRaceClassTransponderRental = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalByEventLIDDriverLIDRaceClassLIDTypeTransponderNumber(ScoringEngineGlobal.SelectedEvent.LID, _driver!.LID, _raceClass!.LID, transponderType.Value, transponderNumber.Value);
                        if (eventDriverRaceClassTransponderRental != null) {
                            eventDriverRaceClassTransponderRental.InUse = true;
                            ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(eventDriverRaceClassTransponderRental);
                        } else {
                            ScoringEngineGlobal.DataManager.CreateEventDriverRaceClassTransponderRental(ScoringEngineGlobal.SelectedEvent.LID, _driver!.LID, _raceClass!.LID, transponderType.Value, transponderRentalColor.Value, transponderRentalNumber.Value, transponderNumber.Value, true, false, false, null);
                        }
                        // Here the rental's transponder number is not copied onto the entry and
                        // Update() is not called, unlike the other distribution branch below.
                        if (transponderType.Value == TimingEngine.Enums.TransponderType.Chip) {
                            TransponderRentalColor = transponderRentalColor;
                            TransponderRentalNumber = transponderRentalNumber;
                        }
                        if (transponderType.Value == TimingEngine.Enums.TransponderType.GPS) {
                            GPSTransponderRentalColor = transponderRentalColor;
                            GPSTransponderRentalNumber = transponderRentalNumber;
                        }
                    } else {
                        if (transponderType.Value == TimingEngine.Enums.TransponderType.Chip) {
                            TransponderRentalColor = transponderRentalColor;
                            TransponderRentalNumber = transponderRentalNumber;
                            TransponderRentalTransponderNumber = transponderNumber;
                            Update();
                        }
                        if (transponderType.Value == TimingEngine.Enums.TransponderType.GPS) {
                            GPSTransponderRentalColor = transponderRentalColor;
                            GPSTransponderRentalNumber = transponderRentalNumber;
                            GPSTransponderRentalTransponderNumber = transponderNumber;
                            Update();
                        }
                    }
                }

                NotifyPropertyChanged("TransponderRentalColor");
                NotifyPropertyChanged("TransponderType");
                NotifyPropertyChanged("TransponderDisplay");
                NotifyPropertyChanged("TransponderCount");

                ServiceHelper.SendChildSetTransponderToLiveRaceEntryRequest(_raceEntry.LID, transponderType.Value, transponderNumber.Value, carID.Value, isTransponderRental, transponderRentalColor, transponderRentalNumber);
            }

            if (videoFrequency.HasValue) {
                VideoFrequency = videoFrequency;
                // The event frequency record is looked up again so that FrequencyName and
                // FrequencyColor follow the new value. It becomes null when no event is selected
                // or no record matches.
                _eventFPVFrequency = ScoringEngineGlobal.SelectedEvent is not null && VideoFrequency != null ? ScoringEngineGlobal.DataManager.GetEventFPVFrequencyByEventLIDFrequency(ScoringEngineGlobal.SelectedEvent.LID, videoFrequency.Value) : null;
                NotifyPropertyChanged("FrequencyName");
                NotifyPropertyChanged("FrequencyColor");
                UpdateRaceEntryInDatabase();
            }

            // Assumes an event is selected. This runs even when neither a transponder nor a
            // frequency was applied.
            CloudHelper.QueueEntryList(ScoringEngineGlobal.SelectedEvent!.LID);
            if (ScoringEngineGlobal.SelectedRound is not null) {
                CloudHelper.QueueLineup(ScoringEngineGlobal.SelectedRound.LID);
            }

            // The unknown passing that matches the new assignment is dismissed, so it is not
            // offered for assignment again.
            _raceViewModel.DismissUnknownDecoderPassingRecordViewModel(transponderNumber, carID, videoFrequency);

            _raceViewModel.AllowUIToUpdate();
            UpdateLiveInsert(true);
            // Before the race has started, the timeline is refreshed so earlier passings by this
            // transponder or frequency are shown under this driver.
            if (!_raceViewModel.StartMicrosecondsUTC.HasValue) {
                _raceViewModel.RefreshRaceTimelineRecordViewModels(CarNumber, transponderNumber, carID, videoFrequency, null, Number, DriverName, false);
            }
        }

        /// <summary>
        /// Handles the drag-and-drop operation for a race live transponder slot view model, updating the relevant transponder
        /// or frequency information based on the provided unknown decoder passing record.
        /// </summary>
        /// <param name="unknownDecoderPassingRecordViewModel">The view model containing the details of the unknown decoder passing record that was dragged and dropped onto the
        /// transponder slot.</param>
        public void DragDropRaceLiveTransponderSlotViewModel(UnknownDecoderPassingRecordViewModel unknownDecoderPassingRecordViewModel) {
            AddTransponderOrFPVFrequency(unknownDecoderPassingRecordViewModel.TransponderType, unknownDecoderPassingRecordViewModel.TransponderNumber, unknownDecoderPassingRecordViewModel.CarID
                , unknownDecoderPassingRecordViewModel.VideoFrequency, unknownDecoderPassingRecordViewModel.IsTransponderRental, unknownDecoderPassingRecordViewModel.TransponderRentalColor, unknownDecoderPassingRecordViewModel.TransponderRentalNumber);
        }

        /// <summary>
        /// Handles the drag-and-drop operation for a race timeline record, updating manual numbers and triggering race
        /// recalculation as needed.
        /// </summary>
        /// <remarks>This method updates passing records and triggers race recalculation when a timeline
        /// record is dropped. This only supports Passing, Lap and Lap Cross record types.</remarks>
        /// <param name="raceTimelineRecordLiveViewModel">The race timeline record view model that was dragged and dropped. Represents the record being moved or assigned
        /// within the race timeline.</param>
        public void DragDropRaceTimelineRecordLiveViewModel(RaceTimelineRecordLiveViewModel raceTimelineRecordLiveViewModel) {
            // Only Passing, Lap and LapCross records can be reassigned. Any other type returns
            // before a recalculation is triggered.
            if (raceTimelineRecordLiveViewModel.TimelineRecordType != TimingEngine.Enums.TimelineRecordType.Passing && raceTimelineRecordLiveViewModel.TimelineRecordType != TimingEngine.Enums.TimelineRecordType.Lap && raceTimelineRecordLiveViewModel.TimelineRecordType != TimingEngine.Enums.TimelineRecordType.LapCross) {
                return;
            }
            if (raceTimelineRecordLiveViewModel.TimelineRecordType == TimingEngine.Enums.TimelineRecordType.Lap || raceTimelineRecordLiveViewModel.TimelineRecordType == TimingEngine.Enums.TimelineRecordType.LapCross) {
                // Pending decoder records are saved first so the stored passing can be found by
                // its time and manual number. The last match is the one reassigned to this car
                // number.
                DecoderHelper.SaveRecordsToDatabase();
                var passingRecord = ScoringEngineGlobal.DataManager.GetPassingRecordsByMicrosecondsUTCManualNumber(raceTimelineRecordLiveViewModel.MicrosecondsUTC, raceTimelineRecordLiveViewModel.ManualNumber).LastOrDefault();
                // Without a stored passing nothing is reassigned and no recalculation is
                // triggered.
                if (passingRecord is null) {
                    return;
                }
                passingRecord.ManualNumber = CarNumber;
                ScoringEngineGlobal.DataManager.UpdatePassingRecord(passingRecord);
            }

            if (raceTimelineRecordLiveViewModel.TimelineRecordType == TimingEngine.Enums.TimelineRecordType.Passing) {
                if (raceTimelineRecordLiveViewModel.TransponderType.HasValue && raceTimelineRecordLiveViewModel.TransponderNumber.HasValue) {
                    // A passing already tied to a driver is not reassigned and does not trigger a
                    // recalculation.
                    if (raceTimelineRecordLiveViewModel.IsDriverAssignedToTransponder) {
                        return;
                    }
                    // A rental record for the transponder makes the assignment a rental, using
                    // that record's colour and number.
                    var transponderRental = ScoringEngineGlobal.DataManager.GetTransponderRentalByTypeTransponderNumber(raceTimelineRecordLiveViewModel.TransponderType.Value, raceTimelineRecordLiveViewModel.TransponderNumber.Value);
                    AddTransponderOrFPVFrequency(raceTimelineRecordLiveViewModel.TransponderType, raceTimelineRecordLiveViewModel.TransponderNumber, raceTimelineRecordLiveViewModel.CarID
                        , raceTimelineRecordLiveViewModel.VideoFrequency, transponderRental is not null, transponderRental?.Color, transponderRental?.Number);
                }
            }

            Logger.Log($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered (in RaceEntry): DragDropRaceTimelineRecordLiveViewModel"}{Environment.NewLine}", $"WorkerLog.txt");
            // The race is flagged for recalculation rather than recalculated here.
            _raceViewModel.IsRecalculateRaceTriggered = true;
        }

        /// <summary>
        /// Determines whether the driver is checked in based on the specified passing record.
        /// </summary>
        /// <remarks>The driver is considered checked in if the specified passing record is valid, the
        /// system flag
        /// type is correct, and the record is marked as check-in. Otherwise, the driver is not checked in.</remarks>
        /// <param name="passingRecordViewModel">The passing record to evaluate. Must not be null and must have IsCheckIn set to true for the driver to be
        /// considered checked in.</param>
        public void CheckIn(PassingRecordViewModel? passingRecordViewModel) {
            if (passingRecordViewModel is null) {
                return;
            }

            // Check-ins are accepted only when the flag type is DevicesPassings.
            if (ScoringEngineGlobal.FlagType != TimingEngine.Enums.FlagType.DevicesPassings) {
                return;
            }

            if (!passingRecordViewModel.IsCheckIn) {
                return;
            }

            // The check-in is added to the race timeline with this entry's number, colours and
            // driver details.
            var raceTimelineRecordLiveViewModel = new RaceTimelineRecordLiveViewModel(_raceViewModel, TimelineHelper.ConvertLapTypeToTimelineRecordType(passingRecordViewModel.Type),
                passingRecordViewModel.MicrosecondsUTC, passingRecordViewModel.IsStartTrigger, passingRecordViewModel.IsLapCounter,
                Number, PrimaryColor, SecondaryColor, passingRecordViewModel.ManualNumber,
                passingRecordViewModel.TransponderType, passingRecordViewModel.TransponderNumber, passingRecordViewModel.CarID, passingRecordViewModel.VideoFrequency, passingRecordViewModel.LaneNumber,
                true, DriverName, RaceClassColor, RaceClassName, passingRecordViewModel.DecoderOrderNumber, passingRecordViewModel.SectorOrderNumberAfter);
            _raceViewModel.AddRaceTimelineRecordLiveViewModel(raceTimelineRecordLiveViewModel);

            // Telemetry values are only overwritten when present, so a passing without them keeps
            // the last known readings.
            if (passingRecordViewModel.SignalStrength.HasValue) {
                SignalStrength = passingRecordViewModel.SignalStrength;
            }
            if (passingRecordViewModel.NumberOfHits.HasValue) {
                NumberOfHits = passingRecordViewModel.NumberOfHits;
            }
            if (passingRecordViewModel.Voltage.HasValue) {
                Voltage = passingRecordViewModel.Voltage;
            }
            if (passingRecordViewModel.TemperatureCelcius.HasValue) {
                TemperatureCelcius = passingRecordViewModel.TemperatureCelcius;
            }
            _hitTimerColor = _raceViewModel.ColorLapCrossed;
            ShowVisualHit();

            // Only the first check-in announces the driver and broadcasts driver data. Later
            // check-ins only play the lap-crossed sound.
            if (!_isDriverTransponderCheckedIn) {
                if (!ScoringEngineGlobal.IsPracticeRunning && ScoringEngineGlobal.IsRaceDriverCheckInAnnounced) {
                    if (ScoringEngineGlobal.RaceDriverCheckInType == Model.Enums.RaceDriverCheckInType.LongFormName) {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(_driver!.PhoneticName);
                    } else {
                        // With permanent car numbers the registration's permanent number is spoken
                        // instead of the car number.
                        var carNumber = ScoringEngineGlobal.SelectedEvent!.IsUsingPermanentCarNumbers ? _eventRegistration!.PermanentNumber : CarNumber.ToString();
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"{DisplayHelper.VehicleTypeDisplay(false, false)} {carNumber}");
                    }
                }
                _isDriverTransponderCheckedIn = true;

                _raceViewModel.BroadcastDriverDataChanges();
                _raceViewModel.BroadcastEstimatedPositionDataDriverChanges(false);
                _raceViewModel.BroadcastSeriesPointsDataChanges();
                _raceViewModel.DeviceCenterBroadcastLiveRaceEntries();
                _raceViewModel.DeviceCenterBroadcastLiveEstimatedPosition();
            } else if (!ScoringEngineGlobal.IsPracticeRunning && ScoringEngineGlobal.RaceSoundsLapCrossed) {
                ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.RaceSoundsLapCrossed);
            }
        }

        /// <summary>
        /// Starts the race and optionally preserves existing race data.
        /// </summary>
        /// <remarks>Use this method to initialize or resume a race session. When <paramref
        /// name="isInProgress"/> is <see langword="true"/>, existing race data is preserved and the race is not reset.
        /// When <see langword="false"/>, any previous race data is cleared and a new session is started.</remarks>
        /// <param name="isInProgress"><see langword="true"/> to preserve existing race data and continue an ongoing race; <see
        /// langword="false"/> to clear previous data and start a new race.</param>
        public void StartRace(bool isInProgress = false) {
            // The transponder list is captured before Clear(), which would otherwise lose it, and
            // is restored as a new collection afterwards.
            var raceTransponderViewModels = RaceTransponderLiveViewModels;
            if (!isInProgress) {
                Clear();
            }
            RaceTransponderViewModels = new ObservableCollection<RaceTransponderViewModel>(raceTransponderViewModels);
            UpdateBackgroundColor();
            // Rolling set-zero and momentum starts mark racing as started straight away. Other
            // start types leave IsRacingStarted unchanged here.
            if (_raceViewModel.StartType == TimingEngine.Enums.StartType.RollingSetZero || _raceViewModel.StartType == TimingEngine.Enums.StartType.RollingSetZeroSeries || _raceViewModel.StartType == TimingEngine.Enums.StartType.Momentum) {
                IsRacingStarted = true;
                NotifyAllRacingItems();
            }

            _lastTick = DateTime.Now;
        }

        /// <summary>
        /// Determines whether the current entity is in a broken state based on recent race activity and average lap time.
        /// </summary>
        /// <remarks>An entity is considered broken if it has not completed a lap within a multiple of
        /// its average lap time, as defined by <see cref="RaceViewModel.BrokenAfterMultiplier"/>. The method
        /// accounts for total caution time when calculating the elapsed time since the last lap.</remarks>
        public void DetermineIfBroken() {
            // When detection is off the flag is cleared, so a racer marked broken earlier does not
            // stay marked.
            if (!_raceViewModel.IsBrokenDetectionEnabled) {
                IsBroken = false;
                return;
            }
            if (IsComplete) {
                return;
            }
            // With no laps there is no last lap to measure from, so IsBroken keeps its current
            // value.
            if (RaceLapViewModels.Count == 0) {
                return;
            }
            if (!base.AverageLap.HasValue) {
                return;
            }
            // Elapsed time since the last lap excludes total caution time, then is compared with
            // the average lap scaled by BrokenAfterMultiplier and rounded. Example: a 20 s average
            // with a multiplier of 3 flags the racer once more than 60 s have passed since the
            // last lap, not counting caution.
            if (TimeHelper.ConvertMicrosecondsToSeconds(TimeHelper.MicrosecondsUTCNow - _raceViewModel.TotalCautionMicroseconds - RaceLapViewModels.Last().MicrosecondsUTC) > Math.Round(base.AverageLap.Value * _raceViewModel.BrokenAfterMultiplier)) {
                IsBroken = true;
            } else {
                IsBroken = false;
            }
        }

        /// <summary>
        /// Ensures that the user interface updates to reflect the current staggered start state if it has not already been
        /// initiated.
        /// </summary>
        /// <remarks>This method triggers the activation of the staggered start timer and updates related
        /// UI properties only if the staggered start has not already begun. It should be called when staggered start
        /// functionality is required and has not yet been activated.</remarks>
        public void ForceStaggeredStartUI() {
            // Runs only once per staggered start, so repeated forcing does not restart the timer
            // or repeat the audio.
            if (_isDriverStaggeredStartBegin) {
                return;
            }

            StartStaggeredRaceTimer();
            NotifyPropertyChanged("IsQueueStaggeredStartCheckboxVisible");
            IsQueueStaggeredStartCheckboxChecked = false;
            StaggeredStartMicrosecondsUTCChange = StaggeredStartMicrosecondsUTC;
            _hitTimerColor = _raceViewModel.ColorLapCrossed;
            ShowVisualHit();

            switch (_raceViewModel.StaggeredFirstPassingAudioType) {
                case Model.Enums.StaggeredFirstPassingAudioType.SayDriverFirstLastName:
                    // The name is spoken immediately, while the vehicle number below waits in the
                    // queue.
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakImmediately(_driver!.PhoneticName);
                    break;
                case Model.Enums.StaggeredFirstPassingAudioType.SayVehicleNumber:
                    var carNumber = ScoringEngineGlobal.SelectedEvent!.IsUsingPermanentCarNumbers ? _eventRegistration!.PermanentNumber : CarNumber.ToString();
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"{DisplayHelper.VehicleTypeDisplay(false, false)} {carNumber}");
                    break;
                // PlayHorn and any unlisted type play the lap-crossed sound, and only when that
                // sound is enabled.
                case Model.Enums.StaggeredFirstPassingAudioType.PlayHorn:
                default:
                    if (ScoringEngineGlobal.RaceSoundsLapCrossed) {
                        ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.RaceSoundsLapCrossed);
                    }
                    break;
            }
        }

        /// <summary>
        /// Processes a GPS record and updates the view model state, including disqualification status and related UI sounds,
        /// based on GPS speed limits.
        /// </summary>
        /// <remarks>This method may trigger changes to race status and play notification sounds if the GPS
        /// speed exceeds allowed limits. No action is taken if the provided record is null or if the race is already
        /// complete.</remarks>
        /// <param name="gpsRecordViewModel">The GPS record to process.</param>
        public void AddGPSRecordViewModel(GPSRecordViewModel? gpsRecordViewModel) {
            if (gpsRecordViewModel is null) {
                return;
            }
            // Once the entry is complete, further GPS records cannot disqualify it.
            if (IsComplete) {
                return;
            }

            // Item1 of the result drives the disqualification notification and sound.
            if (TimingEngineManager.ProcessGPSRecord(this, gpsRecordViewModel, _raceViewModel.IsGPSSpeedDisqualifyEnabled, _raceViewModel.GPSSpeedDisqualifyKPH, _raceViewModel.StartMicrosecondsUTC).Item1) {
                NotifyPropertyChanged("IsDisqualified");
                // The sound plays only when both the setting and the GPS add-on are available.
                if (ScoringEngineGlobal.RaceSoundsGPSSpeedDisqualify && ScoringEngineGlobal.IsGPSAddOnAvailable) {
                    ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayer.SoundPlayerSelection.RaceSoundsGPSSpeedDisqualify);
                }
            }
        }

        #endregion Methods Public
    }
}
