/*
 * Builds one outgoing cloud batch from pending sync entries held by the data manager. SupplyBatch
 * first reads how many entries remain. It then takes one tier of entries and de-duplicates them.
 * For each entity kind it loads the model rows named by the entries' RowLID values, converts them
 * with the converter and generator methods of this partial class, and wraps each result in a
 * request item whose sid is the entry's own LID. Entries whose conversion gives nothing, or a
 * payload failing a sanity check, are removed through BulkDeleteCloudSync while the batch is being
 * built, so the call changes stored sync state as well as returning a list.
 */
using System.Collections.Generic;
using System.Linq;
using TorteRex.Cloud.Objects.Methods;
using CloudBatchObjects = TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;
using Country = TorteRex.ScoringEngine.Model.Country;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class CloudHelper
    {
        /// <summary>
        /// Returns the request items for one upload round and reports the remaining entry count
        /// through cloudSyncsLeft; that count is read before any other work. batchMax is passed
        /// unchanged to whichever tier query runs. Items are grouped by kind in the order of the
        /// sections below, not in the order the entries were fetched. An empty list comes back both
        /// when nothing is pending and when every fetched entry was skipped or deleted.
        /// </summary>
        public static List<CloudBatchRequestItem> SupplyBatch(int batchMax, out long cloudSyncsLeft)
        {
            // Every section below appends to this list and it is returned as is, so the result is
            // never null.
            List<CloudBatchRequestItem> cloudBatch = new List<CloudBatchRequestItem>();

            // Assigned before the early return, so the caller gets the count even when no batch is
            // built.
            cloudSyncsLeft = GetCloudSyncsLeft();

            // A count of exactly zero ends the call with an empty batch, and no tier queries are
            // issued.
            if (cloudSyncsLeft == 0)
                return cloudBatch;

            // This empty list is replaced straight away by the first tier query's result.
            List<CloudSync> batchableActiveCloudSyncs = new List<CloudSync>();

            // Track, TrackDecoder, RaceClass, Drivers
            batchableActiveCloudSyncs = ScoringEngineGlobal.DataManager.GetCloudSyncsTracksRaceClassesDriversTopN(batchMax);

            // Each later tier runs only while every earlier one has returned nothing, so one call
            // ships entries from a single tier. For example, if the first query returns three
            // entries, none of the other five queries runs in this call.
            if (batchableActiveCloudSyncs.Count == 0)
                // Event, Decoder
                batchableActiveCloudSyncs = ScoringEngineGlobal.DataManager.GetCloudSyncsDecodersEventsTopN(batchMax);

            if (batchableActiveCloudSyncs.Count == 0)
                // EntryList, Round
                batchableActiveCloudSyncs = ScoringEngineGlobal.DataManager.GetCloudSyncsEntryListsRoundsTopN(batchMax);

            if (batchableActiveCloudSyncs.Count == 0)
                // Race, TQList
                batchableActiveCloudSyncs = ScoringEngineGlobal.DataManager.GetCloudSyncsRacesTQListsTopN(batchMax);

            if (batchableActiveCloudSyncs.Count == 0)
                // Lineup, RaceResult, Leaderboard, MultiMainResult, FinalResult
                batchableActiveCloudSyncs = ScoringEngineGlobal.DataManager.GetCloudSyncsLineupsRaceResultsLeaderboardsMultiMainResultsFinalResultsTopN(batchMax);

            if (batchableActiveCloudSyncs.Count == 0)
                // Practice Session
                batchableActiveCloudSyncs = ScoringEngineGlobal.DataManager.GetCloudSyncsPracticeSessionsTopN(batchMax);

            // De-duplication happens before any section reads the list, so both the typed sections
            // and the final switch work on the reduced set.
            batchableActiveCloudSyncs = BatchDeDuping(batchableActiveCloudSyncs);

            // Each section below follows one pattern: collect the RowLID values of one entry kind,
            // load the matching rows with a single list query, convert each row, then find the
            // entry again by kind and RowLID to get the sid.
            if (batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Track).Any())
            {
                // For Track entries, RowLID holds the track's LID.
                List<long> trackLIDsList = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Track).Select(x => x.RowLID).ToList();
                // The loop runs over the rows actually returned, so a RowLID with no stored track
                // simply produces no item.
                List<Track> modelTracks = ScoringEngineGlobal.DataManager.GetTracksByTrackLIDList(trackLIDsList);
                foreach (Track modelTrack in modelTracks)
                {
                    CloudBatchObjects.Track cloudTrack = ConvertFromModelTrackToCloudTrack(modelTrack);

                    // A null track conversion is passed over and no delete is issued, so the entry
                    // stays in storage for a later call.
                    if (cloudTrack != null)
                    {
                        // Filtering on Type as well as RowLID stops a track payload from taking
                        // the sid of an entry of another kind that has the same RowLID.
                        CloudSync activeCloudSync = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Track && x.RowLID == modelTrack.LID).FirstOrDefault();

                        if (activeCloudSync != null)
                        {
                            CloudBatchRequestItem cloudBatchRequestItem = new CloudBatchRequestItem();

                            // sid is the sync entry's LID, not the track's LID, and the type
                            // string labels the payload kind.
                            cloudBatchRequestItem.sid = activeCloudSync.LID;
                            cloudBatchRequestItem.type = "Track";
                            cloudBatchRequestItem.data = cloudTrack;

                            cloudBatch.Add(cloudBatchRequestItem);
                        }
                    }
                }
            }

            // Unlike tracks, decoders are walked by the requested LID list. An LID whose row was
            // not loaded still reaches the converter, and a null conversion deletes the entry
            // instead of leaving it in place.
            if (batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.TrackDecoder).Any())
            {
                List<long> trackDecoderLIDsList = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.TrackDecoder).Select(x => x.RowLID).ToList();
                // All decoders are loaded in one query and matched to each LID inside the loop.
                List<TrackDecoder> modelTrackDecoders = ScoringEngineGlobal.DataManager.GetTrackDecodersByTrackDecoderLIDList(trackDecoderLIDsList);
                foreach (long trackDecoderLID in trackDecoderLIDsList)
                {
                    // FirstOrDefault gives null when the query returned no decoder with this LID.
                    TrackDecoder modelTrackDecoder = modelTrackDecoders.Where(x => x.LID == trackDecoderLID).FirstOrDefault();
                    CloudBatchObjects.TrackDecoder cloudTrackDecoder = ConvertFromModelDecoderToCloudTrackDecoder(modelTrackDecoder);

                    if (cloudTrackDecoder != null)
                    {
                        // Matched on the model's LID, which equals trackDecoderLID on this path
                        // because the model was looked up by it.
                        CloudSync activeCloudSync = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.TrackDecoder && x.RowLID == modelTrackDecoder.LID).FirstOrDefault();

                        if (activeCloudSync != null)
                        {
                            CloudBatchRequestItem cloudBatchRequestItem = new CloudBatchRequestItem();

                            cloudBatchRequestItem.sid = activeCloudSync.LID;
                            cloudBatchRequestItem.type = "TrackDecoder";
                            cloudBatchRequestItem.data = cloudTrackDecoder;

                            cloudBatch.Add(cloudBatchRequestItem);
                        }
                    }
                    else
                    {
                        // Looked up by trackDecoderLID rather than through the model, since on
                        // this branch the model may be null.
                        CloudSync batchableActiveCloudSync = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.TrackDecoder && x.RowLID == trackDecoderLID).FirstOrDefault();
                        if (batchableActiveCloudSync != null)
                        {
                            // The entry is deleted from storage but stays in the in-memory list.
                            // No later section or switch case handles the TrackDecoder kind, so it
                            // is not touched again in this call.
                            ScoringEngineGlobal.DataManager.BulkDeleteCloudSync(batchableActiveCloudSync);
                        }
                    }
                }
            }

            // Race classes follow the track pattern: only loaded rows are converted, and a null
            // conversion leaves the entry in place without a delete.
            if (batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.RaceClass).Any())
            {
                List<long> raceClassLIDsList = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.RaceClass).Select(x => x.RowLID).ToList();
                List<RaceClass> saveableRaceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(raceClassLIDsList);
                // Iterates the loaded classes, so a requested LID with no row adds nothing.
                foreach (RaceClass modelRaceClass in saveableRaceClasses)
                {
                    CloudBatchObjects.RaceClass cloudRaceClass = ConvertFromModelRaceClassToCloudRaceClass(modelRaceClass);

                    if (cloudRaceClass != null)
                    {
                        CloudSync activeCloudSync = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.RaceClass && x.RowLID == modelRaceClass.LID).FirstOrDefault();

                        if (activeCloudSync != null)
                        {
                            CloudBatchRequestItem cloudBatchRequestItem = new CloudBatchRequestItem();

                            cloudBatchRequestItem.sid = activeCloudSync.LID;
                            cloudBatchRequestItem.type = "RaceClass";
                            cloudBatchRequestItem.data = cloudRaceClass;

                            cloudBatch.Add(cloudBatchRequestItem);
                        }
                    }
                }
            }

            // Converting an event needs its track, so the tracks of all loaded events are fetched
            // with one extra query.
            if (batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Event).Any())
            {
                List<long> eventLIDsList = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Event).Select(x => x.RowLID).ToList();
                List<Event> modelTrackEvents = ScoringEngineGlobal.DataManager.GetEventsByEventLIDList(eventLIDsList);
                // TrackLID values are not de-duplicated here, so several events at one track send
                // that LID more than once.
                List<Track> modelTracks = ScoringEngineGlobal.DataManager.GetTracksByTrackLIDList(modelTrackEvents.Select(x => x.TrackLID).ToList());
                foreach (Event modelTrackEvent in modelTrackEvents)
                {
                    // An event whose track is not among the loaded tracks is skipped entirely; its
                    // entry is neither sent nor deleted.
                    Track modelTrackForEvent = modelTracks.Where(x => x.LID == modelTrackEvent.TrackLID).FirstOrDefault();
                    if (modelTrackForEvent != null)
                    {
                        CloudBatchObjects.Event cloudEvent = ConvertFromModelEventToCloudEvent(modelTrackEvent, modelTrackForEvent);

                        if (cloudEvent != null)
                        {
                            CloudSync activeCloudSync = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Event && x.RowLID == modelTrackEvent.LID).FirstOrDefault();

                            if (activeCloudSync != null)
                            {
                                CloudBatchRequestItem cloudBatchRequestItem = new CloudBatchRequestItem();

                                cloudBatchRequestItem.sid = activeCloudSync.LID;
                                cloudBatchRequestItem.type = "Event";
                                cloudBatchRequestItem.data = cloudEvent;

                                cloudBatch.Add(cloudBatchRequestItem);
                            }
                        }
                    }
                }
            }

            // Drivers are sent together with a profile and a membership. Each of these is loaded
            // once for the whole LID list and then matched per driver.
            if (batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Driver).Any())
            {
                List<long> driverLIDsList = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Driver).Select(x => x.RowLID).ToList();
                List<Driver> modelDrivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(driverLIDsList);
                // Profiles and memberships are queried by driver LID, the same list used for the
                // drivers themselves.
                List<DriverProfile> modelDriverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(driverLIDsList);
                List<DriverMembership> modelDriverMemberships = ScoringEngineGlobal.DataManager.GetDriverMembershipsByDriverLIDList(driverLIDsList);
                foreach (Driver modelDriver in modelDrivers)
                {
                    // Either lookup gives null when the driver has no such row, and that null goes
                    // to the converter unchanged. If there are several rows, the first in query
                    // order is used.
                    DriverProfile modelDriverProfileForDriver = modelDriverProfiles.Where(x => x.DriverLID == modelDriver.LID).FirstOrDefault();
                    DriverMembership modelDriverMembershipForDriver = modelDriverMemberships.Where(x => x.DriverLID == modelDriver.LID).FirstOrDefault();

                    CloudBatchObjects.Driver cloudDriver = ConvertFromModelDriverToCloudDriver(modelDriver, modelDriverProfileForDriver, modelDriverMembershipForDriver);

                    if (cloudDriver != null)
                    {
                        CloudSync activeCloudSync = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Driver && x.RowLID == modelDriver.LID).FirstOrDefault();

                        if (activeCloudSync != null)
                        {
                            CloudBatchRequestItem cloudBatchRequestItem = new CloudBatchRequestItem();

                            cloudBatchRequestItem.sid = activeCloudSync.LID;
                            cloudBatchRequestItem.type = "Driver";
                            cloudBatchRequestItem.data = cloudDriver;

                            cloudBatch.Add(cloudBatchRequestItem);
                        }
                    }
                }

            }

            // A round is converted together with its parent event, which is fetched through the
            // rounds' EventLID values.
            if (batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Round).Any())
            {
                List<long> roundLIDsList = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Round).Select(x => x.RowLID).ToList();
                List<Round> modelRounds = ScoringEngineGlobal.DataManager.GetRoundsByRoundLIDList(roundLIDsList);
                // One event query serves all rounds in this batch.
                List<Event> modelTrackEvents = ScoringEngineGlobal.DataManager.GetEventsByEventLIDList(modelRounds.Select(x => x.EventLID).ToList());
                foreach (Round modelRound in modelRounds)
                {
                    // The event may be null if it was not loaded; the converter receives it
                    // unchecked, and a null result leaves the entry in storage.
                    Event modelEvent = modelTrackEvents.Where(x => x.LID == modelRound.EventLID).FirstOrDefault();
                    CloudBatchObjects.Round cloudRound = ConvertFromModelRoundToCloudRound(modelRound, modelEvent);

                    if (cloudRound != null)
                    {
                        CloudSync activeCloudSync = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Round && x.RowLID == modelRound.LID).FirstOrDefault();

                        if (activeCloudSync != null)
                        {
                            CloudBatchRequestItem cloudBatchRequestItem = new CloudBatchRequestItem();

                            cloudBatchRequestItem.sid = activeCloudSync.LID;
                            cloudBatchRequestItem.type = "Round";
                            cloudBatchRequestItem.data = cloudRound;

                            cloudBatch.Add(cloudBatchRequestItem);
                        }
                    }
                }
            }

            // A race payload draws on its round, event and race class, plus the classes its
            // entrants are registered in. That is why the loads chain from races to rounds to
            // events, and from races to entries to registrations to classes.
            if (batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Race).Any())
            {
                List<long> raceLIDsList = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Race).Select(x => x.RowLID).ToList();
                List<Race> modelRaces = ScoringEngineGlobal.DataManager.GetRacesByRaceLIDList(raceLIDsList);
                // Rounds are loaded through the races' RoundLID values, and events through those
                // rounds.
                List<Round> modelRounds = ScoringEngineGlobal.DataManager.GetRoundsByRoundLIDList(modelRaces.Select(x => x.RoundLID).ToList());
                List<Event> modelTrackEvents = ScoringEngineGlobal.DataManager.GetEventsByEventLIDList(modelRounds.Select(x => x.EventLID).ToList());
                List<RaceClass> modelRaceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(modelRaces.Select(x => x.RaceClassLID).ToList());
                // Entries for all races in the batch come back in one list, which the loop splits
                // per race by RaceLID.
                List<RaceEntry> modelRaceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(modelRaces.Select(x => x.LID).ToList());
                // Registrations are reached only through race entries, so a registration with no
                // entry in these races is never loaded.
                List<EventRegistration> modelEventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(modelRaceEntries.Select(x => x.EventRegistrationLID).ToList());
                // These are the classes of the entrants' registrations, which can differ from each
                // race's own class held in modelRaceClasses.
                List<RaceClass> modelRaceClassesMembership = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(modelEventRegistrations.Select(x => x.RaceClassLID).ToList());
                foreach (Race modelRace in modelRaces)
                {
                    // The race's round has to be among the loaded rounds, because its EventLID is
                    // read on the next line without a check.
                    Round modelRoundForRace = modelRounds.Where(x => x.LID == modelRace.RoundLID).FirstOrDefault();
                    Event modelEventForRace = modelTrackEvents.Where(x => x.LID == modelRoundForRace.EventLID).FirstOrDefault();
                    RaceClass modelRaceClassForRace = modelRaceClasses.Where(x => x.LID == modelRace.RaceClassLID).FirstOrDefault();
                    // Only the entries whose RaceLID matches this race are kept.
                    List<RaceEntry> modelRaceEntriesForRace = modelRaceEntries.Where(x => x.RaceLID == modelRace.LID).ToList();
                    // Registrations are picked through this race's entries, so a registration
                    // appears once even when two entries point at it.
                    List<EventRegistration> modelEventRegistrationsForRace = modelEventRegistrations.Where(x => modelRaceEntriesForRace.Select(y => y.EventRegistrationLID).Contains(x.LID)).ToList();
                    // Classes are matched by LID against the registrations' classes, so each class
                    // appears at most once however many entrants share it.
                    List<RaceClass> modelRaceClassesMembershipForRace = modelRaceClassesMembership.Where(x => modelEventRegistrationsForRace.Select(y => y.RaceClassLID).Contains(x.LID)).ToList();
                    // Shared selection mode is on when the race's entrants span more than one
                    // class. For example, entrants registered in two classes give a count of 2 and
                    // true, while entrants all in one class give false.
                    bool isSharedSelectionMode = modelRaceClassesMembershipForRace.Count > 1;
                    // Class IDs follow the order of modelRaceClassesMembership, and a missing ID
                    // is written as 0. For example, classes whose IDs are 7 and unset yield [7,
                    // 0].
                    List<long> raceClassIDsForSharedSelectionMode = modelRaceClassesMembershipForRace.Select(x => (x.ID.HasValue ? x.ID.Value : 0)).ToList();

                    CloudBatchObjects.Race cloudRace = GenerateCloudRace(modelRace, modelRoundForRace, modelEventForRace, modelRaceClassForRace, isSharedSelectionMode, raceClassIDsForSharedSelectionMode);

                    // A race payload is sent only when it exists and has a non-zero order_number.
                    // Otherwise the entry is deleted, so an unnumbered race is dropped from
                    // syncing for this entry instead of being tried again.
                    if (cloudRace != null && cloudRace.order_number != 0)
                    {
                        CloudSync activeCloudSync = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Race && x.RowLID == modelRace.LID).FirstOrDefault();

                        if (activeCloudSync != null)
                        {
                            CloudBatchRequestItem cloudBatchRequestItem = new CloudBatchRequestItem();

                            cloudBatchRequestItem.sid = activeCloudSync.LID;
                            cloudBatchRequestItem.type = "Race";
                            cloudBatchRequestItem.data = cloudRace;

                            cloudBatch.Add(cloudBatchRequestItem);
                        }
                    }
                    else
                    {
                        // Same lookup as in the sending branch, repeated because that branch's
                        // variable is out of scope here.
                        CloudSync batchableActiveCloudSync = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Race && x.RowLID == modelRace.LID).FirstOrDefault();
                        if (batchableActiveCloudSync != null)
                        {
                            ScoringEngineGlobal.DataManager.BulkDeleteCloudSync(batchableActiveCloudSync);
                        }
                    }
                }
            }

            // For lineups, the entry's RowLID is a round LID, not a race LID. One lineup payload
            // is built per round from that round's active races and its event's registrations,
            // drivers, classes, profiles, car data, transponders and FPV frequencies.
            if (batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Lineup).Any())
            {
                // The variable holds round LIDs taken from Lineup entries.
                List<long> roundLIDsList = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Lineup).Select(x => x.RowLID).ToList();
                List<Round> modelRounds = ScoringEngineGlobal.DataManager.GetRoundsByRoundLIDList(roundLIDsList);
                List<Event> modelTrackEvents = ScoringEngineGlobal.DataManager.GetEventsByEventLIDList(modelRounds.Select(x => x.EventLID).ToList());
                List<Track> modelTracks = ScoringEngineGlobal.DataManager.GetTracksByTrackLIDList(modelTrackEvents.Select(x => x.TrackLID).ToList());
                // Races are requested through the active, order-number query, and the per-round
                // filter below keeps the order that query returns.
                List<Race> modelRaces = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDListByOrderNumber(modelRounds.Select(x => x.LID).ToList());
                // Registrations are loaded by event LID, so each lineup gets every registration of
                // its event, not only those with race entries.
                List<EventRegistration> modelEventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventLIDList(modelTrackEvents.Select(x => x.LID).ToList());
                List<Driver> modelDrivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(modelEventRegistrations.Select(x => x.DriverLID).ToList());
                List<RaceClass> modelRaceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(modelEventRegistrations.Select(x => x.RaceClassLID).ToList());
                List<DriverProfile> modelDriverProfiles = ScoringEngineGlobal.DataManager.GetDriverProfilesByDriverLIDList(modelDrivers.Select(x => x.LID).ToList());
                // Countries and FPV frequencies are reference lists loaded in full and passed to
                // every lineup unchanged.
                List<Country> modelCountries = ScoringEngineGlobal.DataManager.GetCountriesOrderedByName();
                List<RaceClass> modelRaceClassesForRaces = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(modelRaces.Select(x => x.RaceClassLID).ToList());
                List<RaceEntry> modelRaceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(modelRaces.Select(x => x.LID).ToList());
                // Car information, transponders and event FPV frequencies are loaded for all
                // rounds together and passed to every lineup as loaded, without per-round
                // filtering.
                List<DriverRaceClassCarInformation> modelDriverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByEventRegistrationLIDList(modelEventRegistrations.Select(x=>x.LID).ToList());
                List<DriverRaceClassTransponder> modelDriverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByEventRegistrationLIDList(modelEventRegistrations.Select(x => x.LID).ToList());
                List<EventFPVFrequency> modelEventFPVFrequencies = ScoringEngineGlobal.DataManager.GetEventFPVFrequenciesByEventLIDList(modelRounds.Select(x=>x.EventLID).ToList());
                List<FPVFrequency> modelFPVFrequencies = ScoringEngineGlobal.DataManager.GetFPVFrequenciesOrderByFrequency();
                // Each round yields one lineup, or one delete when generation returns null.
                foreach (Round modelRound in modelRounds)
                {
                    Event modelTrackEventForRound = modelTrackEvents.Where(x => x.LID == modelRound.EventLID).FirstOrDefault();
                    // The round's event has to be among the loaded events, because its TrackLID
                    // and LID are read directly.
                    Track modelTrackForRound = modelTracks.Where(x => x.LID == modelTrackEventForRound.TrackLID).FirstOrDefault();
                    // Per-round slices are cut from the batch-wide lists: registrations by event,
                    // then drivers, classes and profiles through those registrations.
                    List<EventRegistration> modelEventRegistrationsForRound = modelEventRegistrations.Where(x => x.EventLID == modelTrackEventForRound.LID).ToList();
                    List<Driver> modelDriversForRound = modelDrivers.Where(x => modelEventRegistrationsForRound.Select(y => y.DriverLID).Contains(x.LID)).ToList();
                    List<RaceClass> modelRaceClassesForRound = modelRaceClasses.Where(x => modelEventRegistrationsForRound.Select(y => y.RaceClassLID).Contains(x.LID)).ToList();
                    List<DriverProfile> modelDriverProfilesForRound = modelDriverProfiles.Where(x => modelDriversForRound.Select(y => y.LID).Contains(x.DriverLID)).ToList();
                    List<Race> modelRacesForRound = modelRaces.Where(x => x.RoundLID == modelRound.LID).ToList();
                    List<RaceClass> modelRaceClassesForRace = modelRaceClassesForRaces.Where(x => modelRacesForRound.Select(y => y.RaceClassLID).Contains(x.LID)).ToList();
                    // Race entries are narrowed to this round's races only, and race classes to
                    // the classes those races run in.
                    List<RaceEntry> modelRaceEntriesForRace = modelRaceEntries.Where(x => modelRacesForRound.Select(y => y.LID).Contains(x.RaceLID)).ToList();

                    // Argument order must match GenerateCloudLineup's parameter list, since
                    // several arguments share a type, such as the two RaceClass lists.
                    CloudBatchObjects.Lineup cloudLineup = GenerateCloudLineup(modelRound, modelTrackEventForRound, modelTrackForRound, modelEventRegistrationsForRound, modelDriversForRound, modelRaceClassesForRound, modelDriverProfilesForRound, modelCountries, modelRacesForRound, modelRaceClassesForRace, modelRaceEntriesForRace, modelDriverRaceClassCarInformations, modelDriverRaceClassTransponders, modelEventFPVFrequencies, modelFPVFrequencies);

                    if (cloudLineup != null)
                    {
                        CloudSync activeCloudSync = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Lineup && x.RowLID == modelRound.LID).FirstOrDefault();

                        if (activeCloudSync != null)
                        {
                            CloudBatchRequestItem cloudBatchRequestItem = new CloudBatchRequestItem();

                            cloudBatchRequestItem.sid = activeCloudSync.LID;
                            cloudBatchRequestItem.type = "Lineup";
                            cloudBatchRequestItem.data = cloudLineup;

                            cloudBatch.Add(cloudBatchRequestItem);
                        }
                    }
                    else
                    {
                        // A null lineup deletes the round's Lineup entry, keyed by the round LID.
                        CloudSync batchableActiveCloudSync = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.Lineup && x.RowLID == modelRound.LID).FirstOrDefault();
                        if (batchableActiveCloudSync != null)
                        {
                            ScoringEngineGlobal.DataManager.BulkDeleteCloudSync(batchableActiveCloudSync);
                        }
                    }
                }
            }

            // For race results, RowLID is a race LID. The loads mirror the race section and add
            // drivers, adjustments, laps, sectors, segments, car information and timeline records.
            if (batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.RaceResult).Any())
            {
                // The same race LIDs are reused below for the timeline query.
                List<long> raceLIDsList = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.RaceResult).Select(x => x.RowLID).ToList();
                List<Race> modelRaces = ScoringEngineGlobal.DataManager.GetRacesByRaceLIDList(raceLIDsList);
                List<Round> modelRounds = ScoringEngineGlobal.DataManager.GetRoundsByRoundLIDList(modelRaces.Select(x => x.RoundLID).ToList());
                List<Event> modelTrackEvents = ScoringEngineGlobal.DataManager.GetEventsByEventLIDList(modelRounds.Select(x => x.EventLID).ToList());
                List<RaceClass> modelRaceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(modelRaces.Select(x=>x.RaceClassLID).ToList());
                List<RaceEntry> modelRaceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(modelRaces.Select(x => x.LID).ToList());
                List<EventRegistration> modelEventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(modelRaceEntries.Select(x => x.EventRegistrationLID).ToList());
                List<Driver> modelDrivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(modelEventRegistrations.Select(x => x.DriverLID).ToList());
                List<RaceClass> modelRaceClassesMembership = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(modelEventRegistrations.Select(x => x.RaceClassLID).ToList());
                // Adjustments, laps, sectors and segments are all loaded by race entry LID and
                // split per race in the loop.
                List<RaceAdjustment> modelRaceAdjustments = ScoringEngineGlobal.DataManager.GetRaceAdjustmentsByRaceEntryLIDList(modelRaceEntries.Select(x => x.LID).ToList());
                List<RaceLap> modelRaceLaps = ScoringEngineGlobal.DataManager.GetRaceLapsValidByRaceEntryLIDList(modelRaceEntries.Select(x => x.LID).ToList());
                List<RaceSector> modelRaceSectors = ScoringEngineGlobal.DataManager.GetRaceSectorsValidByRaceEntryLIDList(modelRaceEntries.Select(x => x.LID).ToList());
                List<RaceSegment> modelRaceSegments = ScoringEngineGlobal.DataManager.GetRaceSegmentsValidByRaceEntryLIDList(modelRaceEntries.Select(x => x.LID).ToList());
                // Here car information is loaded by driver LID, whereas the lineup section loads
                // it by event registration LID.
                List<DriverRaceClassCarInformation> modelDriverRaceClassCarInformations = ScoringEngineGlobal.DataManager.GetDriverRaceClassCarInformationsByDriverLIDList(modelDrivers.Select(x => x.LID).ToList());
                // Timeline records are loaded for all requested races, then searched per race for
                // the chequered flag.
                List<RaceTimelineRecord> modelTimelineRecords = ScoringEngineGlobal.DataManager.GetRaceTimelineRecordsByRaceLIDList(raceLIDsList);
                foreach (Race modelRace in modelRaces)
                {
                    // As in the race section, the round has to be loaded, since its EventLID is
                    // read without a check.
                    Round modelRoundForRace = modelRounds.Where(x => x.LID == modelRace.RoundLID).FirstOrDefault();
                    Event modelEventForRace = modelTrackEvents.Where(x => x.LID == modelRoundForRace.EventLID).FirstOrDefault();
                    RaceClass modelRaceClassForRace = modelRaceClasses.Where(x => x.LID == modelRace.RaceClassLID).FirstOrDefault();
                    List<RaceEntry> modelRaceEntriesForRace = modelRaceEntries.Where(x => x.RaceLID == modelRace.LID).ToList();
                    List<EventRegistration> modelEventRegistrationsForRace = modelEventRegistrations.Where(x => modelRaceEntriesForRace.Select(y => y.EventRegistrationLID).Contains(x.LID)).ToList();
                    List<Driver> modelDriversForRace = modelDrivers.Where(x => modelEventRegistrationsForRace.Select(y => y.DriverLID).Contains(x.LID)).ToList();
                    List<RaceClass> modelRaceClassesMembershipForRace = modelRaceClassesMembership.Where(x => modelEventRegistrationsForRace.Select(y => y.RaceClassLID).Contains(x.LID)).ToList();
                    List<RaceAdjustment> modelRaceAdjustmentsForRace = modelRaceAdjustments.Where(x => modelRaceEntriesForRace.Select(y => y.LID).Contains(x.RaceEntryLID)).ToList();
                    List<RaceLap> modelRaceLapsForRace = modelRaceLaps.Where(x => modelRaceEntriesForRace.Select(y => y.LID).Contains(x.RaceEntryLID)).ToList();
                    List<RaceSector> modelRaceSectorsForRace = modelRaceSectors.Where(x => modelRaceEntriesForRace.Select(y => y.LID).Contains(x.RaceEntryLID)).ToList();
                    List<RaceSegment> modelRaceSegmentsForRace = modelRaceSegments.Where(x => modelRaceEntriesForRace.Select(y => y.LID).Contains(x.RaceEntryLID)).ToList();
                    // Car information is narrowed by driver only, with no filter on race class or
                    // registration.
                    List<DriverRaceClassCarInformation> modelDriverRaceClassCarInformationsForRace = modelDriverRaceClassCarInformations.Where(x => modelDriversForRace.Select(y => y.LID).Contains(x.DriverLID)).ToList();
                    // Takes the first chequered-flag record for the race. When the lookup gives
                    // null, the null-conditional access on the next call passes null as the stop
                    // time.
                    RaceTimelineRecord? modelTimelineRecordForStopForRace = modelTimelineRecords.Where(x => x.RaceLID == modelRace.LID && x.FlagType == FlagType.ChequeredFlag).FirstOrDefault();

                    // A null result deletes the RaceResult entry. Unlike the race section, no
                    // order-number check applies here.
                    CloudBatchObjects.RaceResult cloudRaceResult = GenerateCloudRaceResult(modelRace, modelRoundForRace, modelEventForRace, modelRaceClassForRace, modelRaceEntriesForRace, modelEventRegistrationsForRace, modelRaceAdjustmentsForRace, modelRaceLapsForRace, modelRaceSectorsForRace, modelRaceSegmentsForRace, modelDriversForRace, modelRaceClassesMembershipForRace, modelDriverRaceClassCarInformationsForRace, modelTimelineRecordForStopForRace?.MicrosecondsUTC);

                    if (cloudRaceResult != null)
                    {
                        CloudSync activeCloudSync = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.RaceResult && x.RowLID == modelRace.LID).FirstOrDefault();

                        if (activeCloudSync != null)
                        {
                            CloudBatchRequestItem cloudBatchRequestItem = new CloudBatchRequestItem();

                            cloudBatchRequestItem.sid = activeCloudSync.LID;
                            cloudBatchRequestItem.type = "RaceResult";
                            cloudBatchRequestItem.data = cloudRaceResult;

                            cloudBatch.Add(cloudBatchRequestItem);
                        }
                    }
                    else
                    {
                        // Keyed by the race LID under the RaceResult kind, so a Race entry for the
                        // same race is not affected.
                        CloudSync batchableActiveCloudSync = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.RaceResult && x.RowLID == modelRace.LID).FirstOrDefault();
                        if (batchableActiveCloudSync != null)
                        {
                            ScoringEngineGlobal.DataManager.BulkDeleteCloudSync(batchableActiveCloudSync);
                        }
                    }
                }
            }

            // Practice sessions carry optional class and driver links, so only non-null
            // RaceClassLID and DriverLID values are queried, with duplicates removed.
            if (batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.PracticeSession).Any())
            {
                List<long> practiceSessionLIDsList = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.PracticeSession).Select(x => x.RowLID).ToList();
                // Sessions, laps and sectors are all loaded directly from the session LIDs taken
                // from the entries.
                List<PracticeSession> modelPracticeSessions = ScoringEngineGlobal.DataManager.GetPracticeSessionsByPracticeSessionLIDList(practiceSessionLIDsList);
                List<PracticeLap> modelPracticeLaps = ScoringEngineGlobal.DataManager.GetPracticeLapsByPracticeSessionLIDList(practiceSessionLIDsList);
                List<PracticeSector> modelPracticeSectors = ScoringEngineGlobal.DataManager.GetPracticeSectorsValidByPracticeSessionLIDList(practiceSessionLIDsList);
                // Track LIDs are de-duplicated before the query, so sessions sharing a track send
                // that LID once.
                List<Track> modelTracks = ScoringEngineGlobal.DataManager.GetTracksByTrackLIDList(modelPracticeSessions.Select(x => x.TrackLID).Distinct().ToList());
                List<RaceClass> modelRaceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesByRaceClassLIDList(modelPracticeSessions.Where(x => x.RaceClassLID != null).Select(x => x.RaceClassLID.Value).Distinct().ToList());
                List<Driver> modelDrivers = ScoringEngineGlobal.DataManager.GetDriversByDriverLIDList(modelPracticeSessions.Where(x => x.DriverLID != null).Select(x => x.DriverLID.Value).Distinct().ToList());

                foreach (PracticeSession modelPracticeSession in modelPracticeSessions)
                {
                    // Laps and sectors are split per session by PracticeSessionLID.
                    List<PracticeLap> modelPracticeLapsForPracticeSession = modelPracticeLaps.Where(x => x.PracticeSessionLID == modelPracticeSession.LID).ToList();
                    List<PracticeSector> modelPracticeSectorsForPracticeSession = modelPracticeSectors.Where(x => x.PracticeSessionLID == modelPracticeSession.LID).ToList();
                    Track modelTrackForPracticeSession = modelTracks.Where(x => x.LID == modelPracticeSession.TrackLID).FirstOrDefault();
                    // Comparing a LID with a null RaceClassLID or DriverLID is false for every
                    // row, so a session without a class or driver passes null for it.
                    RaceClass modelRaceClassForPracticeSession = modelRaceClasses.Where(x => x.LID == modelPracticeSession.RaceClassLID).FirstOrDefault();
                    Driver modelDriverForPracticeSession = modelDrivers.Where(x => x.LID == modelPracticeSession.DriverLID).FirstOrDefault();

                    CloudBatchObjects.PracticeSession cloudPracticeSession = GenerateCloudPracticeSession(modelPracticeSession, modelPracticeLapsForPracticeSession, modelPracticeSectorsForPracticeSession, modelTrackForPracticeSession, modelRaceClassForPracticeSession, modelDriverForPracticeSession);

                    if (cloudPracticeSession != null)
                    {
                        CloudSync activeCloudSync = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.PracticeSession && x.RowLID == modelPracticeSession.LID).FirstOrDefault();

                        if (activeCloudSync != null)
                        {
                            CloudBatchRequestItem cloudBatchRequestItem = new CloudBatchRequestItem();

                            cloudBatchRequestItem.sid = activeCloudSync.LID;
                            cloudBatchRequestItem.type = "PracticeSession";
                            cloudBatchRequestItem.data = cloudPracticeSession;

                            cloudBatch.Add(cloudBatchRequestItem);
                        }
                    }
                    else
                    {
                        // A null session payload deletes its entry.
                        CloudSync batchableActiveCloudSync = batchableActiveCloudSyncs.Where(x => x.Type == CloudSyncType.PracticeSession && x.RowLID == modelPracticeSession.LID).FirstOrDefault();
                        if (batchableActiveCloudSync != null)
                        {
                            ScoringEngineGlobal.DataManager.BulkDeleteCloudSync(batchableActiveCloudSync);
                        }
                    }
                }
            }

            // Walks the whole de-duplicated list again but acts only on the six kinds in the
            // switch. None of the sections above handles these kinds, and any other kind matches
            // no case and is skipped. Each payload here is built from the RowLID alone by its
            // generator.
            foreach (CloudSync batchableActiveCloudSync in batchableActiveCloudSyncs)
            {
                // An item is allocated for every entry but added only in a matching case that
                // passes the check.
                CloudBatchRequestItem cloudBatchRequestItem = new CloudBatchRequestItem();

                switch (batchableActiveCloudSync.Type)
                {
                    // TopQualifyingList
                    case CloudSyncType.TopQualifyingList:

                        // Kinds in this switch are built one entry at a time from the RowLID, with
                        // no batched preloading.
                        CloudBatchObjects.TopQualifyingList cloudTopQualifyingList = GenerateTopQualifyingList(batchableActiveCloudSync.RowLID);

                        // An item is kept only when the generator returns a payload with a
                        // non-zero event_id; anything else deletes the entry. For example, a list
                        // whose event_id comes back 0 is not tried again for this entry.
                        if (cloudTopQualifyingList != null && cloudTopQualifyingList.event_id != 0)
                        {
                            cloudBatchRequestItem.sid = batchableActiveCloudSync.LID;
                            cloudBatchRequestItem.type = "TopQualifyingList";
                            cloudBatchRequestItem.data = cloudTopQualifyingList;

                            cloudBatch.Add(cloudBatchRequestItem);
                        }
                        else
                        {
                            ScoringEngineGlobal.DataManager.BulkDeleteCloudSync(batchableActiveCloudSync);
                        }

                        break;

                    // Leaderboard
                    case CloudSyncType.Leaderboard:

                        // Same rule as the qualifying list: null or an event_id of 0 deletes the
                        // entry.
                        CloudBatchObjects.Leaderboard cloudLeaderboard = GenerateLeaderboard(batchableActiveCloudSync.RowLID);

                        if (cloudLeaderboard != null && cloudLeaderboard.event_id != 0)
                        {
                            cloudBatchRequestItem.sid = batchableActiveCloudSync.LID;
                            cloudBatchRequestItem.type = "Leaderboard";
                            cloudBatchRequestItem.data = cloudLeaderboard;

                            cloudBatch.Add(cloudBatchRequestItem);
                        }
                        else
                        {
                            ScoringEngineGlobal.DataManager.BulkDeleteCloudSync(batchableActiveCloudSync);
                        }

                        break;

                    // MultiMainResult
                    case CloudSyncType.MultiMainResult:

                        // Same rule: a null payload or a zero event_id removes the entry instead
                        // of sending it.
                        CloudBatchObjects.MultiMainResult cloudMultiMainResult = GenerateMultiMainResult(batchableActiveCloudSync.RowLID);

                        if (cloudMultiMainResult != null && cloudMultiMainResult.event_id != 0)
                        {
                            cloudBatchRequestItem.sid = batchableActiveCloudSync.LID;
                            cloudBatchRequestItem.type = "MultiMainResult";
                            cloudBatchRequestItem.data = cloudMultiMainResult;

                            cloudBatch.Add(cloudBatchRequestItem);
                        }
                        else
                        {
                            ScoringEngineGlobal.DataManager.BulkDeleteCloudSync(batchableActiveCloudSync);
                        }

                        break;

                    // FinalResults
                    case CloudSyncType.FinalResults:

                        // Same rule: a null payload or a zero event_id removes the entry instead
                        // of sending it.
                        CloudBatchObjects.FinalResults cloudFinalResults = GenerateFinalResults(batchableActiveCloudSync.RowLID);

                        if (cloudFinalResults != null && cloudFinalResults.event_id != 0)
                        {
                            cloudBatchRequestItem.sid = batchableActiveCloudSync.LID;
                            cloudBatchRequestItem.type = "FinalResults";
                            cloudBatchRequestItem.data = cloudFinalResults;

                            cloudBatch.Add(cloudBatchRequestItem);
                        }
                        else
                        {
                            ScoringEngineGlobal.DataManager.BulkDeleteCloudSync(batchableActiveCloudSync);
                        }

                        break;

                    // EntryList
                    case CloudSyncType.EntryList:

                        // Same rule: a null payload or a zero event_id removes the entry instead
                        // of sending it.
                        CloudBatchObjects.EntryList cloudEntryList = GenerateEntryList(batchableActiveCloudSync.RowLID);

                        if (cloudEntryList != null && cloudEntryList.event_id != 0)
                        {
                            cloudBatchRequestItem.sid = batchableActiveCloudSync.LID;
                            cloudBatchRequestItem.type = "EntryList";
                            cloudBatchRequestItem.data = cloudEntryList;

                            cloudBatch.Add(cloudBatchRequestItem);
                        }
                        else
                        {
                            ScoringEngineGlobal.DataManager.BulkDeleteCloudSync(batchableActiveCloudSync);
                        }

                        break;

                    // TimeTable
                    case CloudSyncType.TimeTable:

                        // Same rule: a null payload or a zero event_id removes the entry instead
                        // of sending it.
                        CloudBatchObjects.TimeTable cloudTimeTable = GenerateTimeTable(batchableActiveCloudSync.RowLID);

                        if (cloudTimeTable != null && cloudTimeTable.event_id != 0)
                        {
                            cloudBatchRequestItem.sid = batchableActiveCloudSync.LID;
                            cloudBatchRequestItem.type = "TimeTable";
                            cloudBatchRequestItem.data = cloudTimeTable;

                            cloudBatch.Add(cloudBatchRequestItem);
                        }
                        else
                        {
                            ScoringEngineGlobal.DataManager.BulkDeleteCloudSync(batchableActiveCloudSync);
                        }

                        break;
                }
            }

            // Item order is tracks, decoders, race classes, events, drivers, rounds, races,
            // lineups, race results and practice sessions, then the switch kinds in list order.
            return cloudBatch;
        }
    }
}
