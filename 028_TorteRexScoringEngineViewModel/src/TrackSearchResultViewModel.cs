/*
 * Wraps one Track as a selectable row in track search results and exposes its fields for binding.
 * The selection flag and the events count are kept on the wrapper, not on the track. IsActive
 * writes through to the wrapped Track, so the object returned by GetTrack reflects that change.
 */
using TorteRex.ScoringEngine.Model;
using System.ComponentModel;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class TrackSearchResultViewModel : ViewModelBase, IDataErrorInfo
    {
        private TrackViewModel _trackViewModel;
        private Track _track;
        private bool _isSelected;
        private int _eventsCount;

        /// <summary>
        /// Both LID and TrackLID return the wrapped track's LID.
        /// </summary>
        public long LID
        {
            get { return _track.LID; }
        }

        public bool IsActive
        {
            get { return _track.IsActive; }
            set
            {
                // The value is compared and written on the wrapped Track itself, and a
                // notification is raised only when it changes.
                if (_track.IsActive != value)
                {
                    _track.IsActive = value;
                    NotifyPropertyChanged("IsActive");
                }
            }
        }

        /// <summary>
        /// Selection state lives only on this wrapper, not on the Track.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        public long TrackLID
        {
            get { return _track.LID; }
        }

        public string Name
        {
            get { return _track.Name; }
        }

        public string TimeZoneID
        {
            get { return _track.TimeZoneID; }
        }

        /// <summary>
        /// Nothing in this class computes the events count. It is set from outside and raises a
        /// notification only when the value changes.
        /// </summary>
        public int EventsCount
        {
            get { return _eventsCount; }
            set
            {
                if (_eventsCount != value)
                {
                    _eventsCount = value;
                    NotifyPropertyChanged("EventsCount");
                }
            }
        }

        public TrackSearchResultViewModel(TrackViewModel trackViewModel, Track track)
        {
            _trackViewModel = trackViewModel;
            _track = track;
        }

        /// <summary>
        /// Returns the same Track instance passed to the constructor.
        /// </summary>
        public Track GetTrack()
        {
            return _track;
        }

        public string Error
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Every property name validates to an empty string, so no errors are shown.
        /// </summary>
        public string this[string propertyName]
        {
            get { return ValidateProperty(propertyName); }
        }

        public string ValidateProperty(string propertyName)
        {
            return string.Empty;
        }
    }
}
