/*
 * Takes manual and photocell timings and feeds them into scoring, reports lap targets, and handles
 * the race screen's commands for this partial race view model. Both timing entry points apply the
 * same guards and build a passing record from the primary or secondary decoder settings. They push
 * that record to the shared global stack and can also put it on the timing record queue. The round
 * and race arrow commands step through their lists by index, with each change wrapped in waiting
 * and available requests. The flyout toggles share one rule: showing one flyout closes all the
 * others.
 */
using TorteRex.Broadcasting.Objects.Enums;
using TorteRex.Cloud.Objects.Enums;
using TorteRex.CalneVo.Objects.Enums;
using TorteRex.Reporting.Rdlc;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Helpers;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.SoundPlayer;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Timing;
using TorteRex.TimingEngine.ViewModels;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using System.Speech.Synthesis;
using System.Security.Policy;

namespace TorteRex.ScoringEngine.ViewModel;

public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
{

    #region Methods

    #region Public

    /// <summary>
    /// Builds a manual passing record for the given number at the given UTC microsecond time and
    /// feeds it into timing. It returns without doing anything while the race is finished, during
    /// bump-up selection, or before the live entry list exists. Timings that arrive in those states
    /// are dropped, not scored.
    /// </summary>
    public void AddManualLap(long? manualNumber, long microsecondsUTC, bool isAddedToQueueImmediately = true, bool isAxisCamera = false, bool isSecondaryDecoder = false)
    {
        if (RaceState == RaceState.RaceFinished)
        {
            return;
        }

        if (RaceState == RaceState.BumpUpSelection)
        {
            return;
        }

        if (_raceEntryLiveViewModels is null)
        {
            return;
        }

        // The primary decoder settings are the default. Every settings field below is read with
        // ?., so when there is no primary decoder all of those arguments are null and nothing
        // throws.
        var decoderSettings = ScoringEngineGlobal.DecoderManager.GetPrimaryDecoder();

        // When the secondary decoder is requested but none is configured, the whole passing is
        // dropped. It does not fall back to the primary decoder's settings.
        if (isSecondaryDecoder)
        {
            var secondaryDecoderSettings = ScoringEngineGlobal.DecoderManager.GetSecondaryDecoder();
            if (secondaryDecoderSettings is null) return;
            decoderSettings = secondaryDecoderSettings;
        }

        // The first argument is false. Next come every start, line, sector, split, segment, joker,
        // pit and speed-trap field from the chosen decoder, then the time and the number. The
        // manual record is therefore classified as if that decoder had produced it.
        PassingRecordViewModel manualPassingRecordViewModel = TimingEngineHelper.CreateManualPassingRecordViewModel(
            false,
            decoderSettings?.OrderNumber,
            decoderSettings?.IsStartTrigger,
            decoderSettings?.IsSixtyFootLine,
            decoderSettings?.IsMidLine,
            decoderSettings?.IsHoleShot,
            decoderSettings?.IsLapCounter,
            decoderSettings?.IsFinishLine,
            decoderSettings?.SectorOrderNumberBefore,
            decoderSettings?.SectorOrderNumberAfter,
            decoderSettings?.SplitOrderNumberBefore,
            decoderSettings?.SplitOrderNumberAfter,
            decoderSettings?.SegmentOrderNumberBefore,
            decoderSettings?.SegmentOrderNumberAfter,
            decoderSettings?.IsJokerLaneTrigger,
            decoderSettings?.JokerLaneOrderNumber,
            decoderSettings?.PitLaneOrderNumberBefore,
            decoderSettings?.PitLaneOrderNumberAfter,
            decoderSettings?.SpeedTrapOrderNumberBefore,
            decoderSettings?.SpeedTrapOrderNumberAfter,
            decoderSettings?.SpeedTrapBeforeLengthMeters,
            microsecondsUTC,
            manualNumber);

        // The record goes onto the global stack even when it is not enqueued below, so a deferred
        // record can still be reached there.
        ScoringEngineGlobal.AddManualPassingRecordViewModelToStack(manualPassingRecordViewModel);

        // The sound plays only when the global setting and isAxisCamera are both true.
        // Dispatcher.Invoke runs PlaySound synchronously on the application's UI thread, so this
        // method waits until it returns.
        if (ScoringEngineGlobal.RaceSoundsPhotocellDetected == true)
        {
            if (isAxisCamera == true)
            {
                ScoringEngineGlobal.App.Dispatcher.Invoke(() => { ScoringEngineGlobal.SoundPlayerWorker
                    .PlaySound(SoundPlayerSelection.RaceSoundsPhotocellDetected); });
            }
        }
        // With isAddedToQueueImmediately false, the record stays off the timing record queue.
        // Nothing later in this method enqueues it.
        if (isAddedToQueueImmediately == true)
        {
            _timingRecordViewModelQueue.Enqueue(manualPassingRecordViewModel);
        }
    }

    /// <summary>
    /// Runs the same guards and steps as AddManualLap, in the same order. The difference is that
    /// isAddedToQueueImmediately and isAxisCamera have no defaults here, so every caller must
    /// choose the queueing and sound behaviour explicitly.
    /// </summary>
    public void AddPhotocellPassing(long? manualNumber, long microsecondsUTC, bool isAddedToQueueImmediately, bool isAxisCamera, bool isSecondaryDecoder = false)
    {
        if (RaceState == RaceState.RaceFinished)
        {
            return;
        }

        if (RaceState == RaceState.BumpUpSelection)
        {
            return;
        }

        if (_raceEntryLiveViewModels is null)
        {
            return;
        }

        var decoderSettings = ScoringEngineGlobal.DecoderManager.GetPrimaryDecoder();

        if (isSecondaryDecoder)
        {
            var secondaryDecoderSettings = ScoringEngineGlobal.DecoderManager.GetSecondaryDecoder();
            // As in AddManualLap, a missing secondary decoder drops the passing instead of using
            // the primary decoder.
            if (secondaryDecoderSettings is null) return;
            decoderSettings = secondaryDecoderSettings;
        }

        PassingRecordViewModel manualPassingRecordViewModel = TimingEngineHelper.CreateManualPassingRecordViewModel(
            false,
            decoderSettings?.OrderNumber,
            decoderSettings?.IsStartTrigger,
            decoderSettings?.IsSixtyFootLine,
            decoderSettings?.IsMidLine,
            decoderSettings?.IsHoleShot,
            decoderSettings?.IsLapCounter,
            decoderSettings?.IsFinishLine,
            decoderSettings?.SectorOrderNumberBefore,
            decoderSettings?.SectorOrderNumberAfter,
            decoderSettings?.SplitOrderNumberBefore,
            decoderSettings?.SplitOrderNumberAfter,
            decoderSettings?.SegmentOrderNumberBefore,
            decoderSettings?.SegmentOrderNumberAfter,
            decoderSettings?.IsJokerLaneTrigger,
            decoderSettings?.JokerLaneOrderNumber,
            decoderSettings?.PitLaneOrderNumberBefore,
            decoderSettings?.PitLaneOrderNumberAfter,
            decoderSettings?.SpeedTrapOrderNumberBefore,
            decoderSettings?.SpeedTrapOrderNumberAfter,
            decoderSettings?.SpeedTrapBeforeLengthMeters,
            microsecondsUTC,
            manualNumber);

        ScoringEngineGlobal.AddManualPassingRecordViewModelToStack(manualPassingRecordViewModel);

        if (ScoringEngineGlobal.RaceSoundsPhotocellDetected == true)
        {
            if (isAxisCamera == true)
            {
                ScoringEngineGlobal.App.Dispatcher.Invoke(() => { ScoringEngineGlobal.SoundPlayerWorker
                    .PlaySound(SoundPlayerSelection.RaceSoundsPhotocellDetected); });
            }
        }
        // Enqueuing comes last, after the stack push and the sound, so the record is already on
        // the stack when the queue receives it.
        if (isAddedToQueueImmediately == true)
        {
            _timingRecordViewModelQueue.Enqueue(manualPassingRecordViewModel);
        }

    }

    /// <summary>
    /// Runs pending UI work on the current thread's dispatcher before returning. It queues a
    /// Render-priority callback that ends a nested dispatcher frame, then pumps that frame. Work
    /// already queued at Render priority or higher is processed before the callback stops the
    /// frame. Call it on a thread that owns a dispatcher.
    /// </summary>
    public void AllowUIToUpdate()
    {
        DispatcherFrame frame = new DispatcherFrame();
        Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Render, new DispatcherOperationCallback(delegate (object parameter)
{
    frame.Continue = false;
    return null;
}), null);

        // PushFrame blocks here and processes messages until the callback above sets Continue to
        // false.
        Dispatcher.PushFrame(frame);
    }

    /// <summary>
    /// Raises the change notification first, so bindings read the current entry list. It then
    /// broadcasts in a fixed order: full race data, the estimated-position header, the
    /// estimated-position driver changes with true, and then the series points changes.
    /// </summary>
    public void NotifyPropertyChangedRaceEntryLiveViewModels()
    {
        NotifyPropertyChanged(nameof(RaceEntryLiveViewModels));
        BroadcastAllRaceData();
        BroadcastEstimatedPositionDataHeader();
        BroadcastEstimatedPositionDataDriverChanges(true);
        BroadcastSeriesPointsDataChanges();
    }

    /// <summary>
    /// Returns the highest SortLaps among the live entries, converted from long to int. It returns
    /// 0 when the list is null or empty. Example: SortLaps 7, 7 and 6 give 7.
    /// </summary>
    public int GetMaxBackToLap()
    {
        if (_raceEntryLiveViewModels is null)
        {
            return 0;
        }

        if (_raceEntryLiveViewModels.Count == 0)
        {
            return 0;
        }

        return (int)_raceEntryLiveViewModels.Max(x => x.SortLaps);
    }

    /// <summary>
    /// Returns the leading lap count, lowered by one when any entry is behind it. Null or empty
    /// lists give 0. Example: SortLaps 7, 7 and 7 give 7, while 7, 7 and 6 give 6.
    /// </summary>
    public int GetBackToLap()
    {
        if (_raceEntryLiveViewModels is null)
        {
            return 0;
        }

        if (_raceEntryLiveViewModels.Count == 0)
        {
            return 0;
        }

        long maxLapCount = _raceEntryLiveViewModels.Max(x => x.SortLaps);

        // A single trailing entry lowers the result by exactly one, however large the gap is. For
        // example, SortLaps 7 and 3 still give 6, not 3.
        if (_raceEntryLiveViewModels.Where(x => x.SortLaps < maxLapCount).Any())
        {
            return (int)(maxLapCount - 1);
        }

        return (int)(maxLapCount);
    }
    #endregion

    #endregion

    #region Commands

    private CommandStub? _roundUpArrowCommand;
    /// <summary>
    /// The command is created on the first read, and its handler is subscribed only at that point.
    /// However often bindings read the property, the handler is attached once. Every command
    /// property below follows the same pattern.
    /// </summary>
    public ICommand RoundUpArrowCommand
    {
        get
        {
            if (_roundUpArrowCommand == null)
            {
                _roundUpArrowCommand = new CommandStub();
                _roundUpArrowCommand.OnExecuting += roundUpArrowCommand_OnExecuting;
            }

            return _roundUpArrowCommand;
        }
    }

    /// <summary>
    /// Moves to the next round. An empty round list does nothing, and so does a current round that
    /// is already the last one. If the current round is not in the list, IndexOf returns -1, so the
    /// +1 selects the first round.
    /// </summary>
    private void roundUpArrowCommand_OnExecuting(object parameter)
    {
        if (_rounds.Count == 0)
        {
            return;
        }

        if (_currentRound != _rounds[_rounds.Count - 1])
        {
            // The waiting and available requests bracket the change. CurrentRound is assigned
            // through the property, not the field, so its setter runs between them.
            ScoringEngineGlobal.OnWaitingRequest();

            CurrentRound = _rounds[_rounds.IndexOf(_currentRound) + 1];

            ScoringEngineGlobal.OnAvailableRequest();
        }
    }

    private CommandStub? _roundDownArrowCommand;
    public ICommand RoundDownArrowCommand
    {
        get
        {
            if (_roundDownArrowCommand == null)
            {
                _roundDownArrowCommand = new CommandStub();
                _roundDownArrowCommand.OnExecuting += roundDownArrowCommand_OnExecuting;
            }

            return _roundDownArrowCommand;
        }
    }

    /// <summary>
    /// Moves to the previous round. An empty list, the first round, or a current round missing from
    /// the list all leave the selection unchanged.
    /// </summary>
    private void roundDownArrowCommand_OnExecuting(object parameter)
    {
        if (_rounds.Count == 0)
        {
            return;
        }

        // Requires an index above zero so that IndexOf - 1 below stays in range.
        if (_rounds.IndexOf(_currentRound) > 0)
        {
            ScoringEngineGlobal.OnWaitingRequest();

            CurrentRound = _rounds[_rounds.IndexOf(_currentRound) - 1];

            ScoringEngineGlobal.OnAvailableRequest();
        }
    }

    private CommandStub? _raceUpArrowCommand;
    public ICommand RaceUpArrowCommand
    {
        get
        {
            if (_raceUpArrowCommand == null)
            {
                _raceUpArrowCommand = new CommandStub();
                _raceUpArrowCommand.OnExecuting += raceUpArrowCommand_OnExecuting;
            }

            return _raceUpArrowCommand;
        }
    }

    /// <summary>
    /// Moves to the next race selection. Unlike the round commands, a current race that is missing
    /// from the list (-1) does nothing instead of jumping to the first item.
    /// </summary>
    private void raceUpArrowCommand_OnExecuting(object parameter)
    {
        if (_raceSelectionRaceViewModels.Count == 0)
        {
            return;
        }

        int currentIndex = _raceSelectionRaceViewModels.IndexOf(_currentRaceSelectionRaceViewModel);

        if (currentIndex == -1)
        {
            return;
        }

        // The last item has no successor, so the method returns before the waiting request is
        // raised.
        if (currentIndex == _raceSelectionRaceViewModels.Count - 1)
        {
            return;
        }

        ScoringEngineGlobal.OnWaitingRequest();

        // Example: with four races and index 1 selected, index 2 becomes current. Assigning
        // through the property lets its setter run inside the waiting and available bracket.
        CurrentRaceSelectionRaceViewModel = _raceSelectionRaceViewModels[currentIndex + 1];

        ScoringEngineGlobal.OnAvailableRequest();
    }

    private CommandStub? _raceDownArrowCommand;
    public ICommand RaceDownArrowCommand
    {
        get
        {
            if (_raceDownArrowCommand == null)
            {
                _raceDownArrowCommand = new CommandStub();
                _raceDownArrowCommand.OnExecuting += raceDownArrowCommand_OnExecuting;
            }

            return _raceDownArrowCommand;
        }
    }

    /// <summary>
    /// Moves to the previous race selection. Index 0, index -1 and an empty list all return before
    /// any waiting request is raised.
    /// </summary>
    private void raceDownArrowCommand_OnExecuting(object parameter)
    {
        if (_raceSelectionRaceViewModels.Count == 0)
        {
            return;
        }

        int currentIndex = _raceSelectionRaceViewModels.IndexOf(_currentRaceSelectionRaceViewModel);

        if (currentIndex == -1)
        {
            return;
        }

        if (currentIndex == 0)
        {
            return;
        }

        ScoringEngineGlobal.OnWaitingRequest();

        CurrentRaceSelectionRaceViewModel = _raceSelectionRaceViewModels[currentIndex - 1];

        ScoringEngineGlobal.OnAvailableRequest();
    }

    private CommandStub? _settingsFlyoutToggleCommand;
    public ICommand SettingsFlyoutToggleCommand
    {
        get
        {
            if (_settingsFlyoutToggleCommand == null)
            {
                _settingsFlyoutToggleCommand = new CommandStub();
                _settingsFlyoutToggleCommand.OnExecuting += settingsFlyoutToggleCommand_OnExecuting;
            }

            return _settingsFlyoutToggleCommand;
        }
    }

    /// <summary>
    /// Flips the settings flyout and forces the six other flyouts closed. After this runs, the
    /// settings flyout is the only one that can be open. Each of the six other toggle commands
    /// follows the same rule for its own flyout.
    /// </summary>
    private void settingsFlyoutToggleCommand_OnExecuting(object parameter)
    {
        IsSettingsFlyoutVisible = !IsSettingsFlyoutVisible;
        IsNotesFlyoutVisible = false;
        IsColumnsFlyoutVisible = false;
        IsColorsFlyoutVisible = false;
        IsCamerasFlyoutVisible = false;
        IsDriversFlyoutVisible = false;
        IsReportsFlyoutVisible = false;
    }

    private CommandStub? _notesFlyoutToggleCommand;
    public ICommand NotesFlyoutToggleCommand
    {
        get
        {
            if (_notesFlyoutToggleCommand == null)
            {
                _notesFlyoutToggleCommand = new CommandStub();
                _notesFlyoutToggleCommand.OnExecuting += notesFlyoutToggleCommand_OnExecuting;
            }

            return _notesFlyoutToggleCommand;
        }
    }

    /// <summary>
    /// The notes flyout is the one that flips here, and the other six are closed. Opening notes
    /// while settings is open therefore replaces it instead of stacking on top of it.
    /// </summary>
    private void notesFlyoutToggleCommand_OnExecuting(object parameter)
    {
        IsSettingsFlyoutVisible = false;
        IsNotesFlyoutVisible = !IsNotesFlyoutVisible;
        IsColumnsFlyoutVisible = false;
        IsColorsFlyoutVisible = false;
        IsCamerasFlyoutVisible = false;
        IsDriversFlyoutVisible = false;
        IsReportsFlyoutVisible = false;
    }

    private CommandStub? _columnsFlyoutToggleCommand;
    public ICommand ColumnsFlyoutToggleCommand
    {
        get
        {
            if (_columnsFlyoutToggleCommand == null)
            {
                _columnsFlyoutToggleCommand = new CommandStub();
                _columnsFlyoutToggleCommand.OnExecuting += columnsFlyoutToggleCommand_OnExecuting;
            }

            return _columnsFlyoutToggleCommand;
        }
    }

    private void columnsFlyoutToggleCommand_OnExecuting(object parameter)
    {
        IsSettingsFlyoutVisible = false;
        IsNotesFlyoutVisible = false;
        IsColumnsFlyoutVisible = !IsColumnsFlyoutVisible;
        IsColorsFlyoutVisible = false;
        IsCamerasFlyoutVisible = false;
        IsDriversFlyoutVisible = false;
        IsReportsFlyoutVisible = false;
    }

    private CommandStub? _colorsFlyoutToggleCommand;
    public ICommand ColorsFlyoutToggleCommand
    {
        get
        {
            if (_colorsFlyoutToggleCommand == null)
            {
                _colorsFlyoutToggleCommand = new CommandStub();
                _colorsFlyoutToggleCommand.OnExecuting += colorsFlyoutToggleCommand_OnExecuting;
            }

            return _colorsFlyoutToggleCommand;
        }
    }

    private void colorsFlyoutToggleCommand_OnExecuting(object parameter)
    {
        IsSettingsFlyoutVisible = false;
        IsNotesFlyoutVisible = false;
        IsColumnsFlyoutVisible = false;
        IsColorsFlyoutVisible = !IsColorsFlyoutVisible;
        IsCamerasFlyoutVisible = false;
        IsDriversFlyoutVisible = false;
        IsReportsFlyoutVisible = false;
    }

    private CommandStub? _camerasFlyoutToggleCommand;
    public ICommand CamerasFlyoutToggleCommand
    {
        get
        {
            if (_camerasFlyoutToggleCommand == null)
            {
                _camerasFlyoutToggleCommand = new CommandStub();
                _camerasFlyoutToggleCommand.OnExecuting += camerasFlyoutToggleCommand_OnExecuting;
            }

            return _camerasFlyoutToggleCommand;
        }
    }

    private void camerasFlyoutToggleCommand_OnExecuting(object parameter)
    {
        IsSettingsFlyoutVisible = false;
        IsNotesFlyoutVisible = false;
        IsColumnsFlyoutVisible = false;
        IsColorsFlyoutVisible = false;
        IsCamerasFlyoutVisible = !IsCamerasFlyoutVisible;
        IsDriversFlyoutVisible = false;
        IsReportsFlyoutVisible = false;
    }

    private CommandStub? _driversFlyoutToggleCommand;
    public ICommand DriversFlyoutToggleCommand
    {
        get
        {
            if (_driversFlyoutToggleCommand == null)
            {
                _driversFlyoutToggleCommand = new CommandStub();
                _driversFlyoutToggleCommand.OnExecuting += driversFlyoutToggleCommand_OnExecuting;
            }

            return _driversFlyoutToggleCommand;
        }
    }

    private void driversFlyoutToggleCommand_OnExecuting(object parameter)
    {
        IsSettingsFlyoutVisible = false;
        IsNotesFlyoutVisible = false;
        IsColumnsFlyoutVisible = false;
        IsColorsFlyoutVisible = false;
        IsCamerasFlyoutVisible = false;
        IsDriversFlyoutVisible = !IsDriversFlyoutVisible;
        IsReportsFlyoutVisible = false;
    }

    private CommandStub? _reportsFlyoutToggleCommand;
    public ICommand ReportsFlyoutToggleCommand
    {
        get
        {
            if (_reportsFlyoutToggleCommand == null)
            {
                _reportsFlyoutToggleCommand = new CommandStub();
                _reportsFlyoutToggleCommand.OnExecuting += reportsFlyoutToggleCommand_OnExecuting;
            }

            return _reportsFlyoutToggleCommand;
        }
    }

    private void reportsFlyoutToggleCommand_OnExecuting(object parameter)
    {
        IsSettingsFlyoutVisible = false;
        IsNotesFlyoutVisible = false;
        IsColumnsFlyoutVisible = false;
        IsColorsFlyoutVisible = false;
        IsCamerasFlyoutVisible = false;
        IsDriversFlyoutVisible = false;
        IsReportsFlyoutVisible = !IsReportsFlyoutVisible;
    }

    private CommandStub? _removeFocusCommand;
    public ICommand RemoveFocusCommand
    {
        get
        {
            if (_removeFocusCommand == null)
            {
                _removeFocusCommand = new CommandStub();
                _removeFocusCommand.OnExecuting += removeFocusCommand_OnExecuting;
            }

            return _removeFocusCommand;
        }
    }

    /// <summary>
    /// Sets RaceBrowserFocus to true each time it runs. Nothing in this method sets it back to
    /// false.
    /// </summary>
    private void removeFocusCommand_OnExecuting(object parameter)
    {
        RaceBrowserFocus = true;
    }

    private CommandStub? _recalculateRaceCommand;
    public ICommand RecalculateRaceCommand
    {
        get
        {
            if (_recalculateRaceCommand == null)
            {
                _recalculateRaceCommand = new CommandStub();
                _recalculateRaceCommand.OnExecuting += recalculateRaceCommand_OnExecuting;
            }

            return _recalculateRaceCommand;
        }
    }

    /// <summary>
    /// This does not recalculate anything itself. It writes a line stamped to the millisecond into
    /// WorkerLog.txt through the logger and then sets _isRecalculateRaceTriggered. Nothing in this
    /// method reads that flag.
    /// </summary>
    private void recalculateRaceCommand_OnExecuting(object parameter)
    {
        string log = $"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")}] {"Recalculate Race Triggered: recalculateRaceCommand_OnExecuting"}" + Environment.NewLine;
        TorteRex.Logging.Logger.Log(log, "WorkerLog.txt");

        _isRecalculateRaceTriggered = true;
    }

    private CommandStub? _addSectorCommand;
    public ICommand AddSectorCommand
    {
        get
        {
            if (_addSectorCommand == null)
            {
                _addSectorCommand = new CommandStub();
                _addSectorCommand.OnExecuting += addSectorCommand_OnExecuting;
            }

            return _addSectorCommand;
        }
    }

    /// <summary>
    /// Adds a sector numbered one above the current highest, or 1 when there are none. Example:
    /// sectors 1, 2 and 3 give 4. Gaps are not filled, so sectors 1 and 3 also give 4. The setting
    /// is created under _eventRaceClassSetting.LID with two zero values, then wrapped and appended
    /// to the live list. _eventRaceClassSetting must not be null.
    /// </summary>
    private void addSectorCommand_OnExecuting(object parameter)
    {
        long highestSectorNumber = 0;

        if (RaceSplitSettingLiveViewModels.Count > 0)
        {
            highestSectorNumber = RaceSplitSettingLiveViewModels.Max(x => x.SectorNumber);
        }

        EventRaceClassSplitSetting newEventRaceClassSplitSetting = ScoringEngineGlobal.DataManager.CreateEventRaceClassSplitSetting(
            _eventRaceClassSetting.LID,
            highestSectorNumber + 1,
            0,
            0);

        RaceSplitSettingLiveViewModel raceSplitSettingLiveViewModel = new RaceSplitSettingLiveViewModel(this, newEventRaceClassSplitSetting);

        RaceSplitSettingLiveViewModels.Add(raceSplitSettingLiveViewModel);
    }

    private CommandStub? _removeHighestSectorCommand;
    public ICommand RemoveHighestSectorCommand
    {
        get
        {
            if (_removeHighestSectorCommand == null)
            {
                _removeHighestSectorCommand = new CommandStub();
                _removeHighestSectorCommand.OnExecuting += removeHighestSectorCommand_OnExecuting;
            }

            return _removeHighestSectorCommand;
        }
    }

    /// <summary>
    /// Picks the setting with the largest SectorNumber. OrderByDescending is stable, so when sector
    /// numbers tie, the earliest of them in list order is chosen. Delete is called on that setting,
    /// and this method does not remove it from RaceSplitSettingLiveViewModels itself.
    /// </summary>
    private void removeHighestSectorCommand_OnExecuting(object parameter)
    {
        if (RaceSplitSettingLiveViewModels.Count == 0)
        {
            return;
        }

        RaceSplitSettingLiveViewModel? raceSplitSettingLiveViewModel = RaceSplitSettingLiveViewModels
            .OrderByDescending(x => x.SectorNumber).FirstOrDefault();

        if (raceSplitSettingLiveViewModel == null)
        {
            return;
        }

        raceSplitSettingLiveViewModel.Delete();
    }

    private CommandStub? _clearNotesCommand;
    public ICommand ClearNotesCommand
    {
        get
        {
            if (_clearNotesCommand == null)
            {
                _clearNotesCommand = new CommandStub();
                _clearNotesCommand.OnExecuting += clearNotesCommand_OnExecuting;
            }

            return _clearNotesCommand;
        }
    }

    /// <summary>
    /// Clears the notes by setting Notes to null, not to an empty string.
    /// </summary>
    private void clearNotesCommand_OnExecuting(object parameter)
    {
        Notes = null;
    }

    private CommandStub? _resetColumnOrderCommand;
    public ICommand ResetColumnOrderCommand
    {
        get
        {
            if (_resetColumnOrderCommand == null)
            {
                _resetColumnOrderCommand = new CommandStub();
                _resetColumnOrderCommand.OnExecuting += resetColumnOrderCommand_OnExecuting;
            }

            return _resetColumnOrderCommand;
        }
    }

    /// <summary>
    /// The global column order is reset first, and then this view model refreshes from it. In the
    /// opposite order, the refresh would read the old order.
    /// </summary>
    private void resetColumnOrderCommand_OnExecuting(object parameter)
    {
        ScoringEngineGlobal.ResetTimingColumnSettingsOrder();
        RefreshTimingColumnSettings();
    }

    private CommandStub? _resetColorsBackToDefaultCommand;
    public ICommand ResetColorsBackToDefaultCommand
    {
        get
        {
            if (_resetColorsBackToDefaultCommand == null)
            {
                _resetColorsBackToDefaultCommand = new CommandStub();
                _resetColorsBackToDefaultCommand.OnExecuting += resetColorsBackToDefaultCommand_OnExecuting;
            }

            return _resetColorsBackToDefaultCommand;
        }
    }

    /// <summary>
    /// The same order applies to colours: reset the global colour settings, then refresh this view
    /// model from them.
    /// </summary>
    private void resetColorsBackToDefaultCommand_OnExecuting(object parameter)
    {
        ScoringEngineGlobal.ResetTimingColorSettings();
        RefreshTimingColorSettings();
    }

    private CommandStub? _camerasTriggerFolderCommand;
    public ICommand CamerasTriggerFolderCommand
    {
        get
        {
            if (_camerasTriggerFolderCommand == null)
            {
                _camerasTriggerFolderCommand = new CommandStub();
                _camerasTriggerFolderCommand.OnExecuting += camerasTriggerFolderCommand_OnExecuting;
            }

            return _camerasTriggerFolderCommand;
        }
    }

    /// <summary>
    /// Opens a folder picker that starts at the current trigger folder. If that folder is null,
    /// empty or whitespace, the picker starts at the desktop instead.
    /// </summary>
    private void camerasTriggerFolderCommand_OnExecuting(object parameter)
    {
        System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();

        if (!string.IsNullOrWhiteSpace(TriggerFileFolder))
        {
            folderDialog.SelectedPath = TriggerFileFolder;
        }
        else
        {
            folderDialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        }

        // Only OK stores the chosen path. Cancelling or closing the dialog leaves
        // TriggerFileFolder unchanged.
        if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            TriggerFileFolder = folderDialog.SelectedPath;
        }
    }

    #endregion
}
