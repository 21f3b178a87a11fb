/*
 * Browser row for one race, wrapping its Race model and RaceClass, with name and color falling
 * back to the class when the race leaves them null. The editable properties IsOfficial,
 * OfficialSignature and Notes write to the Race model first. They then pass the change to
 * whichever holder of this race exists: the RaceViewModel's current selection, a matching entry in
 * RaceSelectionRaceViewModels, or, failing both, DataManager.UpdateRace directly. RefreshNotes
 * sets notes without passing them on.
 */
using System;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.EventArguments;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel
{
  public class RaceBrowserRaceViewModel : ViewModelBase
  {
    #region Fields

    private RaceViewModel _raceViewModel;
    private Race _race;
    private RaceClass _raceClass;

    #endregion Fields

    #region Properties

    public Race Race
    {
      get { return _race; }
    }

    public bool IsComplete
    {
      get
      {
        return _race.IsComplete;
      }
    }

    public long OrderNumber
    {
      get { return _race.OrderNumber; }
    }

    public string Name
    {
      // A race without its own name shows its class name.
      get { return _race.Name != null ? _race.Name : _raceClass.Name; }
    }

    public string Information
    {
      get { return DisplayHelper.RaceInformationDisplay(_race, true); }
    }

    public string Color
    {
      get { return _race.Color != null ? _race.Color : _raceClass.Color; }
    }

    public bool IsOfficial
    {
      get { return _race.IsOfficial; }
      set
      {
        // Setting the same value does nothing, so no notification, forwarding or save takes place.
        if (_race.IsOfficial != value)
        {
          _race.IsOfficial = value;
          NotifyPropertyChanged("IsOfficial");

          // Marking the race official stamps the current UTC time, and clearing it removes the
          // timestamp. OfficialUTCDateTime has no setter, so its change is raised here.
          DateTime? officialUTCDateTime = value ? DateTime.UtcNow : null;
          _race.OfficialUTCDateTime = officialUTCDateTime;
          NotifyPropertyChanged("OfficialUTCDateTime");

          // When there is no current selection, the lifted comparison is false and control falls
          // through to the selection list.
          if (_raceViewModel.CurrentRaceSelectionRaceViewModel?.RaceLID == _race.LID)
          {
            _raceViewModel.IsOfficial = value;
            _raceViewModel.OfficialUTCDateTime = officialUTCDateTime;
          }
          else
          {
            // The first selection entry with the same race ID takes the change.
            var raceSelectionRaceViewModel = _raceViewModel.RaceSelectionRaceViewModels.Where(x => x.RaceLID == _race.LID).FirstOrDefault();
            if (raceSelectionRaceViewModel != null)
            {
              raceSelectionRaceViewModel.IsOfficial = value;
              raceSelectionRaceViewModel.OfficialUTCDateTime = officialUTCDateTime;
            }
            else
            {
              // No view model holds this race, so the model is saved directly.
              ScoringEngineGlobal.DataManager.UpdateRace(_race, null);
            }
          }
        }
      }
    }

    public string OfficialSignature
    {
      get { return _race.OfficialSignature; }
      set
      {
        // Follows the same forwarding order as IsOfficial, but sets no timestamp.
        if (_race.OfficialSignature != value)
        {
          _race.OfficialSignature = value;
          NotifyPropertyChanged("OfficialSignature");

          if (_raceViewModel.CurrentRaceSelectionRaceViewModel?.RaceLID == _race.LID)
          {
            _raceViewModel.OfficialSignature = value;
          }
          else
          {
            var raceSelectionRaceViewModel = _raceViewModel.RaceSelectionRaceViewModels.Where(x => x.RaceLID == _race.LID).FirstOrDefault();
            if (raceSelectionRaceViewModel != null)
            {
              raceSelectionRaceViewModel.OfficialSignature = value;
            }
            else
            {
              ScoringEngineGlobal.DataManager.UpdateRace(_race, null);
            }
          }
        }
      }
    }

    public DateTime? OfficialUTCDateTime
    {
      get { return _race.OfficialUTCDateTime; }
    }

    public string Notes
    {
      get { return _race.Notes; }
      set
      {
        // Follows the same forwarding order as IsOfficial.
        if (_race.Notes != value)
        {
          _race.Notes = value;
          NotifyPropertyChanged("Notes");

          if (_raceViewModel.CurrentRaceSelectionRaceViewModel?.RaceLID == _race.LID)
          {
            _raceViewModel.Notes = value;
          }
          else
          {
            var raceSelectionRaceViewModel = _raceViewModel.RaceSelectionRaceViewModels.Where(x => x.RaceLID == _race.LID).FirstOrDefault();
            if (raceSelectionRaceViewModel != null)
            {
              raceSelectionRaceViewModel.Notes = value;
            }
            else
            {
              ScoringEngineGlobal.DataManager.UpdateRace(_race, null);
            }
          }
        }
      }
    }

    public RaceClassSortingType? RaceClassSortingType
    {
      get { return _race.RaceClassSortingType; }
    }

    public bool? IsUsingFinishRaceClassSorting
    {
      get { return _race.IsUsingFinishRaceClassSorting; }
    }

    public RaceClassSortingType? FinishRaceClassSortingType
    {
      get { return _race.FinishRaceClassSortingType; }
    }
    #endregion Properties

    #region Constructors

    public RaceBrowserRaceViewModel(RaceViewModel raceViewModel, Race race, RaceClass raceClass)
    {
      _raceViewModel = raceViewModel;
      _race = race;
      _raceClass = raceClass;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Unlike the Notes setter, this skips the equality check and does not forward or save. Notes
    /// pushed in from elsewhere are therefore not sent back.
    /// </summary>
    public void RefreshNotes(string notes)
    {
      _race.Notes = notes;
      NotifyPropertyChanged("Notes");
    }

    #endregion Methods
  }
}
