/*
 * Wraps one track GPS object and its point list as a course drawn on the parent view's replay map.
 * Display properties read straight through to the wrapped object. The map entry is keyed by that
 * object's LID, so adding and removing both use the same LID.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System.Collections.Generic;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class ReplayGPSCourseViewModel : ViewModelBase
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

        public ReplayGPSCourseViewModel(GPSViewModel gpsViewModel, TrackGPSObject trackGPSObject, List<TrackGPSObjectPoint> trackGPSObjectPoints)
        {
            _gpsViewModel = gpsViewModel;
            _trackGPSObject = trackGPSObject;
            _trackGPSObjectPoints = trackGPSObjectPoints;
            // Drawing happens at construction, so each new instance appears on the replay map at
            // once; within this class RemoveFromGPSMap is the way to take it off.
            AddUpdateGPSMap();
        }

        public void AddUpdateGPSMap()
        {
            GPSMapHelper.AddUpdateGPSCourseAsync(_gpsViewModel.ReplayMap, _trackGPSObject.LID, _trackGPSObjectPoints, _trackGPSObject.Color, _trackGPSObject.Thickness, _trackGPSObject.Opacity);
        }

        public void RemoveFromGPSMap()
        {
            GPSMapHelper.RemoveGPSCourseAsync(_gpsViewModel.ReplayMap, _trackGPSObject.LID);
        }
    }
}
