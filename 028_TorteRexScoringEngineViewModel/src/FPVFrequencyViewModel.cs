/*
 * Wraps one FPVFrequency model for data binding, exposing its fields as read-only properties plus
 * a combined band-and-channel label; GetFPVFrequency hands back the same model instance.
 */
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class FPVFrequencyViewModel : ViewModelBase
    {
        #region private variables

        private EventSeatsViewModel _eventSeatsViewModel;
        private FPVFrequency _fpvFrequency;

        #endregion

        #region public properties

        /// <summary>
        /// Every getter reads from the wrapped model when called, so values follow the model's
        /// current state.
        /// </summary>
        public long ID { get { return _fpvFrequency.ID; } }
        public string Band { get { return _fpvFrequency.Band; } }
        public long Channel { get { return _fpvFrequency.Channel; } }
        /// <summary>
        /// Band and channel are joined without a separator: band "R" with channel 3 gives "R3".
        /// </summary>
        public string BandPlusChannel { get { return string.Format("{0}{1}", _fpvFrequency.Band, _fpvFrequency.Channel); } }
        public long Frequency { get { return _fpvFrequency.Frequency; } }
        #endregion

        #region constructors and destructors
        public FPVFrequencyViewModel(EventSeatsViewModel eventSeatsViewModel, FPVFrequency fpvFrequency)
        {
            _eventSeatsViewModel = eventSeatsViewModel;
            _fpvFrequency = fpvFrequency;
        }

        #endregion

        public FPVFrequency GetFPVFrequency()
        {
            return _fpvFrequency;
        }
    }
}
