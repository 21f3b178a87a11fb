/*
 * Groups the race slots of one bracket round with the round's type and order number, all set once
 * by the constructor and read-only afterwards.
 */
using System;
using System.Collections.ObjectModel;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class ScheduleBracketRoundViewModel 
    {
        private BracketRoundType _bracketRoundType;
        private Int64 _bracketRoundOrderNumber;
        private ObservableCollection<ScheduleBracketRaceViewModel> _scheduleBracketRaceViewModels;

        #region Properties
        public BracketRoundType BracketRoundType
        {
            get { return _bracketRoundType; }
        }

        public Int64 BracketRoundOrderNumber
        {
            get { return _bracketRoundOrderNumber; }
        }

        public ObservableCollection<ScheduleBracketRaceViewModel> ScheduleBracketRaceViewModels
        {
            get { return _scheduleBracketRaceViewModels; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// The collection is kept by reference, not copied, so items the caller adds or removes
        /// later show up in ScheduleBracketRaceViewModels and reach any bound view through the
        /// collection's change events.
        /// </summary>
        public ScheduleBracketRoundViewModel(BracketRoundType bracketRoundType, Int64 bracketRoundOrderNumber, ObservableCollection<ScheduleBracketRaceViewModel> scheduleBracketRaceViewModels)
        {
            _bracketRoundType = bracketRoundType;
            _bracketRoundOrderNumber = bracketRoundOrderNumber;
            _scheduleBracketRaceViewModels = scheduleBracketRaceViewModels;
        }
        #endregion

    }
}
