/*
 * Exposes one stored points entry, a round type and finishing position with the points it awards,
 * for editing in a view. Only Points can change, and its setter edits the wrapped model object in
 * place and raises change notification but saves nothing. Callers read the edited object back
 * through GetEventRoundTypePositionPoint to persist it.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EventRoundTypePositionPointViewModel : ViewModelBase
    {
        private EventRoundTypePositionPoint _eventRoundTypePositionPoint;

        public RoundType RoundType
        {
            get
            {
                return _eventRoundTypePositionPoint.RoundType;
            }
        }

        public long Position
        {
            get
            {
                return _eventRoundTypePositionPoint.Position;
            }
        }

        public decimal Points
        {
            get
            {
                return _eventRoundTypePositionPoint.Points;
            }
            set
            {
                if (_eventRoundTypePositionPoint.Points != value)
                {
                    _eventRoundTypePositionPoint.Points = value;
                    NotifyPropertyChanged("Points");
                }
            }
        }

        /// <summary>
        /// Default/constructor
        /// </summary>
        public EventRoundTypePositionPointViewModel(EventRoundTypePositionPoint eventRoundTypePositionPoint)
        {
            _eventRoundTypePositionPoint = eventRoundTypePositionPoint;
        }

        /// <summary>
        /// Returns the same instance the constructor received, including any Points edits made
        /// through this view model.
        /// </summary>
        public EventRoundTypePositionPoint GetEventRoundTypePositionPoint()
        {
            return _eventRoundTypePositionPoint;
        }
    }
}
