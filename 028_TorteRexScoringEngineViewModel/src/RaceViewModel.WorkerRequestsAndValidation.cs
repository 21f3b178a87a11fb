/*
 * Turns worker requests for this race into work or replies, validates bound settings and publishes
 * clock data. Control requests (start, finish, false start, staggered starts, transponder removal,
 * bump-up) are each wrapped in a forced action item and put on _forcedActionItems. They take
 * effect only when that queue is processed, not inside the handler. Live data requests and manual
 * passings act at once: replies go out through ServiceHelper from the current round, race, timer
 * and caution state. The IDataErrorInfo members check the start delay range and best-of round
 * counts, and BroadcastClockData sends elapsed and remaining values as strings to the broadcast
 * worker.
 */
using TorteRex.DeviceCenter.Objects.EventArguments;
using TorteRex.DeviceCenter.Objects.Methods;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        #region viewmodel events

        /// <summary>
        /// Casts e directly to ClientRequestEventArgs of the matching request type, so arguments of
        /// any other type throw InvalidCastException. The list of race entry LIDs and the start
        /// timestamp are copied from the request as given, with no check on empty lists or past
        /// times.
        /// </summary>
        private void ClientWorker_ChildStartQueuedStaggeredStartsRequest(object sender, EventArgs e)
        {
            ChildStartQueuedStaggeredStartsRequest request = ((ClientRequestEventArgs<ChildStartQueuedStaggeredStartsRequest>)e).Request;

            ForcedActionItemStartQueuedStaggeredStarts forcedActionItemStartQueuedStaggeredStarts = new ForcedActionItemStartQueuedStaggeredStarts();
            forcedActionItemStartQueuedStaggeredStarts.ForcedActionType = ForcedActionType.StartQueuedStaggeredStarts;
            forcedActionItemStartQueuedStaggeredStarts.RaceEntryLIDs = request.RaceEntryLIDs;
            forcedActionItemStartQueuedStaggeredStarts.MicrosecondsUTC = request.MicrosecondsUTC;

            // Only queues the action; nothing about the race changes until the queued item is
            // dequeued and handled.
            _forcedActionItems.Enqueue(forcedActionItemStartQueuedStaggeredStarts);
        }

        /// <summary>
        /// Queues removal of the transponder from one live race entry, identified only by the LID
        /// carried in the request.
        /// </summary>
        private void ClientWorker_ChildRemoveTransponderFromLiveRaceEntryRequest(object sender, EventArgs e)
        {
            ChildRemoveTransponderFromLiveRaceEntryRequest request = ((ClientRequestEventArgs<ChildRemoveTransponderFromLiveRaceEntryRequest>)e).Request;

            ForcedActionItemRemoveTransponderFromLiveRaceEntry forcedActionItemRemoveTransponderFromLiveRaceEntry = new ForcedActionItemRemoveTransponderFromLiveRaceEntry();
            forcedActionItemRemoveTransponderFromLiveRaceEntry.ForcedActionType = ForcedActionType.RemoveTransponderFromLiveRaceEntry;
            forcedActionItemRemoveTransponderFromLiveRaceEntry.RaceEntryLID = request.RaceEntryLID;

            _forcedActionItems.Enqueue(forcedActionItemRemoveTransponderFromLiveRaceEntry);
        }

        /// <summary>
        /// Carries the entry LID and the IsBumpUp flag from the request, so the same action type
        /// serves both setting and clearing the bump-up.
        /// </summary>
        private void ClientWorker_ChildSetBumpUpToRaceEntryRequest(object sender, EventArgs e)
        {
            ChildSetBumpUpToRaceEntryRequest request = ((ClientRequestEventArgs<ChildSetBumpUpToRaceEntryRequest>)e).Request;

            ForcedActionItemSetBumpUpToRaceEntry forcedActionItemSetBumpUpToRaceEntry = new ForcedActionItemSetBumpUpToRaceEntry();
            forcedActionItemSetBumpUpToRaceEntry.ForcedActionType = ForcedActionType.SetBumpUpToRaceEntry;
            forcedActionItemSetBumpUpToRaceEntry.RaceEntryLID = request.RaceEntryLID;
            forcedActionItemSetBumpUpToRaceEntry.IsBumpUp = request.IsBumpUp;

            _forcedActionItems.Enqueue(forcedActionItemSetBumpUpToRaceEntry);
        }

        /// <summary>
        /// The queued item holds only its action type; no value from the request is copied into it.
        /// </summary>
        private void ClientWorker_ChildForceBumpUpFinishRequest(object sender, EventArgs e)
        {
            ChildForceBumpUpFinishRequest request = ((ClientRequestEventArgs<ChildForceBumpUpFinishRequest>)e).Request;

            ForcedActionItemForceBumpUpFinishRequest forcedActionItemForceBumpUpFinishRequest = new ForcedActionItemForceBumpUpFinishRequest();
            forcedActionItemForceBumpUpFinishRequest.ForcedActionType = ForcedActionType.ForceBumpUpFinishRequest;

            _forcedActionItems.Enqueue(forcedActionItemForceBumpUpFinishRequest);
        }

        /// <summary>
        /// As with the bump-up finish, the queued item holds only its action type.
        /// </summary>
        private void ServerWorker_FalseStartRaceRequest(object sender, EventArgs e)
        {
            FalseStartRaceRequest request = ((ServerRequestEventArgs<FalseStartRaceRequest>)e).Request;

            ForcedActionItemForceRaceFalseStart forcedActionItemForceRaceFalseStart = new ForcedActionItemForceRaceFalseStart();
            forcedActionItemForceRaceFalseStart.ForcedActionType = ForcedActionType.ForceRaceFalseStart;

            _forcedActionItems.Enqueue(forcedActionItemForceRaceFalseStart);
        }

        private void ServerWorker_FinishRaceRequest(object sender, EventArgs e)
        {
            FinishRaceRequest request = ((ServerRequestEventArgs<FinishRaceRequest>)e).Request;

            ForcedActionItemForceRaceFinish forcedActionItemForceRaceFinish = new ForcedActionItemForceRaceFinish();
            forcedActionItemForceRaceFinish.ForcedActionType = ForcedActionType.ForceRaceFinish;
            // The finish time is stamped with the current UTC microseconds when the request is
            // handled, not a time supplied by the request. A delay before this handler runs
            // therefore moves the recorded end.
            forcedActionItemForceRaceFinish.EndMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;

            _forcedActionItems.Enqueue(forcedActionItemForceRaceFinish);
        }

        /// <summary>
        /// Replies to a request for estimated positions, choosing the reply content from the flyout
        /// and final-position flags.
        /// </summary>
        private void ServerWorker_LiveEstimatedPositionRequest(object sender, EventArgs e)
        {
            if (IsEstimatedPositionFlyoutEnabled == false)
            {
                // When the flyout is disabled the reply carries blank text, all visibility flags
                // false and a new empty collection, so a client clears its display instead of
                // keeping old rows.
                ServiceHelper.SendLiveEstimatedPositionResponse(e, false, string.Empty, false, string.Empty, string.Empty, false, false, false, false, false, false, false, new ObservableCollection<EventEstimatedPositionViewModel>());

                return;
            }

            // Picks the collection to send: event-level estimated qualifying rows when final
            // positions are hidden, race-level estimated final rows when they are shown. The other
            // header fields are the same in both branches.
            if (IsEstimatedFinalPositionVisible == false)
            {
                ServiceHelper.SendLiveEstimatedPositionResponse(e, false, EstimatedPositionSortText, IsEstimatedFinalPositionVisible, SelectedEventEQPRaceClass.Color, SelectedEventEQPRaceClass.Name, IsBestResultVisible, IsBestTop2ConsecutiveVisible, IsBestTop3ConsecutiveVisible, IsBestTop5AverageVisible, IsBestFastestLapVisible, IsBestResultVisible, IsRoundResultVisible, _eventEQPViewModels);
            }
            else if (IsEstimatedFinalPositionVisible == true)
            {
                ServiceHelper.SendLiveEstimatedPositionResponse(e, false, EstimatedPositionSortText, IsEstimatedFinalPositionVisible, SelectedEventEQPRaceClass.Color, SelectedEventEQPRaceClass.Name, IsBestResultVisible, IsBestTop2ConsecutiveVisible, IsBestTop3ConsecutiveVisible, IsBestTop5AverageVisible, IsBestFastestLapVisible, IsBestResultVisible, IsRoundResultVisible, _raceEFPViewModels);
            }
        }

        /// <summary>
        /// Sends the live race entry collection as it stands at the moment of the request.
        /// </summary>
        private void ServerWorker_LiveRaceEntryRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendLiveRaceEntryResponse(e, false, _raceEntryLiveViewModels);
        }

        private void ServerWorker_LiveRaceStateRequest(object sender, EventArgs e)
        {
            // Falls back to false when no event is selected, since the null-conditional yields
            // null.
            bool isUsingPermanentCarNumbers = ScoringEngineGlobal.SelectedEvent?.IsUsingPermanentCarNumbers ?? false;

            // With no current round the LID is reported as 0 and the round type as null.
            var currentRoundLID = _currentRound == null ? 0 : _currentRound.LID;
            var roundType = _currentRound?.Type;
            var roundDisplayName = _currentRound == null ? string.Empty : DisplayHelper.RoundLetterTypeOrderNumberDisplay(_currentRound.Type, _currentRound.TypeOrderNumber);

            var currentRaceLid = _currentRaceSelectionRaceViewModel == null ? 0 : _currentRaceSelectionRaceViewModel.RaceLID;
            // Builds a "position/count" label from the race order number and the number of
            // selectable races. For example, race 2 of 5 gives "2/5", and no selected race gives
            // an empty string.
            var selectedRaceNameDisplay = _currentRaceSelectionRaceViewModel == null ? string.Empty : _currentRaceSelectionRaceViewModel.RaceOrderNumber.ToString() + "/" + _raceSelectionRaceViewModels.Count.ToString();
            var currentRaceClassOrderNumber = _currentRaceSelectionRaceViewModel == null ? 0 : _currentRaceSelectionRaceViewModel.RaceOrderNumber;
            var currentRaceClassName = Name;
            // A fixed color is used when no race is selected, so the reply always has a color
            // value.
            var currentRaceClassColor = _currentRaceSelectionRaceViewModel == null ? "#01B2F0" : _currentRaceSelectionRaceViewModel.Color;
            var currentRaceInformation = Information;
            var topQualifierDescription = TopQualifierDisplay;

            // The finish sorting type is chosen only when finish sorting is enabled and the
            // current race is marked complete. A null race or an incomplete one falls back to
            // RaceClassSortingType.
            var raceClassSortingType = IsUsingFinishRaceClassSorting == true && CurrentRaceSelectionRaceViewModel?.IsComplete == true ? FinishRaceClassSortingType : RaceClassSortingType;

            ServiceHelper.SendLiveRaceStateResponse(e, isUsingPermanentCarNumbers, _raceState, currentRoundLID, roundType, roundDisplayName, currentRaceLid, selectedRaceNameDisplay, currentRaceClassOrderNumber, currentRaceClassName, currentRaceClassColor, currentRaceInformation, topQualifierDescription, raceClassSortingType, StartType, IsDragRaceResultVisible);
        }

        private void ServerWorker_LiveRaceTimeSyncRequest(object sender, EventArgs e)
        {
            // Elapsed time is derived as the configured length minus the time remaining. For
            // example, LengthSeconds 300 and 90 seconds remaining give 210 seconds elapsed.
            TimeSpan raceLength = TimeSpan.FromSeconds(LengthSeconds);
            TimeSpan raceElapsed = TimeSpan.FromSeconds(LengthSeconds).Subtract(_raceTimeRemaining);

            // Caution time is kept in microseconds and divided by 1000.0 to get milliseconds. For
            // example, 2,500,000 µs becomes a TimeSpan of 2.5 seconds.
            ServiceHelper.SendLiveRaceTimeSync(e, LengthType, TimeTableWorker.IsTimerRunning, TimeTableWorker.ClockTimeSpan, raceLength, raceElapsed, _lapsLeft, FlagType, IsInCaution, TimeSpan.FromMilliseconds(TotalCautionMicroseconds / 1000.0), IsClockPausedUnderCaution);
        }

        /// <summary>
        /// Unlike the control requests, a manual passing is applied straight away instead of being
        /// queued.
        /// </summary>
        private void ServiceModule_ManualPassingRequest(object sender, EventArgs e)
        {
            ServerRequestEventArgs<ManualPassingRequest> args = ((ServerRequestEventArgs<ManualPassingRequest>)e);

            ManualPassingRequest manualPassingRequest = args.Request;

            // Adds a manual lap to every live entry whose LID matches; if none matches, nothing
            // happens. The matches are copied to a list first so that ForEach can be called on
            // them.
            _raceEntryLiveViewModels.Where(x => x.RaceEntryLID == manualPassingRequest.RaceEntryLID).ToList().ForEach(x => { x.AddManualLap(); });
        }

        private void ServerWorker_StartRaceRequest(object sender, EventArgs e)
        {
            StartRaceRequest request = ((ServerRequestEventArgs<StartRaceRequest>)e).Request;

            ForcedActionItemForceRaceStart forcedActionItemForceRaceStart = new ForcedActionItemForceRaceStart();
            forcedActionItemForceRaceStart.ForcedActionType = ForcedActionType.ForceRaceStart;
            // The start time is stamped when the request is handled, so the race clock is based on
            // handling time rather than on the request.
            forcedActionItemForceRaceStart.StartMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;

            _forcedActionItems.Enqueue(forcedActionItemForceRaceStart);
        }

        private void DeviceCenterManager_RefreshRequested(object sender, EventArgs e)
        {
            // The null-conditional chain makes a missing manager or module count as inactive, so a
            // refresh is sent only while the module exists and is active.
            if (ScoringEngineGlobal.DeviceCenterManager?.RMonitorModule?.IsActive == true)
            {
                DeviceCenterRMonitorModuleSendRefresh();
            }
        }

        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// Always empty: errors are reported only per property through the indexer.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        // validation
        public string this[string propertyName]
        {
            get
            {
                // Binding asks this indexer for each bound property by name and treats an empty
                // string as valid.
                return ValidateProperty(propertyName);
            }
        }

        /// <summary>
        ///  used to validate a specific property we place here the validate logic and the return of a string if it fails.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            // Stays empty unless a check fails, so any property name without a case, including the
            // default branch, is reported as valid.
            string errorMessage = string.Empty;

            // dependent on the type of query we get we select from the correct validation source
            switch (propertyName)
            {
                // Both start delay cases test the same comparison so that whichever field is
                // edited shows the error. For example, from 10 and to 5 flags both fields, while
                // equal values pass.
                case nameof(StartDelayRandomFromSeconds):
                    if (StartDelayRandomFromSeconds > StartDelayRandomToSeconds)
                    {
                        errorMessage = "Start delay from must be less than or equal to start delay to.";
                    }
                    break;

                case nameof(StartDelayRandomToSeconds):
                    if (StartDelayRandomFromSeconds > StartDelayRandomToSeconds)
                    {
                        errorMessage = "Start delay to must be greater than or equal to start delay from.";
                    }
                    break;

                // Checks run in order and the first failure wins. For example, value 0 gives the
                // "1 or greater" message, and value 4 with 3 qualifying rounds gives the
                // qualifying-rounds message even if the total setting is 2.
                case nameof(BestQualifierCombinedClassesBestNumberOfRounds):
                    if (BestQualifierCombinedClassesBestNumberOfRounds < 1)
                    {
                        errorMessage = "Best qualifier combined classes results rounds number must be 1 or greater.";
                    }
                    else if (BestQualifierCombinedClassesBestNumberOfRounds > _actualTotalNumberOfQualifyingRounds)
                    {
                        errorMessage = "Best qualifier combined classes results rounds number must be less than or equal to the total number of qualifying rounds.";
                    }
                    else if (BestQualifierCombinedClassesBestNumberOfRounds > BestQualifierCombinedClassesBestTotalNumberOfRounds)
                    {
                        errorMessage = "Best qualifier combined classes results rounds number must be equal or less than the total number of rounds to run the report for.";
                    }
                    break;

                case nameof(BestQualifierCombinedClassesBestTotalNumberOfRounds):
                    if (BestQualifierCombinedClassesBestTotalNumberOfRounds < 1)
                    {
                        errorMessage = "Best qualifier combined classes results total rounds number must be 1 or greater.";
                    }
                    else if (BestQualifierCombinedClassesBestTotalNumberOfRounds > _actualTotalNumberOfQualifyingRounds)
                    {
                        errorMessage = "Best qualifier combined classes results total rounds number must be less than or equal to the total number of qualifying rounds.";
                    }
                    else if (BestQualifierCombinedClassesBestNumberOfRounds > BestQualifierCombinedClassesBestTotalNumberOfRounds)
                    {
                        errorMessage = "Best qualifier combined classes results rounds number must be equal or less than the total number of rounds to run the report for.";
                    }
                    break;

                // The round-count limit depends on LeaderboardRoundType. Only practice, seeding
                // and qualifying have a limit checked here; other types go straight to the
                // comparison with the total. The message is prefixed with LeaderboardTypeDisplay.
                case nameof(LeaderboardBestNumberOfRounds):
                    if (LeaderboardBestNumberOfRounds < 1)
                    {
                        errorMessage = LeaderboardTypeDisplay + " rounds number must be 1 or greater.";
                    }
                    else if (LeaderboardRoundType == RoundType.Practice && LeaderboardBestNumberOfRounds > _actualTotalNumberOfPracticeRounds)
                    {
                        errorMessage = LeaderboardTypeDisplay + " rounds number must be less than or equal to the total number of practice rounds.";
                    }
                    else if (LeaderboardRoundType == RoundType.Seeding && LeaderboardBestNumberOfRounds > _actualTotalNumberOfSeedingRounds)
                    {
                        errorMessage = LeaderboardTypeDisplay + " rounds number must be less than or equal to the total number of seeding rounds.";
                    }
                    else if (LeaderboardRoundType == RoundType.Qualifying && LeaderboardBestNumberOfRounds > _actualTotalNumberOfQualifyingRounds)
                    {
                        errorMessage = LeaderboardTypeDisplay + " rounds number must be less than or equal to the total number of qualifying rounds.";
                    }
                    else if (LeaderboardBestNumberOfRounds > LeaderboardBestTotalNumberOfRounds)
                    {
                        errorMessage = LeaderboardTypeDisplay + " rounds number must be equal or less than the total number of rounds to run the report for.";
                    }
                    break;

                case nameof(LeaderboardBestTotalNumberOfRounds):
                    if (LeaderboardBestTotalNumberOfRounds < 1)
                    {
                        errorMessage = LeaderboardTypeDisplay + " total rounds number must be 1 or greater.";
                    }
                    else if (LeaderboardRoundType == RoundType.Practice && LeaderboardBestTotalNumberOfRounds > _actualTotalNumberOfPracticeRounds)
                    {
                        errorMessage = LeaderboardTypeDisplay + " total rounds number must be less than or equal to the total number of practice rounds.";
                    }
                    else if (LeaderboardRoundType == RoundType.Seeding && LeaderboardBestTotalNumberOfRounds > _actualTotalNumberOfSeedingRounds)
                    {
                        errorMessage = LeaderboardTypeDisplay + " total rounds number must be less than or equal to the total number of seeding rounds.";
                    }
                    else if (LeaderboardRoundType == RoundType.Qualifying && LeaderboardBestTotalNumberOfRounds > _actualTotalNumberOfQualifyingRounds)
                    {
                        errorMessage = LeaderboardTypeDisplay + " total rounds number must be less than or equal to the total number of qualifying rounds.";
                    }
                    else if (LeaderboardBestNumberOfRounds > LeaderboardBestTotalNumberOfRounds)
                    {
                        errorMessage = LeaderboardTypeDisplay + " rounds number must be equal or less than the total number of rounds to run the report for.";
                    }
                    break;

                default:
                    break;
            }

            return errorMessage;
        }

        #endregion

        #region BroadcastClockData

        /// <summary>
        /// Builds a clock snapshot whose values are all strings and sends it to the broadcast
        /// worker.
        /// </summary>
        private void BroadcastClockData()
        {
            var clockData = new TorteRex.Broadcasting.Objects.Methods.ClockData();

            // With no selected race the clock reports zeros and flag "1", and CautionTimeElapsed
            // is left unset.
            if (_currentRaceSelectionRaceViewModel == null)
            {
                clockData.TimeElapsed = "0";
                clockData.Remaining = "0";
                clockData.FlagType = "1";
            }
            else
            {
                if (LengthType == LengthType.TimeRemaining)
                {
                    // Elapsed is length minus remaining, as in the time sync reply. The ToString
                    // calls without a format use the current culture, so fractional seconds follow
                    // its decimal separator.
                    clockData.TimeElapsed = TimeSpan.FromSeconds(LengthSeconds).Subtract(_raceTimeRemaining).TotalSeconds.ToString();

                    clockData.Remaining = _raceTimeRemaining.TotalSeconds.ToString();
                }
                else if (LengthType == LengthType.Laps)
                {
                    clockData.TimeElapsed = TimeSpan.FromSeconds(LengthSeconds).Subtract(_raceTimeRemaining).TotalSeconds.ToString(); ;

                    // In lap races the remaining field holds laps left rather than seconds.
                    clockData.Remaining = LapsLeft.ToString();
                }
                else if (LengthType == LengthType.FastestLap)
                {
                    clockData.TimeElapsed = TimeSpan.FromSeconds(LengthSeconds).Subtract(_raceTimeRemaining).TotalSeconds.ToString(); ;

                    // Fastest-lap races report elapsed time but always a remaining value of "0".
                    clockData.Remaining = "0";
                }
                else
                {
                    // Any other length type reports zeros for both values but still sends flag and
                    // caution data below.
                    clockData.TimeElapsed = "0";
                    clockData.Remaining = "0";
                }

                // Sends the numeric value of the FlagType enum rather than its name.
                clockData.FlagType = ((int)FlagType).ToString();
                // Caution time is converted from microseconds to seconds before being turned into
                // text.
                clockData.CautionTimeElapsed = TimeHelper.ConvertMicrosecondsToSeconds(TotalCautionMicroseconds).ToString();
            }

            // Sends in every case, including when no race is selected.
            ScoringEngineGlobal.BroadcastWorker.SendClockData(clockData);
        }
        #endregion
    }
}
