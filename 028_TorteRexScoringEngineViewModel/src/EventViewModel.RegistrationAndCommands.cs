/*
 * Holds the event screen's per-round-type point settings, its online registration lookup and the
 * commands bound to the screen. Point rules and position points for every round type live in two
 * lists held in fields. Filtering by the selected round type produces the single rule and the
 * position-point view models the grid edits. Saving merges those edits back, adds defaults for
 * visible rounds that have none, sets the event LID on every entry and bulk inserts them after
 * deleting the event's old point objects. Registration lookups run on a background task and hand
 * results back through the application dispatcher. Each command is created on first access and
 * routes to a private handler.
 */
using TorteRex.Cloud.Objects.Methods.RegistrationGetEvent;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using TorteRex.ScoringEngine.ViewModel.Interfaces;
using TorteRex.TimingEngine.Enums;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using TorteRex.Cloud.Objects.Methods.RegistrationGetAvailableEvents;
using System.Timers;

namespace TorteRex.ScoringEngine.ViewModel
{
    public partial class EventViewModel : ViewModelBase, IScoringEngineViewModel, IDataErrorInfo
    {

        /// <summary>
        /// Picks out one round type's point rule and position points from the lists of all round
        /// types, so the screen edits only that round. When the round type or the rule list is
        /// null, a new empty EventRoundTypePointRule is used, so the field holds an object rather
        /// than null.
        /// </summary>
        private void FilterPointRulesAndPositionPointsByRoundType(RoundType? roundType)
        {
            if (roundType == null || _eventRoundTypePointRules == null)
            {
                _filteredEventRoundTypePointRule = new EventRoundTypePointRule();
            }
            else
            {
                // FirstOrDefault leaves the field null when no rule exists for this round type,
                // unlike the empty rule used in the branch above.
                _filteredEventRoundTypePointRule = _eventRoundTypePointRules.Where(x => x.RoundType == roundType).FirstOrDefault();
            }

            // These names are raised so bound controls re-read them after the filtered rule is
            // replaced. A name that does not match a property refreshes nothing.
            NotifyPropertyChanged("SortType");
            NotifyPropertyChanged("QualPointsSortingType");
            NotifyPropertyChanged("NoPositionPoints");
            NotifyPropertyChanged("IsNoLapsInRaceReplacementEnabled");
            NotifyPropertyChanged("NoLapsInRaceReplacement");
            NotifyPropertyChanged("IsDisqualificationReplacementEnabled");
            NotifyPropertyChanged("DisqualificationReplacement");
            NotifyPropertyChanged("IsDidNotStartReplacementEnabled");
            NotifyPropertyChanged("DidNotStartReplacement");
            NotifyPropertyChanged("IsDidNotFinishReplacementEnabled");
            NotifyPropertyChanged("DidNotFinishReplacement");
            NotifyPropertyChanged("EachValidLapAdjustment");
            NotifyPropertyChanged("EachJokerLaneLapAdjustment");
            NotifyPropertyChanged("EachPositionGainedAdjustment");
            NotifyPropertyChanged("EachPositionLostAdjustment");

            // With no round type, or no position points loaded, the grid gets an empty collection
            // and the method stops before filtering.
            if (roundType == null || _eventRoundTypePositionPoints == null)
            {
                FilteredEventRoundTypePositionPointViewModels = new ObservableCollection<EventRoundTypePositionPointViewModel>();

                return;
            }

            // Example: with Qualifying points for positions 1 to 10 and Main points for 1 to 20,
            // selecting Main converts 20 models into 20 view models.
            var filteredPositionPoints = _eventRoundTypePositionPoints.Where(x => x.RoundType == roundType).ToList();
            FilteredEventRoundTypePositionPointViewModels = new ObservableCollection<EventRoundTypePositionPointViewModel>(PointsHelper.ConvertEventRoundTypePositonPointModelsToEventRoundTypePositionPointViewModels(filteredPositionPoints));
        }

