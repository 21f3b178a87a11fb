/*
 * Holds the bindable state of one series screen, shared by its partial class parts: search
 * criteria and hits, the series being created or edited, events to add, two points wizards,
 * filters and result lists. Setters store a value and call NotifyPropertyChanged with the property
 * name as a string; that string must match the property's name exactly or bound views are not
 * refreshed. The search setters rerun SearchSeries, and the EditableSeries* properties read and
 * write straight through to _editableSeries. The scoring settings read _selectedSeries, fall back
 * to fixed defaults when it is null, and save each change at once through
 * DataManager.UpdateSeries. The wizard inputs live only in fields here and are never saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Interfaces;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class SeriesViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
	{
        /// <summary>
        /// Backs SeriesSelectedIndex, whose setter also calls CheckForFilterChangeRefresh.
        /// </summary>
        private long _seriesSelectedIndex = 0;
        private bool _searchSeriesVisible = true;
        private bool _searchSeriesResultsVisible = true;

        /// <summary>
        /// Editing is hidden and search is shown at start. These flags change only through their
        /// own setters, and no setter here toggles another.
        /// </summary>
        private bool _seriesEditingVisible = false;
        private bool _seriesEditingCancelVisible = true;
        
        private bool _seriesSettingsVisible = false;

        /// <summary>
        /// Search criteria. Each change to the name or either date reruns SearchSeries with all
        /// three current values, so they act as one filter. The name starts null and the dates
        /// start at Series.MinDate and Series.MaxDate.
        /// </summary>
        private bool _searchSeriesNameFocus = false;
        private string _searchSeriesName = null;
        private DateTime _searchSeriesStartDate = Series.MinDate;
        private DateTime _searchSeriesEndDate = Series.MaxDate;
        /// <summary>
        /// Filled by code outside these setters. Both the list and the selected hit start null, so
        /// a view bound to them sees nothing until they are assigned.
        /// </summary>
        private ObservableCollection<SeriesSearchResultViewModel> _seriesSearchResultViewModels = null;
        private SeriesSearchResultViewModel _selectedSeriesSearchResultViewModel = null;
        /// <summary>
        /// Every scoring setting property below reads this series and writes into it. While it is
        /// null those getters return fixed defaults.
        /// </summary>
        private Series _selectedSeries = null;

        /// <summary>
        /// The only input to EditableSeriesLabel.
        /// </summary>
        private bool _isEditMode = false;
        private Series _createCopySeries = null;
        /// <summary>
        /// Starts null, but every EditableSeries* getter and setter dereferences it without a
        /// check. It must therefore be assigned before any view binds to those properties.
        /// </summary>
        private Series _editableSeries = null;
        private bool _editableSeriesNameFocus = false;

        /// <summary>
        /// State for adding an event. Picking a track calls LoadEvents, and the two type fields
        /// hold the choices for the event being added.
        /// </summary>
        private ObservableCollection<Track> _addEventTracks = null;
        private Track _addEventSelectedTrack = null;
        private ObservableCollection<Event> _addEventEvents = null;
        private Event _addEventsSelectedEvent = null;
        /// <summary>
        /// Both type choices start at FULL until the user changes them.
        /// </summary>
        private SeriesEventPointSourceType _addEventsSeriesEventPointSourceType = SeriesEventPointSourceType.FULL;
        private SeriesEventPositionsCountedType _addEventsSeriesEventPositionsCountedType = SeriesEventPositionsCountedType.FULL;
        /// <summary>
        /// The events already in the series, shown as view models, and the one currently picked in
        /// that list.
        /// </summary>
        private ObservableCollection<SeriesEventViewModel> _seriesEventViewModels = null;
        private SeriesEventViewModel _seriesEventViewModelSelected = null;

        /// <summary>
        /// Rows for the qualifying points table, assigned as a whole collection through its
        /// property.
        /// </summary>
        private ObservableCollection<SeriesPointTypePositionPointViewModel> _qualifyingSeriesPointTypePositionPointViewModels = null;

        /// <summary>
        /// Qualifying wizard inputs. They are held here only: their setters never call
        /// UpdateSeries, and their getters hide them behind 0 while no series is selected.
        /// </summary>
        private decimal _qualifyingPointsWizardPointsForFirst = 0;
        private decimal _qualifyingPointsWizardBonusForFirst = 0;
        private decimal _qualifyingPointsWizardIncrementValue = 0;
        private long _qualifyingPointWizardStopIncrementingAtPosition = 0;

        /// <summary>
        /// Rows for the final results points table, assigned the same way as the qualifying rows.
        /// </summary>
        private ObservableCollection<SeriesPointTypePositionPointViewModel> _finalResultsSeriesPointTypePositionPointViewModels = null;

        /// <summary>
        /// Final results wizard inputs, with the same rules as the qualifying ones: unsaved, and
        /// reported as 0 while no series is selected.
        /// </summary>
        private decimal _finalResultsPointsWizardPointsForFirst = 0;
        private decimal _finalResultsPointsWizardBonusForFirst = 0;
        private decimal _finalResultsPointsWizardIncrementValue = 0;
        private long _finalResultsPointWizardStopIncrementingAtPosition = 0;

        /// <summary>
        /// Current choices for building a series filter. The type starts at RACE_CLASS, the region
        /// at NORTH_AMERICA and the FENNELIXSkillLevel at PROFESSIONAL.
        /// </summary>
        private SeriesFilterType _selectedSeriesFilterType = SeriesFilterType.RACE_CLASS;
        private ObservableCollection<RaceClass> _seriesFilterRaceClasses = null;
        private RaceClass _selectedSeriesFilterRaceClass = null;
        private Region _selectedSeriesFilterRegion = Region.NORTH_AMERICA;
        private FENNELIXSkillLevel _selectedSeriesFilterFENNELIXSkillLevel = FENNELIXSkillLevel.PROFESSIONAL;
        private bool _selectedSeriesFilterBoolean = false;
        private ObservableCollection<SeriesFilterViewModel> _seriesFilterViewModels = null;
        /// <summary>
        /// Starts true, so the first check for a filter refresh finds one pending.
        /// </summary>
        private bool _isFilterRefreshNeeded = true;

        /// <summary>
        /// Result view state. The full results are a plain List, while the filtered set is an
        /// ObservableCollection, so only changes to the filtered set reach a bound list.
        /// </summary>
        private bool _isDriverDetailsVisible = true;
        private SeriesResultFilterType _seriesResultFilterType = SeriesResultFilterType.RACE_CLASS;
        private ObservableCollection<RaceClass> _raceClasses = null;
        private RaceClass _selectedRaceClass = null;
        private List<SeriesResultViewModel> _seriesResultViewModels = null;
        private ObservableCollection<SeriesResultViewModel> _filteredSeriesResultViewModels = null;
        private SeriesResultViewModel _selectedFilteredSeriesResultViewModel = null;
        private ObservableCollection<SeriesEventResultViewModel> _validSeriesEventResultViewModels = null;

        /// <summary>
        /// Starts false and has no setter in this part of the class.
        /// </summary>
        private bool _isQualifyingRoundsPointsBreakdownShownInReportVisible = false;
        
        /// <summary>
        /// Copy flags, all starting false and all read elsewhere in the class.
        /// </summary>
        private bool _isCopyAllEvents = false;
        private bool _isCopyAllSeriesPointSetups = false;
        private bool _isCopyAllSeriesFilters = false;

        /// <summary>
        /// Command fields start null and have no setters in this part of the class.
        /// </summary>
        private CommandStub _enterOnSearchCommand = null;
        private CommandStub _createSeriesCommand = null;
        private CommandStub _selectSeriesCommand = null;
        private CommandStub _saveSeriesCommand = null;
        private CommandStub _cancelSeriesCommand = null;
        private CommandStub _changeSeriesCommand = null;
        private CommandStub _editSeriesCommand = null;
        private CommandStub _deleteSeriesCommand = null;
        private CommandStub _addEventToSeriesCommand = null;
        private CommandStub _removeSelectedEventCommand = null;
        private CommandStub _generateQualifyingPointsCommand = null;
        private CommandStub _generateFinalResultsPointsCommand = null;
        private CommandStub _addSeriesFilterCommand = null;
        private CommandStub _refreshSeriesResultsCommand = null;
        private CommandStub _smxUpdateCommand = null;
        private CommandStub _pushSeriesCommand = null;
        private CommandStub _removeAllCommand = null;
        private CommandStub _restoreAllCommand = null;
        private CommandStub _viewSeriesResultsCommand = null;
        private CommandStub _viewSeriesManufacturerResultsCommand = null;

        /// <summary>
        /// Index of the selected series tab or page. Setting the same value does nothing. Setting a
        /// new one, for example going from 0 to 2, raises the change and then calls
        /// CheckForFilterChangeRefresh.
        /// </summary>
        public long SeriesSelectedIndex
        {
            get { return _seriesSelectedIndex; }
            set
            {
                if (_seriesSelectedIndex != value)
                {
                    _seriesSelectedIndex = value;
                    NotifyPropertyChanged("SeriesSelectedIndex");
                    // Runs after the field is updated, so the refresh check sees the new index.
                    CheckForFilterChangeRefresh();
                }
            }
        }

        /// <summary>
        /// The visibility flags share one pattern: store the value and raise the change only when
        /// it differs. Assigning the current value therefore sends no event.
        /// </summary>
        public bool SearchSeriesVisible
        {
            get { return _searchSeriesVisible; }
            set
            {
                if (_searchSeriesVisible != value)
                {
                    _searchSeriesVisible = value;
                    NotifyPropertyChanged("SearchSeriesVisible");
                }
            }
        }

        public bool SearchSeriesResultsVisible
        {
            get { return _searchSeriesResultsVisible; }
            set
            {
                if (_searchSeriesResultsVisible != value)
                {
                    _searchSeriesResultsVisible = value;
                    NotifyPropertyChanged("SearchSeriesResultsVisible");
                }
            }
        }      
        
        public bool SeriesEditingVisible
        {
            get { return _seriesEditingVisible; }
            set
            {
                if (_seriesEditingVisible != value)
                {
                    _seriesEditingVisible = value;
                    NotifyPropertyChanged("SeriesEditingVisible");
                }
            }
        }     
        
        public bool SeriesEditingCancelVisible
        {
            get { return _seriesEditingCancelVisible; }
            set
            {
                if (_seriesEditingCancelVisible != value)
                {
                    _seriesEditingCancelVisible = value;
                    NotifyPropertyChanged("SeriesEditingCancelVisible");
                }
            }
        }
        
        public bool SeriesSettingsVisible
        {
            get { return _seriesSettingsVisible; }
            set
            {
                if (_seriesSettingsVisible != value)
                {
                    _seriesSettingsVisible = value;
                    NotifyPropertyChanged("SeriesSettingsVisible");
                }
            }
        }

        /// <summary>
        /// Each new name stores the value, raises the change and then reruns the search. A repeat
        /// of the same string does neither.
        /// </summary>
        public string SearchSeriesName
        {
            get { return _searchSeriesName; }
            set
            {
                if (_searchSeriesName != value)
                {
                    _searchSeriesName = value;
                    NotifyPropertyChanged("SearchSeriesName");
                    // Gets the fields, not value, so the dates in the search are the current ones
                    // and the name is the one just stored.
                    SearchSeries(_searchSeriesName, _searchSeriesStartDate, _searchSeriesEndDate);
                }
            }
        }

        /// <summary>
        /// No equality check, so every assignment raises the event, even assigning true while the
        /// flag is already true.
        /// </summary>
        public bool SearchSeriesNameFocus
        {
            get { return _searchSeriesNameFocus; }
            set
            {
                _searchSeriesNameFocus = value;
                NotifyPropertyChanged("SearchSeriesNameFocus");
            }
        }

        /// <summary>
        /// Stores the new start and reruns SearchSeries with the unchanged name and end date. A
        /// value equal to the current start does not trigger a search.
        /// </summary>
        public DateTime SearchSeriesStartDate
        {
            get { return _searchSeriesStartDate; }
            set
            {
                if (_searchSeriesStartDate != value)
                {
                    _searchSeriesStartDate = value;
                    NotifyPropertyChanged("SearchSeriesStartDate");
                    SearchSeries(_searchSeriesName, _searchSeriesStartDate, _searchSeriesEndDate);
                }
            }
        }

        /// <summary>
        /// Same as the start date: the search reruns with the current name and start and the new
        /// end.
        /// </summary>
        public DateTime SearchSeriesEndDate
        {
            get { return _searchSeriesEndDate; }
            set
            {
                if (_searchSeriesEndDate != value)
                {
                    _searchSeriesEndDate = value;
                    NotifyPropertyChanged("SearchSeriesEndDate");
                    SearchSeries(_searchSeriesName, _searchSeriesStartDate, _searchSeriesEndDate);
                }
            }
        }

        /// <summary>
        /// Replacing the collection raises the change. Adding to or removing from the same
        /// collection is reported by the collection's own events, not by this property.
        /// </summary>
        public ObservableCollection<SeriesSearchResultViewModel> SeriesSearchResultViewModels
        {
            get { return _seriesSearchResultViewModels; }
            set
            {
                if (_seriesSearchResultViewModels != value)
                {
                    _seriesSearchResultViewModels = value;
                    NotifyPropertyChanged("SeriesSearchResultViewModels");
                }
            }
        }

        /// <summary>
        /// Only stores the pick and raises the change; this setter does not load or select a
        /// series.
        /// </summary>
        public SeriesSearchResultViewModel SelectedSeriesSearchResultViewModel
        {
            get { return _selectedSeriesSearchResultViewModel; }
            set
            {
                if (_selectedSeriesSearchResultViewModel != value)
                {
                    _selectedSeriesSearchResultViewModel = value;
                    NotifyPropertyChanged("SelectedSeriesSearchResultViewModel");
                }
            }
        }

        /// <summary>
        /// Setting a different series raises the change and then calls LoadSeriesResultViewModels.
        /// Only SelectedSeries is raised here, so the settings properties that read _selectedSeries
        /// are not raised by this setter.
        /// </summary>
        public Series SelectedSeries
        {
            get { return _selectedSeries; }
            set
            {
                if (_selectedSeries != value)
                {
                    _selectedSeries = value;
                    NotifyPropertyChanged("SelectedSeries");
                    // Runs after the field is set, so the loading works on the new series.
                    LoadSeriesResultViewModels();
                }
            }
        }

        /// <summary>
        /// This setter raises only IsEditMode. A binding on EditableSeriesLabel re-reads the label
        /// only when EditableSeriesLabel itself is raised.
        /// </summary>
        public bool IsEditMode
        {
            get { return _isEditMode; }
            set
            {
                if (_isEditMode != value)
                {
                    _isEditMode = value;
                    NotifyPropertyChanged("IsEditMode");
                }
            }
        }

        /// <summary>
        /// Only stores and raises the series; the copy flags above are separate fields.
        /// </summary>
        public Series CreateCopySeries
        {
            get { return _createCopySeries; }
            set
            {
                if (_createCopySeries != value)
                {
                    _createCopySeries = value;
                    NotifyPropertyChanged("CreateCopySeries");
                }
            }
        }

        /// <summary>
        /// Depends only on _isEditMode. For example, true gives "Edit Series" and false gives
        /// "Create Series".
        /// </summary>
        public string EditableSeriesLabel
        {
            get
            {
                if (_isEditMode)
                {
                    return "Edit Series";
                }

                return "Create Series";
            }
        }

        /// <summary>
        /// Reads and writes the name of _editableSeries directly, with no field of its own.
        /// </summary>
        public string EditableSeriesName
        {
            get
            {
                return _editableSeries.Name;
            }

            set
            {
                // Capitalization happens before the comparison, so the stored name is always the
                // adjusted text. If the adjusted text equals the current name, nothing is stored
                // and nothing is raised.
                if (ScoringEngineGlobal.ApplySmartCapitalization)
                {
                    value = Helpers.DisplayHelper.ApplySmartCapitalization(value);
                }

                if (value != _editableSeries.Name)
                {
                    _editableSeries.Name = value;
                    NotifyPropertyChanged("EditableSeriesName");
                }
            }
        }

        /// <summary>
        /// Writes straight into _editableSeries and raises the change only when the text differs.
        /// </summary>
        public string EditableSeriesSeasonAbbreviation
        {
            get
            {
                return _editableSeries.SeasonAbbreviation;
            }

            set
            {
                if (_editableSeries.SeasonAbbreviation != value)
                {
                    _editableSeries.SeasonAbbreviation = value;
                    NotifyPropertyChanged("EditableSeriesSeasonAbbreviation");
                }
            }
        }

        /// <summary>
        /// Nullable year. With lifted comparison, null against null counts as equal, while null
        /// against any number differs and is stored.
        /// </summary>
        public long? EditableSeriesSeasonYear
        {
            get
            {
                return _editableSeries.SeasonYear;
            }

            set
            {
                if (_editableSeries.SeasonYear != value)
                {
                    _editableSeries.SeasonYear = value;
                    NotifyPropertyChanged("EditableSeriesSeasonYear");
                }
            }
        }

        /// <summary>
        /// Computed on every read from the current user name. Nothing raises this property, so a
        /// binding reads it when it first binds or refreshes.
        /// </summary>
        public bool IsSeriesTypeManufacturerAvailable
        {
            get
            {
                return Helpers.AccountOverrideHelper.IsSeriesTypeManufacturerAvailable(ScoringEngineGlobal.UserName);
            }
        }

        /// <summary>
        /// Writes straight into _editableSeries and raises the change only when the type differs.
        /// </summary>
        public SeriesType EditableSeriesType
        {
            get
            {
                return _editableSeries.Type;
            }

            set
            {
                if (_editableSeries.Type != value)
                {
                    _editableSeries.Type = value;
                    NotifyPropertyChanged("EditableSeriesType");
                }
            }
        }

        /// <summary>
        /// Writes into _editableSeries. Raising both dates lets bindings on the end date re-read,
        /// including any per-date error reported through IDataErrorInfo, when only the start
        /// changes.
        /// </summary>
        public DateTime EditableSeriesStartDate
        {
            get
            {
                return _editableSeries.StartDate;
            }

            set
            {
                if (value != _editableSeries.StartDate)
                {
                    _editableSeries.StartDate = value;
                    NotifyPropertyChanged("EditableSeriesStartDate");
                    NotifyPropertyChanged("EditableSeriesEndDate");
                }
            }
        }

        /// <summary>
        /// Mirrors the start date setter: a new end raises both dates so either date's binding and
        /// its error state re-read.
        /// </summary>
        public DateTime EditableSeriesEndDate
        {
            get
            {
                return _editableSeries.EndDate;
            }

            set
            {
                if (value != _editableSeries.EndDate)
                {
                    _editableSeries.EndDate = value;
                    NotifyPropertyChanged("EditableSeriesStartDate");
                    NotifyPropertyChanged("EditableSeriesEndDate");
                }
            }
        }

        /// <summary>
        /// Writes straight into _editableSeries, with no check of the value against the other
        /// fields.
        /// </summary>
        public SeriesTieBreakerRule EditableSeriesTieBreakerRule
        {
            get
            {
                return _editableSeries.TieBreakerRule;
            }

            set
            {
                if (value != _editableSeries.TieBreakerRule)
                {
                    _editableSeries.TieBreakerRule = value;
                    NotifyPropertyChanged("EditableSeriesTieBreakerRule");
                }
            }
        }

        /// <summary>
        /// Writes straight into _editableSeries and raises the change only when the text differs.
        /// </summary>
        public string EditableSeriesDescription
        {
            get
            {
                return _editableSeries.Description;
            }

            set
            {
                if (value != _editableSeries.Description)
                {
                    _editableSeries.Description = value;
                    NotifyPropertyChanged("EditableSeriesDescription");
                }
            }
        }

        /// <summary>
        /// Like SearchSeriesNameFocus, every assignment raises the event, whether or not the flag
        /// changed.
        /// </summary>
        public bool EditableSeriesNameFocus
        {
            get { return _editableSeriesNameFocus; }
            set
            {
                _editableSeriesNameFocus = value;
                NotifyPropertyChanged("EditableSeriesNameFocus");
            }
        }

        /// <summary>
        /// Replacing the track list raises the change; it does not clear AddEventSelectedTrack.
        /// </summary>
        public ObservableCollection<Track> AddEventTracks
        {
            get { return _addEventTracks; }
            set
            {
                if (_addEventTracks != value)
                {
                    _addEventTracks = value;
                    NotifyPropertyChanged("AddEventTracks");
                }
            }
        }

        /// <summary>
        /// A new track raises the change and then calls LoadEvents, after the field is set, so
        /// LoadEvents sees the new track. Picking the same track again does not reload.
        /// </summary>
        public Track AddEventSelectedTrack
        {
            get { return _addEventSelectedTrack; }
            set
            {
                if (_addEventSelectedTrack != value)
                {
                    _addEventSelectedTrack = value;
                    NotifyPropertyChanged("AddEventSelectedTrack");
                    LoadEvents();
                }
            }
        }

        /// <summary>
        /// Stored and raised only when a different collection is assigned.
        /// </summary>
        public ObservableCollection<Event> AddEventEvents
        {
            get { return _addEventEvents; }
            set
            {
                if (_addEventEvents != value)
                {
                    _addEventEvents = value;
                    NotifyPropertyChanged("AddEventEvents");
                }
            }
        }

        /// <summary>
        /// Holds the event chosen for adding; the setter only stores it and raises the change.
        /// </summary>
        public Event AddEventsSelectedEvent
        {
            get { return _addEventsSelectedEvent; }
            set
            {
                if (_addEventsSelectedEvent != value)
                {
                    _addEventsSelectedEvent = value;
                    NotifyPropertyChanged("AddEventsSelectedEvent");
                }
            }
        }

        /// <summary>
        /// Holds the point source choice for the next event added, separate from any event already
        /// in the series.
        /// </summary>
        public SeriesEventPointSourceType AddEventsSeriesEventPointSourceType
        {
            get { return _addEventsSeriesEventPointSourceType; }
            set
            {
                if (_addEventsSeriesEventPointSourceType != value)
                {
                    _addEventsSeriesEventPointSourceType = value;
                    NotifyPropertyChanged("AddEventsSeriesEventPointSourceType");
                }
            }
        }

        /// <summary>
        /// Holds the positions counted choice for the next event added, in the same way.
        /// </summary>
        public SeriesEventPositionsCountedType AddEventsSeriesEventPositionsCountedType
        {
            get { return _addEventsSeriesEventPositionsCountedType; }
            set
            {
                if (_addEventsSeriesEventPositionsCountedType != value)
                {
                    _addEventsSeriesEventPositionsCountedType = value;
                    NotifyPropertyChanged("AddEventsSeriesEventPositionsCountedType");
                }
            }
        }

        /// <summary>
        /// Replacing the collection raises the change; changes inside it are reported by the
        /// collection itself.
        /// </summary>
        public ObservableCollection<SeriesEventViewModel> SeriesEventViewModels
        {
            get { return _seriesEventViewModels; }
            set
            {
                if (_seriesEventViewModels != value)
                {
                    _seriesEventViewModels = value;
                    NotifyPropertyChanged("SeriesEventViewModels");
                }
            }
        }

        /// <summary>
        /// The event picked in the series list; the setter only stores it and raises the change.
        /// </summary>
        public SeriesEventViewModel SeriesEventViewModelSelected
        {
            get { return _seriesEventViewModelSelected; }
            set
            {
                if (_seriesEventViewModelSelected != value)
                {
                    _seriesEventViewModelSelected = value;
                    NotifyPropertyChanged("SeriesEventViewModelSelected");
                }
            }
        }

        /// <summary>
        /// First of the saved scoring settings. With no series selected the getter returns 0. The
        /// setter writes into _selectedSeries and saves the series at once, so every changed value
        /// means one UpdateSeries call.
        /// </summary>
        public decimal AttendancePoints
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return 0M;
                }

                return _selectedSeries.AttendancePoints;
            }

            // The setter dereferences _selectedSeries with no null check, so it needs a selected
            // series, unlike the getter. Decimal equality ignores scale, so setting 10.0 when 10
            // is stored neither raises nor saves.
            set
            {
                if (_selectedSeries.AttendancePoints != value)
                {
                    _selectedSeries.AttendancePoints = value;
                    NotifyPropertyChanged("AttendancePoints");
                    // Runs after the value is stored and raised, so if the save throws, the series
                    // in memory and the view already hold the new value.
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Returns 0 while no series is selected. The setter stores, raises and saves only when the
        /// number differs.
        /// </summary>
        public long AttendancePointsAfterNumberOfEvents
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return 0;
                }

                return _selectedSeries.AttendancePointsAfterNumberOfEvents;
            }

            set
            {
                if (_selectedSeries.AttendancePointsAfterNumberOfEvents != value)
                {
                    _selectedSeries.AttendancePointsAfterNumberOfEvents = value;
                    NotifyPropertyChanged("AttendancePointsAfterNumberOfEvents");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Returns 0 while no series is selected. The setter needs a selected series and saves the
        /// whole series on each change.
        /// </summary>
        public long NumberOfDrops
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return 0;
                }

                return _selectedSeries.NumberOfDrops;
            }

            set
            {
                if (_selectedSeries.NumberOfDrops != value)
                {
                    _selectedSeries.NumberOfDrops = value;
                    NotifyPropertyChanged("NumberOfDrops");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Without a selected series the getter reports HIGHEST; the setter needs a selected
        /// series.
        /// </summary>
        public NumberOfDropsType NumberOfDropsType
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return NumberOfDropsType.HIGHEST;
                }

                return _selectedSeries.NumberOfDropsType;
            }

            set
            {
                if (_selectedSeries.NumberOfDropsType != value)
                {
                    _selectedSeries.NumberOfDropsType = value;
                    NotifyPropertyChanged("NumberOfDropsType");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Returns 0 while no series is selected; a change is stored, raised and saved in that
        /// order.
        /// </summary>
        public long NumberOfEventsRegisteredInRaceClass
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return 0;
                }

                return _selectedSeries.NumberOfEventsRegisteredInRaceClass;
            }

            set
            {
                if (_selectedSeries.NumberOfEventsRegisteredInRaceClass != value)
                {
                    _selectedSeries.NumberOfEventsRegisteredInRaceClass = value;
                    NotifyPropertyChanged("NumberOfEventsRegisteredInRaceClass");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Returns 0 while no series is selected; a change is stored, raised and saved in that
        /// order.
        /// </summary>
        public long NumberOfEventsFinishedInRaceClass
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return 0;
                }

                return _selectedSeries.NumberOfEventsFinishedInRaceClass;
            }

            set
            {
                if (_selectedSeries.NumberOfEventsFinishedInRaceClass != value)
                {
                    _selectedSeries.NumberOfEventsFinishedInRaceClass = value;
                    NotifyPropertyChanged("NumberOfEventsFinishedInRaceClass");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Returns 0M while no series is selected; equal decimals of different scale count as no
        /// change.
        /// </summary>
        public decimal ParticipationPoints
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return 0M;
                }

                return _selectedSeries.ParticipationPoints;
            }

            set
            {
                if (_selectedSeries.ParticipationPoints != value)
                {
                    _selectedSeries.ParticipationPoints = value;
                    NotifyPropertyChanged("ParticipationPoints");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Without a selected series the getter reports SYSTEM_DEFINED; each change is saved
        /// through UpdateSeries.
        /// </summary>
        public PointSourceType QualifyingPointSourceType
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return PointSourceType.SYSTEM_DEFINED;
                }

                return _selectedSeries.QualifyingPointSourceType;
            }

            set
            {
                if (_selectedSeries.QualifyingPointSourceType != value)
                {
                    _selectedSeries.QualifyingPointSourceType = value;
                    NotifyPropertyChanged("QualifyingPointSourceType");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Without a selected series the getter reports SYSTEM_DEFINED, as the point source does.
        /// </summary>
        public PositionSourceType QualifyingPositionSourceType
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return PositionSourceType.SYSTEM_DEFINED;
                }

                return _selectedSeries.QualifyingPositionSourceType;
            }

            set
            {
                if (_selectedSeries.QualifyingPositionSourceType != value)
                {
                    _selectedSeries.QualifyingPositionSourceType = value;
                    NotifyPropertyChanged("QualifyingPositionSourceType");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Assigned as a whole collection; this setter neither saves nor regenerates the table.
        /// </summary>
        public ObservableCollection<SeriesPointTypePositionPointViewModel> QualifyingSeriesPointTypePositionPointViewModels
        {
            get { return _qualifyingSeriesPointTypePositionPointViewModels; }
            set
            {
                if (_qualifyingSeriesPointTypePositionPointViewModels != value)
                {
                    _qualifyingSeriesPointTypePositionPointViewModels = value;
                    NotifyPropertyChanged("QualifyingSeriesPointTypePositionPointViewModels");
                }
            }
        }

        /// <summary>
        /// The getter reports 0 while no series is selected but keeps the stored value. For
        /// example, if 50 is stored with no series selected, the getter reads 0, and it reads 50
        /// again once a series is selected.
        /// </summary>
        public decimal QualifyingPointsWizardPointsForFirst
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return 0;
                }

                return _qualifyingPointsWizardPointsForFirst;
            }

            // Compares against the field, not the getter. The change check still works with no
            // series selected, so a value set then is kept.
            set
            {
                if (_qualifyingPointsWizardPointsForFirst != value)
                {
                    _qualifyingPointsWizardPointsForFirst = value;
                    NotifyPropertyChanged("QualifyingPointsWizardPointsForFirst");
                }
            }
        }

        /// <summary>
        /// Same rules as the points for first: hidden as 0 without a series and never saved.
        /// </summary>
        public decimal QualifyingPointsWizardBonusForFirst
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return 0;
                }

                return _qualifyingPointsWizardBonusForFirst;
            }

            set
            {
                if (_qualifyingPointsWizardBonusForFirst != value)
                {
                    _qualifyingPointsWizardBonusForFirst = value;
                    NotifyPropertyChanged("QualifyingPointsWizardBonusForFirst");
                }
            }
        }

        /// <summary>
        /// Same rules: the getter hides the stored increment as 0 without a selected series.
        /// </summary>
        public decimal QualifyingPointsWizardIncrementValue
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return 0;
                }

                return _qualifyingPointsWizardIncrementValue;
            }

            set
            {
                if (_qualifyingPointsWizardIncrementValue != value)
                {
                    _qualifyingPointsWizardIncrementValue = value;
                    NotifyPropertyChanged("QualifyingPointsWizardIncrementValue");
                }
            }
        }

        /// <summary>
        /// A position number, held in a field like the other wizard inputs, that reads 0 while no
        /// series is selected.
        /// </summary>
        public long QualifyingPointWizardStopIncrementingAtPosition
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return 0;
                }

                return _qualifyingPointWizardStopIncrementingAtPosition;
            }

            set
            {
                if (_qualifyingPointWizardStopIncrementingAtPosition != value)
                {
                    _qualifyingPointWizardStopIncrementingAtPosition = value;
                    NotifyPropertyChanged("QualifyingPointWizardStopIncrementingAtPosition");
                }
            }
        }

        /// <summary>
        /// Returns 0M while no series is selected; a change is stored, raised and saved in that
        /// order.
        /// </summary>
        public decimal QualifyingNoPositionPoints
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return 0M;
                }

                return _selectedSeries.QualifyingNoPositionPoints;
            }

            set
            {
                if (_selectedSeries.QualifyingNoPositionPoints != value)
                {
                    _selectedSeries.QualifyingNoPositionPoints = value;
                    NotifyPropertyChanged("QualifyingNoPositionPoints");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Returns 0M while no series is selected; each change is saved through UpdateSeries.
        /// </summary>
        public decimal AdditionalPointsTQ
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return 0M;
                }

                return _selectedSeries.AdditionalPointsTQ;
            }

            set
            {
                if (_selectedSeries.AdditionalPointsTQ != value)
                {
                    _selectedSeries.AdditionalPointsTQ = value;
                    NotifyPropertyChanged("AdditionalPointsTQ");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// First, second and third place lap points and the per-lap points follow the saved setting
        /// pattern: 0M with no series, then store, raise and save on change.
        /// </summary>
        public decimal MainRacePointsLapInFirst
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return 0M;
                }

                return _selectedSeries.MainRacePointsLapInFirst;
            }

            set
            {
                if (_selectedSeries.MainRacePointsLapInFirst != value)
                {
                    _selectedSeries.MainRacePointsLapInFirst = value;
                    NotifyPropertyChanged("MainRacePointsLapInFirst");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        public decimal MainRacePointsLapInSecond
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return 0M;
                }

                return _selectedSeries.MainRacePointsLapInSecond;
            }

            set
            {
                if (_selectedSeries.MainRacePointsLapInSecond != value)
                {
                    _selectedSeries.MainRacePointsLapInSecond = value;
                    NotifyPropertyChanged("MainRacePointsLapInSecond");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        public decimal MainRacePointsLapInThird
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return 0M;
                }

                return _selectedSeries.MainRacePointsLapInThird;
            }

            set
            {
                if (_selectedSeries.MainRacePointsLapInThird != value)
                {
                    _selectedSeries.MainRacePointsLapInThird = value;
                    NotifyPropertyChanged("MainRacePointsLapInThird");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Returns 0M while no series is selected; the setter needs a selected series.
        /// </summary>
        public decimal MainRacePointsEachLap
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return 0M;
                }

                return _selectedSeries.MainRacePointsEachLap;
            }

            set
            {
                if (_selectedSeries.MainRacePointsEachLap != value)
                {
                    _selectedSeries.MainRacePointsEachLap = value;
                    NotifyPropertyChanged("MainRacePointsEachLap");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// The final results sources mirror the qualifying ones, including the SYSTEM_DEFINED
        /// fallback when no series is selected.
        /// </summary>
        public PointSourceType FinalResultsPointSourceType
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return PointSourceType.SYSTEM_DEFINED;
                }

                return _selectedSeries.FinalResultsPointSourceType;
            }

            set
            {
                if (_selectedSeries.FinalResultsPointSourceType != value)
                {
                    _selectedSeries.FinalResultsPointSourceType = value;
                    NotifyPropertyChanged("FinalResultsPointSourceType");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Without a selected series the getter reports SYSTEM_DEFINED; each change is saved
        /// through UpdateSeries.
        /// </summary>
        public PositionSourceType FinalResultsPositionSourceType
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return PositionSourceType.SYSTEM_DEFINED;
                }

                return _selectedSeries.FinalResultsPositionSourceType;
            }

            set
            {
                if (_selectedSeries.FinalResultsPositionSourceType != value)
                {
                    _selectedSeries.FinalResultsPositionSourceType = value;
                    NotifyPropertyChanged("FinalResultsPositionSourceType");
                    ScoringEngineGlobal.DataManager.UpdateSeries(_selectedSeries);
                }
            }
        }

        /// <summary>
        /// Rows for the final results table, stored and raised only when a different collection is
        /// assigned.
        /// </summary>
        public ObservableCollection<SeriesPointTypePositionPointViewModel> FinalResultsSeriesPointTypePositionPointViewModels
        {
            get { return _finalResultsSeriesPointTypePositionPointViewModels; }
            set
            {
                if (_finalResultsSeriesPointTypePositionPointViewModels != value)
                {
                    _finalResultsSeriesPointTypePositionPointViewModels = value;
                    NotifyPropertyChanged("FinalResultsSeriesPointTypePositionPointViewModels");
                }
            }
        }

        /// <summary>
        /// Final results wizard input: reads 0 while no series is selected, keeps its stored value,
        /// and is never saved.
        /// </summary>
        public decimal FinalResultsPointsWizardPointsForFirst
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return 0;
                }

                return _finalResultsPointsWizardPointsForFirst;
            }

            set
            {
                if (_finalResultsPointsWizardPointsForFirst != value)
                {
                    _finalResultsPointsWizardPointsForFirst = value;
                    NotifyPropertyChanged("FinalResultsPointsWizardPointsForFirst");
                }
            }
        }

        /// <summary>
        /// Same rules as the final results points for first.
        /// </summary>
        public decimal FinalResultsPointsWizardBonusForFirst
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return 0;
                }

                return _finalResultsPointsWizardBonusForFirst;
            }

            set
            {
                if (_finalResultsPointsWizardBonusForFirst != value)
                {
                    _finalResultsPointsWizardBonusForFirst = value;
                    NotifyPropertyChanged("FinalResultsPointsWizardBonusForFirst");
                }
            }
        }

        /// <summary>
        /// The stored increment reads 0 while no series is selected; the setter compares against
        /// the field and never saves.
        /// </summary>
        public decimal FinalResultsPointsWizardIncrementValue
        {
            get
            {
                if (_selectedSeries == null)
                {
                    return 0;
                }

                return _finalResultsPointsWizardIncrementValue;
            }

            set
            {
                if (_finalResultsPointsWizardIncrementValue != value)
                {
                    _finalResultsPointsWizardIncrementValue = value;
                    NotifyPropertyChanged("FinalResultsPointsWizardIncrementValue");
                }
            }
        }
	}
}
