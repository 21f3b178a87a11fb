/*
 * Refreshes the settings-bound properties of the race screen and loads the event's classes, report
 * limits, rounds and races into the view model. Loading runs as a chain: LoadSettings calls
 * LoadRounds, which picks a round and calls LoadRound, which calls LoadRacesForRound, which picks
 * a race and calls LoadRace. Each step picks its selection by matching an identifier against
 * freshly fetched data and falls back to the first or last entry when there is no match. The chain
 * shares _currentRound, _rounds, _raceSelectionRaceViewModels, _currentRaceSelectionRaceViewModel
 * and _raceEntryLiveViewModels, and keeps ScoringEngineGlobal.SelectedRound and SelectedRace in
 * step with them. ScoringEngineGlobal.SelectedRace must be set before a race's entries are loaded.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Timing;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.TimingEngine;
using TorteRex.Alvedor.Broadcasting;
using MathNet.Spatial.Euclidean;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Round = TorteRex.ScoringEngine.Model.Round;
using ModelEvent = TorteRex.ScoringEngine.Model.Event;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.Logging;

namespace TorteRex.ScoringEngine.ViewModel
{
    #region RaceViewModel

    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Stores nothing; it only raises change notifications so bindings re-read the two tool
        /// properties from their getters.
        /// </summary>
        private void RefreshRaceSettings()
        {
            NotifyPropertyChanged(nameof(ToolWhenRaceSelected));
            NotifyPropertyChanged(nameof(ToolWhenRaceStarted));
        }

        /// <summary>
        /// Raises a notification for each timing column's visibility and order-number property, so
        /// bound views re-read them and can reorder or hide columns without rebuilding the view
        /// model.
        /// </summary>
        private void RefreshTimingColumnSettings()
        {
            NotifyPropertyChanged(nameof(QueueStartCheckboxVisible));
            NotifyPropertyChanged(nameof(QueueStartCheckboxOrderNumber));

            NotifyPropertyChanged(nameof(PositionOrderNumber));

            NotifyPropertyChanged(nameof(TransPaceVisible));
            NotifyPropertyChanged(nameof(TransPaceOrderNumber));

            NotifyPropertyChanged(nameof(CarNumberOrderNumber));

            NotifyPropertyChanged(nameof(PermanentCarNumberOrderNumber));

            NotifyPropertyChanged(nameof(DriverPictureVisible));
            NotifyPropertyChanged(nameof(DriverPictureOrderNumber));

            NotifyPropertyChanged(nameof(ManufacturerVisible));
            NotifyPropertyChanged(nameof(ManufacturerOrderNumber));

            NotifyPropertyChanged(nameof(ChassisManufacturerVisible));
            NotifyPropertyChanged(nameof(ChassisManufacturerOrderNumber));

            NotifyPropertyChanged(nameof(CountryFlagVisible));
            NotifyPropertyChanged(nameof(CountryFlagOrderNumber));

            NotifyPropertyChanged(nameof(GroupingsVisible));
            NotifyPropertyChanged(nameof(GroupingsOrderNumber));

            NotifyPropertyChanged(nameof(DriverNameVisible));
            NotifyPropertyChanged(nameof(DriverNameOrderNumber));

            NotifyPropertyChanged(nameof(DialInTimeVisible));
            NotifyPropertyChanged(nameof(DialInTimeOrderNumber));

            NotifyPropertyChanged(nameof(ReactionTimeVisible));
            NotifyPropertyChanged(nameof(ReactionTimeOrderNumber));

            NotifyPropertyChanged(nameof(SixtyFootTimeVisible));
            NotifyPropertyChanged(nameof(SixtyFootTimeOrderNumber));

            NotifyPropertyChanged(nameof(MidElapsedTimeVisible));
            NotifyPropertyChanged(nameof(MidElapsedTimeOrderNumber));

            NotifyPropertyChanged(nameof(FinalElapsedTimeVisible));
            NotifyPropertyChanged(nameof(FinalElapsedTimeOrderNumber));

            NotifyPropertyChanged(nameof(HoleShotTimeVisible));
            NotifyPropertyChanged(nameof(HoleShotTimeOrderNumber));

            NotifyPropertyChanged(nameof(LapsVisible));
            NotifyPropertyChanged(nameof(LapsButtonsVisible));
            NotifyPropertyChanged(nameof(LapsOrderNumber));

            NotifyPropertyChanged(nameof(AdjustmentLapsVisible));
            NotifyPropertyChanged(nameof(AdjustmentLapsButtonsVisible));
            NotifyPropertyChanged(nameof(AdjustmentLapsOrderNumber));

            NotifyPropertyChanged(nameof(AdjustmentTimeVisible));
            NotifyPropertyChanged(nameof(AdjustmentTimeOrderNumber));

            NotifyPropertyChanged(nameof(LapsOrderNumber));

            NotifyPropertyChanged(nameof(LapTimeVisible));
            NotifyPropertyChanged(nameof(LapTimeOrderNumber));

            NotifyPropertyChanged(nameof(SpeedVisible));
            NotifyPropertyChanged(nameof(SpeedOrderNumber));

            NotifyPropertyChanged(nameof(GPSSpeedVisible));
            NotifyPropertyChanged(nameof(GPSSpeedOrderNumber));

            NotifyPropertyChanged(nameof(RaceLineVisible));
            NotifyPropertyChanged(nameof(RaceLineOrderNumber));

            NotifyPropertyChanged(nameof(Sector1Visible));
            NotifyPropertyChanged(nameof(Sector1OrderNumber));
            NotifyPropertyChanged(nameof(Sector2Visible));
            NotifyPropertyChanged(nameof(Sector2OrderNumber));
            NotifyPropertyChanged(nameof(Sector3Visible));
            NotifyPropertyChanged(nameof(Sector3OrderNumber));
            NotifyPropertyChanged(nameof(Sector4Visible));
            NotifyPropertyChanged(nameof(Sector4OrderNumber));

            NotifyPropertyChanged(nameof(JokerLaneVisible));
            NotifyPropertyChanged(nameof(JokerLaneOrderNumber));

            NotifyPropertyChanged(nameof(PitTimeVisible));
            NotifyPropertyChanged(nameof(PitTimeOrderNumber));

            NotifyPropertyChanged(nameof(PitLastVisible));
            NotifyPropertyChanged(nameof(PitLastOrderNumber));

            NotifyPropertyChanged(nameof(PaceVisible));
            NotifyPropertyChanged(nameof(PaceOrderNumber));

            NotifyPropertyChanged(nameof(BehindLeadVisible));
            NotifyPropertyChanged(nameof(BehindLeadOrderNumber));

            NotifyPropertyChanged(nameof(BehindNextVisible));
            NotifyPropertyChanged(nameof(BehindNextOrderNumber));

            NotifyPropertyChanged(nameof(TimeVisible));
            NotifyPropertyChanged(nameof(TimeOrderNumber));

            NotifyPropertyChanged(nameof(ClockUpVisible));
            NotifyPropertyChanged(nameof(ClockUpOrderNumber));

            NotifyPropertyChanged(nameof(ClockDownVisible));
            NotifyPropertyChanged(nameof(ClockDownOrderNumber));

            NotifyPropertyChanged(nameof(AverageVisible));
            NotifyPropertyChanged(nameof(AverageOrderNumber));

            NotifyPropertyChanged(nameof(FastVisible));
            NotifyPropertyChanged(nameof(FastOrderNumber));

            NotifyPropertyChanged(nameof(Top3ConsecutiveVisible));
            NotifyPropertyChanged(nameof(Top3ConsecutiveOrderNumber));

            NotifyPropertyChanged(nameof(LiveEQPVisible));
            NotifyPropertyChanged(nameof(LiveEQPAvailable));
            NotifyPropertyChanged(nameof(LiveEQPOrderNumber));

            NotifyPropertyChanged(nameof(StartEQPVisible));
            NotifyPropertyChanged(nameof(StartEQPAvailable));
            NotifyPropertyChanged(nameof(StartEQPOrderNumber));

            NotifyPropertyChanged(nameof(TransponderInfoVisible));
            NotifyPropertyChanged(nameof(TransponderInfoOrderNumber));

            NotifyPropertyChanged(nameof(Top5AverageVisible));
            NotifyPropertyChanged(nameof(Top5AverageOrderNumber));

            NotifyPropertyChanged(nameof(Top10AverageVisible));
            NotifyPropertyChanged(nameof(Top10AverageOrderNumber));

            NotifyPropertyChanged(nameof(Top15AverageVisible));
            NotifyPropertyChanged(nameof(Top15AverageOrderNumber));

            NotifyPropertyChanged(nameof(SectorOrderNumberVisible));
            NotifyPropertyChanged(nameof(SectorOrderNumberOrderNumber));

            NotifyPropertyChanged(nameof(SplitOrderNumberVisible));
            NotifyPropertyChanged(nameof(SplitOrderNumberOrderNumber));

            NotifyPropertyChanged(nameof(SectorTimeSinceLastLapVisible));
            NotifyPropertyChanged(nameof(SectorTimeSinceLastLapOrderNumber));

            //details
            NotifyPropertyChanged(nameof(DetailsClassVisible));
            // Details flags are notified before the personal best pass below, so the detail panes
            // read the new visibility first.
            NotifyPropertyChanged(nameof(DetailsPersonalBestVisible));
            NotifyPropertyChanged(nameof(DetailsLapsVisible));

            //they must also personal best colors and so that must be refreshed too.
            if (ScoringEngineGlobal.DetailsPersonalBestVisible)
            {
                // ToArray takes a snapshot, so the loop walks a fixed array instead of enumerating
                // the ObservableCollection directly, which would throw if the collection changed
                // during the loop.
                foreach (RaceEntryLiveViewModel re in _raceEntryLiveViewModels.ToArray())
                {
                    re.RefreshPersonalBest();
                }
            }
        }

        /// <summary>
        /// Notifies the chase-grouping thresholds and every state color, so row coloring is
        /// re-evaluated by the bindings.
        /// </summary>
        private void RefreshTimingColorSettings()
        {
            NotifyPropertyChanged(nameof(ChaseGroupingsFirstSeconds));
            NotifyPropertyChanged(nameof(ChaseGroupingsFirstColor));
            NotifyPropertyChanged(nameof(ChaseGroupingsSecondSeconds));
            NotifyPropertyChanged(nameof(ChaseGroupingsSecondColor));
            NotifyPropertyChanged(nameof(ColorNotCheckedIn));
            NotifyPropertyChanged(nameof(ColorLapCrossed));
            NotifyPropertyChanged(nameof(ColorInvalidLap));
            NotifyPropertyChanged(nameof(ColorLastLapFastest));
            NotifyPropertyChanged(nameof(ColorLastLapBad));
            NotifyPropertyChanged(nameof(ColorFastestLapOfRace));
            NotifyPropertyChanged(nameof(ColorSectorActive));
            NotifyPropertyChanged(nameof(ColorJokerLaneActive));
            NotifyPropertyChanged(nameof(ColorPitLaneActive));
            NotifyPropertyChanged(nameof(ColorSpeedTrapActive));
            NotifyPropertyChanged(nameof(ColorFinalLap));
            NotifyPropertyChanged(nameof(ColorLapCrossedForFinish));
            NotifyPropertyChanged(nameof(ColorRaceComplete));
        }

        /// <summary>
        /// Event-level settings affect the permanent number column and the class lists, so both are
        /// refreshed together.
        /// </summary>
        private void LoadEventSettings()
        {
            NotifyPropertyChanged(nameof(IsPermanentNumberVisible));
            LoadClasses();
        }

        /// <summary>
        /// Sets which report panel is visible for the selected event and then recomputes the round
        /// limits. With no event both panels are hidden and the method returns before
        /// SetReportParameters runs.
        /// </summary>
        private void LoadReportSettings()
        {
            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                IsBestQualifierCombinedClassesVisible = false;
                IsLeaderboardVisible = false;
                return;
            }

            // Untimed and Timed events show the leaderboard, and combined-class events show the
            // best-qualifier panel. Any other event type leaves both flags as they were.
            switch (ScoringEngineGlobal.SelectedEvent.Type)
            {
                case EventType.Untimed:
                    IsBestQualifierCombinedClassesVisible = false;
                    IsLeaderboardVisible = true;
                    break;
                case EventType.BestQualifierCombinedClasses:
                    IsBestQualifierCombinedClassesVisible = true;
                    IsLeaderboardVisible = false;
                    break;
                case EventType.Timed:
                    IsBestQualifierCombinedClassesVisible = false;
                    IsLeaderboardVisible = true;
                    break;
            }

            // Runs for every selected event, including types the switch does not list.
            SetReportParameters();
        }

        /// <summary>
        /// Rebuilds both class lists from the data manager, the second with a synthetic "(All)"
        /// entry in front.
        /// </summary>
        private void LoadClasses()
        {
            // Fresh collection instances replace the old ones, so with no event the lists end up
            // empty rather than keeping the previous event's classes.
            RaceClassesInEvent = new ObservableCollection<RaceClass>();
            RaceClassesInEventWithAllOption = new ObservableCollection<RaceClass>();

            if (ScoringEngineGlobal.SelectedEvent == null)
            {
                return;
            }

            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesInEventInOrder(ScoringEngineGlobal.SelectedEvent.LID);

            // The "(All)" entry has LID 0 and exists only in the list with the all option, never
            // in RaceClassesInEvent. Its color has a 00 alpha byte in #AARRGGBB form, so it is
            // transparent.
            RaceClass all = new RaceClass()
            {
                LID = 0,
                Name = "(All)",
                Color = "#00FFFFFF"
            };
            RaceClassesInEventWithAllOption.Add(all);

            // Keeps the data manager's order. For example, classes A and B give RaceClassesInEvent
            // [A, B] and RaceClassesInEventWithAllOption [(All), A, B].
            foreach (RaceClass rc in raceClasses)
            {
                RaceClassesInEvent.Add(rc);
                RaceClassesInEventWithAllOption.Add(rc);
            }

            //Always default to the first class for mode Q.
            GetNextZippyQRaceClass = RaceClassesInEvent.FirstOrDefault();
            // Each load resets the leaderboard filter to "(All)". GetNextZippyQRaceClass is null
            // when the event has no classes.
            LeaderboardSelectedRaceClass = all;
        }

        //The actual total number of rounds must be constrained to those rounds that are active and not DNS or DNF
        //Best Qualifier #: The edit box must not be wider than the total number of rounds.
        private void SetReportParameters()
        {
            // The counts are zeroed first, so with no selected event they stay 0, and so do the
            // totals and best counts derived from them.
            LeaderboardRoundType = RoundType.Qualifying;
            _actualTotalNumberOfPracticeRounds = 0;
            _actualTotalNumberOfSeedingRounds = 0;
            _actualTotalNumberOfQualifyingRounds = 0;

            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                // Only active rounds are counted. For example, active rounds Practice, Qualifying,
                // Qualifying, Qualifying give practice 1, seeding 0 and qualifying 3.
                List<Round> rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID);

                _actualTotalNumberOfPracticeRounds = rounds.Where(x => x.Type == RoundType.Practice).Count();
                _actualTotalNumberOfSeedingRounds = rounds.Where(x => x.Type == RoundType.Seeding).Count();
                _actualTotalNumberOfQualifyingRounds = rounds.Where(x => x.Type == RoundType.Qualifying).Count();
            }

            // Both reports take the qualifying-round count as their total; practice and seeding
            // counts only go to the fields.
            BestQualifierCombinedClassesBestTotalNumberOfRounds = _actualTotalNumberOfQualifyingRounds;
            LeaderboardBestTotalNumberOfRounds = _actualTotalNumberOfQualifyingRounds;
            LineupReportType = ScoringEngineGlobal.LineupReportType;
            StagingReportType = ScoringEngineGlobal.StagingReportType;


            // The best counts are zeroed first, so without an event they stay 0 and the checks
            // below compare 0 with a total of 0.
            BestQualifierCombinedClassesBestNumberOfRounds = 0;
            LeaderboardBestNumberOfRounds = 0;

            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                BestQualifierCombinedClassesBestNumberOfRounds = ScoringEngineGlobal.SelectedEvent.BestNumberOfQualifyingRounds;
                LeaderboardBestNumberOfRounds = ScoringEngineGlobal.SelectedEvent.BestNumberOfQualifyingRounds;
            }

            //In case someone is paranoid we allow the total number only to be bigger
            if (_bestQualifierCombinedClassesBestNumberOfRounds > _actualTotalNumberOfQualifyingRounds)
            {
                BestQualifierCombinedClassesBestNumberOfRounds = _actualTotalNumberOfQualifyingRounds;
            }

            if (_leaderboardBestNumberOfRounds > _actualTotalNumberOfQualifyingRounds)
            {
                LeaderboardBestNumberOfRounds = _actualTotalNumberOfQualifyingRounds;
            }
        }

        /// <summary>
        /// Re-notifies display settings, reloads rounds when that is allowed, refreshes each
        /// existing entry and unknown passing, then broadcasts.
        /// </summary>
        private void LoadSettings()
        {
            NotifyPropertyChanged(nameof(DragLaneType));
            NotifyPropertyChanged(nameof(DriverDisplayType));
            NotifyPropertyChanged(nameof(MeasurementUnitType));
            NotifyPropertyChanged(nameof(IsFlagOptionsVisible));
            NotifyPropertyChanged(nameof(CurrentRound));

            //Not allowed to reload the rounds if a race is active.
            if (!IsRaceRunning)
            {
                // LoadRounds ends in LoadRound, which replaces _raceEntryLiveViewModels and resets
                // the race state, so it only runs while no race is running.
                LoadRounds();
            }
            else
            {
                // While a race runs the reload is not done here; the request is recorded in
                // _refreshRoundsRacesOnceFinished instead.
                _refreshRoundsRacesOnceFinished = true;
            }

            if (_raceEntryLiveViewModels != null)
            {
                //Unfortunately this does not work when someone navigates to another race, because race entranies are loaded.
                foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
                {
                    // Entries are refreshed in place from a ToArray snapshot, so driver, car,
                    // country, speed trap and class details change without rebuilding the rows.
                    raceEntryLiveViewModel.RefreshDriverNamesCarInformationCountrySpeedTrapClassInfo();
                }
            }

            if (_unknownDecoderPassingRecordViewModels != null)
            {
                // Each unknown passing record re-reads its displayed data as well.
                foreach (UnknownDecoderPassingRecordViewModel u in _unknownDecoderPassingRecordViewModels)
                {
                    u.Refresh();
                }
            }

            //Because the current race is the same race ID and we do not go through the flow of LoadRace()
            NotifyPropertyChanged(nameof(Name));
            // Name and Information are re-notified here because the same race stays loaded and
            // LoadRace, which also notifies them, is not called.
            NotifyPropertyChanged(nameof(Information));
            NotifyPropertyChanged(nameof(IsStartNextRaceVisible));

            // Broadcasting comes last, after every view model above has been refreshed.
            BroadcastAllRaceData();
            DeviceCenterBroadcastLiveRaceState();
        }

        private void LoadRounds()
        {
            // Prefers the round already shown and falls back to the globally selected round, for
            // example on first load when _currentRound is still null.
            Round roundToSelect = _currentRound != null ? _currentRound : ScoringEngineGlobal.SelectedRound;


            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                // _rounds is replaced with a new collection of active rounds in order-number
                // order, or with an empty one when no event is selected.
                _rounds = new(ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID));
            }
            else
            {
                _rounds = new ObservableCollection<Round>();
            }

            NotifyPropertyChanged(nameof(Rounds));

            if (_rounds.Count > 0 && roundToSelect != null)
            {
                // Looks up the round by LID, so the selected instance is the one in the fresh
                // collection. If that round is no longer active this yields null, and the next
                // branch falls back to the first round.
                roundToSelect = _rounds.Where(round => round.LID == roundToSelect.LID).FirstOrDefault();
            }

            if (roundToSelect != null && _rounds.Count > 0)
            {
                // For example, if round LID 7 is still active it is reloaded; if LID 7 was
                // removed, roundToSelect is null and _rounds[0] is loaded instead.
                LoadRound(roundToSelect);
                return;
            }

            if (roundToSelect == null && _rounds.Count > 0)
            {
                roundToSelect = _rounds[0];
                LoadRound(roundToSelect);
                return;
            }

            // Reached only when _rounds is empty; loading null clears the round and its races.
            LoadRound(null);
            return;
        }

        private void LoadRound(Round round)
        {
            // The race order number, not the race itself, carries over, so race 4 of one round
            // maps to race 4 of the next.
            long? nextRaceOrderNumber = _currentRaceSelectionRaceViewModel?.RaceOrderNumber;

            //Happens at bootup. In this case it should try to use the selection from the model
            if (!nextRaceOrderNumber.HasValue && ScoringEngineGlobal.SelectedRace != null)
            {
                // At startup nothing is selected in the view model yet, so the order number comes
                // from the globally selected race.
                nextRaceOrderNumber = ScoringEngineGlobal.SelectedRace.OrderNumber;
            }

            //When a new round is opened AND switching to another round SHOULD go to first race: Throw away the race selection of the previous round.
            if (_currentRound?.LID != round?.LID)
            {
                if (ScoringEngineGlobal.SwitchRoundBehavior == SwitchRoundBehavior.GoToFirstRace)
                {
                    nextRaceOrderNumber = 1;
                }
            }

            // The old round's entries and lineup are cleared before _currentRound changes, so no
            // view shows entries from the previous round under the new one.
            _raceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>();
            NotifyPropertyChanged(nameof(RaceEntryLiveViewModels));
            RefreshRaceEntryLiveViewModelsFlyoutCollectionViewSource();
            ClearRaceLineup();

            _currentRound = round;

            NotifyPropertyChanged(nameof(CurrentRound));
            // The lineup, staging and race browser selections all follow the loaded round.
            LineupSelectedRound = _currentRound;
            StagingSelectedRound = _currentRound;
            RaceBrowserSelectedRound = _currentRound;

            // Kept in step with _currentRound, including null when no round is available.
            ScoringEngineGlobal.SelectedRound = round;

            if (round != null)
            {
                // A null round passes a null order number too, so no race is selected.
                LoadRacesForRound(round, nextRaceOrderNumber);
            }
            else
            {
                LoadRacesForRound(null, null);
            }
        }

        private void LoadRacesForRound(Round round, long? raceOrderNumber)
        {
            if (round != null)
            {
                // Classes and split settings are fetched once each for all races and then matched
                // in memory per race.
                List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveForEventByRoundLID(round.LID);
                List<RaceClass> raceClasses = new();

                if (races.Count > 0)
                {
                    // The class query is skipped for an empty round; the split-setting query still
                    // runs, with an empty LID list.
                    raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(races.Select(x => x.RaceClassLID).ToList());
                }

                List<RaceSplitSetting> raceSplitSettings = ScoringEngineGlobal.DataManager.GetRaceSplitSettingsByRaceLIDListOrderBySectorNumber(races.Select(x => x.LID).ToList());


                List<RaceSelectionRaceViewModel> raceSelectionRaceViewModels = new();

                foreach (Race race in races)
                {
                    // A race whose class is not found gets a null class.
                    RaceClass raceClass = raceClasses.Where(x => x.LID == race.RaceClassLID).FirstOrDefault();
                    // The split settings keep the sector-number order in which they were fetched.
                    List<RaceSplitSetting> raceSplitSettingsForRace = raceSplitSettings.Where(x => x.RaceLID == race.LID).ToList();

                    ObservableCollection<RaceSplitSettingLiveViewModel> raceSplitSettingLiveViewModels = new();

                    foreach (RaceSplitSetting raceSplitSetting in raceSplitSettingsForRace)
                    {
                        RaceSplitSettingLiveViewModel raceSplitSettingLiveViewModel = new(this, null, raceSplitSetting);
                        raceSplitSettingLiveViewModels.Add(raceSplitSettingLiveViewModel);
                    }

                    RaceSelectionRaceViewModel raceSelectionRaceViewModel =
                        new(race, raceClass, raceSplitSettingLiveViewModels);

                    raceSelectionRaceViewModels.Add(raceSelectionRaceViewModel);

                }

                _raceSelectionRaceViewModels = new ObservableCollection<RaceSelectionRaceViewModel>(raceSelectionRaceViewModels);

                NotifyPropertyChanged(nameof(RaceSelectionRaceViewModels));

                // The race browser is refreshed in both branches after RaceSelectionRaceViewModels
                // changes.
                LoadRacesIntoRaceBrowserRaceViewModels();
            }
            else
            {
                _raceSelectionRaceViewModels = new();
                NotifyPropertyChanged(nameof(RaceSelectionRaceViewModels));

                LoadRacesIntoRaceBrowserRaceViewModels();
            }

            // Selection order: an exact order-number match, then the last race if a number was
            // asked for but not found, then the first race when no number was given.
            RaceSelectionRaceViewModel raceSelectionRaceViewModelToSelect = null;

            if (_raceSelectionRaceViewModels.Count > 0 && raceOrderNumber.HasValue)
            {
                // Matches the carried-over order number. For example, a request for race 3 in a
                // round with races 1 to 5 loads race 3.
                raceSelectionRaceViewModelToSelect = _raceSelectionRaceViewModels.Where(x => x.RaceOrderNumber == raceOrderNumber.Value).FirstOrDefault();
            }

            if (raceSelectionRaceViewModelToSelect != null && _raceSelectionRaceViewModels.Count > 0)
            {
                LoadRace(raceSelectionRaceViewModelToSelect);
                return;
            }

            //This would put whatever on the end.
            if (raceSelectionRaceViewModelToSelect == null && raceOrderNumber.HasValue && _raceSelectionRaceViewModels.Count > 0)
            {
                raceSelectionRaceViewModelToSelect = _raceSelectionRaceViewModels[_raceSelectionRaceViewModels.Count - 1];
                LoadRace(raceSelectionRaceViewModelToSelect);
                return;
            }

            // Reached only when no order number was given, so the first race is loaded.
            if (raceSelectionRaceViewModelToSelect == null && _raceSelectionRaceViewModels.Count > 0)
            {
                raceSelectionRaceViewModelToSelect = _raceSelectionRaceViewModels[0];
                LoadRace(raceSelectionRaceViewModelToSelect);
                return;
            }

            // Reached only when the round has no races: the selection is cleared and its
            // properties are notified so the views go blank.
            _currentRaceSelectionRaceViewModel = null;

            NotifyPropertyChanged(nameof(CurrentRaceSelectionRaceViewModel));
            NotifyPropertyChanged(nameof(Name));
            NotifyPropertyChanged(nameof(Information));

            //Must come before the _raceEntryLiveViewModels changes.
            ScoringEngineGlobal.SelectedRace = _currentRaceSelectionRaceViewModel?.Race;

            // The entry list and lineup are emptied, because LoadRace, which would otherwise
            // replace them, is not called.
            _raceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>();
            NotifyPropertyChanged(nameof(RaceEntryLiveViewModels));
            RefreshRaceEntryLiveViewModelsFlyoutCollectionViewSource();
            ClearRaceLineup();

            LoadSettingsClearUnknownTransponders();
        }

        /// <summary>
        /// Makes the given race current and loads its entries, timeline and checks. The argument
        /// must not be null, because its Race is read straight away.
        /// </summary>
        private void LoadRace(RaceSelectionRaceViewModel raceSelectionRaceViewModel)
        {
            _currentRaceSelectionRaceViewModel = raceSelectionRaceViewModel;

            NotifyPropertyChanged(nameof(CurrentRaceSelectionRaceViewModel));
            NotifyPropertyChanged(nameof(Name));
            NotifyPropertyChanged(nameof(Information));
            NotifyPropertyChanged(nameof(Notes));
            NotifyPropertyChanged(nameof(IsOfficial));
            NotifyPropertyChanged(nameof(OfficialSignature));
            NotifyPropertyChanged(nameof(OfficialUTCDateTime));
            NotifyPropertyChanged(nameof(StartMicrosecondsUTC));

            //Important that this happens before loading all the race entry race viewmodels, because 
            //the lap records depend on the seleceted race in the middle scoring column.
            ScoringEngineGlobal.SelectedRace = _currentRaceSelectionRaceViewModel.Race;

            // Each loaded race starts waiting for check-in, and the trip flags below are cleared
            // so nothing from a previously loaded race carries over.
            _raceState = RaceState.WaitingForDriversToCheckIn;

            _isForcedStartTripped = false;
            _isStartOnFirstPassingTripped = false;
            _isFirstTwoLapsBrokenCheckDone = false;

            // Computed after the current race is set.
            NextRaceSelectionRaceViewModel = GetNextRaceSelectionRaceViewModel();
            _isDragRaceFinished = false;

            //Important that this happens BEFORE SortAndAssignAndRefreshRaceEntryLiveViewModels as it changes the persoanl best record above.
            LoadRaceEntryLiveViewModels(_currentRaceSelectionRaceViewModel.RaceLID);

            // False is passed into the sort and refresh of the freshly loaded entries.
            SortAndAssignAndRefreshRaceEntryLiveViewModels(false);
            LoadSettingsClearUnknownTransponders();
            // A null selection or an IsComplete of null is treated as not complete.
            LoadRaceTimelineRecordLiveViewModels(_currentRaceSelectionRaceViewModel?.IsComplete ?? false ? true : false);
            CheckForTransponderConflicts();

            // Runs after the state was reset to waiting and the entries and timeline were loaded,
            // so it checks the freshly loaded race.
            RaceInProgressCheck();

            // Raised last, so listeners see the race fully loaded.
            ScoringEngineGlobal.OnRaceFinishedLoading();
        }
    }
}

#endregion RaceViewModel
