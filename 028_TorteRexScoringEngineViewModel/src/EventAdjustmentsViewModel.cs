/*
 * View model for an event's adjustments screen. Load reads the event's rounds from
 * ScoringEngineGlobal.DataManager and selects the first round. The SelectedRound setter then loads
 * that round's races and selects the first race. Load also builds one sorted list of adjustment
 * rows from two sources: recorded race adjustments, and the disqualified, did-not-start,
 * false-start and did-not-finish flags on race entries. Two lazily created commands open the
 * adjustments report, either for the whole event or for the selected round and race. The race
 * command first checks both selections through ValidateProperty, which also serves the
 * IDataErrorInfo indexer.
 */
using TorteRex.ScoringEngine.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel;

/// <summary>
/// Represents the adjustments of an Event
/// </summary>
public class EventAdjustmentsViewModel : ViewModelBase, IDataErrorInfo
{
    #region Fields

    /// <summary>
    /// Set only by the constructor; Load reads its SelectedEvent's LID to fetch rounds, so it must
    /// hold a selected event by the time Load runs.
    /// </summary>
    private EventViewModel? _eventViewModel;
    /// <summary>
    /// Show flags for the whole-event report; Load sets all three to true, and the event command
    /// passes them to the report as they stand.
    /// </summary>
    private bool _viewAdjustmentsByEventShowDQ;
    private bool _viewAdjustmentsByEventShowDNS;
    private bool _viewAdjustmentsByEventShowDNF;
    /// <summary>
    /// Rounds of the event; Load replaces the whole collection rather than editing it, so bindings
    /// see a new reference on each load.
    /// </summary>
    private ObservableCollection<Round>? _rounds;
    private Round? _selectedRound;
    /// <summary>
    /// Races of _selectedRound; LoadRacesForRound replaces the collection every time the selected
    /// round changes.
    /// </summary>
    private ObservableCollection<Race>? _racesForRound;
    private Race? _selectedRace;
    /// <summary>
    /// Show flags for the per-race report, passed by the race command; Load also resets these to
    /// true.
    /// </summary>
    private bool _viewAdjustmentsByRaceShowDQ;
    private bool _viewAdjustmentsByRaceShowDNS;
    private bool _viewAdjustmentsByRaceShowDNF;
    /// <summary>
    /// Combined, sorted rows built by LoadEventAdjustmentViewModels; rebuilt as a new collection on
    /// each Load.
    /// </summary>
    private ObservableCollection<EventAdjustmentViewModel>? _eventAdjustmentViewModels;
    private EventAdjustmentViewModel? _selectedEventAdjustmentViewModel;
    private bool _isPermanentNumberColumnVisible;

    /// <summary>
    /// Created on first read of ViewAdjustmentsByEventCommand, then reused.
    /// </summary>
    private CommandStub? _viewAdjustmentsByEventCommand;
    private CommandStub? _viewAdjustmentsByRaceCommand;

    #endregion  //Fields

    #region Public Properties

    /// <summary>
    /// ViewAdjustmentsByEventShowDQ of the EventAdjustmentsViewModel
    /// </summary>
    public bool ViewAdjustmentsByEventShowDQ
    {
        set
        {
            // Assigns and notifies only on a real change, so setting the current value raises no
            // PropertyChanged; every setter in this class follows the same pattern.
            if (_viewAdjustmentsByEventShowDQ != value)
            {
                _viewAdjustmentsByEventShowDQ = value;
                NotifyPropertyChanged(nameof(ViewAdjustmentsByEventShowDQ));
            }
        }

        get { return _viewAdjustmentsByEventShowDQ; }
    }

    /// <summary>
    /// ViewAdjustmentsByEventShowDNS of the EventAdjustmentsViewModel
    /// </summary>
    public bool ViewAdjustmentsByEventShowDNS
    {
        set
        {
            if (_viewAdjustmentsByEventShowDNS != value)
            {
                _viewAdjustmentsByEventShowDNS = value;
                NotifyPropertyChanged(nameof(ViewAdjustmentsByEventShowDNS));
            }
        }

        get { return _viewAdjustmentsByEventShowDNS; }
    }

