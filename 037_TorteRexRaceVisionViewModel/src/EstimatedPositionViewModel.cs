/*
 * Wraps one LiveEstimatedPosition entry as a bindable row for an estimated standings display. The
 * constructor and UpdateRaceDriverInformation both lead into RefreshData. RefreshData copies every
 * field from the supplied entry through the property setters, so a binding is notified only for
 * values that actually changed. RowColor is computed rather than stored: it depends on the in-race
 * flag and the position change. RefreshData therefore finishes by raising its change notification,
 * so the color is re-read once both inputs are current.
 */
using TorteRex.DeviceCenter.Objects.Methods;

namespace TorteRex.RaceVision.ViewModel
{
    /// <summary>
    /// Keeps the RaceViewModel it was created with. The public underscore fields hold the same
    /// values the properties expose, so writing them directly raises no change notification.
    /// </summary>
    public class EstimatedPositionViewModel : ViewModelBase
    {
        private RaceViewModel _raceViewModel;
        public string _rowColor = null!;
        public long _driverLID;
        /// <summary>
        /// Has no public property: it is set only in RefreshData and read only by RowColor.
        /// </summary>
        public bool _isInRace;
        public int _position;
        public int _positionChange;
        public string _permanentNumber = null!;
        public string _primaryColor = null!;
        public string _secondaryColor = null!;
        public string _driverName = null!;
        public string _bestSeedingResult = null!;
        public string _points = null!;
        public string _pointBreakdown = null!;
        public string _tieBreaker = null!;
        /// <summary>
        /// Derived row color with no setter, refreshed only through UpdateRowColor. Example: in
        /// race, PositionChange -2 gives LightGreen, 0 gives Yellow and 3 gives Pink; when not in
        /// race the global live content background color is used whatever PositionChange is.
        /// </summary>
        public string RowColor
        {
            get
            {
                if (_isInRace)
                {
                    if (_positionChange == 0)
                    {
                        return "Yellow";
                    }
                    if (_positionChange < 0)
                    {
                        return "LightGreen";
                    }
                    return "Pink";
                }
                return RaceVisionGlobal.LiveContentBackgroundColor;
            }
        }
        public long DriverLID
        {
            get
            {
                return _driverLID;
            }
            set
            {
                // Equality guard used by every setter here: assigning the same value raises no
                // PropertyChanged, so a refresh with unchanged data stays quiet.
                if (_driverLID != value)
                {
                    _driverLID = value;
                    NotifyPropertyChanged("DriverLID");
                }
            }
        }
        public int Position
        {
            get
            {
                return _position;
            }
            set
            {
                if (_position != value)
                {
                    _position = value;
                    NotifyPropertyChanged("Position");
                }
            }
        }
        public int PositionChange
        {
            get
            {
                return _positionChange;
            }
            set
            {
                if (_positionChange != value)
                {
                    _positionChange = value;
                    NotifyPropertyChanged("PositionChange");
                }
            }
        }
        public string PermanentNumber
        {
            get
            {
                return _permanentNumber;
            }
            set
            {
                // The string setters compare by value with !=, so an equal string held in a
                // different instance does not notify.
                if (_permanentNumber != value)
                {
                    _permanentNumber = value;
                    NotifyPropertyChanged("PermanentNumber");
                }
            }
        }
        public string PrimaryColor
        {
            get
            {
                return _primaryColor;
            }
            set
            {
                if (_primaryColor != value)
                {
                    _primaryColor = value;
                    NotifyPropertyChanged("PrimaryColor");
                }
            }
        }
        public string SecondaryColor
        {
            get
            {
                return _secondaryColor;
            }
            set
            {
                if (_secondaryColor != value)
                {
                    _secondaryColor = value;
                    NotifyPropertyChanged("SecondaryColor");
                }
            }
        }
        public string DriverName
        {
            get
            {
                return _driverName;
            }
            set
            {
                if (_driverName != value)
                {
                    _driverName = value;
                    NotifyPropertyChanged("DriverName");
                }
            }
        }
        public string BestSeedingResult
        {
            get
            {
                return _bestSeedingResult;
            }
            set
            {
                if (_bestSeedingResult != value)
                {
                    _bestSeedingResult = value;
                    NotifyPropertyChanged("BestSeedingResult");
                }
            }
        }
        public string Points
        {
            get
            {
                return _points;
            }
            set
            {
                if (_points != value)
                {
                    _points = value;
                    NotifyPropertyChanged("Points");
                }
            }
        }
        public string PointBreakdown
        {
            get
            {
                return _pointBreakdown;
            }
            set
            {
                if (_pointBreakdown != value)
                {
                    _pointBreakdown = value;
                    NotifyPropertyChanged("PointBreakdown");
                }
            }
        }
        public string TieBreaker
        {
            get
            {
                return _tieBreaker;
            }
            set
            {
                if (_tieBreaker != value)
                {
                    _tieBreaker = value;
                    NotifyPropertyChanged("TieBreaker");
                }
            }
        }
        /// <summary>
        /// Initialize runs before RefreshData. The first RefreshData call then populates every
        /// property from the given entry and notifies RowColor.
        /// </summary>
        public EstimatedPositionViewModel(RaceViewModel raceViewModel, LiveEstimatedPosition liveEstimatedPosition) : base()
        {
            _raceViewModel = raceViewModel;
            Initialize();
            RefreshData(liveEstimatedPosition);
        }
        /// <summary>
        /// Reapplies a newer entry to this existing row, taking the same path as construction but
        /// without Initialize.
        /// </summary>
        public void UpdateRaceDriverInformation(LiveEstimatedPosition liveEstimatedPosition)
        {
            RefreshData(liveEstimatedPosition);
        }
        /// <summary>
        /// Always raises the RowColor notification with no equality check, so a recolor can be
        /// forced even when nothing else changed.
        /// </summary>
        public void UpdateRowColor()
        {
            NotifyPropertyChanged("RowColor");
        }
        private void Initialize()
        {
            _rowColor = "White";
        }
        private void RefreshData(LiveEstimatedPosition liveEstimatedPosition)
        {
            DriverLID = liveEstimatedPosition.DriverLID;
            // Assigned to the field directly because it has no property; its effect reaches the
            // view only through the UpdateRowColor call at the end.
            _isInRace = liveEstimatedPosition.IsInRace;
            Position = liveEstimatedPosition.Position;
            PositionChange = liveEstimatedPosition.PositionChange;
            PermanentNumber = liveEstimatedPosition.PermanentNumber;
            PrimaryColor = liveEstimatedPosition.PrimaryColor;
            SecondaryColor = liveEstimatedPosition.SecondaryColor;
            DriverName = liveEstimatedPosition.DriverName;
            BestSeedingResult = liveEstimatedPosition.BestSeedingResult;
            Points = liveEstimatedPosition.Points;
            PointBreakdown = liveEstimatedPosition.PointBreakdown;
            TieBreaker = liveEstimatedPosition.TieBreaker;
            // Must stay after _isInRace and PositionChange are assigned; otherwise the view would
            // read RowColor from the previous inputs.
            UpdateRowColor();
        }
    }
}
