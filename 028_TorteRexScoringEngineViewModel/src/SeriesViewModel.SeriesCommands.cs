/*
 * Handles the series screen's commands: search, create, select, save, cancel, change, edit and
 * delete each have a lazily built CommandStub whose handler changes which panels are visible and
 * reads or writes series data through ScoringEngineGlobal.DataManager. Create and edit fill the
 * shared _editableSeries, and save then persists it. In edit mode save updates the existing row;
 * otherwise it creates a new series with default position-point tables and, if a copy source is
 * set, copies events, point setups and filters from that source. Cancel and save reset
 * _editableSeries and the copy flags, and NotifyAll makes the bindings reread their values after
 * those direct field writes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.ScoringEngine.ViewModel.Helpers;

using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    /// <summary>
    /// Simple ViewModel for tracking with DataValidationRule
    /// </summary>
    public partial class SeriesViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Raises PropertyChanged for the search, editing, point-setup, replacement and
        /// report-option property names. Handlers below assign _editableSeries or its members
        /// through the field, and a field write raises no notification, so they call this
        /// afterwards to make the view reread every listed value.
        /// </summary>
        private void NotifyAll()
        {
            NotifyPropertyChanged("SearchSeriesVisible");
            NotifyPropertyChanged("SearchSeriesResultsVisible");

            NotifyPropertyChanged("SeriesEditingVisible");
            NotifyPropertyChanged("SeriesEditingCancelVisible");

            NotifyPropertyChanged("SeriesSettingsVisible");

            NotifyPropertyChanged("SearchSeriesName");
            NotifyPropertyChanged("SearchSeriesStartDate");
            NotifyPropertyChanged("SearchSeriesEndDate");
            NotifyPropertyChanged("SeriesSearchResultViewModels");
            NotifyPropertyChanged("SelectedSeriesSearchResultViewModel");

            NotifyPropertyChanged("SelectedSeries");
            NotifyPropertyChanged("IsEditMode");
            NotifyPropertyChanged("EditableSeriesLabel");
            NotifyPropertyChanged("EditableSeriesName");
            NotifyPropertyChanged("EditableSeriesSeasonAbbreviation");
            NotifyPropertyChanged("EditableSeriesSeasonYear");
            NotifyPropertyChanged("EditableSeriesType");
            NotifyPropertyChanged("EditableSeriesStartDate");
            NotifyPropertyChanged("EditableSeriesEndDate");
            NotifyPropertyChanged("EditableSeriesTieBreakerRule");
            NotifyPropertyChanged("EditableSeriesDescription");
            NotifyPropertyChanged("AttendancePoints");
            NotifyPropertyChanged("AttendancePointsAfterNumberOfEvents");
            NotifyPropertyChanged("NumberOfDrops");
            NotifyPropertyChanged("NumberOfDropsType");
            NotifyPropertyChanged("NumberOfEventsRegisteredInRaceClass");

            NotifyPropertyChanged("ParticipationPoints");
            NotifyPropertyChanged("QualifyingPointSourceType");
            NotifyPropertyChanged("QualifyingPositionSourceType");
            NotifyPropertyChanged("QualifyingSeriesPointTypePositionPointViewModels");
            NotifyPropertyChanged("QualifyingPointsWizardPointsForFirst");
            NotifyPropertyChanged("QualifyingPointsWizardBonusForFirst");
            NotifyPropertyChanged("QualifyingPointsWizardIncrementValue");
            NotifyPropertyChanged("QualifyingPointWizardStopIncrementingAtPosition");
            NotifyPropertyChanged("QualifyingNoPositionPoints");
            NotifyPropertyChanged("AdditionalPointsTQ");

            NotifyPropertyChanged("MainRacePointsLapInFirst");
            NotifyPropertyChanged("MainRacePointsLapInSecond");
            NotifyPropertyChanged("MainRacePointsLapInThird");
            NotifyPropertyChanged("MainRacePointsEachLap");

            NotifyPropertyChanged("FinalResultsPointSourceType");
            NotifyPropertyChanged("FinalResultsPositionSourceType");
            NotifyPropertyChanged("FinalResultsSeriesPointTypePositionPointViewModels");
            NotifyPropertyChanged("FinalResultsPointsWizardPointsForFirst");
            NotifyPropertyChanged("FinalResultsPointsWizardBonusForFirst");
            NotifyPropertyChanged("FinalResultsPointsWizardIncrementValue");
            NotifyPropertyChanged("FinalResultsPointWizardStopIncrementingAtPosition");
            NotifyPropertyChanged("FinalResultsNoPositionPoints");

            NotifyPropertyChanged("IsNotInMainForFinalResultsReplacementEnabled");
            NotifyPropertyChanged("NotInMainForFinalResultsReplacement");

            NotifyPropertyChanged("IsDisqualificationForFinalResultsReplacementEnabled");
            NotifyPropertyChanged("DisqualificationForFinalResultsReplacement");

            NotifyPropertyChanged("IsDidNotStartForFinalResultsReplacementEnabled");
            NotifyPropertyChanged("DidNotStartForFinalResultsReplacement");

            NotifyPropertyChanged("IsDidNotFinishForFinalResultsReplacementEnabled");
            NotifyPropertyChanged("DidNotFinishForFinalResultsReplacement");

            NotifyPropertyChanged("IsPermanentNumberVisible");

            NotifyPropertyChanged("IsManufacturerShownInReport");
            NotifyPropertyChanged("IsTieBreakerShownInReport");
            NotifyPropertyChanged("IsTotalPointsWithoutDropsShownInReport");
            NotifyPropertyChanged("IsTotalPointsAdjustmentShownInReport");
            NotifyPropertyChanged("IsEventsRegisteredCountShownInReport");
            NotifyPropertyChanged("IsEventsFinishedCountShownInReport");
            NotifyPropertyChanged("IsTopQualifierIndicatorShownInReport");
            NotifyPropertyChanged("IsTopQualifierCountShownInReport");
            NotifyPropertyChanged("IsTopFinishCountsShownInReport");
            NotifyPropertyChanged("IsQualifyingRoundsPointsBreakdownShownInReport");
            NotifyPropertyChanged("IsFinalPositionPerEventShownInReport");
            NotifyPropertyChanged("IsEventDetailsShownInReport");
            NotifyPropertyChanged("IsEventDetailsNameShownInReport");
            NotifyPropertyChanged("IsOnlyTopPositionsInReport");
            NotifyPropertyChanged("TopPositionsInReport");
            NotifyPropertyChanged("IsOnlyPositionsWithPointsInReport");
        }

        #region Series Add Event
        /// <summary>
        /// Runs three copy steps in a fixed order: events, point setups, then filters. Each step
        /// checks for null series and its own IsCopy flag and returns early, so any mix of flags
        /// works. Only the filter step calls UpdateSeries when its flag is off.
        /// </summary>
        private void CopySeriesOptionsOnNewSeriesCreation(Series oldSeries, Series newSeries)
        {
            CopyAllEvents(oldSeries, newSeries);

            CopyAllSeriesPointSetups(oldSeries, newSeries);

            CopyAllSeriesFilters(oldSeries, newSeries);
        }
        /// <summary>
        /// Copies the old series' event links to the new series. Each copied link keeps the same
        /// event, round number, drop flag, point source, counted positions and multiplier, and is
        /// keyed to newSeries.LID.
        /// </summary>
        private void CopyAllEvents(Series oldSeries, Series newSeries)
        {
            if (null == oldSeries)
                return;

            if (null == newSeries)
                return;

            if (!IsCopyAllEvents)
                return;

            // The links are read before the shared context is opened; an empty list leaves the
            // loop with nothing to add, and the save then commits no new links.
            List<SeriesEvent> seriesEvents = ScoringEngineGlobal.DataManager.GetSeriesEventsSeriesLID(oldSeries.LID);

            using (ScoringEngineDbContext databaseContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                // All creates are queued on one context, so SaveChanges below commits them
                // together; if a create throws, the using block disposes the context and that
                // SaveChanges is never reached.
                foreach (SeriesEvent seriesEvent in seriesEvents)
                {
                    ScoringEngineGlobal.DataManager.CreateSeriesEvent(newSeries.LID,
                                                                      seriesEvent.EventLID,
                                                                      seriesEvent.SeasonRoundNumber,
                                                                      seriesEvent.IsDropAllowed,
                                                                      seriesEvent.PointSourceType,
                                                                      seriesEvent.PositionsCountedType,
                                                                      seriesEvent.PointMultiplier,
                                                                      databaseContext);
                }

                // Commits every copied link in one save at the end rather than one save per link.
                databaseContext.SaveChanges();
            }
        }

        /// <summary>
        /// Copies the scalar point, drop, replacement and report settings from the old series onto
        /// newSeries. It then persists them and replaces the new series' default qualifying and
        /// final-result position-point rows with copies of the old series' rows. When called from
        /// save, newSeries is the in-memory object returned by CreateSeries, so these writes
        /// overwrite the literal zero and false defaults it was created with.
        /// </summary>
        private void CopyAllSeriesPointSetups(Series oldSeries, Series newSeries)
        {
            if (null == oldSeries)
                return;

            if (null == newSeries)
                return;

            if (!IsCopyAllSeriesPointSetups)
                return;

            // Plain field-by-field assignment onto the entity; nothing reaches the database until
            // the UpdateSeries call after this block.
            newSeries.AttendancePoints = oldSeries.AttendancePoints;
            newSeries.AttendancePointsAfterNumberOfEvents = oldSeries.AttendancePointsAfterNumberOfEvents;
            newSeries.NumberOfDrops = oldSeries.NumberOfDrops;
            newSeries.NumberOfDropsType = oldSeries.NumberOfDropsType;
            newSeries.NumberOfEventsRegisteredInRaceClass = oldSeries.NumberOfEventsRegisteredInRaceClass;
            newSeries.NumberOfEventsFinishedInRaceClass = oldSeries.NumberOfEventsFinishedInRaceClass;
            newSeries.ParticipationPoints = oldSeries.ParticipationPoints;
            newSeries.QualifyingPointSourceType = oldSeries.QualifyingPointSourceType;
            newSeries.QualifyingPositionSourceType = oldSeries.QualifyingPositionSourceType;
            newSeries.QualifyingNoPositionPoints = oldSeries.QualifyingNoPositionPoints;
            newSeries.AdditionalPointsTQ = oldSeries.AdditionalPointsTQ;

            newSeries.MainRacePointsLapInFirst = oldSeries.MainRacePointsLapInFirst;
            newSeries.MainRacePointsLapInSecond = oldSeries.MainRacePointsLapInSecond;
            newSeries.MainRacePointsLapInThird = oldSeries.MainRacePointsLapInThird;
            newSeries.MainRacePointsEachLap = oldSeries.MainRacePointsEachLap;

            newSeries.FinalResultsPointSourceType = oldSeries.FinalResultsPointSourceType;
            newSeries.FinalResultsPositionSourceType = oldSeries.FinalResultsPositionSourceType;
            newSeries.FinalResultsNoPositionPoints = oldSeries.FinalResultsNoPositionPoints;

            newSeries.IsNotInMainForFinalResultsReplacementEnabled = oldSeries.IsNotInMainForFinalResultsReplacementEnabled;
            newSeries.NotInMainForFinalResultsReplacement = oldSeries.NotInMainForFinalResultsReplacement;

            newSeries.IsDisqualificationForFinalResultsReplacementEnabled = oldSeries.IsDisqualificationForFinalResultsReplacementEnabled;
            newSeries.DisqualificationForFinalResultsReplacement = oldSeries.DisqualificationForFinalResultsReplacement;

            newSeries.IsDidNotStartForFinalResultsReplacementEnabled = oldSeries.IsDidNotStartForFinalResultsReplacementEnabled;
            newSeries.DidNotStartForFinalResultsReplacement = oldSeries.DidNotStartForFinalResultsReplacement;

            newSeries.IsDidNotFinishForFinalResultsReplacementEnabled = oldSeries.IsDidNotFinishForFinalResultsReplacementEnabled;
            newSeries.DidNotFinishForFinalResultsReplacement = oldSeries.DidNotFinishForFinalResultsReplacement;

            newSeries.IsPermanentNumberVisible = oldSeries.IsPermanentNumberVisible;

            newSeries.IsManufacturerShownInReport = oldSeries.IsManufacturerShownInReport;
            newSeries.IsTieBreakerShownInReport = oldSeries.IsTieBreakerShownInReport;
            newSeries.IsTotalPointsWithoutDropsShownInReport = oldSeries.IsTotalPointsWithoutDropsShownInReport;
            newSeries.IsTotalPointsAdjustmentShownInReport = oldSeries.IsTotalPointsAdjustmentShownInReport;
            newSeries.IsEventsRegisteredCountShownInReport = oldSeries.IsEventsRegisteredCountShownInReport;
            newSeries.IsEventsFinishedCountShownInReport = oldSeries.IsEventsFinishedCountShownInReport;
            newSeries.IsTopQualifierIndicatorShownInReport = oldSeries.IsTopQualifierIndicatorShownInReport;
            newSeries.IsTopQualifierCountShownInReport = oldSeries.IsTopQualifierCountShownInReport;
            newSeries.IsTopFinishCountsShownInReport = oldSeries.IsTopFinishCountsShownInReport;
            newSeries.IsQualifyingRoundsPointsBreakdownShownInReport = oldSeries.IsQualifyingRoundsPointsBreakdownShownInReport;
            newSeries.IsFinalPositionPerEventShownInReport = oldSeries.IsFinalPositionPerEventShownInReport;
            newSeries.IsEventDetailsShownInReport = oldSeries.IsEventDetailsShownInReport;
            newSeries.IsEventDetailsNameShownInReport = oldSeries.IsEventDetailsNameShownInReport;

            // Update shown options after copying
            ScoringEngineGlobal.DataManager.UpdateSeries(newSeries);

            // First delete all the Series Point Type Position Point Objects
            // that were created on Series Create.
            ScoringEngineGlobal.DataManager.DeleteSeriesPointObjects(newSeries.LID,
                                                                     SeriesPointType.Qualifying);
            // Both point types are deleted before the copy, because save has already generated
            // default rows for the new series; without the deletes, the copied rows would be added
            // next to those defaults instead of replacing them.
            ScoringEngineGlobal.DataManager.DeleteSeriesPointObjects(newSeries.LID,
                                                                     SeriesPointType.FinalResult);

            // Get old series Point Type Positon Point Objects
            List<SeriesPointTypePositionPoint> seriesPointTypePositionPointsQual =
                ScoringEngineGlobal.DataManager.GetSeriesPointTypePositionPointBySeriesPointTypeOrderByPosition(oldSeries.LID,
                                                                                                                 SeriesPointType.Qualifying);

            // Reads the old series' final-result rows ordered by position, as the qualifying rows
            // were read above. Both lists are read before the context is opened.
            List<SeriesPointTypePositionPoint> seriesPointTypePositionPointsFinal =
                ScoringEngineGlobal.DataManager.GetSeriesPointTypePositionPointBySeriesPointTypeOrderByPosition(oldSeries.LID,
                                                                                                                 SeriesPointType.FinalResult);

            // One context holds the inserts for both point types. Qualifying rows are queued
            // first, then final-result rows, and a single SaveChanges commits them.
            using (ScoringEngineDbContext databaseContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                // Each copy takes its SeriesPointType from the source row; because the source list
                // was queried by type, every row in this loop is a qualifying row.
                foreach (SeriesPointTypePositionPoint seriesPointTypePositionPoint in seriesPointTypePositionPointsQual)
                {
                    ScoringEngineGlobal.DataManager.CreateSeriesPointTypePositionPoint(newSeries.LID,
                                                                                       seriesPointTypePositionPoint.SeriesPointType,
                                                                                       seriesPointTypePositionPoint.Position,
                                                                                       seriesPointTypePositionPoint.Points,
                                                                                       databaseContext);
                }
                // Same copy for the final-result rows: position and points are kept, and only the
                // series LID changes to the new series.
                foreach (SeriesPointTypePositionPoint seriesPointTypePositionPoint in seriesPointTypePositionPointsFinal)
                {
                    ScoringEngineGlobal.DataManager.CreateSeriesPointTypePositionPoint(newSeries.LID,
                                                                                       seriesPointTypePositionPoint.SeriesPointType,
                                                                                       seriesPointTypePositionPoint.Position,
                                                                                       seriesPointTypePositionPoint.Points,
                                                                                       databaseContext);
                }

                // Commits all copied position-point rows of both types in one save.
                databaseContext.SaveChanges();
            }
        }

        /// <summary>
        /// Copies the old series' filters (type and value) to the new series when
        /// IsCopyAllSeriesFilters is set. When the flag is off, newSeries is still passed to
        /// UpdateSeries before returning, but when the flag is on this method makes no UpdateSeries
        /// call.
        /// </summary>
        private void CopyAllSeriesFilters(Series oldSeries, Series newSeries)
        {
            if (null == oldSeries)
                return;

            if (null == newSeries)
                return;

            if (!IsCopyAllSeriesFilters)
            {
                // This UpdateSeries is reached only when filters are not copied; a null series on
                // either side returns before it.
                ScoringEngineGlobal.DataManager.UpdateSeries(newSeries);
                return;
            }

            // Filters are read before the context opens; for a source series with no filters the
            // loop adds nothing.
            List<SeriesFilter> seriesFilters = ScoringEngineGlobal.DataManager.GetSeriesFilters(oldSeries.LID);

            using (ScoringEngineDbContext databaseContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                // Each filter is recreated under newSeries.LID with its original Type and Value on
                // the shared context.
                foreach (SeriesFilter seriesFilter in seriesFilters)
                {
                    ScoringEngineGlobal.DataManager.CreateSeriesFilter(newSeries.LID,
                                                                       seriesFilter.Type,
                                                                       seriesFilter.Value,
                                                                       databaseContext);
                }

                // One SaveChanges commits all copied filters together.
                databaseContext.SaveChanges();
            }
        }
        #endregion

        #region Series Search Command
        /// <summary>
        /// Built on first read and cached in _enterOnSearchCommand, so the handler is attached only
        /// once and each later read returns the same instance; every command property below follows
        /// this pattern.
        /// </summary>
        public ICommand EnterOnSearchCommand
        {
            get
            {
                if (_enterOnSearchCommand == null)
                {
                    _enterOnSearchCommand             = new CommandStub();
                    _enterOnSearchCommand.OnExecuting += new CommandStub.ExecutingEventHandler(enterOnSearchCommand_OnExecuting);
                }
                return _enterOnSearchCommand;
            }
        }
        /// <summary>
        /// Enter in the search box starts a new series only when the search produced no results,
        /// and the create handler then pre-fills the name from the current search text. With one or
        /// more results nothing happens, and the parameter is not used.
        /// </summary>
        private void enterOnSearchCommand_OnExecuting(object parameter)
        {
            if (SeriesSearchResultViewModels.Count == 0)
                createSeriesCommand_OnExecuting(null);
        }
        #endregion

        #region Series Create Command
        public ICommand CreateSeriesCommand
        {
            get
            {
                if (_createSeriesCommand == null)
                {
                    _createSeriesCommand             = new CommandStub();
                    _createSeriesCommand.OnExecuting += new CommandStub.ExecutingEventHandler(createSeriesCommand_OnExecuting);
                }
                return _createSeriesCommand;
            }
        }

        /// <summary>
        /// Prepares the editor for a new series. It clears the copy source and all three copy
        /// flags, leaves edit mode, fills _editableSeries with defaults, and switches from the
        /// search panels to the editing panel with focus on the name field.
        /// </summary>
        private void createSeriesCommand_OnExecuting(object parameter)
        {
            // Work is being done through copy menu.
            CreateCopySeries = null;

            // The copy flags are reset here so that choices left from an earlier copy do not
            // affect this create; save reads them only through
            // CopySeriesOptionsOnNewSeriesCreation.
            IsCopyAllEvents = false;
            IsCopyAllSeriesPointSetups = false;
            IsCopyAllSeriesFilters = false;

            // The label is notified right after the mode flips, so the editor heading matches
            // create mode before the fields are filled.
            IsEditMode = false;
            NotifyPropertyChanged("EditableSeriesLabel");

            // Editable series must be non-null so that the 
            // data binding getters and setters work.
            EditableSeriesName = _searchSeriesName;
            // These are direct field writes that raise no notifications; NotifyAll below covers
            // them. SeasonAbbreviation is not set here, so it keeps whatever the last reset gave
            // it: null after save, empty after cancel.
            _editableSeries.SeasonYear = DateTime.Now.Year;
            _editableSeries.Type = SeriesType.SingleClass;
            _editableSeries.StartDate = DateTime.Today;
            // The end date is the last minute of today. For example, today at 00:00 plus one day
            // is tomorrow at 00:00, and minus one minute gives today at 23:59. The reset after
            // save uses 31 days instead.
            _editableSeries.EndDate = DateTime.Today.AddDays(1).AddMinutes(-1);
            _editableSeries.TieBreakerRule = SeriesTieBreakerRule.EarliestQualification;
            _editableSeries.Description = String.Empty;
            _editableSeries.LastRefreshDateTime = null;
            _editableSeries.LastSyncTimeZoneID = null;
            _editableSeries.LastSyncDateTimeUTC = null;

            // Sent after all defaults are written, so every bound field reads the primed values at
            // once instead of a partly filled series.
            NotifyAll();

            // The search panels are hidden before the editing panels are shown; focus is requested
            // last, once the name field is visible.
            SearchSeriesVisible = false;
            SearchSeriesResultsVisible = false;
            SeriesEditingVisible = true;
            SeriesEditingCancelVisible = true;
            EditableSeriesNameFocus = true;
        }
        #endregion
        #region Series Select Command
        public ICommand SelectSeriesCommand
        {
            get 
            {
                if (_selectSeriesCommand == null)
                {
                    _selectSeriesCommand             = new CommandStub();
                    _selectSeriesCommand.OnExecuting += new CommandStub.ExecutingEventHandler(selectSeriesCommand_OnExecuting);
                }
                return _selectSeriesCommand; 
            }
        }

        /// <summary>
        /// Runs the same selection logic that save and change use; the command parameter is
        /// ignored.
        /// </summary>
        private void selectSeriesCommand_OnExecuting(object parameter)
        {
            SelectSeries();
        }
        #endregion

        #region Series Save Command
        public ICommand SaveSeriesCommand
        {
            get
            {
                if (_saveSeriesCommand == null)
                {
                    _saveSeriesCommand             = new CommandStub();
                    _saveSeriesCommand.OnExecuting += new CommandStub.ExecutingEventHandler(saveSeriesCommand_OnExecuting);
                }
                return _saveSeriesCommand;
            }
        }

        /// <summary>
        /// Checks the name, start date and end date in that order. The first one whose
        /// ValidateProperty message is not empty is shown and the save stops; it stops before the
        /// waiting state is entered, so no matching available request is needed on that path. The
        /// message is computed twice for a failing field: once for the test and once for display.
        /// </summary>
        private void saveSeriesCommand_OnExecuting(object parameter)
        {
            if (ValidateProperty("EditableSeriesName") != String.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Save Series", ValidateProperty("EditableSeriesName"));
                return;
            }
            if (ValidateProperty("EditableSeriesStartDate") != String.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Save Series", ValidateProperty("EditableSeriesStartDate"));
                return;
            }
            if (ValidateProperty("EditableSeriesEndDate") != String.Empty)
            {
                ScoringEngineGlobal.ShowErrorMessage("Save Series", ValidateProperty("EditableSeriesEndDate"));
                return;
            }

            // Starts the waiting state, which is ended by OnAvailableRequest at the end of this
            // method on both the edit and the create paths.
            ScoringEngineGlobal.OnWaitingRequest();

            // In edit mode _editableSeries is the copy made by the edit command, so saving it
            // writes the user's changes over the stored series and then reselects it through a
            // fresh search result wrapper.
            if (_isEditMode == true)
            {
                // Only update Series properties
                ScoringEngineGlobal.DataManager.UpdateSeries(_editableSeries);

                // A new wrapper is set as the selected search result before SelectSeries, so the
                // selection refresh works from the saved values rather than the earlier selection.
                SelectedSeriesSearchResultViewModel = new SeriesSearchResultViewModel(this, _editableSeries);
                SelectSeries();
            }
            else
            {
                // Create new row in DB
                Series createdSeries = ScoringEngineGlobal.DataManager.CreateSeries(_editableSeries.Name,
                                                _editableSeries.SeasonAbbreviation,
                                                _editableSeries.SeasonYear,
                                                _editableSeries.Type,
                                                _editableSeries.StartDate,
                                                _editableSeries.EndDate,
                                                _editableSeries.TieBreakerRule,
                                                _editableSeries.LastRefreshDateTime,
                                                null,
                                                null,
                                                _editableSeries.Description,
                                                0,
                                                0,
                                                0,
                                                _editableSeries.NumberOfDropsType,
                                                0,
                                                0,
                                                0,
                                                PointSourceType.Simple,
                                                _editableSeries.QualifyingPositionSourceType,
                                                0,
                                                2,
                                                0,
                                                0,
                                                0,
                                                0,
                                                PointSourceType.Simple,
                                                _editableSeries.FinalResultsPositionSourceType,
                                                0,
                                                false,
                                                0m,
                                                false,
                                                0,
                                                false,
                                                0,
                                                false,
                                                0,
                                                false,
                                                false,
                                                false,
                                                true,
                                                true,
                                                true,
                                                false,
                                                true,
                                                true,
                                                true,
                                                false,
                                                false,
                                                true,
                                                false,
                                                false,
                                                10,
                                                false);

                // We must call Series Point Type Position Point creation methods
                // only after we have created a valid Series LID.
                List<SeriesPointTypePositionPoint> defaultSeriesPointTypePositionPointsQual =
                    SeriesHelper.GenerateSeriesPointTypePositionPoints(SortType.ByValue,
                                                                       SeriesPointType.Qualifying,
                                                                       0.0m,
                                                                       0.0m,
                                                                       0.0m,
                                                                       0);

                // Default position-point rows are generated for both point types, sorted by value:
                // the qualifying table with all-zero arguments and the final-result table with
                // nonzero ones. The rows are stored only after CreateSeries has returned a series
                // with a LID to attach them to.
                List<SeriesPointTypePositionPoint> defaultSeriesPointTypePositionPointsFinal =
                    SeriesHelper.GenerateSeriesPointTypePositionPoints(SortType.ByValue,
                                                                       SeriesPointType.FinalResult,
                                                                       100.0m,
                                                                       3.0m,
                                                                       1.0m,
                                                                       50);

                // Both default tables are inserted on one context and committed by one
                // SaveChanges.
                using (ScoringEngineDbContext databaseContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    // Every default row is bound to createdSeries.LID; only the generated type,
                    // position and points are taken from each row.
                    foreach (SeriesPointTypePositionPoint seriesPointTypePositionPoint in defaultSeriesPointTypePositionPointsQual)
                    {
                        ScoringEngineGlobal.DataManager.CreateSeriesPointTypePositionPoint(createdSeries.LID,
                                                                                           seriesPointTypePositionPoint.SeriesPointType,
                                                                                           seriesPointTypePositionPoint.Position,
                                                                                           seriesPointTypePositionPoint.Points,
                                                                                           databaseContext);
                    }
                    // Final-result defaults are queued after the qualifying ones on the same
                    // context.
                    foreach (SeriesPointTypePositionPoint seriesPointTypePositionPoint in defaultSeriesPointTypePositionPointsFinal)
                    {
                        ScoringEngineGlobal.DataManager.CreateSeriesPointTypePositionPoint(createdSeries.LID,
                                                                                           seriesPointTypePositionPoint.SeriesPointType,
                                                                                           seriesPointTypePositionPoint.Position,
                                                                                           seriesPointTypePositionPoint.Points,
                                                                                           databaseContext);
                    }

                    // Commits the default tables before any copy runs; the point-setup copy step
                    // deletes exactly these rows, so this order must stay.
                    databaseContext.SaveChanges();
                }

                // A copy runs only when a copy source is set and its LID is not 0; the create
                // command clears the source, so a plain create skips this block.
                if (null != _createCopySeries && 
                    0 != _createCopySeries.LID)
                {
                    // createdSeries is passed as the target, so copied scalar settings land on the
                    // same object that is wrapped for selection just below.
                    CopySeriesOptionsOnNewSeriesCreation(_createCopySeries, createdSeries);
                }

                // Wraps the in-memory createdSeries, which the copy step may already have changed,
                // and makes it the selected series.
                SelectedSeriesSearchResultViewModel = new SeriesSearchResultViewModel(this, createdSeries);
                SelectSeries();
            }

            // Reset default for create
            _editableSeries = new Series();
            // After either save path, _editableSeries is replaced by a blank series for the next
            // create: empty name, null abbreviation and year, and an end date 31 days after today.
            _editableSeries.Name = String.Empty;
            _editableSeries.SeasonAbbreviation = null;
            _editableSeries.SeasonYear = null;
            _editableSeries.Type = SeriesType.SingleClass;
            _editableSeries.StartDate = DateTime.Today;
            _editableSeries.EndDate = DateTime.Today.AddDays(31);
            _editableSeries.TieBreakerRule = SeriesTieBreakerRule.EarliestQualification;

            _editableSeries.LastRefreshDateTime = null;
            _editableSeries.LastSyncTimeZoneID = null;
            _editableSeries.LastSyncDateTimeUTC = null;

            _editableSeries.Description = String.Empty;

            // Only the basic editor fields are notified here, not the full NotifyAll list, since
            // only these fields of _editableSeries were reset.
            NotifyPropertyChanged("EditableSeriesName");
            NotifyPropertyChanged("EditableSeriesSeasonAbbreviation");
            NotifyPropertyChanged("EditableSeriesSeasonYear");
            NotifyPropertyChanged("EditableSeriesType");
            NotifyPropertyChanged("EditableSeriesStartDate");
            NotifyPropertyChanged("EditableSeriesEndDate");
            NotifyPropertyChanged("EditableSeriesTieBreakerRule");
            NotifyPropertyChanged("EditableSeriesDescription");

            // Closes the editor and shows the settings panel for the series just selected.
            SeriesEditingVisible = false;
            SeriesSettingsVisible = true;

            // Ends the waiting state started before the edit-or-create branch.
            ScoringEngineGlobal.OnAvailableRequest();
        }
        #endregion
        #region Series Cancel Command
        public ICommand CancelSeriesCommand
        {
            get
            {
                if (_cancelSeriesCommand == null)
                {
                    _cancelSeriesCommand             = new CommandStub();
                    _cancelSeriesCommand.OnExecuting += new CommandStub.ExecutingEventHandler(cancelSeriesCommand_OnExecuting);
                }
                return _cancelSeriesCommand;
            }
        }

        /// <summary>
        /// Drops any unsaved edits by replacing _editableSeries with blank defaults, which match
        /// the reset after save except that SeasonAbbreviation is an empty string. It also clears
        /// the copy source and flags. In edit mode it goes back to the settings panel of the
        /// still-selected series; in create mode it reloads the series list instead.
        /// </summary>
        private void cancelSeriesCommand_OnExecuting(object parameter)
        {
            _editableSeries = new Series(); 
            _editableSeries.Name = String.Empty;
            _editableSeries.SeasonAbbreviation = String.Empty;
            _editableSeries.SeasonYear = null;
            _editableSeries.Type = SeriesType.SingleClass;
            _editableSeries.StartDate = DateTime.Today;
            _editableSeries.EndDate = DateTime.Today.AddDays(31);
            _editableSeries.TieBreakerRule = SeriesTieBreakerRule.EarliestQualification;

            _editableSeries.LastRefreshDateTime = null;
            _editableSeries.LastSyncTimeZoneID = null;
            _editableSeries.LastSyncDateTimeUTC = null;

            _editableSeries.Description = String.Empty;

            // Notifies the reset editor fields so a later editor view does not show the discarded
            // values.
            NotifyPropertyChanged("EditableSeriesName");
            NotifyPropertyChanged("EditableSeriesSeasonAbbreviation");
            NotifyPropertyChanged("EditableSeriesSeasonYear");
            NotifyPropertyChanged("EditableSeriesType");
            NotifyPropertyChanged("EditableSeriesStartDate");
            NotifyPropertyChanged("EditableSeriesEndDate");
            NotifyPropertyChanged("EditableSeriesTieBreakerRule");

            // Copy choices are cleared as in the create command, so a cancelled copy does not
            // carry over to the next save.
            CreateCopySeries = null;
            IsCopyAllEvents = false;
            IsCopyAllSeriesPointSetups = false;
            IsCopyAllSeriesFilters = false;

            // _isEditMode is still the value from the create or edit command that opened the
            // editor, so it decides which screen the cancel returns to.
            if (true == _isEditMode)
            {
                SeriesEditingVisible = false;
                SeriesSettingsVisible = true;
            }
            else
            {
                LoadSeries();
            }
        }
        #endregion

        #region Series Change Command
        public ICommand ChangeSeriesCommand
        {
            get
            {
                if (_changeSeriesCommand == null)
                {
                    _changeSeriesCommand             = new CommandStub();
                    _changeSeriesCommand.OnExecuting += new CommandStub.ExecutingEventHandler(changeSeriesCommand_OnExecuting);
                }
                return _changeSeriesCommand;
            }
        }

        /// <summary>
        /// Returns from a selected series to the search view. It first checks for a filter refresh
        /// while the current series is still selected, then clears both selection properties and
        /// runs SelectSeries with nothing selected. Finally it shows the search panel and searches
        /// again with no name and the stored date range.
        /// </summary>
        private void changeSeriesCommand_OnExecuting(object parameter)
        {
            // This must run before the selection is cleared below, since it is the last step that
            // still has the current series selected.
            CheckForFilterChangeRefresh();

            SelectedSeriesSearchResultViewModel = null;
            SelectedSeries = null;

            SelectSeries();

            SearchSeriesVisible = true;
            SeriesSettingsVisible = false;
            SearchSeriesNameFocus = true;

            // A null name with the stored start and end dates lists every series in that date
            // range, not only those matching the last name typed.
            SearchSeries(null, _searchSeriesStartDate, _searchSeriesEndDate);
        }
        #endregion

        #region Series Edit Command
        public ICommand EditSeriesCommand
        {
            get
            {
                if (_editSeriesCommand == null)
                {
                    _editSeriesCommand             = new CommandStub();
                    _editSeriesCommand.OnExecuting += new CommandStub.ExecutingEventHandler(editSeriesCommand_OnExecuting);
                }
                return _editSeriesCommand;
            }
        }

        /// <summary>
        /// Opens the editor on the selected series. It resets SeriesSelectedIndex to 0, enters edit
        /// mode so save takes the update path, and shows the editing panel in place of the settings
        /// panel.
        /// </summary>
        private void editSeriesCommand_OnExecuting(object parameter)
        {
            // The index is reset before the panels switch, the same reset the delete command does
            // before removing a series.
            SeriesSelectedIndex = 0;

            IsEditMode = true;
            NotifyPropertyChanged("EditableSeriesLabel");
            SeriesEditingVisible = true;
            SeriesEditingCancelVisible = true;
            SeriesSettingsVisible = false;

            // Parameter is ignored for now,
            // but we still need to create a copy so that
            // we do not change main details in the live RaceManager
            _editableSeries = CopySeriesForEditScreen(SelectedSeries); 

            // Needed because _editableSeries was just replaced through the field; without it the
            // editor would keep showing the values of the previous editable series.
            NotifyAll();

            EditableSeriesNameFocus = true;
        }
        #endregion
        #region Series Delete Command
        public ICommand DeleteSeriesCommand
        {
            get
            {
                if (_deleteSeriesCommand == null)
                {
                    _deleteSeriesCommand             = new CommandStub();
                    _deleteSeriesCommand.OnExecuting += new CommandStub.ExecutingEventHandler(deleteSeriesCommand_OnExecuting);
                }
                return _deleteSeriesCommand;
            }
        }

        /// <summary>
        /// Deletes the selected series after a yes/no confirmation; answering no changes nothing
        /// and never enters the waiting state. _selectedSeries must be set, since its Name is read
        /// to build the prompt. Dependent rows are removed before their parents: round results,
        /// event results and series results, then filters, then event links, then both point
        /// tables, and finally the series itself.
        /// </summary>
        private void deleteSeriesCommand_OnExecuting(object parameter)
        {
            if (ScoringEngineGlobal.ShowYesNoWarningMessage("Delete Series",
                                                            "Are you sure you want to delete the series (" +
                                                            _selectedSeries.Name + ")?"))
            {
                ScoringEngineGlobal.OnWaitingRequest();

                // The index is reset before any rows are removed, the same step the edit command
                // takes.
                SeriesSelectedIndex = 0;

                // Get records to delete
                List<SeriesResult> seriesResultsToDelete = ScoringEngineGlobal.DataManager.GetSeriesResults(_selectedSeries.LID);
                // All three result lists are fetched by series LID before any of them is deleted.
                List<SeriesEventResult> seriesEventResultsToDelete = ScoringEngineGlobal.DataManager.GetSeriesEventResults(_selectedSeries.LID);
                List<SeriesEventRoundResult> seriesEventRoundsResultsToDelete = ScoringEngineGlobal.DataManager.GetSeriesEventRoundResults(_selectedSeries.LID);

                // Delete records
                ScoringEngineGlobal.DataManager.BulkDeleteSeriesEventRoundResults(seriesEventRoundsResultsToDelete);
                // The bulk deletes run from the innermost records outward: round results first,
                // then event results, then series results.
                ScoringEngineGlobal.DataManager.BulkDeleteSeriesEventResults(seriesEventResultsToDelete);
                ScoringEngineGlobal.DataManager.BulkDeleteSeriesResults(seriesResultsToDelete);

                // Get records to delete
                List<SeriesFilter> seriesFiltersToDelete = ScoringEngineGlobal.DataManager.GetSeriesFilters(_selectedSeries.LID);

                // Delete records
                ScoringEngineGlobal.DataManager.BulkDeleteSeriesEventFilters(seriesFiltersToDelete);

                // Get records to delete
                List<SeriesEvent> seriesEventsToDelete = ScoringEngineGlobal.DataManager.GetSeriesEventsSeriesLID(_selectedSeries.LID);

                // Delete Records
                ScoringEngineGlobal.DataManager.BulkDeleteSeriesEvents(seriesEventsToDelete);
                // Refreshes the selected event's series list right after the series' event links
                // are deleted, before the point rows and the series row go.
                ScoringEngineGlobal.RefreshSelectedEventSeries();

                // Delete Series Bonus Records
                ScoringEngineGlobal.DataManager.DeleteSeriesPointObjects(_selectedSeries.LID,
                                                                         SeriesPointType.Qualifying);
                // Removes the final-result position-point rows, as the qualifying rows were
                // removed just above; both types go before the series row itself.
                ScoringEngineGlobal.DataManager.DeleteSeriesPointObjects(_selectedSeries.LID,
                                                                         SeriesPointType.FinalResult);

                // Finally Delete the requested Series
                ScoringEngineGlobal.DataManager.DeleteSeries(_selectedSeries);
                // The settings panel is hidden before LoadSeries reloads the list without the
                // deleted series.
                SeriesSettingsVisible = false;
                LoadSeries();

                // Ends the waiting state only on the confirmed path; the declined path never
                // started it.
                ScoringEngineGlobal.OnAvailableRequest();
            }
        }
        #endregion

        #region Series Add Event Command
        /// <summary>
        /// Built lazily and cached in _addEventToSeriesCommand like the other commands, so
        /// addEventToSeriesCommand_OnExecuting is attached to the stub exactly once.
        /// </summary>
        public ICommand AddEventToSeriesCommand
        {
            get
            {
                if (_addEventToSeriesCommand == null)
                {
                    _addEventToSeriesCommand             = new CommandStub();
                    _addEventToSeriesCommand.OnExecuting += new CommandStub.ExecutingEventHandler(addEventToSeriesCommand_OnExecuting);
                }
                return _addEventToSeriesCommand;
            }
        }
        #endregion
    }
}
