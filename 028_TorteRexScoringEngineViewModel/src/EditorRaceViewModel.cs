/*
 * Editor list item for a race. Most values are read straight from the Race model, and the name and
 * colour fall back to the race's RaceClass. Only ResultsLastUpdatedDateTimeUTC writes back: it
 * updates the model, saves the race and raises the global round/race change event.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.ViewModels;
using System;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EditorRaceViewModel : ViewModelBase
    {
        #region Fields

        private Race _race;
        private RaceClass _raceClass;

        #endregion

        #region Properties

        public Race Race
        {
            // Replacing the race raises change notices for IsComplete, OrderNumber, RaceName,
            // RaceInformation, RaceColor and Notes, so bound views reread those values from the
            // new race.
            get { return _race; } set { _race = value; NotifyPropertyChanged("IsComplete"); NotifyPropertyChanged("OrderNumber"); NotifyPropertyChanged("RaceName"); NotifyPropertyChanged("RaceInformation"); NotifyPropertyChanged("RaceColor"); NotifyPropertyChanged("Notes"); }
        }

        public bool IsComplete
        {
            get { return _race.IsComplete; }
        }

        public bool IsOfficial
        {
            get { return _race.IsOfficial; }
        }

        public DateTime? OfficialUTCDateTime
        {
            get { return _race.OfficialUTCDateTime; }
        }

        public string OfficialSignature
        {
            get { return _race.OfficialSignature; }
        }

        public long OrderNumber
        {
            get { return _race.OrderNumber; }
        }

        public string RaceName
        {
            // A null race name falls back to the class name; for example, an unnamed race in class
            // "Stock" shows "Stock". An empty name is kept, because ?? only checks for null.
            get { return _race.Name ?? _raceClass.Name; }
        }

        public string RaceInformation
        {
            get { return DisplayHelper.RaceInformationDisplay(_race, true); }
        }

        public string RaceColor
        {
            get { return _race.Color ?? _raceClass.Color; }
        }

        public string Notes
        {
            get { return _race.Notes; }
        }

        public DateTime? ResultsLastUpdatedDateTimeUTC
        {
            get { return _race.ResultsLastUpdatedDateTimeUTC; }
            set 
            { 
                // An equal value does nothing, so setting the same time again causes no save and
                // no global event.
                if(_race.ResultsLastUpdatedDateTimeUTC != value)
                {
                    _race.ResultsLastUpdatedDateTimeUTC = value;
                    NotifyPropertyChanged("ResultsLastUpdatedDateTimeUTC");

                    ScoringEngineGlobal.DataManager.UpdateRace(_race);

                    ScoringEngineGlobal.OnRoundRaceAddRemoveChange();
                }
            }
        }

        #endregion

        #region Constructors

        public EditorRaceViewModel(Race race, RaceClass raceClass)
        {
            _race = race;
            _raceClass = raceClass;
        }

        #endregion

    }
}
