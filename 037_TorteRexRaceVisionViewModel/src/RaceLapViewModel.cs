/*
 * Holds one lap time for display, together with its bad, fastest or normal status and the color
 * and font weight that go with it. All values are set once in the constructor and are only read
 * afterward.
 */
namespace TorteRex.RaceVision.ViewModel
{
    public class RaceLapViewModel : ViewModelBase
    {
        private decimal _lapTimeSeconds;
        private string _color;
        private string _fontWeight;
        private bool _isNormalLap;
        private bool _isBadLap;
        private bool _isFastestLap;

        public decimal LapTimeSeconds
        {
            get { return _lapTimeSeconds; }
        }

        public string Color
        {
            get { return _color; }
        }

        public string FontWeight
        {
            get { return _fontWeight; }
        }

        public bool IsNormalLap
        {
            get { return _isNormalLap; }
        }

        public bool IsBadLap
        {
            get { return _isBadLap; }
        }

        public bool IsFastestLap
        {
            get { return _isFastestLap; }
        }

        public RaceLapViewModel(decimal lapTimeSeconds, bool isBadLap, bool isFastestLap)
        {
            _lapTimeSeconds = lapTimeSeconds;
            // A lap counts as normal only when neither flag is set. If both flags are set,
            // IsBadLap and IsFastestLap are both true and IsNormalLap is false.
            _isNormalLap = !isBadLap && !isFastestLap;
            _isBadLap = isBadLap;
            _isFastestLap = isFastestLap;

            // The bad check comes first, so a lap flagged as both bad and fastest shows Red and
            // Bold rather than Green.
            if (isBadLap)
            {
                _color = "Red";
                _fontWeight = "Bold";
            }
            else if (isFastestLap)
            {
                _color = "Green";
                _fontWeight = "Bold";
            }
            else
            {
                _color = "Black";
                _fontWeight = "Normal";
            }
        }
    }
}
