/*
 * Provides the series results commands and the property validation for the series view model. Each
 * command is built lazily on the first read of its property, as a CommandStub whose OnExecuting
 * event is wired to a private handler. Remove all and restore all set the active flag on the
 * currently filtered results, rerank and save the whole result list using the selected series
 * tie-breaker rule, and then refilter. Both steps sit between a waiting request and an available
 * request. The two report commands pass the selected series to the report view model. The
 * IDataErrorInfo indexer sends each property name to ValidateProperty, which returns an empty
 * string when the value is valid.
 */
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class SeriesViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
    {
        #region ScoringEngineControls

        #region RemoveAllCommands

        /// <inheritdoc />
        public ICommand RemoveAllCommand
        {
            get
            {
                // The command is created only while the field is null, so the handler is
                // subscribed once. Later reads return the same instance and add no further
                // handlers.
                if (_removeAllCommand == null)
                {
                    _removeAllCommand = new CommandStub();
                    _removeAllCommand.OnExecuting += removeAllCommand_OnExecuting;
                }

                return _removeAllCommand;
            }
        }

        /// <summary>
        /// Handles the OnExecuting event of the removeAllCommand control.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void removeAllCommand_OnExecuting(object parameter)
        {
            // Signals busy before the work. OnAvailableRequest at the end of the handler is its
            // counterpart.
            ScoringEngineGlobal.OnWaitingRequest();

            // Only results that pass the current filter are deactivated. Results hidden by the
            // filter keep their active state.
            foreach (var item in FilteredSeriesResultViewModels)
                item.SetIsActive(false);

            // Ranking covers every result, not just the filtered ones, so positions stay
            // consistent across the whole series. ToList hands the helper a new list, and the
            // ranked output is what gets saved.
            SeriesHelper.SaveSeriesResultViewModels(
                SeriesHelper.RankSeriesResultViewModels(_seriesResultViewModels.ToList(),
                    _selectedSeries.TieBreakerRule));

            // Refiltering after the save makes the filtered collection reflect the new active
            // flags and ranks.
            FilterSeriesResultViewModels();

            ScoringEngineGlobal.OnAvailableRequest();
        }

        #endregion RemoveAllCommands

        #region RestoreAllCommands

        /// <inheritdoc />
        public ICommand RestoreAllCommand
        {
            get
            {
                // Same lazy, single-subscription pattern as RemoveAllCommand.
                if (_restoreAllCommand == null)
                {
                    _restoreAllCommand = new CommandStub();
                    _restoreAllCommand.OnExecuting += restoreAllCommand_OnExecuting;
                }

                return _restoreAllCommand;
            }
        }

        /// <summary>
        /// Handles the OnExecuting event of the restoreAllCommand control.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void restoreAllCommand_OnExecuting(object parameter)
        {
            ScoringEngineGlobal.OnWaitingRequest();

            // Mirrors the remove handler but reactivates the filtered results. The steps after it
            // (rank all, save, refilter) are the same.
            foreach (var item in FilteredSeriesResultViewModels)
                item.SetIsActive(true);

            SeriesHelper.SaveSeriesResultViewModels(
                SeriesHelper.RankSeriesResultViewModels(_seriesResultViewModels.ToList(),
                    _selectedSeries.TieBreakerRule));

            FilterSeriesResultViewModels();

            ScoringEngineGlobal.OnAvailableRequest();
        }

        #endregion RestoreAllCommands

        #region ViewSeriesResultsCommands

        /// <inheritdoc />
        public ICommand ViewSeriesResultsCommand
        {
            get
            {
                // Same lazy, single-subscription pattern as the other commands.
                if (_viewSeriesResultsCommand == null)
                {
                    _viewSeriesResultsCommand = new CommandStub();
                    _viewSeriesResultsCommand.OnExecuting += viewSeriesResultsCommand_OnExecuting;
                }

                return _viewSeriesResultsCommand;
            }
        }

        /// <summary>
        /// Handles the OnExecuting event of the viewSeriesResultsCommand control.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void viewSeriesResultsCommand_OnExecuting(object parameter)
        {
            // Forwards the selected series id, its description and its per-series report display
            // settings. The arguments are positional, so their order must match the
            // DisplaySeriesResultReport parameter list.
            ScoringEngineGlobal.ReportViewModel.DisplaySeriesResultReport(
                _selectedSeries.LID,
                _selectedSeries.Description,
                _selectedSeries.IsPermanentNumberVisible,
                _selectedSeries.IsManufacturerShownInReport,
                _selectedSeries.IsTieBreakerShownInReport,
                _selectedSeries.IsTotalPointsWithoutDropsShownInReport,
                _selectedSeries.IsTotalPointsAdjustmentShownInReport,
                _selectedSeries.IsEventsRegisteredCountShownInReport,
                _selectedSeries.IsEventsFinishedCountShownInReport,
                _selectedSeries.IsTopQualifierIndicatorShownInReport,
                _selectedSeries.IsTopQualifierCountShownInReport,
                _selectedSeries.IsTopFinishCountsShownInReport,
                _selectedSeries.IsQualifyingRoundsPointsBreakdownShownInReport,
                _selectedSeries.IsFinalPositionPerEventShownInReport,
                _selectedSeries.IsEventDetailsShownInReport,
                _selectedSeries.IsEventDetailsNameShownInReport,
                _selectedSeries.IsOnlyTopPositionsInReport,
                _selectedSeries.TopPositionsInReport,
                _selectedSeries.IsOnlyPositionsWithPointsInReport);
        }

        #endregion ViewSeriesResultsCommands

        #region ViewSeriesManufacturerResultsCommands

        /// <inheritdoc />
        public ICommand ViewSeriesManufacturerResultsCommand
        {
            get
            {
                // Same lazy, single-subscription pattern as the other commands.
                if (_viewSeriesManufacturerResultsCommand == null)
                {
                    _viewSeriesManufacturerResultsCommand = new CommandStub();
                    _viewSeriesManufacturerResultsCommand.OnExecuting += viewSeriesManufacturerResultsCommand_OnExecuting;
                }

                return _viewSeriesManufacturerResultsCommand;
            }
        }

        /// <summary>
        /// Handles the OnExecuting event of the viewSeriesManufacturerResultsCommand control.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void viewSeriesManufacturerResultsCommand_OnExecuting(object parameter)
        {
            // Collects each race class that has at least one active result, once only. For
            // example, active results in classes 5, 5 and 7 give the list [5, 7]. Inactive results
            // contribute nothing.
            var lidRaceClasses = _seriesResultViewModels.Where(x => x.IsActive).Select(x => x.RaceClassLID)
                .Distinct().ToList();
            var raceClassResults = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(lidRaceClasses);

            // A fixed top quantity of 1 is passed to the manufacturer report.
            const long topQuantity = 1;

            ScoringEngineGlobal.ReportViewModel.DisplaySeriesManufacturerResultReport(_selectedSeries.LID,
                raceClassResults, topQuantity, _selectedSeries.Description);
        }

        #endregion ViewSeriesManufacturerResultsCommands

        #endregion ScoringEngineControls

        #region IDataErrorInfo Members

        /// <inheritdoc />
        public string Error
        {
            // No object-level error is ever reported. Errors surface only per property, through
            // the indexer.
            get { return string.Empty; }
        }

        /// <inheritdoc />
        public string this[string propertyName]
        {
            // Data binding queries this indexer with a property name. Any non-empty return is
            // treated as that property's error message.
            get { return ValidateProperty(propertyName); }
        }

        /// <summary>
        /// Validates the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>System.String.</returns>
        public string ValidateProperty(string propertyName)
        {
            // An empty string means valid. Property names not listed in the switch fall through
            // and also return empty.
            var result = string.Empty;
            switch (propertyName)
            {
                case "EditableSeriesName":
                    if (string.IsNullOrEmpty(this.EditableSeriesName))
                        result = "An series name is required.";
                    break;

                // The start and end date cases use the same comparison, so an inverted range flags
                // both fields. For example, a start at 10:00 and an end at 09:00 on the same day
                // errors on both. Equal start and end pass.
                case "EditableSeriesStartDate":
                    if (this.EditableSeriesStartDate > this.EditableSeriesEndDate)
                        result =
                            "The starting date/time of the series must not be after the ending date/time of the series.";
                    break;

                case "EditableSeriesEndDate":
                    if (this.EditableSeriesStartDate > this.EditableSeriesEndDate)
                        result =
                            "The starting date/time of the series must not be after the ending date/time of the series.";
                    break;

                case "AddEventSelectedTrack":
                    // The track and event cases fail only when nothing is selected (null). Any
                    // selected object passes.
                    if (this.AddEventSelectedTrack == null)
                        result = "A track must be selected.";
                    break;

                case "AddEventsSelectedEvent":
                    if (this.AddEventsSelectedEvent == null)
                        result = "An event must be selected.";
                    break;
            }
            return result;
        }

        #endregion IDataErrorInfo Members
    }
}
