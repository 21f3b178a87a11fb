/*
 * Holds one race slot in a seeding schedule: its class, race type, main ladder and bracket
 * position, seed numbers and driver count, all taken from the constructor. Only SeedNumbers and
 * DriversInRace have setters; every other value is read-only after construction. The display name
 * is built once by DisplayHelper.RaceInformationDisplay. Two commands change the driver count by
 * one and then ask the owning ScheduleSeedingViewModel to refresh its race view models.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
  public class SeedingRaceViewModel : ViewModelBase
  {
    /// <summary>
    /// Owner whose RefreshSeedingRaceViewModels runs after every change to the driver count made by
    /// the commands.
    /// </summary>
    private ScheduleSeedingViewModel _scheduleSeedingViewModel;

    private String _name;
    private String _information;
    private String _color;
    private Int64 _raceClassLID;
    private String _raceName;
    private RaceType _raceType;
    /// <summary>
    /// The main ladder and bracket fields may each be null; they are stored exactly as passed and
    /// never changed afterward.
    /// </summary>
    private String _mainLetter;
    private Int64? _mainLadderFraction;
    private Boolean? _mainLadderIsOdd;
    private BracketRoundType? _bracketRoundType;
    private Int64? _bracketRoundOrderNumber;
    private Int64? _bracketRaceOrderNumber;
    /// <summary>
    /// The winners-next and losers-next triples (round type, round order, race order) each locate
    /// another bracket race by value, not by reference.
    /// </summary>
    private BracketRoundType? _bracketWinnersNextBracketRoundType;
    private Int64? _bracketWinnersNextBracketRoundOrderNumber;
    private Int64? _bracketWinnersNextBracketRaceOrderNumber;
    private BracketRoundType? _bracketLosersNextBracketRoundType;
    private Int64? _bracketLosersNextBracketRoundOrderNumber;
    private Int64? _bracketLosersNextBracketRaceOrderNumber;
    private List<Int64> _seedNumbers;
    private Int64 _raceClassOrderNumber;
    private Int64 _driversInRace;

    private CommandStub _addDriverToRaceCommand;
    private CommandStub _removeDriverFromRaceCommand;

    public Int64 RaceClassLID { get { return _raceClassLID; } }
    public String RaceName { get { return _raceName; } }
    public String MainLetter { get { return _mainLetter; } }
    public Int64? MainLadderFraction { get { return _mainLadderFraction; } }
    public Boolean? MainLadderIsOdd { get { return _mainLadderIsOdd; } }
    public BracketRoundType? BracketRoundType { get { return _bracketRoundType; } }
    public Int64? BracketRoundOrderNumber { get { return _bracketRoundOrderNumber; } }
    public Int64? BracketRaceOrderNumber { get { return _bracketRaceOrderNumber; } }
    public BracketRoundType? BracketWinnersNextBracketRoundType { get { return _bracketWinnersNextBracketRoundType; } }
    public Int64? BracketWinnersNextBracketRoundOrderNumber { get { return _bracketWinnersNextBracketRoundOrderNumber; } }
    public Int64? BracketWinnersNextBracketRaceOrderNumber { get { return _bracketWinnersNextBracketRaceOrderNumber; } }
    public BracketRoundType? BracketLosersNextBracketRoundType { get { return _bracketLosersNextBracketRoundType; } }
    public Int64? BracketLosersNextBracketRoundOrderNumber { get { return _bracketLosersNextBracketRoundOrderNumber; } }
    public Int64? BracketLosersNextBracketRaceOrderNumber { get { return _bracketLosersNextBracketRaceOrderNumber; } }
    /// <summary>
    /// Compares list references, so changing items inside the same list raises no SeedNumbers
    /// notification; only assigning a different list does.
    /// </summary>
    public List<Int64> SeedNumbers { get { return _seedNumbers; } set { if (_seedNumbers != value) { _seedNumbers = value; NotifyPropertyChanged("SeedNumbers"); } } }
    public Int64 RaceClassOrderNumber { get { return _raceClassOrderNumber; } }
    /// <summary>
    /// Raises DriversInRace only when the value actually differs.
    /// </summary>
    public Int64 DriversInRace { get { return _driversInRace; } set { if (_driversInRace != value) { _driversInRace = value; NotifyPropertyChanged("DriversInRace"); } } }

    public SeedingRaceViewModel(ScheduleSeedingViewModel scheduleSeedingViewModel, String name, String information, String color, Int64 raceClassLID, RaceType raceType, String mainLetter, Int64? mainLadderFraction, Boolean? mainLadderIsOdd, BracketRoundType? bracketRoundType, Int64? bracketRoundOrderNumber, Int64? bracketRaceOrderNumber, BracketRoundType? bracketWinnersNextBracketRoundType, Int64? bracketWinnersNextBracketRoundOrderNumber, Int64? bracketWinnersNextBracketRaceOrderNumber, BracketRoundType? bracketLosersNextBracketRoundType, Int64? bracketLosersNextBracketRoundOrderNumber, Int64? bracketLosersNextBracketRaceOrderNumber, List<Int64> seedNumbers, Int64 raceClassOrderNumber, Int64 driversInRace)
    {
      _scheduleSeedingViewModel = scheduleSeedingViewModel;

      _name = name;
      _information = information;

      _color = color;

      _raceClassLID = raceClassLID;
      _raceType = raceType;

      _mainLetter = mainLetter;
      _mainLadderFraction = mainLadderFraction;
      _mainLadderIsOdd = mainLadderIsOdd;

      _bracketRoundType = bracketRoundType;
      _bracketRoundOrderNumber = bracketRoundOrderNumber;
      _bracketRaceOrderNumber = bracketRaceOrderNumber;

      _bracketWinnersNextBracketRoundType = bracketWinnersNextBracketRoundType;
      _bracketWinnersNextBracketRoundOrderNumber = bracketWinnersNextBracketRoundOrderNumber;
      _bracketWinnersNextBracketRaceOrderNumber = bracketWinnersNextBracketRaceOrderNumber;

      _bracketLosersNextBracketRoundType = bracketLosersNextBracketRoundType;
      _bracketLosersNextBracketRoundOrderNumber = bracketLosersNextBracketRoundOrderNumber;
      _bracketLosersNextBracketRaceOrderNumber = bracketLosersNextBracketRaceOrderNumber;

      _seedNumbers = seedNumbers;
      _raceClassOrderNumber = raceClassOrderNumber;
      _driversInRace = driversInRace;

      // Computed once from the stored fields, so RaceName does not follow any later change; the
      // null, 1, null and true arguments are the same for every seeding race.
      _raceName = DisplayHelper.RaceInformationDisplay(_raceType, _mainLetter, null, 1, _mainLadderFraction, _mainLadderIsOdd, _bracketRoundType, _bracketRoundOrderNumber, _bracketRaceOrderNumber, _raceClassOrderNumber, null, true);
    }

    /// <summary>
    /// Created on first read and then reused, so the handler is attached only once.
    /// </summary>
    public ICommand AddDriverToRaceCommand
    {
      get
      {
        if (_addDriverToRaceCommand == null)
        {
          _addDriverToRaceCommand = new CommandStub();
          _addDriverToRaceCommand.OnExecuting += addDriverToRaceCommand_OnExecuting;
        }

        return _addDriverToRaceCommand;
      }
    }

    private void addDriverToRaceCommand_OnExecuting(Object parameter)
    {
      // Increments the field, not DriversInRace, so no DriversInRace notification comes from this
      // object itself; the owner's RefreshSeedingRaceViewModels runs right after.
      _driversInRace++;
      _scheduleSeedingViewModel.RefreshSeedingRaceViewModels();
    }

    public ICommand RemoveDriverFromRaceCommand
    {
      get
      {
        if (_removeDriverFromRaceCommand == null)
        {
          _removeDriverFromRaceCommand = new CommandStub();
          _removeDriverFromRaceCommand.OnExecuting += removeDriverFromRaceCommand_OnExecuting;
        }

        return _removeDriverFromRaceCommand;
      }
    }

    private void removeDriverFromRaceCommand_OnExecuting(Object parameter)
    {
      // Keeps the count at zero or above; at zero the command does nothing, not even the owner
      // refresh.
      if (_driversInRace != 0)
      {
        _driversInRace--;
        _scheduleSeedingViewModel.RefreshSeedingRaceViewModels();
      }
    }
  }
}