        /// <summary>
        /// Deletes the event's stored point objects by LID, then bulk inserts the lists held in
        /// memory. The delete runs before both inserts, and the in-memory lists are brought up to
        /// date in between.
        /// </summary>
        private void DeletePointObjectsAndSaveNewPointObjects(Event trackEvent)
        {
            ScoringEngineGlobal.DataManager.DeleteEventPointObjects(trackEvent.LID);

            // Edits for the selected round exist only in the filtered view models. That round's
            // entries are therefore dropped from the list and replaced by converted copies of the
            // view models. When _selectedRoundType is null, no entry is removed.
            _eventRoundTypePositionPoints = _eventRoundTypePositionPoints.Where(x => x.RoundType != _selectedRoundType).ToList();
            _eventRoundTypePositionPoints.AddRange(PointsHelper.ConvertEventRoundTypePositionPointViewModelsToEventRoundTypePositonPointModels(_filteredEventRoundTypePositionPointViewModels.ToList()));


            // Each visible round type that has no point rule gets a default rule and default
            // position points, so a round enabled after points were last edited is still saved
            // with settings. Only the rule list decides this, so a round that has a rule but no
            // position points gets no defaults.
            if (IsPracticeRoundVisible)
            {
                if (!_eventRoundTypePointRules.Where(x => x.RoundType == RoundType.Practice).Any())
                {
                    _eventRoundTypePointRules.Add(GetEventRoundTypePointRuleForRoundType(RoundType.Practice));
                    _eventRoundTypePositionPoints.AddRange(GetEventRoundTypePositionPointsForRoundType(RoundType.Practice));
                }
            }

            if (IsSeedingRoundVisible)
            {
                if (!_eventRoundTypePointRules.Where(x => x.RoundType == RoundType.Seeding).Any())
                {
                    _eventRoundTypePointRules.Add(GetEventRoundTypePointRuleForRoundType(RoundType.Seeding));
                    _eventRoundTypePositionPoints.AddRange(GetEventRoundTypePositionPointsForRoundType(RoundType.Seeding));
                }
            }

            if (IsQualifyingRoundVisible)
            {
                if (!_eventRoundTypePointRules.Where(x => x.RoundType == RoundType.Qualifying).Any())
                {
                    _eventRoundTypePointRules.Add(GetEventRoundTypePointRuleForRoundType(RoundType.Qualifying));
                    _eventRoundTypePositionPoints.AddRange(GetEventRoundTypePositionPointsForRoundType(RoundType.Qualifying));
                }
            }

            if (IsSuperPoleRoundVisible)
            {
                if (!_eventRoundTypePointRules.Where(x => x.RoundType == RoundType.Superpole).Any())
                {
                    _eventRoundTypePointRules.Add(GetEventRoundTypePointRuleForRoundType(RoundType.Superpole));
                    _eventRoundTypePositionPoints.AddRange(GetEventRoundTypePositionPointsForRoundType(RoundType.Superpole));
                }
            }

            if (IsLastChanceQualifierRoundVisible)
            {
                if (!_eventRoundTypePointRules.Where(x => x.RoundType == RoundType.LastChanceQualifier).Any())
                {
                    _eventRoundTypePointRules.Add(GetEventRoundTypePointRuleForRoundType(RoundType.LastChanceQualifier));
                    _eventRoundTypePositionPoints.AddRange(GetEventRoundTypePositionPointsForRoundType(RoundType.LastChanceQualifier));
                }
            }

            if (IsMainRoundVisible)
            {
                if (!_eventRoundTypePointRules.Where(x => x.RoundType == RoundType.Main).Any())
                {
                    _eventRoundTypePointRules.Add(GetEventRoundTypePointRuleForRoundType(RoundType.Main));
                    _eventRoundTypePositionPoints.AddRange(GetEventRoundTypePositionPointsForRoundType(RoundType.Main));
                }
            }

            // The new lists hold the same objects as the fields, so setting EventLID here also
            // changes the entries kept in memory. This includes entries loaded earlier and the
            // defaults added above.
            List<EventRoundTypePointRule> newEventRoundTypePointRules = new List<EventRoundTypePointRule>();
            foreach (EventRoundTypePointRule eventRoundTypePointRule in _eventRoundTypePointRules)
            {
                eventRoundTypePointRule.EventLID = trackEvent.LID;
                newEventRoundTypePointRules.Add(eventRoundTypePointRule);
            }

            List<EventRoundTypePositionPoint> newEventRoundTypePositionPoints = new List<EventRoundTypePositionPoint>();
            foreach (EventRoundTypePositionPoint eventRoundTypePositionPoint in _eventRoundTypePositionPoints)
            {
                eventRoundTypePositionPoint.EventLID = trackEvent.LID;
                newEventRoundTypePositionPoints.Add(eventRoundTypePositionPoint);
            }

            ScoringEngineGlobal.DataManager.BulkInsertEventRoundTypePointRules(newEventRoundTypePointRules);
            ScoringEngineGlobal.DataManager.BulkInsertEventRoundTypePositionPoints(newEventRoundTypePositionPoints);
        }

