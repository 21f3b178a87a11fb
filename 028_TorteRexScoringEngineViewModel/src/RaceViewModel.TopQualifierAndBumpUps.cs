/*
 * Private helpers of the race view model that keep its display state in step with the scoring
 * data. The top-qualifier pair picks the leading driver of the selected race's class and either
 * fills or resets the backing fields, then raises change notifications so the header redraws. The
 * bump-up method decides which bump-up view to show from the races the current race feeds into,
 * then flags which live entries move up, using main results, main settings or the two ladder
 * semi-finals. The remaining helpers prune unknown transponder passings, filter the driver search
 * list, toggle the time-until-start display and derive the zoom scale.
 */
#nullable disable
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;

namespace TorteRex.ScoringEngine.ViewModel
{
  public partial class RaceViewModel : ViewModelSuspendableBase, IScoringEngineViewModel, IScoringEnginePersistentViewModel, IDataErrorInfo
  {
    #region Private Method

    //Summary: Sets the top qualifier display at the top of the race view if available
    private void SetTopQualifierDisplay()
    {
      // Each missing prerequisite clears the header and stops, so values left from an earlier race
      // or class are never shown against the current one.
      if (ScoringEngineGlobal.SelectedEvent == null)
      {
        ClearTopQualifier();
        return;
      }
      if (_currentRound == null)
      {
        ClearTopQualifier();
        return;
      }
      if (_currentRaceSelectionRaceViewModel == null)
      {
        ClearTopQualifier();
        return;
      }
      if (EventEQPViewModels == null)
      {
        ClearTopQualifier();
        return;
      }
      if (EventEQPViewModels.Count <= 0)
      {
        ClearTopQualifier();
        return;
      }
      if (_eventRaceClassSetting == null)
      {
        ClearTopQualifier();
        return;
      }
      // Sorting comes first because the leader is taken as the first entry. The last argument and
      // the two sorting types come from the class settings checked above.
      EventEQPViewModels = EstimatedPositionHelper.SortEventEstimatedPositionViewModelsForQualifyingByRaceClass(_eventEQPViewModels,
        ScoringEngineGlobal.SelectedEvent.MainSeedingType,
        _currentRound.Type,
        _eventRaceClassSetting.PracticeSortingType,
        _eventRaceClassSetting.SeedingSortingType,
        false);

      // Where keeps the sorted order, so after filtering to the selected race's class, index 0 is
      // still that class's leader.
      List<EventEstimatedPositionViewModel> driverRaceEntries = _eventEQPViewModels.Where(x => x.EventRegistration.RaceClassLID == _currentRaceSelectionRaceViewModel.RaceClassLID).ToList();
      if (driverRaceEntries.Count == 0)
      {
        ClearTopQualifier();
        return;
      }
      if (driverRaceEntries.Count > 0)
      {
        // A leader with zero completed laps means the class has no usable result yet, so the
        // header is cleared rather than showing an empty score.
        if (driverRaceEntries[0].SortBestResultCompletedLaps == 0)
        {
          ClearTopQualifier();
          return;
        }

        // Practice and warmup rounds rank by this view model's SortingType. Every other round type
        // ranks by the event's main seeding type in the else branch.
        if (_currentRound.Type == RoundType.Practice || _currentRound.Type == RoundType.Warmup)
        {
          switch (SortingType)
          {
            case SortingType.BestResultAvailableLaps:
            case SortingType.BestResultAvailableTime:
            case SortingType.BestResultAllAvailableLapsInRaceTime:
              // Result-based sorting keeps both the lap count and the completed time, since a
              // result is compared on laps first and then time. The text joins the driver name
              // with the formatted result.
              _topQualifierLong = driverRaceEntries[0].SortBestResultCompletedLaps;
              _topQualifierDecimal = driverRaceEntries[0].SortBestResultCompletedTime;
              _topQualifierText = $"{driverRaceEntries[0].DriverName} {driverRaceEntries[0].BestResult}";
              _topQualifierTextRoundTypeOrderNumber = driverRaceEntries[0].BestResultRoundTypeOrderNumber;
              break;
            case SortingType.Top2Consecutive:
              // Lap-time based sorts have no lap count, so the long value is nulled and only the
              // decimal sort value describes the leader.
              _topQualifierLong = null;
              _topQualifierDecimal = driverRaceEntries[0].SortBestTop2Consecutive;
              _topQualifierText = $"{driverRaceEntries[0].DriverName} {driverRaceEntries[0].BestTop2Consecutive}";
              _topQualifierTextRoundTypeOrderNumber = driverRaceEntries[0].BestTop2ConsecutiveRoundTypeOrderNumber;
              break;
            case SortingType.Top3Consecutive:
              _topQualifierLong = null;
              _topQualifierDecimal = driverRaceEntries[0].SortBestTop3Consecutive;
              _topQualifierText = $"{driverRaceEntries[0].DriverName} {driverRaceEntries[0].BestTop3Consecutive}";
              _topQualifierTextRoundTypeOrderNumber = driverRaceEntries[0].BestTop3ConsecutiveRoundTypeOrderNumber;
              break;
            case SortingType.Top5Average:
              _topQualifierLong = null;
              _topQualifierDecimal = driverRaceEntries[0].SortBestTop5Average;
              _topQualifierText = $"{driverRaceEntries[0].DriverName} {driverRaceEntries[0].SortBestTop5Average}";
              _topQualifierTextRoundTypeOrderNumber = driverRaceEntries[0].BestTop5AverageRoundTypeOrderNumber;
              break;
            case SortingType.FastestLap:
              _topQualifierLong = null;
              _topQualifierDecimal = driverRaceEntries[0].SortBestFastestLap;
              _topQualifierText = $"{driverRaceEntries[0].DriverName} {driverRaceEntries[0].BestFastestLap}";
              _topQualifierTextRoundTypeOrderNumber = driverRaceEntries[0].BestFastestLapRoundTypeOrderNumber;
              break;
            case SortingType.SecondFastestLap:
              _topQualifierLong = null;
              _topQualifierDecimal = driverRaceEntries[0].SortBestSecondFastestLap;
              _topQualifierText = $"{driverRaceEntries[0].DriverName} {driverRaceEntries[0].BestSecondFastestLap}";
              _topQualifierTextRoundTypeOrderNumber = driverRaceEntries[0].BestSecondFastestLapRoundTypeOrderNumber;
              break;
            // Any sorting type not listed here clears the header, so no fields keep values from a
            // previous type.
            default:
              ClearTopQualifier();
              return;
          }
        }
        else
        {
          // Mirrors the practice switch case for case, but is keyed on the event's main seeding
          // type.
          switch (ScoringEngineGlobal.SelectedEvent.MainSeedingType)
          {
            case MainSeedingType.BestResultAvailableLaps:
            case MainSeedingType.BestResultAvailableTime:
            case MainSeedingType.BestResultAllAvailableLapsInRaceTime:
              _topQualifierLong = driverRaceEntries[0].SortBestResultCompletedLaps;
              _topQualifierDecimal = driverRaceEntries[0].SortBestResultCompletedTime;
              _topQualifierText = $"{driverRaceEntries[0].DriverName} {driverRaceEntries[0].BestResult}";
              _topQualifierTextRoundTypeOrderNumber = driverRaceEntries[0].BestResultRoundTypeOrderNumber;
              break;
            case MainSeedingType.Top2Consecutive:
              _topQualifierLong = null;
              _topQualifierDecimal = driverRaceEntries[0].SortBestTop2Consecutive;
              _topQualifierText = $"{driverRaceEntries[0].DriverName} {driverRaceEntries[0].BestTop2Consecutive}";
              _topQualifierTextRoundTypeOrderNumber = driverRaceEntries[0].BestTop2ConsecutiveRoundTypeOrderNumber;
              break;
            case MainSeedingType.Top3Consecutive:
              _topQualifierLong = null;
              _topQualifierDecimal = driverRaceEntries[0].SortBestTop3Consecutive;
              _topQualifierText = $"{driverRaceEntries[0].DriverName} {driverRaceEntries[0].BestTop3Consecutive}";
              _topQualifierTextRoundTypeOrderNumber = driverRaceEntries[0].BestTop3ConsecutiveRoundTypeOrderNumber;
              break;
            case MainSeedingType.Top5Average:
              _topQualifierLong = null;
              _topQualifierDecimal = driverRaceEntries[0].SortBestTop5Average;
              _topQualifierText = $"{driverRaceEntries[0].DriverName} {driverRaceEntries[0].SortBestTop5Average}";
              _topQualifierTextRoundTypeOrderNumber = driverRaceEntries[0].BestTop5AverageRoundTypeOrderNumber;
              break;
            case MainSeedingType.FastestLap:
              _topQualifierLong = null;
              _topQualifierDecimal = driverRaceEntries[0].SortBestFastestLap;
              _topQualifierText = $"{driverRaceEntries[0].DriverName} {driverRaceEntries[0].BestFastestLap}";
              _topQualifierTextRoundTypeOrderNumber = driverRaceEntries[0].BestFastestLapRoundTypeOrderNumber;
              break;
            case MainSeedingType.SecondFastestLap:
              _topQualifierLong = null;
              _topQualifierDecimal = driverRaceEntries[0].SortBestSecondFastestLap;
              _topQualifierText = $"{driverRaceEntries[0].DriverName} {driverRaceEntries[0].BestSecondFastestLap}";
              _topQualifierTextRoundTypeOrderNumber = driverRaceEntries[0].BestSecondFastestLapRoundTypeOrderNumber;
              break;
            default:
              ClearTopQualifier();
              return;
          }
        }
      }

      // This is only reached when the class has entries and the fields were set above.
      NotifyPropertyChanged(nameof(IsTopQualifierVisible));
      NotifyPropertyChanged(nameof(TopQualifierDisplay));
    }

