/*
 * Backs a reports screen for the selected event. It keeps the user's choices for each report,
 * exposes flags that show report options by event type, and exposes commands that pass those
 * choices to the global report view model. Load must run after construction and again whenever the
 * event changes. It raises change notifications for the flags, reloads rounds and race classes,
 * resets selections to their first entries and recounts active practice, seeding and qualifying
 * rounds. Those counts set the round-count defaults and bound the checks in ValidateProperty,
 * which the commands and the IDataErrorInfo indexer share.
 */
using TorteRex.Logging;
using TorteRex.Reporting.Objects.Enums;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace TorteRex.ScoringEngine.ViewModel
{
	using ScoringEngine = TorteRex.ScoringEngine.Model;

	/// <summary>
	/// Implements IDataErrorInfo so bindings can ask for an error per property. The same messages
	/// gate the commands, so a rule changed in ValidateProperty changes both the on-screen error
	/// and whether a report can run.
	/// </summary>
	public class EventTimingResultsViewModel : ViewModelBase, IDataErrorInfo
	{
		#region fields

		/// <summary>
		/// Supplies the event that Load and the visibility flags read. The commands instead take
		/// the event ID from ScoringEngineGlobal.SelectedEvent.
		/// </summary>
		private EventViewModel _eventViewModel;

		/// <summary>
		/// Counts of active rounds of each type for the selected event, recomputed by Load and zero
		/// when no event is selected. They are the upper bounds in ValidateProperty and the values
		/// the leaderboard and round-type top-times setters copy in when the round type changes.
		/// </summary>
		private long _actualTotalNumberOfPracticeRounds;
		private long _actualTotalNumberOfSeedingRounds;
		private long _actualTotalNumberOfQualifyingRounds;

		#endregion fields

		#region constructors

		/// <summary>
		/// Only stores the event view model and loads no data. Rounds and RaceClasses stay null and
		/// the counts stay zero until Load is called.
		/// </summary>
		public EventTimingResultsViewModel(EventViewModel eventViewModel)
		{
			_eventViewModel = eventViewModel;

			Initialize();
		}

		/// <summary>
		/// Resets the whole screen for the current event. Selections are set only after the lists
		/// they index into exist. The round counts are recomputed before the round-count properties
		/// are assigned from them, since the validation bounds and the round-type setters read
		/// those counts.
		/// </summary>
		public void Load()
		{
			// Raised first so that flags computed from the event, which have no setters, are
			// re-read by the bindings once the event has changed.
			SetReportVisibility();

			FinalResultsFilterType = FinalResultsFilterType.Summary;

			// Going through the setter also copies a qualifying count into the leaderboard round
			// fields, but at this point the counts still hold the previous Load's values, or zero
			// on the first call. The fresh counts are assigned to those properties again further
			// down.
			LeaderboardRoundType = ScoringEngine.Enums.RoundType.Qualifier;

			if (_eventViewModel.SelectedEvent != null)
			{
				// Rounds come back in order-number order, so index 0 is the event's first round
				// and becomes the default for every round picker below.
				Rounds = new ObservableCollection<ScoringEngine.Round>(ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(_eventViewModel.SelectedEvent.LID));

				if (Rounds.Count > 0)
				{
					LineupSponsorSheetsSelectedRound = Rounds[0];
					ScoreSheetsSelectedRound = Rounds[0];
					LineupContingenciesSelectedRound = Rounds[0];
					RoundResultsSelectedRound = Rounds[0];
					RoundTopTimesSelectedRound = Rounds[0];
					// This setter and the one below also reload the race list for the round and
					// select its first race, so both race pickers are filled as a side effect of
					// Load.
					RaceTopTimesSelectedRound = Rounds[0];
					RaceResultsSelectedRound = Rounds[0];
				}

				// Defaults for the main-round and round results reports: generate all round
				// results, ordered by entrant ID.
				MainRoundResultGenerateType = MainRoundResultGenerateType.CreateAllRoundResults;
				MainRoundResultsRoundResultOrderType = RoundResultOrderType.EntrantID;

				LineupSponsorSheetOrderType = LineupSponsorSheetOrderType.OrderNumber;

				RoundResultsRoundResultOrderType = RoundResultOrderType.EntrantID;

				// The round-type, round and race top-times sort orders are reset to race time on
				// each Load.
				RoundTypeTopRaceEntryTimesSortType = TopRaceEntryTimesSortType.RaceTime;
				RoundTopRaceEntryTimesSortType = TopRaceEntryTimesSortType.RaceTime;
				RaceTopRaceEntryTimesSortType = TopRaceEntryTimesSortType.RaceTime;


				// The race class list always starts with a placeholder whose LID is 0. The report
				// commands turn LID 0 into a null class ID, so choosing "(All)" sends no class
				// filter.
				var raceClasses = new List<ScoringEngine.RaceClass>();
				raceClasses.Add(new ScoringEngine.RaceClass { LID = 0, Color = "Transparent", Name = "(All)" });
				// Race classes are read for ScoringEngineGlobal.SelectedEvent, not for the event
				// view model's selection. When the global event is null, the list holds only the
				// placeholder.
				if (ScoringEngineGlobal.SelectedEvent != null)
				{
					raceClasses.AddRange(ScoringEngineGlobal.DataManager.GetRaceClassesInEventInOrder(ScoringEngineGlobal.SelectedEvent.LID));
				}
				RaceClasses = new ObservableCollection<ScoringEngine.RaceClass>(raceClasses);

				// Index 0 exists even for an event with no race classes, because the placeholder
				// is always added, so every class picker defaults to "(All)".
				SponsorSheetsSelectedRaceClass = RaceClasses[0];
				LeaderboardSelectedRaceClass = RaceClasses[0];
				EventTopTimesSelectedRaceClass = RaceClasses[0];
				RoundTypeTopTimesSelectedRaceClass = RaceClasses[0];
				RoundTopTimesSelectedRaceClass = RaceClasses[0];
				RaceTopTimesSelectedRaceClass = RaceClasses[0];
			}
			else
			{
				// An empty collection rather than null leaves the round pickers bound to a list
				// with nothing to choose.
				Rounds = new ObservableCollection<ScoringEngine.Round>();

				// Resetting the default event selection
				RoundResultsSelectedRound = null;
				RoundTopTimesSelectedRound = null;
				// When they held a round, setting these two to null runs their setters, which
				// replace the race lists with empty collections.
				RaceTopTimesSelectedRound = null;
				RaceResultsSelectedRound = null;
			}

			// Fire this event to make sure combo box gets
			// set to the default index
			_leaderboardRoundType = ScoringEngine.Enums.RoundType.Qualifier;
			NotifyPropertyChanged("LeaderboardRoundType");

			// Counts are zeroed first. With no event selected, every round-count bound in
			// ValidateProperty is then 0, and no value can pass both the 1-or-greater check and
			// the upper-bound check.
			_actualTotalNumberOfPracticeRounds = 0;
			_actualTotalNumberOfSeedingRounds = 0;
			_actualTotalNumberOfQualifyingRounds = 0;
			if (_eventViewModel.SelectedEvent != null)
			{
				var eventRounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(_eventViewModel.SelectedEvent.LID);
				// Each count is the number of active rounds of that type. For example, rounds
				// Practice, Practice, Qualifier, Qualifier, Qualifier, Main give practice 2,
				// seeding 0 and qualifying 3, and the Main round is not counted.
				_actualTotalNumberOfPracticeRounds = eventRounds.Where(x => x.Type == ScoringEngine.Enums.RoundType.Practice).Count();
				_actualTotalNumberOfSeedingRounds = eventRounds.Where(x => x.Type == ScoringEngine.Enums.RoundType.Seeding).Count();
				_actualTotalNumberOfQualifyingRounds = eventRounds.Where(x => x.Type == ScoringEngine.Enums.RoundType.Qualifier).Count();
			}

			// Set from the fresh qualifying count because the leaderboard round type was reset to
			// Qualifier above. Its setter only acts on a change, so it cannot be relied on to copy
			// the new count.
			BestQualifierCombinedClassesResultsBestTotalNumberOfRounds = _actualTotalNumberOfQualifyingRounds;
			LeaderboardBestTotalNumberOfRounds = _actualTotalNumberOfQualifyingRounds;

			// The backing fields are zeroed without a change notification. The setters below then
			// notify only if the event's value differs from 0, and with no event both stay 0.
			_bestQualifierCombinedClassesResultsBestNumberOfRounds = 0;
			_leaderboardBestNumberOfRounds = 0;
			if (_eventViewModel.SelectedEvent != null)
			{
				// The event's configured best-of count is the starting value for both best-of
				// inputs.
				BestQualifierCombinedClassesResultsBestNumberOfRounds = _eventViewModel.SelectedEvent.BestNumberOfQualifyingRounds;
				LeaderboardBestNumberOfRounds = _eventViewModel.SelectedEvent.BestNumberOfQualifyingRounds;
			}

			// Clamps the configured best-of count to the rounds that exist. An event set to best 4
			// with only 3 active qualifying rounds starts at 3, so the default passes the
			// upper-bound check in ValidateProperty.
			if (_bestQualifierCombinedClassesResultsBestNumberOfRounds > _actualTotalNumberOfQualifyingRounds)
				BestQualifierCombinedClassesResultsBestNumberOfRounds = _actualTotalNumberOfQualifyingRounds;

			if (_leaderboardBestNumberOfRounds > _actualTotalNumberOfQualifyingRounds)
				LeaderboardBestNumberOfRounds = _actualTotalNumberOfQualifyingRounds;

			// Practice is the starting round type for the round-type top-times report.
			RoundTypeTopTimesSelectedRoundType = ScoringEngine.Enums.RoundType.Practice;
			// Assigned explicitly because the setter above only copies the practice count when the
			// type changes. If the type was already Practice, the last-rounds value would
			// otherwise keep the previous event's number.
			RoundTypeTopTimesLastNumberOfRounds = _actualTotalNumberOfPracticeRounds;
		}

		/// <summary>
		/// Called by the constructor and performs no work.
		/// </summary>
		private void Initialize()
		{
			// Do nothing
		}

		/// <summary>
		/// The properties named here are computed from the selected event and have no setters.
		/// Raising their notifications is the only way bindings refresh them after the event
		/// changes.
		/// </summary>
		private void SetReportVisibility()
		{
			NotifyPropertyChanged("IsViewFinalResultsAvailable");
			NotifyPropertyChanged("IsReportFinalResultsToCalneVoVisible");
			NotifyPropertyChanged("IsViewMainRoundResultsAvailable");
			NotifyPropertyChanged("IsViewBestQualifierCombinedClassesResultsAvailable");
			NotifyPropertyChanged("IsLeaderboardVisible");
			NotifyPropertyChanged("LeaderboardTypeDisplay");
		}

		/// <summary>
		/// Fills the race top-times race picker from the selected round. With no round it sets an
		/// empty list; otherwise it loads the round's active races in order-number order with the
		/// first one pre-selected.
		/// </summary>
		private void LoadRaceTopTimesRacesForRound()
		{
			// Reads the backing field, so it sees the round the setter has just stored before
			// calling this method.
			if (_raceTopTimesSelectedRound == null)
			{
				RaceTopTimesRacesForRound = new ObservableCollection<ScoringEngine.Race>();
			}
			else
			{
				RaceTopTimesRacesForRound = new ObservableCollection<ScoringEngine.Race>(ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(_raceTopTimesSelectedRound.LID));

				// If the round has no races, the race selection is cleared.
				if (_raceTopTimesRacesForRound.Count > 0)
				{
					RaceTopTimesSelectedRace = _raceTopTimesRacesForRound[0];
				}
				else
				{
					RaceTopTimesSelectedRace = null;
				}
			}
		}

		/// <summary>
		/// Follows the same pattern as the race top-times loader, but for the race results picker
		/// and with a different data-manager query, so the two race lists for one round can differ.
		/// </summary>
		private void LoadRaceResultsRacesForRound()
		{
			if (_raceResultsSelectedRound == null)
			{
				RaceResultsRacesForRound = new ObservableCollection<ScoringEngine.Race>();
			}
			else
			{
				RaceResultsRacesForRound = new ObservableCollection<ScoringEngine.Race>(ScoringEngineGlobal.DataManager.GetRacesActiveForEventIsCompleteByRoundLID(_raceResultsSelectedRound.LID));

				if (_raceResultsRacesForRound.Count > 0)
				{
					// With at least one race, the first becomes the selection that
					// ValidateProperty checks before the race results report runs. With none, the
					// null selection makes that check fail.
					RaceResultsSelectedRace = _raceResultsRacesForRound[0];
				}
				else
				{
					RaceResultsSelectedRace = null;
				}
			}
		}

		#endregion

		#region properties

		#region rounds

		/// <summary>
		/// Gets or sets the rounds at the event.
		/// </summary>
		public ObservableCollection<ScoringEngine.Round> Rounds
		{
			get
			{
				return _rounds;
			}
			set
			{
				if (_rounds != value)
				{
					_rounds = value;
					NotifyPropertyChanged("Rounds");
				}
			}
		}
		/// <summary>
		/// Null until Load runs. Load replaces it with a new collection rather than refilling it,
		/// so the setter's notification is what tells bindings to re-read it.
		/// </summary>
		private ObservableCollection<ScoringEngine.Round> _rounds;

		#endregion rounds

		#region race classes

		/// <summary>
		/// The race classes for the selected event.
		/// </summary>
		public ObservableCollection<ScoringEngine.RaceClass> RaceClasses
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
		/// Once Load has run, element 0 is the "(All)" placeholder with LID 0.
		/// </summary>
		private ObservableCollection<ScoringEngine.RaceClass> _raceClasses;

		#endregion race classes

		#region report access controls

		/// <summary>
		/// Whether the final results drop down option is available.
		/// </summary>
		public bool IsViewFinalResultsAvailable
		{
			// True for any event type other than Heats, and false when no event is selected.
			get
			{
				if (_eventViewModel.SelectedEvent == null)
					return false;

				if (_eventViewModel.SelectedEvent.Type == ScoringEngine.Enums.EventType.Heats)
				{
					return false;
				}

				return true;
			}
		}

		/// <summary>
		/// The final results filter type.
		/// </summary>
		public FinalResultsFilterType FinalResultsFilterType
		{
			get
			{
				return _finalResultsFilterType;
			}
			set
			{
				if (_finalResultsFilterType != value)
				{
					_finalResultsFilterType = value;
					NotifyPropertyChanged("FinalResultsFilterType");
				}
			}
		}
		private FinalResultsFilterType _finalResultsFilterType;

		/// <summary>
		/// Whether the report final results to CalneVo drop down option is available.
		/// </summary>
		public bool IsReportFinalResultsToCalneVoVisible
		{
			get
			{
				if (_eventViewModel.SelectedEvent == null)
					return false;

				// Shown only for events linked to a CalneVo race ID.
				if (_eventViewModel.SelectedEvent.CalneVoRaceID.HasValue == false)
					return false;

				return true;
			}
		}

		/// <summary>
		/// Whether the main round result drop down option is available.
		/// </summary>
		public bool IsViewMainRoundResultsAvailable
		{
			// Only aggregate race time events offer the main round results report.
			get
			{
				if (_eventViewModel.SelectedEvent == null)
					return false;

				// Check the event type before running
				if (_eventViewModel.SelectedEvent.Type != ScoringEngine.Enums.EventType.AggregateRaceTime)
					return false;

				return true;
			}
		}

		/// <summary>
		/// The main round result generate type.
		/// </summary>
		public MainRoundResultGenerateType MainRoundResultGenerateType
		{
			get
			{
				return _mainRoundResultGenerateType;
			}
			set
			{
				if (_mainRoundResultGenerateType != value)
				{
					_mainRoundResultGenerateType = value;
					NotifyPropertyChanged("MainRoundResultGenerateType");
				}
			}
		}
		private MainRoundResultGenerateType _mainRoundResultGenerateType;

		/// <summary>
		/// The main round results round result order type.
		/// </summary>
		public RoundResultOrderType MainRoundResultsRoundResultOrderType
		{
			get
			{
				return _mainRoundResultsRoundResultOrderType;
			}
			set
			{
				if (_mainRoundResultsRoundResultOrderType != value)
				{
					_mainRoundResultsRoundResultOrderType = value;
					NotifyPropertyChanged("MainRoundResultsRoundResultOrderType");
				}
			}
		}
		private RoundResultOrderType _mainRoundResultsRoundResultOrderType;

		/// <summary>
		/// Whether the best qualifier combined classes results drop down option is available.
		/// </summary>
		public bool IsViewBestQualifierCombinedClassesResultsAvailable
		{
			// Only aggregate lap time combined classes events offer this report.
			get
			{
				if (_eventViewModel.SelectedEvent == null)
					return false;

				// Check the event type before running
				if (_eventViewModel.SelectedEvent.Type != ScoringEngine.Enums.EventType.AggregateLapTimeCombinedClasses)
					return false;

				return true;
			}
		}

		/// <summary>
		/// The best qualifier combined classes results best number of rounds.
		/// </summary>
		public long BestQualifierCombinedClassesResultsBestNumberOfRounds
		{
			get
			{
				return _bestQualifierCombinedClassesResultsBestNumberOfRounds;
			}
			// The setter has no range check. Out-of-range values are caught by ValidateProperty,
			// through the binding or when the command runs.
			set
			{
				if (_bestQualifierCombinedClassesResultsBestNumberOfRounds != value)
				{
					_bestQualifierCombinedClassesResultsBestNumberOfRounds = value;
					NotifyPropertyChanged("BestQualifierCombinedClassesResultsBestNumberOfRounds");
				}
			}
		}
		private long _bestQualifierCombinedClassesResultsBestNumberOfRounds;

		/// <summary>
		/// The best qualifier combined classes results best total number of rounds.
		/// </summary>
		public long BestQualifierCombinedClassesResultsBestTotalNumberOfRounds
		{
			get
			{
				return _bestQualifierCombinedClassesResultsBestTotalNumberOfRounds;
			}
			// Upper limit of rounds the report considers. ValidateProperty requires it to be at
			// least 1, at least the best-of count and at most the qualifying round count.
			set
			{
				if (_bestQualifierCombinedClassesResultsBestTotalNumberOfRounds != value)
				{
					_bestQualifierCombinedClassesResultsBestTotalNumberOfRounds = value;
					NotifyPropertyChanged("BestQualifierCombinedClassesResultsBestTotalNumberOfRounds");
				}
			}
		}
		private long _bestQualifierCombinedClassesResultsBestTotalNumberOfRounds;

		/// <summary>
		/// The selected race class for the sponsor sheets.
		/// </summary>
		public ScoringEngine.RaceClass SponsorSheetsSelectedRaceClass
		{
			get
			{
				return _sponsorSheetsSelectedRaceClass;
			}
			set
			{
				// The sponsor sheets command sends a null class ID when this holds the LID 0
				// placeholder.
				if (_sponsorSheetsSelectedRaceClass != value)
				{
					_sponsorSheetsSelectedRaceClass = value;
					NotifyPropertyChanged("SponsorSheetsSelectedRaceClass");
				}
			}
		}
		private ScoringEngine.RaceClass _sponsorSheetsSelectedRaceClass;

		/// <summary>
		/// The selected round.
		/// </summary>
		public ScoringEngine.Round LineupSponsorSheetsSelectedRound
		{
			get
			{
				return _lineupSponsorSheetsSelectedRound;
			}
			set
			{
				if (_lineupSponsorSheetsSelectedRound != value)
				{
					_lineupSponsorSheetsSelectedRound = value;
					NotifyPropertyChanged("LineupSponsorSheetsSelectedRound");
				}
			}
		}
		private ScoringEngine.Round _lineupSponsorSheetsSelectedRound;

		/// <summary>
		/// The lineup sponsor sheet order type.
		/// </summary>
		public LineupSponsorSheetOrderType LineupSponsorSheetOrderType
		{
			get
			{
				return _lineupSponsorSheetOrderType;
			}
			set
			{
				if (_lineupSponsorSheetOrderType != value)
				{
					_lineupSponsorSheetOrderType = value;
					NotifyPropertyChanged("LineupSponsorSheetOrderType");
				}
			}
		}
		private LineupSponsorSheetOrderType _lineupSponsorSheetOrderType;

		/// <summary>
		/// Whether the lineup contingencies drop down option is available.
		/// </summary>
		public bool IsLineupContingenciesVisible
		{
			// Evaluated on every read and queries the data manager for contingency programs each
			// time.
			get
			{
				if (_eventViewModel.SelectedEvent == null)
					return false;

				// Requires an online registration event ID, because contingency programs are
				// looked up by that ID. An event that has an ID but no programs still hides the
				// option.
				if (_eventViewModel.SelectedEvent.OnlineRegistrationEventID.HasValue == false)
					return false;

				if (ScoringEngineGlobal.DataManager.GetEventContingencyProgramsByOnlineRegistrationEventID(_eventViewModel.SelectedEvent.OnlineRegistrationEventID.Value).Count == 0)
					return false;

				return true;
			}
		}

		/// <summary>
		/// The selected round.
		/// </summary>
		public ScoringEngine.Round LineupContingenciesSelectedRound
		{
			get
			{
				return _lineupContingenciesSelectedRound;
			}
			set
			{
				if (_lineupContingenciesSelectedRound != value)
				{
					_lineupContingenciesSelectedRound = value;
					NotifyPropertyChanged("LineupContingenciesSelectedRound");
				}
			}
		}
		private ScoringEngine.Round _lineupContingenciesSelectedRound;

		/// <summary>
		/// The selected round.
		/// </summary>
		public ScoringEngine.Round ScoreSheetsSelectedRound
		{
			get
			{
				return _scoreSheetsSelectedRound;
			}
			set
			{
				if (_scoreSheetsSelectedRound != value)
				{
					_scoreSheetsSelectedRound = value;
					NotifyPropertyChanged("ScoreSheetsSelectedRound");
				}
			}
		}
		private ScoringEngine.Round _scoreSheetsSelectedRound;

		/// <summary>
		/// Whether the blank score sheet option is available.
		/// </summary>
		public bool IsManualScoringVisible
		{
			get
			{
				// Depends only on the plan type, not on the selected event.
				return PlanTypeHelper.IsManualScoringReportsAvailable();
			}
		}

		/// <summary>
		/// Whether the leaderboard drop down option is available.
		/// </summary>
		public bool IsLeaderboardVisible
		{
			// Only the three aggregate event types show the leaderboard. Heats and any other type
			// hide it.
			get
			{
				if (_eventViewModel.SelectedEvent == null)
					return false;

				// Check the event type before running
				switch (_eventViewModel.SelectedEvent.Type)
				{
					case ScoringEngine.Enums.EventType.AggregateLapTime:
						return true;

					case ScoringEngine.Enums.EventType.AggregateRaceTime:
						return true;

					case ScoringEngine.Enums.EventType.AggregateLapTimeCombinedClasses:
						return true;

					case ScoringEngine.Enums.EventType.Heats:
						return false;

					default:
						return false;
				}
			}
		}

		/// <summary>
		/// The type display of the leaderboard based on the main seeding type.
		/// </summary>
		public string LeaderboardTypeDisplay
		{
			get
			{
				// Reads the global selected event and returns an empty string without one. This
				// text also prefixes the leaderboard error titles and validation messages.
				if (ScoringEngineGlobal.SelectedEvent == null)
					return string.Empty;

				return DisplayHelper.MainSeedingTypeDisplay(ScoringEngineGlobal.SelectedEvent.MainSeedingType);
			}
		}

		/// <summary>
		/// The leaderboard best of number of rounds.
		/// </summary>
		public long LeaderboardBestNumberOfRounds
		{
			get
			{
				return _leaderboardBestNumberOfRounds;
			}
			set
			{
				// Like the other round-count inputs, any long is accepted here; limits are applied
				// in ValidateProperty.
				if (_leaderboardBestNumberOfRounds != value)
				{
					_leaderboardBestNumberOfRounds = value;
					NotifyPropertyChanged("LeaderboardBestNumberOfRounds");
				}
			}
		}
		private long _leaderboardBestNumberOfRounds;

		/// <summary>
		/// The leaderboard best total number of rounds.
		/// </summary>
		public long LeaderboardBestTotalNumberOfRounds
		{
			get
			{
				return _leaderboardBestTotalNumberOfRounds;
			}
			set
			{
				if (_leaderboardBestTotalNumberOfRounds != value)
				{
					_leaderboardBestTotalNumberOfRounds = value;
					NotifyPropertyChanged("LeaderboardBestTotalNumberOfRounds");
				}
			}
		}
		private long _leaderboardBestTotalNumberOfRounds;

		/// <summary>
		/// The leaderboard round type.
		/// </summary>
		public RoundType LeaderboardRoundType
		{
			get
			{
				return _leaderboardRoundType;
			}
			// Switching round type resets both leaderboard counts to the number of active rounds
			// of the new type. With 4 practice, 2 seeding and 6 qualifying rounds, choosing
			// Seeding sets the total and the best-of to 2, which means best 2 of 2.
			set
			{
				if (_leaderboardRoundType != value)
				{
					_leaderboardRoundType = value;
					NotifyPropertyChanged("LeaderboardRoundType");
					// Round types other than practice, seeding and qualifier leave both counts
					// unchanged. ValidateProperty then applies only its 1-or-greater check and its
					// best-versus-total check.
					if (_leaderboardRoundType == RoundType.Practice)
					{
						LeaderboardBestTotalNumberOfRounds = _actualTotalNumberOfPracticeRounds;
						LeaderboardBestNumberOfRounds = _actualTotalNumberOfPracticeRounds;
					}
					else if (_leaderboardRoundType == RoundType.Seeding)
					{
						LeaderboardBestTotalNumberOfRounds = _actualTotalNumberOfSeedingRounds;
						LeaderboardBestNumberOfRounds = _actualTotalNumberOfSeedingRounds;
					}
					else if (_leaderboardRoundType == RoundType.Qualifier)
					{
						LeaderboardBestTotalNumberOfRounds = _actualTotalNumberOfQualifyingRounds;
						LeaderboardBestNumberOfRounds = _actualTotalNumberOfQualifyingRounds;
					}
				}
			}
		}
		private RoundType _leaderboardRoundType;

		/// <summary>
		/// The leaderboard selected race class.
		/// </summary>
		public ScoringEngine.RaceClass LeaderboardSelectedRaceClass
		{
			get
			{
				return _leaderboardSelectedRaceClass;
			}
			set
			{
				if (_leaderboardSelectedRaceClass != value)
				{
					_leaderboardSelectedRaceClass = value;
					NotifyPropertyChanged("LeaderboardSelectedRaceClass");
				}
			}
		}
		private ScoringEngine.RaceClass _leaderboardSelectedRaceClass;

		/// <summary>
		/// The selected round.
		/// </summary>
		public ScoringEngine.Round RoundResultsSelectedRound
		{
			get
			{
				return _roundResultsSelectedRound;
			}
			set
			{
				if (_roundResultsSelectedRound != value)
				{
					_roundResultsSelectedRound = value;
					NotifyPropertyChanged("RoundResultsSelectedRound");
				}
			}
		}
		private ScoringEngine.Round _roundResultsSelectedRound;

		/// <summary>
		/// The round results round result order type.
		/// </summary>
		public RoundResultOrderType RoundResultsRoundResultOrderType
		{
			get
			{
				return _roundResultsRoundResultOrderType;
			}
			set
			{
				if (_roundResultsRoundResultOrderType != value)
				{
					_roundResultsRoundResultOrderType = value;
					NotifyPropertyChanged("RoundResultsRoundResultOrderType");
				}
			}
		}
		private RoundResultOrderType _roundResultsRoundResultOrderType;

		/// <summary>
		/// The top race entry times sort type for the event.
		/// </summary>
		public TopRaceEntryTimesSortType EventTopRaceEntryTimesSortType
		{
			get
			{
				return _eventTopRaceEntryTimesSortType;
			}
			set
			{
				if (_eventTopRaceEntryTimesSortType != value)
				{
					_eventTopRaceEntryTimesSortType = value;
					NotifyPropertyChanged("EventTopRaceEntryTimesSortType");
				}
			}
		}
		private TopRaceEntryTimesSortType _eventTopRaceEntryTimesSortType;

		/// <summary>
		/// The event top times selected race class.
		/// </summary>
		public ScoringEngine.RaceClass EventTopTimesSelectedRaceClass
		{
			get
			{
				return _eventTopTimesSelectedRaceClass;
			}
			set
			{
				if (_eventTopTimesSelectedRaceClass != value)
				{
					_eventTopTimesSelectedRaceClass = value;
					NotifyPropertyChanged("EventTopTimesSelectedRaceClass");
				}
			}
		}
		private ScoringEngine.RaceClass _eventTopTimesSelectedRaceClass;

		/// <summary>
		/// The top race entry times sort type for the round type.
		/// </summary>
		public TopRaceEntryTimesSortType RoundTypeTopRaceEntryTimesSortType
		{
			get
			{
				return _roundTypeTopRaceEntryTimesSortType;
			}
			set
			{
				if (_roundTypeTopRaceEntryTimesSortType != value)
				{
					_roundTypeTopRaceEntryTimesSortType = value;
					NotifyPropertyChanged("RoundTypeTopRaceEntryTimesSortType");
				}
			}
		}
		private TopRaceEntryTimesSortType _roundTypeTopRaceEntryTimesSortType;

		/// <summary>
		/// Last number of rounds.
		/// </summary>
		public long RoundTypeTopTimesLastNumberOfRounds
		{
			get
			{
				return _roundTypeTopTimesLastNumberOfRounds;
			}
			// Number of most recent rounds of the selected type that the round-type top-times
			// report covers. ValidateProperty bounds it by the count of that type.
			set
			{
				if (_roundTypeTopTimesLastNumberOfRounds != value)
				{
					_roundTypeTopTimesLastNumberOfRounds = value;
					NotifyPropertyChanged("RoundTypeTopTimesLastNumberOfRounds");
				}
			}
		}
		private long _roundTypeTopTimesLastNumberOfRounds;

		/// <summary>
		/// The round type top times selected round type.
		/// </summary>
		public RoundType RoundTypeTopTimesSelectedRoundType
		{
			get
			{
				return _roundTypeTopTimesSelectedRoundType;
			}
			set
			{
				if (_roundTypeTopTimesSelectedRoundType != value)
				{
					_roundTypeTopTimesSelectedRoundType = value;
					NotifyPropertyChanged("RoundTypeTopTimesSelectedRoundType");
					// Works like the leaderboard setter. Choosing Qualifier with 6 qualifying
					// rounds sets the last-rounds value to 6, covering every round of that type;
					// other round types leave it unchanged.
					if (_roundTypeTopTimesSelectedRoundType == RoundType.Practice)
					{
						RoundTypeTopTimesLastNumberOfRounds = _actualTotalNumberOfPracticeRounds;
					}
					else if (_roundTypeTopTimesSelectedRoundType == RoundType.Seeding)
					{
						RoundTypeTopTimesLastNumberOfRounds = _actualTotalNumberOfSeedingRounds;
					}
					else if (_roundTypeTopTimesSelectedRoundType == RoundType.Qualifier)
					{
						RoundTypeTopTimesLastNumberOfRounds = _actualTotalNumberOfQualifyingRounds;
					}
				}
			}
		}
		private RoundType _roundTypeTopTimesSelectedRoundType;

		/// <summary>
		/// The round type top times selected race class.
		/// </summary>
		public ScoringEngine.RaceClass RoundTypeTopTimesSelectedRaceClass
		{
			get
			{
				return _roundTypeTopTimesSelectedRaceClass;
			}
			set
			{
				if (_roundTypeTopTimesSelectedRaceClass != value)
				{
					_roundTypeTopTimesSelectedRaceClass = value;
					NotifyPropertyChanged("RoundTypeTopTimesSelectedRaceClass");
				}
			}
		}
		private ScoringEngine.RaceClass _roundTypeTopTimesSelectedRaceClass;

		/// <summary>
		/// The top race entry times sort type for the round.
		/// </summary>
		public TopRaceEntryTimesSortType RoundTopRaceEntryTimesSortType
		{
			get
			{
				return _roundTopRaceEntryTimesSortType;
			}
			set
			{
				if (_roundTopRaceEntryTimesSortType != value)
				{
					_roundTopRaceEntryTimesSortType = value;
					NotifyPropertyChanged("RoundTopRaceEntryTimesSortType");
				}
			}
		}
		private TopRaceEntryTimesSortType _roundTopRaceEntryTimesSortType;

		/// <summary>
		/// The round top times selected round.
		/// </summary>
		public ScoringEngine.Round RoundTopTimesSelectedRound
		{
			get
			{
				return _roundTopTimesSelectedRound;
			}
			set
			{
				if (_roundTopTimesSelectedRound != value)
				{
					_roundTopTimesSelectedRound = value;
					NotifyPropertyChanged("RoundTopTimesSelectedRound");
				}
			}
		}
		private ScoringEngine.Round _roundTopTimesSelectedRound;

		/// <summary>
		/// The round top times selected race class.
		/// </summary>
		public ScoringEngine.RaceClass RoundTopTimesSelectedRaceClass
		{
			get
			{
				return _roundTopTimesSelectedRaceClass;
			}
			set
			{
				if (_roundTopTimesSelectedRaceClass != value)
				{
					_roundTopTimesSelectedRaceClass = value;
					NotifyPropertyChanged("RoundTopTimesSelectedRaceClass");
				}
			}
		}
		private ScoringEngine.RaceClass _roundTopTimesSelectedRaceClass;

		/// <summary>
		/// The top race entry times sort type for the race.
		/// </summary>
		public TopRaceEntryTimesSortType RaceTopRaceEntryTimesSortType
		{
			get
			{
				return _raceTopRaceEntryTimesSortType;
			}
			set
			{
				if (_raceTopRaceEntryTimesSortType != value)
				{
					_raceTopRaceEntryTimesSortType = value;
					NotifyPropertyChanged("RaceTopRaceEntryTimesSortType");
				}
			}
		}
		private TopRaceEntryTimesSortType _raceTopRaceEntryTimesSortType;

		/// <summary>
		/// The race top times selected round.
		/// </summary>
		public ScoringEngine.Round RaceTopTimesSelectedRound
		{
			get
			{
				return _raceTopTimesSelectedRound;
			}
			set
			{
				if (_raceTopTimesSelectedRound != value)
				{
					_raceTopTimesSelectedRound = value;
					NotifyPropertyChanged("RaceTopTimesSelectedRound");

					// Reloads the race list for the new round and selects its first race. This
					// runs only when the round actually changes.
					LoadRaceTopTimesRacesForRound();
				}
			}
		}
		private ScoringEngine.Round _raceTopTimesSelectedRound;

		/// <summary>
		/// The races for the selected round in the race top times form.
		/// </summary>
		public ObservableCollection<ScoringEngine.Race> RaceTopTimesRacesForRound
		{
			get
			{
				return _raceTopTimesRacesForRound;
			}
			set
			{
				if (_raceTopTimesRacesForRound != value)
				{
					_raceTopTimesRacesForRound = value;
					NotifyPropertyChanged("RaceTopTimesRacesForRound");
				}
			}
		}
		private ObservableCollection<ScoringEngine.Race> _raceTopTimesRacesForRound;

		/// <summary>
		/// The race top times selected race.
		/// </summary>
		public ScoringEngine.Race RaceTopTimesSelectedRace
		{
			get
			{
				return _raceTopTimesSelectedRace;
			}
			set
			{
				if (_raceTopTimesSelectedRace != value)
				{
					_raceTopTimesSelectedRace = value;
					NotifyPropertyChanged("RaceTopTimesSelectedRace");
				}
			}
		}
		private ScoringEngine.Race _raceTopTimesSelectedRace;

		/// <summary>
		/// The race top times selected race class.
		/// </summary>
		public ScoringEngine.RaceClass RaceTopTimesSelectedRaceClass
		{
			get
			{
				return _raceTopTimesSelectedRaceClass;
			}
			set
			{
				if (_raceTopTimesSelectedRaceClass != value)
				{
					_raceTopTimesSelectedRaceClass = value;
					NotifyPropertyChanged("RaceTopTimesSelectedRaceClass");
				}
			}
		}
		private ScoringEngine.RaceClass _raceTopTimesSelectedRaceClass;

		/// <summary>
		/// The selected round.
		/// </summary>
		public ScoringEngine.Round RaceResultsSelectedRound
		{
			get
			{
				return _raceResultsSelectedRound;
			}
			set
			{
				if (_raceResultsSelectedRound != value)
				{
					_raceResultsSelectedRound = value;
					NotifyPropertyChanged("RaceResultsSelectedRound");

					// The race results form has the same coupling: a new round reloads its race
					// list and picks its first race.
					LoadRaceResultsRacesForRound();
				}
			}
		}
		private ScoringEngine.Round _raceResultsSelectedRound;

		/// <summary>
		/// The races for the selected round in the race results form.
		/// </summary>
		public ObservableCollection<ScoringEngine.Race> RaceResultsRacesForRound
		{
			get
			{
				return _raceResultsRacesForRound;
			}
			set
			{
				if (_raceResultsRacesForRound != value)
				{
					_raceResultsRacesForRound = value;
					NotifyPropertyChanged("RaceResultsRacesForRound");
				}
			}
		}
		private ObservableCollection<ScoringEngine.Race> _raceResultsRacesForRound;

		/// <summary>
		/// The race results selected race.
		/// </summary>
		public ScoringEngine.Race RaceResultsSelectedRace
		{
			get
			{
				return _raceResultsSelectedRace;
			}
			set
			{
				if (_raceResultsSelectedRace != value)
				{
					_raceResultsSelectedRace = value;
					NotifyPropertyChanged("RaceResultsSelectedRace");
				}
			}
		}
		private ScoringEngine.Race _raceResultsSelectedRace;

		#endregion report access controls

		#endregion properties

		#region commands

		#region view final results command

		/// <summary>
		/// The view final results command.
		/// </summary>
		public ICommand ViewFinalResultsCommand
		{
			// The command is created on first read and its handler is attached once. Later reads
			// return the same instance, so the handler never runs twice per execution. The other
			// report commands follow the same pattern.
			get
			{
				if (_viewFinalResultsCommand == null)
				{
					_viewFinalResultsCommand = new CommandStub();
					_viewFinalResultsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewFinalResultsCommand_OnExecuting);
				}

				return _viewFinalResultsCommand;
			}
		}
		private CommandStub _viewFinalResultsCommand;

		/// <summary>
		/// The view final results command on executing event.
		/// </summary>
		/// <param name="parameter"></param>
		private void viewFinalResultsCommand_OnExecuting(object parameter)
		{
			// With no global event selected, the command does nothing and shows no message.
			if (ScoringEngineGlobal.SelectedEvent == null)
				return;

			// Update the is complete for the event
			ScoringEngineGlobal.SelectedEvent.IsComplete = EventHelper.UpdateEventCheckIsComplete(ScoringEngineGlobal.SelectedEvent.LID);

			// Check the event completion
			if (ScoringEngineGlobal.SelectedEvent.IsComplete == false)
			{
				// Detail appended to the error text. It stays empty when no active round is
				// incomplete or when building it throws, which leaves only the general sentence.
				string message = string.Empty;

				try
				{
					var races = ScoringEngineGlobal.DataManager.GetRacesActiveForEvent(ScoringEngineGlobal.SelectedEvent.LID);
					// Only incomplete races are kept, ordered by round and then by race order
					// number, so each round's races appear in running order.
					races = races.Where(x => x.IsComplete == false).OrderBy(x => x.RoundLID).ThenBy(x => x.OrderNumber).ToList();

					var rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID);
					// Incomplete active rounds, in order-number order, drive the listing below.
					rounds = rounds.Where(x => x.IsComplete == false).ToList();

					if (rounds.Count > 0)
					{
						// The leading spaces separate this sentence from the fixed text it is
						// appended to in the dialog.
						message += "  Complete or remove the following rounds/races:" + Environment.NewLine + Environment.NewLine;
					}

					// Caps the listing at five entries. Round A with three incomplete races, round
					// B with none and round C with two give A Race 1, A Race 2, A Race 3, B and C
					// Race 1. "and more..." is added as soon as the fifth entry is written.
					var messageCount = 0;
					foreach (var round in rounds)
					{
						var racesForRound = races.Where(x => x.RoundLID == round.LID).ToList();
						// A round that is incomplete but has no incomplete active races is listed
						// on its own, so the user still sees which round blocks the final results.
						if (racesForRound.Count == 0)
						{
							message += string.Format("{0}" + Environment.NewLine, DisplayHelper.RoundLetterTypeOrderNumberDisplay(round));
							messageCount++;

							if (messageCount >= 5)
							{
								message += "and more...";
								break;
							}
						}
						else
						{
							// Each incomplete race of the round gets its own line, labelled with
							// the round display and the race's order number.
							foreach (var race in racesForRound)
							{
								message += string.Format("{0} Race {1}" + Environment.NewLine, DisplayHelper.RoundLetterTypeOrderNumberDisplay(round), race.OrderNumber);

								messageCount++;
								if (messageCount >= 5)
								{
									message += "and more...";
									// This break only leaves the race loop; the check after the
									// loop stops the round loop as well.
									break;
								}
							}
						}

						if (messageCount >= 5)
							break;
					}

				}
				catch (Exception ex)
				{
					// A failure while building the detail is logged and sent. The dialog below
					// still appears with whatever text was built so far.
					Logger.LogAndSend("viewFinalResultsCommand_OnExecuting Error", ex.ToString(), "ErrorLog.txt");
				}

				// Shown whenever the event is incomplete, with or without the detail list.
				ScoringEngineGlobal.ShowErrorMessage("View Final Results", "The event is not yet complete.  The final results can not be determined." + message);
			}
			else
			{
				// Only a complete event reaches this point. Its final results are queued for the
				// cloud before the report is displayed with the chosen filter type.
				CloudHelper.QueueFinalResults(ScoringEngineGlobal.SelectedEvent.LID);
				ScoringEngineGlobal.ReportViewModel.DisplayFinalResultsReport(ScoringEngineGlobal.SelectedEvent.LID, _finalResultsFilterType);
			}
		}

		#endregion view final results command

		#region report final results to calneVo command

		/// <summary>
		/// The report final results to calneVo command.
		/// </summary>
		public ICommand ReportFinalResultsToCalneVoCommand
		{
			get
			{
				if (_reportFinalResultsToCalneVoCommand == null)
				{
					_reportFinalResultsToCalneVoCommand = new CommandStub();
					_reportFinalResultsToCalneVoCommand.OnExecuting += new CommandStub.ExecutingEventHandler(reportFinalResultsToCalneVoCommand_OnExecuting);
				}

				return _reportFinalResultsToCalneVoCommand;
			}
		}
		private CommandStub _reportFinalResultsToCalneVoCommand;

		/// <summary>
		/// The report final results to calneVo command on executing event.
		/// </summary>
		/// <param name="parameter"></param>
		private void reportFinalResultsToCalneVoCommand_OnExecuting(object parameter)
		{
			// Make sure the API key is valid
			if (ScoringEngineGlobal.CalneVoWorker?.IsAPIKeyVerified == false)
			{
				ScoringEngineGlobal.ShowErrorMessage("Report Final Results to CalneVo", "You have not provided a valid CalneVo API Key.");
				return;
			}

			// Reporting is refused while any CalneVo sync items are still queued, so final results
			// are not sent ahead of earlier updates.
			if (CalneVoHelper.GetCalneVoSyncsLeft() > 0)
			{
				ScoringEngineGlobal.ShowErrorMessage("Report Final Results to CalneVo", "Unable to report final results.  Please wait until all CalneVo queued up items are synced and then try again.");
				return;
			}

			// The event check comes after the CalneVo checks, so an API key or queue problem is
			// reported even when no event is selected.
			if (ScoringEngineGlobal.SelectedEvent == null)
				return;

			// Uses the completion flag stored on the event rather than recomputing it. In this
			// class, the view final results command is what refreshes that flag.
			if (ScoringEngineGlobal.SelectedEvent.IsComplete == false)
			{
				ScoringEngineGlobal.ShowErrorMessage("Report Final Results to CalneVo", "The event is not yet complete.  Final results can not be sent back to CalneVo.");
			}
			else
			{
				// Make sure the API key is valid
				if (ScoringEngineGlobal.CalneVoWorker?.IsAPIKeyVerified == false)
				{
					ScoringEngineGlobal.ShowErrorMessage("Report Final Results to CalneVo", "You have not provided a valid CalneVo API Key.");
					return;
				}

				// Reporting is handed to the helper by event ID, and no result is checked here.
				CalneVoHelper.ReportFinalResults(ScoringEngineGlobal.SelectedEvent.LID);
			}
		}

		#endregion report final results to calneVo command

		#region view main round results command

		/// <summary>
		/// The view main round results command.
		/// </summary>
		public ICommand ViewMainRoundResultsCommand
		{
			get
			{
				if (_viewMainRoundResultsCommand == null)
				{
					_viewMainRoundResultsCommand = new CommandStub();
					_viewMainRoundResultsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewMainRoundResultsCommand_OnExecuting);
				}

				return _viewMainRoundResultsCommand;
			}
		}
		private CommandStub _viewMainRoundResultsCommand;

		/// <summary>
		/// The view main round results command on executing event.
		/// </summary>
		/// <param name="parameter"></param>
		private void viewMainRoundResultsCommand_OnExecuting(object parameter)
		{
			// Requires both a global event and a global selected round. If either is missing, the
			// same message is shown as when the event has no main round.
			if (ScoringEngineGlobal.SelectedEvent != null && ScoringEngineGlobal.SelectedRound != null)
			{
				// Gets the main rounds of the event in order-number order. The report runs only
				// when exactly one main round exists.
				var rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveForEventByRoundTypeByOrderNumber(ScoringEngineGlobal.SelectedEvent.LID, RoundType.Main);

				if (rounds.Count == 0)
				{
					// The main round name comes from ScoringEngineGlobal; it is capitalized for
					// the title and lower-cased inside the sentence.
					ScoringEngineGlobal.ShowErrorMessage("View " + DisplayHelper.ApplySmartCapitalization(ScoringEngineGlobal.MainRoundName) + " Round Results", "A " + ScoringEngineGlobal.MainRoundName.ToLower() + " round has not been created for this event.  The event results can not be determined.");
				}
				else if (rounds.Count == 1)
				{
					// Uses the generate type and order type chosen on the main round results form.
					ScoringEngineGlobal.ReportViewModel.DisplayRoundResultReport(ScoringEngineGlobal.SelectedEvent.LID, rounds[0].LID, MainRoundResultGenerateType, MainRoundResultsRoundResultOrderType);
				}
			}
			else
			{
				ScoringEngineGlobal.ShowErrorMessage("View " + DisplayHelper.ApplySmartCapitalization(ScoringEngineGlobal.MainRoundName) + " Round Results", "A " + ScoringEngineGlobal.MainRoundName.ToLower() + " round has not been created for this event.  The event results can not be determined.");
			}
		}

		#endregion view main round results command



		#region view blank score sheet command

		/// <summary>
		/// The view blank score sheet command.
		/// </summary>
		public ICommand ViewBlankScoreSheetCommand
		{
			get
			{
				if (_viewBlankScoreSheetCommand == null)
				{
					_viewBlankScoreSheetCommand = new CommandStub();
					_viewBlankScoreSheetCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewBlankScoreSheetCommand_OnExecuting);
				}

				return _viewBlankScoreSheetCommand;
			}
		}
		private CommandStub _viewBlankScoreSheetCommand;

		/// <summary>
		/// The view blank score sheet command on executing event.
		/// </summary>
		/// <param name="parameter"></param>
		private void viewBlankScoreSheetCommand_OnExecuting(object parameter)
		{
			// The blank variant passes no round and no class and sets the final flag. The score
			// sheets command instead passes the chosen round and false.
			ScoringEngineGlobal.ReportViewModel.DisplayEventScoreSheetReport(ScoringEngineGlobal.SelectedEvent.LID, null, null, true);
		}

		#endregion view blank score sheet command

		#region view score sheets command

		/// <summary>
		/// The view score sheets command.
		/// </summary>
		public ICommand ViewScoreSheetsCommand
		{
			get
			{
				if (_viewScoreSheetsCommand == null)
				{
					_viewScoreSheetsCommand = new CommandStub();
					_viewScoreSheetsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewScoreSheetsCommand_OnExecuting);
				}

				return _viewScoreSheetsCommand;
			}
		}
		private CommandStub _viewScoreSheetsCommand;

		/// <summary>
		/// The view score sheets command on executing event.
		/// </summary>
		/// <param name="parameter"></param>
		private void viewScoreSheetsCommand_OnExecuting(object parameter)
		{
			// On failure, validation runs twice: once to test and once to get the dialog text. The
			// round's LID is read only after the check has ensured a round is selected.
			if (ValidateProperty("ScoreSheetsSelectedRound") != string.Empty)
			{
				ScoringEngineGlobal.ShowErrorMessage("View Score Sheets", ValidateProperty("ScoreSheetsSelectedRound"));
				return;
			}

			ScoringEngineGlobal.ReportViewModel.DisplayEventScoreSheetReport(ScoringEngineGlobal.SelectedEvent.LID, _scoreSheetsSelectedRound.LID, null, false);
		}

		#endregion view score sheets command

		#region view best qualifier combined classes results

		/// <summary>
		/// The view best qualifier combined classes results command.
		/// </summary>
		public ICommand ViewBestQualifierCombinedClassesResultsCommand
		{
			get
			{
				if (_viewBestQualifierCombinedClassesResultsCommand == null)
				{
					_viewBestQualifierCombinedClassesResultsCommand = new CommandStub();
					_viewBestQualifierCombinedClassesResultsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewBestQualifierCombinedClassesResultsCommand_OnExecuting);
				}

				return _viewBestQualifierCombinedClassesResultsCommand;
			}
		}
		private CommandStub _viewBestQualifierCombinedClassesResultsCommand;

		/// <summary>
		/// The view best qualifier combined classes command on executing event.
		/// </summary>
		/// <param name="parameter"></param>
		private void viewBestQualifierCombinedClassesResultsCommand_OnExecuting(object parameter)
		{
			// Both round counts are checked in turn, and only the first failing one is reported.
			if (ValidateProperty("BestQualifierCombinedClassesResultsBestNumberOfRounds") != string.Empty)
			{
				ScoringEngineGlobal.ShowErrorMessage("View Best Qualifier Combined Classes Results", ValidateProperty("BestQualifierCombinedClassesResultsBestNumberOfRounds"));
				return;
			}

			if (ValidateProperty("BestQualifierCombinedClassesResultsBestTotalNumberOfRounds") != string.Empty)
			{
				ScoringEngineGlobal.ShowErrorMessage("View Best Qualifier Combined Classes Results", ValidateProperty("BestQualifierCombinedClassesResultsBestTotalNumberOfRounds"));
				return;
			}

			// The tie-breaker rule is read from the global event at the moment the command runs
			// and is passed with the best-of count and the total.
			ScoringEngineGlobal.ReportViewModel.DisplayBestQualifierCombinedClassesResultsReport(ScoringEngineGlobal.SelectedEvent.LID, _bestQualifierCombinedClassesResultsBestNumberOfRounds, _bestQualifierCombinedClassesResultsBestTotalNumberOfRounds, ScoringEngineGlobal.SelectedEvent.CombinedClassesTieBreakerRule);
		}

		#endregion view best qualifier combined classes results

		#region view sponsor sheets command

		/// <summary>
		/// The view sponsor sheets command.
		/// </summary>
		public ICommand ViewSponsorSheetsCommand
		{
			get
			{
				if (_viewSponsorSheetsCommand == null)
				{
					_viewSponsorSheetsCommand = new CommandStub();
					_viewSponsorSheetsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewSponsorSheetsCommand_OnExecuting);
				}

				return _viewSponsorSheetsCommand;
			}
		}
		private CommandStub _viewSponsorSheetsCommand;

		/// <summary>
		/// The view sponsor sheets command on executing event.
		/// </summary>
		/// <param name="parameter"></param>
		private void viewSponsorSheetsCommand_OnExecuting(object parameter)
		{
			// Runs without validation. Load defaults the class picker to the placeholder, whose
			// LID 0 is sent as a null class ID.
			ScoringEngineGlobal.ReportViewModel.DisplayEventSponsorSheetReport(ScoringEngineGlobal.SelectedEvent.LID, false, _sponsorSheetsSelectedRaceClass.LID != 0 ? _sponsorSheetsSelectedRaceClass.LID : (long?)null);
		}

		#endregion view sponsor sheets command

		#region view blank sponsor sheets command

		/// <summary>
		/// The view blank sponsor sheets command.
		/// </summary>
		public ICommand ViewBlankSponsorSheetCommand
		{
			get
			{
				if (_viewBlankSponsorSheetCommand == null)
				{
					_viewBlankSponsorSheetCommand = new CommandStub();
					_viewBlankSponsorSheetCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewBlankSponsorSheetCommand_OnExecuting);
				}

				return _viewBlankSponsorSheetCommand;
			}
		}
		private CommandStub _viewBlankSponsorSheetCommand;

		/// <summary>
		/// The view blank sponsor sheets command on executing event.
		/// </summary>
		/// <param name="parameter"></param>
		private void viewBlankSponsorSheetCommand_OnExecuting(object parameter)
		{
			// Blank sponsor sheets pass true and no class ID, while the filled sheets pass false
			// and the chosen class.
			ScoringEngineGlobal.ReportViewModel.DisplayEventSponsorSheetReport(ScoringEngineGlobal.SelectedEvent.LID, true, null);
		}

		#endregion view blank sponsor sheets command

		#region view lineup sponsor sheets command

		/// <summary>
		/// The view lineup sponsor sheet command.
		/// </summary>
		public ICommand ViewLineupSponsorSheetCommand
		{
			get
			{
				if (_viewLineupSponsorSheetCommand == null)
				{
					_viewLineupSponsorSheetCommand = new CommandStub();
					_viewLineupSponsorSheetCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewLineupSponsorSheetCommand_OnExecuting);
				}

				return _viewLineupSponsorSheetCommand;
			}
		}
		private CommandStub _viewLineupSponsorSheetCommand;

		/// <summary>
		/// The view lineup sponsor sheet command on executing event.
		/// </summary>
		/// <param name="parameter"></param>
		private void viewLineupSponsorSheetCommand_OnExecuting(object parameter)
		{
			if (ValidateProperty("LineupSponsorSheetsSelectedRound") != string.Empty)
			{
				ScoringEngineGlobal.ShowErrorMessage("View Lineup Sponsor Sheets", ValidateProperty("LineupSponsorSheetsSelectedRound"));
				return;
			}

			// Passes the chosen round and sheet order; the round is non-null because validation
			// ran first.
			ScoringEngineGlobal.ReportViewModel.DisplayLineupSponsorSheetsReport(ScoringEngineGlobal.SelectedEvent.LID, _lineupSponsorSheetsSelectedRound.LID, _lineupSponsorSheetOrderType);
		}

		#endregion view lineup sponsor sheets command

		#region view lineup contingencies command

		/// <summary>
		/// The view lineup contingencies command.
		/// </summary>
		public ICommand ViewLineupContingenciesCommand
		{
			get
			{
				if (_viewLineupContingenciesCommand == null)
				{
					_viewLineupContingenciesCommand = new CommandStub();
					_viewLineupContingenciesCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewLineupContingenciesCommand_OnExecuting);
				}

				return _viewLineupContingenciesCommand;
			}
		}
		private CommandStub _viewLineupContingenciesCommand;

		/// <summary>
		/// The view lineup contingencies command on executing event.
		/// </summary>
		/// <param name="parameter"></param>
		private void viewLineupContingenciesCommand_OnExecuting(object parameter)
		{
			if (ValidateProperty("LineupContingenciesSelectedRound") != string.Empty)
			{
				ScoringEngineGlobal.ShowErrorMessage("View Lineup Contingencies", ValidateProperty("LineupContingenciesSelectedRound"));
				return;
			}

			// This form always passes null as the third argument.
			ScoringEngineGlobal.ReportViewModel.DisplayLineupContingencyReport(ScoringEngineGlobal.SelectedEvent.LID, _lineupContingenciesSelectedRound.LID, null);
		}

		#endregion view lineup contingencies command

		#region view leaderboard command

		/// <summary>
		/// The view leaderboard command.
		/// </summary>
		public ICommand ViewLeaderboardCommand
		{
			get
			{
				if (_viewLeaderboardCommand == null)
				{
					_viewLeaderboardCommand = new CommandStub();
					_viewLeaderboardCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewLeaderboardCommand_OnExecuting);
				}

				return _viewLeaderboardCommand;
			}
		}
		private CommandStub _viewLeaderboardCommand;

		/// <summary>
		/// The view leaderboard command on executing event.
		/// </summary>
		/// <param name="parameter"></param>
		private void viewLeaderboardCommand_OnExecuting(object parameter)
		{
			// The best-of count is checked before the total, so when both are wrong only the
			// best-of message is shown. The dialog title uses the leaderboard type text.
			if (ValidateProperty("LeaderboardBestNumberOfRounds") != string.Empty)
			{
				ScoringEngineGlobal.ShowErrorMessage("View " + LeaderboardTypeDisplay, ValidateProperty("LeaderboardBestNumberOfRounds"));
				return;
			}

			if (ValidateProperty("LeaderboardBestTotalNumberOfRounds") != string.Empty)
			{
				ScoringEngineGlobal.ShowErrorMessage("View " + LeaderboardTypeDisplay, ValidateProperty("LeaderboardBestTotalNumberOfRounds"));
				return;
			}

			// Best 3 of 5 qualifier rounds for all classes sends a null class, 3, 5 and Qualifier.
			ScoringEngineGlobal.ReportViewModel.DisplayLeaderboardReport(ScoringEngineGlobal.SelectedEvent.LID, _leaderboardSelectedRaceClass.LID != 0 ? _leaderboardSelectedRaceClass.LID : (long?)null, _leaderboardBestNumberOfRounds, _leaderboardBestTotalNumberOfRounds, _leaderboardRoundType);
		}

		#endregion view leaderboard command

		#region view event top times command

		/// <summary>
		/// The view event top times command.
		/// </summary>
		public ICommand ViewEventTopTimesCommand
		{
			get
			{
				if (_viewEventTopTimesCommand == null)
				{
					_viewEventTopTimesCommand = new CommandStub();
					_viewEventTopTimesCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewEventTopTimesCommand_OnExecuting);
				}

				return _viewEventTopTimesCommand;
			}
		}
		private CommandStub _viewEventTopTimesCommand;

		/// <summary>
		/// The view event top times command on executing event.
		/// </summary>
		/// <param name="parameter"></param>
		private void viewEventTopTimesCommand_OnExecuting(object parameter)
		{
			// Runs without validation; the event-wide report takes only a class filter and a sort
			// order.
			ScoringEngineGlobal.ReportViewModel.DisplayEventTopTimesReport(ScoringEngineGlobal.SelectedEvent.LID, _eventTopTimesSelectedRaceClass.LID != 0 ? _eventTopTimesSelectedRaceClass.LID : (long?)null, _eventTopRaceEntryTimesSortType);
		}

		#endregion view event top times command

		#region view round type top times command

		/// <summary>
		/// The view round type top times command.
		/// </summary>
		public ICommand ViewRoundTypeTopTimesCommand
		{
			get
			{
				if (_viewRoundTypeTopTimesCommand == null)
				{
					_viewRoundTypeTopTimesCommand = new CommandStub();
					_viewRoundTypeTopTimesCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewRoundTypeTopTimesCommand_OnExecuting);
				}

				return _viewRoundTypeTopTimesCommand;
			}
		}
		private CommandStub _viewRoundTypeTopTimesCommand;

		/// <summary>
		/// The view round type top times command on executing event.
		/// </summary>
		/// <param name="parameter"></param>
		private void viewRoundTypeTopTimesCommand_OnExecuting(object parameter)
		{
			// Only the round count is validated; the round type and class are passed as chosen.
			if (ValidateProperty("RoundTypeTopTimesLastNumberOfRounds") != string.Empty)
			{
				ScoringEngineGlobal.ShowErrorMessage("View Round Type Top Times", ValidateProperty("RoundTypeTopTimesLastNumberOfRounds"));
				return;
			}

			ScoringEngineGlobal.ReportViewModel.DisplayRoundTypeTopTimesReport(ScoringEngineGlobal.SelectedEvent.LID, _roundTypeTopTimesLastNumberOfRounds, _roundTypeTopTimesSelectedRoundType, _roundTypeTopTimesSelectedRaceClass.LID != 0 ? _roundTypeTopTimesSelectedRaceClass.LID : (long?)null, _roundTypeTopRaceEntryTimesSortType);
		}

		#endregion view round type top times command

		#region view round top times command

		/// <summary>
		/// The view round top times command.
		/// </summary>
		public ICommand ViewRoundTopTimesCommand
		{
			get
			{
				if (_viewRoundTopTimesCommand == null)
				{
					_viewRoundTopTimesCommand = new CommandStub();
					_viewRoundTopTimesCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewRoundTopTimesCommand_OnExecuting);
				}

				return _viewRoundTopTimesCommand;
			}
		}
		private CommandStub _viewRoundTopTimesCommand;

		/// <summary>
		/// The view round top times command on executing event.
		/// </summary>
		/// <param name="parameter"></param>
		private void viewRoundTopTimesCommand_OnExecuting(object parameter)
		{
			if (ValidateProperty("RoundTopTimesSelectedRound") != string.Empty)
			{
				ScoringEngineGlobal.ShowErrorMessage("View Round Top Times", ValidateProperty("RoundTopTimesSelectedRound"));
				return;
			}

			// The class filter and sort order are passed with the chosen round; only the round is
			// validated.
			ScoringEngineGlobal.ReportViewModel.DisplayRoundTopTimesReport(ScoringEngineGlobal.SelectedEvent.LID, _roundTopTimesSelectedRound.LID, _roundTopTimesSelectedRaceClass.LID != 0 ? _roundTopTimesSelectedRaceClass.LID : (long?)null, _roundTopRaceEntryTimesSortType);
		}

		#endregion view round top times command

		#region view race top times command

		/// <summary>
		/// The view race top times command.
		/// </summary>
		public ICommand ViewRaceTopTimesCommand
		{
			get
			{
				if (_viewRaceTopTimesCommand == null)
				{
					_viewRaceTopTimesCommand = new CommandStub();
					_viewRaceTopTimesCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewRaceTopTimesCommand_OnExecuting);
				}

				return _viewRaceTopTimesCommand;
			}
		}
		private CommandStub _viewRaceTopTimesCommand;

		/// <summary>
		/// The view race top times command on executing event.
		/// </summary>
		/// <param name="parameter"></param>
		private void viewRaceTopTimesCommand_OnExecuting(object parameter)
		{
			// The round is checked before the race, because the race list is loaded from the
			// selected round.
			if (ValidateProperty("RaceTopTimesSelectedRound") != string.Empty)
			{
				ScoringEngineGlobal.ShowErrorMessage("View Race Top Times", ValidateProperty("RaceTopTimesSelectedRound"));
				return;
			}

			if (ValidateProperty("RaceTopTimesSelectedRace") != string.Empty)
			{
				ScoringEngineGlobal.ShowErrorMessage("View Race Top Times", ValidateProperty("RaceTopTimesSelectedRace"));
				return;
			}

			ScoringEngineGlobal.ReportViewModel.DisplayRaceTopTimesReport(ScoringEngineGlobal.SelectedEvent.LID, _raceTopTimesSelectedRound.LID, _raceTopTimesSelectedRace.LID, _raceTopTimesSelectedRaceClass.LID != 0 ? _raceTopTimesSelectedRaceClass.LID : (long?)null, _raceTopRaceEntryTimesSortType);
		}

		#endregion view race top times command

		#region view round results command

		/// <summary>
		/// The view round results command.
		/// </summary>
		public ICommand ViewRoundResultsCommand
		{
			get
			{
				if (_viewRoundResultsCommand == null)
				{
					_viewRoundResultsCommand = new CommandStub();
					_viewRoundResultsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewRoundResultsCommand_OnExecuting);
				}

				return _viewRoundResultsCommand;
			}
		}
		private CommandStub _viewRoundResultsCommand;

		/// <summary>
		/// The view round results command on executing event.
		/// </summary>
		/// <param name="parameter"></param>
		private void viewRoundResultsCommand_OnExecuting(object parameter)
		{
			if (ValidateProperty("RoundResultsSelectedRound") != string.Empty)
			{
				ScoringEngineGlobal.ShowErrorMessage("View Round Results", ValidateProperty("RoundResultsSelectedRound"));
				return;
			}

			// Always generates all round results, whatever generate type is chosen on the main
			// round form. Only the order type comes from this form.
			ScoringEngineGlobal.ReportViewModel.DisplayRoundResultReport(ScoringEngineGlobal.SelectedEvent.LID, _roundResultsSelectedRound.LID, MainRoundResultGenerateType.CreateAllRoundResults, RoundResultsRoundResultOrderType);
		}

		#endregion view round results

		#region view race results command

		/// <summary>
		/// The view race results command.
		/// </summary>
		public ICommand ViewRaceResultsCommand
		{
			get
			{
				if (_viewRaceResultsCommand == null)
				{
					_viewRaceResultsCommand = new CommandStub();
					_viewRaceResultsCommand.OnExecuting += new CommandStub.ExecutingEventHandler(viewRaceResultsCommand_OnExecuting);
				}

				return _viewRaceResultsCommand;
			}
		}
		private CommandStub _viewRaceResultsCommand;

		/// <summary>
		/// The view race results command on executing event.
		/// </summary>
		/// <param name="parameter"></param>
		private void viewRaceResultsCommand_OnExecuting(object parameter)
		{
			if (ValidateProperty("RaceResultsSelectedRound") != string.Empty)
			{
				ScoringEngineGlobal.ShowErrorMessage("View Race Results", ValidateProperty("RaceResultsSelectedRound"));
				return;
			}

			if (ValidateProperty("RaceResultsSelectedRace") != string.Empty)
			{
				ScoringEngineGlobal.ShowErrorMessage("View Race Results", ValidateProperty("RaceResultsSelectedRace"));
				return;
			}

			// The waiting and available requests bracket the report call. Only the race ID is
			// passed; the round served only to pick the race.
			ScoringEngineGlobal.OnWaitingRequest();
			ScoringEngineGlobal.ReportViewModel.DisplayRaceResultReport(_raceResultsSelectedRace.LID);
			ScoringEngineGlobal.OnAvailableRequest();
		}

		#endregion view race results command

		#endregion commands

		#region interface implementations

		#region IDataErrorInfo

		/// <summary>
		/// Gets the validation error property.
		/// </summary>
		public string Error
		{
			// Always empty. No object-level error is reported, only per-property errors through
			// the indexer.
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets the indexed validation error message.
		/// </summary>
		/// <param name="propertyName">The property name in which to get the error for.</param>
		public string this[string propertyName]
		{
			// Bindings ask for errors here, and the same ValidateProperty that the commands use
			// answers them.
			get
			{
				return ValidateProperty(propertyName);
			}
		}

		/// <summary>
		/// Validates the property and returns the validation error if it exists.
		/// </summary>
		/// <param name="propertyName">The name of the property to validate.</param>
		/// <returns>The validation field error.</returns>
		public string ValidateProperty(string propertyName)
		{
			// Returns an empty string for a valid value and for any property name not listed
			// below, so callers treat string.Empty as valid.
			string validationMessage = string.Empty;

			switch (propertyName)
			{
				case "LineupSponsorSheetsSelectedRound":
					if (LineupSponsorSheetsSelectedRound == null)
						validationMessage = "A round must be available and selected";
					break;

				case "ScoreSheetsSelectedRound":
					if (ScoreSheetsSelectedRound == null)
						validationMessage = "A round must be available and selected";
					break;

				case "LineupContingenciesSelectedRound":
					// This case checks LineupContingenciesSelectedRound.
					if (LineupContingenciesSelectedRound == null)
						validationMessage = "A round must be available and selected";
					break;

				case "BestQualifierCombinedClassesResultsBestNumberOfRounds":
					// Checks run in order and the first failure wins. With 4 qualifying rounds, a
					// total of 3 and a best-of of 4, the best-of passes the first two checks and
					// fails the best-versus-total check.
					if (BestQualifierCombinedClassesResultsBestNumberOfRounds < 1)
						validationMessage = "Best Qualifier Combined Classes Results rounds number must be 1 or greater.";
					else if (BestQualifierCombinedClassesResultsBestNumberOfRounds > _actualTotalNumberOfQualifyingRounds)
						validationMessage = "Best Qualifier Combined Classes Results rounds number must be less than or equal to the total number of qualifying rounds.";
					else if (BestQualifierCombinedClassesResultsBestNumberOfRounds > BestQualifierCombinedClassesResultsBestTotalNumberOfRounds)
						validationMessage = "Best Qualifier Combined Classes Results rounds number must be equal or less than the total number of rounds to run the report for.";
					break;

				case "BestQualifierCombinedClassesResultsBestTotalNumberOfRounds":
					// Mirrors the best-of case, with the total in the first two checks. The last
					// check compares the same pair, so a best-of above the total shows the same
					// error on both fields.
					if (BestQualifierCombinedClassesResultsBestTotalNumberOfRounds < 1)
						validationMessage = "Best Qualifier Combined Classes Results rounds number must be 1 or greater.";
					else if (BestQualifierCombinedClassesResultsBestTotalNumberOfRounds > _actualTotalNumberOfQualifyingRounds)
						validationMessage = "Best Qualifier Combined Classes Results rounds number must be less than or equal to the total number of qualifying rounds.";
					else if (BestQualifierCombinedClassesResultsBestNumberOfRounds > BestQualifierCombinedClassesResultsBestTotalNumberOfRounds)
						validationMessage = "Best Qualifier Combined Classes Results rounds number must be equal or less than the total number of rounds to run the report for.";
					break;

				case "LeaderboardBestNumberOfRounds":
					// The upper bound follows the leaderboard round type. With round type Seeding
					// and 2 seeding rounds, a best-of of 3 fails the seeding check. A best-of of 2
					// with a total of 1 passes that check and fails best-versus-total.
					if (LeaderboardBestNumberOfRounds < 1)
						validationMessage = LeaderboardTypeDisplay + " rounds number must be 1 or greater.";
					else if (LeaderboardRoundType == RoundType.Practice && LeaderboardBestNumberOfRounds > _actualTotalNumberOfPracticeRounds)
						validationMessage = LeaderboardTypeDisplay + "  rounds number must be less than or equal to the total number of practice rounds.";
					else if (LeaderboardRoundType == RoundType.Seeding && LeaderboardBestNumberOfRounds > _actualTotalNumberOfSeedingRounds)
						validationMessage = LeaderboardTypeDisplay + "  rounds number must be less than or equal to the total number of seeding rounds.";
					else if (LeaderboardRoundType == RoundType.Qualifier && LeaderboardBestNumberOfRounds > _actualTotalNumberOfQualifyingRounds)
						validationMessage = LeaderboardTypeDisplay + "  rounds number must be less than or equal to the total number of qualifying rounds.";
					else if (LeaderboardBestNumberOfRounds > LeaderboardBestTotalNumberOfRounds)
						validationMessage = LeaderboardTypeDisplay + "  rounds number must be equal or less than the total number of rounds to run the report for.";
					break;

				case "LeaderboardBestTotalNumberOfRounds":
					// Applies the same bounds by round type to the total. Its last check is the
					// same best-versus-total comparison used for the best-of field.
					if (LeaderboardBestTotalNumberOfRounds < 1)
						validationMessage = LeaderboardTypeDisplay + "  results total rounds number must be 1 or greater.";
					else if (LeaderboardRoundType == RoundType.Practice && LeaderboardBestTotalNumberOfRounds > _actualTotalNumberOfPracticeRounds)
						validationMessage = LeaderboardTypeDisplay + "  total rounds number must be less than or equal to the total number of practice rounds.";
					else if (LeaderboardRoundType == RoundType.Seeding && LeaderboardBestTotalNumberOfRounds > _actualTotalNumberOfSeedingRounds)
						validationMessage = LeaderboardTypeDisplay + "  total rounds number must be less than or equal to the total number of seeding rounds.";
					else if (LeaderboardRoundType == RoundType.Qualifier && LeaderboardBestTotalNumberOfRounds > _actualTotalNumberOfQualifyingRounds)
						validationMessage = LeaderboardTypeDisplay + "  total rounds number must be less than or equal to the total number of qualifying rounds.";
					else if (LeaderboardBestNumberOfRounds > LeaderboardBestTotalNumberOfRounds)
						validationMessage = LeaderboardTypeDisplay + "  rounds number must be equal or less than the total number of rounds to run the report for.";
					break;

				case "RoundTypeTopTimesLastNumberOfRounds":
					// There is no best-versus-total check here, only 1-or-greater and the count of
					// the selected round type. With 3 practice rounds and Practice selected, a
					// value of 4 fails.
					if (RoundTypeTopTimesLastNumberOfRounds < 1)
						validationMessage = "Last round(s) number must be 1 or greater.";
					else if (RoundTypeTopTimesSelectedRoundType == RoundType.Practice && RoundTypeTopTimesLastNumberOfRounds > _actualTotalNumberOfPracticeRounds)
						validationMessage = "Last round(s) number must be less than or equal to the total number of practice rounds.";
					else if (RoundTypeTopTimesSelectedRoundType == RoundType.Seeding && RoundTypeTopTimesLastNumberOfRounds > _actualTotalNumberOfSeedingRounds)
						validationMessage = "Last round(s) number must be less than or equal to the total number of seeding rounds.";
					else if (RoundTypeTopTimesSelectedRoundType == RoundType.Qualifier && RoundTypeTopTimesLastNumberOfRounds > _actualTotalNumberOfQualifyingRounds)
						validationMessage = "Last round(s) number must be less than or equal to the total number of qualifying rounds.";
					break;

				case "RoundResultsSelectedRound":
					if (RoundResultsSelectedRound == null)
						validationMessage = "A round must be available and selected";
					break;

				case "RoundTopTimesSelectedRound":
					if (RoundTopTimesSelectedRound == null)
						validationMessage = "A round must be available and selected";
					break;

				case "RaceTopTimesSelectedRound":
					if (RaceTopTimesSelectedRound == null)
						validationMessage = "A round must be available and selected";
					break;

				case "RaceTopTimesSelectedRace":
					// Fails when the chosen round has no active races, because the selection is
					// then null.
					if (RaceTopTimesSelectedRace == null)
						validationMessage = "A race must be available and selected";
					break;

				case "RaceResultsSelectedRound":
					if (RaceResultsSelectedRound == null)
						validationMessage = "A round must be available and selected";
					break;

				case "RaceResultsSelectedRace":
					// The race results loader sets this to null when the chosen round returns no
					// races, which makes this check fail.
					if (RaceResultsSelectedRace == null)
						validationMessage = "A race must be available and selected";
					break;
			}

			return validationMessage;
		}

		#endregion IDataErrorInfo

		#endregion interface implementations
	}
}
