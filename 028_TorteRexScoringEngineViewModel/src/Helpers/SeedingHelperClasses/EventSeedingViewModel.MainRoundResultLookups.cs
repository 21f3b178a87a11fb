using TorteRex.ScoringEngine.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.SeedingHelperClasses
{
    public partial class EventSeedingViewModel : ViewModelBase
    {
        #region MainSeeding

        /// <summary>
        /// Helper method to try to find a RaceEntry for a Round for calculating the Main Seeding positions
        /// </summary>
        /// <param name="roundLID">The LID of the round</param>
        /// <param name="allRaces">List of all races</param>
        /// <param name="allRaceEntries">List of all race entries</param>
        /// <returns>Race Entry fir the round</returns>
        private RaceEntry GetEventMainSeedingRoundResultViewModelRaceEntryForRound(long roundLID, List<Race> allRaces, List<RaceEntry> allRaceEntries)
        {
            List<Race> racesForRound = allRaces.Where(x => x.RoundLID == roundLID).ToList();

            if (racesForRound == null)
            {
                return null;
            }

            List<long> raceLIDs = racesForRound.Select(x => x.LID).ToList();

            // Only the first matching entry is returned, so if the registration is in more than
            // one race of the round, the rest are ignored.
            return allRaceEntries.Where(x => raceLIDs.Contains(x.RaceLID) && x.EventRegistrationLID == _eventRegistration.LID).FirstOrDefault();
        }

        /// <summary>
        /// Helper method to try to find a RaceEntry for a Round for calculating the Main Seeding positions. Used to find the RaceEntry of the winner in the race, as only the winner have a %P
        /// </summary>
        /// <param name="roundLID">The LID of the round</param>
        /// <param name="allRaces">List of all Races</param>
        /// <param name="allRaceEntries">Lst of all race Entries</param>
        /// <returns>Race Entry for the round that have %P, or finished 1st</returns>
        private RaceEntry GetEventMainSeedingRoundResultViewModelRaceLeaderRaceEntryForRound(long roundLID, List<Race> allRaces, List<RaceEntry> allRaceEntries)
        {
            List<Race> racesForRound = allRaces.Where(x => x.RoundLID == roundLID).ToList();

            if (racesForRound == null)
            {
                return null;
            }

            List<long> raceLIDs = racesForRound.Select(x => x.LID).ToList();

            RaceEntry raceEntryForRound = allRaceEntries.Where(x => raceLIDs.Contains(x.RaceLID) && x.EventRegistrationLID == _eventRegistration.LID).FirstOrDefault();

            if(raceEntryForRound == null)
            {
                return null;
            }

            // This is never null, because the entry found above was matched against these same
            // race LIDs.
            Race raceForRaceEntry = racesForRound.Where(x => x.LID == raceEntryForRound.RaceLID).FirstOrDefault();

            // When no entry in that race has FinalPositionOverall 1, null is returned.
            return allRaceEntries.Where(x => x.RaceLID == raceForRaceEntry.LID && x.FinalPositionOverall == 1).FirstOrDefault();
        }

        /// <summary>
        /// Calculate the position for a round if the pilots in round did not enter the race
        /// </summary>
        private long CalculateMainSeedingPositionForRoundDidNotRaceOrNoLaps(long roundLID, long raceClassLID, List<Race> allRaces, List<RaceEntry> allRaceEntries)
        {
            // The result starts at 1 and only ever rises, so it ends as the highest position
            // worked out across all races in the round.
            long result = 1;

            List<Race> racesForRound = allRaces.Where(x => x.RoundLID == roundLID).ToList();

            if (racesForRound == null)
            {
                return result;
            }

            foreach (Race raceForRound in racesForRound)
            {
                List<RaceEntry> raceEntries = allRaceEntries.Where(x => x.RaceLID == raceForRound.LID).ToList();

                if (raceEntries.Count != 0)
                {
                    // FinalPositionOverall is nullable, so a null position sorts first and the
                    // last entry holds the highest numbered finishing position in the race.
                    raceEntries = raceEntries.OrderBy(x => x.FinalPositionOverall).ToList();
                    // The last entry is checked because it decides how far down this race's
                    // positions reach; when its position is null, this race does not move the
                    // result.
                    if (raceEntries[raceEntries.Count - 1].FinalPositionOverall != null)
                    {
                        // A last place with no laps and no time is not given a position of its
                        // own, so the pilot who did not race takes that same position rather than
                        // one below it.
                        if (raceEntries[raceEntries.Count - 1].CompletedLaps == 0
                            && raceEntries[raceEntries.Count - 1].CompletedTime == 0)
                        {
                            if (result < raceEntries[raceEntries.Count - 1].FinalPositionOverall)
                            {
                                result = (long)raceEntries[raceEntries.Count - 1].FinalPositionOverall;
                            }
                        }
                        else
                        {
                            // When the last place did complete laps or time, the pilot who did not
                            // race goes one position behind it. For example, a last place of 6
                            // with laps gives 7.
                            if (result < raceEntries[raceEntries.Count - 1].FinalPositionOverall + 1)
                            {
                                result = (long)raceEntries[raceEntries.Count - 1].FinalPositionOverall + 1;
                            }
                        } 
                    }
                }
            }

            return result;
        }
        #endregion
    }
}
