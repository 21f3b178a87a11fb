/*
 * Holds one practice lap for display: whether it was valid, its lap number, its time in seconds
 * and a pace string. The constructor sets all four, and the properties have no setters, so a lap
 * in a list never changes after it is created.
 */
namespace TorteRex.RaceVision.ViewModel
{
    public class PracticeLapViewModel : ViewModelBase
    {
        bool _isValidLap;
        public bool IsValidLap
        {
            get { return _isValidLap; }
        }

        long _lapNumber;
        public long LapNumber
        {
            get { return _lapNumber; }
        }

        decimal _lapTimeSeconds;
        public decimal LapTimeSeconds
        {
            get { return _lapTimeSeconds; }
        }

        string _pace;
        public string Pace
        {
            get { return _pace; }
        }

        public PracticeLapViewModel(
            bool isValidLap,
            long lapNumber,
            decimal lapTimeSeconds,
            string pace)
        {
            _isValidLap = isValidLap;
            _lapNumber = lapNumber;
            _lapTimeSeconds = lapTimeSeconds;
            _pace = pace;
        }
    }
}
