/*
 * Draws one track GPS object as a fence on the parent view's replay map, keyed by the object's
 * LID. The drawing uses its point list and its stored color, thickness and opacity.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System.Collections.Generic;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class ReplayGPSFenceViewModel
    {
        private GPSViewModel _gpsViewModel;
        private TrackGPSObject _trackGPSObject;
        private List<TrackGPSObjectPoint> _trackGPSObjectPoints;

        public ReplayGPSFenceViewModel(GPSViewModel gpsViewModel, TrackGPSObject trackGPSObject, List<TrackGPSObjectPoint> trackGPSObjectPoints)
        {
            _gpsViewModel = gpsViewModel;
            _trackGPSObject = trackGPSObject;
            _trackGPSObjectPoints = trackGPSObjectPoints;
            // The fence is drawn as soon as the instance exists; AddUpdateGPSMap can be called
            // again later to redraw it with the same stored values and points.
            AddUpdateGPSMap();
        }

        public void AddUpdateGPSMap()
        {
            GPSMapHelper.AddUpdateGPSFenceAsync(_gpsViewModel.ReplayMap, _trackGPSObject.LID, _trackGPSObjectPoints, _trackGPSObject.Color, _trackGPSObject.Thickness, _trackGPSObject.Opacity);
        }

        /// <summary>
        /// Removal goes through the fence removal call with the same LID that the fence was added
        /// under.
        /// </summary>
        public void RemoveFromGPSMap()
        {
            GPSMapHelper.RemoveGPSFenceAsync(_gpsViewModel.ReplayMap, _trackGPSObject.LID);
        }
    }
}
