/*
 * Presents one driver's standing in a points series: it wraps a SeriesResult record together with
 * its joined driver, class and manufacturer objects and the driver's per-event result view models.
 * SetDrops decides which event results are dropped.
 * CalculatePointsEventsTotalAfterAdjustmentsAndInMemoryTotals then sums the kept points, adds
 * participation, attendance and series-adjustment points into the record, and rebuilds the
 * in-memory win and position counts. GetLargestPositionFinish and CalculateTieBreakers turn those
 * counts into the tie-breaker text. PointAdjustmentFromEventResultChange and the commands run this
 * chain through the parent SeriesViewModel, which must first be attached with
 * AttachSeriesViewModel. Save inserts or updates the record, and Delete removes it along with its
 * child rows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using DeviceCenter = TorteRex.DeviceCenter.Objects;


namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Editable properties write straight into the wrapped record and raise change notifications.
    /// Nothing reaches the database until Save is called with a context.
    /// </summary>
    public class SeriesResultViewModel : ViewModelBase
    {
        #region DBO Fields

        /// <summary>
        /// The record being edited. Save replaces it with the record returned by CreateSeriesResult
        /// when it has not been stored yet (LID is 0).
        /// </summary>
        private SeriesResult _seriesResult;

        #endregion

        #region External Reference Fields

        /// <summary>
        /// Null until AttachSeriesViewModel is called. PointAdjustmentFromEventResultChange and the
        /// remove and restore handlers return without doing anything while it is null.
        /// </summary>
        private SeriesViewModel _seriesViewModel;

        #endregion

        #region Joined Fields

        private Driver _driver;
        private RaceClass _raceClass;
        private GlobalManufacturer _globalManufacturer;
        private GlobalChassisManufacturer _globalChassisManufacturer;
        /// <summary>
        /// Starts as an empty list from Initialize. SetDrops takes the no-drop results out of this
        /// list and appends them again at the end, so its order changes after each call.
        /// </summary>
        private List<SeriesEventResultViewModel> _seriesEventResultViewModels;

        #endregion

        #region Calculated Fields

        /// <summary>
        /// Both drop totals are rebuilt on every CalculateInMemoryTotals call and are only read
        /// through their getters.
        /// </summary>
        private decimal _totalPointsWithoutDrops;
        private decimal _totalPointsOfDrops;

        private long _totalTQs;
        private long _totalFirstPlaceWins;
        private long _totalSecondPlaceWins;
        private long _totalThirdPlaceWins;
        /// <summary>
        /// Maps a finishing position to the number of non-dropped events that ended in that
        /// position. In the ByMain case, one event can add up to three entries here, one for each
        /// main position it has.
        /// </summary>
        private Dictionary<long, long> _finishingPositionTotals;
        /// <summary>
        /// Fixed-width digit string built by CalculateTieBreakers, with one zero-padded count for
        /// each position from 1 up to the largest position passed in.
        /// </summary>
        private string _positionCountList;
        /// <summary>
        /// long.MaxValue stands for "no position". CalculateInMemoryTotals resets it to that value,
        /// and CalculateTieBreakers replaces it with the final position from the latest-ending
        /// event.
        /// </summary>
        private long _bestPositionInLastEvent;
        /// <summary>
        /// Mean of MainTimeAheadOfNext over the results in the main round, truncated down to three
        /// decimals.
        /// </summary>
        private decimal _averageTimeAheadOfNext;
        /// <summary>
        /// Final position in the latest-ending event. It is long.MaxValue when there are no results
        /// or when that position is 0.
        /// </summary>
        private long _lastEventPosition;

        #endregion

        #region UI Fields

        private bool? _isSetToFilter;

        private CommandStub _removeCommand;
        private CommandStub _restoreCommand;

        private CommandStub _addAdjustmentPointCommand;
        private CommandStub _subtractAdjustmentPointCommand;

        #endregion

        #region Properties
        #region DBO Properties

        public long SeriesResultLID
        {
            get { return _seriesResult.LID; }
        }

        public bool IsActive
        {
            get { return _seriesResult.IsActive; }
        }

        public long Position
        {
            get { return _seriesResult.Position; }
        }

        public Driver Driver
        {
            get { return _driver; }
        }

        public long DriverLID
        {
            get { return _seriesResult.DriverLID; }
        }

        public RaceClass RaceClass
        {
            get { return _raceClass; }
        }

        public long RaceClassLID
        {
            get { return _seriesResult.RaceClassLID; }
        }

        /// <summary>
        /// Like the other editable properties, the setter only writes and notifies when the new
        /// value differs from the stored one, so setting the same value again raises no event.
        /// </summary>
        public Region? Region
        {
            get { return _seriesResult.Region; }
            set
            {
                if (_seriesResult.Region != value)
                {
                    _seriesResult.Region = value;
                    NotifyPropertyChanged("Region");
                }
            }
        }

        public FENNELIXSkillLevel? FENNELIXSkillLevel
        {
            get { return _seriesResult.FENNELIXSkillLevel; }
            set
            {
                if (_seriesResult.FENNELIXSkillLevel != value)
                {
                    _seriesResult.FENNELIXSkillLevel = value;
                    NotifyPropertyChanged("FENNELIXSkillLevel");
                }
            }
        }

        public bool FENNELIXIsYoungJunior
        {
            get { return _seriesResult.FENNELIXIsYoungJunior; }
            set
            {
                if (_seriesResult.FENNELIXIsYoungJunior != value)
                {
                    _seriesResult.FENNELIXIsYoungJunior = value;
                    NotifyPropertyChanged("FENNELIXIsYoungJunior");
                }
            }
        }

        public bool FENNELIXIsJunior
        {
            get { return _seriesResult.FENNELIXIsJunior; }
            set
            {
                if (_seriesResult.FENNELIXIsJunior != value)
                {
                    _seriesResult.FENNELIXIsJunior = value;
                    NotifyPropertyChanged("FENNELIXIsJunior");
                }
            }
        }

        public bool FENNELIXIsMasters
        {
            get { return _seriesResult.FENNELIXIsMasters; }
            set
            {
                if (_seriesResult.FENNELIXIsMasters != value)
                {
                    _seriesResult.FENNELIXIsMasters = value;
                    NotifyPropertyChanged("FENNELIXIsMasters");
                }
            }
        }

        public string PermanentNumber
        {
            get { return _seriesResult.PermanentNumber; }
            set
            {
                if (_seriesResult.PermanentNumber != value)
                {
                    _seriesResult.PermanentNumber = value;
                    NotifyPropertyChanged("PermanentNumber");
                }
            }
        }

        public string PrimaryColor
        {
            get { return _seriesResult.PrimaryColor; }
            set
            {
                if (_seriesResult.PrimaryColor != value)
                {
                    _seriesResult.PrimaryColor = value;
                    NotifyPropertyChanged("PrimaryColor");
                }
            }
        }

        public string SecondaryColor
        {
            get { return _seriesResult.SecondaryColor; }
            set
            {
                if (_seriesResult.SecondaryColor != value)
                {
                    _seriesResult.SecondaryColor = value;
                    NotifyPropertyChanged("SecondaryColor");
                }
            }
        }

        /// <summary>
        /// Set only by the constructor. Changing GlobalChassisManufacturerID does not replace this
        /// object, so this property and GlobalChassisManufacturerName keep showing the manufacturer
        /// that was passed in.
        /// </summary>
        public GlobalChassisManufacturer GlobalChassisManufacturer
        {
            get { return _globalChassisManufacturer; }
        }

        public long? GlobalChassisManufacturerID
        {
            get { return _seriesResult.GlobalChassisManufacturerID; }
            set
            {
                if (_seriesResult.GlobalChassisManufacturerID != value)
                {
                    _seriesResult.GlobalChassisManufacturerID = value;
                    NotifyPropertyChanged("GlobalChassisManufacturerID");
                }
            }
        }

        /// <summary>
        /// Returns null when no chassis manufacturer was joined, instead of throwing.
        /// </summary>
        public string GlobalChassisManufacturerName
        {
            get
            {
                return (_globalChassisManufacturer == null)
                           ? null
                           : _globalChassisManufacturer.Name;
            }
        }

        public GlobalManufacturer GlobalManufacturer
        {
            get { return _globalManufacturer; }
        }

        /// <summary>
        /// As with the chassis ID, changing this ID leaves the joined GlobalManufacturer object and
        /// its name unchanged.
        /// </summary>
        public long? GlobalManufacturerID
        {
            get { return _seriesResult.GlobalManufacturerID; }
            set
            {
                if (_seriesResult.GlobalManufacturerID != value)
                {
                    _seriesResult.GlobalManufacturerID = value;
                    NotifyPropertyChanged("GlobalManufacturerID");
                }
            }
        }

        public string GlobalManufacturerName
        {
            get
            {
                return (_globalManufacturer == null)
                           ? null
                           : _globalManufacturer.Name;
            }
        }

        /// <summary>
        /// Read-only here. It is written only by
        /// CalculatePointsEventsTotalAfterAdjustmentsAndInMemoryTotals, from the non-dropped
        /// results alone.
        /// </summary>
        public decimal PointsEventsTotalBeforeAdjustments
        {
            get { return _seriesResult.PointsEventsTotalBeforeAdjustments; }
        }

        /// <summary>
        /// Manual points added straight onto the series total. A change re-runs drops, totals and
        /// ranking through PointAdjustmentFromEventResultChange, but only when a SeriesViewModel is
        /// attached.
        /// </summary>
        public decimal PointsSeriesAdjustment
        {
            get { return _seriesResult.PointsSeriesAdjustment; }
            set
            {
                if (_seriesResult.PointsSeriesAdjustment != value)
                {
                    _seriesResult.PointsSeriesAdjustment = value;
                    NotifyPropertyChanged("PointsSeriesAdjustment");
                    PointAdjustmentFromEventResultChange();
                }
            }
        }

        public decimal PointsEventsTotalAdjustments
        {
            get { return _seriesResult.PointsEventsTotalAdjustments; }
        }

        /// <summary>
        /// Kept event points plus participation, attendance and series-adjustment points, as summed
        /// by CalculatePointsEventsTotalAfterAdjustmentsAndInMemoryTotals.
        /// </summary>
        public decimal PointsEventsTotalAfterAdjustments
        {
            get { return _seriesResult.PointsEventsTotalAfterAdjustments; }
        }

        public string PointsSeriesAdjustmentNotes
        {
            get { return _seriesResult.PointsSeriesAdjustmentNotes; }
            set
            {
                if (_seriesResult.PointsSeriesAdjustmentNotes != value)
                {
                    _seriesResult.PointsSeriesAdjustmentNotes = value;
                    NotifyPropertyChanged("PointsSeriesAdjustmentNotes");
                }
            }
        }

        /// <summary>
        /// Text written by CalculateTieBreakers; what it holds depends on the tie-breaker rule in
        /// force.
        /// </summary>
        public string TieBreakerDisplay
        {
            get { return _seriesResult.TieBreakerDisplay; }
        }

        #endregion

        #region Joined Properties

        /// <summary>
        /// The driver and race class getters dereference the joined objects directly, so they throw
        /// if a null driver or class was passed to the constructor.
        /// </summary>
        public string DriverFirstName
        {
            get { return _driver.FirstName; }
        }

        public string DriverLastName
        {
            get { return _driver.LastName; }
        }

        public string DriverNickName
        {
            get { return _driver.NickName; }
        }

        public string DriverTeamName
        {
            get { return _driver.TeamName; }
        }

        public string RaceClassColor
        {
            get { return _raceClass.Color; }
        }

        public string RaceClassName
        {
            get { return _raceClass.Name; }
        }

        public List<SeriesEventResultViewModel> SeriesEventResultViewModels
        {
            get { return _seriesEventResultViewModels; }
            set
            {
                if (_seriesEventResultViewModels != value)
                {
                    _seriesEventResultViewModels = value;
                    NotifyPropertyChanged("SeriesEventResultViewModels");
                }
            }
        }

        /// <summary>
        /// Counts every result not marked invalid, whether or not it was dropped.
        /// </summary>
        public long EventsRegisteredCount
        {
            get
            {
                return _seriesEventResultViewModels
                    .Where(x => x.IsInvalid == false)
                    .Count();
            }
        }

        /// <summary>
        /// A stricter count than EventsRegisteredCount: a result must also have reached the main
        /// round to be counted.
        /// </summary>
        public long EventsFinishedCount
        {
            get
            {
                return _seriesEventResultViewModels
                    .Where(x => x.IsInvalid == false && x.IsInMainRound)
                    .Count();
            }
        }

        #endregion

        #region Calculated Properties

        public decimal TotalPointsWithoutDrops
        {
            get { return _totalPointsWithoutDrops; }
        }

        public decimal TotalPointsOfDrops
        {
            get { return _totalPointsOfDrops; }
        }

        public long TotalTQs
        {
            get { return _totalTQs; }
        }

        public long TotalFirstPlaceWins
        {
            get { return _totalFirstPlaceWins; }
        }

        public long TotalSecondPlaceWins
        {
            get { return _totalSecondPlaceWins; }
        }

        public long TotalThirdPlaceWins
        {
            get { return _totalThirdPlaceWins; }
        }

        public string PositionCountList
        {
            get { return _positionCountList; }
        }

        public long BestFinishInLastEvent
        {
            get { return _bestPositionInLastEvent; }
        }

        public decimal AverageTimeAheadOfNext
        {
            get { return _averageTimeAheadOfNext; }
        }

        public long LastEventPosition
        {
            get { return _lastEventPosition; }
        }

        #endregion

        #region UI Properties

        public bool? IsSetToFilter
        {
            get { return _isSetToFilter; }
            set
            {
                if (_isSetToFilter != value)
                {
                    _isSetToFilter = value;
                    NotifyPropertyChanged("IsSetToFilter");
                }
            }
        }

        #endregion
        #endregion

        #region Constructors

        /// <summary>
        /// Only stores the references and creates empty collections. Event results must be put into
        /// SeriesEventResultViewModels before any of the calculation methods give meaningful
        /// values.
        /// </summary>
        public SeriesResultViewModel(SeriesResult seriesResult,
                                     Driver driver,
                                     RaceClass raceClass,
                                     GlobalManufacturer globalManufacturer,
                                     GlobalChassisManufacturer globalChassisManufacturer)
        {
            _seriesResult = seriesResult;
            _driver = driver;
            _raceClass = raceClass;
            _globalManufacturer = globalManufacturer;
            _globalChassisManufacturer = globalChassisManufacturer;

            Initialize();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Needed before PointAdjustmentFromEventResultChange or the commands can re-rank; see
        /// _seriesViewModel.
        /// </summary>
        public void AttachSeriesViewModel(SeriesViewModel seriesViewModel)
        {
            _seriesViewModel = seriesViewModel;
        }

        /// <summary>
        /// Marks each of this driver's event results as dropped or kept. Results for events that
        /// forbid drops are always kept, and they are taken out of the ranking so they do not use
        /// up a kept slot. The remaining results are sorted by PointsAfterAdjustment, best first,
        /// and every index at or beyond the keep count is dropped. The keep count is the number of
        /// eligible events minus the drops, counted either for the whole series or separately for
        /// each track.
        /// </summary>
        public void SetDrops(List<SeriesEventViewModel> seriesEventViewModels,
                             long numberOfDrops,
                             NumberOfDropsType numberOfDropsType,
                             bool isOnlyUsingCompletedEvents)
        {
            // Points at the caller's list itself. The filter below builds a new list, so the
            // caller's list is never changed.
            var eventsToUseForCalculatingDrops = seriesEventViewModels;

            if (isOnlyUsingCompletedEvents)
            {
                eventsToUseForCalculatingDrops = seriesEventViewModels
                    .Where(x => x.IsComplete)
                    .ToList();
            }

            // First set now for any SeriesEventResults marked as IsDropAllowed = false
            var noDropSeriesEventResultViewModels = SeriesEventResultViewModels
                .Where(x => eventsToUseForCalculatingDrops
                                .Where(y => y.IsDropAllowed == false)
                                .Select(y => y.EventLID)
                                .Contains(x.EventLID))
                .ToList();

            // Forced results are kept and removed from the ranking list before sorting. They are
            // appended again at the end of the method.
            foreach (var seriesEventResultViewModel in noDropSeriesEventResultViewModels)
            {
                seriesEventResultViewModel.SetIsDropped(false);
                SeriesEventResultViewModels.Remove(seriesEventResultViewModel);
            }

            // The eligible-event count used below still includes the no-drop events, even though
            // their results were removed. Raising the drop count by the same amount cancels them
            // out. Example: 6 eligible events, 2 drops and 1 no-drop event give 6 - 3 = 3 ranked
            // slots, plus the forced result, for 4 kept.
            numberOfDrops += noDropSeriesEventResultViewModels.Count;

            switch (numberOfDropsType)
            {
                case NumberOfDropsType.Overall:
                    var orderedSeriesEventResultViewModels = SeriesEventResultViewModels
                        .OrderByDescending(x => x.PointsAfterAdjustment)
                        .ToList();
                    // Example: the driver has 5 ranked results and the keep count is 3. Indexes 0
                    // to 2 are kept and the two lowest-scoring results, at indexes 3 and 4, are
                    // dropped. A driver with 3 or fewer ranked results has nothing dropped. When
                    // drops exceed events, the keep count goes negative and every result is
                    // dropped.
                    for (var index = 0; index < orderedSeriesEventResultViewModels.Count; index++)
                    {
                        if (((orderedSeriesEventResultViewModels.Count - 1) >= index)
                            && (index >= (eventsToUseForCalculatingDrops.Count - numberOfDrops)))
                        {
                            orderedSeriesEventResultViewModels[index].SetIsDropped(true);
                        }
                        else
                        {
                            orderedSeriesEventResultViewModels[index].SetIsDropped(false);
                        }
                    }
                    break;
                case NumberOfDropsType.PerTrack:
                    // The same keep-or-drop rule is applied separately for each track. The keep
                    // count comes from that track's events in eventsToUseForCalculatingDrops,
                    // minus the drops and that track's no-drop results.
                    var distinctEvents = SeriesEventResultViewModels
                        .Select(x => x.TrackLID)
                        .Distinct()
                        .ToList();
                    // Only tracks this driver has ranked results on are visited. Eligible events
                    // on other tracks have no effect.
                    foreach (var trackLID in distinctEvents)
                    {
                        var innerOrderedSeriesEventResultViewModels = SeriesEventResultViewModels
                            .Where(x => x.TrackLID == trackLID)
                            .OrderByDescending(x => x.PointsAfterAdjustment)
                            .ToList();
                        var innerEventsToUseForCalculatingDrops = eventsToUseForCalculatingDrops
                            .Where(x => x.TrackLID == trackLID)
                            .ToList();
                        // Subtracting the no-drop total undoes the adjustment made for the whole
                        // series, and adding back this track's own no-drop count makes the same
                        // adjustment for this track alone. Example: a track with 4 eligible
                        // events, 1 drop and no no-drop events keeps indexes 0 to 2 and drops
                        // index 3.
                        for (var index = 0; index < innerOrderedSeriesEventResultViewModels.Count; index++)
                        {
                            if (((innerOrderedSeriesEventResultViewModels.Count - 1) >= index)
                                && (index >= (innerEventsToUseForCalculatingDrops.Count - (numberOfDrops - noDropSeriesEventResultViewModels.Count + noDropSeriesEventResultViewModels.Count(x => x.TrackLID == trackLID)))))
                            {
                                innerOrderedSeriesEventResultViewModels[index].SetIsDropped(true);
                            }
                            else
                            {
                                innerOrderedSeriesEventResultViewModels[index].SetIsDropped(false);
                            }
                        }
                    }
                    break;
            }

            // Put back after ranking, so no-drop results now sit at the end of the list.
            SeriesEventResultViewModels.AddRange(noDropSeriesEventResultViewModels);
        }

        /// <summary>
        /// Dropped results add nothing to the three event-point sums. Participation points are then
        /// added once for each result not marked invalid, even a dropped one. Attendance points are
        /// added once when that count reaches the threshold, and the series adjustment comes last.
        /// Example: kept results of 20 and 15, one dropped result of 10, participation 2,
        /// attendance 5 from 3 events, and adjustment -1 give 35 + 6 + 5 - 1 = 45.
        /// </summary>
        public void CalculatePointsEventsTotalAfterAdjustmentsAndInMemoryTotals(decimal participationPoints,
                                                                                long attendancePointsAfterNumberOfEvents,
                                                                                decimal attendancePoints)
        {
            var pointsEventsTotalBeforeAdjustments = 0M;
            var pointsEventsTotalAdjustments = 0M;
            var pointsEventsTotalAfterAdjustments = 0M;

            foreach (var seriesEventResultViewModel in SeriesEventResultViewModels)
            {
                if (seriesEventResultViewModel.IsDropped)
                {
                    continue;
                }

                pointsEventsTotalBeforeAdjustments += seriesEventResultViewModel.PointsBeforeAdjustment;
                pointsEventsTotalAdjustments += seriesEventResultViewModel.PointsAdjustment;
                pointsEventsTotalAfterAdjustments += seriesEventResultViewModel.PointsAfterAdjustment;
            }

            foreach (var seriesEventResultViewModel in SeriesEventResultViewModels.Where(x => x.IsInvalid == false))
            {
                pointsEventsTotalAfterAdjustments += participationPoints;
            }

            // A threshold of 0 or less always grants the attendance points.
            if (SeriesEventResultViewModels.Where(x => x.IsInvalid == false).Count() >= attendancePointsAfterNumberOfEvents)
            {
                pointsEventsTotalAfterAdjustments += attendancePoints;
            }

            pointsEventsTotalAfterAdjustments += PointsSeriesAdjustment;

            // Only the after-adjustments total includes participation, attendance and
            // series-adjustment points. The before and adjustment totals hold event points only.
            _seriesResult.PointsEventsTotalBeforeAdjustments = pointsEventsTotalBeforeAdjustments;
            _seriesResult.PointsEventsTotalAdjustments = pointsEventsTotalAdjustments;
            _seriesResult.PointsEventsTotalAfterAdjustments = pointsEventsTotalAfterAdjustments;

            // Must come after the record is written, because CalculateInMemoryTotals reads
            // PointsEventsTotalAfterAdjustments back from it.
            CalculateInMemoryTotals();
        }

        /// <summary>
        /// Rebuilds all counters from scratch on every call. Kept results add qualifying wins
        /// (TQs), podium counts and position counts. Dropped results only add their
        /// PointsAfterAdjustment to the drop total. It also sets the average time ahead and the
        /// last-event position. The podium counts depend on SeriesEventPositionsCountedType.
        /// </summary>
        public void CalculateInMemoryTotals()
        {
            _totalTQs = 0;
            _totalFirstPlaceWins = 0;
            _totalSecondPlaceWins = 0;
            _totalThirdPlaceWins = 0;
            _totalPointsOfDrops = 0;
            _totalPointsWithoutDrops = 0;

            _finishingPositionTotals = new Dictionary<long, long>();

            // Only reset here. CalculateTieBreakers sets the real value, so it has to run after
            // this method.
            _bestPositionInLastEvent = long.MaxValue;

            foreach (var seriesEventResultViewModel in SeriesEventResultViewModels)
            {
                if (seriesEventResultViewModel.IsDropped == false)
                {
                    if (seriesEventResultViewModel.QualifyingPosition == 1)
                    {
                        _totalTQs++;
                    }

                    // Overall counts FinalPosition once. ByMain counts each of the single, double
                    // and triple main positions that is present, so one event can add up to three
                    // wins. A type matching neither case adds only the qualifying-win count.
                    switch (seriesEventResultViewModel.SeriesEventPositionsCountedType)
                    {
                        case SeriesEventPositionsCountedType.Overall:
                            switch (seriesEventResultViewModel.FinalPosition)
                            {
                                case 1:
                                    _totalFirstPlaceWins++;
                                    break;
                                case 2:
                                    _totalSecondPlaceWins++;
                                    break;
                                case 3:
                                    _totalThirdPlaceWins++;
                                    break;
                            }

                            if (_finishingPositionTotals.ContainsKey(seriesEventResultViewModel.FinalPosition))
                            {
                                _finishingPositionTotals[seriesEventResultViewModel.FinalPosition] += 1;
                            }
                            else
                            {
                                _finishingPositionTotals.Add(seriesEventResultViewModel.FinalPosition, 1);
                            }
                            break;
                        case SeriesEventPositionsCountedType.ByMain:
                            if (seriesEventResultViewModel.SingleMainPosition != null)
                            {
                                switch (seriesEventResultViewModel.SingleMainPosition.GetValueOrDefault())
                                {
                                    case 1:
                                        _totalFirstPlaceWins++;
                                        break;
                                    case 2:
                                        _totalSecondPlaceWins++;
                                        break;
                                    case 3:
                                        _totalThirdPlaceWins++;
                                        break;
                                }

                                if (_finishingPositionTotals.ContainsKey(seriesEventResultViewModel.SingleMainPosition.Value))
                                {
                                    _finishingPositionTotals[seriesEventResultViewModel.SingleMainPosition.Value] += 1;
                                }
                                else
                                {
                                    _finishingPositionTotals.Add(seriesEventResultViewModel.SingleMainPosition.Value, 1);
                                }
                            }

                            if (seriesEventResultViewModel.DoubleMainPosition != null)
                            {
                                switch (seriesEventResultViewModel.DoubleMainPosition.GetValueOrDefault())
                                {
                                    case 1:
                                        _totalFirstPlaceWins++;
                                        break;
                                    case 2:
                                        _totalSecondPlaceWins++;
                                        break;
                                    case 3:
                                        _totalThirdPlaceWins++;
                                        break;
                                }

                                if (_finishingPositionTotals.ContainsKey(seriesEventResultViewModel.DoubleMainPosition.Value))
                                {
                                    _finishingPositionTotals[seriesEventResultViewModel.DoubleMainPosition.Value] += 1;
                                }
                                else
                                {
                                    _finishingPositionTotals.Add(seriesEventResultViewModel.DoubleMainPosition.Value, 1);
                                }
                            }

                            if (seriesEventResultViewModel.TripleMainPosition != null)
                            {
                                switch (seriesEventResultViewModel.TripleMainPosition.GetValueOrDefault())
                                {
                                    case 1:
                                        _totalFirstPlaceWins++;
                                        break;
                                    case 2:
                                        _totalSecondPlaceWins++;
                                        break;
                                    case 3:
                                        _totalThirdPlaceWins++;
                                        break;
                                }

                                if (_finishingPositionTotals.ContainsKey(seriesEventResultViewModel.TripleMainPosition.Value))
                                {
                                    _finishingPositionTotals[seriesEventResultViewModel.TripleMainPosition.Value] += 1;
                                }
                                else
                                {
                                    _finishingPositionTotals.Add(seriesEventResultViewModel.TripleMainPosition.Value, 1);
                                }
                            }
                            break;
                    }

                    // Skips the drop sum below, so a result adds to either the counts or the drop
                    // points, never both.
                    continue;
                }

                _totalPointsOfDrops += seriesEventResultViewModel.PointsAfterAdjustment;
            }

            // Adds the dropped points back onto the full after-adjustments total. Example: 45 plus
            // 10 dropped gives 55.
            _totalPointsWithoutDrops = PointsEventsTotalAfterAdjustments + _totalPointsOfDrops;

            // Every main-round result is averaged, dropped or invalid ones included. Example: a
            // sum of 2.5 over 3 results gives 0.8333..., which becomes 833.33 after multiplying by
            // 1000, is floored to 833, and ends as 0.833.
            if (_seriesEventResultViewModels.Where(x => x.IsInMainRound).ToList().Count == 0)
            {
                _averageTimeAheadOfNext = 0;
            }
            else
            {
                _averageTimeAheadOfNext = System.Math.Floor(_seriesEventResultViewModels
                    .Where(x => x.IsInMainRound)
                    .ToList()
                    .Sum(x => x.MainTimeAheadOfNext) / _seriesEventResultViewModels.Where(x => x.IsInMainRound).ToList().Count * 1000) / 1000;
            }

            // Takes the result with the latest EventEndDateTime. An empty list gives
            // long.MaxValue.
            _lastEventPosition = _seriesEventResultViewModels
                .OrderBy(x => x.EventEndDateTime)
                .LastOrDefault()?.FinalPosition ?? long.MaxValue;

            if (_lastEventPosition == 0)
            {
                _lastEventPosition = long.MaxValue;
            }

            NotifyPropertyChanged("EventsFinishedCount");

            NotifyPropertyChanged("TotalTQs");
            NotifyPropertyChanged("TotalFirstPlaceWins");
            NotifyPropertyChanged("TotalSecondPlaceWins");
            NotifyPropertyChanged("TotalThirdPlaceWins");
            NotifyPropertyChanged("TotalPointsOfDrops");
            NotifyPropertyChanged("TotalPointsWithoutDrops");
        }

        /// <summary>
        /// Returns the highest position key in _finishingPositionTotals, skipping long.MaxValue and
        /// int.MaxValue keys. It returns 0 when there are no usable keys. Example: keys {1, 4,
        /// int.MaxValue} give 4.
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

            return _finishingPositionTotals.Where(x => x.Key != long.MaxValue && x.Key != int.MaxValue).Select(x => x.Key).DefaultIfEmpty(0L).Max();
        }

        /// <summary>
        /// Reads _finishingPositionTotals, so CalculateInMemoryTotals must run first; otherwise
        /// every count is zero. countText shows the first five counts only. Example:
        /// largestPositionFinish 3 with counts {1:2, 3:1} gives "[2,0,1,...]". A value of 7 still
        /// lists five counts, and 0 gives "[...]".
        /// </summary>
        public void CalculateTieBreakers(long largestPositionFinish,
                                         SeriesTieBreakerRule seriesTieBreakerRule)
        {
            _positionCountList = string.Empty;

            var countText = "[";

            // Each position's count is zero-padded to the number of digits in long.MaxValue, so
            // every driver's string has the same fixed-width slots whatever the counts. For
            // example, counts of 3 wins and 0 seconds start "...03...00". With
            // largestPositionFinish of 0 the string is empty.
            var zeroLength = long.MaxValue.ToString().Length;

            for (var index = 1;
                 index <= (largestPositionFinish);
                 index++)
            {
                // A missing position counts as zero, so every position from 1 to
                // largestPositionFinish gets a slot. Two strings of the same length then order as
                // text the same way their counts do, slot by slot.
                if (_finishingPositionTotals.ContainsKey(index))
                {
                    _positionCountList += _finishingPositionTotals[index].ToString().PadLeft(zeroLength, '0');
                    if (index <= 5)
                    {
                        countText += _finishingPositionTotals[index].ToString();
                    }
                }
                else
                {
                    _positionCountList += string.Empty.PadLeft(zeroLength, '0');
                    if (index <= 5)
                    {
                        countText += "0";
                    }
                }

                if (index <= 5)
                {
                    countText += ",";
                }
            }
            countText += "...]";

            // With no results, the value set by CalculateInMemoryTotals (long.MaxValue) is kept.
            var seriesEventResultViewModel = _seriesEventResultViewModels.OrderBy(x => x.EventEndDateTime).LastOrDefault();
            if (seriesEventResultViewModel != null)
            {
                _bestPositionInLastEvent = seriesEventResultViewModel.FinalPosition;
            }

            // CountbackPoints shows the count list followed by the last-event final position, or
            // nothing after the list when there is none. Drops shows the dropped-points total, and
            // TimeAhead shows the average. TQTime shows _lastEventPosition, blank when that is
            // unset. Any other rule leaves TieBreakerDisplay as it was.
            switch (seriesTieBreakerRule)
            {
                case SeriesTieBreakerRule.CountbackPoints:
                    _seriesResult.TieBreakerDisplay = string.Format("{0} {1}",
                                                                    countText,
                                                                    _bestPositionInLastEvent == long.MaxValue ? string.Empty : _bestPositionInLastEvent.ToString());
                    break;
                case SeriesTieBreakerRule.Drops:
                    _seriesResult.TieBreakerDisplay = _totalPointsOfDrops.ToString();
                    break;
                case SeriesTieBreakerRule.TimeAhead:
                    _seriesResult.TieBreakerDisplay = _averageTimeAheadOfNext.ToString();
                    break;
                case SeriesTieBreakerRule.TQTime:
                    _seriesResult.TieBreakerDisplay = _lastEventPosition == long.MaxValue || _lastEventPosition == 0 ? string.Empty : _lastEventPosition.ToString();
                    break;
            }

            NotifyPropertyChanged("PositionCountList");
            NotifyPropertyChanged("BestFinishInLastEvent");
            NotifyPropertyChanged("TieBreakerDisplay");
        }

        /// <summary>
        /// Writes the record without raising a change notification. The remove and restore handlers
        /// re-rank and re-filter afterwards.
        /// </summary>
        public void SetIsActive(bool isActive)
        {
            _seriesResult.IsActive = isActive;
        }

        /// <summary>
        /// Also raises no notification. It is expected to be called by whatever ranks the results.
        /// </summary>
        public void SetPosition(long position)
        {
            _seriesResult.Position = position;
        }

        /// <summary>
        /// Recalculates after a points change. Drops use only completed events, then totals are
        /// rebuilt, and finally the parent re-ranks and saves. Drop and points settings come from
        /// the attached SeriesViewModel; without one, nothing happens.
        /// </summary>
        public void PointAdjustmentFromEventResultChange()
        {
            if (_seriesViewModel == null)
            {
                return;
            }

            SetDrops(_seriesViewModel.SeriesEventViewModels.ToList(),
                     _seriesViewModel.NumberOfDrops,
                     _seriesViewModel.NumberOfDropsType,
                     true);

            CalculatePointsEventsTotalAfterAdjustmentsAndInMemoryTotals(_seriesViewModel.ParticipationPoints,
                                                                        _seriesViewModel.AttendancePointsAfterNumberOfEvents,
                                                                        _seriesViewModel.AttendancePoints);
            _seriesViewModel.RankAndSavePointSeriesResultViewModels();
        }

        #region Transactional Methods

        /// <summary>
        /// A LID of 0 means the record has not been stored yet. It is created from the current
        /// field values and the returned record replaces the local one, so a later Save updates it
        /// instead of creating another. Both paths use the caller's transaction context.
        /// </summary>
        public void Save(ScoringEngineDbContext transactionDbContext)
        {
            if (_seriesResult.LID == 0)
            {
                _seriesResult = ScoringEngineGlobal.DataManager.CreateSeriesResult(_seriesResult.SeriesLID,
                                                                                   _seriesResult.DriverLID,
                                                                                   _seriesResult.RaceClassLID,
                                                                                   _seriesResult.Region,
                                                                                   _seriesResult.FENNELIXSkillLevel,
                                                                                   _seriesResult.FENNELIXIsYoungJunior,
                                                                                   _seriesResult.FENNELIXIsJunior,
                                                                                   _seriesResult.FENNELIXIsMasters,
                                                                                   _seriesResult.PermanentNumber,
                                                                                   _seriesResult.PrimaryColor,
                                                                                   _seriesResult.SecondaryColor,
                                                                                   _seriesResult.GlobalManufacturerID,
                                                                                   _seriesResult.GlobalChassisManufacturerID,
                                                                                   _seriesResult.IsActive,
                                                                                   _seriesResult.Position,
                                                                                   _seriesResult.PointsEventsTotalBeforeAdjustments,
                                                                                   _seriesResult.PointsSeriesAdjustment,
                                                                                   _seriesResult.PointsEventsTotalAdjustments,
                                                                                   _seriesResult.PointsEventsTotalAfterAdjustments,
                                                                                   _seriesResult.PointsSeriesAdjustmentNotes,
                                                                                   _seriesResult.TieBreakerDisplay,
                                                                                   transactionDbContext);

                return;
            }

            ScoringEngineGlobal.DataManager.UpdateSeriesResult(_seriesResult, transactionDbContext);
        }

        /// <summary>
        /// Children are removed before the series result itself: round results first, then event
        /// results. A record that was never saved is skipped. These calls take no transaction
        /// context.
        /// </summary>
        public void Delete()
        {
            if (_seriesResult.LID == 0) return;

            var seriesEventRoundResults = ScoringEngineGlobal.DataManager.GetSeriesEventRoundResultBySeriesResultLID(_seriesResult.LID);
            ScoringEngineGlobal.DataManager.BulkDeleteSeriesEventRoundResults(seriesEventRoundResults);
            ScoringEngineGlobal.DataManager.DeleteSeriesEventResultsBySeriesResultLID(_seriesResult.LID);
            ScoringEngineGlobal.DataManager.BulkDeleteSeriesResult(_seriesResult);
        }

        #endregion

        /// <summary>
        /// Called only from the constructor, so the list and dictionary are never null before the
        /// calculations run.
        /// </summary>
        private void Initialize()
        {
            _seriesEventResultViewModels = new List<SeriesEventResultViewModel>();
            _finishingPositionTotals = new Dictionary<long, long>();
        }

        #endregion

        #region Commands

        /// <summary>
        /// The command is created and its handler subscribed on first access only, so the handler
        /// is attached just once. The other command properties work the same way.
        /// </summary>
        public ICommand RemoveCommand
        {
            get
            {
                if (_removeCommand == null)
                {
                    _removeCommand = new CommandStub();
                    _removeCommand.OnExecuting += new CommandStub.ExecutingEventHandler(removeCommand_OnExecuting);
                }

                return _removeCommand;
            }
        }

        /// <summary>
        /// Marks the driver inactive, then asks the parent to re-rank and save before re-filtering
        /// the visible list. Without a parent, the driver is not even deactivated.
        /// </summary>
        void removeCommand_OnExecuting(object parameter)
        {
            if (_seriesViewModel == null)
            {
                return;
            }

            SetIsActive(false);
            _seriesViewModel.RankAndSavePointSeriesResultViewModels();
            _seriesViewModel.FilterSeriesResultViewModels();
        }

        public ICommand RestoreCommand
        {
            get
            {
                if (_restoreCommand == null)
                {
                    _restoreCommand = new CommandStub();
                    _restoreCommand.OnExecuting += new CommandStub.ExecutingEventHandler(restoreCommand_OnExecuting);
                }

                return _restoreCommand;
            }
        }

        /// <summary>
        /// Mirrors remove: reactivates the driver, then re-ranks and re-filters through the parent.
        /// </summary>
        void restoreCommand_OnExecuting(object parameter)
        {
            if (_seriesViewModel == null)
            {
                return;
            }

            SetIsActive(true);
            _seriesViewModel.RankAndSavePointSeriesResultViewModels();
            _seriesViewModel.FilterSeriesResultViewModels();
        }

        public ICommand AddAdjustmentPointCommand
        {
            get
            {
                if (_addAdjustmentPointCommand == null)
                {
                    _addAdjustmentPointCommand = new CommandStub();
                    _addAdjustmentPointCommand.OnExecuting += new CommandStub.ExecutingEventHandler(addAdjustmentPointCommand_OnExecuting);
                }

                return _addAdjustmentPointCommand;
            }
        }

        /// <summary>
        /// Goes through the PointsSeriesAdjustment setter, which already recalculates and re-ranks
        /// when a parent is attached; ranking is then requested again here.
        /// </summary>
        void addAdjustmentPointCommand_OnExecuting(object parameter)
        {
            PointsSeriesAdjustment++;
            _seriesViewModel.RankAndSavePointSeriesResultViewModels();
        }

        public ICommand SubtractAdjustmentPointCommand
        {
            get
            {
                if (_subtractAdjustmentPointCommand == null)
                {
                    _subtractAdjustmentPointCommand = new CommandStub();
                    _subtractAdjustmentPointCommand.OnExecuting += new CommandStub.ExecutingEventHandler(subtractAdjustmentPointCommand_OnExecuting);
                }

                return _subtractAdjustmentPointCommand;
            }
        }

        /// <summary>
        /// Same path as the add handler, with the adjustment lowered by one point.
        /// </summary>
        void subtractAdjustmentPointCommand_OnExecuting(object parameter)
        {
            PointsSeriesAdjustment--;
            _seriesViewModel.RankAndSavePointSeriesResultViewModels();
        }

        #endregion
    }
}
