/*
 * Reads series and their links to events, each call on its own untracked context. It provides a
 * count of series and a name-prefix search limited to series that overlap a date window. It also
 * looks up series by event LID or by series LID list, and reads the series-event links of one
 * series. One link query keeps only active events and sorts by event start. Results are detached
 * entities, so changes to them are not saved through these contexts.
 */
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.Model
{
  public partial class DataManager
  {
    public long GetSeriesCount()
    {
      using (var context = CreateScoringEngineDBContext())
      {
        // The identity Select does not change the result. Count runs in the database and its int
        // result widens to the long return type.
        return context.Series
                        .AsNoTracking()
                        .Select(series => series).Count();
      }
    }

    public List<Series> GetSeriesByNameDuringDate(string name, DateTime duringStartDate, DateTime duringEndDate)
    {
      // A null name becomes empty, which turns the name condition below into "match all".
      name = name ?? string.Empty;

      List<Series> returnVal;

      using (var context = CreateScoringEngineDBContext())
      {
        returnVal = context.Series
                                .AsNoTracking()
                                .Where(series => (name == string.Empty || series.Name.ToUpper().StartsWith(name.ToUpper())) &&
                                                 ((series.StartDate >= duringStartDate && series.StartDate <= duringEndDate) ||
                                                  (series.EndDate >= duringStartDate && series.EndDate <= duringEndDate) ||
                                                  (series.StartDate < duringStartDate && series.EndDate > duringEndDate)))
                                .OrderByDescending(series => series.StartDate)
                                .ToList();
      }

      return returnVal;
    }

    public List<Series> GetSeriesByEventLID(long eventLID)
    {
      List<Series> returnVal;

      using (var context = CreateScoringEngineDBContext())
      {
        var dbSeries = context.Series
                                .AsNoTracking();

        var dbSeriesEvents = context.SeriesEvents
                                .AsNoTracking();

        // Inner join of series to their event links on series LID, then filtered to the given
        // event. A series linked to that event by more than one link row appears once per row.
        returnVal = dbSeries.Join(
                                  dbSeriesEvents,
                                  series => series.LID,
                                  seriesEvents => seriesEvents.SeriesLID,
                                  (series, seriesEvents) => new { series, seriesEvents })
                            .Where(h => h.seriesEvents.EventLID == eventLID)
                            .OrderByDescending(h => h.series.StartDate)
                            .Select(h => h.series)
                            .ToList();
      }

      return returnVal;
    }

    public List<Series> GetSeriesBySeriesLIDList(List<long> seriesLIDs)
    {
      List<Series> retValue = new List<Series>();

      using (var context = CreateScoringEngineDBContext())
      {
        retValue = context.Series
                                .AsNoTracking()
                                .Where(series => seriesLIDs.Contains(series.LID))
                                .ToList();
      }

      return retValue;
    }

    public List<SeriesEvent> GetSeriesEventsWithEventsActiveBySeriesLIDOrderByEventStartDateTime(long seriesLID)
    {
      List<SeriesEvent> returnVal;

      using (var context = CreateScoringEngineDBContext())
      {
        var dbSeriesEvents = context.SeriesEvents
                                    .AsNoTracking();

        var dbEvents = context.Events
                              .AsNoTracking();

        // Joins each link to its event so the event's active flag and start time can be used. The
        // method keeps links of the given series whose event is active, orders them by ascending
        // event StartDateTime, and returns the link rows, not the events.
        returnVal = dbSeriesEvents.Join(
                                        dbEvents,
                                        seriesEvents => seriesEvents.EventLID,
                                        events => events.LID,
                                        (seriesEvents, events) => new { seriesEvents, events })
                                  .Where(h => h.events.IsActive == true &&
                                              h.seriesEvents.SeriesLID == seriesLID)
                                  .OrderBy(h => h.events.StartDateTime)
                                  .Select(h => h.seriesEvents)
                                  .ToList();
      }

      return returnVal;
    }

    public List<SeriesEvent> GetSeriesEventsSeriesLID(long seriesLID)
    {
      List<SeriesEvent> returnVal;

      using (var context = CreateScoringEngineDBContext())
      {
        // Returns all links of the series, including those to inactive events, in no particular
        // order.
        returnVal = context.SeriesEvents
                            .AsNoTracking()
                            .Where(seriesEvents => seriesEvents.SeriesLID == seriesLID)
                            .ToList();
      }

      return returnVal;
    }
  }
}