    /// <summary>
    /// ViewAdjustmentsByEventShowDNF of the EventAdjustmentsViewModel
    /// </summary>
    public bool ViewAdjustmentsByEventShowDNF
    {
        set
        {
            if (_viewAdjustmentsByEventShowDNF != value)
            {
                _viewAdjustmentsByEventShowDNF = value;
                NotifyPropertyChanged(nameof(ViewAdjustmentsByEventShowDNF));
            }
        }

        get { return _viewAdjustmentsByEventShowDNF; }
    }

    /// <summary>
    /// Rounds of the EventAdjustmentsViewModel
    /// </summary>
    public ObservableCollection<Round>? Rounds
    {
        set
        {
            // Compares references, so assigning a new collection with identical items still counts
            // as a change and notifies.
            if (_rounds != value)
            {
                _rounds = value;
                NotifyPropertyChanged(nameof(Rounds));
            }
        }

        get { return _rounds; }
    }

    /// <summary>
    /// SelectedRound of the EventAdjustmentsViewModel
    /// </summary>
    public Round? SelectedRound
    {
        set
        {
            // Reselecting the same round does nothing, so its races are not reloaded and
            // SelectedRace keeps its value.
            if (_selectedRound != value)
            {
                _selectedRound = value;
                NotifyPropertyChanged(nameof(SelectedRound));
                // Runs after the notification, so listeners see the new round first. Then
                // RacesForRound is replaced and SelectedRace moves to that round's first race.
                LoadRacesForRound();
            }
        }

        get { return _selectedRound; }
    }

    /// <summary>
    /// RacesForRound of the EventAdjustmentsViewModel
    /// </summary>
    public ObservableCollection<Race>? RacesForRound
    {
        set
        {
            if (_racesForRound != value)
            {
                _racesForRound = value;
                NotifyPropertyChanged(nameof(RacesForRound));
            }
        }

        get { return _racesForRound; }
    }

    /// <summary>
    /// SelectedRace of the EventAdjustmentsViewModel
    /// </summary>
    public Race? SelectedRace
    {
        set
        {
            if (_selectedRace != value)
            {
                _selectedRace = value;
                NotifyPropertyChanged(nameof(SelectedRace));
            }
        }

        get { return _selectedRace; }
    }

    /// <summary>
    /// ViewAdjustmentsByRaceShowDQ of the EventAdjustmentsViewModel
    /// </summary>
    public bool ViewAdjustmentsByRaceShowDQ
    {
        set
        {
            if (_viewAdjustmentsByRaceShowDQ != value)
            {
                _viewAdjustmentsByRaceShowDQ = value;
                NotifyPropertyChanged(nameof(ViewAdjustmentsByRaceShowDQ));
            }
        }

        get { return _viewAdjustmentsByRaceShowDQ; }
    }

    /// <summary>
    /// ViewAdjustmentsByRaceShowDNS of the EventAdjustmentsViewModel
    /// </summary>
    public bool ViewAdjustmentsByRaceShowDNS
    {
        set
        {
            if (_viewAdjustmentsByRaceShowDNS != value)
            {
                _viewAdjustmentsByRaceShowDNS = value;
                NotifyPropertyChanged(nameof(ViewAdjustmentsByRaceShowDNS));
            }
        }

        get { return _viewAdjustmentsByRaceShowDNS; }
    }

    /// <summary>
    /// ViewAdjustmentsByRaceShowDNF of the EventAdjustmentsViewModel
    /// </summary>
    public bool ViewAdjustmentsByRaceShowDNF
    {
        set
        {
            if (_viewAdjustmentsByRaceShowDNF != value)
            {
                _viewAdjustmentsByRaceShowDNF = value;
                NotifyPropertyChanged(nameof(ViewAdjustmentsByRaceShowDNF));
            }
        }

        get { return _viewAdjustmentsByRaceShowDNF; }
    }