    //Summary: Clears the top qualifier
    private void ClearTopQualifier()
    {
      _topQualifierLong = null;
      _topQualifierDecimal = null;
      _topQualifierText = string.Empty;
      _topQualifierTextRoundTypeOrderNumber = string.Empty;

      // The fields are written directly and raise no notifications of their own, so both bound
      // properties are announced here to hide the header.
      NotifyPropertyChanged(nameof(IsTopQualifierVisible));
      NotifyPropertyChanged(nameof(TopQualifierDisplay));
    }

    /// <summary>
    /// Dismisses unknown passings whose transponder number and car ID now match a transponder of a
    /// live race entry. When forceClear is true, every unknown passing is dismissed without
    /// checking.
    /// </summary>
    private void ClearUnknownTransponders(bool forceClear = false)
    {
      if (_unknownDecoderPassingRecordViewModels == null)
      {
        _unknownDecoderPassingRecordViewModels = new ObservableCollection<UnknownDecoderPassingRecordViewModel>();
      }
      // The loop walks an array copy, so it stays valid if the dismiss call changes the observable
      // collection.
      UnknownDecoderPassingRecordViewModel[] unknownDecoderPassingRecordViewModels = _unknownDecoderPassingRecordViewModels.ToArray();
      for (int i = 0; i < unknownDecoderPassingRecordViewModels.Length; i++)
      {
        UnknownDecoderPassingRecordViewModel unknownDecoderPassingRecordViewModel = unknownDecoderPassingRecordViewModels[i];
        bool isFound = false;

        if (forceClear)
        {
          isFound = true;
        }
        else
        {
          foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
          {
            // A match needs both the transponder number and the car ID. The same transponder on a
            // different car still counts as unknown.
            if (raceEntryLiveViewModel.RaceTransponderLiveViewModels.Where(x => x.TransponderNumber == unknownDecoderPassingRecordViewModel.TransponderNumber && x.CarID == unknownDecoderPassingRecordViewModel.CarID).Any())
            {
              isFound = true;
              break;
            }
          }
        }

        if (isFound)
        {
          //remove the unknown transponder
          DismissUnknownDecoderPassingRecordViewModel(unknownDecoderPassingRecordViewModel.TransponderNumber, unknownDecoderPassingRecordViewModel.CarID, unknownDecoderPassingRecordViewModel.VideoFrequency);
        }
      }

      // This only ever turns the panel on. With no race selected, the null-conditional gives null,
      // which is not equal to false, so the panel stays as it is.
      if (_unknownDecoderPassingRecordViewModels.Count > 0)
      {
        if (_currentRaceSelectionRaceViewModel?.IsComplete == false)
        {
          IsUnknownTranspondersVisible = true;
        }
      }
    }

