/*
 * Presents one practice session as a row of analysis data, reading each value from the
 * PracticeSession and RaceClass passed to the constructor every time a property is read. Each lap
 * figure comes in two forms: text built by DisplayHelper.ToSecondsString, and the raw nullable
 * decimal under the Sort prefix with no formatting. RowColor is the only writable member and the
 * only one that raises change notification.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class AnalysisPracticeSessionViewModel : ViewModelBase
    {
        private string _rowColor;
        private PracticeSession _practiceSession;
        private RaceClass _raceClass;

        /// <summary>
        /// The getter falls back to "White" when the stored value is null, empty or whitespace, but
        /// the setter stores the raw value. Comparison and notification use that stored value, so
        /// setting "" over null raises a notification even though the property still reads as
        /// White.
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
        public long StartMicrosecondsUTC
        {
            get
            {
                return _practiceSession.StartMicrosecondsUTC;
            }
        }
        public string RaceClassName
        {
            get
            {
                // A null race class gives an empty name instead of an exception.
                if (_raceClass == null) { return string.Empty; }
                return _raceClass.Name;
            }
        }
        public string FastestLap
        {
            get { return DisplayHelper.ToSecondsString(_practiceSession.FastestLap); }
        }
        /// <summary>
        /// The same FastestLap value as a nullable decimal, with no text formatting, beside the
        /// string form above.
        /// </summary>
        public decimal? SortFastestLap 
        {
            get { return _practiceSession.FastestLap; }
        }
        public string AverageLap
        {
            get { return DisplayHelper.ToSecondsString(_practiceSession.AverageLap); }
        }
        public decimal? SortAverageLap
        {
            get { return _practiceSession.AverageLap; }
        }
        public string Top2Consecutive
        {
            get { return DisplayHelper.ToSecondsString(_practiceSession.Top2Consecutive); }
        }
        public decimal? SortTop2Consecutive
        {
            get { return _practiceSession.Top2Consecutive; }
        }
        public string Top3Consecutive
        {
            get { return DisplayHelper.ToSecondsString(_practiceSession.Top3Consecutive); }
        }
        public decimal? SortTop3Consecutive
        {
            get { return _practiceSession.Top3Consecutive; }
        }
        /// <summary>
        /// Reaction time and final elapsed time are passed through as raw nullable decimals and
        /// have no formatted counterpart.
        /// </summary>
        public decimal? ReactionTime
        {
            get
            {
                return _practiceSession.ReactionTime;
            }
        }
        public decimal? FinalElapsedTime
        {
            get
            {
                return _practiceSession.FinalElapsedTime;
            }
        }

        /// <summary>
        /// Stores the three arguments without checks; a blank rowColor is kept as is and read back
        /// as White.
        /// </summary>
        public AnalysisPracticeSessionViewModel(string rowColor, PracticeSession practiceSession, RaceClass raceClass)
        {
            _rowColor = rowColor;
            _practiceSession = practiceSession;
            _raceClass = raceClass;
        }
    }
}