    /// <summary>
    /// EventAdjustmentViewModels of the EventAdjustmentsViewModel
    /// </summary>
    public ObservableCollection<EventAdjustmentViewModel>? EventAdjustmentViewModels
    {
        set
        {
            if (_eventAdjustmentViewModels != value)
            {
                _eventAdjustmentViewModels = value;
                NotifyPropertyChanged(nameof(EventAdjustmentViewModels));
            }
        }

        get { return _eventAdjustmentViewModels; }
    }

    /// <summary>
    /// SelectedEventAdjustmentViewModel of the EventAdjustmentsViewModel
    /// </summary>
    public EventAdjustmentViewModel? SelectedEventAdjustmentViewModel
    {
        set
        {
            if (_selectedEventAdjustmentViewModel != value)
            {
                _selectedEventAdjustmentViewModel = value;
                NotifyPropertyChanged(nameof(SelectedEventAdjustmentViewModel));
            }
        }

        get { return _selectedEventAdjustmentViewModel; }
    }

    /// <summary>
    /// IsPermanentNumberColumnVisible of the EventAdjustmentsViewModel
    /// </summary>
    public bool IsPermanentNumberColumnVisible
    {
        get { return _isPermanentNumberColumnVisible; }
        set
        {
            if (_isPermanentNumberColumnVisible != value)
            {
                _isPermanentNumberColumnVisible = value;
                NotifyPropertyChanged(nameof(IsPermanentNumberColumnVisible));
            }
        }
    }

    #endregion  //Public Properties

    #region Contructors

    /// <summary>
    /// Constructor of the EventAdjustmentsViewModel
    /// </summary>
    public EventAdjustmentsViewModel(EventViewModel eventViewModel)
    {
        // Kept for Load, which reads the event to fetch rounds.
        _eventViewModel = eventViewModel;

        // Initialize has an empty body, so construction only stores the reference; nothing is
        // loaded until Load is called.
        Initialize();
    }

    /// <summary>
    /// Load of the EventAdjustmentsViewModel
    /// </summary>
    public void Load()
    {
        //verify an event has been loaded
        if (ScoringEngineGlobal.SelectedEvent == null)
        {
            // Returns before any property is touched, so rounds, races and rows keep whatever an
            // earlier Load set.
            return;
        }

        // Each Load resets the event report flags to true, discarding earlier toggles.
        ViewAdjustmentsByEventShowDQ = true;
        ViewAdjustmentsByEventShowDNS = true;
        ViewAdjustmentsByEventShowDNF = true;

        // The global SelectedEvent is checked above, but the rounds come from
        // _eventViewModel.SelectedEvent. Both must refer to a loaded event, or the null-forgiving
        // operators throw.
        Rounds = new ObservableCollection<Round>(ScoringEngineGlobal.DataManager!.GetRoundsActiveByEventLIDByOrderNumber(_eventViewModel!.SelectedEvent!.LID));
        // Selecting the first round fires LoadRacesForRound through the setter. If there are no
        // rounds and SelectedRound is already null, setting null is not a change, so the races are
        // not reloaded.
        if (_rounds!.Count > 0)
        {
            SelectedRound = _rounds[0];
        }
        else { SelectedRound = null; }

        // The per-race report flags are reset to true, like the event flags.
        ViewAdjustmentsByRaceShowDQ = true;
        ViewAdjustmentsByRaceShowDNS = true;
        ViewAdjustmentsByRaceShowDNF = true;

        // Builds the rows from the data manager for the global SelectedEvent, independently of the
        // round and race chosen above.
        LoadEventAdjustmentViewModels();

        // Mirrors the event setting, so the view can show or hide a permanent car number column.
        IsPermanentNumberColumnVisible = ScoringEngineGlobal.SelectedEvent.IsUsingPermanentCarNumbers;
    }

