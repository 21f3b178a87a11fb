/*
 * Serves one race entry's live results to bindable views. Each read of a list property copies the
 * base class's laps, sectors, segments, pit stops, speed traps or joker lanes into a new
 * ObservableCollection, filtered by the owning race's LapSplitFilter. The constructor stores the
 * model records in fields before calling Initialize and LoadRaceEntryLive.
 * LoadCompletedRaceEntryDetails copies a stored result onto the entry, rebuilds the child
 * collections, and then has TimingEngineManager recompute the statistics. The refresh methods
 * mostly raise property-change notifications. UpdateLiveInsert broadcasts the entry's changes
 * through the race view model and announces a driver's first check-in.
 */
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using TorteRex.Logging;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceEntryLiveViewModel : RaceEntryViewModel, IDataErrorInfo, IEventFPVFrequencyChangable
    {
        #region Properties

        /// <summary>
        /// Checks if the latest time to the last passed sector is also the overall fastest time to that sector
        /// </summary>
        public bool IsFastestTimeToSectorOverall()
        {
            // Without a fastest lap on record, the method returns false before any sector lookup
            // is made.
            decimal? fastestLap = base.FastestLap;
            if (!fastestLap.HasValue)
            {
                return false;
            }

            // A current sector of 1 or lower means no earlier sector exists to compare. Otherwise
            // the sector just passed is CurrentSectorNumber - 1, so a current sector of 3 checks
            // sector 2.
            if (this.CurrentSectorNumber <= 1)
            {
                return false;
            }

            decimal? fastestOverSector = this.GetFastestOverallSectorTimeSinceLastLapBeforeAdjustments(this.CurrentSectorNumber - 1);
            decimal? latestSector = this.GetLatestSectorTimeSinceLastLapBeforeAdjustments(this.CurrentSectorNumber - 1);

            // Lifted equality on decimal? counts two nulls as equal. If neither lookup finds a
            // time, the result is true. One null and one value gives false.
            if (fastestOverSector == latestSector)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if the latest time to the last passed sector is also this entry's fastest time to that sector
        /// </summary>
        public bool IsFastestTimeToSectorPersonal()
        {
            decimal? fastestLap = base.FastestLap;
            if (!fastestLap.HasValue)
            {
                return false;
            }

            if (this.CurrentSectorNumber <= 1)
            {
                return false;
            }

            // Same steps as the overall check, but the latest time is compared with this entry's
            // own fastest time to the sector.
            decimal? fastestSector = this.GetFastestSectorTimeSinceLastLapBeforeAdjustments(this.CurrentSectorNumber - 1);
            decimal? latestSector = this.GetLatestSectorTimeSinceLastLapBeforeAdjustments(this.CurrentSectorNumber - 1);

            if (fastestSector == latestSector)
            {
                return true;
            }

            return false;
        }

        #region RaceEntry Collections

        /// <summary>
        /// Each read builds a new collection holding the same items as RaceTransponderViewModels.
        /// Adding to or removing from the returned collection leaves the base list unchanged. Cast
        /// throws InvalidCastException if any item is not a RaceTransponderLiveViewModel.
        /// </summary>
        public ObservableCollection<RaceTransponderLiveViewModel> RaceTransponderLiveViewModels
        {
            get
            {
                return new ObservableCollection<RaceTransponderLiveViewModel>(
                    this.RaceTransponderViewModels
                    .Cast<RaceTransponderLiveViewModel>());
            }
        }

        /// <summary>
        /// With valid laps numbered 1 to 14, this returns laps 5 to 14 in that order. Invalid laps
        /// are removed before the ten are taken, so they never use up a place.
        /// </summary>
        public ObservableCollection<RaceLapLiveViewModel> RaceLapLiveViewModelsLatestTen
        {
            get
            {
                // Takes the ten highest lap numbers among valid laps,
                // then reverses them so the list reads oldest to newest. Fewer than ten matching
                // laps gives a shorter list, and none gives an empty one.
                return new ObservableCollection<RaceLapLiveViewModel>(
                    this.RaceLapViewModels
                    .Where(x => x.IsValid)
                    .OrderByDescending(x => x.LapNumber)
                    .Take(10)
                    .Reverse()
                    .Cast<RaceLapLiveViewModel>());
            }
        }

        public ObservableCollection<RaceLapLiveViewModel> RaceLapLiveViewModels
        {
            get
            {
                // The filter belongs to the parent race, so one setting drives every entry's
                // lists. Any value without its own case falls into default and shows valid laps
                // only.
                switch (_raceViewModel.LapSplitFilter)
                {
                    case LapSplitFilter.IsValid:
                    default:
                        return new ObservableCollection<RaceLapLiveViewModel>(
                                 this.RaceLapViewModels
                                     .Where(x => x.IsValid)
                                     .Cast<RaceLapLiveViewModel>());
                    // Keeps only laps flagged IsBreakout, whether or not they are also valid.
                    case LapSplitFilter.IsBreakout:
                        return new ObservableCollection<RaceLapLiveViewModel>(
                             this.RaceLapViewModels
                                 .Where(x => x.IsBreakout)
                                 .Cast<RaceLapLiveViewModel>());
                    // Includes invalid laps as well. The order is whatever RaceLapViewModels
                    // already holds.
                    case LapSplitFilter.All:
                        return new ObservableCollection<RaceLapLiveViewModel>(
                                this.RaceLapViewModels
                                        .Cast<RaceLapLiveViewModel>());
                }
            }
        }

        public ObservableCollection<RaceSectorLiveViewModel> RaceSectorLiveViewModels
        {
            get
            {
                // Sectors have no IsBreakout case. The breakout filter therefore lands in default
                // and shows valid sectors.
                switch (_raceViewModel.LapSplitFilter)
                {
                    case LapSplitFilter.IsValid:
                    default:
                        return new ObservableCollection<RaceSectorLiveViewModel>(
                                 this.RaceSectorViewModels
                                         .Where(x => x.IsValid)
                                         .Cast<RaceSectorLiveViewModel>());
                    case LapSplitFilter.All:
                        return new ObservableCollection<RaceSectorLiveViewModel>(
                                this.RaceSectorViewModels
                                        .Cast<RaceSectorLiveViewModel>());
                }
            }
        }

        public ObservableCollection<RaceSegmentLiveViewModel> RaceSegmentLiveViewModels
        {
            get
            {
                // Same rule as sectors: IsBreakout and any other unhandled value show valid
                // segments only.
                switch (_raceViewModel.LapSplitFilter)
                {
                    case LapSplitFilter.IsValid:
                    default:
                        return new ObservableCollection<RaceSegmentLiveViewModel>(
                                 this.RaceSegmentViewModels
                                         .Where(x => x.IsValid)
                                         .Cast<RaceSegmentLiveViewModel>());
                    case LapSplitFilter.All:
                        return new ObservableCollection<RaceSegmentLiveViewModel>(
                                this.RaceSegmentViewModels
                                        .Cast<RaceSegmentLiveViewModel>());
                }
            }
        }

        /// <summary>
        /// This property has the same name as the base class property. That is why the getter reads
        /// base.RacePitStopViewModels to reach the unfiltered list. A reference typed as
        /// RaceEntryViewModel also reaches the base list, unfiltered.
        /// </summary>
        public ObservableCollection<RacePitStopViewModel> RacePitStopViewModels
         {
            get
            {
                switch (_raceViewModel.LapSplitFilter)
                {
                    case LapSplitFilter.IsValid:
                    default:
                        // The items are already RacePitStopViewModel, so no Cast is needed, unlike
                        // the lap, sector and segment lists.
                        return new ObservableCollection<RacePitStopViewModel>(
                                 base.RacePitStopViewModels
                                     .Where(x => x.IsValid));
                    case LapSplitFilter.All:
                        return new ObservableCollection<RacePitStopViewModel>(
                                base.RacePitStopViewModels);
                }
            }
        }

        /// <summary>
        /// Same pattern as pit stops: valid-only by default, everything under All, and IsBreakout
        /// treated as default.
        /// </summary>
        public ObservableCollection<RaceSpeedTrapViewModel> RaceSpeedTrapViewModels
        {
            get
            {
                switch (_raceViewModel.LapSplitFilter)
                {
                    case LapSplitFilter.IsValid:
                    default:
                        return new ObservableCollection<RaceSpeedTrapViewModel>(
                                 base.RaceSpeedTrapViewModels
                                     .Where(x => x.IsValid));
                    case LapSplitFilter.All:
                        return new ObservableCollection<RaceSpeedTrapViewModel>(
                                base.RaceSpeedTrapViewModels);
                }
            }
        }

        /// <summary>
        /// Same pattern again for joker-lane passes, read from the unfiltered base list.
        /// </summary>
        public ObservableCollection<RaceJokerLaneViewModel> RaceJokerLaneViewModels
        {
            get
            {
                switch (_raceViewModel.LapSplitFilter)
                {
                    case LapSplitFilter.IsValid:
                    default:
                        return new ObservableCollection<RaceJokerLaneViewModel>(
                                 base.RaceJokerLaneViewModels
                                     .Where(x => x.IsValid));
                    case LapSplitFilter.All:
                        return new ObservableCollection<RaceJokerLaneViewModel>(
                                base.RaceJokerLaneViewModels);
                }
            }
        }

        public EventMultiMainSeedingViewModel EventMultiMainSeedingViewModel
        {
            get
            {
                return _eventMultiMainSeedingViewModel;
            }
        }

        public bool IsBumpUp
        {
            get
            {
                return _isBumpUp;
            }

            set
            {
                // Setting the current value again does nothing: no notification and no service
                // request.
                if (_isBumpUp != value)
                {
                    _isBumpUp = value;
                    NotifyPropertyChanged("IsBumpUp");

                    // The request goes out after the field has changed and the notification has
                    // fired. It carries this entry's LID and the new value.
                    ServiceHelper.SendChildSetBumpUpToRaceEntryRequest(_raceEntry.LID, value);
                }
            }
        }

        public string LadderMainIsOdd
        {
            get
            {
                // Converts the flag to display text: true gives "Odd" and false gives "Even".
                return _ladderMainIsOdd ? "Odd" : "Even";
            }
        }

        public string BumpUpSingleResult
        {
            get
            {
                // This getter and the other BumpUp getters return an empty string when no seeding
                // view model is attached. Bindings then show a blank instead of a null.
                if (_eventMultiMainSeedingViewModel != null)
                {
                    return _eventMultiMainSeedingViewModel.SingleResult;
                }

                return string.Empty;
            }
        }

        public string BumpUpSinglePoints
        {
            get
            {
                if (_eventMultiMainSeedingViewModel != null)
                {
                    return _eventMultiMainSeedingViewModel.SinglePoints;
                }

                return string.Empty;
            }
        }

        public string BumpUpDoubleResult
        {
            get
            {
                if (_eventMultiMainSeedingViewModel != null)
                {
                    return _eventMultiMainSeedingViewModel.DoubleResult;
                }

                return string.Empty;
            }
        }

        public string BumpUpDoublePoints
        {
            get
            {
                if (_eventMultiMainSeedingViewModel != null)
                {
                    return _eventMultiMainSeedingViewModel.DoublePoints;
                }

                return string.Empty;
            }
        }

        public string BumpUpTripleResult
        {
            get
            {
                if (_eventMultiMainSeedingViewModel != null)
                {
                    return _eventMultiMainSeedingViewModel.TripleResult;
                }

                return string.Empty;
            }
        }

        public string BumpUpTriplePoints
        {
            get
            {
                if (_eventMultiMainSeedingViewModel != null)
                {
                    return _eventMultiMainSeedingViewModel.TriplePoints;
                }

                return string.Empty;
            }
        }

        public string BumpUpResult
        {
            get
            {
                if (_eventMultiMainSeedingViewModel != null)
                {
                    return _eventMultiMainSeedingViewModel.Result;
                }

                return string.Empty;
            }
        }

        public string BumpUpTieBreaker
        {
            get
            {
                if (_eventMultiMainSeedingViewModel != null)
                {
                    return _eventMultiMainSeedingViewModel.TieBreaker;
                }

                return string.Empty;
            }
        }

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// All record fields are assigned before Initialize and LoadRaceEntryLive run, so both
        /// calls find them in place. The transponder records are not stored here; they are passed
        /// straight to LoadRaceEntryLive.
        /// </summary>
        public RaceEntryLiveViewModel(
            RaceViewModel raceViewModel,
            long initialStackingPosition,
            RaceEntry raceEntry,
            EventRegistration eventRegistration,
            Driver driver,
            DriverProfile driverProfile,
            State state,
            Country country,
            RaceClass raceClass,
            EventRaceClassSetting eventRaceClassSetting,
            DriverRaceClassCarInformation driverRaceClassCarInformation,
            GlobalManufacturer globalManufacturer,
            GlobalChassisManufacturer globalChassisManufacturer,
            DriverMembership driverMembership,
            DriverRaceClassTransponder driverRaceClassTransponder,
            EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRental,
            DriverRaceClassTransponder driverRaceClassGPSTransponder,
            EventDriverRaceClassTransponderRental eventDriverRaceClassGPSTransponderRental,
            DriverRaceClassTransponder driverRaceClassLeaderLightTransponder,
            EventNumberColor eventNumberColor,
            EventFPVFrequency eventFPVFrequency
            )
        {
            _raceEntry = raceEntry;
            _eventNumberColor = eventNumberColor;
            _eventFPVFrequency = eventFPVFrequency;

            _raceViewModel = raceViewModel;
            _eventRegistration = eventRegistration;
            _driver = driver;
            _driverProfile = driverProfile;
            _state = state;
            _country = country;
            _raceClass = raceClass;
            _eventRaceClassSetting = eventRaceClassSetting;
            _driverRaceClassCarInformation = driverRaceClassCarInformation;
            _globalManufacturer = globalManufacturer;
            _globalChassisManufacturer = globalChassisManufacturer;
            _driverMembership = driverMembership;

            this.Initialize(initialStackingPosition);
            this.LoadRaceEntryLive(driverRaceClassTransponder, eventDriverRaceClassTransponderRental, driverRaceClassGPSTransponder, eventDriverRaceClassGPSTransponderRental, driverRaceClassLeaderLightTransponder);
        }
        #endregion Constructors

        #region Public Functions

        /// <summary>
        /// Replaces the base adjustment collection without raising a notification.
        /// RefreshAdjustmentInfluencedSavedStatistics and LoadCompletedRaceEntryDetails both raise
        /// the "RaceAdjustmentViewModels" change.
        /// </summary>
        public void LoadRaceAdjustments(List<RaceAdjustment> raceAdjustments)
        {
            base.RaceAdjustmentViewModels = new ObservableCollection<RaceAdjustmentViewModel>(LoadRaceAdjustmentsIntoRaceAdjustmentLiveViewModels(raceAdjustments).Cast<RaceAdjustmentViewModel>());
        }

        /// <summary>
        /// Loads a finished result in three steps: it copies the stored values from raceEntry,
        /// rebuilds every child collection from the given lists, and then recomputes the in-memory
        /// statistics from them.
        /// </summary>
        public void LoadCompletedRaceEntryDetails(
            RaceEntry raceEntry,
            List<RaceTransponder> raceTransponders,
            List<RaceLap> raceLaps,
            List<RaceSector> raceSectors,
            List<RaceSegment> raceSegments,
            List<RacePitStop> racePitStops,
            List<RaceSpeedTrap> raceSpeedTraps,
            List<RaceJokerLane> raceJokerLanes,
            List<TransponderRental> transponderRentals)
        {
            // These staggered-start and drag-race start values are copied first so the entry
            // matches the stored record.
            base.IsStaggeredStartForced = raceEntry.IsStaggeredStartForced;
            base.StaggeredStartLapType = raceEntry.StaggeredStartLapType;
            base.StaggeredStartMicrosecondsUTC = raceEntry.StaggeredStartMicrosecondsUTC;
            base.DragRaceStartMicrosecondsUTC = raceEntry.DragRaceStartMicrosecondsUTC;

            base.IsDisqualified = raceEntry.IsDisqualified;
            base.DisqualifiedReason = raceEntry.DisqualifiedReason;
            base.IsDidNotStart = raceEntry.IsDidNotStart;
            base.IsFalseStart = raceEntry.IsFalseStart;
            base.IsDidNotFinish = raceEntry.IsDidNotFinish;
            base.FinalPositionOverall = raceEntry.FinalPositionOverall;
            base.FinalPositionInClass = raceEntry.FinalPositionInClass;

            base.DialInTime = raceEntry.DialInTime;
            base.ReactionTime = raceEntry.ReactionTime;
            base.SixtyFootTime = raceEntry.SixtyFootTime;
            base.MidElapsedTime = raceEntry.MidElapsedTime;
            base.FinalElapsedTime = raceEntry.FinalElapsedTime;

            base.HoleShotTime = raceEntry.HoleShotTime;
            base.CompletedLaps = raceEntry.CompletedLaps;
            base.CurrentSectorNumber = raceEntry.CurrentSectorNumber;
            base.SectorTimeSinceLastLap = raceEntry.SectorTimeSinceLastLap;
            base.CurrentSplitNumber = raceEntry.CurrentSplitNumber;
            base.SplitTimeSinceLastLap = raceEntry.SplitTimeSinceLastLap;
            base.CompletedTime = raceEntry.CompletedTime;
            base.FastestLap = raceEntry.FastestLap;
            base.SecondFastestLap = raceEntry.SecondFastestLap;
            base.ThirdFastestLap = raceEntry.ThirdFastestLap;
            base.AverageLap = raceEntry.AverageLap;
            base.Top5Average = raceEntry.Top5Average;
            base.Top10Average = raceEntry.Top10Average;
            base.Top15Average = raceEntry.Top15Average;
            base.Top2Consecutive = raceEntry.Top2Consecutive;
            base.Top3Consecutive = raceEntry.Top3Consecutive;
            base.StandardDeviation = raceEntry.StandardDeviation;
            base.ConsistencyPercent = raceEntry.ConsistencyPercent;
            base.JokerLanePassedCount = raceEntry.JokerLanePassedCount;

            base.FastestSpeedTrapKPH = raceEntry.FastestSpeedTrapKPH;
            base.FastestRaceLineKPH = raceEntry.FastestRaceLineKPH;
            base.LastVoltage = raceEntry.LastVoltage;
            base.LastTemperatureCelcius = raceEntry.LastTemperatureCelcius;
            base.LapsAheadOfNext = raceEntry.LapsAheadOfNext;
            base.TimeAheadOfNext = raceEntry.TimeAheadofNext;

            // The entry is marked as not broken and complete once the stored values are in place.
            IsBroken = false;
            base.IsComplete = true;

            this.RaceTransponderViewModels = new ObservableCollection<RaceTransponderViewModel>(LoadRaceTranspondersIntoRaceTransponderLiveViewModels(raceTransponders, transponderRentals).Cast<RaceTransponderViewModel>());
            // Laps are built with base.FastestLap. That value is copied from raceEntry above, so
            // the copy must happen before this line.
            this.RaceLapViewModels = new ObservableCollection<RaceLapViewModel>(LoadRaceLapsIntoRaceLapLiveViewModels(raceLaps, base.FastestLap).Cast<RaceLapViewModel>());
            this.RaceSectorViewModels = new ObservableCollection<RaceSectorViewModel>(LoadRaceSectorsIntoRaceSectorLiveViewModels(raceSectors).Cast<RaceSectorViewModel>());
            this.RaceSegmentViewModels = new ObservableCollection<RaceSegmentViewModel>(LoadRaceSegmentsIntoRaceSegmentLiveViewModels(raceSegments).Cast<RaceSegmentViewModel>());
            // These three lists are set on the base class directly. The filtered properties above
            // read from them.
            base.RacePitStopViewModels = LoadRacePitStopsIntoRacePitStopViewModels(racePitStops);
            base.RaceSpeedTrapViewModels = LoadRaceSpeedTrapsIntoRaceSpeedTrapViewModels(raceSpeedTraps);
            base.RaceJokerLaneViewModels = LoadRaceJokerLanesIntoRaceJokerLaneViewModels(raceJokerLanes);

            // The flag starts true, and each of the three checks can clear it. For example,
            // StaggeredStart with first laps disallowed gives false. HoleShotFIAStandard is
            // governed by the heads-up setting rather than a flag of its own. Any other start type
            // keeps true.
            bool allowFirstLap = true;
            if (_raceViewModel.StartType == StartType.StaggeredStart && !_raceViewModel.IsStaggeredStartFirstLapAllowedInStatistics)
            {
                allowFirstLap = false;
            }
            if (_raceViewModel.StartType == StartType.HeadsUpStart && !_raceViewModel.IsHeadsUpFirstLapAllowedInStatistics)
            {
                allowFirstLap = false;
            }
            if (_raceViewModel.StartType == StartType.HoleShotFIAStandard && !_raceViewModel.IsHeadsUpFirstLapAllowedInStatistics)
            {
                allowFirstLap = false;
            }

            // Runs only after every child collection has been rebuilt. It is passed this entry,
            // the race's timeline records and the race's length, caution, lap-limit and start
            // settings.
            TimingEngineManager.UpdateRaceResultInMemoryStatistics(this, _raceViewModel.RaceTimelineRecordLiveViewModels.Cast<RaceTimelineRecordViewModel>().ToList(), _raceViewModel.StartType, _raceViewModel.TotalCautionMicroseconds, _raceViewModel.LengthType, _raceViewModel.LengthSeconds, _raceViewModel.LengthLaps, _raceViewModel.IsLapLimit, _raceViewModel.LapLimitCount, _raceViewModel.IsAllowLapsAfterTimeExpires, _raceViewModel.AllowLapsAfterTimeExpiresCount, _raceViewModel.StartMicrosecondsUTC, allowFirstLap, _raceViewModel.IsCautionLapsAllowedInStatistics, _raceViewModel.AllowJokerLaneLapAsFastestLap);
            // Tells bindings that the lap list properties have changed, so that getters returning
            // new collections are read again.
            NotifyRaceLapLiveViewModelLists();
            base.NotifyPropertyChanged("RaceAdjustmentViewModels");

            // CompletedTime is in seconds. For example, 312.5 gives an elapsed time of 5 minutes
            // 12.5 seconds.
            _staggeredRaceTimeElapsed = TimeSpan.FromSeconds((double)this.CompletedTime);

            // Raised last so that listeners read the final statistics and collections.
            this.NotifyAllRacingItems();
        }

        public void RefreshIsQueueStaggeredStartCheckboxVisible()
        {
            // Only raises the notification; the visibility itself is computed by that property's
            // getter.
            this.NotifyPropertyChanged("IsQueueStaggeredStartCheckboxVisible");
        }

        /// <summary>
        /// Computes nothing. It only asks bindings to reread the pace, laps, time and adjustment
        /// properties after the adjustments change.
        /// </summary>
        public void RefreshAdjustmentInfluencedSavedStatistics()
        {
            base.NotifyPropertyChanged("Pace");
            base.NotifyPropertyChanged("Laps");
            base.NotifyPropertyChanged("SortPaceLaps");
            base.NotifyPropertyChanged("AdjustmentLaps");
            base.NotifyPropertyChanged("Time");
            base.NotifyPropertyChanged("SortPaceTotalTimeSeconds");
            base.NotifyPropertyChanged("AdjustmentTime");
            base.NotifyPropertyChanged("RaceAdjustmentViewModels");
        }

        public void RefreshPersonalBest()
        {
            // The lookup result is cached in _personalBest. Once it holds non-whitespace text,
            // later calls return at once. A null, empty or whitespace result is looked up again on
            // the next call.
            if (!string.IsNullOrWhiteSpace(_personalBest))
            {
                return;
            }

            // Looks up the best time for this driver and class on the selected track. The search
            // window starts at the track's last layout change, converted to microseconds UTC, and
            // ends now.
            _personalBest = RecordHelper.GetDriverRaceClassTrackPersonalBest(_driver.LID, _raceClass.LID, ScoringEngineGlobal.SelectedTrack.LID, TimeHelper.ConvertDateTimeLocalToMicrosecondsUTC(ScoringEngineGlobal.SelectedTrack.LastLayoutChangeDate), TimeHelper.MicrosecondsUTCNow, false);

            base.NotifyPropertyChanged("PersonalBest");
        }

        public void RefreshEventFPVFrequencyFromDatabase()
        {
            // Without a frequency record there is no LID to reload by.
            if (_eventFPVFrequency == null)
            {
                return;
            }

            // Replaces the stored record with a fresh copy fetched by the same LID, then notifies
            // FrequencyColor so its display is read again.
            _eventFPVFrequency = ScoringEngineGlobal.DataManager.GetEventFPVFrequency(_eventFPVFrequency.LID);
            base.NotifyPropertyChanged("FrequencyColor");
        }

        public void UpdateLiveInsert(bool isCheckIn)
        {
            // These broadcasts run on every call, whether or not it is a check-in.
            _raceViewModel.BroadcastDriverDataChanges();
            _raceViewModel.BroadcastEstimatedPositionDataDriverChanges(true);
            _raceViewModel.BroadcastSeriesPointsDataChanges();
            _raceViewModel.DeviceCenterBroadcastLiveRaceEntries(true, null, false);
            _raceViewModel.DeviceCenterBroadcastLiveEstimatedPosition(true);

            IsBroken = false;

            // Announces only the first check-in. The flag is set before the announcement setting
            // is checked, so a check-in made while announcing is off still counts, and later
            // check-ins are never announced.
            if (isCheckIn && !_isDriverTransponderCheckedIn)
            {
                _isDriverTransponderCheckedIn = true;

                if (ScoringEngineGlobal.IsRaceDriverCheckInAnnounced)
                {
                    if (ScoringEngineGlobal.RaceDriverCheckInType == RaceDriverCheckInType.Driver)
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(_driver.PhoneticName);
                    }
                    else
                    {
                        // Uses the registration's permanent number when the event uses permanent
                        // numbers, and otherwise the race's car number. The spoken text is the
                        // vehicle type followed by that number.
                        string carNumber = ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers ? _eventRegistration.PermanentNumber : this.CarNumber.ToString();
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue(string.Format("{0} {1}", DisplayHelper.VehicleTypeDisplay(false, false), carNumber));
                    }
                }
            }


            // Runs after the check-in state may have changed.
            this.UpdateBackgroundColor();

            // Recalculation is flagged only once the race has a start time. A timestamped line is
            // appended to WorkerLog.txt before the flag is set on the race view model.
            if (_raceViewModel.StartMicrosecondsUTC != null)
            {
                Logger.Log(string.Format("[{0}] {1}" + Environment.NewLine, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), "Recalculate Race Triggered (in RaceEntry): UpdateLiveInsert"), "WorkerLog.txt");
                _raceViewModel.IsRecalculateRaceTriggered = true;
            }
        }

        #endregion Public Functions
    }
}
