/*
 * Presents one race entry as a row of analysis data, combining the entry with the round, race and
 * race class given to the constructor. DisplayHelper formats the round, the race information and
 * the result text. When no final position is recorded, each position falls back to the entry's
 * order number. RowColor is the only writable member and the only one that raises change
 * notification.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class AnalysisRaceEntryViewModel : ViewModelBase
    {
        private string _rowColor;
        private Round _round;
        private Race _race;
        private RaceClass _raceClass;
        private RaceEntry _raceEntry;

        /// <summary>
        /// A blank stored value reads as White; notification fires only when the stored value
        /// actually changes.
        /// </summary>
        public string RowColor
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_rowColor)) { return "White"; }
                return _rowColor;
            }
            set
            {
                if (_rowColor != value)
                {
                    _rowColor = value;
                    this.NotifyPropertyChanged("RowColor");
                }
            }
        }
        /// <summary>
        /// The raw round order number, kept numeric, beside the formatted RoundDisplay text.
        /// </summary>
        public long RoundOrderNumber
        {
            get
            {
                return _round.OrderNumber;
            }
        }
        public string RoundDisplay
        {
            get
            {
                return DisplayHelper.RoundLetterTypeOrderNumberDisplay(_round);
            }

        }
        public string RaceOrderNumber
        {
            get
            {
                // Returned as text, unlike RoundOrderNumber, which stays a long.
                return _race.OrderNumber.ToString();
            }
        }
        public string RaceClassColor
        {
            get
            {
                return _raceClass.Color;
            }
        }
        public string RaceClassName
        {
            get
            {
                return _raceClass.Name;
            }
        }
        public string RaceInformation
        {
            get
            {
                return DisplayHelper.RaceInformationDisplay(_race);
            }
        }
        public long FinalPositionOverall
        {
            get
            {
                // While no overall position is recorded, the entry's order number stands in. For
                // example, an entry with OrderNumber 4 and no recorded finish reports 4 here.
                if (_raceEntry.FinalPositionOverall == null) 
                {
                    return _raceEntry.OrderNumber; 
                }

                return _raceEntry.FinalPositionOverall.Value;
            }
        }
        public long FinalPositionInClass
        {
            get
            {
                // The in-class position uses the same fallback to OrderNumber.
                if (_raceEntry.FinalPositionInClass == null) 
                {
                    return _raceEntry.OrderNumber; 
                }

                return _raceEntry.FinalPositionInClass.Value;
            }
        }
        public string Result
        {
            get
            {
                // Passes the entry's disqualified flag, completed laps and time, and the
                // did-not-start, false-start and did-not-finish flags in this fixed order; the
                // last argument is always null here.
                return TorteRex.ScoringEngine.ViewModel.Helpers.DisplayHelper.RaceResult(_raceEntry.IsDisqualified, _raceEntry.CompletedLaps, _raceEntry.CompletedTime, _raceEntry.IsDidNotStart, _raceEntry.IsFalseStart, _raceEntry.IsDidNotFinish, null);
            }
        }
        public decimal? ReactionTime
        {
            get
            {
                return _raceEntry.ReactionTime;
            }
        }
        public decimal? FinalElapsedTime
        {
            get
            {
                return _raceEntry.FinalElapsedTime;
            }
        }

        /// <summary>
        /// Takes the four model objects without null checks; only RowColor is guarded against a
        /// blank value.
        /// </summary>
        public AnalysisRaceEntryViewModel(string rowColor, Round round, Race race, RaceClass raceClass, RaceEntry raceEntry)
        {
            _rowColor = rowColor;
            _round = round;
            _race = race;
            _raceClass = raceClass;
            _raceEntry = raceEntry;
        }
    }
}
