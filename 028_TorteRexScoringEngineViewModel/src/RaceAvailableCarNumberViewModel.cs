/*
 * Represents one car number that can be offered to a race entry. Running ChangeCarNumberCommand
 * assigns that number to the entry, unless racing has already started, in which case an error
 * message is shown instead. After a successful change, a race edit change is raised for the
 * entry's race.
 */
using System.Windows.Input;
using TorteRex.ScoringEngine.ViewModel.EventArguments;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
  public class RaceAvailableCarNumberViewModel
  {
    #region Fields

    private RaceEntryLiveViewModel _raceEntryLiveViewModel;
    private long _carNumber;
    private CommandStub _changeCarNumberCommand;

    #endregion Fields

    #region Properties

    public long CarNumber
    {
      get { return _carNumber; }
    }

    #endregion Properties

    #region Constructors

    public RaceAvailableCarNumberViewModel(long carNumber, RaceEntryLiveViewModel raceEntryLiveViewModel)
    {
      _carNumber = carNumber;
      _raceEntryLiveViewModel = raceEntryLiveViewModel;
    }

    #endregion Constructors

    #region Command Handlers

    /// <summary>
    /// The command is created on the first get and cached, so its handler is attached only once no
    /// matter how often the property is read.
    /// </summary>
    public ICommand ChangeCarNumberCommand
    {
      get
      {
        if (_changeCarNumberCommand == null)
        {
          _changeCarNumberCommand = new CommandStub();
          _changeCarNumberCommand.OnExecuting += changeCarNumberCommand_OnExecuting;
        }
        return _changeCarNumberCommand;
      }
    }

    private void changeCarNumberCommand_OnExecuting(object parameter)
    {
      // Numbers are locked once racing starts. The message wording uses the configured vehicle
      // type.
      if (_raceEntryLiveViewModel.IsRacingStarted)
      {
        ScoringEngineGlobal.ShowErrorMessage($"Change {DisplayHelper.VehicleTypeDisplay(true, false)} Number To", $"A {DisplayHelper.VehicleTypeDisplay(false, false)} number can not be changed after the race starts");
      }
      else
      {
        _raceEntryLiveViewModel.UpdateCarNumber(_carNumber);
        // Raised after the update so that listeners see the new number for this race.
        ScoringEngineGlobal.OnRaceEditChange(_raceEntryLiveViewModel.RaceLID);
      }
    }

    #endregion Command Handlers
  }
}
