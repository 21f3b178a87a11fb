/*
 * Holds a manufacturer's standing in a series, built from the per-event results in
 * SeriesManufacturerEventResultViewModels. Scoring runs in order. SetDrops marks which results
 * count. CalculatePointsAndInMemoryTotals sums the undropped results and rebuilds the
 * finishing-position counts. GetLargestPositionFinish reads the deepest finish, and
 * CalculateTieBreakers turns the counts into a comparable string and a last-event sum. The counts
 * dictionary and the last-event sum are shared between these steps, so CalculateTieBreakers needs
 * a fresh totals pass before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel
{
    public class SeriesManufacturerResultViewModel : ViewModelBase
    {
        private SeriesViewModel _seriesViewModel;
        private GlobalManufacturer? _globalManufacturer;
        private GlobalChassisManufacturer? _globalChassisManufacturer;
        private List<SeriesManufacturerEventResultViewModel> _seriesManufacturerEventResultViewModels;
        private long _position;
        private decimal _points;
        private decimal _pointAdjustments;

        #region Tie Breakers Working Variables

        /// <summary>
        /// Maps a final position to how many undropped results finished there; for example, finals
        /// 1, 1 and 3 give {1: 2, 3: 1}. It stays null until the first totals pass.
        /// </summary>
        private Dictionary<long, long>? _finishingPositionTotals;

        #endregion

        public long? GlobalChassisManufacturerID => _globalChassisManufacturer?.ID;
        public string? GlobalChassisManufacturerName => _globalChassisManufacturer?.Name;
        public long? GlobalManufacturerID => _globalManufacturer?.ID;
        public string? GlobalManufacturerName => _globalManufacturer?.Name;
        /// <summary>
        /// Nothing in this class computes the position; callers assign it.
        /// </summary>
        public long Position 
        { 
            get => _position;
            set
            {
                if (_position != value)
                {
                    _position = value;
                    NotifyPropertyChanged(nameof(Position));
                }
            }
        }
        public decimal Points 
        {
            get => _points;
            set
            {
                if (_points != value)
                {
                    _points = value;
                    NotifyPropertyChanged(nameof(Points));
                }
            }
        }
        public decimal PointAdjustments
        {
            get => _pointAdjustments;
            set
            {
                if (_pointAdjustments != value)
                {
                    _pointAdjustments = value;
                    NotifyPropertyChanged(nameof(PointAdjustments));
                }
            }
        }

        #region Tie Breaker Variables

        private string? _positionCountList;
        private long _bestFinishSumInLastEvent;
        private string? _tieBreakerDisplay;        

        public string TieBreakerDisplay 
        {
            get => _tieBreakerDisplay;
            set
            {
                if (_tieBreakerDisplay != value)
                {
                    _tieBreakerDisplay = value;
                    NotifyPropertyChanged(nameof(TieBreakerDisplay));
                }
            }
        }

        public string PositionCountList => _positionCountList;
        public long BestFinishSumInLastEvent => _bestFinishSumInLastEvent;

        #endregion

        public List<SeriesManufacturerEventResultViewModel> SeriesManufacturerEventResultViewModels 
        { 
            get => _seriesManufacturerEventResultViewModels;
            set
            {
                if (_seriesManufacturerEventResultViewModels != value)
                {
                    _seriesManufacturerEventResultViewModels = value;
                    NotifyPropertyChanged(nameof(SeriesManufacturerEventResultViewModels));
                }
            }
        }

        public SeriesManufacturerResultViewModel(
            GlobalManufacturer? globalManufacturer,
            GlobalChassisManufacturer? globalChassisManufacturer)
        {
            _globalManufacturer = globalManufacturer;
            _globalChassisManufacturer = globalChassisManufacturer;

            Initialize();
        }
        public void AttachSeriesViewModel(SeriesViewModel seriesViewModel)
        {
            _seriesViewModel = seriesViewModel;
        }

        /// <summary>
        /// Within each event and race class, results are ranked by PointsAfterAdjustment, highest
        /// first, and only the first isUsedPerEventPerClassCount stay counted. For example, a count
        /// of 2 with points 10, 8 and 5 drops the 5. The sort is stable, so equal points keep their
        /// list order, and a count of zero or less drops every result.
        /// </summary>
        public void SetDrops(long isUsedPerEventPerClassCount)
        {
            List<long> distinctEventLIDs = _seriesManufacturerEventResultViewModels.Select(x => x.EventLID).Distinct().ToList();
            // Every event is crossed with every class seen anywhere, so a pair with no results
            // just yields an empty list.
            List<long> distinctRaceClassLIDs = _seriesManufacturerEventResultViewModels.Select(x => x.RaceClassLID).Distinct().ToList();

            foreach (long distinctEventLID in distinctEventLIDs)
            {
                foreach (long distinctRaceClassLID in distinctRaceClassLIDs)
                {
                    List<SeriesManufacturerEventResultViewModel> seriesManufacturerEventResultViewModels = _seriesManufacturerEventResultViewModels.Where(x => x.EventLID == distinctEventLID && x.RaceClassLID == distinctRaceClassLID).ToList<SeriesManufacturerEventResultViewModel>();
                    seriesManufacturerEventResultViewModels = seriesManufacturerEventResultViewModels.OrderByDescending(x => x.PointsAfterAdjustment).ToList();

                    for (int i = 0; i < seriesManufacturerEventResultViewModels.Count; i++)
                    {
                        if (i < isUsedPerEventPerClassCount)
                        {
                            seriesManufacturerEventResultViewModels[i].IsDropped = false;
                        }
                        else
                        {
                            seriesManufacturerEventResultViewModels[i].IsDropped = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sums only undropped results, so SetDrops must run first for drops to affect the total;
        /// both sums start from zero, which is also the result for an empty list.
        /// </summary>
        public void CalculatePointsAndInMemoryTotals()
        {
            decimal points = 0;
            decimal pointAdjustments = 0;

            foreach (SeriesManufacturerEventResultViewModel seriesManufacturerEventResultViewModel in _seriesManufacturerEventResultViewModels)
            {
                if (seriesManufacturerEventResultViewModel.IsDropped == false)
                {
                    points += seriesManufacturerEventResultViewModel.PointsAfterAdjustment;
                    pointAdjustments += seriesManufacturerEventResultViewModel.PointsAdjustment;
                }
            }

            this.Points = points;
            this.PointAdjustments = pointAdjustments;

            // The counts are rebuilt from the same drop flags right after the sums, which keeps
            // both views of the results in step.
            CalculateInMemoryTotals();
        }

        public void CalculateInMemoryTotals()
        {
            _finishingPositionTotals = new Dictionary<long, long>();
            // The last-event sum is reset here and not in CalculateTieBreakers, which only adds to
            // it, so each tie-breaker pass must follow a fresh call to this method.
            _bestFinishSumInLastEvent = 0;

            foreach (SeriesManufacturerEventResultViewModel seriesManufacturerEventResultViewModel in this.SeriesManufacturerEventResultViewModels)
            {
                if (seriesManufacturerEventResultViewModel.IsDropped == false)
                {
                    if (_finishingPositionTotals.ContainsKey(seriesManufacturerEventResultViewModel.FinalPosition) == true)
                    {
                        _finishingPositionTotals[seriesManufacturerEventResultViewModel.FinalPosition]++;
                    }
                    else
                    {
                        _finishingPositionTotals.Add(seriesManufacturerEventResultViewModel.FinalPosition, 1);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the highest recorded position, ignoring keys equal to long.MaxValue or
        /// int.MaxValue. It returns 0 before any totals pass, when there are no results, or when
        /// only those keys exist. For example, keys 1, 4 and long.MaxValue give 4.
        /// </summary>
        public long GetLargestPositionFinish()
        {
            if (_finishingPositionTotals == null)
            {
                return 0;
            }

            if (_finishingPositionTotals.Count == 0)
            {
                return 0;
            }

            return _finishingPositionTotals.Where(x => x.Key != long.MaxValue && x.Key != int.MaxValue).Select(x => x.Key).DefaultIfEmpty(0).Max();
        }

        /// <summary>
        /// Reads the counts dictionary without a null check, so a totals pass must come first; the
        /// position string, display list and last-event sum are all rebuilt from it here.
        /// </summary>
        public void CalculateTieBreakers(long largestPositionFinish, List<RaceClass> raceClassesToUse)
        {
            this._positionCountList = string.Empty;
            string positionCountDisplayList = "[";
            // Each count is zero-padded to the digit width of long.MaxValue, so the strings
            // have equal length and compare in order. With counts P1=3, P2=0, each position
            // takes that many characters, e.g. "...03" then "...00".
            int padding = long.MaxValue.ToString().Length;
            
            for (long i = 1; i <= largestPositionFinish; i++)
            {
                if (_finishingPositionTotals.ContainsKey(i) == true)
                {
                    // Positions are appended from first place down, so when two equal-length lists
                    // are compared, the higher string has more finishes at the best position where
                    // they first differ.
                    _positionCountList += _finishingPositionTotals[i].ToString().PadLeft(padding, '0');

                    // Only the first five positions appear in the display text. For example,
                    // counts P1=2 and P3=1 with a largest finish of 6 give "[2,0,1,0,0,...]", and
                    // with a largest finish of 3 they give "[2,0,1,...]".
                    if (i <= 5)
                    {
                        positionCountDisplayList += _finishingPositionTotals[i].ToString();
                    }
                }
                else
                {
                    _positionCountList += string.Empty.PadLeft(padding, '0');

                    if (i <= 5)
                    {
                        positionCountDisplayList += "0";
                    }
                }

                // Add a Comma after each of the First 5
                if (i <= 5)
                {
                    positionCountDisplayList += ",";
                }
            }

            #region Comment
            // Add the Ending Ellipses
            positionCountDisplayList += "...]";

            // Determine Best Finish Sum as the Tie Breaker
            DateTime? lastEventEndDateTime = this.SeriesManufacturerEventResultViewModels.Select(x => x.EventEndDateTime).OrderBy(x => x).LastOrDefault();
            if (lastEventEndDateTime == null)
            {
                _bestFinishSumInLastEvent = (largestPositionFinish + 1) * raceClassesToUse.Count();
            }
            else
            {
                // For each race class in use, this adds the undropped finish at the event with the
                // latest end time, or largestPositionFinish + 1 when that class has no counted
                // result there. For example, two classes with finishes 3 and none and a largest
                // finish of 6 give 3 + 7 = 10, so a lower sum means better last-event finishes.
                foreach (RaceClass raceClassToUse in raceClassesToUse)
                {
                    // When several undropped results share that class and end time, only the first
                    // in list order is used.
                    long? lastEventRaceClassFinishPosition = this.SeriesManufacturerEventResultViewModels.Where(x => x.EventEndDateTime == lastEventEndDateTime && x.RaceClassLID == raceClassToUse.LID && x.IsDropped == false).FirstOrDefault()?.FinalPosition;

                    if (lastEventRaceClassFinishPosition == null)
                    {
                        _bestFinishSumInLastEvent += largestPositionFinish + 1;
                    }
                    else
                    {
                        _bestFinishSumInLastEvent += (long)lastEventRaceClassFinishPosition;
                    }
                }
            }
            #endregion

            // Example output: "[2,0,1,0,0,...] 10".
            this.TieBreakerDisplay = $"{positionCountDisplayList} {_bestFinishSumInLastEvent}";

            // These two properties are read-only over fields set above, so their change notices
            // are raised by hand.
            NotifyPropertyChanged(nameof(PositionCountList));
            NotifyPropertyChanged(nameof(BestFinishSumInLastEvent));
        }

        /// <summary>
        /// Sums the undropped PointsAfterAdjustment from every event other than currentEventLID,
        /// then truncates the decimal total toward zero when converting to long; for example, 12.5
        /// + 3 gives 15.
        /// </summary>
        public long CalculatePointsWithoutCurrentEvent(long? currentEventLID)
        {
            decimal points = 0;

            foreach (SeriesManufacturerEventResultViewModel seriesManufacturerEventResultViewModel in _seriesManufacturerEventResultViewModels)
            {
                if (seriesManufacturerEventResultViewModel.IsDropped == false)
                {
                    if (currentEventLID != null && (seriesManufacturerEventResultViewModel.EventLID != (long)currentEventLID))
                    {
                        points += seriesManufacturerEventResultViewModel.PointsAfterAdjustment;
                    }
                }
            }

            return (long)points;
        }

        /// <summary>
        /// Starts with an empty list, so the loops above see zero results rather than null before
        /// any are added.
        /// </summary>
        private void Initialize()
        {
            _seriesManufacturerEventResultViewModels = new List<SeriesManufacturerEventResultViewModel>();
        }
    }
}
