/*
 * Queries rounds by event, round type, order numbers and LIDs, each call using its own untracked
 * context. Most methods keep only rounds whose IsActive is true. GetRoundsByEventLID,
 * GetRoundsByEventLIDList and GetRoundsByRoundLIDList also return inactive rounds. Single-round
 * lookups return the first match or null. Of the list queries, only
 * GetRoundsActiveByEventLIDByOrderNumber and GetRoundsActiveForEventByRoundTypeByOrderNumber sort,
 * by ascending OrderNumber. GetRoundsByEventLID delegates to the list version, so both share one
 * query.
 */
using Microsoft.EntityFrameworkCore;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.Model
{
  public partial class DataManager
  {
    /// <summary>
    /// No OrderBy precedes FirstOrDefault. If several active rounds of the event share the order
    /// number, the database decides which one is returned. Null means no active round matched.
    /// </summary>
    public Round? GetRoundActiveByOrderNumber(long eventLID, long orderNumber)
    {
      Round? round;

      using (var context = CreateScoringEngineDBContext())
      {
        round = context.Rounds
                              .AsNoTracking()
                              .Where(rounds => rounds.EventLID == eventLID &&
                                               rounds.OrderNumber == orderNumber &&
                                               rounds.IsActive == true)
                              .FirstOrDefault();
      }

      return round;
    }

    /// <summary>
    /// Matches on round type together with TypeOrderNumber rather than OrderNumber. As above, ties
    /// are unordered and no match gives null.
    /// </summary>
    public Round? GetRoundActiveByRoundTypeTypeOrderNumber(long eventLID, RoundType roundType, long typeOrderNumber)
    {
      Round? round;

      using (var context = CreateScoringEngineDBContext())
      {
        round = context.Rounds
                              .AsNoTracking()
                              .Where(rounds => rounds.EventLID == eventLID &&
                                               rounds.Type == roundType &&
                                               rounds.TypeOrderNumber == typeOrderNumber &&
                                               rounds.IsActive == true)
                              .FirstOrDefault();
      }

      return round;
    }

    public Round? GetRoundActiveMain(long eventLID)
    {
      Round? round;

      using (var context = CreateScoringEngineDBContext())
      {
        // Filters on the fixed RoundType.Main. When an event has more than one active Main round,
        // an arbitrary one is returned.
        round = context.Rounds
                              .AsNoTracking()
                              .Where(rounds => rounds.EventLID == eventLID &&
                                               rounds.Type == RoundType.Main &&
                                               rounds.IsActive == true)
                              .FirstOrDefault();
      }

      return round;
    }

    public List<Round> GetRoundsActive()
    {
      var rounds = new List<Round>();

      using (var context = CreateScoringEngineDBContext())
      {
        // Applies no event filter, so it returns active rounds across all events.
        rounds = context.Rounds
                              .AsNoTracking()
                              .Where(rounds => rounds.IsActive == true)
                              .ToList();
      }

      return rounds;
    }

    public List<Round> GetRoundsActiveByRoundLIDList(List<long> roundLIDs)
    {
      var rounds = new List<Round>();

      using (var context = CreateScoringEngineDBContext())
      {
        rounds = context.Rounds
                            .AsNoTracking()
                            .Where(rounds => roundLIDs.Contains(rounds.LID) &&
                                             rounds.IsActive == true)
                            .ToList();
      }

      return rounds;
    }

    public List<Round> GetRoundsActiveByEventLIDByOrderNumber(long eventLID)
    {
      List<Round> returnVal;

      using (var context = CreateScoringEngineDBContext())
      {
        // Returns the event's active rounds sorted ascending by OrderNumber; rounds with equal
        // OrderNumber keep no defined order.
        returnVal = context.Rounds
                            .AsNoTracking()
                            .Where(rounds => rounds.EventLID == eventLID &&
                                             rounds.IsActive == true)
                            .OrderBy(rounds => rounds.OrderNumber)
                            .ToList();
      }

      return returnVal;
    }

    public List<Round> GetRoundsActiveForEventByEventLIDList(List<long> eventLIDs)
    {
      var rounds = new List<Round>();

      using (var context = CreateScoringEngineDBContext())
      {
        // An empty eventLIDs list gives an empty result; the rounds are unsorted.
        rounds = context.Rounds
                              .AsNoTracking()
                              .Where(rounds => eventLIDs.Contains(rounds.EventLID) &&
                                               rounds.IsActive == true)
                              .ToList();
      }

      return rounds;
    }

    public List<Round> GetRoundsActiveForEventByRoundTypeByOrderNumber(long eventLID, RoundType roundType)
    {
      List<Round> returnVal;

      using (var context = CreateScoringEngineDBContext())
      {
        // Same as the event-wide ordered query, but also restricted to one round type.
        returnVal = context.Rounds
                            .AsNoTracking()
                            .Where(rounds => rounds.EventLID == eventLID &&
                                             rounds.IsActive == true &&
                                             rounds.Type == roundType)
                            .OrderBy(rounds => rounds.OrderNumber)
                            .ToList();
      }

      return returnVal;
    }

    public List<Round> GetRoundsByEventLID(long eventLID)
    {
      // Wraps the single LID in a one-element list so the list query does the work. Inactive
      // rounds are included.
      return GetRoundsByEventLIDList(new List<long>() { eventLID });
    }

    public List<Round> GetRoundsByEventLIDList(List<long> eventLIDs)
    {
      var rounds = new List<Round>();

      using (var context = CreateScoringEngineDBContext())
      {
        // Unlike the active variants, this has no IsActive filter.
        rounds = context.Rounds
                              .AsNoTracking()
                              .Where(rounds => eventLIDs.Contains(rounds.EventLID))
                              .ToList();
      }

      return rounds;
    }

    public List<Round> GetRoundsByRoundLIDList(List<long> roundLIDs)
    {
      var rounds = new List<Round>();

      using (var context = CreateScoringEngineDBContext())
      {
        // Returns rounds for the listed LIDs whatever their active state; an empty list gives an
        // empty result.
        rounds = context.Rounds
                            .AsNoTracking()
                            .Where(rounds => roundLIDs.Contains(rounds.LID))
                            .ToList();
      }

      return rounds;
    }
  }
}
