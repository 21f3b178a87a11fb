/*
 * Writes to the scoring database in bulk, either through EFCore.BulkExtensions or through raw SQL
 * text. Each bulk method opens its own context from CreateScoringEngineDBContext, starts a
 * transaction, runs one BulkInsert or BulkDelete over the whole list and commits. If the bulk call
 * throws, the uncommitted transaction is disposed and rolled back, so no rows from that call are
 * kept. Single-entity overloads wrap their argument in a one-element list and forward to the list
 * version, so both forms share one delete path. The SQL helpers build statement strings, using
 * GenerateSQLList to render key lists for IN clauses, and pass them to ExecuteSQLCommand.
 */
using EFCore.BulkExtensions;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace TorteRex.ScoringEngine.Model
{
  public partial class DataManager
  {
    #region "BulkInsert PassingRecords"
    /// <summary>
    /// Writes the whole list with a single BulkInsert call inside one transaction, so the insert is
    /// all or nothing. There is no null or empty check here, unlike the delete methods below.
    /// </summary>
    public void BulkInsertPassingRecords(List<PassingRecord> passingRecords)
    {
      // A fresh context is created for each call and disposed at the end of the block, so no
      // tracked state carries over between calls.
      using (var context = CreateScoringEngineDBContext())
      {
        // The transaction covers the bulk insert, so a failure partway leaves none of the passing
        // records written.
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkInsert(passingRecords); // bulk insert happens here

          // Commit must run before the using block ends; without it, disposing the transaction
          // rolls back and the inserted rows are discarded.
          Transaction.Commit();
        }
      }
    }
    #endregion



    #region "UpdateAllCloudSyncIDsToNullInTables"
    //Set all IDs to null so that all records can be synced up to the cloud again
    public void UpdateAllCloudSyncIDsToNullInTables()
    {
      // Each statement clears the ID column in one table and leaves the LID column untouched; the
      // soft-delete statements below use LID to pick rows. The IS NOT NULL filter limits the
      // update to rows that still carry an ID. All five statements go to ExecuteSQLCommand as one
      // text batch.
      ExecuteSQLCommand(@"
                              UPDATE[RaceClass] SET ID = null WHERE ID IS NOT NULL;
                              UPDATE[Driver] SET ID = null WHERE ID IS NOT NULL;
                              UPDATE[Round] SET ID = null WHERE ID IS NOT NULL;
                              UPDATE[Race] SET ID = null WHERE ID IS NOT NULL;
                              UPDATE[PracticeSession] SET ID = null WHERE ID IS NOT NULL;
                              ");
    }
    #endregion

    #region "SQL Command Methods"

    //Generates (LID1, LID2, LID3) based on a List
    //if list is empty then returns (0)
    public string GenerateSQLList(List<long> LIDList)
    {
      // This starting value is always replaced by one of the two branches below.
      string ReturnSQLList = string.Empty;

      //empty list
      if (LIDList.Count == 0)
      {
        // Returning "(0)" gives callers such as SoftDeleteRaces an IN list with one element. That
        // list matches no row as long as no LID equals 0, so an empty input updates nothing.
        ReturnSQLList = @"(0)";
      }
      else
      {
        // Example: for [5, 9, 12] the text grows from "(" to "(5," and then "(5,9,", and the last
        // step makes "(5,9,12)".
        ReturnSQLList = @"(";

        //for the first LIDs - append a comma at the end
        for (int i = 0; i < LIDList.Count - 1; i++)
        {
          // The loop stops one short of the end, so only the elements before the last one get a
          // trailing comma. For a one-element list such as [7], it runs zero times and the result
          // is "(7)". Duplicate values are copied as they are.
          ReturnSQLList += LIDList[i].ToString() + @",";
        }

        //Add the last one without a comma
        ReturnSQLList += LIDList[LIDList.Count - 1].ToString() + @")";
      }

      // The result is plain SQL text made only from long values, so it can be placed straight
      // after IN.
      return ReturnSQLList;
    }

    #endregion

    #region "SoftDeleteRound"

    /// <summary>
    /// Marks the round inactive instead of removing it, so the row and anything that refers to it
    /// stay in the table.
    /// </summary>
    public void SoftDeleteRound(long roundLID)
    {
      //Set IsActive to false
      string SQLCommand = string.Format(@"UPDATE [Round] SET IsActive = 0 WHERE LID = {0}", roundLID.ToString());

      // The LID is written into the command as its decimal text, so no parameters are needed.
      ExecuteSQLCommand(SQLCommand);
    }

    /// <summary>
    /// Marks every race whose LID is in the list as inactive and also resets IsComplete to 0. An
    /// empty list becomes IN (0) through GenerateSQLList, so the statement still runs but changes
    /// no rows when no LID is 0.
    /// </summary>
    public void SoftDeleteRaces(List<long> raceLIDs)
    {
      //Generate the list
      string SQLLIDList = GenerateSQLList(raceLIDs);

      //Set IsActive to false
      string SQLCommand = string.Format(@"UPDATE [Race] SET IsActive = 0, IsComplete = 0 WHERE LID IN {0}", SQLLIDList);

      // All listed races are updated by one statement rather than one call per race.
      ExecuteSQLCommand(SQLCommand);
    }
    #endregion

    #region "BulkDelete Functions"

    /// <summary>
    /// Wraps the single entity in a one-element list so it takes the same transaction and bulk path
    /// as the list overload.
    /// </summary>
    public void BulkDeleteDriverRaceClassTransponder(DriverRaceClassTransponder driverRaceClassTransponder)
    {
      List<DriverRaceClassTransponder> driverRaceClassTransponderList = [driverRaceClassTransponder];
      BulkDeleteDriverRaceClassTransponders(driverRaceClassTransponderList);
    }

    /// <summary>
    /// A null or empty list returns before any context or transaction is opened, so calling with
    /// nothing to delete makes no database call. Otherwise every entity in the list is removed by
    /// one BulkDelete inside one transaction.
    /// </summary>
    public void BulkDeleteDriverRaceClassTransponders(List<DriverRaceClassTransponder>? driverRaceClassTransponders)
    {
      if (driverRaceClassTransponders == null)
        return;

      if (driverRaceClassTransponders.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        // Grouping the delete in a transaction means a failure partway leaves every listed row in
        // place.
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(driverRaceClassTransponders); // bulk delete happens here

          // Commit is the only step that makes the delete permanent; returning or throwing before
          // it lets disposal roll back.
          Transaction.Commit();
        }
      }
    }


    /// <summary>
    /// Single-item form; it forwards to BulkDeleteCloudSyncs.
    /// </summary>
    public void BulkDeleteCloudSync(CloudSync cloudSync)
    {
      List<CloudSync> cloudSyncList = [cloudSync];
      BulkDeleteCloudSyncs(cloudSyncList);
    }

    public void BulkDeleteCloudSyncs(List<CloudSync>? cloudSyncs)
    {
      if (cloudSyncs == null)
        return;

      if (cloudSyncs.Count == 0)
        return;

      // Using declarations replace the nested blocks used elsewhere. The transaction and then the
      // context are disposed when the method returns, so behaviour matches the block form.
      using var context = CreateScoringEngineDBContext();
      using IDbContextTransaction Transaction = context.Database.BeginTransaction();
      context.BulkDelete(cloudSyncs); // bulk delete happens here

      Transaction.Commit();
    }

    /// <summary>
    /// Forwards one contingency program record to the list overload.
    /// </summary>
    public void BulkDeleteEventDriverRaceClassContingencyProgram(EventDriverRaceClassContingencyProgram eventDriverRaceClassContingencyProgram)
    {
      List<EventDriverRaceClassContingencyProgram> eventDriverRaceClassContingencyProgramList = [eventDriverRaceClassContingencyProgram];
      BulkDeleteEventDriverRaceClassContingencyPrograms(eventDriverRaceClassContingencyProgramList);
    }

    /// <summary>
    /// Removes the given contingency program rows in one all-or-nothing bulk delete; null or empty
    /// input is a no-op.
    /// </summary>
    public void BulkDeleteEventDriverRaceClassContingencyPrograms(List<EventDriverRaceClassContingencyProgram>? eventDriverRaceClassContingencyPrograms)
    {
      if (eventDriverRaceClassContingencyPrograms == null)
        return;

      if (eventDriverRaceClassContingencyPrograms.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(eventDriverRaceClassContingencyPrograms); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Forwards one transponder rental record to the list overload.
    /// </summary>
    public void BulkDeleteEventDriverRaceClassTransponderRental(EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRental)
    {
      List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentalList = [eventDriverRaceClassTransponderRental];
      BulkDeleteEventDriverRaceClassTransponderRentals(eventDriverRaceClassTransponderRentalList);
    }

    /// <summary>
    /// Removes the given transponder rental rows in one transaction; null or empty input returns at
    /// once.
    /// </summary>
    public void BulkDeleteEventDriverRaceClassTransponderRentals(List<EventDriverRaceClassTransponderRental>? eventDriverRaceClassTransponderRentals)
    {
      if (eventDriverRaceClassTransponderRentals == null)
        return;

      if (eventDriverRaceClassTransponderRentals.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(eventDriverRaceClassTransponderRentals); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// This class has no single-entity overload; callers pass a list, which may be null or empty
    /// with no effect.
    /// </summary>
    public void BulkDeleteEventRaceClassMainSettings(List<EventRaceClassMainSetting>? eventRaceClassMainSettings)
    {
      if (eventRaceClassMainSettings == null)
        return;

      if (eventRaceClassMainSettings.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(eventRaceClassMainSettings); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Removes split settings for event race classes in one bulk delete; with no rows to delete it
    /// returns before connecting.
    /// </summary>
    public void BulkDeleteEventRaceClassSplitSettings(List<EventRaceClassSplitSetting>? eventRaceClassSplitSettings)
    {
      if (eventRaceClassSplitSettings == null)
        return;

      if (eventRaceClassSplitSettings.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(eventRaceClassSplitSettings); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Removes the given detailed timetable items in one transaction, so either all of them go or
    /// none do.
    /// </summary>
    public void BulkDeleteEventTimeTableDetailedItems(List<EventTimeTableDetailedItem>? eventTimeTableDetailedItems)
    {
      if (eventTimeTableDetailedItems == null)
        return;

      if (eventTimeTableDetailedItems.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(eventTimeTableDetailedItems); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Removes the given AlvedorDataverseSync rows in one bulk delete; null or empty input does
    /// nothing.
    /// </summary>
    public void BulkDeleteAlvedorDataverseSyncs(List<AlvedorDataverseSync>? alvedorDataverseSyncs)
    {
      if (alvedorDataverseSyncs == null)
        return;

      if (alvedorDataverseSyncs.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(alvedorDataverseSyncs); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }


    /// <summary>
    /// Forwards one CalneVoSync record to the list overload.
    /// </summary>
    public void BulkDeleteCalneVoSync(CalneVoSync calneVoSync)
    {
      List<CalneVoSync> calneVoSyncList = [calneVoSync];
      BulkDeleteCalneVoSyncs(calneVoSyncList);
    }

    /// <summary>
    /// Deletes the CalneVoSync rows in one committed transaction; null or empty input does nothing.
    /// </summary>
    public void BulkDeleteCalneVoSyncs(List<CalneVoSync>? calneVoSyncs)
    {
      if (calneVoSyncs == null)
        return;

      if (calneVoSyncs.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(calneVoSyncs); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Practice-session delete; like the other practice methods below, it handles one entity type
    /// per call, with its own transaction.
    /// </summary>
    public void BulkDeletePracticeJokerLanes(List<PracticeJokerLane>? practiceJokerLanes)
    {
      if (practiceJokerLanes == null)
        return;

      if (practiceJokerLanes.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(practiceJokerLanes); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Removes the given practice sector rows in one bulk delete.
    /// </summary>
    public void BulkDeletePracticeSectors(List<PracticeSector>? practiceSectors)
    {
      if (practiceSectors == null)
        return;

      if (practiceSectors.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(practiceSectors); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Removes the given practice lap rows in one bulk delete.
    /// </summary>
    public void BulkDeletePracticeLaps(List<PracticeLap>? practiceLaps)
    {
      if (practiceLaps == null)
        return;

      if (practiceLaps.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(practiceLaps); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Removes the given practice pit stop rows in one bulk delete.
    /// </summary>
    public void BulkDeletePracticePitStops(List<PracticePitStop>? practicePitStops)
    {
      if (practicePitStops == null)
        return;

      if (practicePitStops.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(practicePitStops); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Removes the given practice timeline records in one bulk delete.
    /// </summary>
    public void BulkDeletePracticeSessionTimelineRecords(List<PracticeSessionTimelineRecord>? practiceSessionTimelineRecords)
    {
      if (practiceSessionTimelineRecords == null)
        return;

      if (practiceSessionTimelineRecords.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(practiceSessionTimelineRecords); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Removes the given practice speed trap rows in one bulk delete.
    /// </summary>
    public void BulkDeletePracticeSpeedTraps(List<PracticeSpeedTrap>? practiceSpeedTraps)
    {
      if (practiceSpeedTraps == null)
        return;

      if (practiceSpeedTraps.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(practiceSpeedTraps); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }


    /// <summary>
    /// This single-entity overload checks for null itself, so a null adjustment never reaches the
    /// list overload.
    /// </summary>
    public void BulkDeleteRaceAdjustment(RaceAdjustment? raceAdjustment)
    {
      if (raceAdjustment == null)
        return;

      List<RaceAdjustment> raceAdjustmentList = [raceAdjustment];
      BulkDeleteRaceAdjustments(raceAdjustmentList);
    }

    /// <summary>
    /// Removes the given race adjustments in one transaction; null or empty input returns before
    /// connecting.
    /// </summary>
    public void BulkDeleteRaceAdjustments(List<RaceAdjustment>? raceAdjustments)
    {
      if (raceAdjustments == null)
        return;

      if (raceAdjustments.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(raceAdjustments); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Removes the given default split settings in one bulk delete.
    /// </summary>
    public void BulkDeleteRaceClassDefaultSplitSettings(List<RaceClassDefaultSplitSetting>? raceClassDefaultSplitSettings)
    {
      if (raceClassDefaultSplitSettings == null)
        return;

      if (raceClassDefaultSplitSettings.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(raceClassDefaultSplitSettings); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Forwards one race entry to the list overload.
    /// </summary>
    public void BulkDeleteRaceEntry(RaceEntry raceEntry)
    {
      List<RaceEntry> raceEntryList = [raceEntry];
      BulkDeleteRaceEntries(raceEntryList);
    }

    /// <summary>
    /// Removes the given race entries in one transaction. Rows in other tables that refer to them
    /// are not touched by this method.
    /// </summary>
    public void BulkDeleteRaceEntries(List<RaceEntry>? raceEntries)
    {
      if (raceEntries == null)
        return;

      if (raceEntries.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(raceEntries); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Race-level deletes from here on mirror the practice methods above, one entity type per call
    /// and per transaction.
    /// </summary>
    public void BulkDeleteRaceJokerLanes(List<RaceJokerLane>? raceJokerLanes)
    {
      if (raceJokerLanes == null)
        return;

      if (raceJokerLanes.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(raceJokerLanes); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Removes the given race lap rows in one bulk delete.
    /// </summary>
    public void BulkDeleteRaceLaps(List<RaceLap>? raceLaps)
    {
      if (raceLaps == null)
        return;

      if (raceLaps.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(raceLaps); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Removes the given race pit stop rows in one bulk delete.
    /// </summary>
    public void BulkDeleteRacePitStops(List<RacePitStop>? racePitStops)
    {
      if (racePitStops == null)
        return;

      if (racePitStops.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(racePitStops); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Removes the given race sector rows in one bulk delete.
    /// </summary>
    public void BulkDeleteRaceSectors(List<RaceSector>? raceSectors)
    {
      if (raceSectors == null)
        return;

      if (raceSectors.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(raceSectors); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Removes the given race segment rows in one bulk delete.
    /// </summary>
    public void BulkDeleteRaceSegments(List<RaceSegment>? raceSegments)
    {
      if (raceSegments == null)
        return;

      if (raceSegments.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(raceSegments); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Removes the given race speed trap rows in one bulk delete.
    /// </summary>
    public void BulkDeleteRaceSpeedTraps(List<RaceSpeedTrap>? raceSpeedTraps)
    {
      if (raceSpeedTraps == null)
        return;

      if (raceSpeedTraps.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(raceSpeedTraps); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Removes the given race split settings in one bulk delete.
    /// </summary>
    public void BulkDeleteRaceSplitSettings(List<RaceSplitSetting>? raceSplitSettings)
    {
      if (raceSplitSettings == null)
        return;

      if (raceSplitSettings.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(raceSplitSettings); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Removes the given race timeline records in one bulk delete.
    /// </summary>
    public void BulkDeleteRaceTimelineRecords(List<RaceTimelineRecord>? raceTimelineRecords)
    {
      if (raceTimelineRecords == null)
        return;

      if (raceTimelineRecords.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(raceTimelineRecords); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Removes the given race transponder rows in one bulk delete.
    /// </summary>
    public void BulkDeleteRaceTransponders(List<RaceTransponder>? raceTransponders)
    {
      if (raceTransponders == null)
        return;

      if (raceTransponders.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(raceTransponders); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Takes SeriesFilter entities and removes them in one bulk delete; null or empty input does
    /// nothing.
    /// </summary>
    public void BulkDeleteSeriesEventFilters(List<SeriesFilter>? seriesFilters)
    {
      if (seriesFilters == null)
        return;

      if (seriesFilters.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(seriesFilters); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Forwards one series event result to the list overload.
    /// </summary>
    public void BulkDeleteSeriesEventResult(SeriesEventResult seriesEventResult)
    {
      List<SeriesEventResult> seriesEventResultList = [seriesEventResult];
      BulkDeleteSeriesEventResults(seriesEventResultList);
    }

    /// <summary>
    /// Removes the given series event results in one committed transaction.
    /// </summary>
    public void BulkDeleteSeriesEventResults(List<SeriesEventResult>? seriesEventResults)
    {
      if (seriesEventResults == null)
        return;

      if (seriesEventResults.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(seriesEventResults); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    /// <summary>
    /// Forwards one series event round result to the list overload.
    /// </summary>
    public void BulkDeleteSeriesEventRoundResult(SeriesEventRoundResult seriesEventRoundResult)
    {
      List<SeriesEventRoundResult> seriesEventRoundResultList = [seriesEventRoundResult];
      BulkDeleteSeriesEventRoundResults(seriesEventRoundResultList);
    }

    /// <summary>
    /// Removes the given round results in one bulk delete; null or empty input returns before a
    /// context is created.
    /// </summary>
    public void BulkDeleteSeriesEventRoundResults(List<SeriesEventRoundResult>? seriesEventRoundResults)
    {
      if (seriesEventRoundResults == null)
        return;

      if (seriesEventRoundResults.Count == 0)
        return;

      using (var context = CreateScoringEngineDBContext())
      {
        using (IDbContextTransaction Transaction = context.Database.BeginTransaction())
        {
          context.BulkDelete(seriesEventRoundResults); // bulk delete happens here

          Transaction.Commit();
        }
      }
    }

    #endregion
  }
}
