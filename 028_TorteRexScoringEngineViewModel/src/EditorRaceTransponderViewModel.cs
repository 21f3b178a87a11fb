/*
 * Wraps a race transponder for the editor. Its type, number and car ID are read straight from the
 * model, while a colour and a label are computed once in Initialize. By default the label is the
 * driver transponder display. When the transponder is registered as a rental for its type and
 * number, the rental display replaces that label.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class EditorRaceTransponderViewModel : ViewModelBase
    {
        #region Fields

        private RaceTransponder _raceTransponder;

        private TransponderRentalColor? _transponderColor;
        private string _transponderDisplay;

        #endregion



        #region Properties

        public TorteRex.TimingEngine.Enums.TransponderType TransponderType
        {
            get { return _raceTransponder.Type; }
        }

        public TransponderRentalColor? TransponderColor
        {
            get { return _transponderColor; }
        }

        public long TransponderNumber
        {
            get { return _raceTransponder.TransponderNumber; }
        }

        public long? CarID
        {
            get { return _raceTransponder.CarID; }
        }

        public string TransponderDisplay
        {
            get { return _transponderDisplay; }
        }



        #endregion
        #region Constructors

        public EditorRaceTransponderViewModel(RaceTransponder raceTransponder)
        {
            _raceTransponder = raceTransponder;

            Initialize();
        }

        #endregion
        #region Methods

        public void Initialize()
        {
            // With no track selected, neither the label nor the colour is set, so
            // TransponderDisplay and TransponderColor stay null.
            if (ScoringEngineGlobal.SelectedTrack == null)
            {
                return;
            }

            _transponderDisplay = DisplayHelper.DriverTransponderDisplay(_raceTransponder.TransponderNumber, _raceTransponder.CarID);

            TransponderRental transponderRental = ScoringEngineGlobal.DataManager.GetTransponderRentalByTypeTransponderNumber(_raceTransponder.Type, _raceTransponder.TransponderNumber);

            // A rental match supplies the colour and overrides the default label, so a rental
            // transponder is shown by its rental colour and number instead of its transponder
            // number.
            if (transponderRental != null)
            {
                _transponderColor = transponderRental.Color;
                _transponderDisplay = DisplayHelper.TransponderRentalDisplay(transponderRental.Color, transponderRental.Number);
            }
        }

        #endregion
    }
}
