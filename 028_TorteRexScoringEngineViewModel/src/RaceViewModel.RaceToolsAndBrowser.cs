/*
 * Manages the race screen's side tools and the race browser on a partial view model that shares
 * its fields with other parts of the class. Showing a tool flyout hides all the others. Flag and
 * light changes are stored as timeline records and then added to the live timeline, and a flag
 * change also refreshes every entry's statistics. The browser builds race view models for a chosen
 * round, picks a default race next to the current one, and loads that race's entries joined with
 * registrations, drivers and number colours. The lineup tools rebuild the running order as of a
 * given time and let entries be moved by hand.
 */
#nullable disable

using TorteRex.ScoringEngine.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using TorteRex.ScoringEngine.Model.Enums;
using SoftwareEdition = TorteRex.ScoringEngine.Model.Enums.SoftwareEdition;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine;
using TorteRex.DeviceCenter.Objects.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        #region Race Tools

        /// <summary>
        /// Makes at most one tool flyout visible by setting all eight visibility flags together.
        /// Nothing changes when no race is selected, and the visible flyout is then the one that
        /// was already open.
        /// </summary>
        private void ShowRaceTool(RaceTool raceTool)
        {
            if (_currentRaceSelectionRaceViewModel == null)
                return;

            // RaceTool values that no case names fall through, and every flag keeps its current
            // value.
            switch (raceTool)
            {
                case RaceTool.RaceBrowser:
                    IsRaceBrowserFlyoutVisible = true;
                    IsRaceLapsFlyoutVisible = false;
                    IsRaceAdjustmentFlyoutVisible = false;
                    IsRaceLineupFlyoutVisible = false;
                    IsRaceTimelineFlyoutVisible = false;
                    IsEstimatedPositionFlyoutVisible = false;
                    IsAnalysisFlyoutVisible = false;
                    IsAnnouncementsFlyoutVisible = false;
                    break;

                case RaceTool.RaceLaps:
                    IsRaceBrowserFlyoutVisible = false;
                    IsRaceLapsFlyoutVisible = true;
                    IsRaceAdjustmentFlyoutVisible = false;
                    IsRaceLineupFlyoutVisible = false;
                    IsRaceTimelineFlyoutVisible = false;
                    IsEstimatedPositionFlyoutVisible = false;
                    IsAnalysisFlyoutVisible = false;
                    IsAnnouncementsFlyoutVisible = false;
                    break;

                case RaceTool.RaceAdjustment:
                    IsRaceBrowserFlyoutVisible = false;
                    IsRaceLapsFlyoutVisible = false;
                    IsRaceAdjustmentFlyoutVisible = true;
                    IsRaceLineupFlyoutVisible = false;
                    IsRaceTimelineFlyoutVisible = false;
                    IsEstimatedPositionFlyoutVisible = false;
                    IsAnalysisFlyoutVisible = false;
                    IsAnnouncementsFlyoutVisible = false;
                    break;

                case RaceTool.RaceLineup:
                    IsRaceBrowserFlyoutVisible = false;
                    IsRaceLapsFlyoutVisible = false;
                    IsRaceAdjustmentFlyoutVisible = false;
                    IsRaceLineupFlyoutVisible = true;
                    IsRaceTimelineFlyoutVisible = false;
                    IsEstimatedPositionFlyoutVisible = false;
                    IsAnalysisFlyoutVisible = false;
                    IsAnnouncementsFlyoutVisible = false;
                    break;

                case RaceTool.RaceTimeline:
                    IsRaceBrowserFlyoutVisible = false;
                    IsRaceLapsFlyoutVisible = false;
                    IsRaceAdjustmentFlyoutVisible = false;
                    IsRaceLineupFlyoutVisible = false;
                    IsRaceTimelineFlyoutVisible = true;
                    IsEstimatedPositionFlyoutVisible = false;
                    IsAnalysisFlyoutVisible = false;
                    IsAnnouncementsFlyoutVisible = false;
                    break;

                case RaceTool.EstimatedPosition:
                    // When the estimated position flyout is disabled, the break leaves every flag
                    // as it was, so the tool already open stays visible instead of all flyouts
                    // closing.
                    if (!IsEstimatedPositionFlyoutEnabled)
                        break;
                    IsRaceBrowserFlyoutVisible = false;
                    IsRaceLapsFlyoutVisible = false;
                    IsRaceAdjustmentFlyoutVisible = false;
                    IsRaceLineupFlyoutVisible = false;
                    IsRaceTimelineFlyoutVisible = false;
                    IsEstimatedPositionFlyoutVisible = true;
                    IsAnalysisFlyoutVisible = false;
                    IsAnnouncementsFlyoutVisible = false;
                    break;

                case RaceTool.Analysis:
                    IsRaceBrowserFlyoutVisible = false;
                    IsRaceLapsFlyoutVisible = false;
                    IsRaceAdjustmentFlyoutVisible = false;
                    IsRaceLineupFlyoutVisible = false;
                    IsRaceTimelineFlyoutVisible = false;
                    IsEstimatedPositionFlyoutVisible = false;
                    IsAnalysisFlyoutVisible = true;
                    IsAnnouncementsFlyoutVisible = false;
                    break;

                case RaceTool.Announcements:
                    IsRaceBrowserFlyoutVisible = false;
                    IsRaceLapsFlyoutVisible = false;
                    IsRaceAdjustmentFlyoutVisible = false;
                    IsRaceLineupFlyoutVisible = false;
                    IsRaceTimelineFlyoutVisible = false;
                    IsEstimatedPositionFlyoutVisible = false;
                    IsAnalysisFlyoutVisible = false;
                    IsAnnouncementsFlyoutVisible = true;
                    break;
            }
        }

        /// <summary>
        /// Stores a timeline record that holds only a flag, with the light, lane and last argument
        /// null, for the current race. _currentRaceSelectionRaceViewModel is read without a check,
        /// so callers must have a race selected.
        /// </summary>
        private void AddFlagRaceTimelineRecord(FlagType flagType, long microsecondsUTC)
        {
            RaceTimelineRecord raceTimelineRecord = ScoringEngineGlobal.DataManager.CreateRaceTimelineRecord(_currentRaceSelectionRaceViewModel.RaceLID, flagType, null, null, microsecondsUTC, null);

            // The stored record then goes through the same path used for flag records, so the live
            // timeline, the statistics and the timing module queue all stay in step.
            LoadFlagChangeToRaceTimeline(raceTimelineRecord);
        }

        /// <summary>
        /// Takes a record whose FlagType has a value, because .Value is read both for the live view
        /// model and for the queued flag information.
        /// </summary>
        private void LoadFlagChangeToRaceTimeline(RaceTimelineRecord raceTimelineRecord)
        {
            RaceTimelineRecordLiveViewModel raceTimelineRecordLiveViewModel = new RaceTimelineRecordLiveViewModel(raceTimelineRecord, this, raceTimelineRecord.FlagType.Value, raceTimelineRecord.MicrosecondsUTC);

            AddRaceTimelineRecordLiveViewModel(raceTimelineRecordLiveViewModel);

            // The loop walks a copy of the entries so that a change to the collection during a
            // refresh doesn't break the enumeration. Each entry recomputes its statistics with the
            // new flag now in the timeline.
            foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
            {
                raceEntryLiveViewModel.RefreshStatistics();
            }

            // The flag goes on to the multi-loop timing module only after the timeline and the
            // statistics have been updated.
            DeviceCenterMultiLoopTimingModuleQueueFlagInformation(raceTimelineRecord.FlagType.Value);
        }

        /// <summary>
        /// Records a light change for one lane. The record holds a light and a lane with no flag,
        /// and unlike a flag change it neither refreshes entry statistics nor queues anything for
        /// the timing module.
        /// </summary>
        private void AddLightChangeToRaceTimeline(LightType lightType, long laneNumber, long microsecondsUTC)
        {
            RaceTimelineRecord raceTimelineRecord = ScoringEngineGlobal.DataManager.CreateRaceTimelineRecord(_currentRaceSelectionRaceViewModel.RaceLID, null, lightType, laneNumber, microsecondsUTC, null);
            RaceTimelineRecordLiveViewModel raceTimelineRecordLiveViewModel = new RaceTimelineRecordLiveViewModel(raceTimelineRecord, this, lightType, laneNumber, microsecondsUTC);

            AddRaceTimelineRecordLiveViewModel(raceTimelineRecordLiveViewModel);
        }
        #endregion

        #region Load and Unload

        /// <summary>
        /// Asks each live entry to recompute its left detail margin. It does nothing when the entry
        /// collection hasn't been created yet.
        /// </summary>
        private void RefreshRaceEntryLiveLeftDetailMargins()
        {
            if (_raceEntryLiveViewModels == null)
                return;

            foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
            {
                raceEntryLiveViewModel.RefreshLeftDetailMargin();
            }
        }

        /// <summary>
        /// Refreshes each unknown decoder passing record over a snapshot of the collection. This
        /// method has no null check, so the collection must already exist.
        /// </summary>
        private void RefreshUnknownDecoderPassingRecords()
        {
            foreach (var unknownDecoderPassingRecordViewModel in _unknownDecoderPassingRecordViewModels.ToArray())
            {
                unknownDecoderPassingRecordViewModel.Refresh();
            }
        }
        #endregion

        #region Use Scoring Engine Settings

        /// <summary>
        /// Raises a property-changed notification for each settings-backed property so that bound
        /// controls read the values again after the settings change. A property left out of this
        /// list won't update in the view until something else raises its notification.
        /// </summary>
        private void RefreshSettings()
        {
            //Countdown
            NotifyPropertyChanged("CountdownAudioType");
            NotifyPropertyChanged("CountdownTicks");
            NotifyPropertyChanged("CountdownTickDelaySeconds");

            //Start
            NotifyPropertyChanged("IsStartDelayRandom");
            NotifyPropertyChanged("StartDelayRandomFromSeconds");
            NotifyPropertyChanged("StartDelayRandomToSeconds");
            NotifyPropertyChanged("StartDelaySeconds");

            //Lap
            NotifyPropertyChanged("LapMode");
            NotifyPropertyChanged("MinimumLapTimeSeconds");
            NotifyPropertyChanged("MaximumLapTimeSeconds");
            NotifyPropertyChanged("HeadsUpFirstLapType");
            NotifyPropertyChanged("HeadsUpFirstLapAlternativeMinimumLapTimeSeconds");
            NotifyPropertyChanged("IsHeadsUpHoleShotTimeCalculated");
            NotifyPropertyChanged("IsClockPausedUnderCaution");
            NotifyPropertyChanged("IsPassingAllowedDuringYellowFlag");
            NotifyPropertyChanged("IsPassingAllowedDuringRedFlag");
            NotifyPropertyChanged("IsStaggeredStartFirstLapAllowedInStatistics");
            NotifyPropertyChanged("IsHeadsUpFirstLapAllowedInStatistics");
            NotifyPropertyChanged("IsCautionLapsAllowedInStatistics");
            NotifyPropertyChanged("IsBrokenDetectionEnabled");
            NotifyPropertyChanged("BrokenAfterMultiplier");

            //Complete
            NotifyPropertyChanged("IsAutoCompleteEnabled");
            NotifyPropertyChanged("IsAutoIsDidNotStart");
            NotifyPropertyChanged("IsAutoIsDidNotFinish");

            //Jump
            NotifyPropertyChanged("StartType");
            NotifyPropertyChanged("IsForcedStart");
            NotifyPropertyChanged("IsMultipleTranspondersAllowed");
            NotifyPropertyChanged("LengthType");
            NotifyPropertyChanged("LengthSeconds");
            NotifyPropertyChanged("LengthLaps");
            NotifyPropertyChanged("IsLapLimit");
            NotifyPropertyChanged("LapLimitCount");
            NotifyPropertyChanged("IsAllowLapsAfterTimeExpires");
            NotifyPropertyChanged("AllowLapsAfterTimeExpiresCount");
            NotifyPropertyChanged("IsFinalLapAfterLeaderFinishes");

            //Race Class Sorting
            NotifyPropertyChanged("RaceClassSortingType");
            NotifyPropertyChanged("IsUsingFinishRaceClassSorting");
            NotifyPropertyChanged("FinishRaceClassSortingType");

            //Sorting
            NotifyPropertyChanged("SortingType");
            NotifyPropertyChanged("IsUsingFinishSorting");
            NotifyPropertyChanged("FinishSortingType");

            //Staggered Start
            NotifyPropertyChanged("IsStaggeredStartCalloutAnnounced");
            NotifyPropertyChanged("StaggeredStartCalloutDelayBeforeStartSeconds");
            NotifyPropertyChanged("StaggeredStartCalloutAudioType");
            NotifyPropertyChanged("StaggeredStartCalloutDelayBetweenDriversSeconds");
            NotifyPropertyChanged("StaggeredFirstPassingAudioType");

            //Split S.
            NotifyPropertyChanged("SplitEnforcementType");
            NotifyPropertyChanged("IsOnlyCountSectorsAfterHoleshot");

            //Joker Lane
            NotifyPropertyChanged("IsJokerLaneCountedImmediately");
            NotifyPropertyChanged("JokerLaneMaximumCountsPerLap");
            NotifyPropertyChanged("JokerLaneMinimumLapTimeSeconds");
            NotifyPropertyChanged("IsInvalidAfterJokerLane");
            NotifyPropertyChanged("InvalidAfterJokerLaneCount");
            NotifyPropertyChanged("AllowJokerLaneLapAsFastestLap");

            //Pit Lane
            NotifyPropertyChanged("PitLaneMinimumTimeSeconds");
            NotifyPropertyChanged("PitLaneFinishLineTimeoutSeconds");

            //Speed
            NotifyPropertyChanged("IsSpeedTrapMaximumEnabled");
            NotifyPropertyChanged("SpeedTrapMaximumSpeedKPH");
            NotifyPropertyChanged("IsGPSSpeedDisqualifyEnabled");
            NotifyPropertyChanged("GPSSpeedDisqualifyKPH");
        }
        #endregion

        #region Camera Listings
        /// <summary>
        /// Keeps neighbouring camera switch ranges joined. When one row's FromPercent changes, the
        /// row before it gets the same value as its ToPercent. For example, with rows 0–30 and
        /// 30–60, setting the second row's From to 40 changes the first row to 0–40.
        /// </summary>
        public void CameraFromPercentChanged(RaceCameraSwitchSettingViewModel raceCameraSwitchSettingViewModel)
        {
            int index = _raceCameraSwitchSettingViewModels.IndexOf(raceCameraSwitchSettingViewModel);

            // The first row has no row before it, so its From value changes nothing else.
            if (index == 0)
                return;

            _raceCameraSwitchSettingViewModels[index - 1].ToPercent = raceCameraSwitchSettingViewModel.FromPercent;
        }

        /// <summary>
        /// The mirror of CameraFromPercentChanged: the new ToPercent becomes the next row's
        /// FromPercent. The last row has no next row, so nothing else changes.
        /// </summary>
        public void CameraToPercentChanged(RaceCameraSwitchSettingViewModel raceCameraSwitchSettingViewModel)
        {
            int index = _raceCameraSwitchSettingViewModels.IndexOf(raceCameraSwitchSettingViewModel);

            if (index < _raceCameraSwitchSettingViewModels.Count - 1)
                _raceCameraSwitchSettingViewModels[index + 1].FromPercent = raceCameraSwitchSettingViewModel.ToPercent;
        }
        #endregion

        #region Race Entry Flyout

        /// <summary>
        /// Builds a new CollectionViewSource over the live entries with one ascending sort key.
        /// Because the property is given a new instance, bindings pick up the new view instead of
        /// the old sort being edited in place.
        /// </summary>
        private void RefreshRaceEntryLiveViewModelsFlyoutCollectionViewSource()
        {
            RaceEntryLiveViewModelsFlyoutCollectionViewSource = new CollectionViewSource { Source = RaceEntryLiveViewModels };

            RaceEntryLiveViewModelsFlyoutCollectionViewSource.SortDescriptions.Clear();

            // "." is the default path, which sorts by the item itself, for any sorting type the
            // switch doesn't map.
            String sortDescriptionPath = ".";

            switch (RaceEntryFlyoutSortingType)
            {
                case RaceEntryFlyoutSortingType.Position: sortDescriptionPath = "Position"; break;
                case RaceEntryFlyoutSortingType.DriverName: sortDescriptionPath = "DriverName"; break;
                case RaceEntryFlyoutSortingType.CarNumber: sortDescriptionPath = "CarNumber"; break;
                // Permanent number sorting goes through the SortPermanentNumber property rather
                // than a raw number property.
                case RaceEntryFlyoutSortingType.PermanentNumber: sortDescriptionPath = "SortPermanentNumber"; break;
            }

            RaceEntryLiveViewModelsFlyoutCollectionViewSource.SortDescriptions.Add(new SortDescription(sortDescriptionPath, ListSortDirection.Ascending));

            RaceEntryLiveViewModelsFlyoutCollectionViewSource.View.Refresh();
        }
        #endregion

        #region Race Browser

        /// <summary>
        /// Picks the browser's default race next to the current race. The Timing Engine edition
        /// moves to the previous race and all other editions move to the next one. It returns early
        /// when no round or no race is current.
        /// </summary>
        private void LoadRaceBrowserRace()
        {
            if (_currentRound == null)
                return;

            if (_currentRaceSelectionRaceViewModel == null)
                return;

            if (ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.TimingEngine)
                RaceBrowserSelectedRaceBrowserRaceViewModel = GetRaceBrowserPreviousRace();
            else
                RaceBrowserSelectedRaceBrowserRaceViewModel = GetRaceBrowserNextRace();
        }

        /// <summary>
        /// Returns the race before the current one, wrapping from the first race to the last. With
        /// four races, order 1 gives order 4 and order 3 gives order 2. When the browser shows a
        /// different round from the current one, the existing selection is kept.
        /// </summary>
        private RaceBrowserRaceViewModel GetRaceBrowserPreviousRace()
        {
            if (_raceBrowserSelectedRound.LID != _currentRound.LID)
                return _raceBrowserSelectedRaceBrowserRaceViewModel;

            if (_raceSelectionRaceViewModels.Count > 1)
            {
                if (_currentRaceSelectionRaceViewModel.RaceOrderNumber == 1)
                    return _raceBrowserRaceBrowserRaceViewModels.Where(x => x.Race.OrderNumber == _raceSelectionRaceViewModels.Count).FirstOrDefault();

                return _raceBrowserRaceBrowserRaceViewModels.Where(x => x.Race.OrderNumber == _currentRaceSelectionRaceViewModel.RaceOrderNumber - 1).FirstOrDefault();
            }

            // With only one race, the browser's first entry is returned. With no races, the result
            // is null.
            if (_raceSelectionRaceViewModels.Count == 1)
                return _raceBrowserRaceBrowserRaceViewModels[0];

            return null;
        }

        /// <summary>
        /// Returns the race after the current one, wrapping from the last race to the first. With
        /// four races, order 4 gives the first browser entry and order 2 gives order 3. When the
        /// browser shows another round, the existing selection is kept.
        /// </summary>
        private RaceBrowserRaceViewModel GetRaceBrowserNextRace()
        {
            if (_raceBrowserSelectedRound.LID != _currentRound.LID)
                return _raceBrowserSelectedRaceBrowserRaceViewModel;

            if (_raceSelectionRaceViewModels.Count > 1)
            {
                if (_currentRaceSelectionRaceViewModel.RaceOrderNumber == _raceSelectionRaceViewModels.Count)
                    return _raceBrowserRaceBrowserRaceViewModels[0];

                return _raceBrowserRaceBrowserRaceViewModels.Where(x => x.Race.OrderNumber == _currentRaceSelectionRaceViewModel.RaceOrderNumber + 1).FirstOrDefault();
            }

            if (_raceSelectionRaceViewModels.Count == 1)
                return _raceBrowserRaceBrowserRaceViewModels[0];

            return null;
        }

        /// <summary>
        /// Reloads the selected browser race and its entries from the data manager. Each entry is
        /// joined to its registration, its driver and an optional number colour.
        /// </summary>
        private void LoadRaceBrowserSelectedRace()
        {
            if (RaceBrowserSelectedRaceBrowserRaceViewModel == null)
                return;

            Race race = ScoringEngineGlobal.DataManager.GetRace(RaceBrowserSelectedRaceBrowserRaceViewModel.Race.LID);

            List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDByOrderNumber(RaceBrowserSelectedRaceBrowserRaceViewModel.Race.LID);
            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByRaceLID(RaceBrowserSelectedRaceBrowserRaceViewModel.Race.LID);
            List<Driver> drivers = ScoringEngineGlobal.DataManager.GetDriversByEventRegistrationLIDList(eventRegistrations.Select(x => x.LID).ToList());
            // When the event doesn't use number colours, an empty list is used, so every entry's
            // colour lookup below gives null.
            List<EventNumberColor> eventNumberColors = ScoringEngineGlobal.SelectedEvent.IsUsingNumberColors ? ScoringEngineGlobal.DataManager.GetEventNumberColorsByEventLID(ScoringEngineGlobal.SelectedEvent.LID) : new List<EventNumberColor>();

            // Refresh Race
            RaceBrowserSelectedRaceBrowserRaceViewModel.Race.IsComplete = race.IsComplete;
            NotifyPropertyChanged("RaceBrowserSelectedRaceBrowserRaceViewModel");

            List<RaceBrowserRaceEntryViewModel> list = new List<RaceBrowserRaceEntryViewModel>();

            foreach (var raceEntry in raceEntries)
            {
                // Entries without a matching registration or driver are left out of the browser
                // list, not shown with blank fields.
                EventRegistration eventRegistration = eventRegistrations.Where(x => x.LID == raceEntry.EventRegistrationLID).FirstOrDefault();

                if (eventRegistration == null)
                    continue;

                Driver driver = drivers.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();

                if (driver == null)
                    continue;

                EventNumberColor eventNumberColor = eventNumberColors.Where(x => x.Number == raceEntry.CarNumber).FirstOrDefault();

                RaceBrowserRaceEntryViewModel raceBrowserRaceEntryViewModel = new RaceBrowserRaceEntryViewModel(race, driver, eventRegistration, raceEntry, eventNumberColor);

                list.Add(raceBrowserRaceEntryViewModel);
            }

            RaceBrowserRaceEntryViewModels = new ObservableCollection<RaceBrowserRaceEntryViewModel>(list);

            // Incomplete races keep the data manager's order number order. Complete races are
            // sorted by the race's own finish class sorting when IsUsingFinishRaceClassSorting is
            // true, and otherwise by this view model's RaceClassSortingType.
            if (RaceBrowserSelectedRaceBrowserRaceViewModel.IsComplete)
            {
                switch (RaceBrowserSelectedRaceBrowserRaceViewModel.IsUsingFinishRaceClassSorting == true ? RaceBrowserSelectedRaceBrowserRaceViewModel.FinishRaceClassSortingType : RaceClassSortingType)
                {
                    case RaceClassSortingType.PositionInClass:
                        // Each sort builds a new collection and assigns it, instead of reordering
                        // the one already bound.
                        RaceBrowserRaceEntryViewModels = new ObservableCollection<RaceBrowserRaceEntryViewModel>(RaceBrowserRaceEntryViewModels.OrderBy(x => x.FinalPositionInClass));
                        break;

                    case RaceClassSortingType.AveragePositionInClass:
                        // This case orders by FinalPositionOverall. Sorting types that no case
                        // names keep the order number order.
                        RaceBrowserRaceEntryViewModels = new ObservableCollection<RaceBrowserRaceEntryViewModel>(RaceBrowserRaceEntryViewModels.OrderBy(x => x.FinalPositionOverall));
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a browser view model for each active race in the browser's selected round. The
        /// list is set to empty when there is no round or the round has no races.
        /// </summary>
        private void LoadRacesIntoRaceBrowserRaceViewModels()
        {
            if (_raceBrowserSelectedRound == null)
            {
                RaceBrowserRaceBrowserRaceViewModels = new ObservableCollection<RaceBrowserRaceViewModel>();
                return;
            }

            List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveForEventByRoundLID(_raceBrowserSelectedRound.LID);

            if (races.Count == 0)
            {
                RaceBrowserRaceBrowserRaceViewModels = new ObservableCollection<RaceBrowserRaceViewModel>();
                return;
            }

            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesInEventInOrder(ScoringEngineGlobal.SelectedEvent.LID);

            ObservableCollection<RaceBrowserRaceViewModel> raceBrowserRaceViewModels = new ObservableCollection<RaceBrowserRaceViewModel>();

            foreach (var race in races)
            {
                // The race class can be null when the race's class isn't among the event's
                // classes.
                RaceClass raceClass = raceClasses.Where(x => x.LID == race.RaceClassLID).FirstOrDefault();

                raceBrowserRaceViewModels.Add(new RaceBrowserRaceViewModel(this, race, raceClass));
            }

            // The previous selection's LID is read before the list is replaced. Every race gets a
            // new view model, so the selection has to be found again by LID rather than by object
            // reference.
            long? previousRaceLID = RaceBrowserSelectedRaceBrowserRaceViewModel?.Race?.LID;

            RaceBrowserRaceBrowserRaceViewModels = raceBrowserRaceViewModels;

            if (previousRaceLID != null)
            {
                RaceBrowserSelectedRaceBrowserRaceViewModel = RaceBrowserRaceBrowserRaceViewModels.Where(x => x.Race.LID == previousRaceLID).FirstOrDefault();
            }

            // When the old race isn't in the new list, or nothing was selected before, the first
            // race is selected. For an empty list that is null.
            if (RaceBrowserSelectedRaceBrowserRaceViewModel == null)
            {
                RaceBrowserSelectedRaceBrowserRaceViewModel = RaceBrowserRaceBrowserRaceViewModels.FirstOrDefault();
            }
        }
        #endregion

        #region Race Lineup

        /// <summary>
        /// Empties the lineup collection that is currently bound, in place.
        /// </summary>
        private void ClearRaceLineup()
        {
            RaceEntryLineupViewModels.Clear();
        }

        /// <summary>
        /// Rebuilds the lineup from each live entry, keeping only laps before the given time.
        /// Entries are ordered by laps descending and then by elapsed time ascending. For example,
        /// C with 6 laps, B with 5 laps in 290 s and A with 5 laps in 300 s give the order C, B, A.
        /// </summary>
        private void GenerateRaceLineupBeforeMicrosecondsUTC(long microsecondsUTC)
        {
            ClearRaceLineup();

            foreach (var raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
            {
                RaceEntryLineupViewModel raceEntryLineupViewModel = new RaceEntryLineupViewModel(this, raceEntryLiveViewModel);

                raceEntryLineupViewModel.UpdateLapsToBeBeforeMicrosecondsUTC(microsecondsUTC);

                RaceEntryLineupViewModels.Add(raceEntryLineupViewModel);
            }

            // The ordered list replaces the collection rather than reordering it, so anything that
            // holds the old collection keeps the order in which entries were added.
            RaceEntryLineupViewModels = new ObservableCollection<RaceEntryLineupViewModel>(_raceEntryLineupViewModels.OrderByDescending(x => x.Laps).ThenBy(x => x.ElapsedTime));
        }

        /// <summary>
        /// Moves an entry to the last position of the lineup. Null, an empty lineup or an entry not
        /// in the lineup leaves the order unchanged.
        /// </summary>
        public void MoveRaceEntryLineupViewModelToBack(RaceEntryLineupViewModel raceEntryLineupViewModel)
        {
            if (raceEntryLineupViewModel == null)
                return;

            if (_raceEntryLineupViewModels.Count == 0)
                return;

            if (_raceEntryLineupViewModels.IndexOf(raceEntryLineupViewModel) == -1)
                return;

            RaceEntryLineupViewModels.Move(_raceEntryLineupViewModels.IndexOf(raceEntryLineupViewModel), _raceEntryLineupViewModels.Count - 1);
        }

        /// <summary>
        /// Moves the source entry to the target's current index, and the entries in between shift
        /// by one. For example, with [A, B, C, D], moving D onto B gives [A, D, B, C]. Nothing
        /// happens when the source is null, the lineup is empty, or either entry isn't found.
        /// </summary>
        public void MoveSourceRaceEntryLineupViewModelAboveTargetRaceEntryLineupViewModel(RaceEntryLineupViewModel sourceRaceEntryLineupViewModel, RaceEntryLineupViewModel targetRaceEntryLineupViewModel)
        {
             if (sourceRaceEntryLineupViewModel == null)
                return;

            if (_raceEntryLineupViewModels.Count == 0)
                return;

            if (_raceEntryLineupViewModels.IndexOf(sourceRaceEntryLineupViewModel) == -1)
                return;

            if (_raceEntryLineupViewModels.IndexOf(targetRaceEntryLineupViewModel) == -1)
                return;

            RaceEntryLineupViewModels.Move(_raceEntryLineupViewModels.IndexOf(sourceRaceEntryLineupViewModel), _raceEntryLineupViewModels.IndexOf(targetRaceEntryLineupViewModel));
        }
        #endregion
    }
}
