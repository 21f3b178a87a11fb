/*
 * Holds the display state of one slot in a bracket race grid: whether the slot shows at all, its
 * order number within the bracket, the race shown in it, and which of three connector lines to
 * draw. All values are fixed at construction and exposed read-only.
 */
using System;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class ScheduleBracketRaceViewModel
    {
        private bool _isVisible;
        private Int64 _bracketRaceOrderNumber;
        private ScheduleRaceViewModel _scheduleRaceViewModel;
        private bool _isTopToBottomLineVisible;
        private bool _isBottomToTopLineVisible;
        private bool _isStraightLineVisible;

        #region Properties
        /// <summary>
        /// True only for slots made with the second constructor.
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
        }

        public Int64 BracketRaceOrderNumber
        {
            get { return _bracketRaceOrderNumber; }
        }

        public ScheduleRaceViewModel ScheduleRaceViewModel
        {
            get { return _scheduleRaceViewModel; }
        }

        public bool IsTopToBottomLineVisible
        {
            get { return _isTopToBottomLineVisible; }
        }

        public bool IsBottomToTopLineVisible
        {
            get { return _isBottomToTopLineVisible; }
        }

        public bool IsStraightLineVisible
        {
            get { return _isStraightLineVisible; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Builds an empty slot: hidden, order number 0, no race and no connector lines, so
        /// ScheduleRaceViewModel is null here.
        /// </summary>
        public ScheduleBracketRaceViewModel()
        {
            _isVisible = false;
            _bracketRaceOrderNumber = 0;
            _scheduleRaceViewModel = null;
            _isTopToBottomLineVisible = false;
            _isBottomToTopLineVisible = false;
            _isStraightLineVisible = false;
        }

        /// <summary>
        /// Builds a shown slot. The three line flags are stored as given, and nothing stops more
        /// than one of them from being true.
        /// </summary>
        public ScheduleBracketRaceViewModel(Int64 bracketRaceOrderNumber, ScheduleRaceViewModel scheduleRaceViewModel, bool isTopToBottomLineVisible, bool isBottomToTopLineVisible, bool isStraightLineVisible)
        {
            _isVisible = true;
            _bracketRaceOrderNumber = bracketRaceOrderNumber;
            _scheduleRaceViewModel = scheduleRaceViewModel;
            _isTopToBottomLineVisible = isTopToBottomLineVisible;
            _isBottomToTopLineVisible = isBottomToTopLineVisible;
            _isStraightLineVisible = isStraightLineVisible;
        }
        #endregion

    }
}
