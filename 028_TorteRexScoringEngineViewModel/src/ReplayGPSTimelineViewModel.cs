/*
 * Draws one track GPS object as a timeline line on the parent view's replay map, built from its
 * point list and the object's color, thickness and opacity. Display properties read through to the
 * wrapped object. The map entry is keyed by its LID for both adding and removing.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System.Collections.Generic;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class ReplayGPSTimelineViewModel
    {
        private GPSViewModel _gpsViewModel;
        private TrackGPSObject _trackGPSObject;
        private List<TrackGPSObjectPoint> _trackGPSObjectPoints;

        public long LID { get { return _trackGPSObject.LID; } }
        public string Name { get { return _trackGPSObject.Name; } }
        public string Color { get { return _trackGPSObject.Color; } }
        public double Thickness { get { return _trackGPSObject.Thickness; } }
        public double Opacity { get { return _trackGPSObject.Opacity; } }
        /// <summary>
        /// Returns the list passed to the constructor, not a copy.
        /// </summary>
        public List<TrackGPSObjectPoint> TrackGPSObjectPoints { get { return _trackGPSObjectPoints; } }

        public ReplayGPSTimelineViewModel(GPSViewModel gpsViewModel, TrackGPSObject trackGPSObject, List<TrackGPSObjectPoint> trackGPSObjectPoints)
        {
            _gpsViewModel = gpsViewModel;
            _trackGPSObject = trackGPSObject;
            _trackGPSObjectPoints = trackGPSObjectPoints;
            // Drawn at construction, so the timeline shows as soon as the instance exists.
            AddUpdateGPSMap();
        }

        public void AddUpdateGPSMap()
        {
            GPSMapHelper.AddUpdateGPSTimelineAsync(_gpsViewModel.ReplayMap, _trackGPSObject.LID, _trackGPSObjectPoints, _trackGPSObject.Color, _trackGPSObject.Thickness, _trackGPSObject.Opacity);
        }

        public void RemoveFromGPSMap()
        {
            GPSMapHelper.RemoveGPSTimelineAsync(_gpsViewModel.ReplayMap, _trackGPSObject.LID);
        }
    }
}
