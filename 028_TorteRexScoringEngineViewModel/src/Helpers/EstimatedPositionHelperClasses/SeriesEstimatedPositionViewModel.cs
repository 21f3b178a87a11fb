/*
 * Wraps one driver's series standing for the estimated series positions display. Most values are
 * read straight from a SeriesResultViewModel, and the class projects how the current event will
 * change them. The expected order of calls is: construct with the series result and the driver,
 * call StampStartingPositionAndPriorPoints to record a baseline, attach either an
 * EventEstimatedPositionViewModel or a RaceEntryLiveViewModel, then call RefreshLiveData whenever
 * new data arrives. RefreshLiveData rewrites this event's entry in the shared series result and
 * recalculates its totals. After Position on the series result has been updated elsewhere,
 * RefreshPositionChange measures movement against the baseline, and SeasonPointsDataDetail
 * packages the same figures as strings.
 */
using TorteRex.Broadcasting.Objects.Methods.SendSeasonPointsData;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.EventHelperClasses;
using TorteRex.TimingEngine.Enums;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses
{
    public class SeriesEstimatedPositionViewModel : ViewModelBase
    {
        private bool _isVisible;
        /// <summary>
        /// Baseline position captured by StampStartingPositionAndPriorPoints; it stays zero until
        /// that method is called.
        /// </summary>
        private long _startingPosition;
        /// <summary>
        /// Current position minus starting position, so a negative value means the driver has moved
        /// up the standings.
        /// </summary>
        private long _positionChange;
        /// <summary>
        /// Snapshot of the points total taken at stamp time; later live refreshes do not change it.
        /// </summary>
        private decimal? _priorPointsEventsTotalAfterAdjustments;
        private decimal? _priorAdjustments;
        private SeriesResultViewModel _seriesResultViewModel;
        private Driver _driver;
        private RaceEntryLiveViewModel _raceEntryLiveViewModel;
        private EventEstimatedPositionViewModel _eventEstimatedPositionViewModel;
        private int _stackingPosition;
        /// <summary>
        /// One instance is created in the constructor and reused for every read of
        /// SeasonPointsDataDetail.
        /// </summary>
        private SeasonPointsDataDetail _seasonPointsDataDetail;

        public bool IsVisible { get { return _isVisible; } }
        public string RowColor
        {
            get
            {
                // A colour is shown only while a live or estimated source is attached. For
                // example, a driver who started 5th and is now 3rd has a change of -2 and gets
                // LightGreen; one who is now 7th has +2 and gets Pink.
                if (_eventEstimatedPositionViewModel is not null || _raceEntryLiveViewModel is not null)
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
        public long Position { get { return _seriesResultViewModel.Position; } }
        public long PositionChange { get { return _positionChange; } }
        public string PermanentNumber { get { return _seriesResultViewModel.PermanentNumber; } }
        public string PrimaryColor { get { return _seriesResultViewModel.PrimaryColor; } }
        public string SecondaryColor { get { return _seriesResultViewModel.SecondaryColor; } }
        public long DriverLID { get { return _seriesResultViewModel.DriverLID; } }
        public string DriverName
        {
            get
            {
                // The attached event estimate's name takes precedence; otherwise the name is
                // formatted from the driver passed to the constructor.
                if (_eventEstimatedPositionViewModel is not null)
                {
                    return _eventEstimatedPositionViewModel.DriverName;
                }
                else
                {
                    return DisplayHelper.DriverNameDisplay(_driver);
                }
            }
        }
        public string FirstName { get { return _seriesResultViewModel.DriverFirstName; } }
        public string LastName { get { return _seriesResultViewModel.DriverLastName; } }
        public string NickName { get { return _seriesResultViewModel.DriverNickName; } }
        public long? GlobalChassisManufacturerID { get { return _seriesResultViewModel.GlobalChassisManufacturerID; } }
        public string GlobalChassisManufacturerName { get { return _seriesResultViewModel.GlobalChassisManufacturerName; } }
        public long? GlobalManufacturerID { get { return _seriesResultViewModel.GlobalManufacturerID; } }
        public string GlobalManufacturerName { get { return _seriesResultViewModel.GlobalManufacturerName; } }
        public string TeamName { get { return _seriesResultViewModel.DriverTeamName; } }
        public decimal? PriorPointsEventsTotalAfterAdjustments { get { return _priorPointsEventsTotalAfterAdjustments; } }
        public decimal? PriorAdjustments { get { return _priorAdjustments; } }
        public decimal? Points { get { return _seriesResultViewModel.PointsEventsTotalAfterAdjustments; } }
        public string TieBreakerDisplay { get { return _seriesResultViewModel.TieBreakerDisplay; } }
        public SeriesResultViewModel SeriesResultViewModel { get { return _seriesResultViewModel; } }
        public Region? Region { get { return _seriesResultViewModel.Region; } }
        public SeasonPointsDataDetail SeasonPointsDataDetail
        {
            get
            {
                // Each read overwrites the fields of the same shared object and returns it, so a
                // reference obtained earlier also shows the new values. Nullable numbers format as
                // an empty string when they have no value.
                _seasonPointsDataDetail.position = Position.ToString();
                _seasonPointsDataDetail.positionChange = PositionChange.ToString();
                _seasonPointsDataDetail.permanentCarNumber = PermanentNumber;
                _seasonPointsDataDetail.driverLID = DriverLID.ToString();
                _seasonPointsDataDetail.firstName = FirstName;
                _seasonPointsDataDetail.lastName = LastName;
                _seasonPointsDataDetail.nickName = NickName;
                // The helper picks the manufacturer text from the software edition and both the
                // engine and chassis manufacturer names.
                _seasonPointsDataDetail.manufacturerPrimary = ManufacturerLogoHelper.ManufacturerNameForReport(ScoringEngineGlobal.SoftwareEdition, GlobalManufacturerName, GlobalChassisManufacturerName);
                _seasonPointsDataDetail.teamName = TeamName;
                _seasonPointsDataDetail.currentSeasonPointsTotal = PriorPointsEventsTotalAfterAdjustments.ToString();
                _seasonPointsDataDetail.projectedSeasonPoints = Points.ToString();
                _seasonPointsDataDetail.region = DisplayHelper.RegionDisplayOneLetter(Region);
                return _seasonPointsDataDetail;
            }
        }

        public SeriesEstimatedPositionViewModel(SeriesResultViewModel seriesResultViewModel, Driver driver)
        {
            _seriesResultViewModel = seriesResultViewModel;
            _driver = driver;
            _isVisible = true;
            _seasonPointsDataDetail = new SeasonPointsDataDetail();
        }

        public void StampStartingPositionAndPriorPoints()
        {
            // Call this before any live refresh, so that PositionChange measures movement during
            // this event and the prior points hold the total from before it.
            _startingPosition = _seriesResultViewModel.Position;
            NotifyPropertyChanged("PositionChange");
            NotifyPropertyChanged("RowColor");
            _priorPointsEventsTotalAfterAdjustments = _seriesResultViewModel.PointsEventsTotalAfterAdjustments;
        }

        /// <summary>
        /// Only for TimingEngineModule.TorteRexScoring on the scoreboard and in the Estimated Series Positions window
        /// </summary>
        public void AttachRaceEntryLiveViewModel(RaceEntryLiveViewModel raceEntryLiveViewModel)
        {
            _raceEntryLiveViewModel = raceEntryLiveViewModel;
        }
        
        public void AttachEventEstimatedPositionViewModel(EventEstimatedPositionViewModel eventEstimatedPositionViewModel)
        {
            _eventEstimatedPositionViewModel = eventEstimatedPositionViewModel;
        }

        /// <summary>
        /// Only for TimingEngineModule.TorteRexScoring on the scoreboard and in the Estimated Series Positions window
        /// </summary>
        public void RefreshLiveData(Series series, List<SeriesEventViewModel> seriesEventViewModels, SeriesEvent seriesEvent, Track track, Event trackEvent, List<Round> trackEventRounds, Race race, List<SeriesPointTypePositionPointViewModel> qualifyingSeriesPositionPointViewModels, List<SeriesPointTypePositionPointViewModel> finalResultSeriesPositionPointViewModels, RaceClassSortingType raceClassSortingType, EventRoundTypePointRule? eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints)
        {
            // If any required input is missing, or no live or estimated source is attached, the
            // method leaves the series result untouched and raises no notifications.
            if (series == null) { return; }
            if (seriesEventViewModels == null || seriesEventViewModels.Count == 0) { return; }
            if (track == null) { return; }
            if (trackEvent == null) { return; }
            if (trackEventRounds == null || trackEventRounds.Count == 0) { return; }
            if (race == null) { return; }
            if (_eventEstimatedPositionViewModel == null && _raceEntryLiveViewModel == null) { return; }
            // The existing result for this event is looked up before the new one is built, so that
            // it can be replaced rather than duplicated.
            SeriesEventResultViewModel priorSeriesEventResultViewModel = _seriesResultViewModel.SeriesEventResultViewModels.Where(x => x.EventLID == trackEvent.LID).FirstOrDefault();

            FinalResult finalResult = null;
            // If both sources are attached, the event estimate is used and the live race entry is
            // ignored.
            if (_eventEstimatedPositionViewModel is not null)
            {
                finalResult = SeriesHelper.ConvertEventEstimatedPositionViewModelToFinalResult(_eventEstimatedPositionViewModel, track, trackEvent, race, _driver);
                //Need to also include the TorteRexScoringSeriesPoints on the FinalResult if they apply
                if (finalResult != null && seriesEvent.PointSourceType == SeriesEventPointSourceType.TorteRexScoring)
                {
                    // The event estimate's sort points override MainTotalPoints only when this
                    // series event takes its points from TorteRexScoring.
                    finalResult.MainTotalPoints = _eventEstimatedPositionViewModel.SortPoints;
                }
            }
            else
            {
                finalResult = SeriesHelper.ConvertRaceEntryLiveViewModelToFinalResult(_raceEntryLiveViewModel, track, trackEvent, race, _driver);
                //Need to also include the TorteRexScoringSeriesPoints on the FinalResult if they apply
                if (finalResult != null && seriesEvent.PointSourceType == SeriesEventPointSourceType.TorteRexScoring)
                {
                    // Live points are calculated only once the race has a start time. If the race
                    // has not started, or the helper returns null, MainTotalPoints keeps the value
                    // the conversion set.
                    if (race.StartMicrosecondsUTC.HasValue)
                    {
                        decimal? points = PointsHelper.CalculateRaceEntryLiveViewModelPositionWithRacePointsInMemory(raceClassSortingType, _raceEntryLiveViewModel, eventRoundTypePointRule, eventRoundTypePositionPoints);
                        if(points.HasValue)
                        {
                            finalResult.MainTotalPoints = points.Value;
                        }
                    }
                }
            }
            // A null conversion result leaves the series result unchanged, and the prior event
            // result stays in place.
            if (finalResult == null)
            {
                return;
            }

            SeriesEventResultViewModel seriesEventResultViewModel = SeriesHelper.ConvertFinalResultToSeriesEventResultViewModel(_seriesResultViewModel, finalResult, series, seriesEvent, track, trackEvent, trackEventRounds, qualifyingSeriesPositionPointViewModels, finalResultSeriesPositionPointViewModels, _raceEntryLiveViewModel?.GlobalManufacturer, _raceEntryLiveViewModel?.GlobalChassisManufacturer);
            // Remove-then-add keeps a single result for this event across repeated refreshes. Only
            // the first match found above is removed.
            if (priorSeriesEventResultViewModel == null) //first time through for this event
            {
                _seriesResultViewModel.SeriesEventResultViewModels.Add(seriesEventResultViewModel);
            }
            else
            {
                _seriesResultViewModel.SeriesEventResultViewModels.Remove(priorSeriesEventResultViewModel);
                _seriesResultViewModel.SeriesEventResultViewModels.Add(seriesEventResultViewModel);
            }

            // Drops are set on the updated list before totals are calculated, so the totals are
            // computed against drop flags that already account for the new result.
            _seriesResultViewModel.SetDrops(seriesEventViewModels, series.NumberOfDrops, series.NumberOfDropsType, false);
            _seriesResultViewModel.CalculatePointsEventsTotalAfterAdjustmentsAndInMemoryTotals(series.ParticipationPoints, series.AttendancePointsAfterNumberOfEvents, series.AttendancePoints);

            // Position is not notified here; RefreshPositionChange handles that after positions
            // have been updated.
            NotifyPropertyChanged("PriorPointsEventsTotalAfterAdjustments");
            NotifyPropertyChanged("Points");
            NotifyPropertyChanged("TieBreakerDisplay");
        }

        /// <summary>
        /// This method is called after RefreshLiveData in ScoreboardViewModel only - it should be called after all of the drivers have been refreshed.
        /// </summary>
        public void RefreshPoints()
        {
            NotifyPropertyChanged("Points");
        }

        public void RefreshPositionChange()
        {
            // For example, starting position 4 and current position 6 give +2, which RowColor
            // shows as Pink.
            _positionChange = _seriesResultViewModel.Position - _startingPosition;
            NotifyPropertyChanged("PositionChange");
            NotifyPropertyChanged("RowColor");
        }
    }
}
