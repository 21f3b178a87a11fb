/*
 * Presents one event's place in a series. It wraps a SeriesEvent and, on construction, looks up
 * the linked Event by EventLID and then that event's Track through
 * ScoringEngineGlobal.DataManager. Each editable setting writes to the wrapped model, raises a
 * change notice and saves the model with UpdateSeriesEvent. The drop, point source, positions
 * counted and multiplier settings also ask the attached SeriesViewModel to recompute series
 * results, so AttachSeriesViewModel must be called first for those edits to reach the standings.
 */
using System;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class SeriesEventViewModel : ViewModelBase
    {
        private SeriesViewModel _seriesViewModel;
        private SeriesEvent _seriesEvent;
        /// <summary>
        /// Both stay null when the lookups find nothing, and the display properties below then fall
        /// back to placeholder values.
        /// </summary>
        private Track? _track;
        private Event? _event;

        public long? EventID => _event!.ID;

        public long SeasonRoundNumber
        {
            get => _seriesEvent.SeasonRoundNumber;
            set
            {
                if (_seriesEvent.SeasonRoundNumber != value)
                {
                    _seriesEvent.SeasonRoundNumber = value;
                    NotifyPropertyChanged(nameof(SeasonRoundNumber));
                    // The round number is saved but, unlike the scoring settings below, does not
                    // trigger a results refresh.
                    ScoringEngineGlobal.DataManager.UpdateSeriesEvent(_seriesEvent);
                }
            }
        }

        public long TrackLID => _track!.LID;
        public long EventLID => _event!.LID;
        /// <summary>
        /// Names and dates read "N/A" or today's date when no event or track was loaded, so bound
        /// views still have something to show.
        /// </summary>
        public string TrackName => _track == null ? "N/A" : _track.Name;
        public string EventName => _event == null ? "N/A" : _event.Name;
        public DateTime StartDateTime => _event == null ? DateTime.Today : _event.StartDateTime;
        public DateTime EndDateTime => _event == null ? DateTime.Today : _event.EndDateTime;
        public bool IsComplete => _event?.IsComplete ?? false;

        public bool IsDropAllowed
        {
            get => _seriesEvent.IsDropAllowed;
            set
            {
                if (_seriesEvent.IsDropAllowed != value)
                {
                    _seriesEvent.IsDropAllowed = value;
                    NotifyPropertyChanged(nameof(IsDropAllowed));
                    ScoringEngineGlobal.DataManager.UpdateSeriesEvent(_seriesEvent);
                    
                    // Null-conditional call: before AttachSeriesViewModel runs, the change is
                    // still saved but the standings are not recomputed.
                    _seriesViewModel?.RefreshSeriesResults();
                }
            }
        }

        public SeriesEventPointSourceType PointSourceType
        {
            get => _seriesEvent.PointSourceType;
            set
            {
                if (_seriesEvent.PointSourceType != value)
                {
                    _seriesEvent.PointSourceType = value;
                    NotifyPropertyChanged(nameof(PointSourceType));
                    ScoringEngineGlobal.DataManager.UpdateSeriesEvent(_seriesEvent);

                    _seriesViewModel?.RefreshSeriesResults();
                }
            }
        }

        public SeriesEventPositionsCountedType PositionsCountedType
        {
            get => _seriesEvent.PositionsCountedType;
            set
            {
                if (_seriesEvent.PositionsCountedType != value)
                {
                    _seriesEvent.PositionsCountedType = value;
                    NotifyPropertyChanged(nameof(PositionsCountedType));
                    ScoringEngineGlobal.DataManager.UpdateSeriesEvent(_seriesEvent);

                    _seriesViewModel?.RefreshSeriesResults();
                }
            }
        }

        public long PointMultiplier
        {
            get => _seriesEvent.PointMultiplier;
            set
            {
                if (_seriesEvent.PointMultiplier != value)
                {
                    _seriesEvent.PointMultiplier = value;
                    NotifyPropertyChanged(nameof(PointMultiplier));
                    ScoringEngineGlobal.DataManager.UpdateSeriesEvent(_seriesEvent);

                    _seriesViewModel?.RefreshSeriesResults();
                }
            }
        }

        public SeriesEventViewModel(SeriesEvent seriesEvent)
        {
            _seriesEvent = seriesEvent;

            LoadSeriesEvent();
       }

        public void AttachSeriesViewModel(SeriesViewModel seriesViewModel)
        {
            _seriesViewModel = seriesViewModel;
        }

        /// <summary>
        /// Returns the wrapped model itself, so edits made through this view model are visible to
        /// the caller.
        /// </summary>
        public SeriesEvent GetSeriesEvent()
        {
            return _seriesEvent;
        }

        private void LoadSeriesEvent()
        {
            if (_seriesEvent != null)
            {
                // The track lookup needs the event's TrackLID, so it runs only after an event is
                // found; a null SeriesEvent leaves both unset.
                _event = ScoringEngineGlobal.DataManager.GetEvent(_seriesEvent.EventLID);
                if (_event != null)
                {
                    _track = ScoringEngineGlobal.DataManager.GetTrack(_event.TrackLID);
                }
            }
        }
    }
}
