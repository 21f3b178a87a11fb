/*
 * Reads race timeline records, creating and disposing a database context inside each call and
 * loading rows without change tracking. Two methods look only at records that have a flag type and
 * select them by microsecond timestamp. One takes the latest such record at or before a given
 * moment; the other takes every such record in an inclusive window, in ascending time order. The
 * remaining two filter by one race LID or by a list of race LIDs and apply no ordering.
 */
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
      /// <summary>
      /// Picks the flagged record with the largest timestamp that does not exceed the argument. For
      /// example, flagged records at 100, 200 and 300 with an argument of 250 give the record at
      /// 200. When no flagged record is at or before that time, FirstOrDefault yields null and that
      /// null is returned.
      /// </summary>
      public RaceTimelineRecord GetRaceTimelineRecordFirstFlagTypeNotNullBeforeMicrosecondsUTC(long microsecondsUTC)
      {
        RaceTimelineRecord? returnVal = null;

        using (var context = CreateScoringEngineDBContext())        
        {
          returnVal = context.RaceTimelineRecords
                                  .AsNoTracking()
                                  .Where(raceTimelineRecord => raceTimelineRecord.FlagType != null &&
                                                               raceTimelineRecord.MicrosecondsUTC <= microsecondsUTC)
                                  .OrderByDescending(raceTimelineRecord => raceTimelineRecord.MicrosecondsUTC)
                                  .FirstOrDefault();
        }

        return returnVal;
      }

      /// <summary>
      /// Both bounds are inclusive, so a record exactly at fromMicrosecondsUTC or toMicrosecondsUTC
      /// is kept. A from value greater than the to value matches nothing and gives an empty list.
      /// Records that share a timestamp have no further sort key.
      /// </summary>
      public List<RaceTimelineRecord> GetRaceTimelineRecordsFlagTypeNotNullByMicrosecondsUTCRange(long fromMicrosecondsUTC, long toMicrosecondsUTC)
      {
        List<RaceTimelineRecord> returnVal;

        using (var context = CreateScoringEngineDBContext())        
        {
          returnVal = context.RaceTimelineRecords
                                  .AsNoTracking()
                                  .Where(raceTimelineRecord => raceTimelineRecord.FlagType != null &&
                                                               raceTimelineRecord.MicrosecondsUTC >= fromMicrosecondsUTC &&
                                                               raceTimelineRecord.MicrosecondsUTC <= toMicrosecondsUTC)
                                  .OrderBy(raceTimelineRecord => raceTimelineRecord.MicrosecondsUTC)
                                  .ToList();
        }

        return returnVal;
      }

      public List<RaceTimelineRecord> GetRaceTimelineRecordsByRaceLID(long raceLID)
      {
        List<RaceTimelineRecord> returnVal;

        using (var context = CreateScoringEngineDBContext())        
        {
          // Returns every timeline record of the race, flagged or not, in whatever order the
          // database yields.
          returnVal = context.RaceTimelineRecords
                                  .AsNoTracking()
                                  .Where(raceTimelineRecord => raceTimelineRecord.RaceLID == raceLID)
                                  .ToList();
        }

        return returnVal;
      }

      public List<RaceTimelineRecord> GetRaceTimelineRecordsByRaceLIDList(List<long> raceLIDs)
      {
        List<RaceTimelineRecord> returnVal;

        using (var context = CreateScoringEngineDBContext())        
        {
          // An empty raceLIDs list matches nothing and yields an empty list.
          returnVal = context.RaceTimelineRecords
                                  .AsNoTracking()
                                  .Where(raceTimelineRecord => raceLIDs.Contains(raceTimelineRecord.RaceLID))
                                  .ToList();
        }

        return returnVal;
      }
    }
}
