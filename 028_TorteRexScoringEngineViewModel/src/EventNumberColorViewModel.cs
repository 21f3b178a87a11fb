/*
 * Wraps one event number's color record for binding, exposing the number read-only and its primary
 * and secondary colors as editable values. Each real color change updates the wrapped model, saves
 * it through the DataManager at once, then raises the global number-color change.
 */
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EventNumberColorViewModel : ViewModelBase
    {
        #region Private Fields

        private EventColorsViewModel _eventColorsViewModel;

        private TorteRex.ScoringEngine.Model.EventNumberColor _eventNumberColor;

        #endregion

        #region Public Properties

        public long Number
        {
            get { return _eventNumberColor.Number; }
        }

        public string PrimaryColor
        {
            get { return _eventNumberColor.PrimaryColor; }
            set
            {
                // Equal values are ignored, so rebinding the same color neither saves nor
                // notifies; the model is updated before saving so the stored record holds the new
                // color.
                if (_eventNumberColor.PrimaryColor != value)
                {
                    _eventNumberColor.PrimaryColor = value;

                    NotifyPropertyChanged("PrimaryColor");

                    ScoringEngineGlobal.DataManager.UpdateEventNumberColor(_eventNumberColor);

                    ScoringEngineGlobal.OnEventNumberColorChange();
                }
            }
        }

        public string SecondaryColor
        {
            get { return _eventNumberColor.SecondaryColor; }
            set
            {
                if (_eventNumberColor.SecondaryColor != value)
                {
                    _eventNumberColor.SecondaryColor = value;

                    NotifyPropertyChanged("SecondaryColor");

                    ScoringEngineGlobal.DataManager.UpdateEventNumberColor(_eventNumberColor);

                    ScoringEngineGlobal.OnEventNumberColorChange();
                }
            }
        }

        #endregion

        #region Constructors

        public EventNumberColorViewModel(EventColorsViewModel eventColorsViewModel, TorteRex.ScoringEngine.Model.EventNumberColor eventNumberColor)
        {
            _eventColorsViewModel = eventColorsViewModel;
            _eventNumberColor = eventNumberColor;
        }

        #endregion

        #region Public Procedures

        /// <summary>
        /// Returns the wrapped model instance itself, so it carries every color edit made here.
        /// </summary>
        public TorteRex.ScoringEngine.Model.EventNumberColor GetEventNumberColor()
        {
            return _eventNumberColor;
        }

        #endregion
    }
}
