/*
 * Saves, cancels, switches, edits and deletes events from the event editor, and pulls pilots,
 * registration data and rental transponders into the selected event. Each command property lazily
 * wraps a private handler in a CommandStub, and most handlers first refuse to act while a race is
 * running or when no event is selected. Saving runs the same ValidateProperty rules that the WPF
 * binding indexer uses. It then either updates the existing event, rebuilding points when scoring
 * rules changed, or creates a new one, and finally reselects the event and resets the editable
 * copy. Long-running work is bracketed by OnWaitingRequest and OnAvailableRequest on the shared
 * ScoringEngineGlobal state.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine;
using TorteRex.TimingEngine.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel;

public partial class EventViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
{
    /// <summary>
    /// Runs the checks in a fixed order and shows only the first failure. ValidateProperty returns
    /// an empty string for a valid property and is called twice for a failing one: once to test and
    /// once for the message. Example: a start after the end fails both date keys, but the name and
    /// track checks pass first and only the start-date message appears. The event-type, bracket
    /// tie-breaker and time-table checks query existing rounds, races and schedules by
    /// _editableEvent.LID and run after the plan-type check.
    /// </summary>
    private void saveEventCommand_OnExecuting(object parameter)
    {
        // Saving is refused outright while a race is running, before any field is validated.
        if (ScoringEngineGlobal.IsRaceRunning)
        {
            ScoringEngineGlobal.ShowErrorMessage("Save Event", "Events can not be created or edited while racing is running");
        }
        else if (ValidateProperty("EditableEventName") != string.Empty)
        {
            ScoringEngineGlobal.ShowErrorMessage("Save Event", ValidateProperty("EditableEventName"));
        }
        else if (ValidateProperty("SelectedTrack") != string.Empty)
        {
            ScoringEngineGlobal.ShowErrorMessage("Save Event", ValidateProperty("SelectedTrack"));
        }
        else if (ValidateProperty("EditableEventStartDateTime") != string.Empty)
        {
            ScoringEngineGlobal.ShowErrorMessage("Save Event", ValidateProperty("EditableEventStartDateTime"));
        }
        else if (ValidateProperty("EditableEventEndDateTime") != string.Empty)
        {
            ScoringEngineGlobal.ShowErrorMessage("Save Event", ValidateProperty("EditableEventEndDateTime"));
        }
        else if (ValidateProperty("EditableEventBestNumberOfQualifyingRounds") != string.Empty)
        {
            ScoringEngineGlobal.ShowErrorMessage("Save Event", ValidateProperty("EditableEventBestNumberOfQualifyingRounds"));
        }
        else if (ValidateProperty("EditableEventQualifyingRoundsToComplete") != string.Empty)
        {
            ScoringEngineGlobal.ShowErrorMessage("Save Event", ValidateProperty("EditableEventQualifyingRoundsToComplete"));
        }
        else if (!PlanTypeHelper.IsEventTypeAllowed(EditableEventType))
        {
            PlanTypeHelper.ShowEventTypeNotAllowedDialog(EditableEventType);
        }
        else if (!EventHelper.CheckIfEventRoundsCanBeChangedToSelectedEventType(_editableEvent.LID, _editableEvent.Type))
        {
            ScoringEngineGlobal.ShowErrorMessage("Save Event", "Round(s) already exist in this event that prevent the event type from being changed.");
        }
        else if (!BracketHelper.CheckIfEventBracketLastMainResultTieBreakerRuleCanBeChangedToSelectedBracketLastMainResultTieBreakerRule(_editableEvent.LID, _editableEvent.BracketLastMainResultTieBreakerRule))
        {
            ScoringEngineGlobal.ShowErrorMessage("Save Event", "Races already exist in this event that prevent the bracket last main result/tie breaker rule from being changed.");
        }
        else if (!EventHelper.CheckIfEventTimeTableCanBeChangedToSelectedEventType(_editableEvent.LID, _editableEvent.Type))
        {
            ScoringEngineGlobal.ShowErrorMessage("Save Event", "A time table schedule for this event already exist with round(s) that prevent the event type from being changed.");
        }
        else
        {
            // From here on the UI is in its waiting state. Every path below, including the two
            // declined transponder prompts, ends with OnAvailableRequest.
            ScoringEngineGlobal.OnWaitingRequest();
            if (_isEditMode)
            {
                // Rental data is touched only when the distribution type differs from the one on
                // the global selected event. Any other new value falls through the switch and
                // saves without deleting anything.
                if (ScoringEngineGlobal.SelectedEvent.TransponderRentalDistributionType != _editableEvent.TransponderRentalDistributionType)
                {
                    switch (_editableEvent.TransponderRentalDistributionType)
                    {
                        case TransponderRentalDistributionType.RacePerRaceClass:
                            // Remove any event transponder rentals that are set for the current event and then change the type
                            if (ScoringEngineGlobal.ShowYesNoQuestionMessage("Transponder Rental Change", "Switching to transponder rentals per race will remove all assigned event transponder rentals.  This can not be undone.  Continue?"))
                            {
                                ScoringEngineGlobal.DataManager.DeleteEventDriverRaceClassTransponderRentalsFromEvent(ScoringEngineGlobal.SelectedEvent.LID);
                            }
                            else
                            {
                                // Declining releases the busy state and returns before
                                // UpdateEvent. The event and its rentals stay as stored, and the
                                // editor stays open with its edits because EventEditingVisible is
                                // not changed.
                                ScoringEngineGlobal.OnAvailableRequest();
                                return;
                            }
                            break;
                        case TransponderRentalDistributionType.RacePerEvent:
                            if (ScoringEngineGlobal.ShowYesNoQuestionMessage("Transponder Rental Change", "Switching to transponder rentals per event will remove all currently assigned transponder rentals in all races.  This can not be undone.  Continue?"))
                            {
                                // The deletion runs before the event row is updated, so the
                                // per-race rentals are already gone when UpdateEvent stores the
                                // new distribution type.
                                TransponderHelper.DeleteAllEventTransponderRentalsPerRace(ScoringEngineGlobal.SelectedEvent.LID);
                            }
                            else
                            {
                                ScoringEngineGlobal.OnAvailableRequest();
                                return;
                            }
                            break;
                    }
                }

                // Grab the pre-edited event and all existing point objects
                bool isAnyPointRuleDifferent = false;
                // The stored event and its point objects are read before UpdateEvent overwrites
                // them, and they form the baseline for the comparisons below.
                Event dbEvent = ScoringEngineGlobal.DataManager.GetEvent(_editableEvent.LID);
                List<EventRoundTypePointRule> dbEventRoundTypePointRules = ScoringEngineGlobal.DataManager.GetEventRoundTypePointRulesByEventLID(_editableEvent.LID);
                List<EventRoundTypePositionPoint> dbEventRoundTypePositionPoints = ScoringEngineGlobal.DataManager.GetEventRoundTypePositionPointsByEventLID(_editableEvent.LID);

                // Compare to see if anything has changed
                if (_editableEvent.MainSeedingType != dbEvent?.MainSeedingType)
                {
                    // A null dbEvent makes the right side null, which differs from any non-null
                    // seeding type, so the event is treated as changed.
                    isAnyPointRuleDifferent = true;
                }
                // Each later comparison runs only while no difference has been found. The field
                // checks therefore short-circuit the two list comparisons, and the first
                // difference found decides the result.
                if (!isAnyPointRuleDifferent)
                {
                    if (_editableEvent.LetterDoubleMainResultTieBreakerRule != dbEvent?.LetterDoubleMainResultTieBreakerRule)
                    {
                        isAnyPointRuleDifferent = true;
                    }
                }
                if (!isAnyPointRuleDifferent)
                {
                    if (_editableEvent.LetterTripleMainResultTieBreakerRule != dbEvent?.LetterTripleMainResultTieBreakerRule)
                    {
                        isAnyPointRuleDifferent = true;
                    }
                }
                if (!isAnyPointRuleDifferent)
                {
                    // Compares the stored point rules with the rules being edited in
                    // _eventRoundTypePointRules; the next check does the same for
                    // _eventRoundTypePositionPoints.
                    isAnyPointRuleDifferent = PointsHelper.AreEventRoundTypePointRulesDifferent(dbEventRoundTypePointRules, _eventRoundTypePointRules);
                }
                if (!isAnyPointRuleDifferent)
                {
                    isAnyPointRuleDifferent = PointsHelper.AreEventRoundTypePositionPointViewModelsDifferent(dbEventRoundTypePositionPoints, _eventRoundTypePositionPoints);
                }
                // Compared by LID, so picking a different object that represents the same track
                // does not count as a track change.
                bool isTrackChanged = ScoringEngineGlobal.SelectedTrack.LID != _selectedTrack.LID;

                // The event row is saved whether or not any point rule changed, and before the
                // point rebuild and the completeness check run on the edited event.
                ScoringEngineGlobal.DataManager.UpdateEvent(_editableEvent);

                // Recreate and save all new points if event values have changed
                if (isAnyPointRuleDifferent)
                {
                    // Delete the points, save the new ones, and update the points
                    // This will recompute all of the driver and team race class round and event points
                    DeletePointObjectsAndSaveNewPointObjects(_editableEvent);
                    PointsHelper.UpdateEvent(_editableEvent);
                    // Queue round main result for cloud sync for CalneVo events
                    CloudHelper.QueueMultiMainResultsForEvent(_editableEvent.LID);
                }

                // Completeness is recomputed by LID after the save and written onto the global
                // selected event instance.
                ScoringEngineGlobal.SelectedEvent.IsComplete = EventHelper.UpdateEventCheckIsComplete(_editableEvent.LID);

                // Update the selected track of TorteRex AFTER we make sure the event is update correctly to prevent MainSeedingType error when we automatically move to another round
                if (isTrackChanged)
                {
                    ScoringEngineGlobal.SelectedTrack = _selectedTrack;
                }

                // Wraps the saved object in a new search result and reselects it through
                // SelectEvent. The reference is taken before _editableEvent is replaced with a
                // fresh Event further down.
                _selectedEventSearchResultViewModel = new EventSearchResultViewModel(this, _editableEvent, _selectedTrack);
                SelectEvent();
            }
            else
            {
                // Uses the same LID comparison as edit mode: a new event on a track other than the
                // current global one switches the global track only after creation and point
                // setup.
                bool isAutoMatchTrack = ScoringEngineGlobal.SelectedTrack.LID != _selectedTrack.LID;
                // Creates the event from the edited values. The remote race ID and type start as
                // null, the pre-entry flag comes from the account override for the current user
                // name, and no transaction context is passed.
                var editableEvent = ScoringEngineGlobal.DataManager.CreateEvent(onlineRegistrationEventID: _editableEvent.OnlineRegistrationEventID,
                                                                                SMXRegistrationEventID: _editableEvent.SMXRegistrationEventID,
                                                                                isSMXUsingPreEntryList: AccountOverrideHelper.IsNewEventUsingPreEntryList(ScoringEngineGlobal.UserName),
                                                                                calneVoRaceID: null,
                                                                                calneVoRaceType: null,
                                                                                trackLID: _selectedTrack.LID,
                                                                                name: _editableEvent.Name,
                                                                                startDateTime: _editableEvent.StartDateTime,
                                                                                endDateTime: _editableEvent.EndDateTime,
                                                                                type: _editableEvent.Type,
                                                                                mainSeedingType: _editableEvent.MainSeedingType,
                                                                                bestNumberOfQualifyingRounds: _editableEvent.BestNumberOfQualifyingRounds,
                                                                                qualifyingRoundsToComplete: _editableEvent.QualifyingRoundsToComplete,
                                                                                mainSeedingTieBreakerRule: _editableEvent.MainSeedingTieBreakerRule,
                                                                                isUsingSuperPole: _editableEvent.IsUsingSuperPole,
                                                                                isUsingLastChanceQualifier: _editableEvent.IsUsingLastChanceQualifier,
                                                                                combinedClassesTieBreakerRule: _editableEvent.CombinedClassesTieBreakerRule,
                                                                                letterDoubleMainResultTieBreakerRule: _editableEvent.LetterDoubleMainResultTieBreakerRule,
                                                                                letterTripleMainResultTieBreakerRule: _editableEvent.LetterTripleMainResultTieBreakerRule,
                                                                                bracketLastMainResultTieBreakerRule: _editableEvent.BracketLastMainResultTieBreakerRule,
                                                                                _editableEvent.IsRequiredActiveMembership,
                                                                                onlineRegistrationSyncType: _editableEvent.OnlineRegistrationSyncType,
                                                                                isUsingLateRegistrationTracking: _editableEvent.IsUsingLateRegistrationTracking,
                                                                                isUsingRegistrationNumbers: _editableEvent.IsUsingRegistrationNumbers,
                                                                                isUsingNumberColors: _editableEvent.IsUsingNumberColors,
                                                                                isUsingPermanentCarNumbers: _editableEvent.IsUsingPermanentCarNumbers,
                                                                                isKeepSameCarNumbersByDefault: _editableEvent.IsKeepSameCarNumbersByDefault,
                                                                                transponderRentalDistributionType: _editableEvent.TransponderRentalDistributionType,
                                                                                isRaceStationEventTransponderAddingAllowed: _editableEvent.IsRaceStationEventTransponderAddingAllowed,
                                                                                isComplete: _editableEvent.IsComplete,
                                                                                isAutoIsOfficial: _editableEvent.IsAutoIsOfficial,
                                                                                isAutoOfficialSignature: _editableEvent.IsAutoOfficialSignature,
                                                                                transactionDbContext: null);

                // Create any points since it is new
                DeletePointObjectsAndSaveNewPointObjects(editableEvent);

                // Copying happens only when a source event was chosen and has a nonzero LID; a
                // null source or one with LID 0 skips it.
                if (_createCopyEvent != null && _createCopyEvent.LID != 0)
                {
                    CopyEventOptionsOnNewEventCreation(_createCopyEvent, editableEvent);
                }

                // Update the selected track of TorteRex AFTER we make sure the event is created correctly to prevent MainSeedingType error when we automatically move to another round
                if (isAutoMatchTrack)
                {
                    ScoringEngineGlobal.SelectedTrack = _selectedTrack;
                }

                // The search result wraps the object returned by CreateEvent rather than
                // _editableEvent, so the selection carries the values as the data manager created
                // them.
                _selectedEventSearchResultViewModel = new EventSearchResultViewModel(this, editableEvent, _selectedTrack);
                SelectEvent();
            }
            // Both branches end by discarding the edit buffer and swapping the editor for the
            // settings view, then releasing the busy state.
            _editableEvent = new Event();
            ClearOutEditableEvent();
            EventEditingVisible = false;
            EventSettingsVisible = true;
            ScoringEngineGlobal.OnAvailableRequest();
        }
    }

    /// <summary>
    /// Created lazily on the first get and cached, so the handler is subscribed only once. Every
    /// command property in this class follows the same pattern.
    /// </summary>
    public ICommand CancelEventCommand
    {
        get
        {
            if (_cancelEventCommand == null)
            {
                _cancelEventCommand = new CommandStub();
                _cancelEventCommand.OnExecuting += cancelEventCommand_OnExecuting;
            }
            return _cancelEventCommand;
        }
    }
    /// <summary>
    /// Discards the edit buffer and every copy-from-event option, so a later new event does not
    /// inherit a half-chosen copy. In edit mode the settings view of the still-selected event
    /// returns; when creating, the event list is reloaded instead.
    /// </summary>
    private void cancelEventCommand_OnExecuting(object parameter)
    {
        _editableEvent = new Event();
        ClearOutEditableEvent();

        CreateCopyEvent = null;
        IsCopyEventSeatSettings = false;
        IsCopyEventTimeTableSettings = false;
        IsCopyEventAllClassesWithSettings = false;
        IsCopyEventSelectedClassSettings = false;
        IsCopyEventActiveRegistrations = false;
        IsCopyEventTransponderRentals = false;

        EventEditingVisible = false;
        if (_isEditMode)
        {
            EventSettingsVisible = true;
        }
        else
        {
            LoadEvents();
        }
    }
    public ICommand CancelEventAndImportFromCalneVoCommand
    {
        get
        {
            if (_cancelEventAndImportFromCalneVoCommand == null)
            {
                _cancelEventAndImportFromCalneVoCommand = new CommandStub();
                _cancelEventAndImportFromCalneVoCommand.OnExecuting += cancelEventAndImportFromCalneVoCommand_OnExecuting;
            }
            return _cancelEventAndImportFromCalneVoCommand;
        }
    }
    /// <summary>
    /// Unlike a plain cancel, this presets the copy options before opening the import. Only the
    /// selected-class settings flag is turned on, and the time-table and transponder flags and
    /// CreateCopyEvent are left as they were.
    /// </summary>
    private void cancelEventAndImportFromCalneVoCommand_OnExecuting(object parameter)
    {
        IsCopyEventSeatSettings = false;
        IsCopyEventActiveRegistrations = false;
        IsCopyEventAllClassesWithSettings = false;
        IsCopyEventSelectedClassSettings = true;

        _editableEvent = new Event();
        ClearOutEditableEvent();
        EventEditingVisible = false;
        // Calls the import handler directly with a null parameter rather than going through its
        // command object.
        importFromCalneVoCommand_OnExecuting(null);
    }
    public ICommand ChangeEventCommand
    {
        get
        {
            if (_changeEventCommand == null)
            {
                _changeEventCommand = new CommandStub();
                _changeEventCommand.OnExecuting += changeEventCommand_OnExecuting;
            }
            return _changeEventCommand;
        }
    }
    /// <summary>
    /// Refused while a race is running. Otherwise, clearing both selection properties and calling
    /// SelectEvent leaves no event chosen before the search panel replaces the settings panel.
    /// </summary>
    private void changeEventCommand_OnExecuting(object parameter)
    {
        if (ScoringEngineGlobal.IsRaceRunning)
        {
            ScoringEngineGlobal.ShowErrorMessage("Change Event", "You can not change the event while a race is running");
            return;
        }

        SelectedEventSearchResultViewModel = null;
        SelectedEvent = null;
        SelectEvent();
        SearchEventVisible = true;
        EventSettingsVisible = false;
        SearchEventNameFocus = true;
        // The default search range runs 186 days before and 186 days after the current local time,
        // and either bound can then be edited in the search panel.
        SearchEventStartDate = DateTime.Now.Subtract(TimeSpan.FromDays(186));
        SearchEventEndDate = DateTime.Now.Add(TimeSpan.FromDays(186));
    }
    public ICommand EditEventCommand
    {
        get
        {
            if (_editEventCommand == null)
            {
                _editEventCommand = new CommandStub();
                _editEventCommand.OnExecuting += editEventCommand_OnExecuting;
            }
            return _editEventCommand;
        }
    }
    /// <summary>
    /// Does nothing without a selected event and refuses while a race is running. Otherwise it
    /// turns edit mode on and raises EditableEventLabel by hand. It shows the editor with its
    /// cancel button and hides settings, then loads the global selected event and its online
    /// registration data into the editable fields.
    /// </summary>
    private void editEventCommand_OnExecuting(object parameter)
    {
        if (ScoringEngineGlobal.SelectedEvent == null)
        {
            return;
        }

        if (ScoringEngineGlobal.IsRaceRunning)
        {
            ScoringEngineGlobal.ShowErrorMessage("Change Event", "You can not edit the event while a race is running");
            return;
        }

        IsEditMode = true;
        NotifyPropertyChanged("EditableEventLabel");

        EventEditingVisible = true;
        EventEditingCancelVisible = true;
        EventSettingsVisible = false;

        CreateEditableEvent(ScoringEngineGlobal.SelectedEvent);

        LoadOnlineRegistration();
        EditableEventNameFocus = true;
    }
    public ICommand DeleteEventCommand
    {
        get
        {
            if (_deleteEventCommand == null)
            {
                _deleteEventCommand = new CommandStub();
                _deleteEventCommand.OnExecuting += deleteEventCommand_OnExecuting;
            }
            return _deleteEventCommand;
        }
    }
    /// <summary>
    /// The event is not removed here. It is marked inactive and saved through UpdateEvent, the
    /// global selection is cleared, and the event list is reloaded, all only after the user
    /// confirms.
    /// </summary>
    private void deleteEventCommand_OnExecuting(object parameter)
    {
        if (ScoringEngineGlobal.IsRaceRunning)
        {
            ScoringEngineGlobal.ShowErrorMessage("Delete Event", "You can not delete the event while a race is running");
            return;
        }

        if (ScoringEngineGlobal.ShowYesNoWarningMessage("Delete Event", "Are you sure you want to delete the event (" + _selectedEvent.Name + ")?"))
        {
            ScoringEngineGlobal.OnWaitingRequest();
            // When deleting, remove the pertinent pieces of information needed to reset the event
            ScoringEngineGlobal.SelectedEvent.IsActive = false;
            ScoringEngineGlobal.DataManager.UpdateEvent(ScoringEngineGlobal.SelectedEvent);
            ScoringEngineGlobal.SelectedEvent = null;

            EventSettingsVisible = false;
            LoadEvents();
            ScoringEngineGlobal.OnAvailableRequest();
        }
    }
    public ICommand PullPilotsCommand
    {
        get
        {
            if (_pullPilotsCommand == null)
            {
                _pullPilotsCommand = new CommandStub();
                _pullPilotsCommand.OnExecuting += pullPilotsCommand_OnExecuting;
            }
            return _pullPilotsCommand;
        }
    }
    /// <summary>
    /// Pulls the pilot list of the event's linked remote race into its first class. Events with no
    /// selection or no remote race ID are ignored without a message.
    /// </summary>
    private void pullPilotsCommand_OnExecuting(object parameter)
    {
        if (ScoringEngineGlobal.SelectedEvent == null)
        {
            return;
        }
        if (!ScoringEngineGlobal.SelectedEvent.CalneVoRaceID.HasValue)
        {
            // Not from a valid CalneVo event
            return;
        }
        // A null worker makes the lifted comparison false, so only an explicitly unverified key
        // stops the pull here.
        if (ScoringEngineGlobal.CalneVoWorker?.IsAPIKeyVerified == false)
        {
            ScoringEngineGlobal.ShowErrorMessage("CalneVo RaceSync Pull Pilots Error", "You have not provided a valid CalneVo API Key.");
        }
        else
        {
            // The finally block releases the busy state on every exit from the try, including the
            // early returns. The explicit calls before the error messages release it before each
            // dialog is shown.
            try
            {
                ScoringEngineGlobal.OnWaitingRequest();
                // Pilots always go to the class with order number 1; an event with no class at
                // that position gets an error instead.
                EventRaceClassSetting eventRaceClassSetting = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID, 1);
                if (eventRaceClassSetting == null)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    ScoringEngineGlobal.ShowErrorMessage("CalneVo RaceSync Pull Pilots Error", "The event must have a class selected before a pilot pull can occur.");
                    return;
                }
                RaceClass raceClass = ScoringEngineGlobal.DataManager.GetRaceClass(eventRaceClassSetting.RaceClassLID);
                // A missing class record ends the pull without a message; the finally block still
                // releases the busy state.
                if (raceClass == null)
                {
                    return;
                }

                // Retrieve the actual event from the online calneVo server
                TorteRex.CalneVo.Objects.Methods.Race.RaceList.RaceListRequest raceListRequest = new()
                {
                    data = new TorteRex.CalneVo.Objects.Methods.Race.RaceList.RaceListRequestData()
                };
                // The stored race ID is cast to int for the request's id field.
                raceListRequest.data.id = (int)ScoringEngineGlobal.SelectedEvent.CalneVoRaceID.Value;

                TorteRex.CalneVo.Objects.Methods.Race.RaceList.RaceListResponse raceListResponse = ScoringEngineGlobal.CalneVoWorker.SendRaceListRequest(raceListRequest, 1, 1);
                // A null response, null data or an empty array all mean the race could not be
                // fetched, and the user is asked to check the login.
                if (raceListResponse == null || raceListResponse.data == null || raceListResponse.data.Length == 0)
                {
                    ScoringEngineGlobal.OnAvailableRequest();
                    ScoringEngineGlobal.ShowErrorMessage("CalneVo RaceSync Pull Pilots Error", "TorteRex was unable to retrieve the CalneVo event at this time.  Verify you are logged in and try again.");
                    return;
                }

                // Only the first returned race is used, and its ID drives the detail request that
                // returns the entry list.
                CalneVoEventViewModel calneVoEventViewModel = new(raceListResponse.data[0]);
                TorteRex.CalneVo.Objects.Methods.Race.RaceView.RaceViewRequest raceViewRequest = new();
                TorteRex.CalneVo.Objects.Methods.Race.RaceView.RaceViewResponse raceViewResponse = ScoringEngineGlobal.CalneVoWorker.SendRaceViewRequest(raceViewRequest, calneVoEventViewModel.ID);
                // The null-conditional chain passes null instead of throwing when the detail
                // response, its data or its entries are missing.
                List<CalneVoDriverViewModel> calneVoDriverViewModels = CalneVoHelper.ConvertRaceViewResponseDataEntriesToCalneVoDriverViewModels(
                    calneVoEventViewModel,
                    raceViewResponse?.data?.entries?.ToList());
                // The converted pilots are added to the global selected event in the class found
                // above. After the success message, LoadTab refreshes the current view.
                CalneVoHelper.AddPilotsToCalneVoEvent(ScoringEngineGlobal.SelectedEvent, calneVoDriverViewModels, raceClass);
                ScoringEngineGlobal.OnAvailableRequest();
                ScoringEngineGlobal.ShowInformationMessage("CalneVo RaceSync Pull Pilots", "Pull has been completed.");
                LoadTab();
            }
            catch (Exception ex)
            {
                // Any failure in the pull is shown with the full exception text and also logged
                // through LogAndSend to ErrorLog.txt.
                ScoringEngineGlobal.ShowErrorMessage("syncPilotsCommand_OnExecuting Error", "An error occurred while pulling pilots:" + Environment.NewLine + ex.ToString());
                TorteRex.Logging.Logger.LogAndSend("pullPilotsCommand_OnExecuting Error", ex.ToString(), "ErrorLog.txt");
                ScoringEngineGlobal.OnAvailableRequest();
            }
            finally
            {
                ScoringEngineGlobal.OnAvailableRequest();
            }
        }
    }
    public ICommand SyncChangesCommand
    {
        get
        {
            if (_syncChangesCommand == null)
            {
                _syncChangesCommand = new CommandStub();
                _syncChangesCommand.OnExecuting += syncChangesCommand_OnExecuting;
            }
            return _syncChangesCommand;
        }
    }
    /// <summary>
    /// Imports only the registration data not yet imported for the linked online registration
    /// event. Events without an online registration ID are ignored without a message. The four sync
    /// handlers share this guard, wait, import, notify and refresh shape and differ only in the
    /// helper call.
    /// </summary>
    private void syncChangesCommand_OnExecuting(object parameter)
    {
        if (ScoringEngineGlobal.SelectedEvent == null)
        {
            return;
        }
        if (!ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID.HasValue)
        {
            // Not from an online registration event
            return;
        }
        ScoringEngineGlobal.OnWaitingRequest();
        OnlineRegistrationHelper.ImportUnimportedOnlineRegistrationEventData(ScoringEngineGlobal.SelectedEvent.LID, ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID.Value);
        ScoringEngineGlobal.OnAvailableRequest();
        ScoringEngineGlobal.ShowInformationMessage("Online Registration Sync", "Sync has been completed.");
        LoadTab();
    }
    public ICommand SyncAllCommand
    {
        get
        {
            if (_syncAllCommand == null)
            {
                _syncAllCommand = new CommandStub();
                _syncAllCommand.OnExecuting += syncAllCommand_OnExecuting;
            }
            return _syncAllCommand;
        }
    }
    private void syncAllCommand_OnExecuting(object parameter)
    {
        if (ScoringEngineGlobal.SelectedEvent == null)
        {
            return;
        }
        if (!ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID.HasValue)
        {
            // Not from an online registration event
            return;
        }
        ScoringEngineGlobal.OnWaitingRequest();
        // Shares ImportAllOnlineRegistrationEventData with SyncAllEventClassesCommand; the two
        // differ only in the last argument, false here and true there.
        OnlineRegistrationHelper.ImportAllOnlineRegistrationEventData(ScoringEngineGlobal.SelectedEvent.LID, ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID.Value, false);
        ScoringEngineGlobal.OnAvailableRequest();
        ScoringEngineGlobal.ShowInformationMessage("Online Registration Sync", "Sync has been completed.");
        LoadTab();
    }
    public ICommand SyncJustClassesCommand
    {
        get
        {
            if (_syncJustClassesCommand == null)
            {
                _syncJustClassesCommand = new CommandStub();
                _syncJustClassesCommand.OnExecuting += syncJustClassesCommand_OnExecuting;
            }
            return _syncJustClassesCommand;
        }
    }
    private void syncJustClassesCommand_OnExecuting(object parameter)
    {
        if (ScoringEngineGlobal.SelectedEvent == null)
        {
            return;
        }
        if (!ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID.HasValue)
        {
            // Not from an online registration event
            return;
        }
        ScoringEngineGlobal.OnWaitingRequest();
        // Uses the classes-only import helper with the same event LID and registration ID pair as
        // the other sync handlers.
        OnlineRegistrationHelper.ImportJustClassesOnlineRegistrationEventData(ScoringEngineGlobal.SelectedEvent.LID, ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID.Value);
        ScoringEngineGlobal.OnAvailableRequest();
        ScoringEngineGlobal.ShowInformationMessage("Online Registration Sync", "Sync has been completed.");
        LoadTab();
    }

    public ICommand SyncAllEventClassesCommand
    {
        get
        {
            if (_syncAllEventClassesCommand == null)
            {
                _syncAllEventClassesCommand = new CommandStub();
                _syncAllEventClassesCommand.OnExecuting += syncAllEventClassesCommand_OnExecuting;
            }
            return _syncAllEventClassesCommand;
        }
    }
    private void syncAllEventClassesCommand_OnExecuting(object parameter)
    {
        if (ScoringEngineGlobal.SelectedEvent == null)
        {
            return;
        }
        if (!ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID.HasValue)
        {
            // Not from an online registration event
            return;
        }
        ScoringEngineGlobal.OnWaitingRequest();
        OnlineRegistrationHelper.ImportAllOnlineRegistrationEventData(ScoringEngineGlobal.SelectedEvent.LID, ScoringEngineGlobal.SelectedEvent.OnlineRegistrationEventID.Value, true);
        ScoringEngineGlobal.OnAvailableRequest();
        ScoringEngineGlobal.ShowInformationMessage("Online Registration Sync", "Sync has been completed.");
        LoadTab();
    }

    public ICommand PullRentalsCommand
    {
        get
        {
            if (_pullRentalsCommand == null)
            {
                _pullRentalsCommand = new CommandStub();
                _pullRentalsCommand.OnExecuting += pullRentalsCommand_OnExecuting;
            }
            return _pullRentalsCommand;
        }
    }
    /// <summary>
    /// Runs only when an event is selected and IsRentalPullVisible is true, so invoking the command
    /// while that flag is false does nothing. Rentals are imported for the transponder type held in
    /// _pullRentalsTransponderType.
    /// </summary>
    private void pullRentalsCommand_OnExecuting(object parameter)
    {
        if (ScoringEngineGlobal.SelectedEvent == null)
        {
            return;
        }

        if (!IsRentalPullVisible)
        {
            return;
        }

        ScoringEngineGlobal.OnWaitingRequest();

        OnlineRegistrationHelper.ImportEventDriverRentalTransponders(ScoringEngineGlobal.SelectedEvent.LID, _pullRentalsTransponderType);

        ScoringEngineGlobal.OnAvailableRequest();
        ScoringEngineGlobal.ShowInformationMessage("Pull Rentals", "Pull has been completed.");
        LoadTab();
    }
    #region Error Checking
    public string Error
    {
        get
        {
            // Required only for interface, but this style
            // of error reporting doesn't use this
            return string.Empty;
        }
    }

    // This is the indexer WPF will bind to. It returns the error
    // message for the given property if there is one.
    public string this[string propertyName]
    {
        get
        {
            // Delegates to ValidateProperty, so the messages shown beside bound fields are the
            // same ones the save handler checks and displays.
            return ValidateProperty(propertyName);
        }
    }
    /// <summary>
    /// Returns an empty string for valid values and for any property name without a case here, so
    /// unknown names never report an error. Both date keys share one comparison so that either
    /// bound field shows the message; equal start and end times pass.
    /// </summary>
    public string ValidateProperty(string propertyName)
    {
        string error = string.Empty;
        switch (propertyName)
        {
            case "EditableEventName":
                if (string.IsNullOrEmpty(this.EditableEventName))
                {
                    error = "An event name is required.";
                }
                break;
            case "SelectedTrack":
                if (this.SelectedTrack == null)
                {
                    error = "An active track selection is required.";
                }
                break;
            case "EditableEventStartDateTime":
                if (this.EditableEventStartDateTime > this.EditableEventEndDateTime)
                {
                    error = "The starting date/time of the event must not be after the ending date/time of the event.";
                }
                break;
            case "EditableEventEndDateTime":
                if (this.EditableEventStartDateTime > this.EditableEventEndDateTime)
                {
                    error = "The starting date/time of the event must not be after the ending date/time of the event.";
                }
                break;
            case "EditableEventBestNumberOfQualifyingRounds":
                // Zero and negative counts fail; 1 is the smallest accepted value.
                if (this.EditableEventBestNumberOfQualifyingRounds < 1)
                {
                    error = "Best number of qualifying rounds must be 1 round or greater.";
                }
                break;
            case "EditableEventQualifyingRoundsToComplete":
                // The lower bound applies only while the field is visible. When that check passes
                // or is skipped and an event is selected, bracket-and-mains and
                // qualifying-from-last-main events also need the value to be at least the number
                // of active qualifying rounds already in the selected event. Example: with 3
                // qualifying rounds, 2 fails and 3 passes.
                if (this.IsEditableEventQualifyingRoundsToCompleteVisible && this.EditableEventQualifyingRoundsToComplete < 1)
                {
                    error = "Qualifying round(s) to complete must be 1 round or greater.";
                }
                else if (this._selectedEvent != null)
                {
                    if (this.EditableEventType == EventType.BracketAndMainsEvent || this.EditableEventType == EventType.QualifyingFromLastMainEvent)
                    {
                        // Verify that the new value is greater than the current amount.  This prevents losing data.
                        List<Round> allRounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(_selectedEvent.LID);
                        if (this.EditableEventQualifyingRoundsToComplete < allRounds.Count(x => x.Type == RoundType.Qualifying))
                        {
                            error = "Qualifying round(s) to complete can not be less than the qualifying rounds already in the event.";
                        }
                    }
                }
                break;
        }

        return error;
    }
    #endregion
}
