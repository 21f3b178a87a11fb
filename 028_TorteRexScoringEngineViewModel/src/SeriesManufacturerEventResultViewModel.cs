/*
 * Represents one result a manufacturer earned at one event in one race class. Event, timing,
 * position, points and track values are read through the linked SeriesEventResultViewModel, class
 * values through the RaceClass and driver values through the Driver. The car number, colors and
 * drop flag are held here. The parent SeriesManufacturerResultViewModel sets IsDropped while
 * choosing which results count, and reads the points and FinalPosition from these objects when
 * totaling.
 */
using System;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class SeriesManufacturerEventResultViewModel : ViewModelBase
    {
        private SeriesManufacturerResultViewModel _seriesManufacturerResultViewModel;
        private SeriesEventResultViewModel _seriesEventResultViewModel;
        private RaceClass _raceClass;
        private string _permanentNumber;
        private string _primaryColor;
        private string _secondaryColor;
        /// <summary>
        /// May be null per the constructor; each Driver property below reads it through the
        /// null-forgiving operator.
        /// </summary>
        private Driver? _driver;
        /// <summary>
        /// Set by the parent's SetDrops; a dropped result is left out of the parent's points sums
        /// and finishing-position counts.
        /// </summary>
        private bool _isDropped;

        /// <summary>
        /// The setter raises a change notice only on an actual change; SetIsDropped at the end
        /// writes the field without any notice.
        /// </summary>
        public bool IsDropped
        {
            get
            {
                return _isDropped;
            }
            set
            {
                if (_isDropped != value)
                {
                    _isDropped = value;
                    NotifyPropertyChanged(nameof(IsDropped));
                }
            }
        }

        /// <summary>
        /// The event values also drive grouping, since the parent's SetDrops groups results by
        /// EventLID together with RaceClassLID.
        /// </summary>
        public long? EventID => _seriesEventResultViewModel!.EventID;
        public long EventLID => _seriesEventResultViewModel!.EventLID;
        public string EventName => _seriesEventResultViewModel!.EventName;
        public DateTime EventStartDateTime => _seriesEventResultViewModel!.EventStartDateTime;
        public DateTime EventEndDateTime => _seriesEventResultViewModel!.EventEndDateTime;
        public long? RaceClassID => _raceClass!.ID;
        public long RaceClassLID => _raceClass!.LID;
        public string RaceClassColor => _raceClass!.Color;
        public string RaceClassName => _raceClass!.Name;

        public string PermanentNumber
        {
            get => _permanentNumber;
            set
            {
                if (_permanentNumber != value)
                {
                    _permanentNumber = value;
                    NotifyPropertyChanged(nameof(PermanentNumber));
                }
            }
        }

        public string PrimaryColor
        {
            get => _primaryColor;
            set
            {
                if (_primaryColor != value)
                {
                    _primaryColor = value;
                    NotifyPropertyChanged(nameof(PrimaryColor));
                }
            }
        }
        public string SecondaryColor
        {
            get => _secondaryColor;
            set
            {
                if (_secondaryColor != value)
                {
                    _secondaryColor = value;
                    NotifyPropertyChanged(nameof(SecondaryColor));
                }
            }
        }

        public long? DriverID => _driver!.ID;
        public long DriverLID => _driver!.LID;
        public string DriverFirstName => _driver!.FirstName;
        public string DriverLastName => _driver!.LastName;
        public string DriverNickName => _driver!.NickName;
        public string DriverTeamName => _driver!.TeamName;
        /// <summary>
        /// Position and points come from the linked event result, so they change whenever
        /// SeriesEventResultViewModel is replaced.
        /// </summary>
        public long FinalPosition => _seriesEventResultViewModel.FinalPosition;
        public long FinalPositionInSeries => _seriesEventResultViewModel.FinalPositionInSeries;
        public decimal PointsBeforeAdjustment => _seriesEventResultViewModel.PointsBeforeAdjustment;
        public decimal PointsAdjustment => _seriesEventResultViewModel.PointsAdjustment;
        public decimal PointsAfterAdjustment => _seriesEventResultViewModel.PointsAfterAdjustment;
        public string PointsAdjustmentNotes => _seriesEventResultViewModel.PointsAdjustmentNotes;
        public long TrackLID => _seriesEventResultViewModel.TrackLID;
        public string TrackName => _seriesEventResultViewModel.TrackName;

        public SeriesManufacturerResultViewModel SeriesManufacturerResultViewModel => _seriesManufacturerResultViewModel;
        public SeriesEventResultViewModel SeriesEventResultViewModel 
        { 
            get => _seriesEventResultViewModel; 
            // Replacing the linked event result changes the values read through it, so notices are
            // raised for this property and for the position, points, notes and track values listed
            // below.
            set 
            {
                if (_seriesEventResultViewModel != value)
                {
                    _seriesEventResultViewModel = value;
                    NotifyPropertyChanged(nameof(SeriesEventResultViewModel));
                    NotifyPropertyChanged(nameof(FinalPosition));
                    NotifyPropertyChanged(nameof(PointsBeforeAdjustment));
                    NotifyPropertyChanged(nameof(PointsAdjustment));
                    NotifyPropertyChanged(nameof(PointsAfterAdjustment));
                    NotifyPropertyChanged(nameof(PointsAdjustmentNotes));
                    NotifyPropertyChanged(nameof(TrackLID));
                    NotifyPropertyChanged(nameof(TrackName));
                }
            }
        }

        /// <summary>
        /// All values are stored as given; the drop flag starts false, and nothing is computed
        /// until the parent runs its drop and totals steps.
        /// </summary>
        public SeriesManufacturerEventResultViewModel(
            SeriesManufacturerResultViewModel seriesManufacturerResultViewModel,
            SeriesEventResultViewModel seriesEventResultViewModel,
            RaceClass raceClass,
            string permanentNumber,
            string primaryColor,
            string secondaryColor,
            Driver? driver)
        {
            _seriesManufacturerResultViewModel = seriesManufacturerResultViewModel;
            _seriesEventResultViewModel = seriesEventResultViewModel;
            _raceClass = raceClass;
            _permanentNumber = permanentNumber;
            _primaryColor = primaryColor;
            _secondaryColor = secondaryColor;
            _driver = driver;           
        }

        /// <summary>
        /// Writes the flag directly without raising PropertyChanged, so bound views are not told of
        /// this change.
        /// </summary>
        public void SetIsDropped(bool isDropped)
        {
            _isDropped = isDropped;
        }
    }
}