    //Summary: Updates the RaceEntryLiveViewModels with bump up results
    private void UpdateRaceEntryLiveViewModelsWithBumpUpResults()
    {
      // Fetches the races that this race's bump-ups go to. An empty or null list ends the bump-up
      // flow: the race is marked finished and the user is told to move drivers by hand.
      List<Race> races = RaceHelper.GetBumpUpToRaces(_currentRaceSelectionRaceViewModel.RaceLID);
      bool success = false;
      if (races != null && races.Count > 0)
      {
        success = true;
      }
      if (!success)
      {
        ScoringEngineGlobal.ShowErrorMessage("Bump-Up Race", $"Bump-ups can not be done for this race.  The race to bump to may have been deleted or has already been finished.  Bump-ups will need to be done manually by adding {DisplayHelper.DriverDisplay(false, true, false)} to races in the heat/main setup.");

        _raceState = Enums.RaceState.RaceFinished;
        // The state field is set directly, so UpdateRaceState is called to apply the finished
        // state to the view.
        UpdateRaceState();
        return;
      }

      // The first target race decides the view. A ladder fraction of 1 (the ladder final) opens
      // the ladder bump-up view. A bracket round opens the drag view in the drag racing editions
      // and the normal bump-up view otherwise. Anything else uses the normal bump-up view.
      if (races[0].MainLadderFraction == 1)
      {
        IsLiveRaceView = false;
        IsBumpUpsView = false;
        IsLadderMainBumpUpsView = true;
        NotifyPropertyChanged(nameof(MainLadderFinalSeedingOrder));
        IsDragRaceView = false;
      }
      else if (races[0].BracketRoundType != null)
      {
        if (ScoringEngineGlobal.SoftwareEdition == Model.Enums.SoftwareEdition.ScoringEngineDragRacing || ScoringEngineGlobal.SoftwareEdition == Model.Enums.SoftwareEdition.ScoringEngineDragRacingJSONAPIAdd)
        {
          IsLiveRaceView = false;
          IsBumpUpsView = false;
          IsLadderMainBumpUpsView = false;
          IsDragRaceView = true;
          SortAndAssignAndRefreshRaceEntryLiveViewModels(false);

          // In the drag editions the driver with the fastest lap in the race is the one flagged.
          // The finish command then runs at once, with no manual selection step.
          RaceEntryLiveViewModel raceEntryLiveViewModel = _raceEntryLiveViewModels.Where(x => x.IsFastestLapInRace).FirstOrDefault();
          if (raceEntryLiveViewModel != null)
          {
            raceEntryLiveViewModel.IsBumpUp = true;
          }
          FinishBumpUpsCommand.Execute(null);
        }
        else
        {
          IsLiveRaceView = false;
          IsBumpUpsView = true;
          IsLadderMainBumpUpsView = false;
          IsDragRaceView = false;
        }
      }
      else
      {
        IsLiveRaceView = false;
        IsBumpUpsView = true;
        IsLadderMainBumpUpsView = false;
        IsDragRaceView = false;
      }
      // These branches read back the view flags set just above to choose how entries are flagged.
      if (IsBumpUpsView)
      {
        // Multi races flag the top half of the entries once they are sorted into bump-up order.
        // Integer division rounds down, so 9 entries give 9 / 2 = 4 bump-ups.
        if (_currentRaceSelectionRaceViewModel.Type == RaceType.Multi)
        {
          //get the race entry results for the race
          List<EventMultiMainSeedingViewModel> eventMultiMainSeedingViewModels = RaceHelper.CalculateMultiMainResultsForRace(_eventRoundTypePointRule, _eventRoundTypePositionPoints, ScoringEngineGlobal.SelectedEvent.LetterDoubleMainResultTieBreakerRule, ScoringEngineGlobal.SelectedEvent.LetterTripleMainResultTieBreakerRule, ScoringEngineGlobal.SelectedEvent.BracketLastMainResultTieBreakerRule, _currentRaceSelectionRaceViewModel.RaceLID, false);
          foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
          {
            // A driver with no computed result gets null here, and that null is passed on to the
            // attach call as it is.
            EventMultiMainSeedingViewModel eventMultiMainSeedingViewModel = eventMultiMainSeedingViewModels.Where(x => x.DriverLID == raceEntryLiveViewModel.DriverLID).FirstOrDefault();
            raceEntryLiveViewModel.AttachEventMultiMainSeedingViewModel(eventMultiMainSeedingViewModel);
          }

          SortAndAssignRaceEntryLiveViewModelsByBumpUpOrder();
          for (int i = 1; i <= _raceEntryLiveViewModels.Count / 2; i++)
          {
            _raceEntryLiveViewModels[i - 1].IsBumpUp = true;
          }
        }
        else
        {
          // A setting for this main, looked up by letter or else by ladder fraction, gives the
          // bump-up count. Without one, the class's default main bump-up count is used.
          long numberOfBumpUps = 0;
          EventRaceClassSetting eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByEventLIDRaceClassLID(_currentRound.EventLID, _currentRaceSelectionRaceViewModel.RaceClassLID);
          EventRaceClassMainSetting eventRaceClassMainSetting = null;
          if (_currentRaceSelectionRaceViewModel.MainLetter != null)
          {
            eventRaceClassMainSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingByLetter(_eventRaceClassSetting.LID, _currentRaceSelectionRaceViewModel.MainLetter);
          }
          else if (_currentRaceSelectionRaceViewModel.MainLadderFraction != null)
          {
            eventRaceClassMainSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingByLadderFraction(_eventRaceClassSetting.LID, _currentRaceSelectionRaceViewModel.MainLadderFraction.Value);
          }
          if (eventRaceClassMainSetting != null)
          {
            numberOfBumpUps = eventRaceClassMainSetting.NumberOfBumpUps;
          }
          else
          {
            numberOfBumpUps = eventRaceClassSetting.MainDefaultNumberOfBumpUps;
          }

          List<EventMultiMainSeedingViewModel> eventMultiMainSeedingViewModels = null;
          // The only difference between the two calls is the last argument: false for MainOnly,
          // true for HeatsAndMains. Any other type returns here with the view already switched and
          // no entry flagged.
          if (BumpUpsType == Model.Enums.BumpUpsType.MainOnly)
          {
            eventMultiMainSeedingViewModels = RaceHelper.CalculateMultiMainResultsForRace(_eventRoundTypePointRule, _eventRoundTypePositionPoints, ScoringEngineGlobal.SelectedEvent.LetterDoubleMainResultTieBreakerRule, ScoringEngineGlobal.SelectedEvent.LetterTripleMainResultTieBreakerRule, ScoringEngineGlobal.SelectedEvent.BracketLastMainResultTieBreakerRule, _currentRaceSelectionRaceViewModel.RaceLID, false);
          }
          else if (BumpUpsType == Model.Enums.BumpUpsType.HeatsAndMains)
          {
            eventMultiMainSeedingViewModels = RaceHelper.CalculateMultiMainResultsForRace(_eventRoundTypePointRule, _eventRoundTypePositionPoints, ScoringEngineGlobal.SelectedEvent.LetterDoubleMainResultTieBreakerRule, ScoringEngineGlobal.SelectedEvent.LetterTripleMainResultTieBreakerRule, ScoringEngineGlobal.SelectedEvent.BracketLastMainResultTieBreakerRule, _currentRaceSelectionRaceViewModel.RaceLID, true);
          }
          else
          {
            return;
          }

          foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
          {
            EventMultiMainSeedingViewModel eventMultiMainSeedingViewModel = eventMultiMainSeedingViewModels.Where(x => x.DriverLID == raceEntryLiveViewModel.DriverLID).FirstOrDefault();
            raceEntryLiveViewModel.AttachEventMultiMainSeedingViewModel(eventMultiMainSeedingViewModel);
          }

          SortAndAssignRaceEntryLiveViewModelsByBumpUpOrder();
          // The count guard stops indexing past the list. For example, 3 bump-ups with only 2
          // entries flags just those 2.
          for (int i = 1; i <= numberOfBumpUps; i++)
          {
            if (i <= _raceEntryLiveViewModels.Count)
            {
              _raceEntryLiveViewModels[i - 1].IsBumpUp = true;
            }
          }
        }
      }
      else if (IsLadderMainBumpUpsView)
      {
        //get the odd and even semi final races
        Race raceOdd = ScoringEngineGlobal.DataManager.GetRaceActiveByRaceClassMainLadderFractionLadderIsOdd(_currentRound.LID, _currentRaceSelectionRaceViewModel.RaceClassLID, 2, true);
        // A ladder final is fed by two semi-finals at ladder fraction 2, one odd and one even.
        // Each must exist and be complete before any bump-ups are computed.
        if (raceOdd == null)
        {
          ScoringEngineGlobal.ShowErrorMessage("Bump-Up Race", $"Bump-ups can not be done for the ladder main.  The ladder main semi final odd race is not found.  Bump-ups will need to be done manually by adding {DisplayHelper.DriverDisplay(false, true, false)} to races in the heat/main setup.");

          _raceState = Enums.RaceState.RaceFinished;
          UpdateRaceState();
          return;
        }
        List<RaceEntry> raceEntriesOdd = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDByOrderNumber(raceOdd.LID);

        Race raceEven = ScoringEngineGlobal.DataManager.GetRaceActiveByRaceClassMainLadderFractionLadderIsOdd(_currentRound.LID, _currentRaceSelectionRaceViewModel.RaceClassLID, 2, false);
        if (raceEven == null)
        {
          ScoringEngineGlobal.ShowErrorMessage("Bump-Up Race", $"Bump-ups can not be done for the ladder main.  The ladder main semi final even race is not found.  Bump-ups will need to be done manually by adding {DisplayHelper.DriverDisplay(false, true, false)} to races in the heat/main setup.");

          _raceState = Enums.RaceState.RaceFinished;
          UpdateRaceState();
          return;
        }
        List<RaceEntry> raceEntriesEven = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDByOrderNumber(raceEven.LID);

        if (!raceOdd.IsComplete || !raceEven.IsComplete)
        {
          ScoringEngineGlobal.ShowErrorMessage("Bump-Up Race", $"Bump-ups can not be done for the ladder main.  The ladder main semi final races are not both completed.  Bump-ups will need to be done manually by adding {DisplayHelper.DriverDisplay(false, true, false)} to races in the heat/main setup.");

          _raceState = Enums.RaceState.RaceFinished;
          UpdateRaceState();
          return;
        }

        // Odd entries are added before even ones, and both sets are loaded into the live view
        // models so that both semi-finals can be ranked together.
        List<RaceEntry> raceEntriesCombined = new List<RaceEntry>();
        raceEntriesCombined.AddRange(raceEntriesOdd);
        raceEntriesCombined.AddRange(raceEntriesEven);

        LoadRaceEntriesIntoRaceEntryLiveViewModels(raceEntriesCombined);

        // The bump-up counts come from the main setting of the semi-final level (fraction 2), not
        // from the final.
        EventRaceClassMainSetting eventRaceClassMainSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingByLadderFraction(_eventRaceClassSetting.LID, 2);

        //get ordered by position raceEntryLiveViewModels and set the bump ups
        foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.Where(x => x.RaceLID == raceOdd.LID).OrderBy(x => x.Position).ToList().ToArray())
        {
          // Each semi-final flags its own top positions. For example, NumberOfBumpUps 2 flags
          // positions 1 and 2 in both semis, which is 4 drivers in all.
          if (raceEntryLiveViewModel.Position <= eventRaceClassMainSetting.NumberOfBumpUps)
          {
            raceEntryLiveViewModel.IsBumpUp = true;
          }
          // Records which semi-final each entry came from, for use by the final ordering.
          raceEntryLiveViewModel.SetLadderMainIsOdd(true);
        }
        foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.Where(x => x.RaceLID == raceEven.LID).OrderBy(x => x.Position).ToList().ToArray())
        {
          if (raceEntryLiveViewModel.Position <= eventRaceClassMainSetting.NumberOfBumpUps)
          {
            raceEntryLiveViewModel.IsBumpUp = true;
          }
          raceEntryLiveViewModel.SetLadderMainIsOdd(false);
        }

