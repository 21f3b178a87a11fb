/*
 * Handles decoder hardware events and live-practice server requests for the practice screen.
 * Sensor status events are copied into per-lane bindable properties, and those are then folded
 * into lane-wide flags. Start-failure and finish events act only while a drag race is marked
 * started: a failure clears that flag and a finish runs FinishRaceCommand. Light events that
 * arrive during a running practice are added to the matching lane's timeline, and that lane's
 * reaction time is then recomputed. Server requests are passed to ServiceHelper together with the
 * shared practice state, and the IDataErrorInfo members report no errors.
 */
using System;
using System.ComponentModel;
using System.Linq;
using TorteRex.Decoder.Objects.EventArguments;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class PracticeViewModel : ViewModelBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
    {
        #region DecoderManager Event Handlers

        private void DecoderManager_DragRaceLineStatusChanged(object sender, EventArgs e)
        {
            // The direct cast throws InvalidCastException if the event arguments are of any other
            // type.
            DragRaceLineStatusChangedArguments arguments = (DragRaceLineStatusChangedArguments)e;

            IsLeftLaneStagingLineEnabled = arguments.IsLeftLaneStagingLineEnabled;
            IsLeftLaneStagingLineConnected = arguments.IsLeftLaneStagingLineConnected;
            IsLeftLaneStartLineConnected = arguments.IsLeftLaneStartLineConnected;
            IsLeftLaneSixtyFootLineEnabled = arguments.IsLeftLaneSixtyFootLineEnabled;
            IsLeftLaneSixtyFootLineConnected = arguments.IsLeftLaneSixtyFootLineConnected;
            IsLeftLaneMidLineEnabled = arguments.IsLeftLaneMidLineEnabled;
            IsLeftLaneMidLineConnected = arguments.IsLeftLaneMidLineConnected;
            IsLeftLaneSpeedTrapLineEnabled = arguments.IsLeftLaneSpeedTrapLineEnabled;
            IsLeftLaneSpeedTrapLineConnected = arguments.IsLeftLaneSpeedTrapLineConnected;
            IsLeftLaneFinishLineConnected = arguments.IsLeftLaneFinishLineConnected;

            IsRightLaneStagingLineEnabled = arguments.IsRightLaneStagingLineEnabled;
            IsRightLaneStagingLineConnected = arguments.IsRightLaneStagingLineConnected;
            IsRightLaneStartLineConnected = arguments.IsRightLaneStartLineConnected;
            IsRightLaneSixtyFootLineEnabled = arguments.IsRightLaneSixtyFootLineEnabled;
            IsRightLaneSixtyFootLineConnected = arguments.IsRightLaneSixtyFootLineConnected;
            IsRightLaneMidLineEnabled = arguments.IsRightLaneMidLineEnabled;
            IsRightLaneMidLineConnected = arguments.IsRightLaneMidLineConnected;
            IsRightLaneSpeedTrapLineEnabled = arguments.IsRightLaneSpeedTrapLineEnabled;
            IsRightLaneSpeedTrapLineConnected = arguments.IsRightLaneSpeedTrapLineConnected;
            IsRightLaneFinishLineConnected = arguments.IsRightLaneFinishLineConnected;

            // The integer start mode and the StartDelay string are converted by DecoderHelper. The
            // one StartDelay value supplies both the lower and the upper delay bound.
            CalraTiaStartMode = DecoderHelper.ConvertIntegerToCalraTiaStartMode(arguments.StartMode);
            CalraTiaStartDelayFrom = DecoderHelper.ConvertStringToCalraTiaStartDelayFrom(arguments.StartDelay);
            CalraTiaStartDelayTo = DecoderHelper.ConvertStringToCalraTiaStartDelayTo(arguments.StartDelay);

            // These lane-wide flags read the per-lane properties set above, so they must come
            // after those assignments. A line counts as enabled if either lane has it enabled:
            // left staging true and right staging false gives true.
            IsLaneStagingLineEnabled = IsLeftLaneStagingLineEnabled || IsRightLaneStagingLineEnabled;
            IsLaneSixtyFootLineEnabled = IsLeftLaneSixtyFootLineEnabled || IsRightLaneSixtyFootLineEnabled;
            IsLaneMidLineEnabled = IsLeftLaneMidLineEnabled || IsRightLaneMidLineEnabled;
            IsLaneSpeedTrapLineEnabled = IsLeftLaneSpeedTrapLineEnabled || IsRightLaneSpeedTrapLineEnabled;
        }

        private void DecoderManager_DragRaceStartFailure(object sender, EventArgs e)
        {
            // A failure reported when no race is marked started is ignored. Otherwise the user is
            // told and the started flag is cleared.
            if (IsDragRaceStarted)
            {
                ScoringEngineGlobal.ShowErrorMessage("Drag Race Start Failure", "The race was unable to start.  Check your sensors and restart the race.");
              this.IsDragRaceStarted = false;
            }
        }

        private void DecoderManager_DragRaceFinished(object sender, EventArgs e)
        {
            // A finish signal only completes a race that is still marked started. The finish
            // command runs with a null parameter.
            if (_isDragRaceStarted)
            {
              FinishRaceCommand.Execute(null);
            }
        }

        private void DecoderManager_LightInfoReceived(object sender, EventArgs e)
        {
            // Light events are dropped while no practice is running.
            if (!IsPracticeRunning)
            {
                return;
            }
            var lightInfoReceivedArguments = ((LightInfoReceivedArguments)e);
            // The lane is matched by ManualNumber against the decoder's lane number, and the first
            // match wins. A light for a lane with no live view model is dropped.
            var practiceSessionLiveViewModel = _practiceSessionLiveViewModels.Where(x => x.ManualNumber == lightInfoReceivedArguments.LaneNumber).FirstOrDefault();
            if (practiceSessionLiveViewModel == null)
            {
                return;
            }
            // A light record carries a light type and has no flag type, and it keeps the decoder's
            // microsecond UTC timestamp.
            var practiceSessionTimelineRecordViewModel = new PracticeSessionTimelineRecordViewModel
            {
                TimelineRecordType = TimelineRecordType.Light,
                FlagType = null,
                LightType = lightInfoReceivedArguments.LightType,
                LaneNumber = lightInfoReceivedArguments.LaneNumber,
                MicrosecondsUTC = lightInfoReceivedArguments.MicrosecondsUTC
            };
            practiceSessionLiveViewModel.PracticeSessionTimelineRecordViewModels.Add(practiceSessionTimelineRecordViewModel);
            // Each light event triggers a recalculation over the lane's whole timeline, always as
            // a Controlled start. ToList passes a snapshot copy, not the live collection.
            TimingEngineManager.CalculateReactionTime(practiceSessionLiveViewModel, StartType.Controlled, practiceSessionLiveViewModel.PracticeSessionTimelineRecordViewModels.ToList());
        }
        #endregion DecoderManager Event Handlers

        #region Server Worker Event Handlers

        private void ServerWorker_LivePracticeSessionRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendLivePracticeSessionResponse(e, _practiceSessionLiveViewModels);
        }

        private void ServerWorker_LivePracticeStateRequest(object sender, EventArgs e)
        {
            ServiceHelper.SendLivePracticeStateResponse(e);
        }

        private void ServerWorker_LivePracticeTimeSyncRequest(object sender, EventArgs e)
        {
            // Sends the controlled-practice running flag, the practice mode and the remaining
            // seconds so the requester can sync its timing.
            ServiceHelper.SendLivePracticeTimeSyncResponse(e, IsControlledPracticeRunning, _practiceMode, _secondsRemaining);
        }

        #endregion Server Worker Event Handlers

        #region Data Error Methods

        /// <summary>
        /// An empty string means the object as a whole has no error.
        /// </summary>
        public string Error
        {
            get { return string.Empty; }
        }

        public string this[string propertyName]
        {
            get { return ValidateProperty(propertyName); }
        }

        /// <summary>
        /// Every property name returns an empty string, so no property is ever reported as invalid.
        /// </summary>
        public string ValidateProperty(string propertyName)
        {
            return string.Empty;
        }

        #endregion Data Error Methods
    }
}
