/*
 * Exposes the points one position earns under one series point type, and saves each change to
 * Points through DataManager.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class SeriesPointTypePositionPointViewModel : ViewModelBase
    {
        private SeriesPointTypePositionPoint _seriesPointTypePositionPoint;

        public SeriesPointType SeriesPointType => _seriesPointTypePositionPoint.SeriesPointType;
        /// <summary>
        /// The point type and the position identify the entry, so both are read-only here.
        /// </summary>
        public long Position => _seriesPointTypePositionPoint.Position;

        /// <summary>
        /// Points is the only editable value; its setter skips equal values, then updates the
        /// model, raises a change notice and saves the model with
        /// UpdateSeriesPointTypePositionPoint.
        /// </summary>
        public decimal Points
        {
            get => _seriesPointTypePositionPoint.Points;
            set
            {
                if (_seriesPointTypePositionPoint.Points != value)
                {
                    _seriesPointTypePositionPoint.Points = value;
                    NotifyPropertyChanged(nameof(Points));
                    ScoringEngineGlobal.DataManager.UpdateSeriesPointTypePositionPoint(_seriesPointTypePositionPoint);
                }
            }
        }

        public SeriesPointTypePositionPointViewModel(SeriesPointTypePositionPoint seriesPointTypePositionPoint)
        {
            _seriesPointTypePositionPoint = seriesPointTypePositionPoint;
        }

        /// <summary>
        /// Returns the wrapped model itself.
        /// </summary>
        public SeriesPointTypePositionPoint GetSeriesPointTypePositionPoint()
        {
            return _seriesPointTypePositionPoint;
        }
    }
}
