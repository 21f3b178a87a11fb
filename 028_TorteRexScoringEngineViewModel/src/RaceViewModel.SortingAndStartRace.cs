/*
 * Starts a race and keeps the live standings ordered while it runs. StartRaceAsync checks that a
 * start is allowed and plays the countdown unless it is a child start. It then fixes the start
 * time from the decoder, the local clock or a forced value, switches the controls and race state,
 * and starts lights, flags, broadcasting and the race tool.
 * SortAndAssignRaceEntryLiveViewModelFinishingPositions assigns positions and gaps, reorders the
 * bound live collection in place through SortLiveDataGrid, numbers the stacking positions and can
 * save results. CheckCamerasSceneSwitchingTriggerFile picks a camera scene from the leader's
 * progress or sector and writes its name to a trigger file on a background task.
 */
using System.Collections.ObjectModel;
#nullable disable
using System.ComponentModel;
using System.Data;
using System.Timers;
using CsvHelper;
using CsvHelper.Configuration;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.DeviceCenter.Objects.Enums;
using TorteRex.CalneVo.Objects.Enums;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.Reporting.Rdlc;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.SoundPlayer;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;
using Microsoft.EntityFrameworkCore;
using Microsoft.Win32;
using Newtonsoft.Json;

#nullable enable
namespace TorteRex.ScoringEngine.ViewModel;

