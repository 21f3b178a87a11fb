/*
 * Applies a cloud batch response to local data by writing the cloud-assigned IDs onto the matching
 * local rows. Items are first reduced to those with state 1, and the local CloudSync records they
 * name through sid are loaded in one query. Seven blocks (Track, RaceClass, Event, Driver, Round,
 * Race, PracticeSession) then follow the same path: response item to CloudSync by LID, CloudSync
 * to model row by RowLID, and the item's gid is copied into the model's ID. Every changed ID adds
 * an update statement to one shared StringBuilder, which runs as a single SQL command before all
 * loaded CloudSync records are bulk-deleted.
 */
using TorteRex.Cloud.Objects.Methods;
using TorteRex.ScoringEngine.Model;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class CloudHelper
    {
        #region Public Methods

        /// <summary>
        /// Returns nothing. Its only effects are the in-memory ID changes on the loaded models, one
        /// combined SQL update and the removal of the CloudSync records that were processed.
        /// </summary>
        public static void CompleteBatch(List<CloudBatchResponseDataItem> cloudBatchResponseDataItems)
        {
            // A null list returns before any lookup, so no SQL runs and no CloudSync record is
            // deleted.
            if (cloudBatchResponseDataItems == null)
            {
                return;
            }

            // Only items with state 1 go further. Items with any other state are never matched,
            // and their CloudSync records are not loaded, so the bulk delete at the end leaves
            // them in place. Reassigning the parameter builds a new list, so the caller's list
            // keeps every item.
            cloudBatchResponseDataItems = cloudBatchResponseDataItems.Where(x => x.state == 1).ToList();
            // One lookup serves all seven types: sid holds a CloudSync LID, and each block below
            // filters this shared list rather than querying again.
            List<CloudSync> allCloudSyncs = ScoringEngineGlobal.DataManager.GetCloudSyncsByCloudSyncLIDList(cloudBatchResponseDataItems.Select(x => x.sid).ToList());
            // Collects the update statements from every type so they can run as one command after
            // all blocks finish.
            StringBuilder stringBuilder = new();

            // Each type block runs only when at least one surviving item has that exact type
            // string. The comparison is case-sensitive, so an item whose type matches none of the
            // seven is ignored apart from the final delete.
            if (cloudBatchResponseDataItems.Any(x => x.type == "Track"))
            {
                var trackResponses = cloudBatchResponseDataItems.Where(x => x.type == "Track").ToList();
                List<long> trackCloudSyncLIDs = trackResponses.Select(x => x.sid).ToList();
                // Keeps only the sync records named by Track items, so a RowLID from another type
                // cannot be looked up as a track.
                List<CloudSync> cloudSyncs = allCloudSyncs.Where(x => trackCloudSyncLIDs.Contains(x.LID)).ToList();
                // RowLID is the local key of the synced row, so this loads the tracks that the
                // batch covered.
                var modelTracks = ScoringEngineGlobal.DataManager.GetTracksByTrackLIDList(cloudSyncs.Select(x => x.RowLID).ToList());

                foreach (var modelTrack in modelTracks)
                {
                    // If two sync records point at the same track, only the first is used and the
                    // other's response item is not applied.
                    var trackCloudSync = cloudSyncs.Where(x => x.RowLID == modelTrack.LID).FirstOrDefault();
                    if (trackCloudSync != null)
                    {
                        // Closes the loop back to the response item. For example, a track with LID
                        // 5 and sync record LID 12 (RowLID 5) takes the gid of the Track item
                        // whose sid is 12.
                        var cloudBatchResponseDataItem = trackResponses.Where(x => x.sid == trackCloudSync.LID).FirstOrDefault();
                        if (cloudBatchResponseDataItem != null)
                        {
                            // Statements are added only for real changes. If the track's ID is
                            // already 42 and gid is 42, nothing is appended.
                            if (modelTrack.ID != cloudBatchResponseDataItem.gid)
                            {
                                // The model is updated before its SQL is generated, and the
                                // generator receives the model with the new ID.
                                modelTrack.ID = cloudBatchResponseDataItem.gid;
                                stringBuilder.Append(ScoringEngineGlobal.DataManager.GenerateUpdateTrackIDSQL(modelTrack));
                            }
                        }
                    }
                }
            }

            // Same steps as the Track block, applied to race classes and their own generator.
            if (cloudBatchResponseDataItems.Any(x => x.type == "RaceClass"))
            {
                var raceClassResponses = cloudBatchResponseDataItems.Where(x => x.type == "RaceClass").ToList();
                List<long> raceClassCloudSyncLIDs = raceClassResponses.Select(x => x.sid).ToList();
                List<CloudSync> cloudSyncs = allCloudSyncs.Where(x => raceClassCloudSyncLIDs.Contains(x.LID)).ToList();
                var modelRaceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(cloudSyncs.Select(x => x.RowLID).ToList());

                foreach (var modelRaceClass in modelRaceClasses)
                {
                    var raceClassCloudSync = cloudSyncs.Where(x => x.RowLID == modelRaceClass.LID).FirstOrDefault();
                    if (raceClassCloudSync != null)
                    {
                        var cloudBatchResponseDataItem = raceClassResponses.Where(x => x.sid == raceClassCloudSync.LID).FirstOrDefault();
                        if (cloudBatchResponseDataItem != null)
                        {
                            if (modelRaceClass.ID != cloudBatchResponseDataItem.gid)
                            {
                                modelRaceClass.ID = cloudBatchResponseDataItem.gid;
                                stringBuilder.Append(ScoringEngineGlobal.DataManager.GenerateUpdateRaceClassIDSQL(modelRaceClass));
                            }
                        }
                    }
                }
            }

            // Same steps for events. Each block uses its own filtered cloudSyncs, so matching
            // stays within one type.
            if (cloudBatchResponseDataItems.Any(x => x.type == "Event"))
            {
                var eventResponses = cloudBatchResponseDataItems.Where(x => x.type == "Event").ToList();
                List<long> eventCloudSyncLIDs = eventResponses.Select(x => x.sid).ToList();
                List<CloudSync> cloudSyncs = allCloudSyncs.Where(x => eventCloudSyncLIDs.Contains(x.LID)).ToList();
                var modelEvents = ScoringEngineGlobal.DataManager.GetEventsByEventLIDList(cloudSyncs.Select(x => x.RowLID).ToList());

                foreach (var modelEvent in modelEvents)
                {
                    var eventCloudSync = cloudSyncs.Where(x => x.RowLID == modelEvent.LID).FirstOrDefault();
                    if (eventCloudSync != null)
                    {
                        var cloudBatchResponseDataItem = eventResponses.Where(x => x.sid == eventCloudSync.LID).FirstOrDefault();
                        if (cloudBatchResponseDataItem != null)
                        {
                            if (modelEvent.ID != cloudBatchResponseDataItem.gid)
                            {
                                modelEvent.ID = cloudBatchResponseDataItem.gid;
                                stringBuilder.Append(ScoringEngineGlobal.DataManager.GenerateUpdateEventIDSQL(modelEvent));
                            }
                        }
                    }
                }
            }

            // Same steps for drivers.
            if (cloudBatchResponseDataItems.Any(x => x.type == "Driver"))
            {
                var driverResponses = cloudBatchResponseDataItems.Where(x => x.type == "Driver").ToList();
                List<long> driverCloudSyncLIDs = driverResponses.Select(x => x.sid).ToList();
                List<CloudSync> cloudSyncs = allCloudSyncs.Where(x => driverCloudSyncLIDs.Contains(x.LID)).ToList();
                var modelDrivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(cloudSyncs.Select(x => x.RowLID).ToList());

                foreach (var modelDriver in modelDrivers)
                {
                    var driverCloudSync = cloudSyncs.Where(x => x.RowLID == modelDriver.LID).FirstOrDefault();
                    if (driverCloudSync != null)
                    {
                        var cloudBatchResponseDataItem = driverResponses.Where(x => x.sid == driverCloudSync.LID).FirstOrDefault();
                        if (cloudBatchResponseDataItem != null)
                        {
                            if (modelDriver.ID != cloudBatchResponseDataItem.gid)
                            {
                                modelDriver.ID = cloudBatchResponseDataItem.gid;
                                stringBuilder.Append(ScoringEngineGlobal.DataManager.GenerateUpdateDriverIDSQL(modelDriver));
                            }
                        }
                    }
                }
            }

            // Same steps for rounds.
            if (cloudBatchResponseDataItems.Any(x => x.type == "Round"))
            {
                var roundResponses = cloudBatchResponseDataItems.Where(x => x.type == "Round").ToList();
                List<long> roundCloudSyncLIDs = roundResponses.Select(x => x.sid).ToList();
                List<CloudSync> cloudSyncs = allCloudSyncs.Where(x => roundCloudSyncLIDs.Contains(x.LID)).ToList();
                var modelRounds = ScoringEngineGlobal.DataManager.GetRoundsByRoundLIDList(cloudSyncs.Select(x => x.RowLID).ToList());

                foreach (var modelRound in modelRounds)
                {
                    var roundCloudSync = cloudSyncs.Where(x => x.RowLID == modelRound.LID).FirstOrDefault();
                    if (roundCloudSync != null)
                    {
                        var cloudBatchResponseDataItem = roundResponses.Where(x => x.sid == roundCloudSync.LID).FirstOrDefault();
                        if (cloudBatchResponseDataItem != null)
                        {
                            if (modelRound.ID != cloudBatchResponseDataItem.gid)
                            {
                                modelRound.ID = cloudBatchResponseDataItem.gid;
                                stringBuilder.Append(ScoringEngineGlobal.DataManager.GenerateUpdateRoundIDSQL(modelRound));
                            }
                        }
                    }
                }
            }

            // Same steps for races. The exact type match keeps "Race" items apart from "RaceClass"
            // items.
            if (cloudBatchResponseDataItems.Any(x => x.type == "Race"))
            {
                var raceResponses = cloudBatchResponseDataItems.Where(x => x.type == "Race").ToList();
                List<long> raceCloudSyncLIDs = raceResponses.Select(x => x.sid).ToList();
                List<CloudSync> cloudSyncs = allCloudSyncs.Where(x => raceCloudSyncLIDs.Contains(x.LID)).ToList();
                var modelRaces = ScoringEngineGlobal.DataManager.GetRacesByRaceLIDList(cloudSyncs.Select(x => x.RowLID).ToList());

                foreach (var modelRace in modelRaces)
                {
                    var raceCloudSync = cloudSyncs.Where(x => x.RowLID == modelRace.LID).FirstOrDefault();
                    if (raceCloudSync != null)
                    {
                        var cloudBatchResponseDataItem = raceResponses.Where(x => x.sid == raceCloudSync.LID).FirstOrDefault();
                        if (cloudBatchResponseDataItem != null)
                        {
                            if (modelRace.ID != cloudBatchResponseDataItem.gid)
                            {
                                modelRace.ID = cloudBatchResponseDataItem.gid;
                                stringBuilder.Append(ScoringEngineGlobal.DataManager.GenerateUpdateRaceIDSQL(modelRace));
                            }
                        }
                    }
                }
            }

            // Same steps for practice sessions, the last type handled before the combined SQL
            // runs.
            if (cloudBatchResponseDataItems.Any(x => x.type == "PracticeSession"))
            {
                var practiceSessionResponses = cloudBatchResponseDataItems.Where(x => x.type == "PracticeSession").ToList();
                List<long> practiceSessionCloudSyncLIDs = practiceSessionResponses.Select(x => x.sid).ToList();
                List<CloudSync> cloudSyncs = allCloudSyncs.Where(x => practiceSessionCloudSyncLIDs.Contains(x.LID)).ToList();
                var modelPracticeSessions = ScoringEngineGlobal.DataManager.GetPracticeSessionsByPracticeSessionLIDList(cloudSyncs.Select(x => x.RowLID).ToList());

                foreach (var modelPracticeSession in modelPracticeSessions)
                {
                    var practiceSessionCloudSync = cloudSyncs.Where(x => x.RowLID == modelPracticeSession.LID).FirstOrDefault();
                    if (practiceSessionCloudSync != null)
                    {
                        var cloudBatchResponseDataItem = practiceSessionResponses.Where(x => x.sid == practiceSessionCloudSync.LID).FirstOrDefault();
                        if (cloudBatchResponseDataItem != null)
                        {
                            if (modelPracticeSession.ID != cloudBatchResponseDataItem.gid)
                            {
                                modelPracticeSession.ID = cloudBatchResponseDataItem.gid;
                                stringBuilder.Append(ScoringEngineGlobal.DataManager.GenerateUpdatePracticeSessionIDSQL(modelPracticeSession));
                            }
                        }
                    }
                }
            }

            // When no ID changed in any block, no command is sent.
            if (stringBuilder.Length > 0)
            {
                // All appended statements go to the database in one call, in block order: tracks,
                // race classes, events, drivers, rounds, races and then practice sessions.
                ScoringEngineGlobal.DataManager.ExecuteSQLCommand(stringBuilder.ToString());
            }

            // Deletes every CloudSync record loaded at the start. This includes records whose
            // model row was not found, whose ID was already current, or whose type matched no
            // block. If the SQL command throws, this line is not reached and the records remain.
            ScoringEngineGlobal.DataManager.BulkDeleteCloudSyncs(allCloudSyncs);
        }
        #endregion Public Methods
    }
}
