/*
 * Manages the race screen's lifetime, its navigation in and out, and the adding and removing of
 * live race entries. The constructor resets flags and work queues and subscribes to the two static
 * promotion events; Close removes those handlers and disconnects the other events, while
 * NavigateAway only hides the screen. Adding an entry gathers the driver's registration, class,
 * transponder, colour and frequency records and builds a live entry. That entry is checked in and,
 * if a race is already under way, started at once; flyout availability is then refreshed and the
 * race data broadcast. Estimated-position tab visibility depends on the current round and race
 * type, with the series tabs decided by an account-override helper. A staggered-start check can
 * force every entry to start, and only once per load.
 */
using TorteRex.Decoder.Manager;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        #region Public Properties

        /// <summary>
        /// The same pattern holds for each collection property below: the comparison is by
        /// reference, so only assigning a different collection instance raises PropertyChanged.
        /// Adding or removing items in the current collection relies on the collection's own change
        /// notifications instead.
        /// </summary>
        public ObservableCollection<EventEstimatedPositionViewModel> EventEQPViewModels
        {
            get => _eventEQPViewModels;
            set
            {
                if (_eventEQPViewModels != value)
                {
                    _eventEQPViewModels = value;
                    NotifyPropertyChanged("EventEQPViewModels");
                }
            }
        }

        public ObservableCollection<EventEstimatedPositionViewModel> RaceEFPViewModels
        {
            get => _raceEFPViewModels;
            set
            {
                if (_raceEFPViewModels != value)
                {
                    _raceEFPViewModels = value;
                    NotifyPropertyChanged("RaceEFPViewModels");
                }
            }
        }

        public ObservableCollection<SeriesEstimatedPositionViewModel> FirstSeriesEstimatedPositionViewModels
        {
            get => _firstSeriesEstimatedPositionViewModels;
            set
            {
                if (_firstSeriesEstimatedPositionViewModels != value)
                {
                    _firstSeriesEstimatedPositionViewModels = value;
                    NotifyPropertyChanged("FirstSeriesEstimatedPositionViewModels");
                }
            }
        }

        public ObservableCollection<SeriesEstimatedPositionViewModel> SecondSeriesEstimatedPositionViewModels
        {
            get => _secondSeriesEstimatedPositionViewModels;
            set
            {
                if (_secondSeriesEstimatedPositionViewModels != value)
                {
                    _secondSeriesEstimatedPositionViewModels = value;
                    NotifyPropertyChanged("SecondSeriesEstimatedPositionViewModels");
                }
            }
        }

        public ObservableCollection<SeriesManufacturerEstimatedPositionViewModel> SecondSeriesManufacturerEstimatedPositionViewModels
        {
            get => _secondSeriesManufacturerEstimatedPositionViewModels;
            set
            {
                if (_secondSeriesManufacturerEstimatedPositionViewModels != value)
                {
                    _secondSeriesManufacturerEstimatedPositionViewModels = value;
                    NotifyPropertyChanged("SecondSeriesManufacturerEstimatedPositionViewModels");
                }
            }
        }

        public ObservableCollection<SeriesEstimatedPositionViewModel> ThirdSeriesEstimatedPositionViewModels
        {
            get => _thirdSeriesEstimatedPositionViewModels;
            set
            {
                if (_thirdSeriesEstimatedPositionViewModels != value)
                {
                    _thirdSeriesEstimatedPositionViewModels = value;
                    NotifyPropertyChanged("ThirdSeriesEstimatedPositionViewModels");
                }
            }
        }

        public ObservableCollection<SeriesManufacturerEstimatedPositionViewModel> ThirdSeriesManufacturerEstimatedPositionViewModels
        {
            get => _thirdSeriesManufacturerEstimatedPositionViewModels;
            set
            {
                if (_thirdSeriesManufacturerEstimatedPositionViewModels != value)
                {
                    _thirdSeriesManufacturerEstimatedPositionViewModels = value;
                    NotifyPropertyChanged("ThirdSeriesManufacturerEstimatedPositionViewModels");
                }
            }
        }
        #endregion Public Properties

        private string _lastLeadChangeAnnouncement = String.Empty;
        private string _lastFastLapAnnouncement = String.Empty;
        private string _lastHoleshotAnnouncement = String.Empty;

        #region Constructor

        /// <summary>
        /// Initialize and LoadInitialScreen run before the assignments below, so any value they
        /// leave in these flags or queues is replaced here.
        /// </summary>
        public RaceViewModel()
        {
            Initialize();
            LoadInitialScreen();

            #region Initialize Event & Game State Variables

            _isDecoderDisconnectDetected = false;
            _isX2ServerDisconnectDetected = false;

            _isRecalculateRaceTriggered = false;
            // ConcurrentQueue lets these queues be filled and drained from different threads
            // without extra locking.
            _resendPassingRecordViewModelsQueue = new ConcurrentQueue<PassingRecordViewModel>();
            _timingRecordViewModelQueue = new ConcurrentQueue<TimingRecordViewModel>();
            _forcedActionItems = new ConcurrentQueue<ForcedActionItem>();

            #endregion Initialize Event & Game State Variables

            // ScoringEngineGlobal is static, so these subscriptions keep this instance reachable
            // until Close removes the same handlers.
            ScoringEngineGlobal.BeforeChildPromotion += ScoringEngineGlobal_BeforeChildPromotion;
            ScoringEngineGlobal.AfterChildPromotion += ScoringEngineGlobal_AfterChildPromotion;

            ConnectEvents();

            // Seeding the tick time with the construction time means the first elapsed-time
            // comparison against it starts from now rather than from DateTime.MinValue.
            _lastTickDateTime = DateTime.Now;
            _isProcessingRaceFinish = false;
        }
        #endregion Constructor

        #region Methods

        /// <summary>
        /// Runs on every arrival at the race screen. The report types are copied from the global
        /// settings each time, so a change made while the screen was away takes effect here.
        /// Visibility is set before the race information is announced.
        /// </summary>
        public void NavigateTo(object viewNavigationOptions)
        {
            RefreshIsFullScreen();

            DeviceCenterBroadcastAllRaceInformation();

            ScoringEngineGlobal.TimeTableWorker.RaceScreenNavigatedTo();

            ShowTimeUntilStartIfAvailable();

            LineupReportType = ScoringEngineGlobal.LineupReportType;
            StagingReportType = ScoringEngineGlobal.StagingReportType;

            RaceBrowserFocus = true;
            IsVisible = true;

            AnnounceRaceInformation();
        }

        public void RefreshTo()
        {
        }

        /// <summary>
        /// Only hides the screen; the event subscriptions stay active until Close is called.
        /// </summary>
        public void NavigateAway()
        {
            IsVisible = false;
        }

        /// <summary>
        /// _isClosing is set before the handlers are removed. Removing with -= and the same method
        /// groups matches the delegates that the constructor added.
        /// </summary>
        public void Close()
        {
            _isClosing = true;

            ScoringEngineGlobal.BeforeChildPromotion -= ScoringEngineGlobal_BeforeChildPromotion;
            ScoringEngineGlobal.AfterChildPromotion -= ScoringEngineGlobal_AfterChildPromotion;

            DisconnectEvents();
        }

        /// <summary>
        /// The first lookup requires both the transponder and the car ID to match. Lifted == on
        /// long? treats two nulls as equal, so transponder 1234 with a null car ID matches a record
        /// with 1234 and a null CarID. The fallback matches on video frequency alone; with a null
        /// frequency it takes the first record whose VideoFrequency is null.
        /// </summary>
        public void DismissUnknownDecoderPassingRecordViewModel(
            long? transponderNumber,
            long? carID,
            long? videoFrequency)
        {
            var unknownDecoderPassingRecordViewModel = _unknownDecoderPassingRecordViewModels
                .Where(x => x.TransponderNumber == transponderNumber
                    && x.CarID == carID)
                .FirstOrDefault();

            if (unknownDecoderPassingRecordViewModel == null)
            {
                unknownDecoderPassingRecordViewModel = _unknownDecoderPassingRecordViewModels
                    .Where(x => x.VideoFrequency == videoFrequency)
                    .FirstOrDefault();
            }

            if (unknownDecoderPassingRecordViewModel == null)
            {
                return;
            }

            // The removal runs synchronously on the UI dispatcher because the collection is bound
            // to the view. Invoke blocks the calling thread until the lambda finishes.
            ScoringEngineGlobal.App.Dispatcher.Invoke(
                new Action(
                    () =>
                    {
                        UnknownDecoderPassingRecordViewModels.Remove(unknownDecoderPassingRecordViewModel);

                        NotifyPropertyChanged(nameof(UnknownDecoderPassingRecordViewModels));

                        // The unknown-transponder panel is hidden only when the last record is
                        // dismissed. The race state is re-evaluated after every removal.
                        if (UnknownDecoderPassingRecordViewModels.Count == 0)
                        {
                            IsUnknownTranspondersVisible = false;
                        }

                        UpdateRaceState();
                    }
                )
            );
        }

        /// <summary>
        /// Works as a latch: the announcement and OnRaceAllDriversFinished fire once when the race
        /// first reaches all-finished. The flag resets whenever not all drivers are finished, so a
        /// later return to all-finished fires them again. The spoken text depends on a global
        /// setting, but the global event is raised either way.
        /// </summary>
        private void CheckForAllDriversFinished()
        {
            if (AreAllDriversFinished())
            {
                if (!_isAllDriversFinishedAnnounced)
                {
                    _isAllDriversFinishedAnnounced = true;

                    if (ScoringEngineGlobal.IsRaceDriversFinishedAnnounced)
                    {
                        ScoringEngineGlobal.AnnouncerWorker.SayTextToSpeakInQueue($"All {TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.DriverDisplay(false, true, false)} are finished.");
                    }

                    ScoringEngineGlobal.OnRaceAllDriversFinished();
                }
            }
            else
            {
                _isAllDriversFinishedAnnounced = false;
            }
        }

        public void LoadRaceEntryIntoRaceEntryLiveViewModel(RaceEntry raceEntry, PassingRecordViewModel passingRecordViewModel)
        {
            // The registration, driver, profile and race class are dereferenced directly, so each
            // of these lookups must find a record. State and country are optional and stay null
            // when the profile has no ID for them.
            var eventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistration(raceEntry.EventRegistrationLID);
            var driver = ScoringEngineGlobal.DataManager.GetDriver(eventRegistration.DriverLID);
            var driverProfile = ScoringEngineGlobal.DataManager.GetDriverProfileByDriverLID(eventRegistration.DriverLID);
            State state = null;
            if (driverProfile.StateID != null)
            {
                state = ScoringEngineGlobal.DataManager.GetState((long)driverProfile.StateID);
            }
            Country country = null;
            if (driverProfile.CountryID != null)
            {
                country = ScoringEngineGlobal.DataManager.GetCountry((long)driverProfile.CountryID);
            }
            var raceClass = ScoringEngineGlobal.DataManager.GetRaceClass(eventRegistration.RaceClassLID);
            var eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(ScoringEngineGlobal.SelectedEvent.LID, eventRegistration.RaceClassLID);
            var driverRaceClassCarInformation = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformation(driver.LID, raceClass.LID);
            var globalManufacturer = ScoringEngineGlobal.DataManager.GetGlobalManufacturer(eventRegistration.GlobalManufacturerID);
            var globalChassisManufacturer = ScoringEngineGlobal.DataManager.GetGlobalChassisManufacturer(eventRegistration.GlobalChassisManufacturerID);
            var driverMembership = ScoringEngineGlobal.DataManager.GetDriverMembershipByDriverLID(driver.LID);

            DriverRaceClassTransponder driverRaceClassTransponder = null;
            EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRental = null;

            // A timing transponder is looked up only when the race entry carries no rental number.
            // An in-use event rental of the TimingData type is preferred, and the driver's primary
            // transponder is used only if no such rental exists. When the entry already has a
            // rental number, both stay null.
            if (raceEntry.TransponderRentalTransponderNumber == null)
            {
                eventDriverRaceClassTransponderRental = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalInUseByEventLIDDriverLIDRaceClassLIDType(ScoringEngineGlobal.SelectedEvent.LID, driver.LID, raceClass.LID, TorteRex.TimingEngine.Enums.TransponderType.TimingData);

                if (eventDriverRaceClassTransponderRental == null)
                {
                    driverRaceClassTransponder = ScoringEngineGlobal.DataManager.GetDriverRaceClassTransponderPrimaryByType(driver.LID, raceClass.LID, TorteRex.TimingEngine.Enums.TransponderType.TimingData);
                }
            }

            DriverRaceClassTransponder driverRaceClassTransponderGPS = null;
            EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderGPSRental = null;

            // GPS follows the same rule as timing: the entry's rental number, then an in-use event
            // rental, then the primary GPS transponder.
            if (raceEntry.GPSTransponderRentalTransponderNumber == null)
            {
                eventDriverRaceClassTransponderGPSRental = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalInUseByEventLIDDriverLIDRaceClassLIDType(ScoringEngineGlobal.SelectedEvent.LID, driver.LID, raceClass.LID, TorteRex.TimingEngine.Enums.TransponderType.GPS);

                if (eventDriverRaceClassTransponderGPSRental == null)
                {
                    driverRaceClassTransponderGPS = ScoringEngineGlobal.DataManager.GetDriverRaceClassTransponderPrimaryByType(driver.LID, raceClass.LID, TorteRex.TimingEngine.Enums.TransponderType.GPS);
                }
            }

            // The lap-counter transponder is always the driver's primary one, with no rental
            // check.
            var driverRaceClassTransponderLapCounter = ScoringEngineGlobal.DataManager.GetDriverRaceClassTransponderPrimaryByType(driver.LID, raceClass.LID, TorteRex.TimingEngine.Enums.TransponderType.LapCounter);

            // Number colours are looked up by car number only when the event uses number colours.
            EventNumberColor eventNumberColor = null;
            if (ScoringEngineGlobal.SelectedEvent.IsUsingNumberColors)
            {
                eventNumberColor = ScoringEngineGlobal.DataManager.GetEventNumberColorsByEventLIDNumber(ScoringEngineGlobal.SelectedEvent.LID, raceEntry.CarNumber);
            }

            EventFPVFrequency eventFPVFrequency = null;
            if (raceEntry.VideoFrequency != null)
            {
                eventFPVFrequency = ScoringEngineGlobal.DataManager.GetEventFPVFrequencyByEventLIDFrequency(ScoringEngineGlobal.SelectedEvent.LID, (long)raceEntry.VideoFrequency);
            }

            // The position is one more than the current maximum, not the count plus one, so gaps
            // left by removals cannot produce duplicates. Positions 1, 2 and 5 give 6; an empty
            // list gives 1.
            var stackingPosition = _raceEntryLiveViewModels.Count == 0
                ? 1
                : _raceEntryLiveViewModels.Max(x => x.StackingPosition) + 1;

            var raceEntryLiveViewModel = new RaceEntryLiveViewModel(this, stackingPosition, raceEntry, eventRegistration, driver, driverProfile, state, country, raceClass, eventRaceClassSetting, driverRaceClassCarInformation, globalManufacturer, globalChassisManufacturer, driverMembership, driverRaceClassTransponder, eventDriverRaceClassTransponderRental, driverRaceClassTransponderGPS,
                eventDriverRaceClassTransponderGPSRental, driverRaceClassTransponderLapCounter, eventNumberColor, eventFPVFrequency);

            // The entry is added before the estimated-position reloads and check-in below, so
            // those steps run with it already in the list.
            _raceEntryLiveViewModels.Add(raceEntryLiveViewModel);

            NotifyPropertyChanged(nameof(RaceEntryLiveViewModels));

            LoadEventEstimatedPositionData();
            LoadSeriesEventEstimatedPositionData();

            raceEntryLiveViewModel.CheckIn(passingRecordViewModel);

            // A driver added while the race is under way is started straight away with
            // StartRace(false), and the live insert is told whether this passing was a check-in.
            // In any other state the entry is only checked in and waits for the race start.
            if (RaceState == RaceState.StaggeredStartAwaitingAllToPassLoop ||
                RaceState == RaceState.Racing ||
                RaceState == RaceState.RaceTimerFinishedWaitingForDrivers)
            {
                raceEntryLiveViewModel.StartRace(false);
                raceEntryLiveViewModel.UpdateLiveInsert(passingRecordViewModel.IsCheckIn);
            }

            // These flyout flags are computed properties. Raising their names makes bindings
            // re-read them now that the entry count has changed.
            NotifyPropertyChanged(nameof(IsRaceLapsFlyoutEnabled));
            NotifyPropertyChanged(nameof(IsRaceAdjustmentFlyoutEnabled));
            NotifyPropertyChanged(nameof(IsRaceLineupFlyoutEnabled));
            NotifyPropertyChanged(nameof(IsRaceTimelineFlyoutEnabled));

            UpdateEstimatedPositionFlyoutAvailability();

            // Broadcasting comes last so the receivers get the state with the new entry, its
            // check-in and any start already applied.
            BroadcastAllRaceData();
            BroadcastEstimatedPositionDataHeader();
            BroadcastEstimatedPositionDataDriverChanges(true);
            BroadcastSeriesPointsDataChanges();
        }

        /// <summary>
        /// All four tab flags are recomputed, but only the race tab or the first series tab can
        /// enable the flyout; the second and third series tabs alone cannot. The race tab (index 0)
        /// is preferred over the first series tab (index 1). When the flyout is disabled, the tab
        /// index is left unchanged.
        /// </summary>
        private void UpdateEstimatedPositionFlyoutAvailability()
        {
            UpdateIsEstimatedPositionRaceTabVisible();
            UpdateIsEstimatedPositionFirstSeriesTabVisible();
            UpdateIsEstimatedPositionSecondSeriesTabVisible();
            UpdateIsEstimatedPositionThirdSeriesTabVisible();

            if (IsEstimatedPositionRaceTabVisible
                || IsEstimatedPositionFirstSeriesTabVisible)
            {
                IsEstimatedPositionFlyoutEnabled = true;

                if (IsEstimatedPositionRaceTabVisible)
                {
                    EstimatedPositionTabIndex = 0;
                }
                else if (IsEstimatedPositionFirstSeriesTabVisible)
                {
                    EstimatedPositionTabIndex = 1;
                }
            }
            else
            {
                IsEstimatedPositionFlyoutEnabled = false;
            }
        }

        /// <summary>
        /// With no round or no race loaded, the race tab is hidden. Moto rounds show it only for a
        /// main race whose MultiMainCount is 2 or 3. For example, a main with 3 shows it, while a
        /// main with 1 or any non-main race hides it. Unlisted round types hide it.
        /// </summary>
        private void UpdateIsEstimatedPositionRaceTabVisible()
        {
            if (this._currentRound == null
                || this._currentRaceSelectionRaceViewModel == null)
            {
                IsEstimatedPositionRaceTabVisible = false;
                return;
            }

            switch (this._currentRound.Type)
            {
                case RoundType.PracticeRace:
                case RoundType.QualifyingRace:
                case RoundType.EliminationRace:
                    IsEstimatedPositionRaceTabVisible = true;
                    break;

                case RoundType.FinalRace:
                case RoundType.LastChanceRound:
                    IsEstimatedPositionRaceTabVisible = false;
                    break;

                case RoundType.MotoRace:
                    if (this._currentRaceSelectionRaceViewModel.Type != RaceType.Main)
                    {
                        IsEstimatedPositionRaceTabVisible = false;
                    }
                    else
                    {
                        if (this._currentRaceSelectionRaceViewModel.MultiMainCount == 2
                            || this._currentRaceSelectionRaceViewModel.MultiMainCount == 3)
                        {
                            IsEstimatedPositionRaceTabVisible = true;
                        }
                        else
                        {
                            IsEstimatedPositionRaceTabVisible = false;
                        }
                    }
                    break;

                default:
                    IsEstimatedPositionRaceTabVisible = false;
                    break;
            }
        }

        /// <summary>
        /// The null-conditional arguments pass null for a missing event, round or race instead of
        /// throwing, and the helper decides from those values and the user name. The second and
        /// third series tabs use the same inputs.
        /// </summary>
        private void UpdateIsEstimatedPositionFirstSeriesTabVisible()
        {
            IsEstimatedPositionFirstSeriesTabVisible = AccountOverrideHelper.IsEstimatedPositionFirstSeriesTabVisible(
                ScoringEngineGlobal.UserName,
                ScoringEngineGlobal.SelectedEvent?.LID,
                this._currentRound?.Type,
                this._currentRaceSelectionRaceViewModel?.Type,
                this._currentRaceSelectionRaceViewModel?.MainLetter,
                this._currentRaceSelectionRaceViewModel?.RaceClassLID);
        }

        private void UpdateIsEstimatedPositionSecondSeriesTabVisible()
        {
            IsEstimatedPositionSecondSeriesTabVisible = AccountOverrideHelper.IsEstimatedPositionSecondSeriesTabVisible(
                ScoringEngineGlobal.UserName,
                ScoringEngineGlobal.SelectedEvent?.LID,
                this._currentRound?.Type,
                this._currentRaceSelectionRaceViewModel?.Type,
                this._currentRaceSelectionRaceViewModel?.MainLetter,
                this._currentRaceSelectionRaceViewModel?.RaceClassLID);
        }

        private void UpdateIsEstimatedPositionThirdSeriesTabVisible()
        {
            IsEstimatedPositionThirdSeriesTabVisible = AccountOverrideHelper.IsEstimatedPositionThirdSeriesTabVisible(
                ScoringEngineGlobal.UserName,
                ScoringEngineGlobal.SelectedEvent?.LID,
                this._currentRound?.Type,
                this._currentRaceSelectionRaceViewModel?.Type,
                this._currentRaceSelectionRaceViewModel?.MainLetter,
                this._currentRaceSelectionRaceViewModel?.RaceClassLID);
        }

        /// <summary>
        /// Runs through guard clauses and acts at most once per _isForcedStartTripped cycle. It
        /// needs a loaded race that has started, a staggered start type and forced start enabled.
        /// </summary>
        public void DoForcedStartCheck()
        {
            ///No race loaded
            if (_currentRaceSelectionRaceViewModel == null)
            {
                return;
            }

            ///No start has taken place
            if (_currentRaceSelectionRaceViewModel.StartMicrosecondsUTC == null)
            {
                return;
            }

            ///Forced Start has already take place
            if (_isForcedStartTripped)
            {
                return;
            }

            ///Only interested in staggered starts
            if (StartType != TorteRex.TimingEngine.Enums.StartType.Staggered)
            {
                return;
            }

            ///Forced Start is not enabled
            if (!IsForcedStart)
            {
                return;
            }

            // The live entries are converted into the plain view models that the timing engine
            // works on.
            var raceEntriesToCalculateWithWorkingCopy = TimingEngineHelper.ConvertRaceEntryLiveViewModelsToRaceEntryViewModels(_raceEntryLiveViewModels);

            // The forced start time is computed relative to the race start with an offset of 0. A
            // null result returns before the flag is set, so a later call can try again.
            var newForcedMicroseconds = TorteRex.TimingEngine.TimingEngineManager.CalculateForcedStartMicrosecondsUTC(raceEntriesToCalculateWithWorkingCopy, TorteRex.TimingEngine.Enums.ForcedStartType.RelativeToRaceStart, 0, _currentRaceSelectionRaceViewModel.StartMicrosecondsUTC);

            if (newForcedMicroseconds == null)
            {
                return;
            }

            // The flag is set before the apply step, so the check does not repeat even when
            // CheckForPlusApplyForcedStaggeredStart returns false.
            _isForcedStartTripped = true;

            if (TorteRex.TimingEngine.TimingEngineManager.CheckForPlusApplyForcedStaggeredStart(raceEntriesToCalculateWithWorkingCopy, (long)newForcedMicroseconds))
            {
                //Update the UI that all has been forced
                foreach (var raceEntryLiveViewModel in RaceEntryLiveViewModels.ToArray())
                {
                    raceEntryLiveViewModel.ForceStaggeredStartUI();
                }

                UpdateRaceState();
            }
        }

        /// <summary>
        /// Re-sorting and position reassignment happen only while the race is running. Afterwards
        /// the same flyout flags and availability are refreshed as when an entry is added, and both
        /// the regular and the device-center broadcasts go out.
        /// </summary>
        public void RemoveFromRace(RaceEntryLiveViewModel raceEntryLiveViewModel)
        {
            RaceEntryLiveViewModels.Remove(raceEntryLiveViewModel);

            if (IsRaceRunning)
            {
                SortAndAssignAndRefreshRaceEntryLiveViewModels(false);
            }

            NotifyPropertyChanged(nameof(IsRaceLapsFlyoutEnabled));
            NotifyPropertyChanged(nameof(IsRaceAdjustmentFlyoutEnabled));
            NotifyPropertyChanged(nameof(IsRaceLineupFlyoutEnabled));
            NotifyPropertyChanged(nameof(IsRaceTimelineFlyoutEnabled));

            UpdateEstimatedPositionFlyoutAvailability();

            BroadcastDriverDataChanges();
            BroadcastEstimatedPositionDataDriverChanges(true);
            BroadcastSeriesPointsDataChanges();

            DeviceCenterBroadcastLiveRaceEntries(false,
                                                 null,
                                                 false);

            DeviceCenterBroadcastLiveEstimatedPosition(
                                                false);
        }

        /// <summary>
        /// Reloads whichever race selection is current through LoadRace.
        /// </summary>
        public void ReloadRace()
        {
            LoadRace(this._currentRaceSelectionRaceViewModel);
        }

        /// <summary>
        /// Does nothing when no race is loaded. The transponder, car ID and frequency are stored
        /// for the later assignment, and their display properties are notified.
        /// </summary>
        public void AssignDriverDisplay(
            long? transponderNumber,
            long? carID,
            long? videoFrequency)
        {
            if (this._currentRaceSelectionRaceViewModel == null)
            {
                return;
            }

            _assignDriverTransponderNumber = transponderNumber;
            _assignDriverCarID = carID;
            NotifyPropertyChanged(nameof(AssignDriverTransponderDisplay));
            _assignDriverVideoFrequency = videoFrequency;
            NotifyPropertyChanged(nameof(AssignDriverVideoFrequencyDisplay));

            var driversActive = ScoringEngineGlobal.DataManager.GetDriversActive();
            var driverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformations();
            var eventRegistrationsForEvent = ScoringEngineGlobal.DataManager.GetEventRegistrationsForEvent(
                ScoringEngineGlobal.SelectedEvent?.LID ?? 0);

            _allRaceDriverViewModels = new List<RaceDriverViewModel>();

            // Every active driver is listed, whether or not they are registered for the event.
            foreach (var driver in driversActive)
            {
                var eventRegistration = eventRegistrationsForEvent
                    .Where(x => x.DriverLID == driver.LID
                        && x.RaceClassLID == this._currentRaceSelectionRaceViewModel.RaceClassLID)
                    .FirstOrDefault();

                var driverRaceClassCarInformation = driverRaceClassCarInformations
                    .Where(x => x.DriverLID == driver.LID
                        && x.RaceClassLID == this._currentRaceSelectionRaceViewModel.RaceClassLID)
                    .FirstOrDefault();

                // When an event registration exists in this race class, its number and colours are
                // used even if they are null. Only when there is no registration do the driver's
                // class car details apply, and if those are missing too the values are null.
                var raceDriverViewModel = new RaceDriverViewModel(
                    driver.LID,
                    driver.FirstName,
                    driver.LastName,
                    driver.NickName,
                    eventRegistration != null ? eventRegistration.PermanentNumber : driverRaceClassCarInformation?.PermanentNumber,
                    eventRegistration != null ? eventRegistration.PrimaryColor : driverRaceClassCarInformation?.PrimaryColor,
                    eventRegistration != null ? eventRegistration.SecondaryColor : driverRaceClassCarInformation?.SecondaryColor);

                _allRaceDriverViewModels.Add(raceDriverViewModel);
            }

            // false sorts before true, so drivers with a permanent number come first, ordered by
            // SortPermanentNumber and then by name. A driver numbered "12" therefore precedes one
            // with a blank number.
            if (ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers)
            {
                _allRaceDriverViewModels = _allRaceDriverViewModels
                    .OrderBy(x => string.IsNullOrWhiteSpace(x.PermanentNumber))
                    .ThenBy(x => x.SortPermanentNumber)
                    .ThenBy(x => x.LastName)
                    .ThenBy(x => x.FirstName)
                    .ToList();
            }
            else
            {
                _allRaceDriverViewModels = _allRaceDriverViewModels
                    .OrderBy(x => x.LastName)
                    .ThenBy(x => x.FirstName)
                    .ToList();
            }

            // The full list stays in _allRaceDriverViewModels, while the bound collection starts
            // empty and both search fields are cleared.
            RaceDriverViewModels = new ObservableCollection<RaceDriverViewModel>();
            AssignDriverSearchFirstName = string.Empty;
            AssignDriverSearchLastName = string.Empty;

            // Every other flyout is closed so that only the drivers flyout is open. Keyboard focus
            // then goes to the last-name search box.
            IsSettingsFlyoutVisible = false;
            IsNotesFlyoutVisible = false;
            IsColumnsFlyoutVisible = false;
            IsColorsFlyoutVisible = false;
            IsCamerasFlyoutVisible = false;
            IsDriversFlyoutVisible = true;
            IsReportsFlyoutVisible = false;

            AssignDriverSearchLastNameFocus = true;
        }
        #endregion Methods
    }
}
