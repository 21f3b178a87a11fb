/*
 * Wraps one race class and its event setting as a selectable row in seeding, exposing the class's
 * LID, color and name straight from the model. Changes made through IsSelected notify the owning
 * ScheduleSeedingViewModel so it can update its select-all state, while SetIsSelected changes the
 * flag without that callback.
 */
using System;
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel
{
  public class SeedingRaceClassViewModel : ViewModelBase
  {
    private ScheduleSeedingViewModel _scheduleSeedingViewModel;
    private bool _isSelected;

    private RaceClass _raceClass;
    private EventRaceClassSetting _eventRaceClassSetting;

    public bool IsSelected { get { return _isSelected; } set { if (_isSelected != value) { _isSelected = value; NotifyPropertyChanged("IsSelected"); _scheduleSeedingViewModel?.UpdateClassesSelectAllState(); } } }
    public Int64 RaceClassLID { get { return _raceClass.LID; } }
    public String Color { get { return _raceClass.Color; } }
    public String Name { get { return _raceClass.Name; } }
    public EventRaceClassSetting EventRaceClassSetting { get { return _eventRaceClassSetting; } }

    public SeedingRaceClassViewModel(ScheduleSeedingViewModel scheduleSeedingViewModel, RaceClass raceClass, EventRaceClassSetting eventRaceClassSetting)
    {
      _scheduleSeedingViewModel = scheduleSeedingViewModel;

      _raceClass = raceClass;
      _eventRaceClassSetting = eventRaceClassSetting;
    }

    /// <summary>
    /// Assigns and raises IsSelected even when the value is unchanged, and never calls
    /// UpdateClassesSelectAllState, so setting many rows from the owner makes no per-row callback.
    /// </summary>
    public void SetIsSelected(Boolean isSelected)
    {
      _isSelected = isSelected;
      NotifyPropertyChanged("IsSelected");
    }
  }
}