        //resort the race entries into eventRaceResultOrdinal order and clear the race lineup and race lineup flyout, then refresh
        ClearRaceLineup();
        // Reorder by position in the semi and then by descending race LID. The extra ladder spots
        // below go to the first drivers not yet flagged in this order.
        _raceEntryLiveViewModels = new ObservableCollection<RaceEntryLiveViewModel>(_raceEntryLiveViewModels.OrderBy(v => v.Position).ThenByDescending(x => x.RaceLID));

        // The extra ladder spots go, in the new order, to entries not yet flagged. For example,
        // with 2 per semi and 1 extra, the single extra spot goes to the position-3 driver of the
        // semi with the larger race LID.
        long args = eventRaceClassMainSetting.LadderAdditionalNumberOfBumpUps;
        foreach (RaceEntryLiveViewModel raceEntryLiveViewModel in _raceEntryLiveViewModels.ToArray())
        {
          if (raceEntryLiveViewModel.IsBumpUp == false)
          {
            if (args > 0)
            {
              raceEntryLiveViewModel.IsBumpUp = true;
              args--;
            }
          }
        }

        // The collection was replaced with a new instance, so the binding and the flyout source
        // are both refreshed before the final sort.
        NotifyPropertyChanged(nameof(RaceEntryLiveViewModels));
        RefreshRaceEntryLiveViewModelsFlyoutCollectionViewSource();

