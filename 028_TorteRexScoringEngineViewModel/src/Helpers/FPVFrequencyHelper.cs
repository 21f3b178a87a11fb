using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.ViewModel;
using TorteRex.ScoringEngine.Model.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static class FPVFrequencyHelper
    {
        public static string GetCalneVoEventFPVFrequencyOrderNumberColor(long orderNumber)
        {
            switch(orderNumber)
            {
                case 1: return "#D9534F";
                case 2: return "#337AB7";
                case 3: return "#F0AD4E";
                case 4: return "#5CB85C";
                case 5: return "#333333";
                case 6: return "#BF00C1";
                case 7: return "#F88000";
                case 8: return "#FF9ADF";
                default: return "#FFFFFF";
            }
        }

        /// <summary>
        /// Returns true only when a comparable prior frequency exists and differs; any missing
        /// race, round or entry yields false.
        /// </summary>
        public static bool IsVideoFrequencyChanged(RaceEntry raceEntry)
        {
            if (raceEntry == null)
                return false;

            Race race = ScoringEngineGlobal.DataManager.GetRace(raceEntry.RaceLID);
            if (race == null)
                return false;

            Round currentRound = ScoringEngineGlobal.DataManager.GetRound(race.RoundLID);
            if (currentRound == null)
                return false;

            // In a main round, check whether the video frequency matches the pilot's prior main race frequency
            if (currentRound.Type == RoundType.Main)
            {
                // A main round compares against the pilot's latest earlier race in the same round;
                // with no such race it falls back to the prior round.
                var priorMainRaceFrequency = GetVideoFrequencyFromPriorMainRace(raceEntry.EventRegistrationLID, race);

                if (priorMainRaceFrequency != null)
                    return raceEntry.VideoFrequency != priorMainRaceFrequency;
            }

            // The first round has no prior round to compare with.
            if (currentRound.OrderNumber == 1)
                return false;

            // Compares with the active round whose order number is one less, not with any earlier
            // round.
            Round priorRound = ScoringEngineGlobal.DataManager.GetRoundActiveByOrderNumber(currentRound.EventLID, currentRound.OrderNumber - 1);
            if (priorRound == null)
                return false;

            // Only the first entry for this pilot in the prior round is used.
            RaceEntry priorRoundEntry = ScoringEngineGlobal.DataManager.GetRaceEntriesByRoundLIDList(new List<long>() { priorRound.LID })
                .Where(x => x.EventRegistrationLID == raceEntry.EventRegistrationLID)
                .FirstOrDefault();

            if (priorRoundEntry == null)
                return false;

            return raceEntry.VideoFrequency != priorRoundEntry.VideoFrequency;
        }

        /// <summary>
        /// Gets the video frequency for a specific pilot from prior main races
        /// </summary>
        /// <param name="eventRegistrationLID">The EventRegistrationLID for the current race entry</param>
        /// <param name="race">The current race</param>
        /// <returns>The video frequency from the most recent prior main race for this pilot, or null if not found</returns>
        public static long? GetVideoFrequencyFromPriorMainRace(long eventRegistrationLID, Race race)
        {
            // Only races ordered before the current one count, so a later race never affects the
            // result.
            List<Race> mainRacesForRound = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(race.RoundLID)
                .Where(x => x.OrderNumber < race.OrderNumber)
                .ToList();

            var raceEntriesForRun = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(mainRacesForRound.Select(x => x.LID).ToList());

            // Entries are fetched before this check; an empty race list returns null here.
            if (mainRacesForRound.Count == 0)
                return null;

            // Search prior main races from the most recent backwards until we find one where this pilot competed
            foreach (var raceBefore in mainRacesForRound.OrderByDescending(x => x.OrderNumber).ToList())
            {
                var pilotPriorRaceEntry = raceEntriesForRun.Where(x => x.RaceLID == raceBefore.LID && x.EventRegistrationLID == eventRegistrationLID).FirstOrDefault();

                if (pilotPriorRaceEntry != null)
                    return pilotPriorRaceEntry.VideoFrequency;
            }

            return null;
        }
    }
}
