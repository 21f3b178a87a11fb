/*
 * Sets up the event screen and fills its editor. It resets view state and decides which panel to
 * show: a track warning, the settings of the already selected event, a blank editor for the first
 * event, or the search list. Search asks the data manager for matching events, turns each into a
 * result row with per-event registration counts, and lists them newest first. Selecting a row
 * publishes it as the global selected event, moves the global track to match it, reloads its point
 * rules and position points, and opens the settings tabs. The editor can be filled from an
 * existing event or from a copy source.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using TorteRex.Cloud.Objects.Methods.RegistrationGetAvailableEvents;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class EventViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
    {
        private void Initialize()
        {
            // Tracks are loaded first, because the SelectedTrack assignments in the other methods
            // look tracks up by LID in _tracks.
            Tracks = new ObservableCollection<Track>(ScoringEngineGlobal.DataManager.GetTracksActive());
            IsEditMode = false;
            // The default search window runs 186 days before and 186 days after today's midnight.
            // SearchEvents later stretches the end to 23:59:59 of that last day.
            _searchEventStartDate = DateTime.Today.Subtract(TimeSpan.FromDays(186));
            _searchEventEndDate = DateTime.Today.Add(TimeSpan.FromDays(186));
            _eventSearchResultViewModels = new ObservableCollection<EventSearchResultViewModel>();
            _editableEvent = new Event();
            _eventRoundTypePointRules = new List<EventRoundTypePointRule>();
            _eventRoundTypePositionPoints = new List<EventRoundTypePositionPoint>();
            _pullRentalsTransponderType = TransponderType.Rental;
            // Starts as an empty collection of available-event responses, so bindings have a list
            // before anything is fetched.
            _registrationGetAvailableEventsResponseEvents = new ObservableCollection<
                RegistrationGetAvailableEventsResponseEvent>();
            // Puts the editor fields into their new-event defaults before any panel is shown.
            ClearOutEditableEvent();
            // All five panel flags start false, so no panel shows until a later step turns one on.
            NeedTrackWarningVisible = false;
            SearchEventVisible = false;
            IsCalneVoImportVisible = false;
            EventEditingVisible = false;
            EventSettingsVisible = false;
        }

        /// <summary>
        /// Restores the new-event defaults through the public properties, so bound controls follow.
        /// Defaults that depend on what the plan or user allows come from the plan-type and
        /// account-override helpers.
        /// </summary>
        private void ClearOutEditableEvent()
        {
            EditableEventCalneVoRaceType = null;
            EditableEventName = string.Empty;
            EditableEventStartDateTime = DateTime.Today;
            // The end is one minute before tomorrow's midnight. For today at 00:00 that gives
            // today at 23:59, so a new event covers one calendar day.
            EditableEventEndDateTime = DateTime.Today.AddDays(1).AddMinutes(-1);
            IsEditableEventTypeEnabled = true;
            EditableEventType = EventType.Qualifying;

            // The optional-round controls show if the plan allows either super pole or last chance
            // qualifier, not only when both are allowed.
            IsEditableEventOptionalRoundVisible =
                Helpers.PlanTypeHelper.IsSuperPoleAllowed() ||
                Helpers.PlanTypeHelper.IsLastChanceQualifierAllowed();

            EditableEventIsUsingSuperPole = false;
            // Change notifications are raised explicitly after these two resets, so bound controls
            // are told about the cleared value.
            NotifyPropertyChanged(nameof(EditableEventIsUsingSuperPole));

            EditableEventIsUsingLastChanceQualifier = false;
            NotifyPropertyChanged(nameof(EditableEventIsUsingLastChanceQualifier));

            // The qualifying block starts visible with combined-time tie breakers shown. The
            // qual-points, race-points and registration-date tie breaker groups start hidden,
            // matching HybridSeeding and FastestQualifyingHeat as the starting choices.
            IsEditableEventQualifyingSettingsVisible = true;
            IsEditableEventMainSeedingTypeEnabled = true;
            EditableEventMainSeedingType = MainSeedingType.HybridSeeding;
            IsEditableEventBestNumberOfQualifyingRoundsEnabled = true;
            EditableEventBestNumberOfQualifyingRounds = 1;
            IsEditableEventQualifyingRoundsToCompleteVisible = false;
            IsEditableEventQualifyingRoundsToCompleteEnabled = true;
            EditableEventQualifyingRoundsToComplete = 1;
            IsEditableEventMainSeedingTieBreakerRuleEnabled = true;
            IsEditableEventCombinedTimeTieBreakersVisible = true;
            IsEditableEventQualPointsTieBreakersVisible = false;
            IsEditableEventRacePointsTieBreakersVisible = false;
            IsEditableEventRacePointsPillNumberTieBreakerVisible = false;
            IsEditableEventRacePointsHeatNumberTieBreakerVisible = false;
            IsEditableEventRacePointsFastestHeatTieBreakerVisible = false;
            IsEditableEventOnlineRegistrationDateTieBreakersVisible = false;
            EditableEventMainSeedingTieBreakerRule = MainSeedingTieBreakerRule.FastestQualifyingHeat;
            IsEditableEventCombinedClassesSettingsVisible = false;
            EditableEventCombinedClassesTieBreakerRule = CombinedClassesTieBreakerRule.QualifyingOrder;
            SelectedRoundType = null;
            SortType = SortType.None;
            QualPointsSortingType = SortingType.None;
            // A new empty collection drops the position-point rows left from whatever event was
            // edited before.
            FilteredEventRoundTypePositionPointViewModels = new ObservableCollection<EventRoundTypePositionPointViewModel>();
            // The points wizard starts at 1.0 for first place, a 1.0 bonus and steps of 1.0.
            PointsWizardPointsForFirst = 1.0M;
            PointsWizardBonusForFirst = 1.0M;
            PointsWizardIncrementValue = 1.0M;
            PointWizardStopIncrementingAtPosition = 999;
            // PointWizardStopIncrementingAtPosition and the replacement amounts all start at 999.
            // Of the four replacement switches, only the no-laps one starts disabled.
            NoPositionPoints = 999.0M;
            IsNoLapsInRaceReplacementEnabled = false;
            NoLapsInRaceReplacement = 999.0M;
            IsDisqualificationReplacementEnabled = true;
            DisqualificationReplacement = 999.0M;
            IsDidNotStartReplacementEnabled = true;
            DidNotStartReplacement = 999.0M;
            IsDidNotFinishReplacementEnabled = true;
            DidNotFinishReplacement = 999.0M;
            // Lap adjustments start at zero, so a new event adds or removes nothing per lap until
            // set.
            EachValidLapAdjustment = 0.0M;
            EachJokerLaneLapAdjustment = 0.0M;
            IsEditableEventMainSettingsVisible = true;

            EditableEventIsUsingSuperPole = false;

            // Letter and bracket main settings show only when the current plan allows that main
            // type. Their tie breaker rules are still set, so the values exist even while hidden.
            IsEditableEventLetterMainSettingsVisible = Helpers.PlanTypeHelper.IsMainTypeLetterAllowed();
            EditableEventLetterDoubleMainResultTieBreakerRule = LetterDoubleMainResultTieBreakerRule.OverallNumberOfPoints;
            EditableEventLetterTripleMainResultTieBreakerRule = LetterTripleMainResultTieBreakerRule.QualifyingOrder;

            IsEditableEventBracketMainSettingsVisible = Helpers.PlanTypeHelper.IsMainTypeBracketAllowed();
            EditableEventBracketLastMainResultTieBreakerRule = BracketLastMainResultTieBreakerRule.FastestQualifyingHeat;

            // A new event starts with no online registration or SMX event link, and with
            // ScoringEngine as the sync type.
            EditableEventOnlineRegistrationEventID = null;
            EditableEventOnlineRegistrationSyncType = OnlineRegistrationSyncType.ScoringEngine;
            EditableEventSMXRegistrationEventID = null;

            // The pre-entry list default comes from an account-level override looked up by the
            // logged-in user name.
            EditableEventIsSMXUsingPreEntryList =
                Helpers.AccountOverrideHelper.IsNewEventUsingPreEntryList(ScoringEngineGlobal.UserName);

            EditableEventIsUsingLateRegistrationTracking = false;

            EditableEventIsUsingRegistrationNumbers = false;

            EditableEventIsUsingNumberColors = false;

            // Permanent car numbers and the transponder rental distribution default come from the
            // plan helper instead of a fixed value.
            EditableEventIsUsingPermanentCarNumbers =
                Helpers.PlanTypeHelper.GetDefaultIsUsingPermanentCarNumbers();

            EditableEventIsRequiredActiveMembership = false;

            EditableEventIsKeepSameCarNumbersByDefault = false;

            EditableEventTransponderRentalDistributionType =
                Helpers.PlanTypeHelper.GetDefaultTransponderRentalDistributionType();
        }

        //----------------------------------------------------------------------------------------------------------------
        //
        // Load and Search Events
        //
        //----------------------------------------------------------------------------------------------------------------

        private void LoadEvents()
        {
            // The result field is replaced before any branch runs, so no branch can leave rows
            // from an earlier search in it.
            _eventSearchResultViewModels = new ObservableCollection<EventSearchResultViewModel>();

            // Without a selected track nothing else is loaded. Only the warning panel turns on.
            if (ScoringEngineGlobal.SelectedTrack == null)
            {
                NeedTrackWarningVisible = true;
                return;
            }

            // An event that is already globally selected goes straight to its settings panel. Its
            // track is matched in _tracks, which yields null if that track is not in the list, and
            // its point rules and position points are reloaded for its LID.
            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                _selectedEvent = ScoringEngineGlobal.SelectedEvent;
                _selectedTrack = _tracks.Where(x => x.LID == _selectedEvent.TrackLID).FirstOrDefault();

                _eventRoundTypePointRules =
                    ScoringEngineGlobal.DataManager.GetEventRoundTypePointRulesByEventLID(_selectedEvent.LID);

                _eventRoundTypePositionPoints =
                    ScoringEngineGlobal.DataManager.GetEventRoundTypePositionPointsByEventLID(_selectedEvent.LID);

                SelectPointsFirstRoundTypeVisible();
                EventSettingsVisible = true;
                return;
            }

            // With no active events, the search is skipped and a blank editor opens to create the
            // first one, with its cancel button hidden.
            if (ScoringEngineGlobal.DataManager.GetEventsActiveCount() == 0)
            {
                EventEditingCancelVisible = false;
                _editableEvent = new Event();
                ClearOutEditableEvent();
                SelectPointsFirstRoundTypeVisible();
                IsEditMode = false;
                EventEditingVisible = true;

                // The editor's track is taken from _tracks by LID, so the selection is an item of
                // the bound list and not the global object.
                SelectedTrack =
                    _tracks.Where(x => x.LID == ScoringEngineGlobal.SelectedTrack?.LID)
                        .FirstOrDefault();

                // Online registration data is loaded before the name field gets focus.
                LoadOnlineRegistration();

                EditableEventNameFocus = true;
                return;
            }

            // Otherwise the search runs with the last-used name and date window, and the search
            // panel is shown.
            SearchEventVisible = true;
            SearchEvents(this._searchEventName, this._searchEventStartDate, this._searchEventEndDate);
            SearchEventNameFocus = true;
        }

        /// <summary>
        /// Shows the waiting state while it switches events, then restores the available state at
        /// the end. A null search row clears the global event and empties both point lists.
        /// </summary>
        private void SelectEvent()
        {
            ScoringEngineGlobal.OnWaitingRequest();

            // With no row selected, the null-conditional call yields null and the null branch
            // below runs. After this assignment the method works from the _selectedEvent field.
            SelectedEvent = _selectedEventSearchResultViewModel?.GetEvent();

            if (_selectedEvent != null)
            {
                // If the event belongs to another track, the global track is fetched from the data
                // manager and replaced before the event is published, so the two globals name the
                // same track.
                if (ScoringEngineGlobal.SelectedTrack.LID != _selectedEvent.TrackLID)
                {
                    ScoringEngineGlobal.SelectedTrack =
                        ScoringEngineGlobal.DataManager.GetTrack(_selectedEvent.TrackLID);
                }
            }

            ScoringEngineGlobal.SelectedEvent = _selectedEvent;

            if (_selectedEvent == null)
            {
                // Empty lists, not null, are used, so later points code can enumerate them without
                // a null check.
                _eventRoundTypePointRules = new List<EventRoundTypePointRule>();
                _eventRoundTypePositionPoints = new List<EventRoundTypePositionPoint>();
            }
            else
            {
                // The track is matched in _tracks by LID. The point rules and position points are
                // then reloaded, and the first visible round type is selected.
                SelectedTrack = _tracks.Where(x => x.LID == _selectedEvent.TrackLID).FirstOrDefault();

                _eventRoundTypePointRules =
                    ScoringEngineGlobal.DataManager.GetEventRoundTypePointRulesByEventLID(_selectedEvent.LID);

                _eventRoundTypePositionPoints =
                    ScoringEngineGlobal.DataManager.GetEventRoundTypePositionPointsByEventLID(_selectedEvent.LID);

                SelectPointsFirstRoundTypeVisible();
            }

            // This runs in both branches. With a null global event it only resets the tab index.
            ViewEventSettings();
            ScoringEngineGlobal.OnAvailableRequest();
        }

        /// <summary>
        /// Switches from search to settings only when a global event exists. It resets the search
        /// criteria for the next search and loads the current tab.
        /// </summary>
        private void ViewEventSettings()
        {
            if (ScoringEngineGlobal.SelectedEvent != null)
            {
                SearchEventVisible = false;
                EventSettingsVisible = true;
                // The search fields are written through their backing fields, so change
                // notifications are raised by hand below. The new window is 186 days each side of
                // the current time rather than of midnight.
                _searchEventName = string.Empty;
                _searchEventStartDate = DateTime.Now.Subtract(TimeSpan.FromDays(186));
                _searchEventEndDate = DateTime.Now.Add(TimeSpan.FromDays(186));
                NotifyPropertyChanged(nameof(SearchEventName));
                NotifyPropertyChanged(nameof(SearchEventStartDate));
                NotifyPropertyChanged(nameof(SearchEventEndDate));
                // IsSMXUsingPreEntryList and IsRentalPullVisible are refreshed too, because they
                // change with the newly selected event.
                NotifyPropertyChanged(nameof(IsSMXUsingPreEntryList));
                NotifyPropertyChanged(nameof(IsRentalPullVisible));

                // LoadTab reads _eventSelectedIndex as it stands, so it loads the tab that was
                // selected before this call.
                LoadTab();
            }

            // The index is reset after LoadTab, and also when no event is selected.
            EventSelectedIndex = 0;
        }

        /// <summary>
        /// Loads only the child view model behind the current tab index, between a waiting and an
        /// available request. Indices outside 0 to 8 load nothing but still toggle both states.
        /// </summary>
        private void LoadTab()
        {
            ScoringEngineGlobal.OnWaitingRequest();

            switch (_eventSelectedIndex)
            {
                case 0:
                    EventClassesViewModel.Load();
                    break;
                case 1:
                    EventColorsViewModel.Load();
                    break;
                case 2:
                    EventSeatsViewModel.Load();
                    break;
                case 3:
                    EventRegistrationsViewModel.Load();
                    break;
                case 4:
                    EventTransponderRentalsViewModel.Load();
                    break;
                case 5:
                    EventImportsViewModel.Load();
                    break;
                case 6:
                    EventExportsViewModel.Load();
                    break;
                case 7:
                    EventTimingResultsViewModel.Load();
                    break;
                case 8:
                    EventAdjustmentsViewModel.Load();
                    break;
            }

            ScoringEngineGlobal.OnAvailableRequest();
        }

        private void SearchEvents(string eventName, DateTime duringStartDate, DateTime duringEndDate)
        {
            // The end date is stretched to its last second. For example, an end of June 30 at
            // 00:00 becomes June 30 at 23:59:59, so events on the final day match.
            List<Event> searchResult = ScoringEngineGlobal.DataManager.GetEventsActiveByNameDuringDate(
                eventName,
                duringStartDate,
                duringEndDate.AddDays(1).AddSeconds(-1));

            // Results are sorted by start time, newest first. An event starting in May lists above
            // one starting in March.
            EventSearchResultViewModels =
                ConvertEventsToEventSearchResultViewModels(searchResult.OrderByDescending(x => x.StartDateTime)
                    .ToList());

            // The search panel replaces the settings panel whenever a search runs, including one
            // started from LoadEvents.
            SearchEventVisible = true;
            EventSettingsVisible = false;
        }

        /// <summary>
        /// Builds one result row per event whose track is found. It fetches tracks and
        /// registrations in one batched call each, then counts per event in memory, not by querying
        /// once per event.
        /// </summary>
        private ObservableCollection<EventSearchResultViewModel> ConvertEventsToEventSearchResultViewModels(
            List<Event> events)
        {
            ObservableCollection<EventSearchResultViewModel> results = new ObservableCollection<EventSearchResultViewModel>();
            // A null or empty list returns an empty collection without calling the data manager.
            if (events is null)
                return results;

            if (events.Count == 0)
                return results;

            List<Track> tracks =
                ScoringEngineGlobal.DataManager.GetTracksByTrackLIDList(
                    events.Select(x => x.TrackLID).ToList());

            List<EventRegistration> eventRegistrations =
                ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredByEventLIDList(
                    events.Select(x => x.LID).ToList());

            foreach (var trackEvent in events)
            {
                // An event whose track is not among the fetched tracks gets no row, so it drops
                // out of the results.
                Track track = tracks.Where(x => x.LID == trackEvent.TrackLID).FirstOrDefault();

                if (track != null)
                {
                    EventSearchResultViewModel result = new EventSearchResultViewModel(this, trackEvent, track);


                    // Each count filters the same registration list on its own flag. The four
                    // counts are independent and need not add up to the number of registrations.
                    result.PreRegisteredCount =
                        eventRegistrations
                            .Where(x => x.EventLID == trackEvent.LID && x.IsPreRegistered)
                            .Count();

                    result.RegisteredCount =
                        eventRegistrations
                            .Where(x => x.EventLID == trackEvent.LID && x.IsRegistered)
                            .Count();

                    result.LateCount =
                        eventRegistrations
                            .Where(x => x.EventLID == trackEvent.LID && x.IsLate)
                            .Count();

                    result.PaidCount =
                        eventRegistrations
                            .Where(x => x.EventLID == trackEvent.LID && x.IsPaid)
                            .Count();

                    results.Add(result);
                }
            }

            return results;
        }

        /// <summary>
        /// Fills the editor from _createCopyEvent so a new event can start from an existing one's
        /// settings. It does nothing with no source, with a source whose LID is 0, or in edit mode,
        /// so an event being edited is never overwritten.
        /// </summary>
        private void CreateCopyForEditScreen()
        {
            if (_createCopyEvent == null)
                return;

            if (_createCopyEvent.LID == 0)
                return;

            if (_isEditMode)
                return;

            // Dates and identity fields are not copied. The editor keeps its current start and
            // end, and the result saves as a different event.
            EditableEventCalneVoRaceType = _createCopyEvent.CalneVoRaceType;
            EditableEventName = _createCopyEvent.Name;

            SelectedTrack =
                _tracks.Where(x =>
                        x.LID == _createCopyEvent.TrackLID)
                    .FirstOrDefault();

            // DetermineIfEventTypeEnabled reads _editableEvent, not the copy source, so the lock
            // follows the event held in the edit buffer.
            IsEditableEventTypeEnabled = DetermineIfEventTypeEnabled();
            EditableEventType = _createCopyEvent.Type;

            EditableEventIsUsingSuperPole = _createCopyEvent.IsUsingSuperPole;
            EditableEventIsUsingLastChanceQualifier = _createCopyEvent.IsUsingLastChanceQualifier;

            EditableEventMainSeedingType = _createCopyEvent.MainSeedingType;
            EditableEventBestNumberOfQualifyingRounds = _createCopyEvent.BestNumberOfQualifyingRounds;
            EditableEventQualifyingRoundsToComplete = _createCopyEvent.QualifyingRoundsToComplete;
            EditableEventMainSeedingTieBreakerRule = _createCopyEvent.MainSeedingTieBreakerRule;
            EditableEventCombinedClassesTieBreakerRule = _createCopyEvent.CombinedClassesTieBreakerRule;

            EditableEventLetterDoubleMainResultTieBreakerRule = _createCopyEvent.LetterDoubleMainResultTieBreakerRule;
            EditableEventLetterTripleMainResultTieBreakerRule = _createCopyEvent.LetterTripleMainResultTieBreakerRule;

            EditableEventBracketLastMainResultTieBreakerRule = _createCopyEvent.BracketLastMainResultTieBreakerRule;

            // Online registration and SMX links are reset instead of copied. The pre-entry default
            // comes from the account override, as for a blank event.
            EditableEventOnlineRegistrationEventID = null;
            EditableEventOnlineRegistrationSyncType = OnlineRegistrationSyncType.ScoringEngine;

            EditableEventSMXRegistrationEventID = null;
            EditableEventIsSMXUsingPreEntryList =
                Helpers.AccountOverrideHelper.IsNewEventUsingPreEntryList(ScoringEngineGlobal.UserName);

            EditableEventIsUsingLateRegistrationTracking = _createCopyEvent.IsUsingLateRegistrationTracking;

            EditableEventIsUsingRegistrationNumbers = _createCopyEvent.IsUsingRegistrationNumbers;
            EditableEventIsUsingNumberColors = _createCopyEvent.IsUsingNumberColors;
            EditableEventIsUsingPermanentCarNumbers = _createCopyEvent.IsUsingPermanentCarNumbers;
            EditableEventIsRequiredActiveMembership = _createCopyEvent.IsRequiredActiveMembership;

            EditableEventIsKeepSameCarNumbersByDefault = _createCopyEvent.IsKeepSameCarNumbersByDefault;

            EditableEventTransponderRentalDistributionType = _createCopyEvent.TransponderRentalDistributionType;
            EditableEventIsRaceStationEventTransponderAddingAllowed =
                _createCopyEvent.IsRaceStationEventTransponderAddingAllowed;

            // The auto-official flags are copied from the source, unlike in ClearOutEditableEvent,
            // which does not set them.
            EditableEventIsAutoIsOfficial = _createCopyEvent.IsAutoIsOfficial;
            EditableEventIsAutoOfficialSignature = _createCopyEvent.IsAutoOfficialSignature;
        }

        //----------------------------------------------------------------------------------------------------------------
        //
        // Editable Event
        //
        //----------------------------------------------------------------------------------------------------------------

        private void CreateEditableEvent(Event trackEvent)
        {
            // Starts from a fresh Event and the new-event defaults, so anything not copied below
            // keeps its default. Identity fields, track LID, IsActive and IsComplete are written
            // straight into _editableEvent, while the rest go through the editor properties.
            _editableEvent = new Event();
            ClearOutEditableEvent();

            _editableEvent.LID = trackEvent.LID;
            _editableEvent.ID = trackEvent.ID;
            _editableEvent.GUID = trackEvent.GUID;
            _editableEvent.CalneVoRaceID = trackEvent.CalneVoRaceID;
            EditableEventCalneVoRaceType = trackEvent.CalneVoRaceType;
            _editableEvent.TrackLID = trackEvent.TrackLID;
            _editableEvent.IsActive = trackEvent.IsActive;
            EditableEventName = trackEvent.Name;
            EditableEventStartDateTime = trackEvent.StartDateTime;
            EditableEventEndDateTime = trackEvent.EndDateTime;
            // The enabled state is computed after the race type assignment. The check reads
            // _editableEvent.CalneVoRaceType as it stands at that moment.
            IsEditableEventTypeEnabled = DetermineIfEventTypeEnabled();
            EditableEventType = trackEvent.Type;

            EditableEventIsUsingSuperPole = trackEvent.IsUsingSuperPole;
            EditableEventIsUsingLastChanceQualifier = trackEvent.IsUsingLastChanceQualifier;

            EditableEventMainSeedingType = trackEvent.MainSeedingType;
            EditableEventBestNumberOfQualifyingRounds = trackEvent.BestNumberOfQualifyingRounds;
            EditableEventQualifyingRoundsToComplete = trackEvent.QualifyingRoundsToComplete;
            EditableEventMainSeedingTieBreakerRule = trackEvent.MainSeedingTieBreakerRule;
            EditableEventCombinedClassesTieBreakerRule = trackEvent.CombinedClassesTieBreakerRule;

            EditableEventLetterDoubleMainResultTieBreakerRule = trackEvent.LetterDoubleMainResultTieBreakerRule;
            EditableEventLetterTripleMainResultTieBreakerRule = trackEvent.LetterTripleMainResultTieBreakerRule;

            EditableEventBracketLastMainResultTieBreakerRule = trackEvent.BracketLastMainResultTieBreakerRule;

            EditableEventOnlineRegistrationEventID = trackEvent.OnlineRegistrationEventID;
            EditableEventOnlineRegistrationSyncType = trackEvent.OnlineRegistrationSyncType;
            EditableEventSMXRegistrationEventID = trackEvent.SMXRegistrationEventID;
            EditableEventIsSMXUsingPreEntryList = trackEvent.IsSMXUsingPreEntryList;

            EditableEventIsUsingLateRegistrationTracking = trackEvent.IsUsingLateRegistrationTracking;

            EditableEventIsUsingRegistrationNumbers = trackEvent.IsUsingRegistrationNumbers;
            EditableEventIsUsingNumberColors = trackEvent.IsUsingNumberColors;
            EditableEventIsUsingPermanentCarNumbers = trackEvent.IsUsingPermanentCarNumbers;
            EditableEventIsRequiredActiveMembership = trackEvent.IsRequiredActiveMembership;

            EditableEventIsKeepSameCarNumbersByDefault = trackEvent.IsKeepSameCarNumbersByDefault;

            EditableEventTransponderRentalDistributionType = trackEvent.TransponderRentalDistributionType;
            EditableEventIsRaceStationEventTransponderAddingAllowed =
                trackEvent.IsRaceStationEventTransponderAddingAllowed;
            _editableEvent.IsComplete = trackEvent.IsComplete;

            EditableEventIsAutoIsOfficial = trackEvent.IsAutoIsOfficial;
            EditableEventIsAutoOfficialSignature = trackEvent.IsAutoOfficialSignature;

            // The track is matched in _tracks by LID, so the selector shows an item of its own
            // list. The result is null if the track is not there.
            SelectedTrack =
                _tracks.Where(x =>
                        x.LID == trackEvent.TrackLID)
                    .FirstOrDefault();

            // This loads the event's point rules and position points, picks the first visible
            // round type, and filters by SelectedRoundType. The filter runs last so it uses the
            // round type as it stands after that selection.
            _eventRoundTypePointRules =
                ScoringEngineGlobal.DataManager.GetEventRoundTypePointRulesByEventLID(trackEvent.LID);

            _eventRoundTypePositionPoints =
                ScoringEngineGlobal.DataManager.GetEventRoundTypePositionPointsByEventLID(trackEvent.LID);

            SelectPointsFirstRoundTypeVisible();
            FilterPointRulesAndPositionPointsByRoundType(SelectedRoundType);
        }

        /// <summary>
        /// The event type stays editable unless there is no edit buffer or the buffer's race type
        /// is Championship. A Championship buffer returns false, which turns
        /// IsEditableEventTypeEnabled off.
        /// </summary>
        private bool DetermineIfEventTypeEnabled()
        {
            if (_editableEvent == null)
                return false;

            if (_editableEvent.CalneVoRaceType == CalneVoRaceType.Championship)
                return false;

            return true;
        }
    }
}
