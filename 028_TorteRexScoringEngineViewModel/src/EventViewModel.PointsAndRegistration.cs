/*
 * Binds an event editing screen's settings: its points rules, round types, online and SMX
 * registration, car numbering, transponder rentals and official-result options. It also provides
 * child view models that are created when first read, and the steps for importing or copying
 * events. Most properties follow one of three patterns. Some are plain backing-field values that
 * notify only on a real change. Some read and write the points rule picked for the selected round
 * type. The rest read and write the editable event copy. Changing SelectedRoundType re-filters the
 * rules, so the rule-backed properties then act on that round's rule. A few setters do more work:
 * they reload registration data, save a setting, or switch off a conflicting car-number option.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using TorteRex.Cloud.Objects.Methods.RegistrationGetAvailableEvents;
using TorteRex.Cloud.Objects.Methods.RegistrationGetEvent;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Enums;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel;

public partial class EventViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
{
    /// <summary>
    /// The rule-set visibility flags store the value and notify only when it differs, so binding
    /// the same value twice raises no change event.
    /// </summary>
    public bool IsPointsRuleSetQualPointsAECARVisible
    {
        get => _isPointsRuleSetQualPointsAECARVisible;
        set
        {
            if (_isPointsRuleSetQualPointsAECARVisible != value)
            {
                _isPointsRuleSetQualPointsAECARVisible = value;
                NotifyPropertyChanged("IsPointsRuleSetQualPointsAECARVisible");
            }
        }
    }

    public bool IsPointsRuleSetRacePointsHRQFVisible
    {
        get => _isPointsRuleSetRacePointsHRQFVisible;
        set
        {
            if (_isPointsRuleSetRacePointsHRQFVisible != value)
            {
                _isPointsRuleSetRacePointsHRQFVisible = value;
                NotifyPropertyChanged("IsPointsRuleSetRacePointsHRQFVisible");
            }
        }
    }

    public bool IsPointsRuleSetRacePointsDualMotoVisible
    {
        get => _isPointsRuleSetRacePointsDualMotoVisible;
        set
        {
            if (_isPointsRuleSetRacePointsDualMotoVisible != value)
            {
                _isPointsRuleSetRacePointsDualMotoVisible = value;
                NotifyPropertyChanged("IsPointsRuleSetRacePointsDualMotoVisible");
            }
        }
    }

    public bool IsPointsRuleSetCustomVisible
    {
        get => _isPointsRuleSetCustomVisible;
        set
        {
            if (_isPointsRuleSetCustomVisible != value)
            {
                _isPointsRuleSetCustomVisible = value;
                NotifyPropertyChanged("IsPointsRuleSetCustomVisible");
            }
        }
    }

    /// <summary>
    /// Holds the chosen points rule set. In this file, setting it has no effect beyond the change
    /// notification.
    /// </summary>
    public PointsRuleSet SelectedPointsRuleSet
    {
        get => _selectedPointsRuleSet;
        set
        {
            if (_selectedPointsRuleSet != value)
            {
                _selectedPointsRuleSet = value;
                NotifyPropertyChanged("SelectedPointsRuleSet");
            }
        }
    }

    /// <summary>
    /// The round-type visibility flags use the same store-and-notify-on-change pattern as above.
    /// Nothing in this file derives or combines them.
    /// </summary>
    public bool IsPracticeRoundVisible
    {
        get => _isPracticeRoundVisible;
        set
        {
            if (_isPracticeRoundVisible != value)
            {
                _isPracticeRoundVisible = value;
                NotifyPropertyChanged("IsPracticeRoundVisible");
            }
        }
    }

    public bool IsSeedingRoundVisible
    {
        get => _isSeedingRoundVisible;
        set
        {
            if (_isSeedingRoundVisible != value)
            {
                _isSeedingRoundVisible = value;
                NotifyPropertyChanged("IsSeedingRoundVisible");
            }
        }
    }

    public bool IsQualifyingRoundVisible
    {
        get => _isQualifyingRoundVisible;
        set
        {
            if (_isQualifyingRoundVisible != value)
            {
                _isQualifyingRoundVisible = value;
                NotifyPropertyChanged("IsQualifyingRoundVisible");
            }
        }
    }

    public bool IsSuperPoleRoundVisible
    {
        get => _isSuperPoleRoundVisible;
        set
        {
            if (_isSuperPoleRoundVisible != value)
            {
                _isSuperPoleRoundVisible = value;
                NotifyPropertyChanged("IsSuperPoleRoundVisible");
            }
        }
    }

    public bool IsLastChanceQualifierRoundVisible
    {
        get => _isLastChanceQualifierRoundVisible;
        set
        {
            if (_isLastChanceQualifierRoundVisible != value)
            {
                _isLastChanceQualifierRoundVisible = value;
                NotifyPropertyChanged("IsLastChanceQualifierRoundVisible");
            }
        }
    }

    public bool IsMainRoundVisible
    {
        get => _isMainRoundVisible;
        set
        {
            if (_isMainRoundVisible != value)
            {
                _isMainRoundVisible = value;
                NotifyPropertyChanged("IsMainRoundVisible");
            }
        }
    }

    /// <summary>
    /// Holds the selected round type, or null when none is selected. Only a real change runs the
    /// filter, which swaps the points rule and the position-point rows that the properties below
    /// use. Assigning the same round type again does not filter again.
    /// </summary>
    public RoundType? SelectedRoundType
    {
        get => _selectedRoundType;
        set
        {
            if (_selectedRoundType != value)
            {
                _selectedRoundType = value;
                NotifyPropertyChanged("SelectedRoundType");

                // The new value is passed straight to the filter after the change notification. A
                // null round type is passed through as well.
                FilterPointRulesAndPositionPointsByRoundType(value);
            }
        }
    }

    /// <summary>
    /// Reads and writes the filtered points rule. With no rule loaded, the getter reports
    /// Descending and the setter returns without storing, so the edit is dropped rather than kept
    /// until a rule appears.
    /// </summary>
    public SortType SortType
    {
        get => _filteredEventRoundTypePointRule?.SortType ?? SortType.Descending;
        set
        {
            if (_filteredEventRoundTypePointRule == null)
                return;

            if (_filteredEventRoundTypePointRule.SortType != value)
            {
                _filteredEventRoundTypePointRule.SortType = value;
                NotifyPropertyChanged("SortType");
            }
        }
    }

    /// <summary>
    /// Uses the same no-rule handling as SortType. Here the fallback value is PositionPoint, and
    /// writes made while no rule is loaded are discarded.
    /// </summary>
    public SortingType QualPointsSortingType
    {
        get => _filteredEventRoundTypePointRule?.QualPointsSortingType ?? SortingType.PositionPoint;
        set
        {
            if (_filteredEventRoundTypePointRule == null)
                return;

            if (_filteredEventRoundTypePointRule.QualPointsSortingType != value)
            {
                _filteredEventRoundTypePointRule.QualPointsSortingType = value;
                NotifyPropertyChanged("QualPointsSortingType");
            }
        }
    }

    /// <summary>
    /// Holds the position-point rows for the selected round. The setter compares collections by
    /// reference, so replacing the collection notifies, but adding or removing rows inside the same
    /// collection does not pass through here.
    /// </summary>
    public ObservableCollection<EventRoundTypePositionPointViewModel> FilteredEventRoundTypePositionPointViewModels
    {
        get => _filteredEventRoundTypePositionPointViewModels;
        set
        {
            if (_filteredEventRoundTypePositionPointViewModels != value)
            {
                _filteredEventRoundTypePositionPointViewModels = value;
                NotifyPropertyChanged("FilteredEventRoundTypePositionPointViewModels");
            }
        }
    }

    /// <summary>
    /// The points wizard inputs are stored only in this view model, using the
    /// store-and-notify-on-change pattern. In this file, none of them write to the filtered rule or
    /// the position points.
    /// </summary>
    public decimal PointsWizardPointsForFirst
    {
        get => _pointsWizardPointsForFirst;
        set
        {
            if (_pointsWizardPointsForFirst != value)
            {
                _pointsWizardPointsForFirst = value;
                NotifyPropertyChanged("PointsWizardPointsForFirst");
            }
        }
    }

    public decimal PointsWizardBonusForFirst
    {
        get => _pointsWizardBonusForFirst;
        set
        {
            if (_pointsWizardBonusForFirst != value)
            {
                _pointsWizardBonusForFirst = value;
                NotifyPropertyChanged("PointsWizardBonusForFirst");
            }
        }
    }

    public decimal PointsWizardIncrementValue
    {
        get => _pointsWizardIncrementValue;
        set
        {
            if (_pointsWizardIncrementValue != value)
            {
                _pointsWizardIncrementValue = value;
                NotifyPropertyChanged("PointsWizardIncrementValue");
            }
        }
    }

    /// <summary>
    /// This wizard input is a position, typed as long, while the point amounts above are decimal.
    /// </summary>
    public long PointWizardStopIncrementingAtPosition
    {
        get => _pointWizardStopIncrementingAtPosition;
        set
        {
            if (_pointWizardStopIncrementingAtPosition != value)
            {
                _pointWizardStopIncrementingAtPosition = value;
                NotifyPropertyChanged("PointWizardStopIncrementingAtPosition");
            }
        }
    }

    /// <summary>
    /// Reads and writes the filtered rule, falling back to 0 when no rule is loaded. Like every
    /// rule-backed setter here, it checks for a missing rule first and then ignores the write.
    /// </summary>
    public decimal NoPositionPoints
    {
        get => _filteredEventRoundTypePointRule?.NoPositionPoints ?? 0;
        set
        {
            if (_filteredEventRoundTypePointRule == null)
                return;

            if (_filteredEventRoundTypePointRule.NoPositionPoints != value)
            {
                _filteredEventRoundTypePointRule.NoPositionPoints = value;
                NotifyPropertyChanged("NoPositionPoints");
            }
        }
    }


    /// <summary>
    /// The replacement settings come in pairs: an enable flag and a decimal amount. Both are read
    /// from and written to the filtered rule. With no rule, the flags read false, the amounts read
    /// 0, and writes are dropped. The flag and the amount are stored independently, so disabling
    /// the flag keeps the amount.
    /// </summary>
    public bool IsNoLapsInRaceReplacementEnabled
    {
        get => _filteredEventRoundTypePointRule?.IsNoLapsInRaceReplacementEnabled ?? false;
        set
        {
            if (_filteredEventRoundTypePointRule == null)
                return;

            if (_filteredEventRoundTypePointRule.IsNoLapsInRaceReplacementEnabled != value)
            {
                _filteredEventRoundTypePointRule.IsNoLapsInRaceReplacementEnabled = value;
                NotifyPropertyChanged("IsNoLapsInRaceReplacementEnabled");
            }
        }
    }

    public decimal NoLapsInRaceReplacement
    {
        get => _filteredEventRoundTypePointRule?.NoLapsInRaceReplacement ?? 0;
        set
        {
            if (_filteredEventRoundTypePointRule == null)
                return;

            if (_filteredEventRoundTypePointRule.NoLapsInRaceReplacement != value)
            {
                _filteredEventRoundTypePointRule.NoLapsInRaceReplacement = value;
                NotifyPropertyChanged("NoLapsInRaceReplacement");
            }
        }
    }

    public bool IsDisqualificationReplacementEnabled
    {
        get => _filteredEventRoundTypePointRule?.IsDisqualificationReplacementEnabled ?? false;
        set
        {
            if (_filteredEventRoundTypePointRule == null)
                return;

            if (_filteredEventRoundTypePointRule.IsDisqualificationReplacementEnabled != value)
            {
                _filteredEventRoundTypePointRule.IsDisqualificationReplacementEnabled = value;
                NotifyPropertyChanged("IsDisqualificationReplacementEnabled");
            }
        }
    }

    public decimal DisqualificationReplacement
    {
        get => _filteredEventRoundTypePointRule?.DisqualificationReplacement ?? 0;
        set
        {
            if (_filteredEventRoundTypePointRule == null)
                return;

            if (_filteredEventRoundTypePointRule.DisqualificationReplacement != value)
            {
                _filteredEventRoundTypePointRule.DisqualificationReplacement = value;
                NotifyPropertyChanged("DisqualificationReplacement");
            }
        }
    }

    public bool IsDidNotStartReplacementEnabled
    {
        get => _filteredEventRoundTypePointRule?.IsDidNotStartReplacementEnabled ?? false;
        set
        {
            if (_filteredEventRoundTypePointRule == null)
                return;

            if (_filteredEventRoundTypePointRule.IsDidNotStartReplacementEnabled != value)
            {
                _filteredEventRoundTypePointRule.IsDidNotStartReplacementEnabled = value;
                NotifyPropertyChanged("IsDidNotStartReplacementEnabled");
            }
        }
    }

    public decimal DidNotStartReplacement
    {
        get => _filteredEventRoundTypePointRule?.DidNotStartReplacement ?? 0;
        set
        {
            if (_filteredEventRoundTypePointRule == null)
                return;

            if (_filteredEventRoundTypePointRule.DidNotStartReplacement != value)
            {
                _filteredEventRoundTypePointRule.DidNotStartReplacement = value;
                NotifyPropertyChanged("DidNotStartReplacement");
            }
        }
    }

    public bool IsDidNotFinishReplacementEnabled
    {
        get => _filteredEventRoundTypePointRule?.IsDidNotFinishReplacementEnabled ?? false;
        set
        {
            if (_filteredEventRoundTypePointRule == null)
                return;

            if (_filteredEventRoundTypePointRule.IsDidNotFinishReplacementEnabled != value)
            {
                _filteredEventRoundTypePointRule.IsDidNotFinishReplacementEnabled = value;
                NotifyPropertyChanged("IsDidNotFinishReplacementEnabled");
            }
        }
    }

    public decimal DidNotFinishReplacement
    {
        get => _filteredEventRoundTypePointRule?.DidNotFinishReplacement ?? 0;
        set
        {
            if (_filteredEventRoundTypePointRule == null)
                return;

            if (_filteredEventRoundTypePointRule.DidNotFinishReplacement != value)
            {
                _filteredEventRoundTypePointRule.DidNotFinishReplacement = value;
                NotifyPropertyChanged("DidNotFinishReplacement");
            }
        }
    }

    /// <summary>
    /// The per-lap and per-position adjustments are decimal values on the filtered rule, with a 0
    /// fallback. They use the same check-for-rule, then compare, then store pattern as the
    /// replacements above.
    /// </summary>
    public decimal EachValidLapAdjustment
    {
        get => _filteredEventRoundTypePointRule?.EachValidLapAdjustment ?? 0;
        set
        {
            if (_filteredEventRoundTypePointRule == null)
                return;

            if (_filteredEventRoundTypePointRule.EachValidLapAdjustment != value)
            {
                _filteredEventRoundTypePointRule.EachValidLapAdjustment = value;
                NotifyPropertyChanged("EachValidLapAdjustment");
            }
        }
    }

    public decimal EachJokerLaneLapAdjustment
    {
        get => _filteredEventRoundTypePointRule?.EachJokerLaneLapAdjustment ?? 0;
        set
        {
            if (_filteredEventRoundTypePointRule == null)
                return;

            if (_filteredEventRoundTypePointRule.EachJokerLaneLapAdjustment != value)
            {
                _filteredEventRoundTypePointRule.EachJokerLaneLapAdjustment = value;
                NotifyPropertyChanged("EachJokerLaneLapAdjustment");
            }
        }
    }

    public decimal EachPositionGainedAdjustment
    {
        get => _filteredEventRoundTypePointRule?.EachPositionGainedAdjustment ?? 0;
        set
        {
            if (_filteredEventRoundTypePointRule == null)
                return;

            if (_filteredEventRoundTypePointRule.EachPositionGainedAdjustment != value)
            {
                _filteredEventRoundTypePointRule.EachPositionGainedAdjustment = value;
                NotifyPropertyChanged("EachPositionGainedAdjustment");
            }
        }
    }

    public decimal EachPositionLostAdjustment
    {
        get => _filteredEventRoundTypePointRule?.EachPositionLostAdjustment ?? 0;
        set
        {
            if (_filteredEventRoundTypePointRule == null)
                return;

            if (_filteredEventRoundTypePointRule.EachPositionLostAdjustment != value)
            {
                _filteredEventRoundTypePointRule.EachPositionLostAdjustment = value;
                NotifyPropertyChanged("EachPositionLostAdjustment");
            }
        }
    }

    /// <summary>
    /// Visible when the selected event is already linked to an online registration event ID, or
    /// when at least one available registration event is in the list. With no linked ID and an
    /// empty list it returns false. The list's Count is read without a null check, so the
    /// collection must be assigned before this getter runs.
    /// </summary>
    public bool IsOnlineRegistrationVisible
    {
        get
        {
            if (_selectedEvent?.OnlineRegistrationEventID != null)
                return true;
            if (RegistrationGetAvailableEventsResponseEvents.Count > 0)
                return true;
            return false;
        }
    }

    /// <summary>
    /// This setter has no equality check. Every assignment writes the editable event, notifies, and
    /// reloads online registration, including an unchanged value or null.
    /// </summary>
    public long? EditableEventOnlineRegistrationEventID
    {
        get => _editableEvent.OnlineRegistrationEventID;
        set
        {
            _editableEvent.OnlineRegistrationEventID = value;
            NotifyPropertyChanged("EditableEventOnlineRegistrationEventID");

            // The reload runs after the new ID is stored, so LoadOnlineRegistration reads the
            // updated ID from the editable event.
            LoadOnlineRegistration();
        }
    }

    public ObservableCollection<RegistrationGetAvailableEventsResponseEvent> RegistrationGetAvailableEventsResponseEvents
    {
        get => _registrationGetAvailableEventsResponseEvents;
        set
        {
            if (_registrationGetAvailableEventsResponseEvents != value)
            {
                _registrationGetAvailableEventsResponseEvents = value;
                NotifyPropertyChanged("RegistrationGetAvailableEventsResponseEvents");
            }
        }
    }

    /// <summary>
    /// Selecting an available registration event copies its id into the editable event, which
    /// triggers the online registration reload. Its sync type is applied after that.
    /// </summary>
    public RegistrationGetAvailableEventsResponseEvent SelectedRegistrationGetAvailableEventsResponseEvent
    {
        get => _selectedRegistrationGetAvailableEventsResponseEvent;
        set
        {
            if (_selectedRegistrationGetAvailableEventsResponseEvent != value)
            {
                _selectedRegistrationGetAvailableEventsResponseEvent = value;
                NotifyPropertyChanged("SelectedRegistrationGetAvailableEventsResponseEvent");
                // A null selection still assigns null here, which clears the editable event's
                // online registration ID and runs the reload. The sync type keeps its previous
                // value because the next step is skipped.
                EditableEventOnlineRegistrationEventID = _selectedRegistrationGetAvailableEventsResponseEvent?.id;

                // The response's numeric sync type is cast straight to OnlineRegistrationSyncType.
                // The enum's underlying values must therefore line up with the numbers the
                // response carries.
                if (_selectedRegistrationGetAvailableEventsResponseEvent != null)
                    EditableEventOnlineRegistrationSyncType =
                        (OnlineRegistrationSyncType)_selectedRegistrationGetAvailableEventsResponseEvent
                            .online_registration_sync_type;
            }
        }
    }


    /// <summary>
    /// Holds the registration event details for binding. The setter compares by reference and
    /// notifies only when a different object is assigned.
    /// </summary>
    public RegistrationGetEventResponse RegistrationGetEventResponse
    {
        get => _registrationGetEventResponse;
        set
        {
            if (_registrationGetEventResponse != value)
            {
                _registrationGetEventResponse = value;
                NotifyPropertyChanged("RegistrationGetEventResponse");
            }
        }
    }


    /// <summary>
    /// The editable event's sync type. Bound edits reach it here, and it is also set when a
    /// registration event is selected above.
    /// </summary>
    public OnlineRegistrationSyncType EditableEventOnlineRegistrationSyncType
    {
        get => _editableEvent.OnlineRegistrationSyncType;
        set
        {
            if (_editableEvent.OnlineRegistrationSyncType != value)
            {
                _editableEvent.OnlineRegistrationSyncType = value;
                NotifyPropertyChanged("EditableEventOnlineRegistrationSyncType");
            }
        }
    }

    /// <summary>
    /// Like the online registration ID, every assignment writes the editable event, notifies, and
    /// reloads SMX registration, even when the value is unchanged.
    /// </summary>
    public long? EditableEventSMXRegistrationEventID
    {
        get => _editableEvent.SMXRegistrationEventID;
        set
        {
            _editableEvent.SMXRegistrationEventID = value;
            NotifyPropertyChanged("EditableEventSMXRegistrationEventID");

            LoadSMXRegistration();
        }
    }

    /// <summary>
    /// Changes only the editable copy and notifies on every assignment, changed or not. Nothing is
    /// saved here, unlike IsSMXUsingPreEntryList below.
    /// </summary>
    public bool EditableEventIsSMXUsingPreEntryList
    {
        get => _editableEvent.IsSMXUsingPreEntryList;
        set
        {
            _editableEvent.IsSMXUsingPreEntryList = value;
            NotifyPropertyChanged("EditableEventIsSMXUsingPreEntryList");
        }
    }

    /// <summary>
    /// Acts on the currently selected event rather than the editable copy. The getter falls back to
    /// false when no event is selected. The setter reads _selectedEvent without a null check, so it
    /// expects an event to be selected.
    /// </summary>
    public bool IsSMXUsingPreEntryList
    {
        get => _selectedEvent?.IsSMXUsingPreEntryList ?? false;
        set
        {
            if (_selectedEvent.IsSMXUsingPreEntryList != value)
            {
                _selectedEvent.IsSMXUsingPreEntryList = value;
                NotifyPropertyChanged("IsSMXUsingPreEntryList");
                // The change is saved through the data manager immediately on a real change. The
                // value is then also copied onto ScoringEngineGlobal.SelectedEvent.
                ScoringEngineGlobal.DataManager.UpdateEvent(_selectedEvent, null);

                ScoringEngineGlobal.SelectedEvent.IsSMXUsingPreEntryList = value;
            }
        }
    }


    /// <summary>
    /// True only when rentals are active globally, a global event is selected, and that event's
    /// distribution type is PullRentals. If any of the three is missing it returns false. It reads
    /// ScoringEngineGlobal.SelectedEvent, not _selectedEvent or the editable copy.
    /// </summary>
    public bool IsRentalPullVisible
    {
        get
        {
            if (!ScoringEngineGlobal.IsRentalsActive)
                return false;

            var ev = ScoringEngineGlobal.SelectedEvent;
            if (ev == null)
                return false;

            return ev.TransponderRentalDistributionType == TransponderRentalDistributionType.PullRentals;
        }
    }

    /// <summary>
    /// The transponder type used for pull rentals is held only in this view model and notifies on a
    /// real change.
    /// </summary>
    public TransponderType PullRentalsTransponderType
    {
        get => _pullRentalsTransponderType;
        set
        {
            if (_pullRentalsTransponderType != value)
            {
                _pullRentalsTransponderType = value;
                NotifyPropertyChanged("PullRentalsTransponderType");
            }
        }
    }

    /// <summary>
    /// These editable-copy flags store the value and notify only when it differs from what the
    /// editable event already holds.
    /// </summary>
    public bool EditableEventIsRequiredActiveMembership
    {
        get => _editableEvent.IsRequiredActiveMembership;
        set
        {
            if (value != _editableEvent.IsRequiredActiveMembership)
            {
                _editableEvent.IsRequiredActiveMembership = value;
                NotifyPropertyChanged("EditableEventIsRequiredActiveMembership");
            }
        }
    }

    public bool EditableEventIsUsingLateRegistrationTracking
    {
        get => _editableEvent.IsUsingLateRegistrationTracking;
        set
        {
            if (value != _editableEvent.IsUsingLateRegistrationTracking)
            {
                _editableEvent.IsUsingLateRegistrationTracking = value;
                NotifyPropertyChanged("EditableEventIsUsingLateRegistrationTracking");
            }
        }
    }

    public bool EditableEventIsUsingRegistrationNumbers
    {
        get => _editableEvent.IsUsingRegistrationNumbers;
        set
        {
            if (value != _editableEvent.IsUsingRegistrationNumbers)
            {
                _editableEvent.IsUsingRegistrationNumbers = value;
                NotifyPropertyChanged("EditableEventIsUsingRegistrationNumbers");
            }
        }
    }

    /// <summary>
    /// Mirrors the global number-colors availability flag. It has no setter and raises no
    /// notification of its own here.
    /// </summary>
    public bool IsNumberColorsVisible
    {
        get
        {
            if (!ScoringEngineGlobal.IsNumberColorsAvailable)
                return false;
            return true;
        }
    }

    /// <summary>
    /// Number colors and permanent car numbers exclude each other. Turning colors on switches
    /// permanent numbers off. Turning colors off leaves permanent numbers as they are.
    /// </summary>
    public bool EditableEventIsUsingNumberColors
    {
        get => _editableEvent.IsUsingNumberColors;
        set
        {
            if (value != _editableEvent.IsUsingNumberColors)
            {
                _editableEvent.IsUsingNumberColors = value;
                NotifyPropertyChanged("EditableEventIsUsingNumberColors");

                // The follow-up runs only for true. For example, with permanent numbers on,
                // enabling colors stores true and then sets permanent numbers to false. That
                // setter stores false and does not call back, because its own follow-up also runs
                // only for true.
                if (_editableEvent.IsUsingNumberColors)
                    EditableEventIsUsingPermanentCarNumbers = false;
            }
        }
    }


    public bool IsPermanentCarNumbersVisible
    {
        get
        {
            if (!ScoringEngineGlobal.IsPermanentCarNumbersAvailable)
                return false;
            return true;
        }
    }

    /// <summary>
    /// Turning permanent car numbers on clears number colors and keep-same-numbers-by-default.
    /// Because of the equality checks, a setter that is already false does nothing when set to
    /// false again.
    /// </summary>
    public bool EditableEventIsUsingPermanentCarNumbers
    {
        get => _editableEvent.IsUsingPermanentCarNumbers;
        set
        {
            if (value != _editableEvent.IsUsingPermanentCarNumbers)
            {
                _editableEvent.IsUsingPermanentCarNumbers = value;
                NotifyPropertyChanged("EditableEventIsUsingPermanentCarNumbers");

                if (_editableEvent.IsUsingPermanentCarNumbers)
                {
                    // Example: colors on, permanent off. Setting permanent to true stores it and
                    // notifies, then sets colors to false, which stores false and returns.
                    // Keep-same is cleared next.
                    EditableEventIsUsingNumberColors = false;
                    EditableEventIsKeepSameCarNumbersByDefault = false;
                }
            }
        }
    }

    /// <summary>
    /// A plain flag, but it is forced off whenever permanent car numbers are switched on. Turning
    /// it back on afterwards does not change permanent numbers.
    /// </summary>
    public bool EditableEventIsKeepSameCarNumbersByDefault
    {
        get => _editableEvent.IsKeepSameCarNumbersByDefault;
        set
        {
            if (_editableEvent.IsKeepSameCarNumbersByDefault != value)
            {
                _editableEvent.IsKeepSameCarNumbersByDefault = value;
                NotifyPropertyChanged("EditableEventIsKeepSameCarNumbersByDefault");
            }
        }
    }

    /// <summary>
    /// The distribution type on the editable copy. IsRentalPullVisible reads the global selected
    /// event instead, so this setter does not change that result in this file.
    /// </summary>
    public TransponderRentalDistributionType EditableEventTransponderRentalDistributionType
    {
        get => _editableEvent.TransponderRentalDistributionType;
        set
        {
            if (_editableEvent.TransponderRentalDistributionType != value)
            {
                _editableEvent.TransponderRentalDistributionType = value;
                NotifyPropertyChanged("EditableEventTransponderRentalDistributionType");
            }
        }
    }

    public bool EditableEventIsRaceStationEventTransponderAddingAllowed
    {
        get => _editableEvent.IsRaceStationEventTransponderAddingAllowed;
        set
        {
            if (_editableEvent.IsRaceStationEventTransponderAddingAllowed != value)
            {
                _editableEvent.IsRaceStationEventTransponderAddingAllowed = value;
                NotifyPropertyChanged("EditableEventIsRaceStationEventTransponderAddingAllowed");
            }
        }
    }

    public bool EditableEventIsAutoIsOfficial
    {
        get => _editableEvent.IsAutoIsOfficial;
        set
        {
            if (_editableEvent.IsAutoIsOfficial != value)
            {
                _editableEvent.IsAutoIsOfficial = value;
                NotifyPropertyChanged("EditableEventIsAutoIsOfficial");
            }
        }
    }

    /// <summary>
    /// The signature string is compared by value, so assigning an equal string raises no
    /// notification.
    /// </summary>
    public string EditableEventIsAutoOfficialSignature
    {
        get => _editableEvent.IsAutoOfficialSignature;
        set
        {
            if (_editableEvent.IsAutoOfficialSignature != value)
            {
                _editableEvent.IsAutoOfficialSignature = value;
                NotifyPropertyChanged("EditableEventIsAutoOfficialSignature");
            }
        }
    }

    /// <summary>
    /// Each child view model is created on first read, with this instance passed as its parent.
    /// After that the same instance is returned on every read.
    /// </summary>
    public EventCalneVoImportViewModel EventCalneVoImportViewModel
    {
        get
        {
            if (_eventCalneVoImportViewModel == null)
                _eventCalneVoImportViewModel = new EventCalneVoImportViewModel(this);
            return _eventCalneVoImportViewModel;
        }
    }

    public EventClassesViewModel EventClassesViewModel
    {
        get
        {
            if (_eventClassesViewModel == null)
                _eventClassesViewModel = new EventClassesViewModel(this);
            return _eventClassesViewModel;
        }
    }

    public EventColorsViewModel EventColorsViewModel
    {
        get
        {
            if (_eventColorsViewModel == null)
                _eventColorsViewModel = new EventColorsViewModel(this);
            return _eventColorsViewModel;
        }
    }

    public EventSeatsViewModel EventSeatsViewModel
    {
        get
        {
            if (_eventSeatsViewModel == null)
                _eventSeatsViewModel = new EventSeatsViewModel(this);
            return _eventSeatsViewModel;
        }
    }

    public EventRegistrationsViewModel EventRegistrationsViewModel
    {
        get
        {
            if (_eventRegistrationsViewModel == null)
                _eventRegistrationsViewModel = new EventRegistrationsViewModel(this);
            return _eventRegistrationsViewModel;
        }
    }

    public EventTransponderRentalsViewModel EventTransponderRentalsViewModel
    {
        get
        {
            if (_eventTransponderRentalsViewModel == null)
                _eventTransponderRentalsViewModel = new EventTransponderRentalsViewModel(this);
            return _eventTransponderRentalsViewModel;
        }
    }

    public EventImportsViewModel EventImportsViewModel
    {
        get
        {
            if (_eventImportsViewModel == null)
                _eventImportsViewModel = new EventImportsViewModel(this);
            return _eventImportsViewModel;
        }
    }

    public EventExportsViewModel EventExportsViewModel
    {
        get
        {
            if (_eventExportsViewModel == null)
                _eventExportsViewModel = new EventExportsViewModel(this);
            return _eventExportsViewModel;
        }
    }

    public EventTimingResultsViewModel EventTimingResultsViewModel
    {
        get
        {
            if (_eventTimingResultsViewModel == null)
                _eventTimingResultsViewModel = new EventTimingResultsViewModel(this);
            return _eventTimingResultsViewModel;
        }
    }

    public EventAdjustmentsViewModel EventAdjustmentsViewModel
    {
        get
        {
            if (_eventAdjustmentsViewModel == null)
                _eventAdjustmentsViewModel = new EventAdjustmentsViewModel(this);
            return _eventAdjustmentsViewModel;
        }
    }

    /// <summary>
    /// The constructor runs Initialize, then LoadEvents, then LoadTab, in that order.
    /// </summary>
    public EventViewModel()
    {
        Initialize();
        LoadEvents();
        LoadTab();
    }

    /// <summary>
    /// These navigation hooks have empty bodies. Navigating to, refreshing or leaving this view
    /// does nothing here, and viewNavigationOptions is ignored.
    /// </summary>
    public void NavigateTo(object viewNavigationOptions)
    {
    }


    public void RefreshTo()
    {
    }

    public void NavigateAway()
    {
    }

    /// <summary>
    /// OnWaitingRequest and OnAvailableRequest wrap the switch. The event is assigned to this view
    /// model and to the global selection before ViewEventSettings runs. Without a try/finally, an
    /// exception in between would skip OnAvailableRequest.
    /// </summary>
    public void SelectImportedEvent(Event trackEvent)
    {
        ScoringEngineGlobal.OnWaitingRequest();
        this.SelectedEvent = trackEvent;
        ScoringEngineGlobal.SelectedEvent = trackEvent;
        this.ViewEventSettings();
        ScoringEngineGlobal.OnAvailableRequest();
    }

    /// <summary>
    /// Starts the create flow, then sets the copy options. Seat settings, time table and all
    /// classes with settings are copied. Selected class settings, active registrations and
    /// transponder rentals are not.
    /// </summary>
    public void CreateEventCopyingPreviousEvent(Event trackEvent)
    {
        createEventCommand_OnExecuting(this);
        this.CreateCopyEvent = trackEvent;
        this.IsCopyEventSeatSettings = true;
        this.IsCopyEventTimeTableSettings = true;
        this.IsCopyEventAllClassesWithSettings = true;
        this.IsCopyEventSelectedClassSettings = false;
        this.IsCopyEventActiveRegistrations = false;
        this.IsCopyEventTransponderRentals = false;
        // Builds the edit-screen copy once the source event and copy options are in place.
        this.CreateCopyForEditScreen();

        // Picks the track whose LID matches the source event's TrackLID, or null when none does.
        // It is written to the field directly, so no change notification is raised for it here.
        this._selectedTrack = _tracks.Where(x => x.LID == (trackEvent.TrackLID)).FirstOrDefault();
        // Loads the point rules and position points for the source event's LID, replacing the
        // lists this view model held.
        this._eventRoundTypePointRules = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRulesByEventLID(trackEvent.LID);
        this._eventRoundTypePositionPoints = ScoringEngineGlobal.DataManager.GetEventRoundTypePositionPointsByEventLID(trackEvent.LID);
        // Selects the first visible round type, then filters explicitly. The rule lists have just
        // changed, and if SelectedRoundType kept the same value its setter would not filter again.
        this.SelectPointsFirstRoundTypeVisible();
        this.FilterPointRulesAndPositionPointsByRoundType(this.SelectedRoundType);
    }

    /// <summary>
    /// The drag-drop handlers forward to the classes view model through its backing field rather
    /// than the property. EventClassesViewModel must therefore have been read once, to create the
    /// instance, before these are called.
    /// </summary>
    public void DragDropClassInEventViewModelIntoAvailableClasses(EventClassInEventViewModel eventClassInEventViewModel)
    {
        this._eventClassesViewModel.DragDropClassInEventViewModelIntoAvailableClasses(eventClassInEventViewModel);
    }

    /// <summary>
    /// Forwards a class from the available list into the event's classes, relying on the same
    /// created instance as above.
    /// </summary>
    public void DragDropClassAvailableViewModelIntoClassInEventClasses(EventClassAvailableViewModel eventClassAvailableViewModel)
    {
        this._eventClassesViewModel.DragDropClassAvailableViewModelIntoClassInEventClasses(eventClassAvailableViewModel);
    }

    /// <summary>
    /// Forwards a move within the event's classes, also through the backing field.
    /// </summary>
    public void DragDropClassInEventViewModelIntoClassInEventClasses(EventClassInEventViewModel eventClassInEventViewModel)
    {
        this._eventClassesViewModel.DragDropClassInEventViewModelIntoClassInEventClasses(eventClassInEventViewModel);
    }

    /// <summary>
    /// Calls all six copy steps from oldEvent to newEvent, in this fixed order and without
    /// conditions. This method does not check the IsCopyEvent flags itself.
    /// </summary>
    public void CopyEventOptionsOnNewEventCreation(Event oldEvent, Event newEvent)
    {
        this.CopyEventSeatSettings(oldEvent, newEvent);
        this.CopyEventTimeTableSettings(oldEvent, newEvent);
        this.CopyEventAllClassesWithSettings(oldEvent, newEvent);
        this.CopyEventSelectedClassSettings(oldEvent, newEvent);
        this.CopyEventClassActiveRegistrations(oldEvent, newEvent);
        this.CopyEventTransponderRentals(oldEvent, newEvent);
    }
}
