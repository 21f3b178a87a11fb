/*
 * Adds one registration's results from every main race of a multi-main bracket into the view
 * model's sort fields. For each main it records the race IDs by main number, finds this
 * registration's entry, and adds its points, lap-position counts, laps and margins to running
 * totals. It then sets the reset-winner flag, sets the chase-the-ace flag from the count of
 * first-place finishes, and builds the tie breaker from points in the highest-numbered main. The
 * totals are added to and never reset here, so they build on whatever the fields already hold.
 */
using TorteRex.ScoringEngine.Model;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses;

public partial class EventMultiMainSeedingViewModel : ViewModelBase
{
    private void LoadBracketMultiMainResults(EventRoundTypePointRule eventRoundTypePointRule, List<EventRoundTypePositionPoint> eventRoundTypePositionPoints, List<Race> mainRaces, List<RaceEntry> allRaceEntries, List<RaceLap> allRaceLaps, long mainSeedPosition)
    {
        if (mainRaces.Count > 0)
        {
            // The guard is needed because Max throws on an empty sequence.
            _multiMainCount = mainRaces.Max(x => x.MultiMainCount);
        }
        long chaseTheAceWinnerMainLevel = 0;
        foreach (Race mainRace in mainRaces)
        {
            switch (mainRace.MainNumber)
            {
                case 1:
                    _singleRaceID = mainRace.ID;
                    _singleRaceLID = mainRace.LID;
                    break;
                case 2:
                    _doubleRaceID = mainRace.ID;
                    _doubleRaceLID = mainRace.LID;
                    break;
                case 3:
                    _tripleRaceID = mainRace.ID;
                    _tripleRaceLID = mainRace.LID;
                    break;
                // A race with no main number supplies only the first main's LID and leaves its ID
                // unchanged.
                case null:
                    _singleRaceLID = mainRace.LID;
                    break;
            }

            // Only the first matching entry is used, and a race the registration did not enter
            // adds nothing.
            RaceEntry? raceEntry = allRaceEntries.Where(x => x.RaceLID == mainRace.LID && x.EventRegistrationLID == _eventRegistration.LID).FirstOrDefault();
            if (raceEntry is not null)
            {
                // This is overwritten on every race, so the last race in list order decides it,
                // and a null time becomes -1.
                _sortFinalElapsedTime = raceEntry.FinalElapsedTime ?? -1;
                // Keeps the lowest order number seen, starting from the field's current value.
                if (_bestOrderNumber>raceEntry.OrderNumber)
                {
                    _bestOrderNumber = raceEntry.OrderNumber;
                }
                if (raceEntry.FinalPositionOverall == 1)
                {
                    // Winning mains 1 and 2 gives a count of 2, which sets the chase-the-ace flag
                    // below.
                    chaseTheAceWinnerMainLevel = chaseTheAceWinnerMainLevel + 1;
                }
                if (raceEntry.Points.HasValue)
                {
                    _sortTotalPoints = _sortTotalPoints + raceEntry.Points.Value;
                }
                if (raceEntry.LID != 0)
                {
                    List<RaceLap> laps = allRaceLaps.Where(x => x.RaceEntryLID == raceEntry.LID).ToList();
                    if (laps.Count > 0)
                    {
                        // Lap records with a null position are left out of these counts, and
                        // completed laps are added only when the entry has lap records.
                        _mainLapsInFirst = _mainLapsInFirst + laps.Where(x => x.Position != null).ToList().Where(x => x.Position == 1).Count();
                        _mainLapsInSecond = _mainLapsInSecond + laps.Where(x => x.Position != null).ToList().Where(x => x.Position == 2).Count();
                        _mainLapsInThird = _mainLapsInThird + laps.Where(x => x.Position != null).ToList().Where(x => x.Position == 3).Count();
                        _mainLaps = _mainLaps + raceEntry.CompletedLaps;
                    }
                    
                }
                _mainLapsAheadOfNext = _mainLapsAheadOfNext + raceEntry.LapsAheadOfNext;
                _mainTimeAheadOfNext = _mainTimeAheadOfNext + raceEntry.TimeAheadofNext;

            }
            
           
            
        }

      
        // With no second main, a win in the first main sets the flag, and with both mains present
        // the second main decides it. A missing entry compares null to 1, which gives false.
        if (_doubleRaceLID is null && _singleRaceLID is not null)
        {

            _finalRaceWithResetWinner = allRaceEntries.Where(x => x.RaceLID == _singleRaceLID && x.EventRegistrationLID == _eventRegistration.LID).FirstOrDefault()?.FinalPositionOverall == 1 ? true : false;
        }
        else if (_doubleRaceLID is not null && _singleRaceLID is not null)
        {
            _finalRaceWithResetWinner = allRaceEntries.Where(x => x.RaceLID == _doubleRaceLID && x.EventRegistrationLID == _eventRegistration.LID).FirstOrDefault()?.FinalPositionOverall == 1 ? true : false;
        }
        else
        {
            _finalRaceWithResetWinner = false;
        }

        // Only exactly two wins set the flag, and any other count leaves it unchanged rather than
        // false.
        if (chaseTheAceWinnerMainLevel == 2)
        {
            _chaseTheAceWinner = true;
        }


        // Sorting descending puts null main numbers last, so the highest-numbered main is chosen.
        Race? lastRace = mainRaces.OrderByDescending(x => x.MainNumber).FirstOrDefault();
        if (lastRace is not null)
        {
            RaceEntry? lastRaceEntry = allRaceEntries.Where(x => x.RaceLID == lastRace.LID && x.EventRegistrationLID == _eventRegistration.LID).FirstOrDefault();

            if (lastRaceEntry is not null)
            {
                // With no points, the previous value is kept.
                if (lastRaceEntry.Points.HasValue)
                {
                    _sortPointsInLastMain = lastRaceEntry.Points.Value;
                }
            }
        }
        _tieBreaker = $"{_sortPointsInLastMain}";
        _mainSeedPosition = mainSeedPosition;
    }
}
