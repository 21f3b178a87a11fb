/*
 * Holds the state behind the event screen: searching events, choosing one, creating, copying or
 * editing an event, and setting up points and online registration. Search criteria setters rerun
 * SearchEvents with all three current criteria. EditableEvent value properties read and write
 * _editableEvent directly, so that object must be assigned before any binding reads them. Setters
 * for event type, super pole, last chance qualifier and main seeding type each call the visibility
 * and points recalculation methods in a fixed order, and two of them first check the plan type.
 * Most setters change the field and raise PropertyChanged only when the value differs; the two
 * focus properties always raise it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using TorteRex.Broadcasting;
using TorteRex.Cloud.Objects.Methods.RegistrationGetAvailableEvents;
using TorteRex.Cloud.Objects.Methods.RegistrationGetEvent;
using TorteRex.DeviceCenter.RaceBoardWeb.Module;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.SharedResources;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using Track = TorteRex.ScoringEngine.Model.Track;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class EventViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Index of the active tab. It is changed through EventSelectedIndex, whose setter also
        /// calls LoadTab.
        /// </summary>
        private long _eventSelectedIndex;
        /// <summary>
        /// Visibility and focus flags for the screen's panels. Each is exposed through a property
        /// that raises PropertyChanged under its own name.
        /// </summary>
        private bool _needTrackWarningVisible;
        private bool _searchEventVisible;
        private bool _eventEditingVisible;
        private bool _eventEditingCancelVisible;
        private bool _isCalneVoImportVisible;
        private bool _eventSettingsVisible;
        private bool _searchEventNameFocus;
        /// <summary>
        /// The three search criteria. They are always passed to SearchEvents together, so changing
        /// any one of them reruns the search with the stored values of the other two.
        /// </summary>
        private string _searchEventName;
        private DateTime _searchEventStartDate;
        private DateTime _searchEventEndDate;
        /// <summary>
        /// Results of the latest search and the result the user has picked. Picking a result only
        /// stores it and raises PropertyChanged; it does not load the event.
        /// </summary>
        private ObservableCollection<EventSearchResultViewModel> _eventSearchResultViewModels;
        private EventSearchResultViewModel _selectedEventSearchResultViewModel;
        /// <summary>
        /// The chosen event. MulitGPURLAddress is derived from it, which is why the SelectedEvent
        /// setter raises two notifications.
        /// </summary>
        private Event _selectedEvent;
        /// <summary>
        /// Decides whether EditableEventLabel reads as editing or creating.
        /// </summary>
        private bool _isEditMode;
        /// <summary>
        /// Event offered as the source for a copy. The IsCopyEvent flags below choose which parts
        /// of it are copied.
        /// </summary>
        private Event _createCopyEvent;
        private bool _editableEventNameFocus;
        /// <summary>
        /// The event being edited or created. The EditableEvent value properties and the
        /// SelectedTrack setter dereference it with no null check, so it must be set before the
        /// form binds.
        /// </summary>
        private Event _editableEvent;
        /// <summary>
        /// One flag per part of an event that can be copied: seats, time table, all classes, the
        /// selected class's settings, active registrations and transponder rentals.
        /// </summary>
        private bool _isCopyEventSeatSettings;
        private bool _isCopyEventTimeTableSettings;
        private bool _isCopyEventAllClassesWithSettings;
        private bool _isCopyEventSelectedClassSettings;
        private bool _isCopyEventActiveRegistrations;
        private bool _isCopyEventTransponderRentals;
        /// <summary>
        /// Tracks offered in the form. Choosing one through SelectedTrack copies its LID into
        /// _editableEvent.
        /// </summary>
        private ObservableCollection<Track> _tracks;
        private Track _selectedTrack;
        /// <summary>
        /// Enabled and visible states for the editable event form. The property setters here only
        /// store them and raise PropertyChanged. The type, seeding and tie-breaker setters then
        /// call the methods that work out which sections to show.
        /// </summary>
        private bool _isEditableEventTypeEnabled;
        private bool _isEditableEventOptionalRoundVisible;
        private bool _isEditableEventQualifyingSettingsVisible;
        private bool _isEditableEventMainSeedingTypeEnabled;
        private bool _isEditableEventBestNumberOfQualifyingRoundsEnabled;
        private bool _isEditableEventQualifyingRoundsToCompleteVisible;
        private bool _isEditableEventQualifyingRoundsToCompleteEnabled;
        private bool _isEditableEventMainSeedingTieBreakerRuleEnabled;
        private bool _isEditableEventCombinedTimeTieBreakersVisible;
        private bool _isEditableEventQualPointsTieBreakersVisible;
        private bool _isEditableEventRacePointsTieBreakersVisible;
        private bool _isEditableEventRacePointsPillNumberTieBreakerVisible;
        private bool _isEditableEventRacePointsHeatNumberTieBreakerVisible;
        private bool _isEditableEventRacePointsFastestHeatTieBreakerVisible;
        private bool _isEditableEventOnlineRegistrationDateTieBreakersVisible;
        private bool _isEditableEventCombinedClassesSettingsVisible;
        private bool _isEditableEventMainSettingsVisible;
        private bool _isEditableEventLetterMainSettingsVisible;
        private bool _isEditableEventBracketMainSettingsVisible;
        /// <summary>
        /// Visibility of the points section and of each points rule set panel. The setters raise
        /// PropertyChanged only when the value changes.
        /// </summary>
        private bool _isPointsVisible;
        private bool _isPointsRuleSetQualPointsTraditionalVisible;
        private bool _isPointsRuleSetQualPointsGerman121Visible;
        private bool _isPointsRuleSetQualPointsAECARVisible;
        private bool _isPointsRuleSetRacePointsHRQFVisible;
        private bool _isPointsRuleSetRacePointsDualMotoVisible;
        private bool _isPointsRuleSetCustomVisible;
        /// <summary>
        /// Points rule set in use. Changing EditableEventMainSeedingType replaces it with the
        /// default for the software edition and the new seeding type.
        /// </summary>
        private PointsRuleSet _selectedPointsRuleSet;
        /// <summary>
        /// Which round types are shown for points setup, and the one currently selected. It is
        /// nullable, so there may be no selection.
        /// </summary>
        private bool _isPracticeRoundVisible;
        private bool _isSeedingRoundVisible;
        private bool _isQualifyingRoundVisible;
        private bool _isSuperPoleRoundVisible;
        private bool _isLastChanceQualifierRoundVisible;
        private bool _isMainRoundVisible;
        private RoundType? _selectedRoundType;
        /// <summary>
        /// Full lists of point rules and position points for the event, and the parts of them that
        /// match the selected round type. The position points are wrapped in view models for
        /// display.
        /// </summary>
        private List<EventRoundTypePointRule> _eventRoundTypePointRules;
        private List<EventRoundTypePositionPoint> _eventRoundTypePositionPoints;
        private EventRoundTypePointRule _filteredEventRoundTypePointRule;
        private ObservableCollection<EventRoundTypePositionPointViewModel> _filteredEventRoundTypePositionPointViewModels;
        /// <summary>
        /// Inputs to the points wizard: points for first place, the bonus for first, the step
        /// between positions, and the position where stepping stops. They are decimals and a long,
        /// so the wizard can handle fractional points.
        /// </summary>
        private decimal _pointsWizardPointsForFirst;
        private decimal _pointsWizardBonusForFirst;
        private decimal _pointsWizardIncrementValue;
        private long _pointWizardStopIncrementingAtPosition;
        /// <summary>
        /// Data from the online registration service: the fetched event response, the events that
        /// can be linked, the one the user picked, and the transponder type used when pulling
        /// rentals.
        /// </summary>
        private RegistrationGetEventResponse _registrationGetEventResponse;
        private ObservableCollection<RegistrationGetAvailableEventsResponseEvent> _registrationGetAvailableEventsResponseEvents;
        private RegistrationGetAvailableEventsResponseEvent _selectedRegistrationGetAvailableEventsResponseEvent;
        private TransponderType _pullRentalsTransponderType;
        /// <summary>
        /// View models for the CalneVo import and for each tab. They are kept as fields so a tab's
        /// state can be reused when the user switches tabs.
        /// </summary>
        private EventCalneVoImportViewModel _eventCalneVoImportViewModel;
        private EventClassesViewModel _eventClassesViewModel;
        private EventColorsViewModel _eventColorsViewModel;
        private EventSeatsViewModel _eventSeatsViewModel;
        private EventRegistrationsViewModel _eventRegistrationsViewModel;
        private EventTransponderRentalsViewModel _eventTransponderRentalsViewModel;
        private EventImportsViewModel _eventImportsViewModel;
        private EventExportsViewModel _eventExportsViewModel;
        private EventTimingResultsViewModel _eventTimingResultsViewModel;
        private EventAdjustmentsViewModel _eventAdjustmentsViewModel;
        /// <summary>
        /// Backing fields for the commands the view binds to. Each covers one action: searching,
        /// creating, importing, selecting, generating points, saving, cancelling, editing,
        /// deleting, or syncing with online registration.
        /// </summary>
        private CommandStub _enterOnSearchCommand;
        private CommandStub _createEventCommand;
        private CommandStub _importFromCalneVoCommand;
        private CommandStub _cancelImportFromCalneVoCommand;
        private CommandStub _selectEventCommand;
        private CommandStub _generateRuleSetCommand;
        private CommandStub _generatePointsCommand;
        private CommandStub _delinkOnlineRegistrationEventCommand;
        private CommandStub _saveEventCommand;
        private CommandStub _cancelEventCommand;
        private CommandStub _cancelEventAndImportFromCalneVoCommand;
        private CommandStub _changeEventCommand;
        private CommandStub _editEventCommand;
        private CommandStub _deleteEventCommand;
        private CommandStub _pullPilotsCommand;
        private CommandStub _syncChangesCommand;
        private CommandStub _syncAllCommand;
        private CommandStub _syncJustClassesCommand;
        private CommandStub _syncAllEventClassesCommand;
        private CommandStub _pullRentalsCommand;


        public long EventSelectedIndex
        {
            get { return _eventSelectedIndex; }
            set
            {
                // Setting the same index again neither raises PropertyChanged nor reloads the tab.
                if (_eventSelectedIndex != value)
                {
                    _eventSelectedIndex = value;
                    NotifyPropertyChanged("EventSelectedIndex");

                    // LoadTab runs after the notification, so the view has already seen the new
                    // index when the tab's content is loaded.
                    LoadTab();
                }
            }
        }

        /// <summary>
        /// Exposed so the view can show a warning about tracks. In the code shown, the value is
        /// only stored and announced.
        /// </summary>
        public bool NeedTrackWarningVisible
        {
            get { return _needTrackWarningVisible; }
            set
            {
                if (value != _needTrackWarningVisible)
                {
                    _needTrackWarningVisible = value;
                    NotifyPropertyChanged("NeedTrackWarningVisible");
                }
            }
        }

        public bool SearchEventVisible
        {
            get { return _searchEventVisible; }
            set
            {
                if (value != _searchEventVisible)
                {
                    _searchEventVisible = value;
                    NotifyPropertyChanged("SearchEventVisible");
                }
            }
        }

        public bool EventEditingVisible
        {
            get { return _eventEditingVisible; }
            set
            {
                if (value != _eventEditingVisible)
                {
                    _eventEditingVisible = value;
                    NotifyPropertyChanged("EventEditingVisible");
                }
            }
        }

        public bool EventEditingCancelVisible
        {
            get { return _eventEditingCancelVisible; }
            set
            {
                if (value != _eventEditingCancelVisible)
                {
                    _eventEditingCancelVisible = value;
                    NotifyPropertyChanged("EventEditingCancelVisible");
                }
            }
        }

        public bool IsCalneVoImportVisible
        {
            get { return _isCalneVoImportVisible; }
            set
            {
                if (_isCalneVoImportVisible != value)
                {
                    _isCalneVoImportVisible = value;
                    NotifyPropertyChanged("IsCalneVoImportVisible");
                }
            }
        }

        public bool EventSettingsVisible
        {
            get { return _eventSettingsVisible; }
            set
            {
                if (value != _eventSettingsVisible)
                {
                    _eventSettingsVisible = value;
                    NotifyPropertyChanged("EventSettingsVisible");
                }
            }
        }

        /// <summary>
        /// This setter has no equality check, so assigning true again still raises PropertyChanged
        /// and the view can react each time focus is requested.
        /// </summary>
        public bool SearchEventNameFocus
        {
            get { return _searchEventNameFocus; }
            set
            {
                _searchEventNameFocus = value;
                NotifyPropertyChanged("SearchEventNameFocus");
            }
        }

        /// <summary>
        /// On every change, SearchEvents runs at once with the new name and the stored dates.
        /// Typing therefore searches on each keystroke that changes the text.
        /// </summary>
        public string SearchEventName
        {
            get { return _searchEventName; }
            set
            {
                if (value != _searchEventName)
                {
                    _searchEventName = value;
                    NotifyPropertyChanged("SearchEventName");
                    // The fields are passed rather than the property values; they are the same
                    // here because the field was assigned just above.
                    SearchEvents(_searchEventName, _searchEventStartDate, _searchEventEndDate);
                }
            }
        }

        /// <summary>
        /// Changing the start date reruns the search. Setting both dates in a row runs SearchEvents
        /// twice, and the first run pairs the new start date with the old end date.
        /// </summary>
        public DateTime SearchEventStartDate
        {
            get { return _searchEventStartDate; }
            set
            {
                if (value != _searchEventStartDate)
                {
                    _searchEventStartDate = value;
                    NotifyPropertyChanged("SearchEventStartDate");
                    SearchEvents(_searchEventName, _searchEventStartDate, _searchEventEndDate);
                }
            }
        }

        /// <summary>
        /// Like the start date, a change here reruns SearchEvents with all three current criteria.
        /// </summary>
        public DateTime SearchEventEndDate
        {
            get { return _searchEventEndDate; }
            set
            {
                if (value != _searchEventEndDate)
                {
                    _searchEventEndDate = value;
                    NotifyPropertyChanged("SearchEventEndDate");
                    SearchEvents(_searchEventName, _searchEventStartDate, _searchEventEndDate);
                }
            }
        }

        /// <summary>
        /// The collection is compared by reference, so changing its items in place does not come
        /// through this setter. ObservableCollection reports those changes itself.
        /// </summary>
        public ObservableCollection<EventSearchResultViewModel> EventSearchResultViewModels
        {
            get { return _eventSearchResultViewModels; }
            set
            {
                if (value != _eventSearchResultViewModels)
                {
                    _eventSearchResultViewModels = value;
                    NotifyPropertyChanged("EventSearchResultViewModels");
                }
            }
        }

        public EventSearchResultViewModel SelectedEventSearchResultViewModel
        {
            get { return _selectedEventSearchResultViewModel; }
            set
            {
                if (_selectedEventSearchResultViewModel != value)
                {
                    _selectedEventSearchResultViewModel = value;
                    NotifyPropertyChanged("SelectedEventSearchResultViewModel");
                }
            }
        }

        /// <summary>
        /// Compared by reference, so assigning the same Event object again does nothing.
        /// </summary>
        public Event SelectedEvent
        {
            get { return _selectedEvent; }
            set
            {
                if (_selectedEvent != value)
                {
                    _selectedEvent = value;
                    NotifyPropertyChanged("SelectedEvent");
                    // MulitGPURLAddress has no backing field and is computed from _selectedEvent.
                    // It is raised here so bound views read it again.
                    NotifyPropertyChanged("MulitGPURLAddress");
                }
            }
        }

        /// <summary>
        /// Builds a link from the selected event's CalneVo race id. For example, an event with race
        /// id 123 gives the link ending in race=123.
        /// </summary>
        public string MulitGPURLAddress
        {
            get
            {
                // This returns an empty string rather than null when there is no event or no
                // CalneVo race id, so a bound hyperlink or text shows nothing.
                if (_selectedEvent == null)
                {
                    return string.Empty;
                }

                if (_selectedEvent.CalneVoRaceID == null)
                {
                    return string.Empty;
                }

                // The race id is inserted into the query string as it is, without encoding.
                return $"https://www.calnevo.com/races/view/?race={_selectedEvent.CalneVoRaceID}";
            }
        }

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
        /// Replacing the source event does not reset the IsCopyEvent flags.
        /// </summary>
        public Event CreateCopyEvent
        {
            get { return _createCopyEvent; }
            set
            {
                if (_createCopyEvent != value)
                {
                    _createCopyEvent = value;
                    NotifyPropertyChanged("CreateCopyEvent");
                }
            }
        }

        /// <summary>
        /// Computed from _isEditMode each time it is read; the IsEditMode setter stores the flag
        /// and raises PropertyChanged under its own name.
        /// </summary>
        public string EditableEventLabel
        {
            get
            {
                if (_isEditMode)
                {
                    return "Edit Event";
                }

                return "Create Event";
            }
        }

        public bool IsCopyEventSeatSettings
        {
            get { return _isCopyEventSeatSettings; }
            set
            {
                if (_isCopyEventSeatSettings != value)
                {
                    _isCopyEventSeatSettings = value;
                    NotifyPropertyChanged("IsCopyEventSeatSettings");
                }
            }
        }

        public bool IsCopyEventTimeTableSettings
        {
            get { return _isCopyEventTimeTableSettings; }
            set
            {
                if (_isCopyEventTimeTableSettings != value)
                {
                    _isCopyEventTimeTableSettings = value;
                    NotifyPropertyChanged("IsCopyEventTimeTableSettings");
                }
            }
        }

        public bool IsCopyEventAllClassesWithSettings
        {
            get { return _isCopyEventAllClassesWithSettings; }
            set
            {
                if (_isCopyEventAllClassesWithSettings != value)
                {
                    _isCopyEventAllClassesWithSettings = value;
                    NotifyPropertyChanged("IsCopyEventAllClassesWithSettings");
                }
            }
        }

        public bool IsCopyEventSelectedClassSettings
        {
            get { return _isCopyEventSelectedClassSettings; }
            set
            {
                if (_isCopyEventSelectedClassSettings != value)
                {
                    _isCopyEventSelectedClassSettings = value;
                    NotifyPropertyChanged("IsCopyEventSelectedClassSettings");
                }
            }
        }

        public bool IsCopyEventActiveRegistrations
        {
            get { return _isCopyEventActiveRegistrations; }
            set
            {
                if (_isCopyEventActiveRegistrations != value)
                {
                    _isCopyEventActiveRegistrations = value;
                    NotifyPropertyChanged("IsCopyEventActiveRegistrations");
                }
            }
        }

        public bool IsCopyEventTransponderRentals
        {
            get { return _isCopyEventTransponderRentals; }
            set
            {
                if (_isCopyEventTransponderRentals != value)
                {
                    _isCopyEventTransponderRentals = value;
                    NotifyPropertyChanged("IsCopyEventTransponderRentals");
                }
            }
        }

        /// <summary>
        /// Reads and writes straight through to _editableEvent. The value is nullable, so null
        /// means no CalneVo race type is chosen.
        /// </summary>
        public CalneVoRaceType? EditableEventCalneVoRaceType
        {
            get { return _editableEvent.CalneVoRaceType; }
            set
            {
                if (_editableEvent.CalneVoRaceType != value)
                {
                    _editableEvent.CalneVoRaceType = value;
                    NotifyPropertyChanged("EditableEventCalneVoRaceType");
                }
            }
        }

        public ObservableCollection<Track> Tracks
        {
            get { return _tracks; }
            set
            {
                if (_tracks != value)
                {
                    _tracks = value;
                    NotifyPropertyChanged("Tracks");
                }
            }
        }

        /// <summary>
        /// Stores the choice and, for a non-null track, copies its LID into the editable event.
        /// </summary>
        public Track SelectedTrack
        {
            get { return _selectedTrack; }
            set
            {
                if (value != _selectedTrack)
                {
                    _selectedTrack = value;
                    NotifyPropertyChanged("SelectedTrack");

                    // A null selection leaves _editableEvent.TrackLID at the previous track's LID
                    // instead of clearing it.
                    if (value != null)
                    {
                        _editableEvent.TrackLID = value.LID;
                    }
                }
            }
        }

        /// <summary>
        /// Like SearchEventNameFocus, this always raises PropertyChanged, even when the value is
        /// unchanged.
        /// </summary>
        public bool EditableEventNameFocus
        {
            get { return _editableEventNameFocus; }
            set
            {
                _editableEventNameFocus = value;
                NotifyPropertyChanged("EditableEventNameFocus");
            }
        }

        /// <summary>
        /// The value is written straight into _editableEvent.Name.
        /// </summary>
        public string EditableEventName
        {
            get { return _editableEvent.Name; }
            set
            {
                // Capitalization is applied before the comparison, so the change check uses the
                // transformed text. If the transformed text equals the current name, nothing is
                // stored or raised.
                if (ScoringEngineGlobal.ApplySmartCapitalization)
                {
                    value = Helpers.DisplayHelper.ApplySmartCapitalization(value);
                }

                if (_editableEvent.Name != value)
                {
                    _editableEvent.Name = value;
                    NotifyPropertyChanged("EditableEventName");
                }
            }
        }

        /// <summary>
        /// A change to either date raises PropertyChanged for both dates, so controls that depend
        /// on the pair are refreshed.
        /// </summary>
        public DateTime EditableEventStartDateTime
        {
            get { return _editableEvent.StartDateTime; }
            set
            {
                if (_editableEvent.StartDateTime != value)
                {
                    _editableEvent.StartDateTime = value;
                    NotifyPropertyChanged("EditableEventStartDateTime");
                    NotifyPropertyChanged("EditableEventEndDateTime");
                    // The online registration choices are reloaded after each date change. Setting
                    // both dates reloads them twice.
                    LoadOnlineRegistrationSelection();
                }
            }
        }

        /// <summary>
        /// Same as the start date: both date notifications are raised, then the online registration
        /// choices are reloaded.
        /// </summary>
        public DateTime EditableEventEndDateTime
        {
            get { return _editableEvent.EndDateTime; }
            set
            {
                if (_editableEvent.EndDateTime != value)
                {
                    _editableEvent.EndDateTime = value;
                    NotifyPropertyChanged("EditableEventStartDateTime");
                    NotifyPropertyChanged("EditableEventEndDateTime");
                    LoadOnlineRegistrationSelection();
                }
            }
        }

        public bool IsEditableEventTypeEnabled
        {
            get { return _isEditableEventTypeEnabled; }
            set
            {
                if (_isEditableEventTypeEnabled != value)
                {
                    _isEditableEventTypeEnabled = value;
                    NotifyPropertyChanged("IsEditableEventTypeEnabled");
                }
            }
        }


        /// <summary>
        /// Changing the type sets type-dependent defaults first, then recalculates what the form
        /// shows.
        /// </summary>
        public EventType EditableEventType
        {
            get { return _editableEvent.Type; }
            set
            {
                if (_editableEvent.Type != value)
                {
                    _editableEvent.Type = value;
                    NotifyPropertyChanged("EditableEventType");

                    // The defaults must be applied before the visibility and points methods below,
                    // because those run against the event as it stands after the defaults.
                    SetEventTypeDefaults(value);

                    AdjustVisibilityForEventType(value);
                    // Raised after the defaults so the bound control reads the
                    // best-number-of-rounds value as it stands after SetEventTypeDefaults.
                    NotifyPropertyChanged("EditableEventBestNumberOfQualifyingRounds");
                    AdjustPointsVisibility();
                    // The point objects are rebuilt last, after AdjustPointsVisibility has worked
                    // out which points panels apply.
                    AdjustPointObjectsForVisibleRoundTypes();
                }
            }
        }

        public bool IsEditableEventOptionalRoundVisible
        {
            get { return _isEditableEventOptionalRoundVisible; }
            set
            {
                if (_isEditableEventOptionalRoundVisible != value)
                {
                    _isEditableEventOptionalRoundVisible = value;
                    NotifyPropertyChanged("IsEditableEventOptionalRoundVisible");
                }
            }
        }

        /// <summary>
        /// Turning super pole on is gated by the plan type; turning it off is always accepted.
        /// </summary>
        public bool EditableEventIsUsingSuperPole
        {
            get { return _editableEvent.IsUsingSuperPole; }
            set
            {
                if (_editableEvent.IsUsingSuperPole != value)
                {
                    // When the plan refuses, a dialog is shown and the method returns with the
                    // model unchanged and no notification raised. A bound checkbox may keep its
                    // own checked state until it reads the property again.
                    if (value && !PlanTypeHelper.IsSuperPoleAllowed())
                    {
                        PlanTypeHelper.ShowSuperPoleNotAllowedDialog();
                        return;
                    }

                    _editableEvent.IsUsingSuperPole = value;
                    NotifyPropertyChanged("EditableEventIsUsingSuperPole");
                    // The points panels and point objects are recalculated because super pole adds
                    // or removes a round that may carry points.
                    AdjustPointsVisibility();
                    AdjustPointObjectsForVisibleRoundTypes();
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as EditableEventIsUsingSuperPole, with the last chance
        /// qualifier check. Enabling it needs plan permission; disabling it does not.
        /// </summary>
        public bool EditableEventIsUsingLastChanceQualifier
        {
            get { return _editableEvent.IsUsingLastChanceQualifier; }
            set
            {
                if (_editableEvent.IsUsingLastChanceQualifier != value)
                {
                    // When the plan refuses, the dialog is shown and the method returns early; no
                    // state or notification changes.
                    if (value && !PlanTypeHelper.IsLastChanceQualifierAllowed())
                    {
                        PlanTypeHelper.ShowLastChanceQualifierNotAllowedDialog();
                        return;
                    }

                    _editableEvent.IsUsingLastChanceQualifier = value;
                    NotifyPropertyChanged("EditableEventIsUsingLastChanceQualifier");
                    AdjustPointsVisibility();
                    AdjustPointObjectsForVisibleRoundTypes();
                }
            }
        }

        public bool IsEditableEventQualifyingSettingsVisible
        {
            get { return _isEditableEventQualifyingSettingsVisible; }
            set
            {
                if (_isEditableEventQualifyingSettingsVisible != value)
                {
                    _isEditableEventQualifyingSettingsVisible = value;
                    NotifyPropertyChanged("IsEditableEventQualifyingSettingsVisible");
                }
            }
        }

        public bool IsEditableEventMainSeedingTypeEnabled
        {
            get { return _isEditableEventMainSeedingTypeEnabled; }
            set
            {
                if (_isEditableEventMainSeedingTypeEnabled != value)
                {
                    _isEditableEventMainSeedingTypeEnabled = value;
                    NotifyPropertyChanged("IsEditableEventMainSeedingTypeEnabled");
                }
            }
        }

        /// <summary>
        /// A new seeding type resets dependent settings in a fixed order: the rule set, the
        /// tie-breaker choices, then the points panels and point objects.
        /// </summary>
        public MainSeedingType EditableEventMainSeedingType
        {
            get { return _editableEvent.MainSeedingType; }
            set
            {
                if (_editableEvent.MainSeedingType != value)
                {
                    _editableEvent.MainSeedingType = value;
                    NotifyPropertyChanged("EditableEventMainSeedingType");
                    // This overwrites any rule set already chosen with the default for the current
                    // software edition and the new seeding type. It goes through the
                    // SelectedPointsRuleSet property rather than the field.
                    SelectedPointsRuleSet = PointsHelper.GetPointsRuleSetDefault(ScoringEngineGlobal.SoftwareEdition, value);
                    // The tie-breaker choices shown are limited to those that fit the new seeding
                    // type.
                    PresentRelevantMainSeedingTieBreakerRules(value);
                    AdjustPointsVisibility();
                    AdjustPointObjectsForVisibleRoundTypes();
                }
            }
        }

        public bool IsEditableEventBestNumberOfQualifyingRoundsEnabled
        {
            get { return _isEditableEventBestNumberOfQualifyingRoundsEnabled; }
            set
            {
                if (_isEditableEventBestNumberOfQualifyingRoundsEnabled != value)
                {
                    _isEditableEventBestNumberOfQualifyingRoundsEnabled = value;
                    NotifyPropertyChanged("IsEditableEventBestNumberOfQualifyingRoundsEnabled");
                }
            }
        }

        /// <summary>
        /// Stored as a long straight on _editableEvent; no range is enforced here.
        /// </summary>
        public long EditableEventBestNumberOfQualifyingRounds
        {
            get { return _editableEvent.BestNumberOfQualifyingRounds; }
            set
            {
                if (_editableEvent.BestNumberOfQualifyingRounds != value)
                {
                    _editableEvent.BestNumberOfQualifyingRounds = value;
                    NotifyPropertyChanged("EditableEventBestNumberOfQualifyingRounds");
                }
            }
        }

        public bool IsEditableEventQualifyingRoundsToCompleteVisible
        {
            get { return _isEditableEventQualifyingRoundsToCompleteVisible; }
            set
            {
                if (_isEditableEventQualifyingRoundsToCompleteVisible != value)
                {
                    _isEditableEventQualifyingRoundsToCompleteVisible = value;
                    NotifyPropertyChanged("IsEditableEventQualifyingRoundsToCompleteVisible");
                }
            }
        }

        public bool IsEditableEventQualifyingRoundsToCompleteEnabled
        {
            get { return _isEditableEventQualifyingRoundsToCompleteEnabled; }
            set
            {
                if (_isEditableEventQualifyingRoundsToCompleteEnabled != value)
                {
                    _isEditableEventQualifyingRoundsToCompleteEnabled = value;
                    NotifyPropertyChanged("IsEditableEventQualifyingRoundsToCompleteEnabled");
                }
            }
        }

        /// <summary>
        /// Stored as a long straight on _editableEvent, with no check against the number of
        /// qualifying rounds.
        /// </summary>
        public long EditableEventQualifyingRoundsToComplete
        {
            get { return _editableEvent.QualifyingRoundsToComplete; }
            set
            {
                if (_editableEvent.QualifyingRoundsToComplete != value)
                {
                    _editableEvent.QualifyingRoundsToComplete = value;
                    NotifyPropertyChanged("EditableEventQualifyingRoundsToComplete");
                }
            }
        }

        public bool IsEditableEventMainSeedingTieBreakerRuleEnabled
        {
            get { return _isEditableEventMainSeedingTieBreakerRuleEnabled; }
            set
            {
                if (_isEditableEventMainSeedingTieBreakerRuleEnabled != value)
                {
                    _isEditableEventMainSeedingTieBreakerRuleEnabled = value;
                    NotifyPropertyChanged("IsEditableEventMainSeedingTieBreakerRuleEnabled");
                }
            }
        }

        public bool IsEditableEventCombinedTimeTieBreakersVisible
        {
            get { return _isEditableEventCombinedTimeTieBreakersVisible; }
            set
            {
                if (_isEditableEventCombinedTimeTieBreakersVisible != value)
                {
                    _isEditableEventCombinedTimeTieBreakersVisible = value;
                    NotifyPropertyChanged("IsEditableEventCombinedTimeTieBreakersVisible");
                }
            }
        }

        public bool IsEditableEventQualPointsTieBreakersVisible
        {
            get { return _isEditableEventQualPointsTieBreakersVisible; }
            set
            {
                if (_isEditableEventQualPointsTieBreakersVisible != value)
                {
                    _isEditableEventQualPointsTieBreakersVisible = value;
                    NotifyPropertyChanged("IsEditableEventQualPointsTieBreakersVisible");
                }
            }
        }

        public bool IsEditableEventRacePointsTieBreakersVisible
        {
            get { return _isEditableEventRacePointsTieBreakersVisible; }
            set
            {
                if (_isEditableEventRacePointsTieBreakersVisible != value)
                {
                    _isEditableEventRacePointsTieBreakersVisible = value;
                    NotifyPropertyChanged("IsEditableEventRacePointsTieBreakersVisible");
                }
            }
        }

        public bool IsEditableEventRacePointsPillNumberTieBreakerVisible
        {
            get { return _isEditableEventRacePointsPillNumberTieBreakerVisible; }
            set
            {
                if (_isEditableEventRacePointsPillNumberTieBreakerVisible != value)
                {
                    _isEditableEventRacePointsPillNumberTieBreakerVisible = value;
                    NotifyPropertyChanged("IsEditableEventRacePointsPillNumberTieBreakerVisible");
                }
            }
        }

        public bool IsEditableEventRacePointsHeatNumberTieBreakerVisible
        {
            get { return _isEditableEventRacePointsHeatNumberTieBreakerVisible; }
            set
            {
                if (_isEditableEventRacePointsHeatNumberTieBreakerVisible != value)
                {
                    _isEditableEventRacePointsHeatNumberTieBreakerVisible = value;
                    NotifyPropertyChanged("IsEditableEventRacePointsHeatNumberTieBreakerVisible");
                }
            }
        }

        public bool IsEditableEventRacePointsFastestHeatTieBreakerVisible
        {
            get { return _isEditableEventRacePointsFastestHeatTieBreakerVisible; }
            set
            {
                if (_isEditableEventRacePointsFastestHeatTieBreakerVisible != value)
                {
                    _isEditableEventRacePointsFastestHeatTieBreakerVisible = value;
                    NotifyPropertyChanged("IsEditableEventRacePointsFastestHeatTieBreakerVisible");
                }
            }
        }

        public bool IsEditableEventOnlineRegistrationDateTieBreakersVisible
        {
            get { return _isEditableEventOnlineRegistrationDateTieBreakersVisible; }
            set
            {
                if (_isEditableEventOnlineRegistrationDateTieBreakersVisible != value)
                {
                    _isEditableEventOnlineRegistrationDateTieBreakersVisible = value;
                    NotifyPropertyChanged("IsEditableEventOnlineRegistrationDateTieBreakersVisible");
                }
            }
        }

        /// <summary>
        /// After a new main seeding tie-breaker is stored, the double-main and triple-main
        /// tie-breakers are chosen from it.
        /// </summary>
        public MainSeedingTieBreakerRule EditableEventMainSeedingTieBreakerRule
        {
            get { return _editableEvent.MainSeedingTieBreakerRule; }
            set
            {
                if (_editableEvent.MainSeedingTieBreakerRule != value)
                {
                    _editableEvent.MainSeedingTieBreakerRule = value;
                    NotifyPropertyChanged("EditableEventMainSeedingTieBreakerRule");
                    // Double is handled before triple. Both receive the rule that has just been
                    // stored.
                    AutoSelectedDoubleMainTieBreaker(value);
                    AutoSelectedTripleMainTieBreaker(value);
                }
            }
        }

        public bool IsEditableEventCombinedClassesSettingsVisible
        {
            get { return _isEditableEventCombinedClassesSettingsVisible; }
            set
            {
                if (_isEditableEventCombinedClassesSettingsVisible != value)
                {
                    _isEditableEventCombinedClassesSettingsVisible = value;
                    NotifyPropertyChanged("IsEditableEventCombinedClassesSettingsVisible");
                }
            }
        }

        /// <summary>
        /// Written straight to _editableEvent; no other settings depend on it in this setter.
        /// </summary>
        public CombinedClassesTieBreakerRule EditableEventCombinedClassesTieBreakerRule
        {
            get { return _editableEvent.CombinedClassesTieBreakerRule; }
            set
            {
                if (_editableEvent.CombinedClassesTieBreakerRule != value)
                {
                    _editableEvent.CombinedClassesTieBreakerRule = value;
                    NotifyPropertyChanged("EditableEventCombinedClassesTieBreakerRule");
                }
            }
        }

        public bool IsEditableEventMainSettingsVisible
        {
            get { return _isEditableEventMainSettingsVisible; }
            set
            {
                if (_isEditableEventMainSettingsVisible != value)
                {
                    _isEditableEventMainSettingsVisible = value;
                    NotifyPropertyChanged("IsEditableEventMainSettingsVisible");
                }
            }
        }

        public bool IsEditableEventLetterMainSettingsVisible
        {
            get { return _isEditableEventLetterMainSettingsVisible; }
            set
            {
                if (_isEditableEventLetterMainSettingsVisible != value)
                {
                    _isEditableEventLetterMainSettingsVisible = value;
                    NotifyPropertyChanged("IsEditableEventLetterMainSettingsVisible");
                }
            }
        }

        /// <summary>
        /// The tie-breaker for letter double mains. The EditableEventMainSeedingTieBreakerRule
        /// setter may also set it through AutoSelectedDoubleMainTieBreaker.
        /// </summary>
        public LetterDoubleMainResultTieBreakerRule EditableEventLetterDoubleMainResultTieBreakerRule
        {
            get { return _editableEvent.LetterDoubleMainResultTieBreakerRule; }
            set
            {
                if (_editableEvent.LetterDoubleMainResultTieBreakerRule != value)
                {
                    _editableEvent.LetterDoubleMainResultTieBreakerRule = value;
                    NotifyPropertyChanged("EditableEventLetterDoubleMainResultTieBreakerRule");
                }
            }
        }

        /// <summary>
        /// The tie-breaker for letter triple mains. Besides direct edits, it may be changed through
        /// AutoSelectedTripleMainTieBreaker when the main seeding tie-breaker changes.
        /// </summary>
        public LetterTripleMainResultTieBreakerRule EditableEventLetterTripleMainResultTieBreakerRule
        {
            get { return _editableEvent.LetterTripleMainResultTieBreakerRule; }
            set
            {
                if (value != _editableEvent.LetterTripleMainResultTieBreakerRule)
                {
                    _editableEvent.LetterTripleMainResultTieBreakerRule = value;
                    NotifyPropertyChanged("EditableEventLetterTripleMainResultTieBreakerRule");
                }
            }
        }

        public bool IsEditableEventBracketMainSettingsVisible
        {
            get { return _isEditableEventBracketMainSettingsVisible; }
            set
            {
                if (_isEditableEventBracketMainSettingsVisible != value)
                {
                    _isEditableEventBracketMainSettingsVisible = value;
                    NotifyPropertyChanged("IsEditableEventBracketMainSettingsVisible");
                }
            }
        }

        /// <summary>
        /// The tie-breaker for the last bracket main. It is only stored and announced; nothing else
        /// is recalculated.
        /// </summary>
        public BracketLastMainResultTieBreakerRule EditableEventBracketLastMainResultTieBreakerRule
        {
            get { return _editableEvent.BracketLastMainResultTieBreakerRule; }
            set
            {
                if (value != _editableEvent.BracketLastMainResultTieBreakerRule)
                {
                    _editableEvent.BracketLastMainResultTieBreakerRule = value;
                    NotifyPropertyChanged("EditableEventBracketLastMainResultTieBreakerRule");
                }
            }
        }

        /// <summary>
        /// Shows or hides the whole points section. It changes when the type, seeding or
        /// optional-round settings call AdjustPointsVisibility.
        /// </summary>
        public bool IsPointsVisible
        {
            get { return _isPointsVisible; }
            set
            {
                if (_isPointsVisible != value)
                {
                    _isPointsVisible = value;
                    NotifyPropertyChanged("IsPointsVisible");
                }
            }
        }

        /// <summary>
        /// Controls one points rule set panel in the form. It is only stored and announced here.
        /// </summary>
        public bool IsPointsRuleSetQualPointsTraditionalVisible
        {
            get { return _isPointsRuleSetQualPointsTraditionalVisible; }
            set
            {
                if (_isPointsRuleSetQualPointsTraditionalVisible != value)
                {
                    _isPointsRuleSetQualPointsTraditionalVisible = value;
                    NotifyPropertyChanged("IsPointsRuleSetQualPointsTraditionalVisible");
                }
            }
        }

        /// <summary>
        /// Controls another points rule set panel, handled the same way as the one above.
        /// </summary>
        public bool IsPointsRuleSetQualPointsGerman121Visible
        {
            get { return _isPointsRuleSetQualPointsGerman121Visible; }
            set
            {
                if (_isPointsRuleSetQualPointsGerman121Visible != value)
                {
                    _isPointsRuleSetQualPointsGerman121Visible = value;
                    NotifyPropertyChanged("IsPointsRuleSetQualPointsGerman121Visible");
                }
            }
        }
    }
}
