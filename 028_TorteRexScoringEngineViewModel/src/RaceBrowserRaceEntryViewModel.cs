/*
 * Read-only display row for one race entry in the race browser. It combines the race, driver,
 * registration, entry and an optional event number color, each property working out its display
 * value on read. Result, reaction time and elapsed time stay blank until the race is complete.
 * RefreshEventNumberColor swaps the color source and raises change notifications for both color
 * properties.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
  public class RaceBrowserRaceEntryViewModel : ViewModelBase
  {
    #region Fields

    private Race _race;
    private Driver _driver;
    private EventRegistration _eventRegistration;
    private RaceEntry _raceEntry;
    private EventNumberColor _eventNumberColor;

    #endregion Fields

    #region Properties

    public string BackgroundColor
    {
      get
      {
        // An entry with zero completed laps is highlighted pink, and any other count shows white.
        if (_raceEntry.CompletedLaps == 0)
        {
          return "Pink";
        }
        return "White";
      }
    }

    public long FinalPositionOverall
    {
      get
      {
        // Falls back to the entry's order number while no final position is set. For example, a
        // null FinalPositionOverall with OrderNumber 3 gives 3.
        return _raceEntry.FinalPositionOverall != null ? _raceEntry.FinalPositionOverall.Value : _raceEntry.OrderNumber;
      }
    }

    public long FinalPositionInClass
    {
      get
      {
        return _raceEntry.FinalPositionInClass != null ? _raceEntry.FinalPositionInClass.Value : _raceEntry.OrderNumber;
      }
    }

    public long CarNumber
    {
      get { return _raceEntry.CarNumber; }
    }

    public string Number
    {
      get
      {
        if (ScoringEngineGlobal.SelectedEvent == null)
        {
          return _raceEntry.CarNumber.ToString();
        }
        else
        {
          // When the selected event uses permanent numbers, the registration's number is shown.
          // Otherwise, or when no event is selected, the race car number is shown.
          if (ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers)
          {
            return _eventRegistration.PermanentNumber;
          }
          else
          {
            return _raceEntry.CarNumber.ToString();
          }
        }
      }
    }

    public string SortNumber
    {
      get
      {
        if (ScoringEngineGlobal.SelectedEvent == null)
        {
          // Padding to five digits with zeros makes text sorting follow numeric order, so 42
          // becomes "00042". Longer numbers are left unchanged.
          return _raceEntry.CarNumber.ToString().PadLeft(5, '0');
        }
        else
        {
          if (ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers)
          {
            // A null permanent number stays null because of the null-conditional operator.
            return _eventRegistration.PermanentNumber?.PadLeft(5, '0');
          }
          else
          {
            return _raceEntry.CarNumber.ToString().PadLeft(5, '0');
          }
        }
      }
    }

    public string PrimaryColor
    {
      get
      {
        // An event-specific number color, when present, overrides the registration's own colors.
        if (_eventNumberColor != null)
        {
          return _eventNumberColor.PrimaryColor;
        }
        return _eventRegistration.PrimaryColor;
      }
    }

    public string SecondaryColor
    {
      get
      {
        if (_eventNumberColor != null)
        {
          return _eventNumberColor.SecondaryColor;
        }
        return _eventRegistration.SecondaryColor;
      }
    }

    public string DriverName
    {
      get
      {
        // Only the driver is supplied, and every other formatting option is null or false.
        return DisplayHelper.DriverNameDisplay(_driver, null, null, null, false, false, null);
      }
    }

    public string Result
    {
      get
      {
        // Results are withheld until the race is complete.
        if (!_race.IsComplete)
        {
          return string.Empty;
        }

        return DisplayHelper.RaceResult(_raceEntry.IsDisqualified, _raceEntry.CompletedLaps, _raceEntry.CompletedTime, _raceEntry.IsDidNotStart, _raceEntry.IsFalseStart, _raceEntry.IsDidNotFinish, null, true);
      }
    }

    public decimal? ReactionTime
    {
      get
      {
        if (!_race.IsComplete)
        {
          return null;
        }
        return _raceEntry.ReactionTime;
      }
    }

    public decimal? FinalElapsedTime
    {
      get
      {
        if (!_race.IsComplete)
        {
          return null;
        }
        return _raceEntry.FinalElapsedTime;
      }
    }

    #endregion Properties

    #region Constructors

    public RaceBrowserRaceEntryViewModel(Race race, Driver driver, EventRegistration eventRegistration, RaceEntry raceEntry, EventNumberColor eventNumberColor)
    {
      _race = race;
      _driver = driver;
      _eventRegistration = eventRegistration;
      _raceEntry = raceEntry;
      _eventNumberColor = eventNumberColor;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Only the two color properties depend on this field, so only they are notified.
    /// </summary>
    public void RefreshEventNumberColor(EventNumberColor eventNumberColor)
    {
      _eventNumberColor = eventNumberColor;
      NotifyPropertyChanged("PrimaryColor");
      NotifyPropertyChanged("SecondaryColor");
    }

    #endregion Methods
  }
}