        // Runs last so that it sorts entries whose bump-up flags are already final.
        SortAndAssignRaceEntryLiveViewModelsByLadderMainFinalBumpUpOrder();
      }
    }

    //Summary: Causes the IsFullScreen property to be notified
    private void RefreshIsFullScreen()
    {
      // Lets bindings re-read IsFullScreen after something that affects it has changed outside its
      // setter.
      NotifyPropertyChanged(nameof(IsFullScreen));
    }

    //Summary: Searches for the driver based on the criteria
    private void SearchDriver()
    {
      // Each non-blank search term narrows the list by a case-insensitive prefix match, applied in
      // turn. If all three terms are blank, the full driver list is shown.
      List<RaceDriverViewModel> result = _allRaceDriverViewModels;
      if (!string.IsNullOrWhiteSpace(_assignDriverSearchFirstName))
      {
        result = result.Where(x => x.FirstName.ToUpper().StartsWith(_assignDriverSearchFirstName.ToUpper())).ToList();
      }
      if (!string.IsNullOrWhiteSpace(_assignDriverSearchLastName))
      {
        result = result.Where(x => x.LastName.ToUpper().StartsWith(_assignDriverSearchLastName.ToUpper())).ToList();
      }
      if (!string.IsNullOrWhiteSpace(_assignDriverSearchNickName))
      {
        // Drivers without a nickname are excluded once a nickname term is given.
        result = result.Where(x => x.NickName != null && x.NickName.ToUpper().StartsWith(_assignDriverSearchNickName.ToUpper())).ToList();
      }
      RaceDriverViewModels = new ObservableCollection<RaceDriverViewModel>(result);
    }

    //Summary: Updates the time until start if we have a valid clock
    private void ShowTimeUntilStartIfAvailable()
    {
      // The countdown is shown only when all of these hold: a race is selected, it is not
      // complete, it is not running, the timer is in time-until-start mode and the clock has text
      // to display.
      if (_currentRaceSelectionRaceViewModel != null && _currentRaceSelectionRaceViewModel.IsComplete == false && IsRaceRunning == false && TimeTableWorker.IsTimerTimeUntilStart && string.IsNullOrWhiteSpace(TimeTableWorker.ClockText) == false)
      {
        IsTimeUntilStartVisible = true;
      }
      else
      {
        IsTimeUntilStartVisible = false;
      }
    }

    //Summary: Updates the display zoom settings
    private void UpdateDisplayZoom()
    {
      // Each zoom step adds 0.05 to a base of 0.5. A zoom of 0 gives 0.5, and a zoom of 10 gives
      // 1.0. Both axes use the same value, so the proportions stay the same.
      ScaleX = 0.5f + (0.05f * ScoringEngineGlobal.DisplayZoom);
      ScaleY = 0.5f + (0.05f * ScoringEngineGlobal.DisplayZoom);
    }
    #endregion
  }
}
