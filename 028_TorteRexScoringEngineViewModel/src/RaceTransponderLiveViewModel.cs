/*
 * Extends the timing engine's transponder row with a scoring-model record and an optional rental
 * color and number. It builds a display string that prefers the rental details over transponder
 * and car when either is set. The rental setters raise change notifications only when the value
 * differs.
 */
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.ViewModels;



namespace TorteRex.ScoringEngine.ViewModel
{
    public class RaceTransponderLiveViewModel : RaceTransponderViewModel
    {
        /// <summary>
        /// The driver's class transponder record this row stands for. It is a model row, so the
        /// live row holds it rather than the timing engine's base; whoever replaces it raises the
        /// change.
        /// </summary>
        private TorteRex.ScoringEngine.Model.DriverRaceClassTransponder _driverRaceClassTransponder;
        public TorteRex.ScoringEngine.Model.DriverRaceClassTransponder DriverRaceClassTransponder
        {
            get { return _driverRaceClassTransponder; }
            set { _driverRaceClassTransponder = value; }
        }

        private TorteRex.TimingEngine.Enums.TransponderRentalColor? _rentalColor;
        public TorteRex.TimingEngine.Enums.TransponderRentalColor? RentalColor
        {
            get { return _rentalColor; }
            set
            {
                // The nullable comparison is lifted, so null over null or the same value again
                // raises nothing, and bound views refresh only on real changes.
                if (_rentalColor != value)
                {
                    _rentalColor = value;
                    NotifyPropertyChanged(nameof(RentalColor));
                }
            }
        }

        private long? _rentalNumber;
        public long? RentalNumber
        {
            get { return _rentalNumber; }
            set
            {
                // Same guard as the color: an unchanged number, including null to null, sends no
                // notification.
                if (_rentalNumber != value)
                {
                    _rentalNumber = value;
                    NotifyPropertyChanged(nameof(RentalNumber));
                }
            }
        }

        public string Display
        {
            get
            {
                // Rental display wins if either part is set; a color with a null number still uses
                // the rental format and passes the null number along.
                if (_rentalColor == null && _rentalNumber == null)
                    return DisplayHelper.DriverTransponderDisplay(TransponderNumber, CarID);
                else
                    return DisplayHelper.TransponderRentalDisplay(_rentalColor, RentalNumber);
            }
        }

        public RaceTransponderLiveViewModel() : base()
        { 
            Initialize();
        }

        void Initialize()
        { }
    }
}
