/*
 * Converts numeric codes and model enums from the scoring engine into the service's enum and
 * request types, and checks or trims sync data. BatchDeDuping narrows a list of pending sync
 * records to distinct ones and bulk-deletes the rest through the global data manager, so
 * duplicates leave storage as well as the batch. GenerateAssignSlotRequest builds the
 * slot-assignment payload from a pilot's totals, and IsRoundsNotContainDuplicateDrivers checks
 * round view models for repeated pilots.
 */
using TorteRex.CalneVo.Objects.Methods.CalneVoBatch;
using TorteRex.CalneVo.Objects.Methods.Race.AssignSlot;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel.Helpers.CalneVoHelperClasses;
using System.Windows;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static partial class CalneVoHelper
{
    #region Convert Methods

    /// <summary>
    /// Maps 1 to Time and 2 to Lap; every other code, including 0 and negatives, falls back to
    /// Time.
    /// </summary>
    public static CalneVoRaceType ConvertRaceTypeToCalneVoRaceType(int raceType)
    {
        if (raceType == 1)
        {
            return CalneVoRaceType.Time;
        }
        if (raceType == 2)
        {
            return CalneVoRaceType.Lap;
        }
        return CalneVoRaceType.Time;
    }
    /// <summary>
    /// Maps 1, 2 and 3 to Qualifier, Knockout and Final; any other code falls back to Knockout, so
    /// an unknown value looks the same as 2.
    /// </summary>
    public static RoundType ConvertCalneVoRoundTypeToModelRoundType(int roundType)
    {
        if (roundType == 1)
        {
            return RoundType.Qualifier;
        }
        if (roundType == 2)
        {
            return RoundType.Knockout;
        }
        if (roundType == 3)
        {
            return RoundType.Final;
        }
        return RoundType.Knockout;
    }

    #endregion

    /// <summary>
    /// Distinct keeps the first record of each group that CalneVoSyncComparer treats as equal, in
    /// input order. Each input record whose LID matches no kept record is collected and passed to
    /// BulkDeleteCalneVoSyncs, which is called even when that list is empty.
    /// </summary>
    private static List<CalneVoSync> BatchDeDuping(List<CalneVoSync> calneVoSyncs)
    {
        List<CalneVoSync> result = calneVoSyncs.Distinct(new CalneVoSyncComparer()).ToList();

        List<CalneVoSync> inBatchDeleteCalneVoSyncs = [];

        foreach (CalneVoSync calneVoSync in calneVoSyncs)
        {
            // Matching is by LID, so a dropped record that shares an LID with a kept one is not
            // deleted.
            if (!result.Where(x => x.LID == calneVoSync.LID).Any())
            {
                inBatchDeleteCalneVoSyncs.Add(calneVoSync);
            }
        }

        ScoringEngineGlobal.DataManager.BulkDeleteCalneVoSyncs(inBatchDeleteCalneVoSyncs);

        return result;
    }

    /// <summary>
    /// Seeding, results and slot-and-score syncs have a service equivalent; any other value throws.
    /// </summary>
    private static TorteRex.CalneVo.Objects.Enums.CalneVoSyncType ConvertFromModelCalneVoSyncTypeToCalneVoCalneVoSyncType(CalneVoSyncType calneVoSyncType)
    {
        switch (calneVoSyncType)
        {
            case CalneVoSyncType.RaceSeeding:
                return CalneVo.Objects.Enums.CalneVoSyncType.RaceSeeding;

            case CalneVoSyncType.RaceResults:
                return CalneVo.Objects.Enums.CalneVoSyncType.RaceResults;

            case CalneVoSyncType.AssignSlotAndScore:
                return CalneVo.Objects.Enums.CalneVoSyncType.AssignSlotAndScore;

            default:
                throw new ArgumentOutOfRangeException(nameof(calneVoSyncType));
        }
    }

    /// <summary>
    /// Nullable score and lap times stay null in the request; otherwise each decimal becomes a
    /// double, e.g. points 12.5 gives score 12.5. Pilot ID and lap count are cast to int, and both
    /// URLs are copied as given.
    /// </summary>
    private static AssignSlotRequest GenerateAssignSlotRequest(long calneVoPilotID, long completedLaps, decimal completedTime, decimal? points, decimal? top3Consecutive, decimal? top2Consecutive, decimal? fastestLap, string torteRexRaceURL, string torteRexEventURL)
    {
        AssignSlotRequest assignSlotRequest = new AssignSlotRequest();

        assignSlotRequest.data = new AssignSlotRequestData();
        assignSlotRequest.data.pilotId = (int)calneVoPilotID;
        assignSlotRequest.data.score = points is null ? null : (double)points;
        assignSlotRequest.data.totalLaps = (int)completedLaps;
        assignSlotRequest.data.totalTime = (double)completedTime;
        assignSlotRequest.data.fastest3ConsecutiveLapsTime = top3Consecutive is null ? null : (double)top3Consecutive;
        assignSlotRequest.data.fastest2ConsecutiveLapsTime = top2Consecutive is null ? null : (double)top2Consecutive;
        assignSlotRequest.data.fastestLapTime = fastestLap is null ? null : (double)fastestLap;
        assignSlotRequest.data.torteRexRaceUrl = torteRexRaceURL;
        assignSlotRequest.data.torteRexEventUrl = torteRexEventURL;
        return assignSlotRequest;
    }

    /// <summary>
    /// Returns true when no pilot appears in more than one entry across the races of a single
    /// round; a null list, race list or entry list is skipped rather than treated as an error.
    /// </summary>
    private static bool IsRoundsNotContainDuplicateDrivers(List<CalneVoRoundViewModel> calneVoRoundViewModels)
    {
        if (calneVoRoundViewModels is null)
        {
            return true;
        }
        foreach (CalneVoRoundViewModel calneVoRoundViewModel in calneVoRoundViewModels)
        {
            if (calneVoRoundViewModel.CalneVoRaceViewModels is not null)
            {
                // Reset for each round, so the same pilot in different rounds is allowed.
                List<long> driverIDs = [];
                foreach (CalneVoRaceViewModel calneVoRaceViewModel in calneVoRoundViewModel.CalneVoRaceViewModels)
                {
                    if (calneVoRaceViewModel.CalneVoRaceEntryViewModels is not null)
                    {
                        foreach (CalneVoRaceEntryViewModel calneVoRaceEntryViewModel in calneVoRaceViewModel.CalneVoRaceEntryViewModels)
                        {
                            //Check driver hasnt competet twice in round
                            if (driverIDs.Where(x => x == calneVoRaceEntryViewModel.PilotID).Any())
                            {
                                // Stops at the first repeat; later rounds are not examined.
                                return false;
                            }
                            driverIDs.Add(calneVoRaceEntryViewModel.PilotID);
                        }
                    }
                }
            }
        }
        return true;
    }
}