public partial class RaceViewModel 
  : ViewModelSuspendableBase,
    IScoringEngineViewModel,
    IScoringEnginePersistentViewModel,
    IDataErrorInfo
{
  private void SortAndAssignRaceEntryLiveViewModelFinishingPositions(bool saveChanges)
  {
    // The collection is copied with ToArray before positions are assigned, so the helper works on
    // a snapshot list. The finish sorting type replaces SortingType only while
    // IsUsingFinishSorting is set.
    TimingEngineManager.SortAndAssignRaceEntryViewModelPositions(Enumerable.ToList(Enumerable.Cast<RaceEntryViewModel>(_raceEntryLiveViewModels.ToArray<RaceEntryLiveViewModel>())), !this.IsUsingFinishSorting ? this.SortingType : this.FinishSortingType);
    this.SortLiveDataGrid(true);
    // Gaps are worked out twice, once in overall order and once in class order. Each pass orders
    // by its own final position, and OrderBy puts null positions first.
    TimingEngineManager.AssignRaceEntryViewModelTimeLapDifferences(Enumerable.ToList(Enumerable.Cast<RaceEntryViewModel>(_raceEntryLiveViewModels.ToArray<RaceEntryLiveViewModel>().OrderBy<RaceEntryLiveViewModel, long?>(x => x.FinalPositionOverall))), RaceClassSortingType.Overall, !this.IsUsingFinishSorting ? this.SortingType : this.FinishSortingType, false, PlanTypeHelper.IsStaggeredStartLiveRacesSortedByPace(), this.StartType);
    TimingEngineManager.AssignRaceEntryViewModelTimeLapDifferences(Enumerable.ToList(Enumerable.Cast<RaceEntryViewModel>(_raceEntryLiveViewModels.ToArray<RaceEntryLiveViewModel>().OrderBy<RaceEntryLiveViewModel, long?>(x => x.FinalPositionInClass))), RaceClassSortingType.Class, !this.IsUsingFinishSorting ? this.SortingType : this.FinishSortingType, false, PlanTypeHelper.IsStaggeredStartLiveRacesSortedByPace(), this.StartType);
    this.AssignStackingPositions((ObservableCollection<RaceEntryLiveViewModel>) this._raceEntryLiveViewModels);
    this.ClearChaseGroupings((ObservableCollection<RaceEntryLiveViewModel>) this._raceEntryLiveViewModels);
    this.NotifyPropertyChanged("RaceEntryLiveViewModels");
    this.RefreshAllRaceEntryRacingItems((ObservableCollection<RaceEntryLiveViewModel>) this._raceEntryLiveViewModels);
    // Each entry writes its result into one shared context, and the single SaveChanges commits
    // them all together.
    if (!saveChanges)
      return;
    using (ScoringEngineDbContext scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
    {
      foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray<RaceEntryLiveViewModel>())
        raceEntryLiveViewModel.UpdateRaceResult(scoringEngineDbContext);
      scoringEngineDbContext.SaveChanges();
    }
  }

  private void SortLiveDataGrid(bool forceUIThread)
  {
    // The selected driver's LID is remembered before the rows move, so the same driver can be
    // selected again afterwards.
    long? raceLapsToolDriverLid = new long?();
    if (this.SelectedRaceLapsRaceEntryLiveViewModel != null && this.SelectedRaceLapsRaceEntryLiveViewModel.Driver != null)
      raceLapsToolDriverLid = new long?(this.SelectedRaceLapsRaceEntryLiveViewModel.Driver.LID);
    foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels)
      raceEntryLiveViewModel.RefreshPosition();
    List<RaceEntryLiveViewModel> sortedRaceEntryLiveViewModels = new List<RaceEntryLiveViewModel>();
    RaceClassSortingType raceClassSortingType;
    // The finish class sorting is used only when it is switched on and the current race is
    // complete. A missing current race counts as not complete.
    if (!this.IsUsingFinishRaceClassSorting || !(this.CurrentRaceSelectionRaceViewModel?.IsComplete ?? false))
    {
      raceClassSortingType = this.RaceClassSortingType;
    }
    else
    {
      raceClassSortingType = this.FinishRaceClassSortingType;
    }
    switch (this.SortingType)
    {
      // All these sorting types order by Position, grouped first by class order number when
      // sorting by class. OrderBy is stable, so entries with equal keys keep their current
      // relative order.
      case SortingType.PositionAsc:
      case SortingType.PositionDesc:
      case SortingType.PositionClassDesc:
      case SortingType.OverallStackingDetail:
      case SortingType.OverallStackingDetail2:
      case SortingType.OverallStackingDetail3:
      case SortingType.ClassStackingDetail:
        sortedRaceEntryLiveViewModels = raceClassSortingType == RaceClassSortingType.Class ? Enumerable.ToList<RaceEntryLiveViewModel>(Enumerable.ThenBy<RaceEntryLiveViewModel, long>(Enumerable.OrderBy<RaceEntryLiveViewModel, long>(this._raceEntryLiveViewModels, x => x.EventRaceClassSettingsOrderNumber), x => x.Position)) : Enumerable.ToList<RaceEntryLiveViewModel>(Enumerable.OrderBy<RaceEntryLiveViewModel, long>(this._raceEntryLiveViewModels, x => x.Position));
        break;
      // This case orders by OrderNumber instead of Position, with the same optional grouping by
      // class.
      case SortingType.PositionDescClassAsc:
        sortedRaceEntryLiveViewModels = raceClassSortingType == RaceClassSortingType.Class ? Enumerable.ToList<RaceEntryLiveViewModel>(Enumerable.ThenBy<RaceEntryLiveViewModel, long>(Enumerable.OrderBy<RaceEntryLiveViewModel, long>(this._raceEntryLiveViewModels, x => x.EventRaceClassSettingsOrderNumber), x => x.OrderNumber)) : Enumerable.ToList<RaceEntryLiveViewModel>(Enumerable.OrderBy<RaceEntryLiveViewModel, long>(this._raceEntryLiveViewModels, x => x.OrderNumber));
        break;
    }
    // Any SortingType not listed above leaves the sorted list empty, so no rows move and only the
    // selection is found again.
    if (forceUIThread)
    {
      // Dispatcher.Invoke runs the reorder synchronously on the UI thread, because the live
      // collection is bound to the grid.
      ScoringEngineGlobal.App.Dispatcher.Invoke((Action) (() =>
      {
        // Items are moved in place rather than replacing the collection, so the same bound
        // instance stays in use. Slots before index are already final. For example, [C,A,B] sorted
        // to [A,B,C] moves A to 0, giving [A,C,B], then B to 1, and C stays where it is.
        for (int index = 0; index < sortedRaceEntryLiveViewModels.Count<RaceEntryLiveViewModel>(); ++index)
        {
          if (this._raceEntryLiveViewModels.IndexOf(sortedRaceEntryLiveViewModels[index]) != index)
            this._raceEntryLiveViewModels.Move(this._raceEntryLiveViewModels.IndexOf(sortedRaceEntryLiveViewModels[index]), index);
        }
        RaceEntryLiveViewModel entryLiveViewModel = this._raceEntryLiveViewModels.Where<RaceEntryLiveViewModel>(x =>
        {
          // This is lifted nullable equality: two nulls count as equal, so with no driver
          // remembered a row whose driver LID is null can be picked again.
          return x.Driver?.LID == raceLapsToolDriverLid;
        }).FirstOrDefault<RaceEntryLiveViewModel>();
        this.SelectedRaceLapsRaceEntryLiveViewModel = entryLiveViewModel;
      }));
    }
    else
    {
      // This branch does the same reorder and selection on the calling thread.
      for (int index = 0; index < sortedRaceEntryLiveViewModels.Count<RaceEntryLiveViewModel>(); ++index)
      {
        if (this._raceEntryLiveViewModels.IndexOf(sortedRaceEntryLiveViewModels[index]) != index)
          this._raceEntryLiveViewModels.Move(this._raceEntryLiveViewModels.IndexOf(sortedRaceEntryLiveViewModels[index]), index);
      }
      RaceEntryLiveViewModel entryLiveViewModel = this._raceEntryLiveViewModels.Where<RaceEntryLiveViewModel>(x =>
      {
        return x.Driver?.LID == raceLapsToolDriverLid;
      }).FirstOrDefault<RaceEntryLiveViewModel>();
      this.SelectedRaceLapsRaceEntryLiveViewModel = entryLiveViewModel;
    }
  }

  private void AssignStackingPositions(ObservableCollection<RaceEntryLiveViewModel> raceEntryLiveViewModels)
  {
    // Stacking positions run from 1 to n in Position order, with ties kept in collection order.
    // Positions 3, 1, 1 become stacking positions 3, 1, 2.
    int stackingPosition = 1;
    foreach (RaceEntryLiveViewModel entryLiveViewModel in raceEntryLiveViewModels.ToArray<RaceEntryLiveViewModel>().OrderBy<RaceEntryLiveViewModel, long>(x => x.Position))
    {
      entryLiveViewModel.StackingPosition = stackingPosition;
      ++stackingPosition;
    }
  }

  private void ClearChaseGroupings(ObservableCollection<RaceEntryLiveViewModel> raceEntryLiveViewModels)
  {
    foreach (RaceEntryLiveViewModel entryLiveViewModel in raceEntryLiveViewModels.ToArray<RaceEntryLiveViewModel>())
      entryLiveViewModel.ClearChaseGroupings();
  }

  private void RefreshAllRaceEntryRacingItems(ObservableCollection<RaceEntryLiveViewModel> raceEntryLiveViewModels)
  {
    foreach (RaceEntryLiveViewModel entryLiveViewModel in raceEntryLiveViewModels.ToArray<RaceEntryLiveViewModel>())
      entryLiveViewModel.NotifyAllRacingItems();
  }

  private void AssignChaseGroupings(ObservableCollection<RaceEntryLiveViewModel> raceEntryLiveViewModels)
  {
    // Chase groupings are set in Position order, leader first.
    foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in raceEntryLiveViewModels.ToArray<RaceEntryLiveViewModel>().OrderBy<RaceEntryLiveViewModel, long>(x => x.Position))
      raceEntryLiveViewModel.SetChaseGroupings();
  }

  private void RefreshCameraSwitchTriggerType()
  {
    foreach (RaceCameraSwitchSettingViewModel switchSettingViewModel in this._raceCameraSwitchSettingViewModels.ToArray<RaceCameraSwitchSettingViewModel>())
      switchSettingViewModel.RefreshCameraSwitchTriggerType();
  }

  private void CheckCamerasSceneSwitchingTriggerFile(
    ObservableCollection<RaceEntryLiveViewModel>? raceEntryLiveViewModels)
  {
    // Nothing is switched during practice, with camera switching off, or with no entries.
    if (this.IsPracticeRunning || !this.IsCameraSwitching || raceEntryLiveViewModels == null || raceEntryLiveViewModels.Count == 0)
      return;
    // The leader is the entry at Position 1. Without one, neither camera focus nor the trigger
    // file changes.
    RaceEntryLiveViewModel firstPlaceRaceEntryLiveViewModel = raceEntryLiveViewModels.Where<RaceEntryLiveViewModel>(x => x.Position == 1L).FirstOrDefault<RaceEntryLiveViewModel>();
    if (firstPlaceRaceEntryLiveViewModel == null)
      return;
    try
    {
      // The leader gets camera focus and every other entry, matched by RaceEntryLID, loses it. Any
      // exception here is ignored, so the trigger file is still updated.
      firstPlaceRaceEntryLiveViewModel.IsCameraFocus = true;
      foreach (RaceEntryLiveViewModel entryLiveViewModel in raceEntryLiveViewModels.Where<RaceEntryLiveViewModel>(x => x.RaceEntryLID != firstPlaceRaceEntryLiveViewModel.RaceEntryLID))
        entryLiveViewModel.IsCameraFocus = false;
    }
    catch
    {
    }
    // Before the race runs, and after it stops, the idle camera is shown.
    if (!this.IsRaceRunning)
    {
      this.UpdateCamerasTriggerFile(this.TriggerFileFolder, this.IdleCamera);
    }
    else
    {
      switch (this.CameraSwitchTriggerType)
      {
        case CameraSwitchTriggerType.Percent:
          // ProgressBarPercentage is a fraction, so it is scaled by 100 and compared with the
          // inclusive FromPercent and ToPercent bounds. For example, 0.42 becomes 42 and matches a
          // 40–60 setting.
          foreach (RaceCameraSwitchSettingViewModel current in this._raceCameraSwitchSettingViewModels)
          {
            if (current != this._raceCameraSwitchSettingViewModels.LastOrDefault<RaceCameraSwitchSettingViewModel>())
            {
              if (current.FromPercent <= firstPlaceRaceEntryLiveViewModel.ProgressBarPercentage * 100M && firstPlaceRaceEntryLiveViewModel.ProgressBarPercentage * 100M <= current.ToPercent)
                this.UpdateCamerasTriggerFile(this.TriggerFileFolder, current.CameraName);
            }
            else if (current.FromPercent <= firstPlaceRaceEntryLiveViewModel.ProgressBarPercentage * 100M)
              this.UpdateCamerasTriggerFile(this.TriggerFileFolder, current.CameraName);
          }
          break;
        case CameraSwitchTriggerType.Sector:
          // The first setting whose sector number equals the leader's current sector wins. If none
          // matches, the scene stays unchanged.
          RaceCameraSwitchSettingViewModel switchSettingViewModel = this._raceCameraSwitchSettingViewModels.Where<RaceCameraSwitchSettingViewModel>(x => x.SectorNumber == firstPlaceRaceEntryLiveViewModel.CurrentSectorNumber).FirstOrDefault<RaceCameraSwitchSettingViewModel>();
          if (switchSettingViewModel == null)
            break;
          this.UpdateCamerasTriggerFile(this.TriggerFileFolder, switchSettingViewModel.CameraName);
          break;
      }
    }
  }

  private void UpdateCamerasTriggerFile(string camerasTriggerFolder, string sceneName)
  {
    // A scene equal to the one last written is skipped, so the file is rewritten only when the
    // scene changes.
    if (sceneName == this._camerasLastSceneName)
      return;
    // The write runs on a background task and is not awaited, so the caller never waits for file
    // I/O.
    Task.Run((Action) (() =>
    {
      try
      {
        string path = Path.Combine(camerasTriggerFolder, "TorteRexCamera.txt");
        // If the folder does not exist, nothing is written and the last scene name stays as it
        // was, so a later call tries again.
        if (!Directory.Exists(Path.GetDirectoryName(path)))
          return;
        // The file is overwritten, not appended, so it always holds only the latest scene name.
        using (StreamWriter streamWriter = new StreamWriter(path, false))
          streamWriter.WriteLine(sceneName);
        this._camerasLastSceneName = sceneName;
      }
      catch
      {
      }
    }));
  }

  private async Task StartRaceAsync(
    bool useDecoderStartIfAvailable,
    bool allowAutoStartOfBroadcasting,
    bool isChildStart = false,
    long? forcedStartRaceMicrosecondsUTC = null)
  {
    // _playingStartRaceTones is set before the countdown is awaited and cleared after it, so a
    // second start during the countdown returns at once.
    if (this._playingStartRaceTones)
      return;
    if (ScoringEngineGlobal.IsPracticeRunning)
    {
      ScoringEngineGlobal.ShowErrorMessage("Start Race Error", "A race can not start until Practice is turned off");
    }
    else
    {
      if (ScoringEngineGlobal.IsRaceRunning)
        return;
      // The start is refused when more drivers are registered for the event than the plan's limit
      // allows.
      if (ScoringEngineGlobal.DataManager.GetEventRegistrationsForEvent(ScoringEngineGlobal.SelectedEvent.LID).Where<EventRegistration>((Func<EventRegistration, bool>) (x => x.IsRegistered)).Count<EventRegistration>() > PlanTypeHelper.GetEventRegistrationLimitPerEvent())
      {
        PlanTypeHelper.ShowRaceStartNotAllowedBecauseOfEventRegistrationLimitDialog();
      }
      else
      {
        // The waiting request is paired with OnAvailableRequest at the end of this branch.
        ScoringEngineGlobal.OnWaitingRequest();
        // A child start skips the countdown tones, the decoder start and the flag and light
        // changes, and takes its start time from forcedStartRaceMicrosecondsUTC.
        if (!isChildStart)
        {
          this._playingStartRaceTones = true;
          ScoringEngineGlobal.ShowModalPleaseWait(true);
          await this.PlayCountdownToStartRaceTonesAsync(this._eventRaceClassSetting.CountdownAudioType, this._eventRaceClassSetting.CountdownTicks, this._eventRaceClassSetting.CountdownTickDelaySeconds, this._eventRaceClassSetting.IsStartDelayRandom, this._eventRaceClassSetting.StartDelayRandomFromSeconds, this._eventRaceClassSetting.StartDelayRandomToSeconds, this._eventRaceClassSetting.StartDelaySeconds);
          ScoringEngineGlobal.ShowModalPleaseWait(false);
          this._playingStartRaceTones = false;
        }
        this.IsStartEnabled = false;
        this.IsStartQueuedStaggeredStartsEnabled = true;
        this.IsFalseStartEnabled = true;
        this.IsFinishRaceEnabled = true;
        this.IsCautionFlagsEnabled = true;
        this.IsLightsEnabled = true;
        this._isDecoderDisconnectDetected = false;
        this._isX2ServerDisconnectDetected = false;
        ScoringEngineGlobal.DecoderManager.ResetVideoFrequencyCalibration(new long?());
        // The reset event and the received time are cleared first, so a signal or time left from
        // an earlier start cannot be taken as this race's start.
        this._decoderTimeReceivedForStartRaceEvent.Reset();
        this._decoderTimeReceivedMicrosecondsUTC = new long?();
        if (!isChildStart)
        {
          // The decoder start is used only when it is asked for and the decoder worker is running,
          // even with no recent data.
          if ((ScoringEngineGlobal.DecoderManager.DecoderWorkerStatus == DecoderWorkerStatus.Running || ScoringEngineGlobal.DecoderManager.DecoderWorkerStatus == DecoderWorkerStatus.RunningButNoRecentData) && useDecoderStartIfAvailable)
          {
            this._isStartOnFirstPassingTripped = false;
            this._isDragRaceStartFailure = false;
            this._isDragRaceFinished = false;
            ScoringEngineGlobal.DecoderManager.StartRace();
            // If the event is signalled before the timeout, the decoder's time becomes the start
            // time. Otherwise the start time is left as it was.
            if (this._decoderTimeReceivedForStartRaceEvent.WaitOne(RaceViewModel.RACE_TIMEOUT_SECONDS))
            {
              this._currentRaceSelectionRaceViewModel.StartMicrosecondsUTC = this._decoderTimeReceivedMicrosecondsUTC;
            }
          }
          // The local clock is used only when the start time is still empty after the decoder
          // step.
          if (!this._currentRaceSelectionRaceViewModel.StartMicrosecondsUTC.HasValue)
          {
            this._currentRaceSelectionRaceViewModel.StartMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;
          }
        }
        else
          this._currentRaceSelectionRaceViewModel.StartMicrosecondsUTC = forcedStartRaceMicrosecondsUTC;
        long? microsecondsUtc = this._currentRaceSelectionRaceViewModel.StartMicrosecondsUTC;
        long raceMicrosecondsUtc = microsecondsUtc.Value;
        ScoringEngineGlobal.OnRaceStart(raceMicrosecondsUtc);
        this.NotifyPropertyChanged("StartMicrosecondsUTC");
        microsecondsUtc = this._currentRaceSelectionRaceViewModel.StartMicrosecondsUTC;
        this.StartMicrosecondsUTCChange = microsecondsUtc.Value;
        ScoringEngineGlobal.DataManager.UpdateRace(this._currentRaceSelectionRaceViewModel.Race);
        // A Race Start record is added to the timeline at the chosen start time.
        RaceTimelineRecordLiveViewModel raceTimelineRecordLiveViewModel = new RaceTimelineRecordLiveViewModel(this, TimelineRecordType.RaceStart, this._currentRaceSelectionRaceViewModel.StartMicrosecondsUTC.Value, true, true, displayText: "Race Start");
        this.AddRaceTimelineRecordLiveViewModel(raceTimelineRecordLiveViewModel);
        if (ScoringEngineGlobal.RaceSoundsStartOfTheRace)
          ScoringEngineGlobal.SoundPlayerWorker.PlaySound(SoundPlayerSelection.RaceSoundsStartOfTheRace);
        // Every entry is started before the standings are sorted, so the first sort sees started
        // entries.
        foreach (RaceEntryLiveViewModel entryLiveViewModel in this._raceEntryLiveViewModels.ToArray<RaceEntryLiveViewModel>())
          entryLiveViewModel.StartRace(false);
        this.SortAndAssignAndRefreshRaceEntryLiveViewModels(false);
        // A staggered start waits for every entry to pass the loop and does not set the green
        // light. Other start types go straight to racing.
        if (StartType.StaggeredStart == this.StartType)
        {
          this._raceState = RaceState.StaggeredStartAwaitingAllToPassLoop;
        }
        else
        {
          this._raceState = RaceState.Racing;
          // Only a non-child instance sets the race light to green.
          if (!ScoringEngineGlobal.IsChild)
          {
            TorteRex.DeviceCenter.Objects.Interfaces.IDeviceCenterManager deviceCenterManager = ScoringEngineGlobal.DeviceCenterManager;
            deviceCenterManager?.RaceLightModule?.SetStatus((int)TorteRex.DeviceCenter.Objects.Enums.RaceLightStatus.Green);
          }
        }
        this.UpdateRaceState();
        this.IsStartNextRaceEnabled = this.IsNextRaceStartable();
        this.IsFalseStartNextRaceEnabled = this.IsNextRaceFalseStartable();
        ScoringEngineGlobal.OnRaceRunningChange(true);
        this.NotifyPropertyChanged("IsRaceRunning");
        if (!isChildStart)
        {
          if (PlanTypeHelper.IsFlagOptionsAvailable())
          {
            // The start flag is applied locally and also sent as a forced flag to child instances
            // at the same start time.
            ScoringEngineGlobal.OnFlagTypeChange(this.StartRaceFlagType, this._currentRaceSelectionRaceViewModel.StartMicrosecondsUTC.Value, true);
            ServiceHelper.SendChildForceFlagAddRequest(this.StartRaceFlagType, this._currentRaceSelectionRaceViewModel.StartMicrosecondsUTC.Value);
          }
          // Lanes 1 and 2 both get the start light at the start time.
          if (PlanTypeHelper.IsLightOptionsAvailable() && ScoringEngineGlobal.IsStartLightForAllLanes)
          {
            ScoringEngineGlobal.OnLightTypeChange(ScoringEngineGlobal.StartLightType, 1, this._currentRaceSelectionRaceViewModel.StartMicrosecondsUTC.Value, true);
            ScoringEngineGlobal.OnLightTypeChange(ScoringEngineGlobal.StartLightType, 2, this._currentRaceSelectionRaceViewModel.StartMicrosecondsUTC.Value, true);
          }
        }
        this.UpdateDragRaceResultVisibility();
        this.ShowTimeUntilStartIfAvailable();
        microsecondsUtc = this._currentRaceSelectionRaceViewModel.StartMicrosecondsUTC;
        // Both broadcast timestamps begin at the race start, converted to local time.
        this._broadcastLastSecondUpdateSent = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(microsecondsUtc.Value);
        this._broadcastLastDateTimeSent = TimeHelper.ConvertMicrosecondsUTCToDateTimeLocal(microsecondsUtc.Value);
        // Broadcasting is started automatically on a background task and not awaited, and only if
        // it is allowed, set to auto-start and not already running.
        if (allowAutoStartOfBroadcasting && ScoringEngineGlobal.BroadcastIsAutoStart && !ScoringEngineGlobal.BroadcastWorker.IsBroadcasting)
          Task.Run(() => LiveDataHelper.StartLiveData(false));
        // The second broadcast worker starts only when it exists and is not broadcasting. A null
        // worker makes the comparison false, so nothing starts.
        if (allowAutoStartOfBroadcasting && ScoringEngineGlobal.AlvedorBroadcastIsAutoStart)
        {
          if (ScoringEngineGlobal.AlvedorBroadcastWorker?.IsBroadcasting == false)
            Task.Run(() => AlvedorLiveDataHelper.StartLiveData(false));
        }
        this.StartRaceRVAPublish();
        this.GenerateStaggeredStartCalloutTask();
        // The timer for announcing the top drivers restarts from now, and the all-finished
        // announcement can fire again.
        this._lastTopDriversAnnouncedMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;
        this._isAllDriversFinishedAnnounced = false;
        this.BroadcastAllRaceData();
        this.DeviceCenterBroadcastLiveRaceState();
        this.ShowRaceTool(this._raceSetting.ToolWhenRaceStarted);
        // The drag-race failure flag is cleared before the decoder start. If it is set once the
        // start sequence has run, the user is told and the race is false-started at once.
        if (this._isDragRaceStartFailure)
        {
          ScoringEngineGlobal.ShowErrorMessage("Drag Race Start Failure", "The race was unable to start.  Check your sensors and restart the race.");
          this.FalseStartRace(true);
        }
        ScoringEngineGlobal.OnAvailableRequest();
      }
    }
  }
}
