/*
 * Tracks one manufacturer's series standing during a live event, reading its figures from a
 * SeriesManufacturerResultViewModel. StampStartingPositionAndPriorPoints records the baseline
 * position and the points total without the current event. RefreshLiveData then swaps live
 * per-driver event results into the manufacturer's event results, recalculates drops and points,
 * and records whether any live result matched. After positions are updated elsewhere,
 * RefreshPositionChange computes the movement that RowColor shows, and
 * SeasonManufacturerPointsDataDetail packages the figures as strings.
 */
using TorteRex.Broadcasting.Objects.Methods.SendSeasonPointsData;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses
{
    public class SeriesManufacturerEstimatedPositionViewModel : ViewModelBase
    {
        private bool _isVisible;
        private long _startingPosition;
        private long _positionChange;
        private decimal? _priorPoints;
        private SeriesManufacturerResultViewModel _seriesManufacturerResultViewModel;
        /// <summary>
        /// True only when the latest RefreshLiveData call matched at least one driver result;
        /// RowColor depends on it.
        /// </summary>
        private bool _isLive;
        private int _stackingPosition;
        private SeasonManufacturerPointsDataDetail _seasonManufacturerPointsDataDetail;

        public bool IsVisible { get { return _isVisible; } }
        public string RowColor
        {
            get
            {
                // This uses the same sign rules as the driver view. For example, a change from 2nd
                // to 1st gives -1 and LightGreen; no movement gives Yellow.
                if (_isLive)
                {
                    if (_positionChange == 0) { return "Yellow"; }
                    if (_positionChange < 0) { return "LightGreen"; }
                    return "Pink";
                }
                return "Transparent";
            }
        }
        public int StackingPosition
        {
            get
            {
                return _stackingPosition;
            }
            set
            {
                if (_stackingPosition != value)
                {
                    _stackingPosition = value;
                }
            }
        }
        public long Position { get { return _seriesManufacturerResultViewModel.Position; } }
        public long PositionChange { get { return _positionChange; } }
        public long? GlobalChassisManufacturerID { get { return _seriesManufacturerResultViewModel.GlobalChassisManufacturerID; } }
        public string GlobalChassisManufacturerName { get { return _seriesManufacturerResultViewModel.GlobalChassisManufacturerName; } }
        public long? GlobalManufacturerID { get { return _seriesManufacturerResultViewModel.GlobalManufacturerID; } }
        public string GlobalManufacturerName { get { return _seriesManufacturerResultViewModel.GlobalManufacturerName; } }
        public decimal? PriorPointsEventsTotalAfterAdjustments { get { return _priorPoints; } }
        public decimal? Points { get { return _seriesManufacturerResultViewModel.Points; } }
        public string PositionCountList {  get { return _seriesManufacturerResultViewModel.PositionCountList; } }
        public long BestFinishSumInLastEvent { get { return _seriesManufacturerResultViewModel.BestFinishSumInLastEvent; } }
        public string TieBreakerDisplay { get { return _seriesManufacturerResultViewModel.TieBreakerDisplay; } }
        public string Debug1 { get
            {
                // Returns the adjusted points of the first non-dropped event result with the event
                // and class values shown, or null when no such result exists.
                SeriesManufacturerEventResultViewModel seriesManufacturerEventResultViewModel = _seriesManufacturerResultViewModel.SeriesManufacturerEventResultViewModels.Where(x => x.EventLID == 38 && x.RaceClassLID == 2 && x.IsDropped == false).FirstOrDefault();
                if(seriesManufacturerEventResultViewModel == null)
                {
                    return null;
                }
                return seriesManufacturerEventResultViewModel.PointsAfterAdjustment.ToString();
                
            }
        }
        public string Debug2 { get
            {
                // Same as Debug1, but for the other class value shown.
                SeriesManufacturerEventResultViewModel seriesManufacturerEventResultViewModel = _seriesManufacturerResultViewModel.SeriesManufacturerEventResultViewModels.Where(x => x.EventLID == 38 && x.RaceClassLID == 3 && x.IsDropped == false).FirstOrDefault();
                if (seriesManufacturerEventResultViewModel == null)
                {
                    return null;
                }
                return seriesManufacturerEventResultViewModel.PointsAfterAdjustment.ToString();

            }
        }
        public SeriesManufacturerResultViewModel SeriesManufacturerResultViewModel { get { return _seriesManufacturerResultViewModel; } }

        public SeasonManufacturerPointsDataDetail SeasonManufacturerPointsDataDetail
        {
            get
            {
                // Each read overwrites and returns the same shared object. The short name and
                // colour are always empty, and a null manufacturer ID or null points value becomes
                // an empty string.
                _seasonManufacturerPointsDataDetail.position = Position.ToString();
                _seasonManufacturerPointsDataDetail.positionChange = PositionChange.ToString();
                _seasonManufacturerPointsDataDetail.manufacturerID = _seriesManufacturerResultViewModel.GlobalManufacturerID.ToString();
                _seasonManufacturerPointsDataDetail.manufacturerName = _seriesManufacturerResultViewModel.GlobalManufacturerName;
                _seasonManufacturerPointsDataDetail.manufacturerShortName = string.Empty;
                _seasonManufacturerPointsDataDetail.manufacturerColor = string.Empty;
                _seasonManufacturerPointsDataDetail.currentSeasonPointsTotal = PriorPointsEventsTotalAfterAdjustments.ToString();
                _seasonManufacturerPointsDataDetail.projectedSeasonPoints = Points.ToString();
                return _seasonManufacturerPointsDataDetail;
            }
        }

        public SeriesManufacturerEstimatedPositionViewModel(SeriesManufacturerResultViewModel seriesManufacturerResultViewModel)
        {
            _seriesManufacturerResultViewModel = seriesManufacturerResultViewModel;
            _isVisible = true;
            _seasonManufacturerPointsDataDetail = new SeasonManufacturerPointsDataDetail();
        }

        public void StampStartingPositionAndPriorPoints(long? currentEventLID)
        {
            _startingPosition = _seriesManufacturerResultViewModel.Position;
            NotifyPropertyChanged("PositionChange");
            NotifyPropertyChanged("RowColor");
            // Prior points exclude the current event, so the gap between this value and Points is
            // the live contribution. The value is fixed at stamp time.
            _priorPoints = (decimal)_seriesManufacturerResultViewModel.CalculatePointsWithoutCurrentEvent(currentEventLID);
        }

        public void RefreshLiveData(List<SeriesEventResultViewModel> seriesEventResultViewModels, long isUsedPerEventPerClassCount)
        {
            bool isLiveChanged = false;
            // Every incoming result is compared with every manufacturer event result, so the cost
            // is the product of the two counts.
            foreach (SeriesEventResultViewModel seriesEventResultViewModel in seriesEventResultViewModels)
            {
                foreach (SeriesManufacturerEventResultViewModel x in _seriesManufacturerResultViewModel.SeriesManufacturerEventResultViewModels)
                {
                    // A match requires the same event, driver and class. The manufacturer entry is
                    // repointed to the new object, so the totals computed below read the live
                    // figures.
                    if(x.SeriesEventResultViewModel.EventLID == seriesEventResultViewModel.EventLID && x.SeriesEventResultViewModel.DriverLID == seriesEventResultViewModel.DriverLID && x.SeriesEventResultViewModel.RaceClassLID == seriesEventResultViewModel.RaceClassLID)
                    {
                        x.SeriesEventResultViewModel = seriesEventResultViewModel;
                        isLiveChanged = true;
                    }
                }
            }
            // An empty input list, or one with no matches, sets this to false, and RowColor
            // returns Transparent.
            _isLive = isLiveChanged;
            NotifyPropertyChanged("RowColor");
            // Drops must be set before points are calculated, so the totals use drop flags that
            // account for the swapped-in results.
            _seriesManufacturerResultViewModel.SetDrops(isUsedPerEventPerClassCount);
            _seriesManufacturerResultViewModel.CalculatePointsAndInMemoryTotals();
            NotifyPropertyChanged("Debug1");
            NotifyPropertyChanged("Debug2");

        }

        public long GetLargestPositionFinish() 
        { 
            return _seriesManufacturerResultViewModel.GetLargestPositionFinish();
        }

        public void CalculateTieBreakers(long largestPointFinish, List<RaceClass> raceClassesToUse)
        { 
            _seriesManufacturerResultViewModel.CalculateTieBreakers(largestPointFinish, raceClassesToUse);
        }

        public void RefreshPoints()
        {
            NotifyPropertyChanged("Points");
        }
        public void RefreshPositionChange()
        {
            // For example, starting position 3 and current position 3 give 0, which RowColor shows
            // as Yellow while live.
            _positionChange = _seriesManufacturerResultViewModel.Position - _startingPosition;
            NotifyPropertyChanged("PositionChange");
            NotifyPropertyChanged("RowColor");
        }
    }
}
