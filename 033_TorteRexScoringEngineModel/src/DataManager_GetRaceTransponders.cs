/*
 * Loads race transponders that belong to race entries, each call on its own short-lived, untracked
 * context. Two of the methods run the same query for a single race entry LID. The third matches
 * any race entry LID in a list. None of them sort their results.
 */
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.Model
{
  public partial class DataManager
  {
    public List<RaceTransponder> GetRaceTransponders(long raceEntryLID)
    {
      List<RaceTransponder> returnVal;

      using (var context = CreateScoringEngineDBContext())
      {
        returnVal = context.RaceTransponders
                                .AsNoTracking()
                                .Where(racetransponders => racetransponders.RaceEntryLID == raceEntryLID)
                                .ToList();
      }

      return returnVal;
    }

    /// <summary>
    /// Runs the same query as GetRaceTransponders. The empty list created here is always replaced
    /// by the query result.
    /// </summary>
    public List<RaceTransponder> GetRaceTranspondersByRaceEntryLID(long raceEntryLID)
    {
      List<RaceTransponder> returnVal = new List<RaceTransponder>();

      using (var context = CreateScoringEngineDBContext())
      {
        returnVal = context.RaceTransponders
                            .AsNoTracking()
                            .Where(raceTransponders => raceTransponders.RaceEntryLID == raceEntryLID)
                            .ToList();
      }

      return returnVal;
    }

    public List<RaceTransponder> GetRaceTranspondersByRaceEntryLIDList(List<long> raceEntryLIDList)
    {
      List<RaceTransponder> returnVal = new List<RaceTransponder>();

      using (var context = CreateScoringEngineDBContext())
      {
        // An empty raceEntryLIDList yields an empty result. A LID repeated in the list does not
        // return any transponder twice.
        returnVal = context.RaceTransponders
                            .AsNoTracking()
                            .Where(raceTransponders => raceEntryLIDList.Contains(raceTransponders.RaceEntryLID))
                            .ToList();
      }

      return returnVal;
    }
  }
}