        /// <summary>
        /// An event not yet linked to an online registration event gets a list of candidate events
        /// to choose from. A linked event loads the details of its registration event instead.
        /// </summary>
        private void LoadOnlineRegistration()
        {
            if (_editableEvent.OnlineRegistrationEventID == null)
            {
                LoadOnlineRegistrationSelection();
            }
            else
            {
                LoadOnlineRegistrationEvent();
            }
        }

        private void LoadOnlineRegistrationSelection()
        {
            // Without both dates set there is no range to search. The method returns and the
            // candidate list keeps whatever it held before.
            if (_editableEvent.StartDateTime == DateTime.MinValue ||
                _editableEvent.EndDateTime == DateTime.MinValue)
            {
                return;
            }

            // The remote lookup runs on a thread-pool task so the UI thread stays free. The
            // collection assignment and the notification are marshalled back with
            // Dispatcher.Invoke because bound collections belong to the UI thread. The dates are
            // read from _editableEvent when the task runs, not when this method is called.
            Task.Run(() =>
            {
                var onlineRegistrationEvents = OnlineRegistrationHelper.GetAvailableEvents(_editableEvent.StartDateTime, _editableEvent.EndDateTime, 7);

                ScoringEngineGlobal.App.Dispatcher.Invoke(new Action(() =>
                {
                    RegistrationGetAvailableEventsResponseEvents = new ObservableCollection<RegistrationGetAvailableEventsResponseEvent>(onlineRegistrationEvents);
                    NotifyPropertyChanged("IsOnlineRegistrationVisible");
                }));
            });
        }

        private void LoadOnlineRegistrationEvent()
        {
            // This check guards the Value read inside the task, which throws
            // InvalidOperationException on a null ID.
            if (EditableEventOnlineRegistrationEventID == null)
            {
                return;
            }

            // Uses the same pattern as the selection load: fetch in the background, then assign
            // the response on the UI thread through the dispatcher.
            Task.Run(() =>
            {
                var registrationGetEventResponse = OnlineRegistrationHelper.GetEvent(EditableEventOnlineRegistrationEventID.Value);

                ScoringEngineGlobal.App.Dispatcher.Invoke(new Action(() =>
                {
                    RegistrationGetEventResponse = registrationGetEventResponse;
                }));
            });
        }

        private void LoadSMXRegistration()
        {
        }


        #region Commands

        /// <summary>
        /// Each command is created once, on the first get, and cached in its backing field. Its
        /// handler is therefore subscribed to OnExecuting only once, not on every binding read.
        /// </summary>
        public ICommand EnterOnSearchCommand
        {
            get
            {
                if (_enterOnSearchCommand == null)
                {
                    _enterOnSearchCommand = new CommandStub();
                    _enterOnSearchCommand.OnExecuting += enterOnSearchCommand_OnExecuting;
                }

                return _enterOnSearchCommand;
            }
        }

