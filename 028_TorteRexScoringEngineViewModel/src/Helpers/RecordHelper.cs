/*
 * Finds a driver's best result in one race class at one track within a UTC microsecond time range,
 * and formats it for display. The global data manager supplies the active race entries, using one
 * of two queries depending on whether main rounds are included. The entries are ranked, and the
 * top one goes to DisplayHelper.RaceResult; "N/A" comes back when no entry matches.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TorteRex.ScoringEngine.Model;

using System.Runtime.CompilerServices;

using TorteRex.SharedResources;
using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static class RecordHelper
    {
        public static String GetDriverRaceClassTrackPersonalBest(long driverLID, long raceClassLID, long trackLID, long fromMicrosecondsUTC, long toMicrosecondsUTC, bool includeRoundTypeMain)
        {
            List<RaceEntry> raceEntries = new List<RaceEntry>();
            if (includeRoundTypeMain)
            {
                raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesActiveByDriverLIDRaceClassLIDTrackLIDMicrosecondsUTCRange(driverLID, raceClassLID, trackLID, fromMicrosecondsUTC, toMicrosecondsUTC);
            }
            else
            {
                raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesActiveByDriverLIDRaceClassLIDTrackLIDMicrosecondsUTCRangeWithoutMains(driverLID, raceClassLID, trackLID, fromMicrosecondsUTC, toMicrosecondsUTC);
            }

            if(raceEntries.Count == 0)
            {
                return "N/A";
            }

            // Ranking puts entries that aren't disqualified first, because false sorts before
            // true. Then it prefers the most completed laps, then the shortest completed time. For
            // example, 12 laps beats 11 laps even if the 12-lap run took longer.
            RaceEntry? raceEntry = raceEntries.OrderBy(x => x.IsDisqualified).ThenByDescending(x => x.CompletedLaps).ThenBy(x => x.CompletedTime).FirstOrDefault();
            //race entry is null check should not be needed
            if (raceEntry == null)
            {
                return "N/A";
            }

            return DisplayHelper.RaceResult(raceEntry.IsDisqualified, raceEntry.CompletedLaps, raceEntry.CompletedTime, raceEntry.IsDidNotStart, raceEntry.IsFalseStart, raceEntry.IsDidNotFinish, null, true);
        }
    }
}
