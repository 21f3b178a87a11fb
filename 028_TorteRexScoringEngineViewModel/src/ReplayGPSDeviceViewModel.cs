/*
 * Places one GPS device on the parent view's replay map, keyed by its id. The position is set once
 * in the constructor and drawn immediately.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class ReplayGPSDeviceViewModel
    {
        private GPSViewModel _gpsViewModel;
        private long _id;
        private string _name;
        private double _latitude;
        private double _longitude;

        public ReplayGPSDeviceViewModel(GPSViewModel gpsViewModel, long id, string name, double latitude, double longitude)
        {
            _gpsViewModel = gpsViewModel;
            _id = id;
            _name = name;
            _latitude = latitude;
            _longitude = longitude;
            AddUpdateGPSMap();
        }

        public void AddUpdateGPSMap()
        {
            var baseLinkConnectionStatus = true;
            // A 0,0 position counts as having no base link connection. Both values must be zero,
            // so (0, 5.2) still reports connected.
            if (_latitude == 0 && _longitude == 0) baseLinkConnectionStatus = false;

            GPSMapHelper.AddUpdateGPSDeviceAsync(_gpsViewModel.ReplayMap, _id, _latitude, _longitude, baseLinkConnectionStatus);
        }

        public void RemoveFromGPSMap()
        {
            GPSMapHelper.RemoveGPSDeviceAsync(_gpsViewModel.ReplayMap, _id);
        }
    }
}