        /// <summary>
        /// Pressing Enter in the search box starts a new event only when the search found nothing.
        /// With one or more results it does nothing. Null is passed because the create handler does
        /// not read its parameter.
        /// </summary>
        private void enterOnSearchCommand_OnExecuting(object parameter)
        {
            if (EventSearchResultViewModels.Count == 0)
            {
                createEventCommand_OnExecuting(null);
            }
        }

        public ICommand CreateEventCommand
        {
            get
            {
                if (_createEventCommand == null) 
                {
                    _createEventCommand = new CommandStub();
                    _createEventCommand.OnExecuting += createEventCommand_OnExecuting;
                }

                return _createEventCommand;
            }
        }

        /// <summary>
        /// Resets the screen to a blank new event. It clears the copy-from-event options, turns
        /// edit mode off and replaces _editableEvent with a fresh Event before
        /// ClearOutEditableEvent runs. It then moves the points view to the first visible round
        /// type.
        /// </summary>
        void createEventCommand_OnExecuting(object parameter)
        {
            CreateCopyEvent = null;
            IsCopyEventSeatSettings = false;
            IsCopyEventTimeTableSettings = false;
            IsCopyEventAllClassesWithSettings = false;
            IsCopyEventSelectedClassSettings = false;
            IsCopyEventActiveRegistrations = false;
            IsCopyEventTransponderRentals = false;

            IsEditMode = false;
            NotifyPropertyChanged("EditableEventLabel");

            _editableEvent = new Event();

            ClearOutEditableEvent();
            SelectPointsFirstRoundTypeVisible();
            
            // The search text becomes the new event's name. Typing a name that finds no event and
            // pressing Enter therefore prefills that name.
            EditableEventName = _searchEventName;
            // Preselects the track chosen globally. When no global track is set, the
            // null-conditional yields null, no track matches and SelectedTrack becomes null.
            SelectedTrack = _tracks.Where(x => x.LID == ScoringEngineGlobal.SelectedTrack?.LID).FirstOrDefault();
            // Runs after _editableEvent is replaced, so it reads the new event's registration ID
            // and dates rather than those of the previously shown event.
            LoadOnlineRegistration();

            // Swaps the search panel for the editor, shows its cancel option and puts focus on the
            // name field.
            SearchEventVisible = false;
            EventEditingVisible = true;
            EventEditingCancelVisible = true;
            EditableEventNameFocus = true;
        }

        public ICommand ImportFromCalneVoCommand
        {
            get
            {
                if (_importFromCalneVoCommand == null)
                {
                    _importFromCalneVoCommand = new CommandStub();
                    _importFromCalneVoCommand.OnExecuting += importFromCalneVoCommand_OnExecuting;
                }

                return _importFromCalneVoCommand;
            }
        }

        private void importFromCalneVoCommand_OnExecuting(object parameter)
        {
            // The import panel is made visible before its view model loads.
            IsCalneVoImportVisible = true;

            EventCalneVoImportViewModel.Load();
        }

        public ICommand CancelImportFromCalneVoCommand
        {
            get
            {
                if (_cancelImportFromCalneVoCommand == null)
                {
                    _cancelImportFromCalneVoCommand = new CommandStub();
                    _cancelImportFromCalneVoCommand.OnExecuting += cancelImportFromCalneVoCommand_OnExecuting;
                }

                return _cancelImportFromCalneVoCommand;
            }
        }

        /// <summary>
        /// Cancelling clears the same copy options that creating an event clears. It then hides the
        /// import panel and reloads the event list, so the search view reflects the events
        /// currently stored.
        /// </summary>
        private void cancelImportFromCalneVoCommand_OnExecuting(object parameter)
        {
            CreateCopyEvent = null;
            IsCopyEventSeatSettings = false;
            IsCopyEventTimeTableSettings = false;
            IsCopyEventAllClassesWithSettings = false;
            IsCopyEventSelectedClassSettings = false;
            IsCopyEventActiveRegistrations = false;
            IsCopyEventTransponderRentals = false;

            IsCalneVoImportVisible = false;

            LoadEvents();
        }

