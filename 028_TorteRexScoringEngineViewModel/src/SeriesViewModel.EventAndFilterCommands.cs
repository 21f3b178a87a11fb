/*
 * Handles the series screen's commands: adding and removing events in the selected series,
 * regenerating qualifying and final-results position points with a wizard, adding result filters
 * by class, region or FENNELIX attributes, and switching which riders are active for SMX. Each
 * public command property creates a CommandStub on first read and wires it to its private handler.
 * Handlers read the view model's selection fields, write through ScoringEngineGlobal.DataManager,
 * then reload or refresh the affected lists. Event changes also refresh series results and the
 * globally selected event's series, while filter additions only set _isFilterRefreshNeeded instead
 * of re-filtering results here.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class SeriesViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
    {
        #region Add Event to Series Events
        /// <summary>
        /// Three checks run before anything is written: the selected track and the selected event
        /// must each pass ValidateProperty, and the event must not already be in the series. Any
        /// failure shows its message and returns. ValidateProperty runs twice on a failing check,
        /// once to test and once to get the text.
        /// </summary>
        private void addEventToSeriesCommand_OnExecuting(object? parameter)
        {
            if (string.Empty != ValidateProperty("AddEventSelectedTrack"))
            {
                ScoringEngineGlobal.ShowErrorMessage("Add Event to Series", ValidateProperty("AddEventSelectedTrack"));
                return;
            }

            if (string.Empty != ValidateProperty("AddEventsSelectedEvent"))
            {
                ScoringEngineGlobal.ShowErrorMessage("Add Event to Series", ValidateProperty("AddEventsSelectedEvent"));
                return;
            }

            // Duplicates are matched by event LID. Once this passes, the sequence number for the
            // new event comes from DefaultIfEmpty().Max() + 1. With no events the default 0 gives
            // 1, and with numbers 1, 2 and 4 in use the new event gets 5.
            if (SeriesEventViewModels.Where(x => x.EventLID == AddEventsSelectedEvent!.LID).FirstOrDefault() != null)
            {
                ScoringEngineGlobal.ShowErrorMessage("Add Event to Series", "The event selected is already in the series and can not be added again.");
                return;
            }

            // The new event is given the next sequence number, one past the highest in use, so it
            // stays unique after a removal, which does not renumber the others.
            ScoringEngineGlobal.DataManager.CreateSeriesEvent(_selectedSeries!.LID, AddEventsSelectedEvent!.LID, SeriesEventViewModels.Select(x => x.SeasonRoundNumber).DefaultIfEmpty().Max() + 1, true, _addEventsSeriesEventPointSourceType, _addEventsSeriesEventPositionsCountedType, 1, null);

            // The event list is rebuilt by LoadSeriesEvents rather than appended to. Then series
            // results and the globally selected event's series are refreshed, because both depend
            // on which events are in the series.
            LoadSeriesEvents();
            RefreshSeriesResults();
            ScoringEngineGlobal.RefreshSelectedEventSeries();
        }

        /// <summary>
        /// Created on first read and cached, so every binding gets the same instance and the
        /// handler is attached only once. The other command properties in this class follow the
        /// same pattern.
        /// </summary>
        public ICommand RemoveSelectedEventCommand
        {
            get
            {
                if (_removeSelectedEventCommand == null)
                {
                    _removeSelectedEventCommand = new CommandStub();
                    _removeSelectedEventCommand.OnExecuting += new CommandStub.ExecutingEventHandler(removeSelectedEventCommand_OnExecuting);
                }
                return _removeSelectedEventCommand;
            }
        }

        /// <summary>
        /// Does nothing without a selection, or if the user answers no to the warning.
        /// </summary>
        private void removeSelectedEventCommand_OnExecuting(object? parameter)
        {
            if (SeriesEventViewModelSelected == null)
            {
                return;
            }

            if (ScoringEngineGlobal.ShowYesNoWarningMessage("Remove Selected Event", $"Are you sure you want to remove event {SeriesEventViewModelSelected.EventName} from this series?") == false)
            {
                return;
            }

            // The stored series event is deleted only when the row maps to one. The row leaves the
            // list either way.
            var seriesEvent = SeriesEventViewModelSelected.GetSeriesEvent();
            if (seriesEvent != null)
            {
                ScoringEngineGlobal.DataManager.BulkDeleteSeriesEvent(seriesEvent);
            }

            // The collection is edited in place here, whereas the add path reloads it from
            // storage. Results are refreshed afterwards because the event set changed.
            SeriesEventViewModels.Remove(SeriesEventViewModelSelected);
            RefreshSeriesResults();
            ScoringEngineGlobal.RefreshSelectedEventSeries();
        }
        #endregion

        #region Point Assignment Wizard
        public ICommand GenerateQualifyingPointsCommand
        {
            get
            {
                if (_generateQualifyingPointsCommand == null)
                {
                    _generateQualifyingPointsCommand = new CommandStub();
                    _generateQualifyingPointsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(generateQualifyingPointsCommand_OnExecuting);
                }
                return _generateQualifyingPointsCommand;
            }
        }

        /// <summary>
        /// Asks for confirmation, since every qualifying point row of the series is replaced.
        /// </summary>
        private void generateQualifyingPointsCommand_OnExecuting(object? parameter)
        {
            if (ScoringEngineGlobal.ShowYesNoQuestionMessage("Point Wizard", "Continuing will replace all the qualifying points.  Continue?") == false)
            {
                return;
            }

            // Existing qualifying points are deleted first, so the new set replaces them rather
            // than merging with them. Final-results points are not touched.
            ScoringEngineGlobal.DataManager.DeleteSeriesPointObjects(_selectedSeries!.LID, SeriesPointType.QualifyingPoints);

            // The wizard's four settings feed the generator: points for first, bonus for first, an
            // increment, and the position at which incrementing stops. The sort type is fixed at
            // best time.
            var seriesPointTypePositionPoints = SeriesHelper.GenerateSeriesPointTypePositionPoints(SortType.BestTime, SeriesPointType.QualifyingPoints, QualifyingPointsWizardPointsForFirst, QualifyingPointsWizardBonusForFirst, QualifyingPointsWizardIncrementValue, QualifyingPointWizardStopIncrementingAtPosition);

            // One context is shared by every insert and saved once after the loop, so all new rows
            // go out in a single SaveChanges. The using declaration disposes the context when the
            // method returns.
            using var objectContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext();

            foreach (var seriesPointTypePositionPoint in seriesPointTypePositionPoints)
            {
                ScoringEngineGlobal.DataManager.CreateSeriesPointTypePositionPoint(_selectedSeries.LID, seriesPointTypePositionPoint.SeriesPointType, seriesPointTypePositionPoint.Position, seriesPointTypePositionPoint.Points, objectContext);
            }

            objectContext.SaveChanges();
            // Reloaded from storage so the grid shows the rows just saved.
            LoadQualifyingSeriesPointTypePositionPointViewModels();
        }

        public ICommand GenerateFinalResultsPointsCommand
        {
            get
            {
                if (_generateFinalResultsPointsCommand == null)
                {
                    _generateFinalResultsPointsCommand = new CommandStub();
                    _generateFinalResultsPointsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(generateFinalResultsPointsCommand_OnExecuting);
                }
                return _generateFinalResultsPointsCommand;
            }
        }

        /// <summary>
        /// Follows the same steps as the qualifying wizard, but for final-results points, with its
        /// own four settings and its own reload.
        /// </summary>
        private void generateFinalResultsPointsCommand_OnExecuting(object? parameter)
        {
            if (ScoringEngineGlobal.ShowYesNoQuestionMessage("Point Wizard", "Continuing will replace all the final results points.  Continue?") == false)
            {
                return;
            }

            ScoringEngineGlobal.DataManager.DeleteSeriesPointObjects(_selectedSeries!.LID, SeriesPointType.FinalResultsPoints);

            var seriesPointTypePositionPoints = SeriesHelper.GenerateSeriesPointTypePositionPoints(SortType.BestTime, SeriesPointType.FinalResultsPoints, FinalResultsPointsWizardPointsForFirst, FinalResultsPointsWizardBonusForFirst, FinalResultsPointsWizardIncrementValue, FinalResultsPointWizardStopIncrementingAtPosition);

            using var objectContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext();

            foreach (var seriesPointTypePositionPoint in seriesPointTypePositionPoints)
            {
                ScoringEngineGlobal.DataManager.CreateSeriesPointTypePositionPoint(_selectedSeries.LID, seriesPointTypePositionPoint.SeriesPointType, seriesPointTypePositionPoint.Position, seriesPointTypePositionPoint.Points, objectContext);
            }

            objectContext.SaveChanges();
            LoadFinalResultsSeriesPointTypePositionPointViewModels();
        }
        #endregion

        #region Class Filters
        public ICommand AddSeriesFilterCommand
        {
            get
            {
                if (_addSeriesFilterCommand == null)
                {
                    _addSeriesFilterCommand = new CommandStub();
                    _addSeriesFilterCommand.OnExecuting += new CommandStub.ExecutingEventHandler(addSeriesFilterCommand_OnExecuting);
                }
                return _addSeriesFilterCommand;
            }
        }

        /// <summary>
        /// Branches on the selected filter type. Each branch rejects a duplicate, creates the
        /// stored filter, wraps it in a view model and adds it. A type matching no branch adds
        /// nothing but still reaches the reordering and the flag at the end.
        /// </summary>
        private void addSeriesFilterCommand_OnExecuting(object? parameter)
        {
            // A class must be selected for every filter type, including region and FENNELIX filters,
            // even though only the class branch uses it.
            if (_selectedSeriesFilterRaceClass == null)
            {
                ScoringEngineGlobal.ShowErrorMessage("Add Class Filter", "A class must be selected.");
                return;
            }

            // Class filters are duplicates when their class LID matches, and the view model is
            // given the selected class object.
            if (_selectedSeriesFilterType == SeriesFilterType.RaceClass)
            {
                if (_seriesFilterViewModels.Where(x => x.RaceClassLID == _selectedSeriesFilterRaceClass?.LID).Any())
                {
                    ScoringEngineGlobal.ShowErrorMessage("Add Class Filter", "The class is already in the filter list.");
                    return;
                }

                var seriesFilter = ScoringEngineGlobal.DataManager.CreateSeriesFilter(_selectedSeries!.LID, _selectedSeriesFilterType, _selectedSeriesFilterRaceClass.LID);
                var seriesFilterViewModel = new SeriesFilterViewModel(this, seriesFilter, _selectedSeriesFilterRaceClass);

                SeriesFilterViewModels.Add(seriesFilterViewModel);
            }
            else if (_selectedSeriesFilterType == SeriesFilterType.Region)
            {
                // A region counts as a duplicate when any existing filter has the same Region
                // value. The enum is passed as a long, the same parameter that carries the class
                // LID in the branch above.
                if (_seriesFilterViewModels.Where(x => x.Region == _selectedSeriesFilterRegion).Any())
                {
                    ScoringEngineGlobal.ShowErrorMessage("Add Region Filter", "The region is already in the filter list.");
                    return;
                }

                var seriesFilter = ScoringEngineGlobal.DataManager.CreateSeriesFilter(_selectedSeries!.LID, _selectedSeriesFilterType, (long)_selectedSeriesFilterRegion);
                var seriesFilterViewModel = new SeriesFilterViewModel(this, seriesFilter, region: _selectedSeriesFilterRegion);

                SeriesFilterViewModels.Add(seriesFilterViewModel);
            }
            else if (_selectedSeriesFilterType == SeriesFilterType.FENNELIXSkill)
            {
                // Skill levels are matched and stored the same way as regions, through a cast to
                // long.
                if (_seriesFilterViewModels.Where(x => x.FENNELIXSkillLevel == _selectedSeriesFilterFENNELIXSkillLevel).Any())
                {
                    ScoringEngineGlobal.ShowErrorMessage("Add FENNELIX Skill Level Filter", "The FENNELIX skill level is already in the filter list.");
                    return;
                }

                var seriesFilter = ScoringEngineGlobal.DataManager.CreateSeriesFilter(_selectedSeries!.LID, _selectedSeriesFilterType, (long)_selectedSeriesFilterFENNELIXSkillLevel);
                var seriesFilterViewModel = new SeriesFilterViewModel(this, seriesFilter, fennelixSkillLevel: _selectedSeriesFilterFENNELIXSkillLevel);

                SeriesFilterViewModels.Add(seriesFilterViewModel);
            }
            else if (_selectedSeriesFilterType == SeriesFilterType.FENNELIXYoungJunior)
            {
                // The three boolean filter types match on both type and value. A type can
                // therefore hold one true filter and one false filter, but a second true filter is
                // rejected.
                if (_seriesFilterViewModels.Where(x => x.Type == _selectedSeriesFilterType && x.BooleanValue == _selectedSeriesFilterBoolean).Any())
                {
                    ScoringEngineGlobal.ShowErrorMessage("Add FENNELIX Young Junior Filter", "The FENNELIX young junior status is already in the filter list.");
                    return;
                }

                // True is stored as 1 and false as 0.
                var seriesFilter = ScoringEngineGlobal.DataManager.CreateSeriesFilter(_selectedSeries!.LID, _selectedSeriesFilterType, _selectedSeriesFilterBoolean ? 1 : 0);
                var seriesFilterViewModel = new SeriesFilterViewModel(this, seriesFilter, boolean: _selectedSeriesFilterBoolean);

                SeriesFilterViewModels.Add(seriesFilterViewModel);
            }
            else if (_selectedSeriesFilterType == SeriesFilterType.FENNELIXJunior)
            {
                // Same rule as the young junior branch, keyed on the junior type.
                if (_seriesFilterViewModels.Where(x => x.Type == _selectedSeriesFilterType && x.BooleanValue == _selectedSeriesFilterBoolean).Any())
                {
                    ScoringEngineGlobal.ShowErrorMessage("Add FENNELIX Junior Filter", "The FENNELIX junior status is already in the filter list.");
                    return;
                }

                var seriesFilter = ScoringEngineGlobal.DataManager.CreateSeriesFilter(_selectedSeries!.LID, _selectedSeriesFilterType, _selectedSeriesFilterBoolean ? 1 : 0);
                var seriesFilterViewModel = new SeriesFilterViewModel(this, seriesFilter, boolean: _selectedSeriesFilterBoolean);

                SeriesFilterViewModels.Add(seriesFilterViewModel);
            }
            else if (_selectedSeriesFilterType == SeriesFilterType.FENNELIXMasters)
            {
                // Same rule as the young junior branch, keyed on the masters type.
                if (_seriesFilterViewModels.Where(x => x.Type == _selectedSeriesFilterType && x.BooleanValue == _selectedSeriesFilterBoolean).Any())
                {
                    ScoringEngineGlobal.ShowErrorMessage("Add FENNELIX Masters Filter", "The FENNELIX masters status is already in the filter list.");
                    return;
                }

                var seriesFilter = ScoringEngineGlobal.DataManager.CreateSeriesFilter(_selectedSeries!.LID, _selectedSeriesFilterType, _selectedSeriesFilterBoolean ? 1 : 0);
                var seriesFilterViewModel = new SeriesFilterViewModel(this, seriesFilter, boolean: _selectedSeriesFilterBoolean);

                SeriesFilterViewModels.Add(seriesFilterViewModel);
            }

            // A new collection ordered by filter type replaces the old one, so filters of one type
            // stay grouped wherever they were added.
            SeriesFilterViewModels = new ObservableCollection<SeriesFilterViewModel>(SeriesFilterViewModels.OrderBy(x => x.Type).ToList());

            // Results are not re-filtered here. The flag marks that filtering is stale.
            _isFilterRefreshNeeded = true;
        }
        #endregion

        #region Commands
        public ICommand RefreshSeriesResultsCommand
        {
            get
            {
                if (_refreshSeriesResultsCommand == null)
                {
                    _refreshSeriesResultsCommand = new CommandStub();
                    _refreshSeriesResultsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(refreshSeriesResultsCommand_OnExecuting);
                }
                return _refreshSeriesResultsCommand;
            }
        }

        /// <summary>
        /// Recomputes series results on demand, with the same call the event commands use after
        /// they change the event list.
        /// </summary>
        private void refreshSeriesResultsCommand_OnExecuting(object? parameter)
        {
            RefreshSeriesResults();
        }

        public ICommand SMXUpdateCommand
        {
            get
            {
                if (_smxUpdateCommand == null)
                {
                    _smxUpdateCommand = new CommandStub();
                    _smxUpdateCommand.OnExecuting += new CommandStub.ExecutingEventHandler(smxUpdateCommand_OnExecuting);
                }

                return _smxUpdateCommand;
            }
        }

        /// <summary>
        /// Reactivates riders who are inactive but have points or a finish, limited to those
        /// passing the current filters. It also deactivates active riders with no points and no
        /// finishes, then re-ranks, saves and re-filters.
        /// </summary>
        private void smxUpdateCommand_OnExecuting(object? parameter)
        {
            // The waiting request is paired with the available request near the end of the method.
            ScoringEngineGlobal.OnWaitingRequest();

            // Candidates are inactive results with points after adjustments above 0 or at least
            // one finished event. An inactive result with 0 points and 0 finishes is never
            // reactivated.
            var resultsToDisable = _seriesResultViewModels.Where(x => x.IsActive == false && (x.PointsEventsTotalAfterAdjustments > 0 || x.EventsFinishedCount > 0)).ToList();

            // Apply current filter criteria
            if ((_seriesFilterViewModels.Where(x => x.Type == SeriesFilterType.RaceClass).ToList()).Count > 0)
            {
                var raceClassFilters = _seriesFilterViewModels.Where(x => x.Type == SeriesFilterType.RaceClass).ToList();
                // The loop iterates a copy made by ToArray so that entries can be removed from the
                // list during iteration. A candidate stays only if its class is among the class
                // filters.
                foreach (var seriesResultViewModel in resultsToDisable.ToArray())
                {
                    if (raceClassFilters.Select(x => x.RaceClassLID).Contains(seriesResultViewModel.RaceClassLID) == false)
                    {
                        resultsToDisable.Remove(seriesResultViewModel);
                    }
                }
            }

            // Each filter type present narrows the candidates further. Values of one type are
            // alternatives, and different types must all match. Example: class filter A plus
            // region filter X keeps a class A rider from region X, but drops a class A rider from
            // region Y. A filter type with no entries is skipped, so with no filters at all, every
            // candidate is reactivated.
            if ((_seriesFilterViewModels.Where(x => x.Type == SeriesFilterType.Region).ToList()).Count > 0)
            {
                var regionFilters = _seriesFilterViewModels.Where(x => x.Type == SeriesFilterType.Region).ToList();
                foreach (var seriesResultViewModel in resultsToDisable.ToArray())
                {
                    if (regionFilters.Select(x => x.Region).Contains(seriesResultViewModel.Region) == false)
                    {
                        resultsToDisable.Remove(seriesResultViewModel);
                    }
                }
            }

            // Candidates are narrowed by skill level against the skill filters.
            if ((_seriesFilterViewModels.Where(x => x.Type == SeriesFilterType.FENNELIXSkill).ToList()).Count > 0)
            {
                var fennelixSkillFilters = _seriesFilterViewModels.Where(x => x.Type == SeriesFilterType.FENNELIXSkill).ToList();
                foreach (var seriesResultViewModel in resultsToDisable.ToArray())
                {
                    if (fennelixSkillFilters.Select(x => x.FENNELIXSkillLevel).Contains(seriesResultViewModel.FENNELIXSkillLevel) == false)
                    {
                        resultsToDisable.Remove(seriesResultViewModel);
                    }
                }
            }

            // The rider's young junior flag must equal one of the boolean values on that type's
            // filters. If both a true and a false filter exist, every candidate passes this step.
            if ((_seriesFilterViewModels.Where(x => x.Type == SeriesFilterType.FENNELIXYoungJunior).ToList()).Count > 0)
            {
                var fennelixYoungJuniorFilters = _seriesFilterViewModels.Where(x => x.Type == SeriesFilterType.FENNELIXYoungJunior).ToList();
                foreach (var seriesResultViewModel in resultsToDisable.ToArray())
                {
                    if (fennelixYoungJuniorFilters.Select(x => x.BooleanValue).Contains(seriesResultViewModel.FENNELIXIsYoungJunior) == false)
                    {
                        resultsToDisable.Remove(seriesResultViewModel);
                    }
                }
            }

            // Same test against the junior flag.
            if ((_seriesFilterViewModels.Where(x => x.Type == SeriesFilterType.FENNELIXJunior).ToList()).Count > 0)
            {
                var fennelixJuniorFilters = _seriesFilterViewModels.Where(x => x.Type == SeriesFilterType.FENNELIXJunior).ToList();
                foreach (var seriesResultViewModel in resultsToDisable.ToArray())
                {
                    if (fennelixJuniorFilters.Select(x => x.BooleanValue).Contains(seriesResultViewModel.FENNELIXIsJunior) == false)
                    {
                        resultsToDisable.Remove(seriesResultViewModel);
                    }
                }
            }

            // Same test against the masters flag.
            if ((_seriesFilterViewModels.Where(x => x.Type == SeriesFilterType.FENNELIXMasters).ToList()).Count > 0)
            {
                var fennelixMastersFilters = _seriesFilterViewModels.Where(x => x.Type == SeriesFilterType.FENNELIXMasters).ToList();
                foreach (var seriesResultViewModel in resultsToDisable.ToArray())
                {
                    if (fennelixMastersFilters.Select(x => x.BooleanValue).Contains(seriesResultViewModel.FENNELIXIsMasters) == false)
                    {
                        resultsToDisable.Remove(seriesResultViewModel);
                    }
                }
            }

            // Every candidate left after the filters is switched to active.
            foreach (var results in resultsToDisable)
            {
                results.SetIsActive(true);
            }

            // This pass ignores filters. Any active result with 0 points and 0 finished events is
            // switched to inactive, including one just activated above if it matches.
            foreach (var results in _seriesResultViewModels.Where(x => x.IsActive == true && x.PointsEventsTotalAfterAdjustments == 0 && x.EventsFinishedCount == 0).ToList())
            {
                results.SetIsActive(false);
            }

            // Ranking and saving run before filtering, so the filtered view reflects the new
            // active states and positions.
            RankAndSavePointSeriesResultViewModels();
            FilterSeriesResultViewModels();
            ScoringEngineGlobal.OnAvailableRequest();
            ScoringEngineGlobal.ShowInformationMessage("SMX Update", "Riders have been updated for SMX series visibility");
        }

        /// <summary>
        /// Lazily created and cached like the other commands. Its handler,
        /// pushSeriesCommand_OnExecuting, runs on each execution.
        /// </summary>
        public ICommand PushSeriesCommand
        {
            get
            {
                if (_pushSeriesCommand == null)
                {
                    _pushSeriesCommand = new CommandStub();
                    _pushSeriesCommand.OnExecuting += new CommandStub.ExecutingEventHandler(pushSeriesCommand_OnExecuting);
                }

                return _pushSeriesCommand;
            }
        }
        #endregion
    }
}
