/*
 * Loads and refreshes the state behind the series screen: searching series by name and date range,
 * opening one with its events, point tables and filters, and building the per-driver standings.
 * Standings are held unfiltered in _seriesResultViewModels, and FilteredSeriesResultViewModels is
 * rebuilt from that list by race class and active/removed state whenever it changes.
 * RefreshSeriesResults recalculates, ranks and saves the standings, while
 * LoadSeriesResultViewModels only reads what is already stored. Long operations are wrapped
 * between ScoringEngineGlobal.OnWaitingRequest and OnAvailableRequest. Several loaders read
 * _selectedSeries without a null check, and SelectSeries calls them only after a series has been
 * found.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using RaceClass = TorteRex.ScoringEngine.Model.RaceClass;
using Series = TorteRex.ScoringEngine.Model.Series;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class SeriesViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Rebuilds the visible standings from the full list using the selected race class and the
        /// active/removed filter. The list is replaced with a new collection rather than edited in
        /// place.
        /// </summary>
        public void FilterSeriesResultViewModels()
        {
            // With no race class selected there is nothing to filter by, so the previous filtered
            // collection is kept.
            if (_selectedRaceClass == null)
                return;

            // Only the Active and Removed cases assign a result; any other filter value falls
            // through and leaves the filtered collection as it was.
            switch (_seriesResultFilterType)
            {
                case SeriesResultFilterType.Active:
                    // LID 0 is the "(All)" placeholder entry, so no class filter is applied and
                    // the existing order of the full list is kept without re-sorting.
                    if (_selectedRaceClass.LID == 0)
                        FilteredSeriesResultViewModels = new ObservableCollection<SeriesResultViewModel>(_seriesResultViewModels.Where(x => x.IsActive));
                    else
                        FilteredSeriesResultViewModels = new ObservableCollection<SeriesResultViewModel>(_seriesResultViewModels.Where(x => x.IsActive && x.RaceClassLID == _selectedRaceClass.LID).OrderBy(x => x.RaceClassName).ThenBy(x => x.Position).ThenByDescending(x => x.PointsEventsTotalAfterAdjustments).ThenBy(x => x.DriverFirstName).ThenBy(x => x.DriverLastName));
                    break;
                case SeriesResultFilterType.Removed:
                    // Same split as the Active case, but it keeps the drivers whose IsActive is
                    // false, either across all classes or within the chosen class.
                    if (_selectedRaceClass.LID == 0)
                        FilteredSeriesResultViewModels = new ObservableCollection<SeriesResultViewModel>(_seriesResultViewModels.Where(x => !x.IsActive));
                    else
                        FilteredSeriesResultViewModels = new ObservableCollection<SeriesResultViewModel>(_seriesResultViewModels.Where(x => !x.IsActive && x.RaceClassLID == _selectedRaceClass.LID).OrderBy(x => x.RaceClassName).ThenBy(x => x.Position).ThenByDescending(x => x.PointsEventsTotalAfterAdjustments).ThenBy(x => x.DriverFirstName).ThenBy(x => x.DriverLastName));
                    break;
            }
        }

        /// <summary>
        /// Recalculates standings for the selected series: refresh from stored data, rank, save,
        /// sort, then rebuild the class list and filtered view and record the refresh time. The
        /// ranking must come before the save so the stored positions are the new ones, and the sort
        /// must follow the ranking because it orders by Position.
        /// </summary>
        public void RefreshSeriesResults()
        {
            // With no series selected the method returns before the waiting request, so no
            // matching available request is needed.
            if (_selectedSeries == null)
                return;

            ScoringEngineGlobal.OnWaitingRequest();

            // The current list is passed in alongside the series LID, and the helper's returned
            // list replaces the field.
            _seriesResultViewModels = SeriesHelper.RefreshSeriesResultViewModels(_selectedSeries.LID, _seriesResultViewModels);

            //First Rank the Drivers
            _seriesResultViewModels = SeriesHelper.RankSeriesResultViewModels(_seriesResultViewModels, _selectedSeries.TieBreakerRule);

            //Save the ranking
            SeriesHelper.SaveSeriesResultViewModels(_seriesResultViewModels);

            //Then Sort the order for display purposes
            _seriesResultViewModels = _seriesResultViewModels.OrderBy(x => x.RaceClassName).ThenBy(x => x.Position).ThenByDescending(x => x.PointsEventsTotalAfterAdjustments).ThenBy(x => x.DriverFirstName).ThenBy(x => x.DriverLastName).ToList();

            // Each result gets a back-reference to this view model so it can reach the series
            // screen after the list has been replaced.
            foreach (var x in _seriesResultViewModels)
            {
                x.AttachSeriesViewModel(this);
            }

            _seriesResultViewModels = _seriesResultViewModels.OrderBy(x => x.RaceClassName).ThenBy(x => x.Position).ThenByDescending(x => x.PointsEventsTotalAfterAdjustments).ThenBy(x => x.DriverFirstName).ThenBy(x => x.DriverLastName).ToList();
            // The class list is rebuilt from the refreshed results before filtering, because a
            // class may have gained or lost drivers, and it resets the class selection before
            // FilterSeriesResultViewModels runs.
            LoadSeriesResultRaceClasses();
            FilterSeriesResultViewModels();
            // The previous selection may point at an object that is no longer in the rebuilt list,
            // so the selection is cleared.
            SelectedFilteredSeriesResultViewModel = null;

            // The refresh time is stored on the series and written through the data manager, then
            // SelectedSeries is re-announced so bindings to it pick up the new timestamp.
            _selectedSeries.LastRefreshDateTime = DateTime.Now;
            ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries, null);
            NotifyPropertyChanged("SelectedSeries");
            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Sets the starting state of the screen before any series is loaded: an empty series for
        /// editing, a search window, new-series defaults, point-wizard defaults and the race class
        /// filter.
        /// </summary>
        private void Initialize()
        {
            IsEditMode = false;
            _editableSeries = new Series();
            // The default search window runs from 186 days before today to 31 days after it,
            // roughly six months back and one month ahead.
            _searchSeriesStartDate = DateTime.Today.Subtract(TimeSpan.FromDays(186));
            _searchSeriesEndDate = DateTime.Today.Add(TimeSpan.FromDays(31));
            _seriesSearchResultViewModels = new ObservableCollection<SeriesSearchResultViewModel>();

            #region New Series Values

            // These go through the property setters, unlike the wizard fields below, which are
            // assigned directly.
            EditableSeriesName = string.Empty;
            EditableSeriesSeasonAbbreviation = String.Empty;
            EditableSeriesSeasonYear = DateTime.Today.Year;
            EditableSeriesType = SeriesType.Basic;
            EditableSeriesStartDate = DateTime.Today;
            EditableSeriesEndDate = DateTime.Today.AddDays(30);

            #endregion New Series Values

            #region Qualifying Points Wizard Form Values

            // The qualifying wizard starts with every value at zero.
            _qualifyingPointsWizardPointsForFirst = 0;
            _qualifyingPointsWizardBonusForFirst = 0;
            _qualifyingPointsWizardIncrementValue = 0;
            _qualifyingPointWizardStopIncrementingAtPosition = 0;

            #endregion Qualifying Points Wizard Form Values

            #region Final Results Points Wizard Form Values

            // The final-results wizard starts with 100 points for first, a bonus of 3 for first,
            // an increment of 1, and incrementing stopping at position 50.
            _finalResultsPointsWizardPointsForFirst = 100;
            _finalResultsPointsWizardBonusForFirst = 3;
            _finalResultsPointsWizardIncrementValue = 1;
            _finalResultsPointWizardStopIncrementingAtPosition = 50;

            #endregion Final Results Points Wizard Form Values

            _isFilterRefreshNeeded = false;

            _seriesFilterViewModels = new ObservableCollection<SeriesFilterViewModel>();
            _seriesResultFilterType = SeriesResultFilterType.Active;
            // The class list starts with a single LID 0 "(All)" entry that is selected at once, so
            // FilterSeriesResultViewModels passes its null check and treats the selection as "no
            // class filter".
            _raceClasses = new ObservableCollection<RaceClass>()
            {
                new RaceClass()
                {
                    LID = 0,
                    Color = "Transparent",
                    Name = "(All)"
                }
            };

            _selectedRaceClass = _raceClasses[0];
        }

        /// <summary>
        /// Picks the opening state of the screen: the new-series form when the data store holds no
        /// series, otherwise the search panel with results for the current criteria.
        /// </summary>
        private void LoadSeries()
        {
            _seriesSearchResultViewModels = new ObservableCollection<SeriesSearchResultViewModel>();

            // With no series stored, the screen opens on a blank new-series form with the cancel
            // option hidden. These defaults repeat the ones in Initialize and also set the
            // tie-breaker rule to AllPoints.
            if (ScoringEngineGlobal.DataManager.GetSeriesCount() == 0)
            {
                SeriesEditingCancelVisible = false;

                EditableSeriesName = string.Empty;
                EditableSeriesSeasonAbbreviation = String.Empty;
                EditableSeriesSeasonYear = DateTime.Today.Year;
                EditableSeriesType = SeriesType.Basic;
                EditableSeriesStartDate = DateTime.Today;
                EditableSeriesEndDate = DateTime.Today.AddDays(30);
                EditableSeriesTieBreakerRule = SeriesTieBreakerRule.AllPoints;

                SeriesEditingVisible = true;
            }
            else
            {
                SearchSeriesVisible = true;
                // SearchSeries already sets the search panels visible and assigns the results
                // collection; the results panel is re-shown and change-notified here only when the
                // search found something.
                SearchSeries(_searchSeriesName, _searchSeriesStartDate, _searchSeriesEndDate);
                if (_seriesSearchResultViewModels.Count > 0)
                {
                    SearchSeriesResultsVisible = true;
                    NotifyPropertyChanged("SeriesSearchResultViewModels");
                }

                // Editing, cancel and settings panels stay hidden while the search list is shown.
                SeriesEditingVisible = false;
                SeriesEditingCancelVisible = false;
                SeriesSettingsVisible = false;
            }
        }

        /// <summary>
        /// Opens the series chosen in the search results. GetSeries is reached through a
        /// null-conditional call, so with no search row selected SelectedSeries becomes null and
        /// nothing else loads.
        /// </summary>
        private void SelectSeries()
        {
            ScoringEngineGlobal.OnWaitingRequest();
            SelectedSeries = _selectedSeriesSearchResultViewModel?.GetSeries();

            if (SelectedSeries != null)
            {
                SearchSeriesVisible = false;
                SearchSeriesResultsVisible = false;
                SeriesSettingsVisible = true;
                // The order matters only in that every loader after LoadTracks reads the selected
                // series, which has just been set and checked for null; NotifyAll then refreshes
                // bindings once everything is loaded.
                LoadTracks();
                LoadSeriesEvents();
                LoadQualifyingSeriesPointTypePositionPointViewModels();
                LoadFinalResultsSeriesPointTypePositionPointViewModels();
                LoadSeriesFilterRaceClassesAndSeriesFilterViewModels();
                NotifyAll();
            }
            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Searches series by name and date range and shows the results newest first by start date.
        /// </summary>
        private void SearchSeries(string seriesName, DateTime duringStartDate, DateTime duringEndDate)
        {
            // The end date is widened to the last second of that day. For example, an end date at
            // midnight of a day becomes 23:59:59 on that same day, so series on the end day itself
            // are included.
            var seriesList = ScoringEngineGlobal.DataManager.GetSeriesByNameDuringDate(seriesName, duringStartDate, duringEndDate.AddDays(1).AddSeconds(-1));
            SeriesSearchResultViewModels = ConvertSeriesToSeriesSearchResultViewModels(seriesList.OrderByDescending(x => x.StartDate).ToList());
            SearchSeriesVisible = true;
            SearchSeriesResultsVisible = true;
            SeriesSettingsVisible = false;
        }

        /// <summary>
        /// Wraps each series in a search-result view model that holds a reference to this screen. A
        /// null or empty input yields an empty collection, never null, so callers can read Count
        /// directly.
        /// </summary>
        private ObservableCollection<SeriesSearchResultViewModel> ConvertSeriesToSeriesSearchResultViewModels(List<Series> seriesList)
        {
            var seriesSearchResultViewModels = new ObservableCollection<SeriesSearchResultViewModel>();

            if (seriesList == null)
                return seriesSearchResultViewModels;

            if (seriesList.Count == 0)
                return seriesSearchResultViewModels;

            foreach (var series in seriesList)
            {
                SeriesSearchResultViewModel seriesSearchResultViewModel = new SeriesSearchResultViewModel(this, series);
                seriesSearchResultViewModels.Add(seriesSearchResultViewModel);
            }

            return seriesSearchResultViewModels;
        }

        /// <summary>
        /// Builds a new Series object for the edit screen with every listed property copied one by
        /// one, so edits made on the screen do not touch the instance passed in until they are
        /// saved. Any property not listed here keeps the default from new Series(), so a property
        /// added to Series must also be added here to survive editing.
        /// </summary>
        private Series CopySeriesForEditScreen(Series series)
        {
            return new Series()
            {
                LID = series.LID,
                ID = series.ID,
                GUID = series.GUID,
                Name = series.Name,
                SeasonAbbreviation = series.SeasonAbbreviation,
                SeasonYear = series.SeasonYear,
                Type = series.Type,
                StartDate = series.StartDate,
                EndDate = series.EndDate,
                TieBreakerRule = series.TieBreakerRule,

                LastRefreshDateTime = series.LastRefreshDateTime,
                LastSyncTimeZoneID = series.LastSyncTimeZoneID,
                LastSyncDateTimeUTC = series.LastSyncDateTimeUTC,

                Description = series.Description,
                AttendancePoints = series.AttendancePoints,
                AttendancePointsAfterNumberOfEvents = series.AttendancePointsAfterNumberOfEvents,
                NumberOfDrops = series.NumberOfDrops,
                NumberOfDropsType = series.NumberOfDropsType,
                NumberOfEventsRegisteredInRaceClass = series.NumberOfEventsRegisteredInRaceClass,
                NumberOfEventsFinishedInRaceClass = series.NumberOfEventsFinishedInRaceClass,
                ParticipationPoints = series.ParticipationPoints,
                QualifyingPointSourceType = series.QualifyingPointSourceType,
                QualifyingPositionSourceType = series.QualifyingPositionSourceType,
                QualifyingNoPositionPoints = series.QualifyingNoPositionPoints,
                AdditionalPointsTQ = series.AdditionalPointsTQ,
               
                MainRacePointsLapInFirst = series.MainRacePointsLapInFirst,
                MainRacePointsLapInSecond = series.MainRacePointsLapInSecond,
                MainRacePointsLapInThird = series.MainRacePointsLapInThird,
                MainRacePointsEachLap = series.MainRacePointsEachLap, 
                FinalResultsPointSourceType = series.FinalResultsPointSourceType,
                FinalResultsPositionSourceType = series.FinalResultsPositionSourceType,
                FinalResultsNoPositionPoints = series.FinalResultsNoPositionPoints,
                IsNotInMainForFinalResultsReplacementEnabled = series.IsNotInMainForFinalResultsReplacementEnabled,
                NotInMainForFinalResultsReplacement = series.NotInMainForFinalResultsReplacement,
                IsDisqualificationForFinalResultsReplacementEnabled = series.IsDisqualificationForFinalResultsReplacementEnabled,
                DisqualificationForFinalResultsReplacement = series.DisqualificationForFinalResultsReplacement,
                IsDidNotStartForFinalResultsReplacementEnabled = series.IsDidNotStartForFinalResultsReplacementEnabled,
                DidNotStartForFinalResultsReplacement = series.DidNotStartForFinalResultsReplacement,
                IsDidNotFinishForFinalResultsReplacementEnabled = series.IsDidNotFinishForFinalResultsReplacementEnabled,
                DidNotFinishForFinalResultsReplacement = series.DidNotFinishForFinalResultsReplacement,
                IsPermanentNumberVisible = series.IsPermanentNumberVisible,
                IsManufacturerShownInReport = series.IsManufacturerShownInReport,
                IsTieBreakerShownInReport = series.IsTieBreakerShownInReport,
                IsTotalPointsWithoutDropsShownInReport = series.IsTotalPointsWithoutDropsShownInReport,
                IsTotalPointsAdjustmentShownInReport = series.IsTotalPointsAdjustmentShownInReport,
                IsEventsRegisteredCountShownInReport = series.IsEventsRegisteredCountShownInReport,
                IsEventsFinishedCountShownInReport = series.IsEventsFinishedCountShownInReport,
                IsTopQualifierIndicatorShownInReport = series.IsTopQualifierIndicatorShownInReport,
                IsTopQualifierCountShownInReport = series.IsTopQualifierCountShownInReport,
                IsTopFinishCountsShownInReport = series.IsTopFinishCountsShownInReport,
                IsQualifyingRoundsPointsBreakdownShownInReport = series.IsQualifyingRoundsPointsBreakdownShownInReport,
                IsFinalPositionPerEventShownInReport = series.IsFinalPositionPerEventShownInReport,
                IsEventDetailsShownInReport = series.IsEventDetailsShownInReport,
                IsEventDetailsNameShownInReport = series.IsEventDetailsNameShownInReport
            };
        }
   
        /// <summary>
        /// Loads all active tracks, using an empty name filter, into the add-event track list and
        /// selects the first one. When no tracks are returned, AddEventSelectedTrack is not
        /// assigned and keeps its previous value.
        /// </summary>
        private void LoadTracks()
        {
            AddEventTracks = new ObservableCollection<Track>(ScoringEngineGlobal.DataManager.GetTracksActiveByName(string.Empty));

            if (AddEventTracks.Count > 0)
            {
                AddEventSelectedTrack = AddEventTracks[0];
            }
        }

        /// <summary>
        /// Loads events for the track chosen in the add-event form, limited to the selected series'
        /// date range, and resets the add-event options. It needs _selectedSeries set whenever a
        /// track is selected.
        /// </summary>
        private void LoadEvents()
        {
            if (AddEventSelectedTrack == null)
                AddEventEvents = new ObservableCollection<Event>();
            else
            {
                // The series end date is widened to 23:59:59 of that day, as in SearchSeries, so
                // events on the final day are listed; the first event is then preselected.
                AddEventEvents = new ObservableCollection<Event>(ScoringEngineGlobal.DataManager.GetEventsActiveByTrackLIDNameDuringDate(_addEventSelectedTrack.LID, string.Empty, _selectedSeries.StartDate, _selectedSeries.EndDate.AddDays(1).AddSeconds(-1)));
                if (AddEventEvents.Count > 0)
                {
                    AddEventsSelectedEvent = AddEventEvents[0];
                }
            }
            // The point source and positions-counted options are reset to Standard and Finished on
            // every call, whether or not a track is selected.
            AddEventsSeriesEventPointSourceType = SeriesEventPointSourceType.Standard;
            AddEventsSeriesEventPositionsCountedType = SeriesEventPositionsCountedType.Finished;
        }

        /// <summary>
        /// Rebuilds the series event list for the selected series and links each event view model
        /// back to this screen. It is cleared first, so with no series selected the list ends up
        /// empty rather than stale.
        /// </summary>
        private void LoadSeriesEvents()
        {
            SeriesEventViewModels = new ObservableCollection<SeriesEventViewModel>();

            if (_selectedSeries != null)
            {
                SeriesEventViewModels = new ObservableCollection<SeriesEventViewModel>(SeriesHelper.LoadSeriesEventViewModels(_selectedSeries.LID));
                NotifyPropertyChanged("SeriesEventViewModels");
                foreach (var x in SeriesEventViewModels)
                {
                    x.AttachSeriesViewModel(this);
                }
            }
        }

        /// <summary>
        /// Loads the qualifying points table, ordered by position, for the selected series;
        /// _selectedSeries must not be null.
        /// </summary>
        private void LoadQualifyingSeriesPointTypePositionPointViewModels()
        {
            var seriesPointTypePositionPointModels = ScoringEngineGlobal.DataManager.GetSeriesPointTypePositionPointBySeriesPointTypeOrderByPosition(_selectedSeries.LID, SeriesPointType.Qualifying);
            QualifyingSeriesPointTypePositionPointViewModels = new ObservableCollection<SeriesPointTypePositionPointViewModel>(SeriesHelper.ConvertSeriesPointTypePositionPointModelsToSeriesPointTypePositionPointViewModels(seriesPointTypePositionPointModels));
        }

        /// <summary>
        /// Same as the qualifying loader but for final-result points, with the same need for a
        /// selected series.
        /// </summary>
        private void LoadFinalResultsSeriesPointTypePositionPointViewModels()
        {
            var seriesPointTypePositionPointModels = ScoringEngineGlobal.DataManager.GetSeriesPointTypePositionPointBySeriesPointTypeOrderByPosition(_selectedSeries.LID, SeriesPointType.FinalResult);
            FinalResultsSeriesPointTypePositionPointViewModels = new ObservableCollection<SeriesPointTypePositionPointViewModel>(SeriesHelper.ConvertSeriesPointTypePositionPointModelsToSeriesPointTypePositionPointViewModels(seriesPointTypePositionPointModels));
        }

        /// <summary>
        /// Turns the stored filters of the selected series into view models and resets the
        /// add-filter form. Each stored filter keeps its setting as a single number in Value, which
        /// is read here according to the filter Type.
        /// </summary>
        private void LoadSeriesFilterRaceClassesAndSeriesFilterViewModels()
        {
            var seriesFilters = ScoringEngineGlobal.DataManager.GetSeriesFilters(_selectedSeries.LID);
            // All race classes are fetched, including inactive ones, so a stored filter that names
            // an inactive class still resolves to that class.
            var raceClasses = ScoringEngineGlobal.DataManager.GetRaceClasses();
            var regions = Enum.GetValues(typeof(Region)).Cast<Region>().ToList();
            var fennelixSkillLevels = Enum.GetValues(typeof(FENNELIXSkillLevel)).Cast<FENNELIXSkillLevel>().ToList();

            SeriesFilterViewModels = new ObservableCollection<SeriesFilterViewModel>();
            foreach (var seriesFilter in seriesFilters)
            {
                RaceClass raceClass = null;
                Region? region = null;
                FENNELIXSkillLevel? fennelixSkill = null;
                bool? boolean = null;

                switch (seriesFilter.Type)
                {
                    case SeriesFilterType.RaceClass:
                        // A class LID with no match gives a null raceClass, and the filter is
                        // still listed.
                        raceClass = raceClasses.Where(x => x.LID == seriesFilter.Value).FirstOrDefault();
                        break;
                    case SeriesFilterType.Region:
                        // Region and FENNELIX skill filters store the enum value as an integer, so a
                        // stored number with no matching member still casts without error.
                        region = (Region)seriesFilter.Value;
                        break;

                    case SeriesFilterType.FENNELIXSkill:
                        fennelixSkill = (FENNELIXSkillLevel)seriesFilter.Value;
                        break;

                    case SeriesFilterType.AddWinnersOfSelectedRaceClassesToTopQualifier:
                        // The three flag-style filter types treat a stored 1 as true and any other
                        // number as false.
                        boolean = seriesFilter.Value == 1;
                        break;

                    case SeriesFilterType.FinalResultsQualifiersRaceStatusOverride:
                        boolean = seriesFilter.Value == 1;
                        break;
                    case SeriesFilterType.UpdateSeriesEventWithFinalResultsAdjustments:
                        boolean = seriesFilter.Value == 1;
                        break;
                    default:
                        // Filter types not handled above are skipped with continue, so they never
                        // appear in SeriesFilterViewModels.
                        continue;
                }

                SeriesFilterViewModel seriesFilterViewModel = new SeriesFilterViewModel(this, seriesFilter, raceClass, region, fennelixSkill, boolean);
                SeriesFilterViewModels.Add(seriesFilterViewModel);
            }

            // The add-filter form goes back to a race class filter, offering active classes only
            // and preselecting the first one, or null when none are active, with NoPreference for
            // region and skill and true for the flag.
            SelectedSeriesFilterType = SeriesFilterType.RaceClass;
            SeriesFilterRaceClasses = new ObservableCollection<RaceClass>(raceClasses.Where(x => x.IsActive).ToList());
            SelectedSeriesFilterRaceClass = SeriesFilterRaceClasses.FirstOrDefault<RaceClass>();
            SelectedSeriesFilterRegion = Region.NoPreference;
            SelectedSeriesFilterFENNELIXSkillLevel = FENNELIXSkillLevel.NoPreference;
            SelectedSeriesFilterBoolean = true;

        }

        /// <summary>
        /// This method gets the SeriesResult List from the data manager and returns it in a proper structured collection
        /// </summary>
        private void LoadSeriesResultViewModels()
        {
            // Unlike RefreshSeriesResults, this reads the stored standings as they are, without
            // ranking or saving.
            ScoringEngineGlobal.OnWaitingRequest();

            if (_selectedSeries != null)
            {
                _seriesResultViewModels = SeriesHelper.LoadSeriesResultViewModels(_selectedSeries.LID);

                // Back-references and sorting happen only when there are results; the empty list
                // from the helper is kept as it is.
                if (_seriesResultViewModels.Count > 0)
                {
                    foreach (var seriesResultViewModel in _seriesResultViewModels)
                    {
                        seriesResultViewModel.AttachSeriesViewModel(this);
                    }

                    // Sort order: race class name, then position, then adjusted points total from
                    // highest to lowest, then first and last name as final tie-breakers.
                    _seriesResultViewModels = _seriesResultViewModels.OrderBy(x => x.RaceClassName).ThenBy(x => x.Position).ThenByDescending(x => x.PointsEventsTotalAfterAdjustments).ThenBy(x => x.DriverFirstName).ThenBy(x => x.DriverLastName).ToList();
                }
            }
            else
            {
                _seriesResultViewModels = new List<SeriesResultViewModel>();
            }

            // The class list and filter are rebuilt even when there is no series, so the screen is
            // left with just the "(All)" entry and an empty filtered list.
            LoadSeriesResultRaceClasses();
            FilterSeriesResultViewModels();

            // The first visible row is preselected when there is one; otherwise the selection is
            // cleared.
            if (FilteredSeriesResultViewModels.Count == 0)
            {
                SelectedFilteredSeriesResultViewModel = null;
            }
            else
            {
                SelectedFilteredSeriesResultViewModel = FilteredSeriesResultViewModels[0];
            }

            // With Standard qualifying points the per-round breakdown option is hidden and also
            // switched off, so it cannot remain set while hidden. Custom shows it without changing
            // its value, and any other source type leaves both as they were.
            if (QualifyingPointSourceType == PointSourceType.Standard)
            {
                IsQualifyingRoundsPointsBreakdownShownInReportVisible = false;
                IsQualifyingRoundsPointsBreakdownShownInReport = false;
            }
            else if (QualifyingPointSourceType == PointSourceType.Custom)
            {
                IsQualifyingRoundsPointsBreakdownShownInReportVisible = true;
            }
            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Rebuilds the race class filter list as the LID 0 "(All)" entry followed by the classes
        /// that appear in the current standings. The selection then goes back to the first entry,
        /// so a class picked before a reload is not kept.
        /// </summary>
        private void LoadSeriesResultRaceClasses()
        {
            RaceClasses = new ObservableCollection<RaceClass>() { new RaceClass { LID = 0, Color = "Transparent", Name = "(All)" } };

            // One LID is taken per result, so the list can repeat the same class several times;
            // the data manager call returns the classes to add.
            List<long> raceClassLIDs = _seriesResultViewModels.Select(x => x.RaceClassLID).ToList();

            foreach (RaceClass raceClass in ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDs))
            {
                RaceClasses.Add(raceClass);
            }

            SelectedRaceClass = _raceClasses[0];
        }

        /// <summary>
        /// Runs a full standings refresh only when a filter change has flagged one, then clears the
        /// flag. The flag is cleared even when RefreshSeriesResults returns early for lack of a
        /// series, but not if it throws.
        /// </summary>
        private void CheckForFilterChangeRefresh()
        {
            if (_isFilterRefreshNeeded)
            {
                RefreshSeriesResults();
                _isFilterRefreshNeeded = false;
            }
        }
    }
}
