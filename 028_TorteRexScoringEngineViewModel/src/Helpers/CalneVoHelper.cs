using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.Logging;
using TorteRex.CalneVo.Objects.Methods.CalneVoBatch;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.ScoringEngine.ViewModel;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class CalneVoHelper
    {
        /// <summary>
        /// showErrorPrompts is not read here; turning on sets the cloud sync speed to 5 outright,
        /// even if it was higher.
        /// </summary>
        public static void TurnOnWorker(bool showErrorPrompts)
        {
            //speed up cloud if needed
            ScoringEngineGlobal.CloudWorker.SyncSpeed = 5;

            //crank up attempted finds
            ScoringEngineGlobal.BroadcastIsAutoStart = true;

            ScoringEngineGlobal.CalneVoWorker.IsOn = true;            
        }

        /// <summary>
        /// Only raises the cloud sync speed, never lowers it; e.g. current 5 with input 3 stays 5,
        /// input 8 becomes 8.
        /// </summary>
        public static void MatchCloudSyncSpeed(int syncSpeed)
        {
            if (syncSpeed > ScoringEngineGlobal.CloudWorker.SyncSpeed)
            {
                ScoringEngineGlobal.CloudWorker.SyncSpeed = syncSpeed;
            }
        }

        public static void TurnOffWorker()
        {
            ScoringEngineGlobal.CalneVoWorker.IsOn = false;
        }

        /// <summary>
        /// use event LID here to find the event and check it has a CalneVoRaceID
        /// then we find all of the active Races and all of their Race Entries, sorted by orderNumber
        /// once we have that, we queue the slots to assign with their scores
        /// </summary>
        /// <param name="eventLID"></param>
        public static void QueueEventToCalneVo(long eventLID)
        {
            // Any failure is logged and swallowed, so callers get no signal that nothing was
            // queued.
            try
            {               
                TorteRex.ScoringEngine.Model.Event modelEvent = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
                if (modelEvent == null)
                    return;
                if (!modelEvent.CalneVoRaceID.HasValue)
                    return;

                // Entries from every active race in the event are queued in one call, ordered by
                // order number.
                List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveForEvent(eventLID);
                if (races.Count == 0)
                    return;

                List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(races.Select(x => x.LID).ToList());
                if (raceEntries.Count == 0)
                    return;

                //lazy load race laps
                ScoringEngineGlobal.DataManager.GetRaceLapsValidByRaceEntryLIDList(raceEntries.Select(x => x.LID).ToList());

                ScoringEngineGlobal.DataManager.CreateCalneVoSyncsByAssignSlotAndScore(raceEntries);
            }
            catch (Exception ex)
            {
                Logger.LogAndSend("QueueRaceResultsToCalneVo Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// use race LID here to find the CalneVoRaceID on the RoundLID on the RaceLID
        /// then we find all of the Race Entries of that race, sorted by orderNumber
        /// once we have that, we queue the slots to assign with their scores
        /// </summary>
        /// <param name="raceLID"></param>
        public static void QueueRaceResultsToCalneVo(long raceLID)
        {
            try
            {
                Race modelRace = ScoringEngineGlobal.DataManager.GetRace(raceLID);
                if (modelRace == null)
                    return;
                // Only completed races are queued, so partial results are never sent.
                if (!modelRace.IsComplete)
                    return;

                Round modelRound = ScoringEngineGlobal.DataManager.GetRound(modelRace.RoundLID);
                if (modelRound == null)
                    return;

                TorteRex.ScoringEngine.Model.Event modelEvent = ScoringEngineGlobal.DataManager.GetEvent(modelRound.EventLID);
                if (modelEvent == null)
                    return;
                if (!modelEvent.CalneVoRaceID.HasValue)
                    return;

                List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDByOrderNumber(modelRace.LID);
                if (raceEntries.Count == 0)
                    return;

                ScoringEngineGlobal.DataManager.CreateCalneVoSyncsByAssignSlotAndScore(raceEntries);
            }
            catch (Exception ex)
            {
                // The log title is shared with QueueEventToCalneVo, so the message alone does not
                // tell which method failed.
                Logger.LogAndSend("QueueRaceResultsToCalneVo Error", ex.ToString(), "ErrorLog.txt");
            }
        }

        /// <summary>
        /// Unlike the two methods above, this does no event or completion check and has no
        /// exception handling.
        /// </summary>
        public static void QueueAssignSlotAndScores(List<RaceEntry> raceEntries)
        {           
            ScoringEngineGlobal.DataManager.CreateCalneVoSyncsByAssignSlotAndScore(raceEntries);
        }

        public static long GetCalneVoSyncsLeft()
        {
            return ScoringEngineGlobal.DataManager.GetCalneVoSyncsCount();
        }

        /// <summary>
        /// Builds one upload batch from the oldest pending syncs and deletes any sync that cannot
        /// be sent. calneVoSyncsLeft is counted before any deletions in this call.
        /// </summary>
        public static List<CalneVoBatchRequestItem> SupplyBatch(int batchMax, out long calneVoSyncsLeft)
        {
            List<CalneVoBatchRequestItem> supplyBatch = new List<CalneVoBatchRequestItem>();
            calneVoSyncsLeft = GetCalneVoSyncsLeft();
            // Returning early skips all data loading when the queue is empty; the out count still
            // reports zero to the caller.
            if (calneVoSyncsLeft == 0) //for UI reasons
                return supplyBatch;
            
            List<CalneVoSync> calneVoSyncs = new List<CalneVoSync>();

            // At most batchMax syncs are read, and de-duping can shrink that further, so the
            // returned batch may hold fewer items than batchMax even when more syncs remain.
            calneVoSyncs = ScoringEngineGlobal.DataManager.GetCalneVoSyncsTopN(batchMax); //take the top N
            calneVoSyncs = BatchDeDuping(calneVoSyncs);
            // RaceClass syncs are never sent: they are deleted from the store but stay in this
            // local list, and only AssignSlotAndScore items go on to build requests below.
            if (calneVoSyncs.Where(x => x.Type == CalneVoSyncType.RaceClass).Any()) //race class syncs are just deleted
            {
                foreach (CalneVoSync calneVoSync in calneVoSyncs.Where(x => x.Type == CalneVoSyncType.RaceClass).ToList())
                {
                    ScoringEngineGlobal.DataManager.BulkDeleteCalneVoSync(calneVoSync);
                }
            }

            if (calneVoSyncs.Where(x => x.Type == CalneVoSyncType.AssignSlotAndScore).Any())
            {
                // RowLID carries the RaceEntry LID for AssignSlotAndScore syncs, so these are race
                // entry keys, not sync keys.
                List<long> raceEntryLIDs = calneVoSyncs.Where(x => x.Type == CalneVoSyncType.AssignSlotAndScore).Select(x => x.RowLID).ToList(); //take LID of RaceEntry, the raceEntryLID is stored in the RowLID field
                List<RaceEntry> modelRaceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceEntryLIDList(raceEntryLIDs);
                // The results here are not used directly; these loads run for their side effect of
                // filling related data before the entries are read below, as with the lap load in
                // QueueEventToCalneVo.
                ScoringEngineGlobal.DataManager.GetRaceTranspondersByRaceEntryLIDList(modelRaceEntries.Select(x => x.LID).ToList());

                List<EventRegistration> modelEventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(modelRaceEntries.Select(x => x.EventRegistrationLID).ToList());
                List<Driver> modelDrivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(modelEventRegistrations.Select(x => x.DriverLID).ToList());

                List<Race> modelRaces = ScoringEngineGlobal.DataManager.GetRacesByRaceLIDList(modelRaceEntries.Select(x => x.RaceLID).ToList());
                List<Round> modelRounds = ScoringEngineGlobal.DataManager.GetRoundsByRoundLIDList(modelRaces.Select(x => x.RoundLID).ToList());
                List<TorteRex.ScoringEngine.Model.Event> modelEvents = ScoringEngineGlobal.DataManager.GetEventsByEventLIDList(modelRounds.Select(x => x.EventLID).ToList());

                List<EventFPVFrequency> modelEventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLIDList(modelEvents.Select(x => x.LID).ToList());
                ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(modelRaces.Select(x => x.RaceClassLID).ToList());

                // Any exception while building one request deletes that sync and moves on, so a
                // single bad record cannot block every later batch; a null lookup result
                // (registration, driver, race, round, event) lands here through the catch.
                foreach (CalneVoSync calneVoSync in calneVoSyncs.Where(x => x.Type == CalneVoSyncType.AssignSlotAndScore).ToList())
                {
                    try
                    {
                        RaceEntry? modelRaceEntry = modelRaceEntries.Where(x => x.LID == calneVoSync.RowLID).FirstOrDefault();
                        if (modelRaceEntry == null)
                            continue;

                        EventRegistration? modelEventRegistration = modelEventRegistrations.Where(x => x.LID == modelRaceEntry.EventRegistrationLID).FirstOrDefault();

                        Driver? modelDriver = modelDrivers.Where(x => x.LID == modelEventRegistration.DriverLID).FirstOrDefault();                        

                        Race? modelRace = modelRaces.Where(x => x.LID == modelRaceEntry.RaceLID).FirstOrDefault();

                        Round? modelRound = modelRounds.Where(x => x.LID == modelRace.RoundLID).FirstOrDefault();
                        
                        TorteRex.ScoringEngine.Model.Event modelEvent = modelEvents.Where(x => x.LID == modelRound.EventLID).FirstOrDefault();
                        
                        EventFPVFrequency? modelEventFPVFrequency = modelEventFPVFrequencies.Where(x => x.Frequency == modelRaceEntry.VideoFrequency).FirstOrDefault();


                        // Syncs whose event or race has no ID yet are kept, not deleted, so they
                        // are retried on a later batch once those IDs exist.
                        if (!modelEvent.ID.HasValue)
                            continue;
                        if (!modelRace.ID.HasValue)
                            continue;
                        // Syncs for rounds of a type the CalneVo import does not make (a local practice
                        // or qualifying round) or for pilots without a CalneVo pilot ID can never be
                        // sent, so they are deleted rather than left to fill every batch.
                        if (modelRound.Type is not (RoundType.Qualifier or RoundType.Knockout or RoundType.Final))
                        {
                            ScoringEngineGlobal.DataManager.BulkDeleteCalneVoSync(calneVoSync);
                            continue;
                        }

                        if (!modelDriver.CalneVoPilotID.HasValue)
                        {
                            ScoringEngineGlobal.DataManager.BulkDeleteCalneVoSync(calneVoSync);
                            continue;
                        }

                        CalneVoBatchRequestItem request = new CalneVoBatchRequestItem();
                        // The sync's own LID travels with the request so CompleteBatch can match
                        // each response item back to the record to delete.
                        request.LID = calneVoSync.LID;
                        request.CalneVoSyncType = ConvertFromModelCalneVoSyncTypeToCalneVoCalneVoSyncType(TorteRex.ScoringEngine.Model.Enums.CalneVoSyncType.AssignSlotAndScore);

                        string slot = modelRaceEntry.CarNumber.ToString();
                        request.parameters = new Dictionary<string, string>
                        {
                            { "id", modelEvent.CalneVoRaceID.ToString() },
                            { "cycle", modelRound.TypeOrderNumber.ToString() },
                            { "heat", modelRace.OrderNumber.ToString() },
                            { "slot", slot }
                        };

                        string pilotRaceAddress = $"{ScoringEngineGlobal.TrackPortalWebAddress}/results/?p=view_race_result&id={modelRace.ID}";
                        string eventRaceAddress = $"{ScoringEngineGlobal.TrackPortalWebAddress}/results/?p=view_event&id={modelEvent.ID}";
                        request.data = GenerateAssignSlotRequest(modelDriver.CalneVoPilotID.Value, modelRaceEntry.CompletedLaps, modelRaceEntry.CompletedTime, modelRaceEntry.Points, modelRaceEntry.Top3Consecutive, modelRaceEntry.Top2Consecutive, modelRaceEntry.FastestLap, pilotRaceAddress, eventRaceAddress);

                        supplyBatch.Add(request);
                    }
                    catch //remove the bad requests
                    {
                        ScoringEngineGlobal.DataManager.BulkDeleteCalneVoSync(calneVoSync);
                    }
                }
            }

            return supplyBatch;
        }

        /// <summary>
        /// Deletes only the syncs the service accepted; error responses are dropped first, so their
        /// syncs stay queued and are sent again in a later batch. A null list does nothing.
        /// </summary>
        public static void CompleteBatch(List<CalneVoBatchResponseItem> calneVoBatchResponseDataItems)
        {
            if (calneVoBatchResponseDataItems == null)
                return;

            // Matching is by LID, so a response LID with no stored sync is simply ignored.
            calneVoBatchResponseDataItems = calneVoBatchResponseDataItems.Where(x => !x.IsError).ToList();

            List<CalneVoSync> syncsToDelete = ScoringEngineGlobal.DataManager.GetCalneVoSyncsByCalneVoSyncLIDList(calneVoBatchResponseDataItems.Select(x => x.LID).ToList());

            ScoringEngineGlobal.DataManager.BulkDeleteCalneVoSyncs(syncsToDelete);
        }
    }
}
