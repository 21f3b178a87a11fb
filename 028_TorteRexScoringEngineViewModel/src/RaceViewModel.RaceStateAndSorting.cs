/*
 * Drives the race screen's state machine and the live ordering of race entries. UpdateRaceState
 * dispatches on _raceState to one handler per state. Each handler sets RaceMessage from the
 * current FlagType and switches the screen's visibility and enabled flags; UpdateRaceState then
 * refreshes every live entry and broadcasts the state to the device center. The check-in and
 * staggered-start handlers advance _raceState themselves and re-enter UpdateRaceState once every
 * entry qualifies. The IsXxxAvailable methods derive the visibility of the ZippyQ, add-main and
 * replay buttons from the event, round and current race.
 * SortAndAssignAndRefreshRaceEntryLiveViewModels is the re-ranking entry point: it marks broken
 * entries, assigns positions through TimingEngineManager or by pace for staggered starts, then
 * updates leaders, gaps, chase groupings and estimated positions.
 */
using TorteRex.DeviceCenter.Web.Module;
using TorteRex.Logging;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlTypes;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Runtime.ExceptionServices;
using System.Security.Principal;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using FlagType = TorteRex.TimingEngine.Enums.FlagType;


namespace TorteRex.ScoringEngine.ViewModel {
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo {
        #region Methods

        #region UpdateRaceStateHandling

        /// <summary>
        /// Updates the user interface and race management logic based on the current race state.
        /// This method handles the visibility of UI components, state-specific adjustments,
        /// and broadcasting information about the race state to device centers and decoders.
        /// </summary>
        private void UpdateRaceState() {
            // At most one handler runs per state value. A _raceState not listed here runs no
            // handler but still gets the refresh and broadcast steps after the switch.
            switch (_raceState) {
                case RaceState.NoRaceLoaded:
                UpdateRaceStateNoRaceLoaded();
                break;
                case RaceState.WaitingForDriversToCheckIn:
                UpdateRaceStateWaitingForDriversToCheckIn();
                break;
                case RaceState.DriversReady:
                UpdateRaceStateDriversReady();
                break;
                case RaceState.StaggeredStartAwaitingAllToPassLoop:
                UpdateRaceStateStaggeredStartAwaitingAllToPassLoop();
                break;
                case RaceState.Racing:
                UpdateRaceStateRacing();
                break;
                case RaceState.RaceTimerFinishedWaitingForDrivers:
                UpdateRaceStateRaceTimerFinsihedWaitingForDrivers();
                break;
                case RaceState.BumpUpSelection:
                UpdateRaceStateBumpUpSelection();
                break;
                case RaceState.RaceFinished:
                UpdateRaceStateRaceFinished();
                break;
            }

            // These trailing steps run after the handler, so they see any state the handler just
            // set. When a handler re-enters UpdateRaceState, they run in the nested call and again
            // when the outer call resumes.
            NotifyPropertyChanged("LeftDetailMargin");

            // Walks an array taken by ToArray rather than the collection itself.
            foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray()) {
                raceEntryLiveViewModel.RefreshIsRaceFinished();
            }

            // Broadcast comes last so the device center receives the state as the handler left it.
            DeviceCenterBroadcastLiveRaceState();
        }

        /// <summary>
        /// Updates the user interface and internal state when no race has been loaded. 
        /// Resets various flags, messages, and visibility settings to their default states.
        /// </summary>
        private void UpdateRaceStateNoRaceLoaded() {
            RaceMessage = "No race available to be loaded";

            ClearTopQualifier();

            // Every flyout is closed and race control is the only panel left shown while no race
            // is loaded.
            IsSettingsFlyoutVisible = false;
            IsNotesFlyoutVisible = false;
            IsColumnsFlyoutVisible = false;
            IsColorsFlyoutVisible = false;
            IsCamerasFlyoutVisible = false;
            IsDriversFlyoutVisible = false;
            IsReportsFlyoutVisible = false;
            IsRaceBrowserFlyoutVisible = false;
            IsRaceLapsFlyoutVisible = false;
            IsRaceAdjustmentFlyoutVisible = false;
            IsRaceLineupFlyoutVisible = false;
            IsRaceTimelineFlyoutVisible = false;
            IsEstimatedPositionFlyoutVisible = false;
            IsAnalysisFlyoutVisible = false;
            IsRaceControlVisible = true;
            IsBumpUpsVisible = false;
            IsRaceCompleteButtonsVisible = false;
            // ZippyQ retrieval can only show in this state and in RaceFinished, because
            // IsGetNetxZippyQAvailable returns false for every other state.
            IsGetNextZippyQVisible = IsGetNetxZippyQAvailable();
            IsAddMainRaceVisible = false;
            IsReplayButtonsVisible = false;
        }

