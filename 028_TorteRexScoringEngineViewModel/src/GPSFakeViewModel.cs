/*
 * Simulates a transponder that moves back and forth in latitude at a fixed longitude and speed,
 * feeding one synthetic GPS record into GPSViewModel's queue each time Tick is called.
 */
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class GPSFakeViewModel
    {
        /// <summary>
        /// Furthest distance, in degrees, below the start latitude before the direction reverses.
        /// </summary>
        const double MAX_DISTANCE_LEFT = 0.001;

        private GPSViewModel _gpsViewModel;

        private long _transponderNumber;

        private double _initialLatitide;
        private double _latitude;

        private double _initialLongitude;
        private double _longitude;

        private double _speedKPH;

        /// <summary>
        /// False moves latitude down by 0.00001 per tick and true moves it up; it starts false.
        /// </summary>
        private bool _isMovingRight;

        public GPSFakeViewModel(GPSViewModel gpsViewModel, long transponderNumber, double latitude, double longitude, double speedKPH)
        {
            _gpsViewModel = gpsViewModel;
            _transponderNumber = transponderNumber;

            _initialLatitide = latitude;
            _latitude = latitude;

            _initialLongitude = longitude;
            _longitude = longitude;

            _speedKPH = speedKPH;

            _isMovingRight = false;
        }

        public long TransponderNumber
        {
            get
            {
                return _transponderNumber;
            }
        }

        /// <summary>
        /// Moves first, then checks the bounds, so latitude overshoots each limit by one step. From
        /// latitude L it drops for about 101 ticks until it is below L - 0.001, then climbs until
        /// it is above L, then drops again.
        /// </summary>
        public void Tick()
        {
            _latitude = _latitude + (0.00001 * (_isMovingRight ? 1 : -1));

            if (_latitude < _initialLatitide - MAX_DISTANCE_LEFT)
                _isMovingRight = true;

            if (_latitude > _initialLatitide)
                _isMovingRight = false;

            // One timestamp fills both the decoder and UTC time fields, with zero adjustment.
            long microSecondsUTC = TimeHelper.MicrosecondsUTCNow;

            GPSRecordViewModel gpsRecordViewModel = new GPSRecordViewModel()
            {
                BaseLinkID = 0,
                Strength = 0.0,
                BatteryPercentage = null,
                DecoderMicroseconds = microSecondsUTC,
                DecoderMicrosecondsUTCAdjustment = 0,
                MicrosecondsUTC = microSecondsUTC,
                TransponderNumber = _transponderNumber,
                Latitude = _latitude,
                Longitude = _longitude,
                AccuracyInMeters = null,
                SpeedKPH = _speedKPH
            };

            _gpsViewModel.AddFakeGPSInfoToQueue(gpsRecordViewModel);
        }
    }
}