    /// <summary>
    /// Initialize of the EventAdjustmentsViewModel
    /// </summary>
    private void Initialize()
    {

    }

    /// <summary>
    /// Refreshes the race list for _selectedRound; called only from the SelectedRound setter.
    /// </summary>
    void LoadRacesForRound()
    {
        // With no round the race list is emptied and the method returns before SelectedRace is
        // touched.
        if (_selectedRound == null) 
        { 
            RacesForRound = new ObservableCollection<Race>();
            return;
        }

        // Fetches the round's races from the data manager by the round's LID and wraps them in a
        // new collection, which always notifies.
        RacesForRound = new ObservableCollection<Race>(ScoringEngineGlobal.DataManager!.GetRacesActiveForEventIsCompleteByRoundLID(_selectedRound!.LID));
        if (_racesForRound!.Count > 0)
        {
            // The first race becomes the default selection; an empty list clears the selection,
            // and the race command's validation then reports it.
            SelectedRace = _racesForRound[0];
        }
        else { SelectedRace = null;}
    }

    /// <summary>
    /// Merges time-adjustment rows and status rows into one list, sorts it, and publishes it
    /// through EventAdjustmentViewModels.
    /// </summary>
    void LoadEventAdjustmentViewModels()
    {
        List<EventAdjustmentViewModel> timeAdjustmentsAndPenalties = new List<EventAdjustmentViewModel>();

        // Time-adjustment rows go in first and status rows after, but the sort below sets the
        // final order.
        timeAdjustmentsAndPenalties.AddRange(LoadEventTimeAdjustmentViewModels());
        timeAdjustmentsAndPenalties.AddRange(LoadEventStatusAdjustmentViewModels());

        // Sorts rounds newest first, by descending order number, then races by descending order
        // number, then class name, permanent number and timestamp ascending. Example: round 3 race
        // 2 comes before round 3 race 1, which comes before round 2 race 5.
        timeAdjustmentsAndPenalties = timeAdjustmentsAndPenalties
            .OrderByDescending(x => x.RoundOrderNumber)
            .ThenByDescending(x => x.RaceOrderNumber)
            .ThenBy(x => x.RaceClassName)
            .ThenBy(x => x.SortPermanentNumber)
            .ThenBy(x => x.DateTimeUTC)
            .ToList();

        // A new collection is assigned, so the setter always notifies and the view rebinds to the
        // fresh rows.
        EventAdjustmentViewModels = new ObservableCollection<EventAdjustmentViewModel>(timeAdjustmentsAndPenalties);
    }

