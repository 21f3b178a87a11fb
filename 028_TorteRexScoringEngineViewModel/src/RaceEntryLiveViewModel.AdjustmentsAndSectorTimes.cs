/*
 * Applies and removes race adjustments for one live race entry, resets the entry after a false
 * start, and finds sector times for display. Each of the three adjustment methods follows the same
 * sequence: check the race state, update the stored adjustments and the collection, recompute
 * saved and in-memory statistics through TimingEngineManager, check completion, then re-sort all
 * entries and broadcast. The sector getters query RaceSectorViewModels for this entry or for every
 * entry of the parent race. They pick records by validity, sector number and lap number.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.ViewModels.Timing;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel;

public partial class RaceEntryLiveViewModel : RaceEntryViewModel, IDataErrorInfo, IEventFPVFrequencyChangable
{
   #region Adjustment Stuff

   /// <summary>
   /// Records one new adjustment for this entry, replacing the stored set with the updated
   /// collection. It then rebuilds every statistic the adjustment can change, so positions and
   /// broadcasts reflect it straight away.
   /// </summary>
   public void AddRaceAdjustment(AdjustmentType adjustmentType, AdjustmentFieldType adjustmentFieldType, long longNumber, decimal? decimalNumber, string notes)
   {
      // Adjustments are frozen during bump-up selection and once the race has finished. All three
      // adjustment methods share these two guards, so they return without changing anything in
      // those states.
      if (_raceViewModel.RaceState == RaceState.BumpUpSelection)
      {
         return;
      }

      if (_raceViewModel.RaceState == RaceState.RaceFinished)
      {
         return;
      }

      // DeleteRaceAdjustments runs before the collection changes and SaveRaceAdjustments after it,
      // so the stored adjustments are written from the updated collection.
      DeleteRaceAdjustments();

      // The adjustment is stamped with the current UTC time when it is added, not with a race
      // time.
      var vm = new RaceAdjustmentLiveViewModel(this)
      {
         AdjustmentType = adjustmentType,
         AdjustmentFieldType = adjustmentFieldType,
         LongNumber = longNumber,
         DecimalNumber = decimalNumber,
         Notes = notes,
         DateTimeUTC = DateTime.UtcNow,
      };

      RaceAdjustmentViewModels.Add(vm);

      SaveRaceAdjustments();

      // The first lap counts toward statistics unless the setting for the race's start type
      // excludes it. Start types other than the three checked here always count it.
      var isDriverFirstLapCounted = true;

      if (_raceViewModel.StartType == StartType.Staggered && !_raceViewModel.IsStaggeredStartFirstLapAllowedInStatistics)
      {
         isDriverFirstLapCounted = false;
      }
      if (_raceViewModel.StartType == StartType.HeadsUp && !_raceViewModel.IsHeadsUpFirstLapAllowedInStatistics)
      {
         isDriverFirstLapCounted = false;
      }
      // Grid starts are decided by the heads-up first-lap setting, so both start types follow the
      // same flag.
      if (_raceViewModel.StartType == StartType.GridStart && !_raceViewModel.IsHeadsUpFirstLapAllowedInStatistics)
      {
         isDriverFirstLapCounted = false;
      }

      // Saved statistics are updated first, then in-memory statistics, which take a list copy of
      // the race timeline as the base type.
      TimingEngineManager.UpdateAdjustmentInfluencedSavedStatistics(this, _raceViewModel.StartType, _raceViewModel.StartMicrosecondsUTC, isDriverFirstLapCounted, _raceViewModel.IsCautionLapsAllowedInStatistics, _raceViewModel.AllowJokerLaneLapAsFastestLap);

      TimingEngineManager.UpdateAdjustmentInfluencedInMemoryStatistics(this, _raceViewModel.RaceTimelineRecordLiveViewModels.Cast<RaceTimelineRecordViewModel>().ToList(), _raceViewModel.StartType, _raceViewModel.TotalCautionMicroseconds, _raceViewModel.LengthType, _raceViewModel.LengthSeconds, _raceViewModel.LengthLaps, _raceViewModel.IsLapLimit, _raceViewModel.LapLimitCount, _raceViewModel.IsAllowLapsAfterTimeExpires, _raceViewModel.AllowLapsAfterTimeExpiresCount, _raceViewModel.StartMicrosecondsUTC);


      // The entry's own statistics must be refreshed before CheckForComplete and before the race
      // re-sorts entries. The sort and both broadcasts then use the recomputed values.
      RefreshAdjustmentInfluencedSavedStatistics();

      CheckForComplete();

      _raceViewModel.SortAndAssignAndRefreshRaceEntryLiveViewModels();

      _raceViewModel.BroadcastDriverDataChanges();

      _raceViewModel.DeviceCenterBroadcastLiveRaceEntries();
   }

   /// <summary>
   /// Removes one adjustment and rebuilds statistics in the same order as AddRaceAdjustment. If the
   /// passed view model is not in the collection, Remove changes nothing, but the recalculation and
   /// broadcasts still run.
   /// </summary>
   public void DeleteRaceAdjustment(RaceAdjustmentViewModel raceAdjustmentViewModel)
   {
      if (_raceViewModel.RaceState == RaceState.BumpUpSelection)
      {
         return;
      }

      if (_raceViewModel.RaceState == RaceState.RaceFinished)
      {
         return;
      }

      DeleteRaceAdjustments();

      RaceAdjustmentViewModels.Remove(raceAdjustmentViewModel);

      SaveRaceAdjustments();

      var isDriverFirstLapCounted = true;

      if (_raceViewModel.StartType == StartType.Staggered && !_raceViewModel.IsStaggeredStartFirstLapAllowedInStatistics)
      {
         isDriverFirstLapCounted = false;
      }
      if (_raceViewModel.StartType == StartType.HeadsUp && !_raceViewModel.IsHeadsUpFirstLapAllowedInStatistics)
      {
         isDriverFirstLapCounted = false;
      }
      if (_raceViewModel.StartType == StartType.GridStart && !_raceViewModel.IsHeadsUpFirstLapAllowedInStatistics)
      {
         isDriverFirstLapCounted = false;
      }

      TimingEngineManager.UpdateAdjustmentInfluencedSavedStatistics(this, _raceViewModel.StartType, _raceViewModel.StartMicrosecondsUTC, isDriverFirstLapCounted, _raceViewModel.IsCautionLapsAllowedInStatistics, _raceViewModel.AllowJokerLaneLapAsFastestLap);

      TimingEngineManager.UpdateAdjustmentInfluencedInMemoryStatistics(this, _raceViewModel.RaceTimelineRecordLiveViewModels.Cast<RaceTimelineRecordViewModel>().ToList(), _raceViewModel.StartType, _raceViewModel.TotalCautionMicroseconds, _raceViewModel.LengthType, _raceViewModel.LengthSeconds, _raceViewModel.LengthLaps, _raceViewModel.IsLapLimit, _raceViewModel.LapLimitCount, _raceViewModel.IsAllowLapsAfterTimeExpires, _raceViewModel.AllowLapsAfterTimeExpiresCount, _raceViewModel.StartMicrosecondsUTC);

      RefreshAdjustmentInfluencedSavedStatistics();

      CheckForComplete();

      _raceViewModel.SortAndAssignAndRefreshRaceEntryLiveViewModels();

      _raceViewModel.BroadcastDriverDataChanges();

      _raceViewModel.DeviceCenterBroadcastLiveRaceEntries();
   }

   public void DeleteAllRaceAdjustments()
   {
      if (_raceViewModel.RaceState == RaceState.BumpUpSelection)
      {
         return;
      }

      if (_raceViewModel.RaceState == RaceState.RaceFinished)
      {
         return;
      }

      DeleteRaceAdjustments();

      // Unlike the add and delete paths, no SaveRaceAdjustments call follows here, because the
      // collection is left empty.
      RaceAdjustmentViewModels.Clear();

      var isDriverFirstLapCounted = true;

      if (_raceViewModel.StartType == StartType.Staggered && !_raceViewModel.IsStaggeredStartFirstLapAllowedInStatistics)
      {
         isDriverFirstLapCounted = false;
      }
      if (_raceViewModel.StartType == StartType.HeadsUp && !_raceViewModel.IsHeadsUpFirstLapAllowedInStatistics)
      {
         isDriverFirstLapCounted = false;
      }
      if (_raceViewModel.StartType == StartType.GridStart && !_raceViewModel.IsHeadsUpFirstLapAllowedInStatistics)
      {
         isDriverFirstLapCounted = false;
      }

      TimingEngineManager.UpdateAdjustmentInfluencedSavedStatistics(this, _raceViewModel.StartType, _raceViewModel.StartMicrosecondsUTC, isDriverFirstLapCounted, _raceViewModel.IsCautionLapsAllowedInStatistics, _raceViewModel.AllowJokerLaneLapAsFastestLap);

      TimingEngineManager.UpdateAdjustmentInfluencedInMemoryStatistics(this, _raceViewModel.RaceTimelineRecordLiveViewModels.Cast<RaceTimelineRecordViewModel>().ToList(), _raceViewModel.StartType, _raceViewModel.TotalCautionMicroseconds, _raceViewModel.LengthType, _raceViewModel.LengthSeconds, _raceViewModel.LengthLaps, _raceViewModel.IsLapLimit, _raceViewModel.LapLimitCount, _raceViewModel.IsAllowLapsAfterTimeExpires, _raceViewModel.AllowLapsAfterTimeExpiresCount, _raceViewModel.StartMicrosecondsUTC);

      RefreshAdjustmentInfluencedSavedStatistics();

      CheckForComplete();

      _raceViewModel.SortAndAssignAndRefreshRaceEntryLiveViewModels();

      _raceViewModel.BroadcastDriverDataChanges();

      _raceViewModel.DeviceCenterBroadcastLiveRaceEntries();
   }

   #endregion

   #region Public - Clear LiveRaceResult

   /// <summary>
   /// Resets the racing-started flag by start type: staggered entries start individually, so it is
   /// set to false, while heads-up and grid entries begin as started. It also clears the one-shot
   /// announcement triggers so they can fire again.
   /// </summary>
   public void ClearLiveRaceResult()
   {
      if (_raceViewModel.StartType == StartType.Staggered)
      {
         IsRacingStarted = false;
      }

      if (_raceViewModel.StartType == StartType.HeadsUp)
      {
         IsRacingStarted = true;
      }

      if (_raceViewModel.StartType == StartType.GridStart)
      {
         IsRacingStarted = true;
      }

      _isInvalidLapAddedAnnouncementTriggered = false;
      _isValidLapAddedAnnouncementTriggered = false;
      _isFinishedAnnouncementTriggered = false;

      _isDriverStaggeredStartBegin = false;
   }

   /// <summary>
   /// Undoes this entry's results after a false start while keeping its transponder assignments.
   /// Timers, progress bar, announcements and position tracking are reset, and the entry's display
   /// is refreshed.
   /// </summary>
   public void FalseStart()
   {
      RaceHelper.ClearRaceEntryOfRaceResults(_raceEntry);

      ClearChaseGroupings();

      //So that the RaceTransponders are not cleared, only the heat laps and everything else
      var raceTransponderLiveViewModels = RaceTransponderLiveViewModels;

      // The order number is restored from the underlying race entry after its results have been
      // cleared.
      OrderNumber = _raceEntry.OrderNumber;

      Clear();

      RaceTransponderViewModels = new ObservableCollection<RaceTransponderViewModel>(raceTransponderLiveViewModels);

      IsRacingStarted = false;
      IsBroken = false;
      IsComplete = false;

      // The checkbox visibility is notified before the checkbox is unchecked, so the view sees
      // both changes.
      NotifyPropertyChanged("IsQueueStaggeredStartCheckboxVisible");

      IsQueueStaggeredStartCheckboxChecked = false;

      _staggeredRaceTimeElapsed = TimeSpan.Zero;

      _hitTimerSecondsRemaining = TimeSpan.Zero;

      _isInvalidLapAddedAnnouncementTriggered = false;
      _isValidLapAddedAnnouncementTriggered = false;
      _isFinishedAnnouncementTriggered = false;

      Clear();

      NotifyRaceLapLiveViewModelLists();

      NotifyPropertyChanged("SectorTimeSinceLastLap");

      _isDriverStaggeredStartBegin = false;

      ProgressBarPercentage = 0;
      ProgressBarWidth = 0;
      ProgressBarColor = "Gray";

      // The pit lane entry time restarts at the current moment, and its elapsed time starts again
      // from zero.
      PitLaneInMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;
      _pitLaneTimeElapsed = TimeSpan.Zero;

      // Position change tracking restarts from the initial overall position. Example: an entry
      // that started in position 3 begins comparing against 3 again.
      _finalPositionOverallLastLap = InitialPositionOverall;
      _finalPositionOverallChangeSinceLastLap = 0;

      NotifyAllRacingItems();

      UpdateBackgroundColor();
   }

   #endregion

   #region Advanced Sector Time Calculation Getters

   /// <summary>
   /// Finds the latest valid time for one sector. When the entry is already past that sector on the
   /// lap in progress, the current lap (CompletedLaps + 1) is used; otherwise the last completed
   /// lap is used. Example: with CompletedLaps 3 and CurrentSectorNumber 2, sector 1 reads lap 4
   /// and sector 3 reads lap 3.
   /// </summary>
   public RaceSectorViewModel GetValidRaceSectorViewModelLastLap(long sectorNumber)
   {
      var incompleteSectorOnLap = CurrentSectorNumber > sectorNumber;

      if (incompleteSectorOnLap)
      {
         // ToArray copies the collection before filtering. Among matching records, the one with
         // the latest MicrosecondsUTC wins.
         return RaceSectorViewModels
            .ToArray()
            .Where(x => x.IsValid && x.LapNumberFinish == CompletedLaps + 1 && x.SectorNumber == sectorNumber)
            .OrderByDescending(x => x.LapNumberFinish)
            .ThenByDescending(x => x.MicrosecondsUTC)
            .FirstOrDefault();
      }

      return RaceSectorViewModels
         .ToArray()
         .Where(x => x.IsValid && x.LapNumberFinish == CompletedLaps && x.SectorNumber == sectorNumber)
         .OrderByDescending(x => x.LapNumberFinish)
         .ThenByDescending(x => x.MicrosecondsUTC)
         .FirstOrDefault();
   }

   /// <summary>
   /// Uses the same lap choice as GetValidRaceSectorViewModelLastLap, but filters on validity of
   /// the time measured before adjustments.
   /// </summary>
   public RaceSectorViewModel GetSectorTimeSinceLastLapBeforeAdjustmentsValidRaceSectorViewModelLastLap(long sectorNumber)
   {
      var incompleteSectorOnLap = CurrentSectorNumber > sectorNumber;

      if (incompleteSectorOnLap)
      {
         return RaceSectorViewModels
            .ToArray()
            .Where(x => x.IsSectorTimeSinceLastLapBeforeAdjustmentsValid && x.LapNumberFinish == CompletedLaps + 1 && x.SectorNumber == sectorNumber)
            .OrderByDescending(x => x.LapNumberFinish)
            .ThenByDescending(x => x.MicrosecondsUTC)
            .FirstOrDefault();
      }

      return RaceSectorViewModels
         .ToArray()
         .Where(x => x.IsSectorTimeSinceLastLapBeforeAdjustmentsValid && x.LapNumberFinish == CompletedLaps && x.SectorNumber == sectorNumber)
         .OrderByDescending(x => x.LapNumberFinish)
         .ThenByDescending(x => x.MicrosecondsUTC)
         .FirstOrDefault();
   }

   /// <summary>
   /// Takes the smallest valid time for this sector across every entry in the race, not only this
   /// one.
   /// </summary>
   public decimal? GetFastestOverallSectorTimeSeconds(long sectorNumber)
   {
      return _raceViewModel.RaceEntryLiveViewModels
            .SelectMany(x => x.RaceSectorViewModels)
            .ToArray()
            .Where(x => x.IsValid && x.SectorNumber == sectorNumber)
            .Select(x => x.SectorTimeSeconds)
            .OrderBy(x => x)
            .FirstOrDefault();
   }

   /// <summary>
   /// Picks the valid record with the highest finishing lap. When a lap has several records,
   /// ascending MicrosecondsUTC makes the earliest one win.
   /// </summary>
   public decimal? GetLatestSectorTimeSeconds(long sectorNumber)
   {
      var raceSectorViewModel = RaceSectorViewModels
         .ToArray()
         .Where(x => x.IsValid && x.SectorNumber == sectorNumber)
         .OrderByDescending(x => x.LapNumberFinish)
         .ThenBy(x => x.MicrosecondsUTC)
         .FirstOrDefault();

      if (raceSectorViewModel != null)
      {
         return raceSectorViewModel.SectorTimeSeconds;
      }

      return null;
   }

   public decimal? GetFastestSectorTime(long sectorNumber)
   {
      return RaceSectorViewModels
            .Where(x => x.IsValid && x.SectorNumber == sectorNumber)
            .Select(x => x.SectorTimeSeconds)
            .OrderBy(x => x)
            .FirstOrDefault();
   }

   /// <summary>
   /// firstLapCounted becomes 2 when the staggered or heads-up setting excludes the first lap.
   /// Sectors that start on lap 1 are then skipped; for example, a sector with LapNumberStart 1 is
   /// dropped, while one starting on lap 2 is kept.
   /// </summary>
   public decimal? GetFastestOverallSectorTimeSinceLastLapBeforeAdjustments(long sectorNumber)
   {
      var firstLapCounted = 1;

      if (_raceViewModel.StartType == StartType.Staggered && !_raceViewModel.IsStaggeredStartFirstLapAllowedInStatistics)
      {
         firstLapCounted = 2;
      }
      if (_raceViewModel.StartType == StartType.HeadsUp && !_raceViewModel.IsHeadsUpFirstLapAllowedInStatistics)
      {
         firstLapCounted = 2;
      }

      // Both validity flags must hold, and the smallest pre-adjustment time across every entry is
      // returned.
      return _raceViewModel.RaceEntryLiveViewModels
            .SelectMany(x => x.RaceSectorViewModels)
            .ToArray()
            .Where(x => x.IsValid && x.IsSectorTimeSinceLastLapBeforeAdjustmentsValid && x.SectorNumber == sectorNumber && !(x.LapNumberStart < firstLapCounted))
            .Select(x => x.SectorTimeSinceLastLapBeforeAdjustments)
            .OrderBy(x => x)
            .FirstOrDefault();
   }

   /// <summary>
   /// Uses the same first-lap exclusion and lap/time ordering as GetLatestSectorTimeSeconds, but
   /// returns the pre-adjustment sector time, or null when no record matches.
   /// </summary>
   public decimal? GetLatestSectorTimeSinceLastLapBeforeAdjustments(long sectorNumber)
   {
      var firstLapCounted = 1;

      if (_raceViewModel.StartType == StartType.Staggered && !_raceViewModel.IsStaggeredStartFirstLapAllowedInStatistics)
      {
         firstLapCounted = 2;
      }
      if (_raceViewModel.StartType == StartType.HeadsUp && !_raceViewModel.IsHeadsUpFirstLapAllowedInStatistics)
      {
         firstLapCounted = 2;
      }

      var raceSectorViewModel = RaceSectorViewModels
         .ToArray()
         .Where(x => x.IsValid && x.IsSectorTimeSinceLastLapBeforeAdjustmentsValid && x.SectorNumber == sectorNumber && !(x.LapNumberStart < firstLapCounted))
         .OrderByDescending(x => x.LapNumberFinish)
         .ThenBy(x => x.MicrosecondsUTC)
         .FirstOrDefault();

      if (raceSectorViewModel != null)
      {
         return raceSectorViewModel.SectorTimeSinceLastLapBeforeAdjustments;
      }

      return null;
   }

   #endregion
}