        public ICommand SelectEventCommand
        {
            get
            {
                if (_selectEventCommand == null)
                {
                    _selectEventCommand = new CommandStub();
                    _selectEventCommand.OnExecuting += selectEventCommand_OnExecuting;
                }

                return _selectEventCommand;
            }
        }

        void selectEventCommand_OnExecuting(object parameter)
        {
            SelectEvent();
        }

        public ICommand GenerateRuleSetCommand
        {
            get
            {
                if (_generateRuleSetCommand == null)
                {
                    _generateRuleSetCommand = new CommandStub();
                    _generateRuleSetCommand.OnExecuting += generateRuleSetCommand_OnExecuting;
                }

                return _generateRuleSetCommand;
            }
        }

        /// <summary>
        /// Regenerating replaces point settings for every round type, so the user must confirm
        /// first. Answering No leaves everything unchanged.
        /// </summary>
        private void generateRuleSetCommand_OnExecuting(object parameter)
        {
            // Prompt to continue first

            if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Generate Rule Set", "Continuing will replace all point settings for all round types.  Continue?"))
            {
                return;
            }

            GenerateRuleSet();
        }

        public ICommand GeneratePointsCommand
        {
            get
            {
                if (_generatePointsCommand == null)
                {
                    _generatePointsCommand = new CommandStub();
                    _generatePointsCommand.OnExecuting += generatePointsCommand_OnExecuting;
                }

                return _generatePointsCommand;
            }
        }

        /// <summary>
        /// Regenerates position points for the selected round type only. Nothing happens when no
        /// round type is selected or when the user declines.
        /// </summary>
        private void generatePointsCommand_OnExecuting(object parameter)
        {
            if (_selectedRoundType == null)
            {
                return;
            }

            // Prompt to continue first

            if (!ScoringEngineGlobal.ShowYesNoQuestionMessage("Point Wizard", $"Continuing will replace all the points for the {DisplayHelper.RoundTypeDisplay(SelectedRoundType)} round type.  Continue?"))
            {
                return;
            }

            // The round's existing points are removed before the new ones are added, so the round
            // ends up with only the generated set and no duplicates. Other round types are left
            // untouched.
            _eventRoundTypePositionPoints = _eventRoundTypePositionPoints.Where(x => x.RoundType != _selectedRoundType.Value).ToList();

            // Takes the wizard's points for first place, bonus for first place, increment and
            // stop-incrementing position, along with the current sort type, and builds models
            // tagged with the editable event's LID.
            var newEventRoundTypePointsPositionPoints = PointsHelper.GenerateEventRoundTypePositionPoints(_editableEvent.LID, _selectedRoundType.Value, SortType, _pointsWizardPointsForFirst, _pointsWizardBonusForFirst, PointsWizardIncrementValue, PointWizardStopIncrementingAtPosition);

            _eventRoundTypePositionPoints.AddRange(newEventRoundTypePointsPositionPoints);

            // Refiltering rebuilds the grid from the updated list. Saving writes the filtered view
            // models back for the selected round, so without this step a later save would restore
            // the old points over the generated ones.
            FilterPointRulesAndPositionPointsByRoundType(SelectedRoundType);
        }


        public ICommand DelinkOnlineRegistrationEventCommand
        {
            get
            {
                if (_delinkOnlineRegistrationEventCommand == null)
                {
                    _delinkOnlineRegistrationEventCommand = new CommandStub();
                    _delinkOnlineRegistrationEventCommand.OnExecuting += delinkOnlineRegistrationEventCommand_OnExecuting;
                }

                return _delinkOnlineRegistrationEventCommand;
            }
        }

        private void delinkOnlineRegistrationEventCommand_OnExecuting(object parameter)
        {
            // Only the editable event's link is cleared here; no data is deleted and no remote
            // call is made.
            EditableEventOnlineRegistrationEventID = null;
        }

        public ICommand SaveEventCommand
        {
            get
            {
                if (_saveEventCommand == null)
                {
                    _saveEventCommand = new CommandStub();
                    _saveEventCommand.OnExecuting += saveEventCommand_OnExecuting;
                }

                return _saveEventCommand;
            }
        }

        #endregion


    }
}
