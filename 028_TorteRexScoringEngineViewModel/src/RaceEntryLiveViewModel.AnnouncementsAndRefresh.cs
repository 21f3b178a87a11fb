/*
 * Turns lap, finish and race-progress events for one race entry into queued sounds and speech, and
 * keeps the entry's stored results and displayed details in step with the database.
 * PlayAndAnnounceLapInformation reads trigger flags on the entry, clears them, and builds the
 * spoken text from global announcer settings. UpdateRaceResult copies the live figures back onto
 * the stored race entry and saves it through the caller's database context. The Refresh methods
 * reload related records by their LIDs and raise property-change notifications so bound views
 * re-read the values. RecalculateRace does no calculation here; it only logs and sets a flag on
 * the parent race view model.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.SoundPlayer;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceEntryLiveViewModel : RaceEntryViewModel, IDataErrorInfo, IEventFPVFrequencyChangable
    {

        #region Announcements

        /// <summary>
        /// Runs three independent parts in order: the invalid-lap announcement, the valid-lap sound
        /// and sentence, and the overall laps-left call. Each queued utterance is spoken separately
        /// by AnnouncerWorker. A null overallLapsLeft only affects the last part.
        /// </summary>
        public void PlayAndAnnounceLapInformation(long? overallLapsLeft)
        {
            // Clearing the flag before announcing means one trigger yields at most one
            // announcement, however often this method is called afterwards.
            if (_isInvalidLapAddedAnnouncementTriggered)
            {
                _isInvalidLapAddedAnnouncementTriggered = false;
                // For an invalid lap only the driver is identified, by name or by number,
                // depending on the per-lap type setting. No lap time, laps-left or position text
                // is spoken.
                if (ScoringEngineGlobal.IsRaceDriverAnnouncedEachLapWhenLapInvalid)
                {
                    if (ScoringEngineGlobal.RaceDriverAnnouncedEachLapTypeID == (int)RaceDriverAnnouncedEachLapType.DriverName)
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(_driver.PhoneticName);
                    }

                    if (ScoringEngineGlobal.RaceDriverAnnouncedEachLapTypeID == (int)RaceDriverAnnouncedEachLapType.DriverCarNumber)
                    {
                        // With permanent car numbers on, the registration's permanent number is
                        // spoken; otherwise the per-race CarNumber is used.
                        string driverNumber = !ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers ? CarNumber.ToString() : _eventRegistration.PermanentNumber;
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(driverNumber);
                    }
                }
            }

            // Stays empty unless the valid-lap branch runs. It is replaced with a fresh builder
            // inside that branch.
            StringBuilder toSpeak = new StringBuilder();
            if (_isValidLapAddedAnnouncementTriggered)
            {
                // Exactly one lap sound plays, in priority order. Leader with the top-qualifying
                // icon comes first, but never in a qualifying round. Plain leader comes next, then
                // the ordinary lap-crossed sound. "Leader" means position 1 in whichever ranking,
                // overall or in-class, the race is sorted by. A sound is skipped if its own
                // setting is off, and the next one down is then tried.
                _isValidLapAddedAnnouncementTriggered = false;
                // Play Sounds
                if (
                    (_raceViewModel.RaceClassSortingType == RaceClassSortingType.Overall && FinalPositionOverall == 1 && IsTopQualifyingRunIconVisible && _raceViewModel.CurrentRound?.Type != RoundType.QualifyingRound && ScoringEngineGlobal.RaceSoundsLapCrossedAsLeaderWithTQ)
                    ||
                    (_raceViewModel.RaceClassSortingType == RaceClassSortingType.InClass && FinalPositionInClass == 1 && IsTopQualifyingRunIconVisible && _raceViewModel.CurrentRound?.Type != RoundType.QualifyingRound && ScoringEngineGlobal.RaceSoundsLapCrossedAsLeaderWithTQ)
                   )
                {
                    ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsLapCrossedAsLeaderWithTQ);
                }
                else if (
                        (_raceViewModel.RaceClassSortingType == RaceClassSortingType.Overall && FinalPositionOverall == 1 && ScoringEngineGlobal.RaceSoundsLapCrossedAsLeader)
                        ||
                        (_raceViewModel.RaceClassSortingType == RaceClassSortingType.InClass && FinalPositionInClass == 1 && ScoringEngineGlobal.RaceSoundsLapCrossedAsLeader)
                        )
                {
                    ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsLapCrossedAsLeader);
                }
                else if (ScoringEngineGlobal.RaceSoundsLapCrossed)
                {
                    ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsLapCrossed);
                }

                // Speech
                toSpeak = new StringBuilder();
                // The name goes into the combined sentence. The car number is queued at once as
                // its own utterance, so it is spoken before the rest of this lap's sentence.
                if (ScoringEngineGlobal.IsRaceDriverAnnouncedEachLap)
                {
                    if (ScoringEngineGlobal.RaceDriverAnnouncedEachLapTypeID == (int)RaceDriverAnnouncedEachLapType.DriverName)
                    {
                        toSpeak.Append(_driver.PhoneticName);
                    }

                    if (ScoringEngineGlobal.RaceDriverAnnouncedEachLapTypeID == (int)RaceDriverAnnouncedEachLapType.DriverCarNumber)
                    {
                        string driverNumber = !ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers ? CarNumber.ToString() : _eventRegistration.PermanentNumber;
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(driverNumber);
                    }
                }

                // Uses the most recent valid lap, not simply the last lap. If no lap is valid, no
                // time is added. The two announcement types differ only in the boolean passed to
                // GenerateLapTimeSpeechText.
                if (ScoringEngineGlobal.IsRaceLapTimeAnnouncedEachLap && RaceLapViewModels.Count > 0)
                {
                    RaceLapViewModel? raceLapViewModel = RaceLapViewModels.Where(x => x.IsValid).LastOrDefault();
                    if (raceLapViewModel is not null)
                    {
                        if (ScoringEngineGlobal.RaceLapTimeAnnouncedEachLapTypeID == (int)RaceLapTimeAnnouncedEachLapType.AboveOnly)
                        {
                            toSpeak.Append(" " + Helpers.TextToSpeechHelper.GenerateLapTimeSpeechText(TimeSpan.FromSeconds((double)raceLapViewModel.LapTimeSeconds), false));
                        }
                        else if (ScoringEngineGlobal.RaceLapTimeAnnouncedEachLapTypeID == (int)RaceLapTimeAnnouncedEachLapType.AboveAndBelow)
                        {
                            toSpeak.Append(" " + Helpers.TextToSpeechHelper.GenerateLapTimeSpeechText(TimeSpan.FromSeconds((double)raceLapViewModel.LapTimeSeconds), true));
                        }
                    }
                }

                // The per-driver countdown uses LengthLaps for timed races, and LapLimitCount for
                // lap races that have a limit. Example: LengthLaps 20, SortLaps 17, starting lap
                // setting 3 gives lapsLeft 3, which appends " 3 laps left". At 19 it appends "
                // final lap".
                if (_raceViewModel.LengthType == LengthType.Time && ScoringEngineGlobal.IsRaceDriverFinalLapsAnnounced)
                {
                    long lapsLeft = _raceViewModel.LengthLaps - SortLaps;
                    // A lapsLeft of zero is excluded. A negative value passes both tests but
                    // matches neither branch below, so nothing is appended once a driver is past
                    // the length.
                    if (lapsLeft <= ScoringEngineGlobal.RaceDriverFinalLapsAnnouncedStartingLap && lapsLeft != 0)
                    {
                        if (lapsLeft > 1)
                        {
                            toSpeak.Append(string.Format(" {0} laps left", lapsLeft));
                        }
                        else if (lapsLeft == 1)
                        {
                            toSpeak.Append(" final lap");
                        }
                    }
                }
                else if (_raceViewModel.LengthType == LengthType.Laps && _raceViewModel.IsLapLimit && ScoringEngineGlobal.IsRaceDriverFinalLapsAnnounced)
                {
                    long lapsLeft = _raceViewModel.LapLimitCount - SortLaps;
                    // Unlike the timed case, this also stops once the entry is complete, so a
                    // finished driver gets no countdown.
                    if (lapsLeft <= ScoringEngineGlobal.RaceDriverFinalLapsAnnouncedStartingLap && lapsLeft != 0 && !IsComplete)
                    {
                        if (lapsLeft > 1)
                        {
                            toSpeak.Append(string.Format(" {0} laps left", lapsLeft));
                        }
                        else if (lapsLeft == 1)
                        {
                            toSpeak.Append(" final lap");
                        }
                    }
                }

                if (ScoringEngineGlobal.IsRaceLapPositionAnnouncedEachLap)
                {
                    // " in " is added only when earlier text exists. A name plus position reads as
                    // "name in 2nd"; position alone is just the ordinal text.
                    if (toSpeak.Length > 0)
                    {
                        toSpeak.Append(" in ");
                    }

                    toSpeak.Append(DisplayHelper.AddOrdinal(Position));
                }

                // The finish announcement is guarded by _isFinishedAnnouncementTriggered. It is set
                // below and never cleared in this method, so each entry is announced as finished
                // only once.
                if (ScoringEngineGlobal.IsRaceDriverAnnouncedOnFinish && IsComplete && !_isFinishedAnnouncementTriggered)
                {
                    // Any finish type other than DriverName falls to the number form, which
                    // includes the vehicle-type word from DisplayHelper.
                    if (ScoringEngineGlobal.RaceDriverAnnouncedOnFinishTypeID == (int)RaceDriverAnnouncedOnFinishType.DriverName)
                    {
                        toSpeak.Append(" " + _driver.PhoneticName + " done");
                    }
                    else
                    {
                        string driverNumber = !ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers ? CarNumber.ToString() : _eventRegistration.PermanentNumber;
                        toSpeak.Append(string.Format(" {0} {1} done ", DisplayHelper.VehicleTypeDisplay(false, false), driverNumber));
                    }
                    if (ScoringEngineGlobal.IsRaceFinishingTimesAnnounced && IsComplete)
                    {
                        // The result phrase matches the race's sorting type. For the nullable
                        // statistics, nothing is added while the value has no value. Sorting types
                        // not listed add no result phrase.
                        switch (_raceViewModel.SortingType)
                        {
                            case SortingType.CompletedLapsAndTime:
                                // Example: CompletedLaps 12 and CompletedTime 300 seconds give "
                                // with a 12 lap <speech for 5:00> result ". The time is converted
                                // from seconds through a double into a TimeSpan.
                                toSpeak.Append(string.Format(" with a {0} lap {1} result ", CompletedLaps, Helpers.TextToSpeechHelper.GenerateLapTimeSpeechText(TimeSpan.FromSeconds((double)CompletedTime), false)));
                                break;
                            case SortingType.Top2Consecutive:
                                if (base.Top2Consecutive.HasValue)
                                {
                                    toSpeak.Append(string.Format(" with a {0} top 2 consecutive result ", Helpers.TextToSpeechHelper.GenerateLapTimeSpeechText(TimeSpan.FromSeconds((double)base.Top2Consecutive.Value), false)));
                                }
                                break;
                            case SortingType.Top3Consecutive:
                                if (base.Top3Consecutive.HasValue)
                                {
                                    toSpeak.Append(string.Format(" with a {0} top 3 consecutive result ", Helpers.TextToSpeechHelper.GenerateLapTimeSpeechText(TimeSpan.FromSeconds((double)base.Top3Consecutive.Value), false)));
                                }
                                break;
                            case SortingType.Top5Average:
                                if (base.Top5Average.HasValue)
                                {
                                    toSpeak.Append(string.Format(" with a {0} top 5 average result ", Helpers.TextToSpeechHelper.GenerateLapTimeSpeechText(TimeSpan.FromSeconds((double)base.Top5Average.Value), false)));
                                }
                                break;
                            case SortingType.FastestLap:
                                if (base.FastestLap.HasValue)
                                {
                                    toSpeak.Append(string.Format(" with a {0} fastest lap result", Helpers.TextToSpeechHelper.GenerateLapTimeSpeechText(TimeSpan.FromSeconds((double)base.FastestLap.Value), false)));
                                }
                                break;
                        }
                    }
                    // The flag is set even when finishing times are not announced, so the finish
                    // part of the sentence is never repeated for this entry.
                    _isFinishedAnnouncementTriggered = true;
                }

                // Nothing is queued when no setting contributed text. This avoids an empty
                // utterance.
                if (toSpeak.Length > 0)
                {
                    ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(toSpeak.ToString());
                }
            }

            // This part runs on every call, whether or not a lap was triggered. Lifted comparisons
            // on a null overallLapsLeft are false, so null announces nothing. Values of zero or
            // below match neither branch.
            if (ScoringEngineGlobal.IsRaceOverallFinalLapsAnnounced)
            {
                if (overallLapsLeft <= ScoringEngineGlobal.RaceOverallFinalLapsAnnouncedStartingLap)
                {
                    if (overallLapsLeft > 1)
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(string.Format("{0} laps left ", overallLapsLeft));
                    }
                    else if (overallLapsLeft == 1)
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue("final lap ");
                    }
                }
            }
        }

        /// <summary>
        /// The live estimate is always updated. The start estimate changes only when
        /// isStartingPosition is true. Both are stored as strings for display.
        /// </summary>
        public void SetEstimatedQualifyingPosition(int estimatedQualifyingPosition, bool isStartingPosition)
        {
            // If this is starting / best run, set both
            LiveEstimatedQualifyingPosition = estimatedQualifyingPosition.ToString();
            if (isStartingPosition)
            {
                StartEstimatedQualifyingPosition = estimatedQualifyingPosition.ToString();
            }
        }
        #endregion

        #region UpdateResults

        /// <summary>
        /// Copies every tracked result field onto the stored entity, then saves once through
        /// DataManager. Passing transactionDbContext lets the save use the caller's context rather
        /// than a separate one. Any field not copied here keeps whatever value the entity already
        /// holds.
        /// </summary>
        public void UpdateRaceResult(ScoringEngineDbContext transactionDbContext)
        {
            _raceEntry.IsStaggeredStartForced = IsStaggeredStartForced;
            _raceEntry.StaggeredStartLapType = StaggeredStartLapType;
            _raceEntry.StaggeredStartMicrosecondsUTC = StaggeredStartMicrosecondsUTC;
            _raceEntry.DragRaceStartMicrosecondsUTC = DragRaceStartMicrosecondsUTC;
            _raceEntry.IsDisqualified = base.IsDisqualified;
            _raceEntry.DisqualifiedReason = DisqualifiedReason;
            _raceEntry.IsDidNotStart = base.IsDidNotStart;
            _raceEntry.IsFalseStart = IsFalseStart;
            _raceEntry.IsDidNotFinish = base.IsDidNotFinish;
            _raceEntry.FinalPositionOverall = FinalPositionOverall;
            _raceEntry.FinalPositionInClass = FinalPositionInClass;

            _raceEntry.DialInTime = DialInTime;
            _raceEntry.ReactionTime = ReactionTime;
            _raceEntry.SixtyFootTime = SixtyFootTime;
            _raceEntry.MidElapsedTime = MidElapsedTime;
            _raceEntry.FinalElapsedTime = FinalElapsedTime;
            _raceEntry.HoleShotTime = base.HoleShotTime;
            _raceEntry.CompletedLaps = CompletedLaps;
            _raceEntry.CurrentSectorNumber = CurrentSectorNumber;
            _raceEntry.SectorTimeSinceLastLap = SectorTimeSinceLastLap;
            _raceEntry.CurrentSplitNumber = CurrentSplitNumber;
            _raceEntry.SplitTimeSinceLastLap = SplitTimeSinceLastLap;
            _raceEntry.CompletedTime = CompletedTime;

            _raceEntry.FastestLap = base.FastestLap;
            _raceEntry.SecondFastestLap = SecondFastestLap;
            _raceEntry.ThirdFastestLap = ThirdFastestLap;
            _raceEntry.AverageLap = base.AverageLap;
            _raceEntry.Top5Average = base.Top5Average;
            _raceEntry.Top10Average = base.Top10Average;
            _raceEntry.Top15Average = base.Top15Average;
            _raceEntry.Top2Consecutive = base.Top2Consecutive;
            _raceEntry.Top3Consecutive = base.Top3Consecutive;
            _raceEntry.StandardDeviation = StandardDeviation;
            _raceEntry.ConsistencyPercent = ConsistencyPercent;
            _raceEntry.JokerLanePassedCount = JokerLanePassedCount;

            _raceEntry.FastestSpeedTrapKPH = FastestSpeedTrapKPH;
            _raceEntry.FastestRaceLineKPH = FastestRaceLineKPH;
            _raceEntry.LastVoltage = LastVoltage;
            _raceEntry.LastTemperatureCelcius = LastTemperatureCelcius;

            _raceEntry.LapsAheadOfNext = LapsAheadOfNext;
            _raceEntry.TimeAheadofNext = TimeAheadOfNext;

            // The single save comes after all assignments, so the stored row gets the whole
            // snapshot together.
            ScoringEngineGlobal.DataManager.UpdateRaceEntry(_raceEntry, transactionDbContext);
        }
        #endregion

        #region UpdateViewModel
        /// <summary>
        /// Order matters. _driver and _raceClass are reloaded first because the later lookups use
        /// their LIDs. _eventRegistration must be loaded before the manufacturer lookups, which
        /// read their IDs from it.
        /// </summary>
        public void RefreshDriverNamesCarInformationCountrySpeedTrapClassInfo()
        {
            _driver = ScoringEngineGlobal.DataManager.GetDriver(_driver.LID);
            _raceClass = ScoringEngineGlobal.DataManager.GetRaceClass(_raceClass.LID);
            _country = ScoringEngineGlobal.DataManager.GetCountryByDriverLID(_driver.LID);
            _eventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistrationByEventLIDDriverLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent.LID, _driver.LID, _raceClass.LID);
            // Only get most recent membership on Event Start not but not while racing (for speed trap kph changes)
            _driverMembership = ScoringEngineGlobal.DataManager.GetDriverMembershipByDriverLID(_driver.LID);
            _globalManufacturer = ScoringEngineGlobal.DataManager.GetGlobalManufacturer(_eventRegistration.GlobalManufacturerID);
            _globalChassisManufacturer = ScoringEngineGlobal.DataManager.GetGlobalChassisManufacturer(_eventRegistration.GlobalChassisManufacturerID);
            // The names raised here must match the bound property names exactly. A misspelt name
            // would leave that binding showing old data.
            NotifyPropertyChanged("DriverName");
            NotifyPropertyChanged("RaceClassColor");
            NotifyPropertyChanged("RaceClassName");
            NotifyPropertyChanged("Country");
            NotifyPropertyChanged("CountryToolTip");
            NotifyPropertyChanged("GlobalManufacturer");
            NotifyPropertyChanged("GlobalChassisManufacturer");
            NotifyPropertyChanged("PermanentNumber");
            NotifyPropertyChanged("PrimaryColor");
            NotifyPropertyChanged("SecondaryColor");
            NotifyPropertyChanged("MeasurementUnitType");
            NotifyPropertyChanged("SpeedTrapKPH");
        }
        /// <summary>
        /// Only the two colour properties are notified; nothing else is derived from the number
        /// colour here.
        /// </summary>
        public void RefreshEventNumberColor(EventNumberColor eventNumberColor)
        {
            _eventNumberColor = eventNumberColor;
            NotifyPropertyChanged("PrimaryColor");
            NotifyPropertyChanged("SecondaryColor");
        }

        /// <summary>
        /// Rebuilds the transponder list from scratch. The rental fields are nulled and a new
        /// collection is assigned before any lookup, so stale entries never survive a refresh.
        /// </summary>
        public void RefreshTransponderEventFPVFrequencies()
        {
            TransponderRentalColor = null;
            TransponderRentalNumber = null;
            TransponderRentalTransponderNumber = null;
            GPSTransponderRentalColor = null;
            GPSTransponderRentalNumber = null;
            GPSTransponderRentalTransponderNumber = null;

            RaceTransponderViewModels = new ObservableCollection<RaceTransponderViewModel>();
            RaceEntry? raceEntry = ScoringEngineGlobal.DataManager.GetRaceEntry(_raceEntry.LID);
            // If the race entry no longer exists, the method stops with an empty list and nulled
            // rental fields. No change notifications are raised on this path.
            if (raceEntry is null)
            {
                return;
            }

            // For each of the first two transponder types, at most one transponder is added,
            // chosen by priority. First comes a rental recorded on the race entry, which needs all
            // three rental fields set. Next is an event rental currently in use, then the driver's
            // primary transponder for the class.
            DriverRaceClassTransponder? driverRaceClassTransponder = ScoringEngineGlobal.DataManager.GetDriverRaceClassTransponderPrimaryByType(_eventRegistration.DriverLID, _eventRegistration.RaceClassLID, TorteRex.TimingEngine.Enums.TransponderType.TorteRex);
            EventDriverRaceClassTransponderRental? eventDriverRaceClassTransponderRentalInUseTorteRex = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalInUseByEventLIDDriverLIDRaceClassLIDType(ScoringEngineGlobal.SelectedEvent.LID, _driver.LID, _raceClass.LID, TorteRex.TimingEngine.Enums.TransponderType.TorteRex);
            if (raceEntry.TransponderRentalColor is not null && raceEntry.TransponderRentalNumber is not null && raceEntry.TransponderRentalTransponderNumber is not null)
            {
                TransponderRentalColor = raceEntry.TransponderRentalColor;
                TransponderRentalNumber = raceEntry.TransponderRentalNumber;
                TransponderRentalTransponderNumber = raceEntry.TransponderRentalTransponderNumber;
                // Rentals carry CarID 0. The cast to long is safe here because the enclosing test
                // has already checked that TransponderRentalTransponderNumber is not null.
                RaceTransponderLiveViewModel raceTransponderLiveViewModel = new RaceTransponderLiveViewModel() { Type = TorteRex.TimingEngine.Enums.TransponderType.TorteRex, TransponderNumber = (long)TransponderRentalTransponderNumber, CarID = (long)0, RentalColor = raceEntry.TransponderRentalColor, RentalNumber = raceEntry.TransponderRentalNumber };
                RaceTransponderViewModels.Add(raceTransponderLiveViewModel);
            }
            else if (eventDriverRaceClassTransponderRentalInUseTorteRex is not null)
            {
                // An event rental sets colour and number, but leaves
                // TransponderRentalTransponderNumber null. The transponder number goes only into
                // the list item.
                TransponderRentalColor = eventDriverRaceClassTransponderRentalInUseTorteRex.Color;
                TransponderRentalNumber = eventDriverRaceClassTransponderRentalInUseTorteRex.Number;
                RaceTransponderLiveViewModel raceTransponderLiveViewModel = new RaceTransponderLiveViewModel() { Type = TorteRex.TimingEngine.Enums.TransponderType.TorteRex, TransponderNumber = eventDriverRaceClassTransponderRentalInUseTorteRex.TransponderNumber, CarID = (long)0, RentalColor = eventDriverRaceClassTransponderRentalInUseTorteRex.Color, RentalNumber = eventDriverRaceClassTransponderRentalInUseTorteRex.Number };
                RaceTransponderViewModels.Add(raceTransponderLiveViewModel);
            }
            else if (driverRaceClassTransponder is not null)
            {
                RaceTransponderLiveViewModel raceTransponderLiveViewModel = new RaceTransponderLiveViewModel() { Type = TorteRex.TimingEngine.Enums.TransponderType.TorteRex, TransponderNumber = driverRaceClassTransponder.TransponderNumber, CarID = driverRaceClassTransponder.CarID, RentalColor = null, RentalNumber = null };
                RaceTransponderViewModels.Add(raceTransponderLiveViewModel);
            }
            NotifyPropertyChanged("TransponderType");
            NotifyPropertyChanged("TransponderDisplay");
            NotifyPropertyChanged("TransponderCount");

            // The same priority runs again for the ProTimer type, filling the GPS rental fields.
            // The driverRaceClassTransponder variable is reused for this lookup.
            driverRaceClassTransponder = ScoringEngineGlobal.DataManager.GetDriverRaceClassTransponderPrimaryByType(_eventRegistration.DriverLID, _eventRegistration.RaceClassLID, TorteRex.TimingEngine.Enums.TransponderType.ProTimer);
            EventDriverRaceClassTransponderRental? eventDriverRaceClassTransponderRentalInUseGPS = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalInUseByEventLIDDriverLIDRaceClassLIDType(ScoringEngineGlobal.SelectedEvent.LID, _driver.LID, _raceClass.LID, TorteRex.TimingEngine.Enums.TransponderType.ProTimer);
            if (raceEntry.GPSTransponderRentalColor is not null && raceEntry.GPSTransponderRentalNumber is not null && raceEntry.GPSTransponderRentalTransponderNumber is not null)
            {
                GPSTransponderRentalColor = raceEntry.GPSTransponderRentalColor;
                GPSTransponderRentalNumber = raceEntry.GPSTransponderRentalNumber;
                GPSTransponderRentalTransponderNumber = raceEntry.GPSTransponderRentalTransponderNumber;
                RaceTransponderLiveViewModel raceTransponderLiveViewModel = new RaceTransponderLiveViewModel() { Type = TorteRex.TimingEngine.Enums.TransponderType.ProTimer, TransponderNumber = (long)GPSTransponderRentalTransponderNumber, CarID = (long)0, RentalColor = raceEntry.GPSTransponderRentalColor, RentalNumber = raceEntry.GPSTransponderRentalNumber };
                RaceTransponderViewModels.Add(raceTransponderLiveViewModel);
            }
            else if (eventDriverRaceClassTransponderRentalInUseGPS is not null)
            {
                GPSTransponderRentalColor = eventDriverRaceClassTransponderRentalInUseGPS.Color;
                GPSTransponderRentalNumber = eventDriverRaceClassTransponderRentalInUseGPS.Number;
                RaceTransponderLiveViewModel raceTransponderLiveViewModel = new RaceTransponderLiveViewModel() { Type = TorteRex.TimingEngine.Enums.TransponderType.ProTimer, TransponderNumber = eventDriverRaceClassTransponderRentalInUseGPS.TransponderNumber, CarID = (long)0, RentalColor = eventDriverRaceClassTransponderRentalInUseGPS.Color, RentalNumber = eventDriverRaceClassTransponderRentalInUseGPS.Number };
                RaceTransponderViewModels.Add(raceTransponderLiveViewModel);
            }
            else if (driverRaceClassTransponder is not null)
            {
                RaceTransponderLiveViewModel raceTransponderLiveViewModel = new RaceTransponderLiveViewModel() { Type = TorteRex.TimingEngine.Enums.TransponderType.ProTimer, TransponderNumber = driverRaceClassTransponder.TransponderNumber, CarID = driverRaceClassTransponder.CarID, RentalColor = null, RentalNumber = null };
                RaceTransponderViewModels.Add(raceTransponderLiveViewModel);
            }
            NotifyPropertyChanged("TransponderType");
            NotifyPropertyChanged("TransponderDisplay");
            NotifyPropertyChanged("TransponderCount");

            // The Galaxy type has no rental path; only the driver's primary transponder is added.
            // With all three types found, the list holds three entries.
            driverRaceClassTransponder = ScoringEngineGlobal.DataManager.GetDriverRaceClassTransponderPrimaryByType(_eventRegistration.DriverLID, _eventRegistration.RaceClassLID, TorteRex.TimingEngine.Enums.TransponderType.Galaxy);
            if (driverRaceClassTransponder is not null)
            {
                RaceTransponderLiveViewModel raceTransponderLiveViewModel = new RaceTransponderLiveViewModel() { Type = TorteRex.TimingEngine.Enums.TransponderType.Galaxy, TransponderNumber = driverRaceClassTransponder.TransponderNumber, CarID = driverRaceClassTransponder.CarID, RentalColor = null, RentalNumber = null };
                RaceTransponderViewModels.Add(raceTransponderLiveViewModel);
            }
            NotifyPropertyChanged("TransponderType");
            NotifyPropertyChanged("TransponderDisplay");
            NotifyPropertyChanged("TransponderCount");

            // The frequency record is looked up only when an event is selected and a frequency is
            // set. Otherwise it is cleared, so FrequencyName and FrequencyColor reflect the
            // absence.
            VideoFrequency = raceEntry.VideoFrequency;
            if (ScoringEngineGlobal.SelectedEvent is not null)
            {
                if (VideoFrequency != null)
                {
                    _eventFPVFrequency = ScoringEngineGlobal.DataManager.GetEventFPVFrequencyByEventLIDFrequency(ScoringEngineGlobal.SelectedEvent.LID, (long)raceEntry.VideoFrequency!);
                }
                else
                {
                    _eventFPVFrequency = null;
                }
            }
            else
            {
                _eventFPVFrequency = null;
            }
            NotifyPropertyChanged("FrequencyName");
            NotifyPropertyChanged("FrequencyColor");
        }

        /// <summary>
        /// Only raises the notification, so bindings re-read LeftDetailMargin.
        /// </summary>
        public void RefreshLeftDetailMargin()
        {
            NotifyPropertyChanged("LeftDetailMargin");
        }

        public void RecalculateRace()
        {
            // Writes a millisecond-timestamped line to WorkerLog.txt before setting the flag,
            // giving a record of each trigger.
            TorteRex.Logging.Logger.Log(string.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered (in RaceEntry): RecalculateRace"), "WorkerLog.txt");
            _raceViewModel.IsRecalculateRaceTriggered = true;
        }

        /// <summary>
        /// Copies Points from the stored record onto the in-memory entity, and raises a
        /// notification only when the value differs.
        /// </summary>
        public void RefreshPointsFromDatabaseRecords()
        {
            RaceEntry? raceEntry = ScoringEngineGlobal.DataManager.GetRaceEntry(_raceEntry.LID);
            if (_raceEntry.Points != raceEntry!.Points) // I didnt think I needed this if statement, but points were disappearing when running event in demo mode
            {
                _raceEntry.Points = raceEntry.Points;
                NotifyPropertyChanged("Points");
            }
        }

        #endregion
    }
}