        /// <summary>
        /// Updates the race state and notifies the user interface to reflect that 
        /// the program is waiting for drivers to check in. Additionally, it verifies 
        /// whether all drivers have checked in and transitions to the DriversReady state if so.
        /// </summary>
        private void UpdateRaceStateWaitingForDriversToCheckIn() {
            // Only NONE and CHECK_IN set a message here; any other flag leaves RaceMessage as it
            // was.
            switch (FlagType) {
                case FlagType.NONE:
                RaceMessage = "Track is cold, crossings do not check in";
                break;

                case FlagType.CHECK_IN:
                RaceMessage = string.Format(
                    "Waiting for the {0}(s) to check in",
                    DisplayHelper.DriverDisplay(false, false, false)
                );
                break;
            }

            // Replay, completion, ZippyQ and add-main buttons all stay hidden before the race
            // starts.
            IsRaceControlVisible = true;
            IsBumpUpsVisible = false;
            IsRaceCompleteButtonsVisible = false;
            IsGetNextZippyQVisible = false;
            IsAddMainRaceVisible = false;
            IsReplayButtonsVisible = false;

            // Assumes everyone is checked in until one entry is not. With no entries at all the
            // flag stays true, and the state advances straight to DriversReady.
            bool allCheckedIn = true;
            foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray()) {
                if (!raceEntryLiveViewModel.IsDriverTransponderCheckedIn) {
                    allCheckedIn = false;
                    break;
                }
            }
            // _raceState is set before the nested UpdateRaceState call so that call runs the
            // DriversReady handler. The return then ends this handler, and the outer call finishes
            // its own trailing steps.
            if (allCheckedIn) {
                _raceState = RaceState.DriversReady;
                UpdateRaceState();
                return;
            }
        }

        /// <summary>
        /// Updates the UI to reflect the state where all drivers are checked in and ready for the race.
        /// </summary>
        private void UpdateRaceStateDriversReady() {
            // Uses the same flag-to-message mapping as the check-in state, but this handler never
            // changes _raceState itself.
            switch (FlagType) {
                case FlagType.NONE:
                RaceMessage = "Track is cold, crossings do not check in";
                break;

                case FlagType.CHECK_IN:
                RaceMessage = string.Format(
                    "All {0}(s) checked in",
                    DisplayHelper.DriverDisplay(false, false, false)
                );
                break;
            }

            IsRaceControlVisible = true;
            IsBumpUpsVisible = false;
            IsRaceCompleteButtonsVisible = false;
            IsGetNextZippyQVisible = false;
            IsAddMainRaceVisible = false;
            IsReplayButtonsVisible = false;
        }

        /// <summary>
        /// Updates the UI and behavior of the program when it transitions to waiting for all drivers to pass the loop 
        /// before starting a race in a staggered start scenario.
        /// </summary>
        private void UpdateRaceStateStaggeredStartAwaitingAllToPassLoop() {
            // YELLOW and RED show the caution text, while GREEN, CHECKERED and QUALIFYING_WO_LOOP
            // share the waiting text. Any other flag keeps the previous message.
            switch (FlagType) {
                case FlagType.GREEN:
                RaceMessage = string.Format(
                    "Waiting for the {0}(s) to all cross the loop for their staggered start",
                    DisplayHelper.DriverDisplay(false, false, false)
                );
                break;
                case FlagType.YELLOW:
                RaceMessage = "Caution on the track";
                break;
                case FlagType.RED:
                RaceMessage = "Caution on the track";
                break;
                case FlagType.CHECKERED:
                RaceMessage = string.Format(
                    "Waiting for the {0}(s) to all cross the loop for their staggered start",
                    DisplayHelper.DriverDisplay(false, false, false)
                );
                break;
                case FlagType.QUALIFYING_WO_LOOP:
                RaceMessage = string.Format(
                    "Waiting for the {0}(s) to all cross the loop for their staggered start",
                    DisplayHelper.DriverDisplay(false, false, false)
                );
                break;
            }

            IsRaceControlVisible = true;
            IsBumpUpsVisible = false;
            IsRaceCompleteButtonsVisible = false;
            IsGetNextZippyQVisible = false;
            IsAddMainRaceVisible = false;
            // This is evaluated after IsRaceCompleteButtonsVisible is cleared, so here the replay
            // buttons show only while a replay is running and replay is available.
            IsReplayButtonsVisible = IsReplayButtonsAvailable();

            // The race counts as started only when every entry has begun its staggered start. An
            // empty entry list passes at once and moves straight to Racing.
            bool allStaggeredStarted = true;
            foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray()) {
                if (!raceEntryLiveViewModel.IsDriverStaggeredStartBegin) {
                    allStaggeredStarted = false;
                    break;
                }
            }
            // Setting Racing first makes the nested UpdateRaceState run the racing handler with
            // its replay and message rules.
            if (allStaggeredStarted) {
                _raceState = RaceState.Racing;
                UpdateRaceState();
                return;
            }
        }

        /// <summary>
        /// Updates the race state and UI elements when a race is actively ongoing. 
        /// Handles flag types and applies appropriate visibility and message updates.
        /// </summary>
        private void UpdateRaceStateRacing() {
            // Caution flags replace the in-progress message; flags not listed keep the previous
            // message.
            switch (FlagType) {
                case FlagType.GREEN:
                RaceMessage = "Racing in progress";
                break;
                case FlagType.YELLOW:
                RaceMessage = "Caution on the track";
                break;
                case FlagType.RED:
                RaceMessage = "Caution on the track";
                break;
                case FlagType.CHECKERED:
                RaceMessage = "Racing in progress";
                break;
                case FlagType.QUALIFYING_WO_LOOP:
                RaceMessage = "Racing in progress";
                break;
            }

            IsRaceControlVisible = true;
            IsBumpUpsVisible = false;
            IsRaceCompleteButtonsVisible = false;
            IsGetNextZippyQVisible = false;
            IsAddMainRaceVisible = false;
            // Same rule as in the staggered-start state: completion buttons are already hidden, so
            // only an active replay shows these buttons.
            IsReplayButtonsVisible = IsReplayButtonsAvailable();
        }

        /// <summary>
        /// Updates the user interface to reflect that the race timer has finished 
        /// and the program is waiting for remaining drivers to finish the race.
        /// </summary>
        private void UpdateRaceStateRaceTimerFinsihedWaitingForDrivers() {
            // The flag-to-message mapping mirrors the racing state, with the waiting-to-finish
            // text in place of the in-progress text.
            switch (FlagType) {
                case FlagType.GREEN:
                RaceMessage = string.Format(
                    "Waiting for {0} to finish",
                    DisplayHelper.DriverDisplay(false, true, false)
                );
                break;
                case FlagType.YELLOW:
                RaceMessage = "Caution on the track";
                break;
                case FlagType.RED:
                RaceMessage = "Caution on the track";
                break;
                case FlagType.CHECKERED:
                RaceMessage = string.Format(
                    "Waiting for {0} to finish",
                    DisplayHelper.DriverDisplay(false, true, false)
                );
                break;
                case FlagType.QUALIFYING_WO_LOOP:
                RaceMessage = string.Format(
                    "Waiting for {0} to finish",
                    DisplayHelper.DriverDisplay(false, true, false)
                );
                break;
            }

            IsRaceControlVisible = true;
            IsBumpUpsVisible = false;
            IsRaceCompleteButtonsVisible = false;
            IsGetNextZippyQVisible = false;
            IsAddMainRaceVisible = false;
            IsReplayButtonsVisible = IsReplayButtonsAvailable();
        }

        /// <summary>
        /// Updates the race state to indicate that the program is waiting for the 
        /// selection of advancing riders as part of the bump-up process in a race event.
        /// </summary>
        private void UpdateRaceStateBumpUpSelection() {
            // Swaps the live race view for the bump-up view and disables race control and the
            // settings tabs while advancing entries are chosen.
            RaceMessage = string.Format(
                "Waiting for selection of advancing {0}(s) to finish",
                DisplayHelper.DriverDisplay(false, false, false)
            );
            IsLiveRaceView = false;
            IsBumpUpsVisible = true;
            IsLadderMainBumpUpsView = false;
            IsDragRaceView = false;
            IsUnknownTranspondersVisible = false;
            IsRaceControlVisible = false;
            IsSettingsFlyoutTabsEnabled = false;
            IsRaceCompleteButtonsVisible = false;
            IsGetNextZippyQVisible = false;
            IsAddMainRaceVisible = false;
            IsReplayButtonsVisible = false;

            // Runs after the view flags are switched, as the last step of entering bump-up
            // selection.
            UpdateRaceEntryLiveViewModelsWithBumpUpResults();
        }

        /// <summary>
        /// Updates the UI and application state to reflect that the race has finished.
        /// This includes displaying finishing results, updating buttons, and refreshing
        /// necessary data for the race state.
        /// </summary>
        private void UpdateRaceStateRaceFinished() {
            // Reports the stopped race globally, then raises IsRaceRunning so bindings reread it.
            ScoringEngineGlobal.OnRaceRunningChange(false);
            NotifyPropertyChanged("IsRaceRunning");

            RaceMessage = "Race is finished";
            IsRaceControlVisible = false;
            IsBumpUpsVisible = false;
            // This must be set before IsReplayButtonsAvailable runs below, because that method
            // reads IsRaceCompleteButtonsVisible. Once finished, replay buttons appear whenever
            // replay is globally available.
            IsRaceCompleteButtonsVisible = true;
            IsGetNextZippyQVisible = IsGetNetxZippyQAvailable();
            IsAddMainRaceVisible = IsAddMainRaceAvailable();
            IsReplayButtonsVisible = IsReplayButtonsAvailable();

            // IsLiveRaceView and IsDragRaceView are exact complements. The DragRaceManager and
            // PriraRoTimingBox editions get the drag race view, and every other edition gets the
            // live view.
            IsLiveRaceView = ScoringEngineGlobal.SoftwareEdition != SoftwareEdition.DragRaceManager && ScoringEngineGlobal.SoftwareEdition != SoftwareEdition.PriraRoTimingBox;
            IsBumpUpsView = false;
            IsLadderMainBumpUpsView = false;
            IsDragRaceView = ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.DragRaceManager || ScoringEngineGlobal.SoftwareEdition == SoftwareEdition.PriraRoTimingBox;
            IsUnknownTranspondersVisible = false;
            // All start, flag, light and finish controls are turned off. Only the next-race start
            // and false start depend on IsNextRaceStartable and IsNextRaceFalseStartable.
            IsStartEnabled = false;
            IsStartQueuedStaggeredStartsEnabled = false;
            IsFalseStartEnabled = false;
            IsFinishRaceEnabled = false;
            IsStartNextRaceEnabled = IsNextRaceStartable();
            IsFalseStartNextRaceEnabled = IsNextRaceFalseStartable();
            IsCautionFlagsEnabled = false;
            IsLightsEnabled = false;
            IsSettingsFlyoutTabsEnabled = false;
            UpdateDragRaceResultVisibility();

            // Reset here so the forced-start state does not carry over past a finished race.
            _isForcedStartTripped = false;

            // Final positions are assigned before the broadcasts, so BroadcastAllRaceData and the
            // device center receive the finished order.
            SortAndAssignRaceEntryLiveViewModelFinishingPositions(false);
            BroadcastAllRaceData();
            DeviceCenterBroadcastLiveRaceState();

            // The flag is cleared before LoadRounds, so one pending request produces exactly one
            // rounds reload.
            if (_refreshRoundsRacesOnceFinished) {
                _refreshRoundsRacesOnceFinished = false;
                LoadRounds();
            }
        }

        #endregion

        #region IsXxxAvailableHandling

        /// <summary>
        /// Determines whether retrieving the next ZippyQ is currently available based on event, 
        /// race state, and round conditions.
        /// </summary>
        private bool IsGetNetxZippyQAvailable() {
            // Returns false when there is no selected event or the event has no CalneVoRaceID.
            if (ScoringEngineGlobal.SelectedEvent == null || ScoringEngineGlobal.SelectedEvent.CalneVoRaceID == null) {
                return false;
            }

            // Only an idle screen (no race loaded) or a finished race may offer it.
            if (_raceState != RaceState.NoRaceLoaded && _raceState != RaceState.RaceFinished) {
                return false;
            }

            // After a finish, only the last round in Rounds qualifies, and Last() needs Rounds to
            // hold at least one round at that point. For example, with rounds 1–3 and round 2
            // current, this returns false.
            if (_raceState == RaceState.RaceFinished && Rounds.Last().LID != CurrentRound.LID) {
                return false;
            }

            // Any bracket elimination round in Rounds turns ZippyQ off entirely.
            if (Rounds.Where(x => x.Type == RoundType.Bracket_eliminationRounds).Any()) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether a main race can be added based on the current race context.
        /// </summary>
        private bool IsAddMainRaceAvailable() {
            if (CurrentRaceSelectionRaceViewModel == null) {
                return false;
            }

            // For a main race, another main may be added only from the highest-numbered active
            // main of that class and letter, and only while that number is below 3. For example,
            // with active mains 1 and 2, main 2 gives true and main 1 gives false; from main 3 the
            // checks fall through to false.
            if (CurrentRaceSelectionRaceViewModel.Type == RaceType.Main_race) {
                List<ScoringEngine.Model.Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveByRaceClassMainLetter(
                    ScoringEngineGlobal.SelectedRound.LID,
                    CurrentRaceSelectionRaceViewModel.RaceClassLID,
                    CurrentRaceSelectionRaceViewModel.MainLetter
                );
                if (races.Count == 0) {
                    return false;
                }

                if (CurrentRaceSelectionRaceViewModel.MainNumber < races.Max(y => y.MainNumber)) {
                    return false;
                }

                if (CurrentRaceSelectionRaceViewModel.MainNumber < 3) {
                    return true;
                }
            } else if (CurrentRaceSelectionRaceViewModel.Type == RaceType.Bracket_race) {
                // Brackets add mains only in elimination rounds.
                if (CurrentRaceSelectionRaceViewModel.BracketRoundType != BracketRoundType.Elimination) {
                    return false;
                }

                List<ScoringEngine.Model.Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveForRoundLIDRaceClassLID(ScoringEngineGlobal.SelectedRound.LID, CurrentRaceSelectionRaceViewModel.RaceClassLID);
                if (races.Count == 0) {
                    return false;
                }

                // The current race must be in the highest elimination round order of its class. If
                // elimination rounds 1 and 2 exist, a race from round 1 returns false.
                if (CurrentRaceSelectionRaceViewModel.BracketRoundOrderNumber < races.Where(x => x.BracketRoundType == BracketRoundType.Elimination).Max(x => x.BracketRoundOrderNumber)) {
                    return false;
                }

                // No main numbered higher than the current one may already exist in that class.
                if (races.Where(x => x.MainNumber > CurrentRaceSelectionRaceViewModel.MainNumber).Any()) {
                    return false;
                }

                // Once the class's last bracket main is complete, no further main is offered.
                if (TorteRex.ScoringEngine.ViewModel.Helpers.BracketHelper.IsRoundRaceClassBracketLastMainComplete(ScoringEngineGlobal.SelectedRound.LID, _currentRaceSelectionRaceViewModel.RaceClassLID)) {
                    return false;
                }

                // The event's tie-breaker rule decides the result. A null SelectedEvent or an
                // unlisted rule matches no case and falls through to false; the single and
                // up-to-three rules defer to PlanTypeHelper.IsXMainAllowed.
                switch (ScoringEngineGlobal.SelectedEvent?.BracketLastMainResultTieBreakerRule) {
                    case BracketLastMainResultTieBreakerRule.No_additional_main_required:
                    return false;
                    case BracketLastMainResultTieBreakerRule.Unlimited_mains:
                    return true;
                    case BracketLastMainResultTieBreakerRule.Single_main_only:
                    case BracketLastMainResultTieBreakerRule.Up_to_three_mains:
                    if (PlanTypeHelper.IsXMainAllowed()) {
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines if the replay buttons should be made available for display 
        /// based on the current replay state and race completion status.
        /// </summary>
        private bool IsReplayButtonsAvailable() {
            // Replay must be available globally; after that, the buttons show during a replay or
            // whenever the completion buttons are visible.
            if (!ScoringEngineGlobal.IsReplayAvailable) {
                return false;
            }
            if (_isReplaying) {
                return true;
            }
            if (IsRaceCompleteButtonsVisible) {
                return true;
            }
            return false;
        }

        #endregion

        #region RaceEntryLiveViewModelHandling

        /// <summary>
        /// Sorts and assigns the finishing positions for all RaceEntryLiveViewModel instances 
        /// based on their performance during the race.
        /// </summary>
        /// <param name="isCheckingForAllDriversFinished">A value indicating whether 
        /// the race logic should also check if all drivers have finished the race.</param>
        public void SortAndAssignAndRefreshRaceEntryLiveViewModels(bool isCheckingForAllDriversFinished = false) {
            // The forced-start and broken checks run only while the race is running or being
            // replayed.
            if (IsRaceRunning || _isReplaying) {

                DoForcedStartCheck();

                // One-time check: as soon as any entry reaches 2 sort laps, each non-disqualified
                // entry still on 0 laps is marked broken. The check is then skipped while
                // _isFirstTwoLapsBrokenCheckDone stays set. For example, with laps 3, 1 and 0,
                // only the 0-lap entry becomes broken.
                if (!_isFirstTwoLapsBrokenCheckDone) {
                    if (_raceEntryLiveViewModels.ToArray().Where(x => x.SortLaps >= 2).Any()) {
                        foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray()) {
                            if (raceEntryLiveViewModel.SortLaps == 0 && !raceEntryLiveViewModel.IsDisqualified) {
                                raceEntryLiveViewModel.IsBroken = true;
                            }
                        }

                        _isFirstTwoLapsBrokenCheckDone = true;
                    }
                }
            }

            // Sorting is requested in every state; SortRaceEntryLiveViewModels decides on its own
            // whether anything is re-ranked.
            SortRaceEntryLiveViewModels();

            // When the race is not running and the completion buttons are hidden, final positions
            // are copied into initial positions. An entry without a final value keeps its old
            // initial position.
            if (!IsRaceRunning && !IsRaceCompleteButtonsVisible) {
                foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray()) {
                    if (raceEntryLiveViewModel.FinalPositionOverall.HasValue) {
                        raceEntryLiveViewModel.InitialPositionOverall = raceEntryLiveViewModel.FinalPositionOverall.Value;
                    }
                    if (raceEntryLiveViewModel.FinalPositionInClass.HasValue) {
                        raceEntryLiveViewModel.InitialPositionInClass = raceEntryLiveViewModel.FinalPositionInClass.Value;
                    }
                }
            }

            if (IsRaceRunning || _isReplaying) {
                // The hole-shot flag passed to the leader update is true only for a heads-up start
                // whose hole-shot time is already calculated.
                bool isRaceStartWhenHoleShotIsCalculated = false;
                if (StartType == TorteRex.TimingEngine.Enums.StartType.Heads_up_start) {
                    if (IsHeadsUpHoleShotTimeCalculated) {
                        isRaceStartWhenHoleShotIsCalculated = true;
                    }
                }
                TimingEngineManager.UpdateRaceStatisticLeaders(
                    TimingEngineHelper.ConvertRaceEntryLiveViewModelsToRaceEntryViewModels(_raceEntryLiveViewModels).ToList(),
                    isRaceStartWhenHoleShotIsCalculated
                );

                // Entry racing items are refreshed after the leaders are updated, so they reflect
                // the new leaders.
                RefreshAllRaceEntryRacingItems(_raceEntryLiveViewModels);

                UpdateEventEstimatedPositions();
                UpdateFirstSeriesEventEstimatedPositions();
                UpdateFirstSeriesEventEstimatedPositions();
                UpdateSecondSeriesEventEstimatedPositions();

                // CheckForAllDriversFinished runs only when the caller asks for it, and only
                // during a running race or a replay.
                if (isCheckingForAllDriversFinished) {
                    CheckForAllDriversFinished();
                }
            }
        }

        /// <summary>
        /// Sorts the RaceEntryLiveViewModels collection based on the current race context and sorting criteria.
        /// </summary>
        private void SortRaceEntryLiveViewModels() {
            // Without a current race there is nothing to sort.
            if (_currentRaceSelectionRaceViewModel == null) {
                return;
            }

            // A completed race takes its final finishing positions instead of live ordering,
            // unless a replay is running, in which case live ordering continues.
            if (_currentRaceSelectionRaceViewModel.IsComplete && !_isReplaying) {
                SortAndAssignRaceEntryLiveViewModelFinishingPositions(false);
                return;
            }

            // During bump-up selection, after a finish and while a race is being recalculated, the
            // current order is left untouched.
            if (RaceState == RaceState.BumpUpSelection) {
                return;
            }

            //sometimes total time is null when all finished race and clicking on another is clicked, then recalculate again
            if (RaceState == RaceState.RaceFinished) {
                return;
            }

            if (_isRecalculatingRace) {
                return;
            }

            // The order of steps matters: positions are assigned first, the grid and stacking
            // positions follow them, and gaps are computed from the new positions.
            SortAndAssignRaceEntryViewModelPositions();
            SortLiveDataGrid(true);
            AssignStackingPositions(_raceEntryLiveViewModels);
            // Gaps are computed twice: once over entries ordered by overall position and once over
            // entries ordered by class position, each tagged with the matching
            // RaceClassSortingType.
            TimingEngineManager.AssignRaceEntryViewModelTimeLapDifferences(
                _raceEntryLiveViewModels.ToArray()
                    .OrderBy(x => x.FinalPositionOverall).Cast<TimingEngine.ViewModels.RaceEntryViewModel>().ToArray().ToList(),
                TimingEngine.Enums.RaceClassSortingType.Overall,
                SortingType,
                true,
                PlanTypeHelper.IsStaggeredStartLiveRacesSortedByPace(),
                StartType);
            TimingEngineManager.AssignRaceEntryViewModelTimeLapDifferences(
                _raceEntryLiveViewModels.ToArray()
                    .OrderBy(x => x.FinalPositionInClass).Cast<TimingEngine.ViewModels.RaceEntryViewModel>().ToArray().ToList(),
                TimingEngine.Enums.RaceClassSortingType.Class,
                SortingType,
                true,
                PlanTypeHelper.IsStaggeredStartLiveRacesSortedByPace(),
                StartType);

            // Chase groupings exist only while the race runs; otherwise they are cleared.
            if (IsRaceRunning == false) {
                ClearChaseGroupings(_raceEntryLiveViewModels);
            } else {
                AssignChaseGroupings(_raceEntryLiveViewModels);
            }

            // Raised after every position and gap field is set, so bindings reread a consistent
            // collection.
            NotifyPropertyChanged("RaceEntryLiveViewModels");
            RefreshAllRaceEntryRacingItems(_raceEntryLiveViewModels);
        }

        /// <summary>
        /// Sorts and assigns the race entry positions based on the current sorting type and criteria.
        /// </summary>
        public void SortAndAssignRaceEntryViewModelPositions() {
            // Pace ordering applies only to staggered starts with one of the three timed-laps
            // sorting types, and only when the plan allows it. Every other case goes to
            // TimingEngineManager.
            if (StartType == TimingEngine.Enums.StartType.Staggered_start) {

                if (SortingType == TimingEngine.Enums.SortingType.Timed_laps
                    || SortingType == TimingEngine.Enums.SortingType.Timed_laps_with_decimal
                    || SortingType == TimingEngine.Enums.SortingType.Timed_laps_with_decimal_by_loop_crossing
                ) {

                    if (PlanTypeHelper.IsStaggeredStartLiveRacesSortedByPace()) {

                        // One pass runs per RaceClassSortingType value, and each pass sorts a
                        // fresh list and assigns the positions for that kind, so both overall and
                        // class positions are set.
                        foreach (TimingEngine.Enums.RaceClassSortingType raceClassSortingType in Enum.GetValues(typeof(TimingEngine.Enums.RaceClassSortingType))) {
                            List<RaceEntryLiveViewModel> sorted = SortRaceEntryLiveViewModelsByPace(_raceEntryLiveViewModels.ToList(), raceClassSortingType);
                            AssignRaceEntryLiveViewModelPositionsByPace(sorted, raceClassSortingType);
                        }

                        // Returning here skips the generic TimingEngineManager assignment below.
                        return;
                    }
                }
            }

            TimingEngineManager.SortAndAssignRaceEntryViewModelPositions(
                _raceEntryLiveViewModels.ToArray().Cast<TimingEngine.ViewModels.RaceEntryViewModel>().ToList(),
                SortingType
            );
        }

        /// <summary>
        /// Orders entries by pace. Non-disqualified entries come first, then more pace laps, lower
        /// pace total time, started before did-not-start, entries with a staggered start time
        /// before those without, earlier start time, and finally OrderNumber. For example, A (5
        /// laps, 100 s), B (5 laps, 95 s) and C (4 laps) sort as B, A, C. Class ordering adds the
        /// class settings order number as the first key, so entries group by class.
        /// </summary>
        private List<RaceEntryLiveViewModel> SortRaceEntryLiveViewModelsByPace(List<RaceEntryLiveViewModel> raceEntryLiveViewModels, TimingEngine.Enums.RaceClassSortingType raceClassSortingType) {
            if (raceClassSortingType == TimingEngine.Enums.RaceClassSortingType.Class) {
                return raceEntryLiveViewModels
                    .OrderBy(x => x.EventRaceClassSettingsOrderNumber)
                    .ThenBy(x => x.IsDisqualified)
                    .ThenByDescending(x => x.SortPaceLaps)
                    .ThenBy(x => x.SortPaceTotalTimeSeconds)
                    .ThenBy(x => x.IsDidNotStart)
                    .ThenBy(x => !x.StaggeredStartMicrosecondsUTC.HasValue)
                    .ThenBy(x => x.StaggeredStartMicrosecondsUTC)
                    .ThenBy(x => x.OrderNumber)
                    .ToList();
            } else {
                return raceEntryLiveViewModels
                   .OrderBy(x => x.IsDisqualified)
                   .ThenByDescending(x => x.SortPaceLaps)
                   .ThenBy(x => x.SortPaceTotalTimeSeconds)
                   .ThenBy(x => x.IsDidNotStart)
                   .ThenBy(x => !x.StaggeredStartMicrosecondsUTC.HasValue)
                   .ThenBy(x => x.StaggeredStartMicrosecondsUTC)
                   .ThenBy(x => x.OrderNumber)
                   .ToList();
            }
        }

        #endregion

        #endregion
    }
}
