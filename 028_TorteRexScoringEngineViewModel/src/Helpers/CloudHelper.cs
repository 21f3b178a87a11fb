/*
 * Queues cloud sync work for scoring data through a DataManager. Each method either calls a
 * DataManager CreateCloudSync method for one item or a list, or appends CreateCloudSyncCommand
 * fragments to one string and runs that string once through ExecuteSQLCommand. The resync methods
 * go from tracks, decoders, classes and drivers to events, rounds and races, then to derived
 * outputs such as entry lists, lineups and results. Only ResyncAllItems clears stored sync IDs and
 * sync records before requeuing. Methods that take no DataManager parameter use the shared
 * ScoringEngineGlobal.DataManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers {
    public static partial class CloudHelper {

        #region Resync

        /// <summary>
        /// Rebuilds the whole sync queue. Both clearing calls run before every create call, so
        /// nothing this method queues afterward is touched by them. Tracks, events, rounds and
        /// races come from the active lists, while classes, drivers and decoders use the unfiltered
        /// getters.
        /// </summary>
        public static void ResyncAllItems(DataManager dataManager) {
            // update all currently existing CloudSyncID's to null
            dataManager.UpdateAllCloudSyncIDsToNullInTables();
            // delete all CloudSyncs to bring it down to nothing
            dataManager.DeleteCloudSyncsAll();
            // resync Tracks
            List<Track> currentTrackList = dataManager.GetTracksActive();
            // Tracks are queued as one batch from the active list, not one at a time.
            dataManager.CreateCloudSyncsByTracks(currentTrackList);
            // resync TrackDecoders
            QueueAllTrackDecoders(dataManager);
            // resync Classes
            List<RaceClass> currentClassList = dataManager.GetRaceClasses();
            dataManager.CreateCloudSyncsByRaceClasses(currentClassList);
            // resync Drivers
            List<Driver> currentDriversList = dataManager.GetDrivers();
            dataManager.CreateCloudSyncsByDrivers(currentDriversList);
            // resync Events
            List<Event> currentEventList = dataManager.GetEventsActive();
            dataManager.CreateCloudSyncsByEvents(currentEventList);
            // resync Rounds
            List<Round> currentRoundList = dataManager.GetRoundsActive();
            dataManager.CreateCloudSyncsByRounds(currentRoundList);
            // resync Races
            QueueAllRaces(dataManager);
            // entry lists
            string commandString = string.Empty;
            // All derived-output fragments from here on are gathered into one string and run
            // together. For example, 2 events and 3 rounds (1 qualifying) add 4 event fragments
            // and 4 round fragments before any race fragment.
            foreach (Event currentEvent in currentEventList) {
                commandString += dataManager.CreateCloudSyncCommand(CloudSyncType.EntryList, currentEvent.LID);
                commandString += dataManager.CreateCloudSyncCommand(CloudSyncType.Leaderboard, currentEvent.LID);
            }
            // lineups and qualifying and top qualifying
            foreach (Round currentRound in currentRoundList) {
                // Every round gets a lineup; only qualifying rounds also get a top qualifying
                // list.
                commandString += dataManager.CreateCloudSyncCommand(CloudSyncType.Lineup, currentRound.LID);
                if (currentRound.Type == RoundType.Qualifying) {
                    commandString += dataManager.CreateCloudSyncCommand(CloudSyncType.TopQualifyingList, currentRound.LID);
                }
            }
            // race results and multimain results
            foreach (Race currentRace in dataManager.GetRacesActive().Where(x => x.IsComplete).ToList()) {
                // Only completed races reach this point. A race also gets a multi-main result when
                // MultiMainCount is above 1 and MainLetter is set: MultiMainCount 3 with letter
                // set gives two fragments, MultiMainCount 1 gives one.
                commandString += dataManager.CreateCloudSyncCommand(CloudSyncType.RaceResults, currentRace.LID);
                if (currentRace.MultiMainCount > 1 && currentRace.MainLetter != null) {
                    commandString += dataManager.CreateCloudSyncCommand(CloudSyncType.MultiMainResults, currentRace.LID);
                }
            }
            // event final results
            foreach (Event nextEvent in currentEventList) {
                // Final results are queued only for events already marked complete.
                if (nextEvent.IsComplete) {
                    commandString += dataManager.CreateCloudSyncCommand(CloudSyncType.EventFinalResults, nextEvent.LID);
                }
            }
            // run the grouped commands
            dataManager.ExecuteSQLCommand(commandString);
            // resync practice sessions
            dataManager.CreateCloudSyncsByPracticeSessionsCurrentlyInDatabase();
        }

        /// <summary>
        /// Requeues the reference data only (tracks, decoders, classes, drivers), using the same
        /// steps as the start of the other resync methods. No events, rounds, races or results are
        /// queued, and existing sync records are left in place.
        /// </summary>
        public static void ResyncDriverItems(DataManager dataManager) {
            // resync tracks
            List<Track> currentTrackList = dataManager.GetTracksActive();
            dataManager.CreateCloudSyncsByTracks(currentTrackList);
            // resync TrackDecoders
            QueueAllTrackDecoders(dataManager);
            // resync Classes
            List<RaceClass> currentClassList = dataManager.GetRaceClasses();
            dataManager.CreateCloudSyncsByRaceClasses(currentClassList);
            // resync Drivers
            List<Driver> currentDriversList = dataManager.GetDrivers();
            dataManager.CreateCloudSyncsByDrivers(currentDriversList);
        }

        /// <summary>
        /// Resyncs the shared reference data plus one event and its rounds, races and derived
        /// outputs. Unlike ResyncAllItems it does not clear existing sync IDs or sync records
        /// first.
        /// </summary>
        public static void ResyncEventItems(DataManager dataManager, long eventLID) {
            // resync tracks
            List<Track> currentTrackList = dataManager.GetTracksActive();
            dataManager.CreateCloudSyncsByTracks(currentTrackList);
            // resync TrackDecoders
            QueueAllTrackDecoders(dataManager);
            // resync Classes
            List<RaceClass> currentClassList = dataManager.GetRaceClasses();
            dataManager.CreateCloudSyncsByRaceClasses(currentClassList);
            // resync Drivers
            List<Driver> currentDriversList = dataManager.GetDrivers();
            dataManager.CreateCloudSyncsByDrivers(currentDriversList);
            // resync Event
            Event currentEvent = dataManager.GetEvent(eventLID);
            // The event itself is queued by its LID; the fetched event is kept only for the
            // IsComplete check at the end.
            dataManager.CreateCloudSync(CloudSyncType.Event, eventLID);
            // resync Rounds
            List<Round> currentRoundList = dataManager.GetRoundsActiveByEventLIDByOrderNumber(eventLID);
            // Rounds come from the event's active rounds in order number order, and the same list
            // drives the lineup loop below.
            dataManager.CreateCloudSyncsByRounds(currentRoundList);
            // resync Races
            QueueAllRacesInEvent(dataManager, eventLID);
            // entry lists
            string commandString = string.Empty;
            // Entry list and leaderboard are keyed by the event LID, so each appears once here
            // rather than once per event.
            commandString += dataManager.CreateCloudSyncCommand(CloudSyncType.EntryList, eventLID);
            commandString += dataManager.CreateCloudSyncCommand(CloudSyncType.Leaderboard, eventLID);
            // lineups and qualifying and top qualifying
            foreach (Round currentRound in currentRoundList) {
                commandString += dataManager.CreateCloudSyncCommand(CloudSyncType.Lineup, currentRound.LID);
                if (currentRound.Type == RoundType.Qualifying) {
                    commandString += dataManager.CreateCloudSyncCommand(CloudSyncType.TopQualifyingList, currentRound.LID);
                }
            }
            // race results and multimain results
            foreach (Race currentRace in dataManager.GetRacesActiveForEvent(eventLID).Where(x => x.IsComplete).ToList()) {
                // Same rule as the full resync: completed races only, and a multi-main fragment
                // when MultiMainCount is above 1 and MainLetter is set.
                commandString += dataManager.CreateCloudSyncCommand(CloudSyncType.RaceResults, currentRace.LID);
                if (currentRace.MultiMainCount > 1 && currentRace.MainLetter != null) {
                    commandString += dataManager.CreateCloudSyncCommand(CloudSyncType.MultiMainResults, currentRace.LID);
                }
            }
            // event final results
            if (currentEvent.IsComplete) {
                commandString += dataManager.CreateCloudSyncCommand(CloudSyncType.EventFinalResults, eventLID);
            }
            // run the grouped commands
            dataManager.ExecuteSQLCommand(commandString);
        }

        #endregion

        #region Queue

        /// <summary>
        /// Queues every decoder returned by GetTrackDecoders, with no active filter.
        /// </summary>
        public static void QueueAllTrackDecoders(DataManager dataManager) {
            // get list of TrackDecoders
            List<TrackDecoder> trackDecoderList = dataManager.GetTrackDecoders();
            // sync TrackDecoder
            dataManager.CreateCloudSyncsByTrackDecoders(trackDecoderList);
        }

        public static void QueueAllRaces(DataManager dataManager) {
            // get list of Races
            List<Race> raceList = dataManager.GetRacesActive();
            // sync Race
            dataManager.CreateCloudSyncsByRaces(raceList);
        }

        /// <summary>
        /// Same query and call as QueueAllRacesInEvent.
        /// </summary>
        public static void QueueEventRaces(DataManager dataManager, long eventLID) {
            // get list of Races
            List<Race> raceList = dataManager.GetRacesActiveForEvent(eventLID);
            // sync Race
            dataManager.CreateCloudSyncsByRaces(raceList);
        }

        /// <summary>
        /// The round LID is the only argument passed to GetRacesActiveForEventByRoundLID.
        /// </summary>
        public static void QueueRoundRaces(DataManager dataManager, long roundLID) {
            // get list of Races
            List<Race> raceList = dataManager.GetRacesActiveForEventByRoundLID(roundLID);
            // sync Race
            dataManager.CreateCloudSyncsByRaces(raceList);
        }

        public static void QueueAllRacesInEvent(DataManager dataManager, long eventLID) {
            // get list of Races
            List<Race> raceList = dataManager.GetRacesActiveForEvent(eventLID);
            // sync Race
            dataManager.CreateCloudSyncsByRaces(raceList);
        }

        /// <summary>
        /// Adds one fragment for every active round, whatever its type, unlike the resync methods,
        /// which limit top qualifying lists to qualifying rounds. With no rounds, the empty string
        /// is still passed to ExecuteSQLCommand.
        /// </summary>
        public static void QueueAllTopQualifyingList(DataManager dataManager) {
            string commandString = string.Empty;
            // for each round
            List<Round> roundList = dataManager.GetRoundsActive();
            foreach (Round roundEntity in roundList) {
                // update TopQualifyingList
                commandString += dataManager.CreateCloudSyncCommand(CloudSyncType.TopQualifyingList, roundEntity.LID);
            }
            // run grouped commands
            dataManager.ExecuteSQLCommand(commandString);
        }

        /// <summary>
        /// Only completed active races get a race result fragment, and all fragments run in one
        /// call.
        /// </summary>
        public static void QueueAllRaceResults(DataManager dataManager) {
            string commandString = string.Empty;
            // for each race
            List<Race> raceList = dataManager.GetRacesActive().Where(x => x.IsComplete).ToList();
            foreach (Race raceEntity in raceList) {
                // update race result
                commandString += dataManager.CreateCloudSyncCommand(CloudSyncType.RaceResults, raceEntity.LID);
            }
            // run grouped commands
            dataManager.ExecuteSQLCommand(commandString);
        }

        /// <summary>
        /// Finds the races a registration took part in: entries give race LIDs, those LIDs load
        /// active races, and only completed races are queued for results.
        /// </summary>
        public static void QueueAllRaceResultsByEventRegistrationLID(DataManager dataManager, long eventRegistrationLID) {
            string commandString = string.Empty;
            // for each race
            List<RaceEntry> raceEntryList = dataManager.GetRaceEntriesByEventRegistrationLID(eventRegistrationLID);
            List<Race> raceList = dataManager.GetRacesActiveByRaceLIDList(raceEntryList.Select(x => x.RaceLID).ToList()).Where(x => x.IsComplete).ToList();
            foreach (Race raceEntity in raceList) {
                // update race result
                commandString += dataManager.CreateCloudSyncCommand(CloudSyncType.RaceResults, raceEntity.LID);
            }
            // run grouped commands
            dataManager.ExecuteSQLCommand(commandString);
        }

        /// <summary>
        /// The single-item queue methods below each make one CreateCloudSync call on the shared
        /// DataManager instead of building a command string.
        /// </summary>
        public static void QueueEntryList(long eventLID) {
            // queue that event's entry list
            ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.EntryList, eventLID);
        }

        /// <summary>
        /// The round's races are queued first, then the lineup record for the round itself.
        /// </summary>
        public static void QueueLineup(long roundLID) {
            // queue all the races in the round's lineup
            QueueRoundRaces(ScoringEngineGlobal.DataManager, roundLID);
            // queue that race lineup
            ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.Lineup, roundLID);
        }

        public static void QueueLeaderboard(long eventLID) {
            // queue that event leaderboard
            ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.Leaderboard, eventLID);
        }

        public static void QueueTimeTable(long eventLID) {
            ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.TimeTable, eventLID);
        }

        public static void QueueTopQualifyingList(long roundLID) {
            // queue that top qualifying list
            ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.TopQualifyingList, roundLID);
        }

        public static void QueueRaceResult(long raceLID) {
            // queue that race result
            ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.RaceResults, raceLID);
        }

        public static void QueueMultiMainResult(long raceLID) {
            // queue that multi main result
            ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.MultiMainResults, raceLID);
        }

        /// <summary>
        /// Queues multi-main results only for the first Main round in the event's order. If rounds
        /// are Qualifying(1), Main(2), Main(3), only round 2's races are checked.
        /// </summary>
        public static void QueueMultiMainResultsForEvent(long eventLID) {
            List<Round> roundList = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(eventLID);
            // With no active rounds there is nothing to queue and no command is run.
            if (roundList.Count == 0) {
                return;
            }
            Round tmpRound = roundList.Where(x => x.Type == RoundType.Main).FirstOrDefault();
            // An event without a Main round has no multi-main results, so the method returns
            // before building a command.
            if (tmpRound == null) {
                return;
            }
            string commandString = string.Empty;
            List<Race> raceList = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(tmpRound.LID);
            foreach (Race raceEntity in raceList) {
                // A race qualifies under the same rule as in the resync methods: MultiMainCount
                // above 1 and MainLetter set.
                if (raceEntity.MultiMainCount > 1 && raceEntity.MainLetter != null) {
                    // queue that multi main result
                    commandString += ScoringEngineGlobal.DataManager.CreateCloudSyncCommand(CloudSyncType.MultiMainResults, raceEntity.LID);
                }
            }
            ScoringEngineGlobal.DataManager.ExecuteSQLCommand(commandString);
        }

        public static void QueueFinalResults(long eventLID) {
            ScoringEngineGlobal.DataManager.CreateCloudSync(CloudSyncType.EventFinalResults, eventLID);
        }

        #endregion

        #region Get

        /// <summary>
        /// Reports how many sync records remain, taken straight from GetCloudSyncsCount on the
        /// shared DataManager.
        /// </summary>
        public static long GetCloudSyncsLeft() {
            return ScoringEngineGlobal.DataManager.GetCloudSyncsCount();
        }

        #endregion

    }
}