    /// <summary>
    /// Builds one row per stored race adjustment of the selected event. Related records are fetched
    /// in batches by ID lists: entries, then registrations, then drivers, races and rounds. The
    /// event's race classes are fetched as well.
    /// </summary>
    List<EventAdjustmentViewModel> LoadEventTimeAdjustmentViewModels()
    {
        List<EventAdjustmentViewModel> eventAdjustments = new List<EventAdjustmentViewModel>();

        List<RaceAdjustment> raceAdjustments = ScoringEngineGlobal.DataManager!.GetRaceAdjustmentsByEventLID(ScoringEngineGlobal.SelectedEvent!.LID);
        List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceEntryLIDList(raceAdjustments.Select(x=>x.RaceEntryLID).ToList());
        List<EventRegistration> eventRegistrationsToInclude = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(raceEntries.Select(x => x.EventRegistrationLID).ToList());
        List<Model.Driver> driversToInclude = ScoringEngineGlobal.DataManager!.GetDriversByDriverLIDList(eventRegistrationsToInclude.Select(x => x.DriverLID).ToList());
        List<RaceClass> raceClassesForEvent = ScoringEngineGlobal.DataManager!.GetRaceClassesInEventInOrder(ScoringEngineGlobal.SelectedEvent.LID);
        // Distinct keeps each race ID once when several adjustments share a race.
        List<Race> racesToInclude = ScoringEngineGlobal.DataManager!.GetRacesByRaceLIDList(raceEntries.Select(x => x.RaceLID).Distinct().ToList());
        List<Round> roundsToInclude= ScoringEngineGlobal.DataManager!.GetRoundsByRoundLIDList(racesToInclude.Select(x => x.RoundLID).Distinct().ToList());
        
        // Each adjustment is joined in memory through entry, registration, driver, registration
        // class, race, race class and round. Each Where/FirstOrDefault scans its whole list, so
        // the work grows with adjustments times list sizes.
        foreach (RaceAdjustment ra in raceAdjustments)
        {
            RaceEntry? raceEntry = raceEntries.Where(x=>x.LID == ra.RaceEntryLID).FirstOrDefault();
            // A missing record at any step of the join skips the adjustment, with no message and
            // no row.
            if (raceEntry != null)
            {
                EventRegistration? eventRegistration = eventRegistrationsToInclude.Where(x => x.LID == raceEntry.EventRegistrationLID).FirstOrDefault();
                if (eventRegistration != null)
                {
                    Driver? Driver = driversToInclude.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
                    if (Driver != null)
                    {
                        // A class is looked up twice: the class the driver registered in, and the
                        // class the race itself belongs to. Both are passed to the row.
                        RaceClass? raceClass = raceClassesForEvent.Where(x => x.LID == eventRegistration.RaceClassLID).FirstOrDefault();
                        if (raceClass != null)
                        {
                            Race? race = racesToInclude.Where(x => x.LID == raceEntry.RaceLID).FirstOrDefault();
                            if (race != null)
                            {
                                RaceClass? raceRaceClass = raceClassesForEvent.Where(x => x.LID == race.RaceClassLID).FirstOrDefault();
                                if (raceRaceClass != null)
                                {
                                    Round? round = roundsToInclude.Where(x => x.LID == race.RoundLID).FirstOrDefault();
                                    if (round != null)
                                    {
                                        // The status flags are false and the reason is null; the
                                        // row carries the RaceAdjustment itself.
                                        EventAdjustmentViewModel rdvm = new EventAdjustmentViewModel(this, false, null, false, false, false, ra, round, race, raceRaceClass, Driver, raceClass, eventRegistration);
                                        eventAdjustments.Add(rdvm);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // Rows come back in adjustment order; LoadEventAdjustmentViewModels sorts them afterwards.
        return eventAdjustments;
    }

    /// <summary>
    /// Builds status rows for every race entry in the event's races. It walks the entries rather
    /// than stored adjustments and uses the same batched fetch and in-memory join as the
    /// time-adjustment loader.
    /// </summary>
    List<EventAdjustmentViewModel> LoadEventStatusAdjustmentViewModels()
    {
        List<EventAdjustmentViewModel> eventAdjustments = new List<EventAdjustmentViewModel>();

        // Starts from the event's rounds and narrows to the races the data manager returns for
        // their LIDs, then to those races' entries.
        List<Round> roundsToInclude = ScoringEngineGlobal.DataManager!.GetRoundsByEventLID(ScoringEngineGlobal.SelectedEvent!.LID);
        List<Race> racesToInclude = ScoringEngineGlobal.DataManager!.GetRacesActiveByRoundLIDListByOrderNumber(roundsToInclude.Select(x => x.LID).ToList());
        List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(racesToInclude.Select(x => x.LID).ToList());
        List<EventRegistration> eventRegistrationsToInclude = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(raceEntries.Select(x => x.EventRegistrationLID).ToList());
        List<Driver> driversToInclude = ScoringEngineGlobal.DataManager!.GetDriversByDriverLIDList(eventRegistrationsToInclude.Select(x => x.DriverLID).ToList());
        List<RaceClass> raceClassesForEvent = ScoringEngineGlobal.DataManager!.GetRaceClassesInEventInOrder(ScoringEngineGlobal.SelectedEvent.LID);

        // Any missing record in the join skips the entry. An entry with no flags set yields no
        // rows.
        foreach (RaceEntry re in raceEntries)
        {
            EventRegistration? eventRegistration = eventRegistrationsToInclude.Where(x=>x.LID == re.EventRegistrationLID).FirstOrDefault();
            if (eventRegistration != null)
            {
                Driver? driver = driversToInclude.Where(x => x.LID == eventRegistration.DriverLID).FirstOrDefault();
                if (driver != null)
                {
                    RaceClass? raceClass = raceClassesForEvent.Where(x => x.LID == eventRegistration.RaceClassLID).FirstOrDefault();
                    if (raceClass != null)
                    {
                        Race? race = racesToInclude.Where(x => x.LID == re.RaceLID).FirstOrDefault();
                        if (race != null)
                        {
                            RaceClass? raceRaceClass = raceClassesForEvent.Where(x=>x.LID == race.RaceClassLID).FirstOrDefault();
                            if (raceRaceClass != null)
                            {
                                Round? round = roundsToInclude.Where(x=>x.LID == race.RoundLID).FirstOrDefault();
                                if(round != null)
                                {
                                    // Each flag is checked separately, so one entry can yield
                                    // several rows. Example: an entry both disqualified and
                                    // did-not-finish gives two rows.
                                    if (re.IsDisqualified == true)
                                    {
                                        // Only the disqualification row carries a reason, taken
                                        // from the entry's DisqualifiedReason; the adjustment
                                        // argument is null for all status rows.
                                        EventAdjustmentViewModel dq = new EventAdjustmentViewModel(this, true, re.DisqualifiedReason, false, false, false, null, round, race, raceRaceClass, driver, raceClass, eventRegistration);
                                        eventAdjustments.Add(dq);
                                    }

                                    // Did-not-start sets the fourth constructor argument.
                                    if (re.IsDidNotStart == true)
                                    {
                                        EventAdjustmentViewModel dns = new EventAdjustmentViewModel(this, false, null, true, false, false, null, round, race, raceRaceClass, driver, raceClass, eventRegistration);
                                        eventAdjustments.Add(dns);
                                    }

                                    // False start sets the fifth constructor argument.
                                    if (re.IsFalseStart == true)
                                    {
                                        EventAdjustmentViewModel dnf = new EventAdjustmentViewModel(this, false, null, false, true, false, null, round, race, raceRaceClass, driver, raceClass, eventRegistration);
                                        eventAdjustments.Add(dnf);
                                    }

                                    // Did-not-finish sets the sixth constructor argument.
                                    if (re.IsDidNotFinish == true)
                                    {
                                        EventAdjustmentViewModel dqtm = new EventAdjustmentViewModel(this, false, null, false, false, true, null, round, race, raceRaceClass, driver, raceClass, eventRegistration);
                                        eventAdjustments.Add(dqtm);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return eventAdjustments;

    }

    #endregion  //Constructors

    #region Commands
    #region ViewAdjustmentsByEventCommand

    /// <summary>
    /// Returns the ViewAdjustmentsByEventCommand
    /// </summary>
    public ICommand ViewAdjustmentsByEventCommand
    {
        get
        {
            // Created and subscribed once, so the handler is attached only one time however often
            // the binding reads the property.
            if (_viewAdjustmentsByEventCommand == null)
            {
                _viewAdjustmentsByEventCommand = new CommandStub();
                _viewAdjustmentsByEventCommand.OnExecuting += viewAdjustmentsByEventCommand_OnExecuting;
            }
            return _viewAdjustmentsByEventCommand;
        }
    }

    /// <summary>
    /// Event fired when the ViewAdjustmentsByEventCommand command is executed
    /// </summary>
    /// <param name="parameter">Additional information passed to the command</param>
    private void viewAdjustmentsByEventCommand_OnExecuting(object? parameter)
    {
        // Whole-event report: round and race are passed as null, with the event show flags. It
        // requires a global SelectedEvent, or the null-forgiving access throws.
        ScoringEngineGlobal.ReportViewModel.DisplayAdjustmentsResultReport(ScoringEngineGlobal.SelectedEvent!.LID, null, null, _viewAdjustmentsByEventShowDQ, _viewAdjustmentsByEventShowDNS, _viewAdjustmentsByEventShowDNF, false);
    }

    #endregion  //ViewAdjustmentsByEventCommand

    #region ViewAdjustmentsByRaceCommand

    /// <summary>
    /// Returns the ViewAdjustmentsByRaceCommand
    /// </summary>
    public ICommand ViewAdjustmentsByRaceCommand
    {
        get
        {
            // Lazily created like the event command, with its handler attached once.
            if (_viewAdjustmentsByRaceCommand == null)
            {
                _viewAdjustmentsByRaceCommand = new CommandStub();
                _viewAdjustmentsByRaceCommand.OnExecuting += viewAdjustmentsByRaceCommand_OnExecuting;
            }
            return _viewAdjustmentsByRaceCommand;
        }
    }

    /// <summary>
    /// Event fired when the ViewAdjustmentsByRaceCommand command is executed
    /// </summary>
    /// <param name="parameter">Additional information passed to the command</param>
    private void viewAdjustmentsByRaceCommand_OnExecuting(object? parameter)
    {
        //verify race available and selected
        if (ValidateProperty(nameof(SelectedRound)) != string.Empty)
        {
            // ValidateProperty is called again to get the message shown to the user.
            ScoringEngineGlobal.ShowErrorMessage("View Adjustments By Race", ValidateProperty(nameof(SelectedRound)));
            return;
        }

        //validate race
        if (ValidateProperty(nameof(SelectedRace)) != string.Empty)
        {
            // Reached only when a round is selected; an empty race list leaves SelectedRace null,
            // which is reported here.
            ScoringEngineGlobal.ShowErrorMessage("View Adjustments By Race", ValidateProperty(nameof(SelectedRace)));
            return;
        }

        // The checks above ensure both selections are non-null here. The report is limited to the
        // chosen round and race and uses the per-race show flags.
        ScoringEngineGlobal.ReportViewModel.DisplayAdjustmentsResultReport(ScoringEngineGlobal.SelectedEvent!.LID, _selectedRound!.LID, _selectedRace!.LID, _viewAdjustmentsByRaceShowDQ, _viewAdjustmentsByRaceShowDNS, _viewAdjustmentsByRaceShowDNF, false);
    }

    #endregion  //ViewAdjustmentsByRaceCommand
    #endregion  //Commands

    #region Error Validation

    /// <summary>
    /// There is no object-level error; all validation is per property through the indexer.
    /// </summary>
    public string Error => String.Empty;

    /// <summary>
    /// Lets WPF bindings with error validation show the same messages that the race command uses.
    /// </summary>
    public string this[string propertyName]
    {
        get { return this.ValidateProperty(propertyName); }
    }

    /// <summary>
    /// Validates the property of the EventAdjustmentsViewModel
    /// </summary>
    /// <param name="propertyName">The propert name to validate</param>
    /// <returns>An error message, or an empty string if the property is valid</returns>
    public string ValidateProperty(string propertyName)
    {
        // An empty string means valid, and any property name not listed below is always valid.
        String returnString = String.Empty;

        // PROPERTY VALIDATION

        switch (propertyName)
        {
            // A null round means none is selected, including when the event has no rounds.
            case nameof(SelectedRound):
                if (this.SelectedRound == null)
                    returnString = "A round must be available and selected";
                break;

            // A null race means none is selected, including when the selected round has no races.
            case nameof(SelectedRace):
                if (this.SelectedRace == null)
                    returnString = "A race must be available and selected";
                break;
        }

        // RETURN
        return returnString;
    }

    #endregion  //Error Validation
}
