/*
 * Holds one driver's estimated-position row for an event view. The first constructor builds
 * qualifying results from rounds, races and entries and then renders them for display. The second
 * stores races and entries for mains scoring and picks which entries to keep by event type. Both
 * constructors call Initialize with the point rule before any early return, so a row is still set
 * up when there is no data. SetPosition updates the position state later, and
 * RefreshQualifyingResult re-renders the qualifying display with new sorting settings.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using System.Collections.Generic;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.EstimatedPositionHelperClasses
{
    public partial class EventEstimatedPositionViewModel : ViewModelBase
    {
        public EventEstimatedPositionViewModel(EventRegistration eventRegistration, Driver driver, DriverProfile driverProfile, Country country, List<Round> allRounds, List<Race> allRaces, List<RaceEntry> allRaceEntries, EventRoundTypePointRule eventRoundTypePointRule, RoundType roundType, SortingType practiceSortingType, SortingType seedingSortingType, MainSeedingType mainSeedingType)
        {
            _eventRegistration = eventRegistration;
            _driver = driver;
            _driverProfile = driverProfile;
            _country = country;

            Initialize(eventRoundTypePointRule);

            // If any of the three lists is empty, the constructor returns right after Initialize
            // and no qualifying results are generated.
            if (allRounds.Count == 0 || allRaces.Count == 0 || allRaceEntries.Count == 0)
            {
                return;
            }

            // Entries are narrowed to this registration first. The display step below renders what
            // GenerateQualifyingResults produced, so the two calls must stay in this order.
            List<RaceEntry> driverRaceEntries = FilterDriverRaceResultsForQualifiers(allRaceEntries, eventRegistration);

            GenerateQualifyingResults(allRounds, allRaces, driverRaceEntries);
            GenerateQualifyingResultDisplay(roundType, practiceSortingType, seedingSortingType, mainSeedingType);
        }

        public EventEstimatedPositionViewModel(EventRegistration eventRegistration, Driver driver, DriverProfile driverProfile, Country country, List<Race> allRaces, List<RaceEntry> allRaceEntries, EventType eventType, EventRoundTypePointRule eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints, CombinedClassesTieBreakerRule combinedClassesTieBreakerRule, LetterDoubleMainResultTieBreakerRule letterDoubleMainResultTieBreakerRule, LetterTripleMainResultTieBreakerRule letterTripleMainResultTieBreakerRule)
        {
            _eventType = eventType;
            _combinedClassesTieBreakerRule = combinedClassesTieBreakerRule;
            _letterDoubleMainTieBreakerRule = letterDoubleMainResultTieBreakerRule;
            _letterTripleMainTieBreakerRule = letterTripleMainResultTieBreakerRule;

            _eventRegistration = eventRegistration;
            _driver = driver;
            _driverProfile = driverProfile;
            _country = country;
            _races = allRaces;
            // _raceEntries starts as an empty list so it is not null when the constructor returns
            // early.
            _raceEntries = new List<RaceEntry>();

            Initialize(eventRoundTypePointRule);

            if (_races.Count == 0 || allRaceEntries.Count == 0)
            {
                return;
            }

            // Single and TimeTrial keep only this registration's entries. Double and Triple assign
            // the caller's whole list, so this row shares that list instance.
            switch (_eventType)
            {
                case EventType.Single:
                case EventType.TimeTrial:
                    _raceEntries = FilterDriverRaceEntriesForMainsByEventRegistration(allRaceEntries, eventRegistration);
                    break;
                case EventType.Double:
                case EventType.Triple:
                    _raceEntries = allRaceEntries;
                    break;
            }

            // Only TimeTrial replaces the entries, with the result of
            // AddMissingMultiMainResultsToRaceEntries. It is passed the full allRaceEntries, not
            // the filtered list from the switch above.
            switch (_eventType)
            {
                case EventType.Single:
                case EventType.Double:
                case EventType.Triple:
                    break;
                case EventType.TimeTrial:
                    _raceEntries = AddMissingMultiMainResultsToRaceEntries(_eventType, eventRoundTypePointRule, eventRoundTypePositionPoints, eventRegistration.LID, allRaces, allRaceEntries);
                    break;
            }

            // Result is set only on the path where races and entries exist; an early return leaves
            // it unassigned.
            Result = $"{Points} {PointBreakdown} {TieBreaker}";
        }

        public void AttachRaceEntryLiveViewModel(RaceEntryLiveViewModel raceEntryLiveViewModel)
        {
            _raceEntryLiveViewModel = raceEntryLiveViewModel;
        }

        public void SetPosition(int position, bool isStartingPosition)
        {
            if (isStartingPosition)
            {
                _startingPosition = position;
                NotifyPropertyChanged(nameof(StartingPosition));
            }

            _position = position;
            NotifyPropertyChanged(nameof(Position));

            // PositionChange is the current position minus the stored starting position. For
            // example, starting 5 and now 3 gives -2. A call with isStartingPosition true sets
            // both values alike, giving 0.
            _positionChange = _position - _startingPosition;
            NotifyPropertyChanged(nameof(PositionChange));

            NotifyPropertyChanged(nameof(RowColor));

            // The best-result properties are re-raised only when a live view model is attached,
            // after it has been given the estimated position.
            if (_raceEntryLiveViewModel != null)
            {
                _raceEntryLiveViewModel.SetEstimatedQualifyingPosition(position, isStartingPosition);
                NotifyPropertyChanged(nameof(BestResult));
                NotifyPropertyChanged(nameof(BestResultWithRoundTypeOrderNumber));
                NotifyPropertyChanged(nameof(BestTop3ConsecutiveWithRoundTypeOrderNumber));
                NotifyPropertyChanged(nameof(BestFastestLapWithRoundTypeOrderNumber));
            }
        }

        /// <summary>
        /// Rebuilds only the display from the qualifying results made in the first constructor;
        /// nothing is recalculated from races here.
        /// </summary>
        public void RefreshQualifyingResult(RoundType roundType, SortingType practiceSortingType, SortingType seedingSortingType, MainSeedingType mainSeedingType)
        {
            GenerateQualifyingResultDisplay(roundType, practiceSortingType, seedingSortingType, mainSeedingType);
        }
    }
}
