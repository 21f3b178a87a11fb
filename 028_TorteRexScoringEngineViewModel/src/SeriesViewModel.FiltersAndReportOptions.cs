/*
 * Binds the series screen's settings, result filters and report options to a selected Series
 * model. Most series-backed properties return a default when no series is selected. Their setters
 * write to that Series, raise change notification and save at once through
 * ScoringEngineGlobal.DataManager.UpdateSeries. Filter selections, copy options and some
 * visibility flags live only in view-model fields. Changing the result filter type or the selected
 * race class re-runs FilterSeriesResultViewModels, and picking a result rebuilds its sorted list
 * of valid event results. Removing a series filter only sets a refresh flag, and NavigateAway
 * later calls CheckForFilterChangeRefresh.
 */
using TorteRex.Broadcasting.Objects.Interfaces;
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
using System.Windows;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class SeriesViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
    {
        #region Public Editable Members

        /// <summary>
        /// Unlike its neighbours, this value lives in a view-model field and is never written to
        /// the Series or saved. The getter still reports 0 whenever no series is selected, so a
        /// stored value stays hidden until a series is selected.
        /// </summary>
        public Int64 FinalResultsPointWizardStopIncrementingAtPosition
        {
            get
            {
                if (_selectedSeries == null) { return 0; }
                return _finalResultsPointWizardStopIncrementingAtPosition;
            }
            set
            {
                // Only a real change raises notification, so rebinding the same number does
                // nothing.
                if (_finalResultsPointWizardStopIncrementingAtPosition != value)
                {
                    _finalResultsPointWizardStopIncrementingAtPosition = value;
                    NotifyPropertyChanged("FinalResultsPointWizardStopIncrementingAtPosition");
                }
            }
        }

        /// <summary>
        /// The getter falls back to Decimal.Zero with no series selected. The setter reads
        /// _selectedSeries directly, so it requires a selected series.
        /// </summary>
        public Decimal FinalResultsNoPositionPoints
        {
            get
            {
                if (_selectedSeries == null) { return Decimal.Zero; }
                return _selectedSeries.FinalResultsNoPositionPoints;
            }
            set
            {
                // The comparison guards the save: UpdateSeries runs only when the value actually
                // changes, so re-entering the same number does not write to the data store.
                if (_selectedSeries.FinalResultsNoPositionPoints != value)
                {
                    _selectedSeries.FinalResultsNoPositionPoints = value;
                    NotifyPropertyChanged("FinalResultsNoPositionPoints");
                    // Saving comes after notification, so bound views already show the new value
                    // when the save runs. Every accepted edit is saved immediately, with no
                    // separate save step.
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Enable flag paired with NotInMainForFinalResultsReplacement. Both are separate Series
        /// fields saved on their own changes, so turning the flag off leaves the replacement value
        /// untouched.
        /// </summary>
        public Boolean IsNotInMainForFinalResultsReplacementEnabled
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsNotInMainForFinalResultsReplacementEnabled;
            }
            set
            {
                if (_selectedSeries.IsNotInMainForFinalResultsReplacementEnabled != value)
                {
                    _selectedSeries.IsNotInMainForFinalResultsReplacementEnabled = value;
                    NotifyPropertyChanged("IsNotInMainForFinalResultsReplacementEnabled");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Stored and saved whether or not IsNotInMainForFinalResultsReplacementEnabled is on.
        /// </summary>
        public Decimal NotInMainForFinalResultsReplacement
        {
            get
            {
                if (_selectedSeries == null) { return Decimal.Zero; }
                return _selectedSeries.NotInMainForFinalResultsReplacement;
            }
            set
            {
                if (_selectedSeries.NotInMainForFinalResultsReplacement != value)
                {
                    _selectedSeries.NotInMainForFinalResultsReplacement = value;
                    NotifyPropertyChanged("NotInMainForFinalResultsReplacement");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Same write-through pattern as the other replacement pairs: the flag and its Decimal
        /// value are separate Series fields, each saved on its own change.
        /// </summary>
        public Boolean IsDisqualificationForFinalResultsReplacementEnabled
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsDisqualificationForFinalResultsReplacementEnabled;
            }
            set
            {
                if (_selectedSeries.IsDisqualificationForFinalResultsReplacementEnabled != value)
                {
                    _selectedSeries.IsDisqualificationForFinalResultsReplacementEnabled = value;
                    NotifyPropertyChanged("IsDisqualificationForFinalResultsReplacementEnabled");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Stored and saved independently of IsDisqualificationForFinalResultsReplacementEnabled.
        /// </summary>
        public Decimal DisqualificationForFinalResultsReplacement
        {
            get
            {
                if (_selectedSeries == null) { return Decimal.Zero; }
                return _selectedSeries.DisqualificationForFinalResultsReplacement;
            }
            set
            {
                if (_selectedSeries.DisqualificationForFinalResultsReplacement != value)
                {
                    _selectedSeries.DisqualificationForFinalResultsReplacement = value;
                    NotifyPropertyChanged("DisqualificationForFinalResultsReplacement");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Flag for the did-not-start replacement. Toggling it does not touch
        /// DidNotStartForFinalResultsReplacement.
        /// </summary>
        public Boolean IsDidNotStartForFinalResultsReplacementEnabled
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsDidNotStartForFinalResultsReplacementEnabled;
            }
            set
            {
                if (_selectedSeries.IsDidNotStartForFinalResultsReplacementEnabled != value)
                {
                    _selectedSeries.IsDidNotStartForFinalResultsReplacementEnabled = value;
                    NotifyPropertyChanged("IsDidNotStartForFinalResultsReplacementEnabled");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// With no series selected this returns Decimal.Zero, which a binding cannot tell apart
        /// from a stored zero.
        /// </summary>
        public Decimal DidNotStartForFinalResultsReplacement
        {
            get
            {
                if (_selectedSeries == null) { return Decimal.Zero; }
                return _selectedSeries.DidNotStartForFinalResultsReplacement;
            }
            set
            {
                if (_selectedSeries.DidNotStartForFinalResultsReplacement != value)
                {
                    _selectedSeries.DidNotStartForFinalResultsReplacement = value;
                    NotifyPropertyChanged("DidNotStartForFinalResultsReplacement");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Flag for the did-not-finish replacement. Like the others, the getter reports false when
        /// no series is selected.
        /// </summary>
        public Boolean IsDidNotFinishForFinalResultsReplacementEnabled
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsDidNotFinishForFinalResultsReplacementEnabled;
            }
            set
            {
                if (_selectedSeries.IsDidNotFinishForFinalResultsReplacementEnabled != value)
                {
                    _selectedSeries.IsDidNotFinishForFinalResultsReplacementEnabled = value;
                    NotifyPropertyChanged("IsDidNotFinishForFinalResultsReplacementEnabled");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Returns Decimal.Zero without a series. The setter needs a selected series because it
        /// compares against the Series field before saving.
        /// </summary>
        public Decimal DidNotFinishForFinalResultsReplacement
        {
            get
            {
                if (_selectedSeries == null) { return Decimal.Zero; }
                return _selectedSeries.DidNotFinishForFinalResultsReplacement;
            }
            set
            {
                if (_selectedSeries.DidNotFinishForFinalResultsReplacement != value)
                {
                    _selectedSeries.DidNotFinishForFinalResultsReplacement = value;
                    NotifyPropertyChanged("DidNotFinishForFinalResultsReplacement");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// The filter-building selections from here down to SelectedSeriesFilterBoolean are plain
        /// view-model state. None of them is saved to the Series, and none re-runs result filtering
        /// when changed.
        /// </summary>
        public SeriesFilterType SelectedSeriesFilterType
        {
            get
            {
                return _selectedSeriesFilterType;
            }
            set
            {
                if (_selectedSeriesFilterType != value)
                {
                    _selectedSeriesFilterType = value;
                    NotifyPropertyChanged("SelectedSeriesFilterType");
                }
            }
        }

        /// <summary>
        /// Collection inequality is a reference check, so assigning a new collection notifies even
        /// when it holds the same race classes.
        /// </summary>
        public ObservableCollection<RaceClass> SeriesFilterRaceClasses
        {
            get
            {
                return _seriesFilterRaceClasses;
            }
            set
            {
                if (_seriesFilterRaceClasses != value)
                {
                    _seriesFilterRaceClasses = value;
                    NotifyPropertyChanged("SeriesFilterRaceClasses");
                }
            }
        }

        public RaceClass SelectedSeriesFilterRaceClass
        {
            get
            {
                return _selectedSeriesFilterRaceClass;
            }
            set
            {
                if (_selectedSeriesFilterRaceClass != value)
                {
                    _selectedSeriesFilterRaceClass = value;
                    NotifyPropertyChanged("SelectedSeriesFilterRaceClass");
                }
            }
        }

        public Region SelectedSeriesFilterRegion
        {
            get
            {
                return _selectedSeriesFilterRegion;
            }
            set
            {
                if (_selectedSeriesFilterRegion != value)
                {
                    _selectedSeriesFilterRegion = value;
                    NotifyPropertyChanged("SelectedSeriesFilterRegion");
                }
            }
        }

        /// <summary>
        /// The field changes and notifies only when the new value differs.
        /// </summary>
        public FENNELIXSkillLevel SelectedSeriesFilterFENNELIXSkillLevel
        {
            get
            {
                return _selectedSeriesFilterFENNELIXSkillLevel;
            }
            set
            {
                if (_selectedSeriesFilterFENNELIXSkillLevel != value)
                {
                    _selectedSeriesFilterFENNELIXSkillLevel = value;
                    NotifyPropertyChanged("SelectedSeriesFilterFENNELIXSkillLevel");
                }
            }
        }


        /// <summary>
        /// Holds a Boolean selection for a filter being built. It is not read from or saved to the
        /// selected series.
        /// </summary>
        public Boolean SelectedSeriesFilterBoolean
        {
            get
            {
                return _selectedSeriesFilterBoolean;
            }
            set
            {
                if (_selectedSeriesFilterBoolean != value)
                {
                    _selectedSeriesFilterBoolean = value;
                    NotifyPropertyChanged("SelectedSeriesFilterBoolean");
                }
            }
        }

        /// <summary>
        /// Replacing this collection notifies bindings. RemoveSeriesFilterViewModel instead edits
        /// it in place and relies on ObservableCollection's own change events.
        /// </summary>
        public ObservableCollection<SeriesFilterViewModel> SeriesFilterViewModels
        {
            get
            {
                return _seriesFilterViewModels;
            }
            set
            {
                if (_seriesFilterViewModels != value)
                {
                    _seriesFilterViewModels = value;
                    NotifyPropertyChanged("SeriesFilterViewModels");
                }
            }
        }

        /// <summary>
        /// Changing the type re-filters immediately, so FilteredSeriesResultViewModels follows the
        /// current type.
        /// </summary>
        public SeriesResultFilterType SeriesResultFilterType
        {
            get
            {
                return _seriesResultFilterType;
            }
            set
            {
                if (_seriesResultFilterType != value)
                {
                    _seriesResultFilterType = value;
                    NotifyPropertyChanged("SeriesResultFilterType");
                    // Called after the field is assigned, so the filter reads the new type.
                    FilterSeriesResultViewModels();
                }
            }
        }

        /// <summary>
        /// Stored on the Series and saved on each change, like the report options below.
        /// </summary>
        public Boolean IsPermanentNumberVisible
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsPermanentNumberVisible;
            }
            set
            {
                if (_selectedSeries.IsPermanentNumberVisible != value)
                {
                    _selectedSeries.IsPermanentNumberVisible = value;
                    NotifyPropertyChanged("IsPermanentNumberVisible");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// View-only flag; it is neither read from nor saved to the Series.
        /// </summary>
        public Boolean IsDriverDetailsVisible
        {
            get
            {
                return _isDriverDetailsVisible;
            }
            set
            {
                if (_isDriverDetailsVisible != value)
                {
                    _isDriverDetailsVisible = value;
                    NotifyPropertyChanged("IsDriverDetailsVisible");
                }
            }
        }

        /// <summary>
        /// Read-only and computed on every get from PlanTypeHelper. Nothing here raises change
        /// notification, so bindings update only when they re-read.
        /// </summary>
        public Boolean IsManufacturersAvailable
        {
            get
            {
                return PlanTypeHelper.IsManufacturersAvailable();
            }
        }

        public Boolean IsChassisManufacturersAvailable
        {
            get
            {
                return PlanTypeHelper.IsChassisManufacturersAvailable();
            }
        }


        /// <summary>
        /// Replacing this collection does not re-filter results; only a change of SelectedRaceClass
        /// does.
        /// </summary>
        public ObservableCollection<RaceClass> RaceClasses
        {
            get
            {
                return _raceClasses;
            }
            set
            {
                if (_raceClasses != value)
                {
                    _raceClasses = value;
                    NotifyPropertyChanged("RaceClasses");
                }
            }
        }

        /// <summary>
        /// A new selection re-runs FilterSeriesResultViewModels, the same refresh that
        /// SeriesResultFilterType triggers.
        /// </summary>
        public RaceClass SelectedRaceClass
        {
            get
            {
                return _selectedRaceClass;
            }
            set
            {
                if (_selectedRaceClass != value)
                {
                    _selectedRaceClass = value;
                    NotifyPropertyChanged("SelectedRaceClass");
                    FilterSeriesResultViewModels();
                }
            }
        }

        /// <summary>
        /// A new instance notifies bindings even if its contents match the old one.
        /// </summary>
        public ObservableCollection<SeriesResultViewModel> FilteredSeriesResultViewModels
        {
            get
            {
                return _filteredSeriesResultViewModels;
            }
            set
            {
                if (_filteredSeriesResultViewModels != value)
                {
                    _filteredSeriesResultViewModels = value;
                    NotifyPropertyChanged("FilteredSeriesResultViewModels");
                }
            }
        }

        /// <summary>
        /// Selecting a result rebuilds ValidSeriesEventResultViewModels from that result's event
        /// results, so the detail list always matches the current selection.
        /// </summary>
        public SeriesResultViewModel SelectedFilteredSeriesResultViewModel
        {
            get
            {
                return _selectedFilteredSeriesResultViewModel;
            }
            set
            {
                if (_selectedFilteredSeriesResultViewModel != value)
                {
                    _selectedFilteredSeriesResultViewModel = value;
                    NotifyPropertyChanged("SelectedFilteredSeriesResultViewModel");
                    // A cleared selection yields an empty collection rather than null, so bindings
                    // and the Count check below never see null.
                    if (_selectedFilteredSeriesResultViewModel != null)
                    {
                        // Keeps only event results whose IsInvalid is false, so invalid ones never
                        // reach the detail list.
                        ValidSeriesEventResultViewModels = new ObservableCollection<SeriesEventResultViewModel>(
                            _selectedFilteredSeriesResultViewModel.SeriesEventResultViewModels.Where(x => x.IsInvalid == false)
                        );
                    }
                    else
                    {
                        ValidSeriesEventResultViewModels = new ObservableCollection<SeriesEventResultViewModel>();
                    }

                    // Sorting is skipped for an empty list. Otherwise the list is replaced a
                    // second time, ordered by EventStartDateTime and then EventName. For two
                    // events with the same start named "Heat B" and "Heat A", "Heat A" comes
                    // first. This second assignment raises another change notification.
                    if (ValidSeriesEventResultViewModels.Count > 0)
                    {
                        ValidSeriesEventResultViewModels = new ObservableCollection<SeriesEventResultViewModel>(
                            _validSeriesEventResultViewModels.OrderBy(x => x.EventStartDateTime).ThenBy(x => x.EventName)
                        );
                    }
                }
            }
        }

        /// <summary>
        /// The selection setter always replaces this collection as a whole rather than editing it
        /// in place.
        /// </summary>
        public ObservableCollection<SeriesEventResultViewModel> ValidSeriesEventResultViewModels
        {
            get
            {
                return _validSeriesEventResultViewModels;
            }
            set
            {
                if (_validSeriesEventResultViewModels != value)
                {
                    _validSeriesEventResultViewModels = value;
                    NotifyPropertyChanged("ValidSeriesEventResultViewModels");
                }
            }
        }

        /// <summary>
        /// Evaluated against the current user name on every read. Nothing here raises notification
        /// if the user changes.
        /// </summary>
        public Boolean IsSMXUpdateVisible
        {
            get
            {
                return AccountOverrideHelper.IsLORLEVOUpdateAvailable(ScoringEngineGlobal.UserName);
            }
        }

        public Boolean IsPushSeriesVisible
        {
            get
            {
                return AccountOverrideHelper.IsPushSeriesEnabled(ScoringEngineGlobal.UserName);
            }
        }

        /// <summary>
        /// The report options from here to IsOnlyPositionsWithPointsInReport follow one rule: the
        /// getter defaults to false or 0 without a series, and each accepted change is written to
        /// the Series and saved at once.
        /// </summary>
        public Boolean IsManufacturerShownInReport
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsManufacturerShownInReport;
            }
            set
            {
                if (_selectedSeries.IsManufacturerShownInReport != value)
                {
                    _selectedSeries.IsManufacturerShownInReport = value;
                    NotifyPropertyChanged("IsManufacturerShownInReport");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        public Boolean IsTieBreakerShownInReport
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsTieBreakerShownInReport;
            }
            set
            {
                if (_selectedSeries.IsTieBreakerShownInReport != value)
                {
                    _selectedSeries.IsTieBreakerShownInReport = value;
                    NotifyPropertyChanged("IsTieBreakerShownInReport");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        public Boolean IsTotalPointsWithoutDropsShownInReport
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsTotalPointsWithoutDropsShownInReport;
            }
            set
            {
                if (_selectedSeries.IsTotalPointsWithoutDropsShownInReport != value)
                {
                    _selectedSeries.IsTotalPointsWithoutDropsShownInReport = value;
                    NotifyPropertyChanged("IsTotalPointsWithoutDropsShownInReport");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        public Boolean IsTotalPointsAdjustmentShownInReport
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsTotalPointsAdjustmentShownInReport;
            }
            set
            {
                if (_selectedSeries.IsTotalPointsAdjustmentShownInReport != value)
                {
                    _selectedSeries.IsTotalPointsAdjustmentShownInReport = value;
                    NotifyPropertyChanged("IsTotalPointsAdjustmentShownInReport");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        public Boolean IsEventsRegisteredCountShownInReport
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsEventsRegisteredCountShownInReport;
            }
            set
            {
                if (_selectedSeries.IsEventsRegisteredCountShownInReport != value)
                {
                    _selectedSeries.IsEventsRegisteredCountShownInReport = value;
                    NotifyPropertyChanged("IsEventsRegisteredCountShownInReport");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        public Boolean IsEventsFinishedCountShownInReport
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsEventsFinishedCountShownInReport;
            }
            set
            {
                if (_selectedSeries.IsEventsFinishedCountShownInReport != value)
                {
                    _selectedSeries.IsEventsFinishedCountShownInReport = value;
                    NotifyPropertyChanged("IsEventsFinishedCountShownInReport");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        public Boolean IsTopQualifierIndicatorShownInReport
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsTopQualifierIndicatorShownInReport;
            }
            set
            {
                if (_selectedSeries.IsTopQualifierIndicatorShownInReport != value)
                {
                    _selectedSeries.IsTopQualifierIndicatorShownInReport = value;
                    NotifyPropertyChanged("IsTopQualifierIndicatorShownInReport");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        public Boolean IsTopQualifierCountShownInReport
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsTopQualifierCountShownInReport;
            }
            set
            {
                if (_selectedSeries.IsTopQualifierCountShownInReport != value)
                {
                    _selectedSeries.IsTopQualifierCountShownInReport = value;
                    NotifyPropertyChanged("IsTopQualifierCountShownInReport");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        public Boolean IsTopFinishCountsShownInReport
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsTopFinishCountsShownInReport;
            }
            set
            {
                if (_selectedSeries.IsTopFinishCountsShownInReport != value)
                {
                    _selectedSeries.IsTopFinishCountsShownInReport = value;
                    NotifyPropertyChanged("IsTopFinishCountsShownInReport");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Unlike IsQualifyingRoundsPointsBreakdownShownInReport, this flag is kept only in a
        /// view-model field and is never saved with the series.
        /// </summary>
        public Boolean IsQualifyingRoundsPointsBreakdownShownInReportVisible
        {
            get
            {
                return _isQualifyingRoundsPointsBreakdownShownInReportVisible;
            }
            set
            {
                if (_isQualifyingRoundsPointsBreakdownShownInReportVisible != value)
                {
                    _isQualifyingRoundsPointsBreakdownShownInReportVisible = value;
                    NotifyPropertyChanged("IsQualifyingRoundsPointsBreakdownShownInReportVisible");
                }
            }
        }

        /// <summary>
        /// Saved with the series on each change, as with the other report options.
        /// </summary>
        public Boolean IsQualifyingRoundsPointsBreakdownShownInReport
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsQualifyingRoundsPointsBreakdownShownInReport;
            }
            set
            {
                if (_selectedSeries.IsQualifyingRoundsPointsBreakdownShownInReport != value)
                {
                    _selectedSeries.IsQualifyingRoundsPointsBreakdownShownInReport = value;
                    NotifyPropertyChanged("IsQualifyingRoundsPointsBreakdownShownInReport");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        public Boolean IsFinalPositionPerEventShownInReport
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsFinalPositionPerEventShownInReport;
            }
            set
            {
                if (_selectedSeries.IsFinalPositionPerEventShownInReport != value)
                {
                    _selectedSeries.IsFinalPositionPerEventShownInReport = value;
                    NotifyPropertyChanged("IsFinalPositionPerEventShownInReport");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        public Boolean IsEventDetailsShownInReport
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsEventDetailsShownInReport;
            }
            set
            {
                if (_selectedSeries.IsEventDetailsShownInReport != value)
                {
                    _selectedSeries.IsEventDetailsShownInReport = value;
                    NotifyPropertyChanged("IsEventDetailsShownInReport");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        public Boolean IsEventDetailsNameShownInReport
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsEventDetailsNameShownInReport;
            }
            set
            {
                if (_selectedSeries.IsEventDetailsNameShownInReport != value)
                {
                    _selectedSeries.IsEventDetailsNameShownInReport = value;
                    NotifyPropertyChanged("IsEventDetailsNameShownInReport");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Paired with TopPositionsInReport. The flag and the count are saved separately, so
        /// turning the flag off keeps the count.
        /// </summary>
        public Boolean IsOnlyTopPositionsInReport
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsOnlyTopPositionsInReport;
            }
            set
            {
                if (_selectedSeries.IsOnlyTopPositionsInReport != value)
                {
                    _selectedSeries.IsOnlyTopPositionsInReport = value;
                    NotifyPropertyChanged("IsOnlyTopPositionsInReport");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// An Int64 count whose getter defaults to 0 when no series is selected. No range check is
        /// made here, so any value, including 0 or a negative number, is stored and saved as given.
        /// </summary>
        public Int64 TopPositionsInReport
        {
            get
            {
                if (_selectedSeries == null) { return 0; }
                return _selectedSeries.TopPositionsInReport;
            }
            set
            {
                if (_selectedSeries.TopPositionsInReport != value)
                {
                    _selectedSeries.TopPositionsInReport = value;
                    NotifyPropertyChanged("TopPositionsInReport");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        public Boolean IsOnlyPositionsWithPointsInReport
        {
            get
            {
                if (_selectedSeries == null) { return false; }
                return _selectedSeries.IsOnlyPositionsWithPointsInReport;
            }
            set
            {
                if (_selectedSeries.IsOnlyPositionsWithPointsInReport != value)
                {
                    _selectedSeries.IsOnlyPositionsWithPointsInReport = value;
                    NotifyPropertyChanged("IsOnlyPositionsWithPointsInReport");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Depends only on the current user name and is recomputed on each read.
        /// </summary>
        public Boolean IsSeriesManufacturerReportVisible
        {
            get
            {
                return AccountOverrideHelper.IsSeriesTypeManufacturerAvailable(ScoringEngineGlobal.UserName);
            }
        }


        /// <summary>
        /// Copy options for creating a series from an existing one.
        /// CreateSeriesCopyingPreviousSeries sets this to false and the next two to true. All three
        /// are view-model state only.
        /// </summary>
        public Boolean IsCopyAllEvents
        {
            get
            {
                return _isCopyAllEvents;
            }
            set
            {
                if (_isCopyAllEvents != value)
                {
                    _isCopyAllEvents = value;
                    NotifyPropertyChanged("IsCopyAllEvents");
                }
            }
        }

        public Boolean IsCopyAllSeriesPointSetups
        {
            get
            {
                return _isCopyAllSeriesPointSetups;
            }
            set
            {
                if (_isCopyAllSeriesPointSetups != value)
                {
                    _isCopyAllSeriesPointSetups = value;
                    NotifyPropertyChanged("IsCopyAllSeriesPointSetups");
                }
            }
        }

        public Boolean IsCopyAllSeriesFilters
        {
            get
            {
                return _isCopyAllSeriesFilters;
            }
            set
            {
                if (_isCopyAllSeriesFilters != value)
                {
                    _isCopyAllSeriesFilters = value;
                    NotifyPropertyChanged("IsCopyAllSeriesFilters");
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initialization runs first and series loading second, on every construction.
        /// </summary>
        public SeriesViewModel()
        {
            Initialize();
            LoadSeries();
        }

        #endregion

        #region IScoringEngineViewModel Interface Implementation

        /// <summary>
        /// Navigation options are ignored; arriving at this view does no work here.
        /// </summary>
        public void NavigateTo(Object viewNavigationOptions)
        {
            return;
        }

        /// <summary>
        /// Refresh requests are ignored as well.
        /// </summary>
        public void RefreshTo()
        {
            return;
        }

        /// <summary>
        /// Leaving the view calls CheckForFilterChangeRefresh. RemoveSeriesFilterViewModel does not
        /// refresh immediately; it only sets _isFilterRefreshNeeded.
        /// </summary>
        public void NavigateAway()
        {
            CheckForFilterChangeRefresh();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Starts the normal create flow through the create command handler, then applies the copy
        /// settings. The source series is kept in CreateCopySeries, and by default events are not
        /// copied while point setups and filters are. The edit form is filled from
        /// CopySeriesForEditScreen.
        /// </summary>
        public void CreateSeriesCopyingPreviousSeries(Series series)
        {
            // Runs first, so the assignments below replace anything it sets for the same members.
            createSeriesCommand_OnExecuting(this);
            CreateCopySeries = series;
            IsCopyAllEvents = false;
            IsCopyAllSeriesPointSetups = true;
            IsCopyAllSeriesFilters = true;
            // Assigned to the field, which bypasses property notification, so NotifyAll afterwards
            // refreshes every binding at once.
            _editableSeries = CopySeriesForEditScreen(series);
            NotifyAll();
            // Focus is requested last, after the form has been repopulated.
            EditableSeriesNameFocus = true;
        }

        /// <summary>
        /// Ranks all series results using the selected series' tie-breaker rule, saves them, then
        /// re-sorts for display and re-filters. It reads _selectedSeries.TieBreakerRule, so a
        /// series must be selected.
        /// </summary>
        public void RankAndSavePointSeriesResultViewModels()
        {
            _seriesResultViewModels = SeriesHelper.RankSeriesResultViewModels(_seriesResultViewModels.ToList(), _selectedSeries.TieBreakerRule).ToList();
            // Saving happens before the display sort, so the ranked results are what gets
            // persisted; the later reorder changes only list order.
            SeriesHelper.SaveSeriesResultViewModels(_seriesResultViewModels);
            // Display order is race class name, position, points after adjustments descending,
            // then first and last name. Two drivers in the same class both at position 3 are
            // ordered by higher points first, and by first name when their points are equal.
            _seriesResultViewModels = _seriesResultViewModels.OrderBy(x => x.RaceClassName).ThenBy(x => x.Position).ThenByDescending(x => x.PointsEventsTotalAfterAdjustments).ThenBy(x => x.DriverFirstName).ThenBy(x => x.DriverLastName).ToList();
            // Rebuilds the filtered list from the re-sorted results.
            FilterSeriesResultViewModels();
        }

        /// <summary>
        /// Removes the filter and records that a refresh is needed instead of refreshing now. The
        /// flag is set even if the item was not in the collection.
        /// </summary>
        public void RemoveSeriesFilterViewModel(SeriesFilterViewModel seriesFilterViewModel)
        {
            SeriesFilterViewModels.Remove(seriesFilterViewModel);
            _isFilterRefreshNeeded = true;
        }

        #endregion
    }
}
