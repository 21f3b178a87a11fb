/*
 * Read queries over the scoring database, grouped by entity. Each method borrows a connection
 * through CreateScoringEngineDBContext and builds one LINQ query, which EF Core turns into a
 * single SQL statement. The query runs through ToList, FirstOrDefault or LongCount before the
 * using block ends, so the connection goes back to the pool before the method returns. Single-row
 * lookups return null when nothing matches, and list lookups return an empty list. Several public
 * methods are one-line wrappers that set a type list or a flag on a private helper, so a change to
 * the helper reaches all of them.
 */
using Microsoft.EntityFrameworkCore;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.Model
{
    /// <summary>
    /// Queries the view models call, written like their siblings: each opens its own context,
    /// reads with AsNoTracking and returns detached entities.
    /// </summary>
    public partial class DataManager
    {
        #region CloudSync

        public CloudSync? GetCloudSyncByNewestUTCDateTime()
        {
            CloudSync? cloudSync;
            // FirstOrDefault runs inside the using block and returns the row with the newest
            // UTCDateTime, or null when the table is empty.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                cloudSync = context.CloudSyncs.AsNoTracking().OrderByDescending(cloudSyncs => cloudSyncs.UTCDateTime).FirstOrDefault();
            return cloudSync;
        }

        public List<CloudSync> GetCloudSyncsByCloudSyncLIDList(List<long> cloudSyncLIDList)
        {
            List<CloudSync> cloudSyncs;
            // Contains becomes an SQL IN list; ids with no row are skipped, and the result has no
            // set order.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                cloudSyncs = context.CloudSyncs.AsNoTracking().Where(cloudSyncs => cloudSyncLIDList.Contains(cloudSyncs.LID)).ToList();
            return cloudSyncs;
        }

        public long GetCloudSyncsCount()
        {
            // LongCount asks SQLite for the count without loading any rows.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                return context.CloudSyncs.LongCount();
        }

        /// <summary>
        /// The oldest topNRecords queued syncs of the given types, oldest first.
        /// </summary>
        private List<CloudSync> GetCloudSyncsByTypesTopN(int topNRecords, params CloudSyncType[] types)
        {
            List<CloudSync> cloudSyncs;
            // Types are matched with IN and rows are taken by ascending LID. For example,
            // topNRecords 50 over 120 matching rows returns the 50 lowest LIDs, whatever their
            // type; 0 returns none.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                cloudSyncs = context.CloudSyncs.AsNoTracking().Where(cloudSyncs => types.Contains(cloudSyncs.Type)).OrderBy(cloudSyncs => cloudSyncs.LID).Take(topNRecords).ToList();
            return cloudSyncs;
        }

        public List<CloudSync> GetCloudSyncsTracksRaceClassesDriversTopN(int topNRecords)
        {
            // The three types share one LID-ordered batch: if 10 driver rows were queued before
            // any track, a batch of 10 holds only drivers.
            return GetCloudSyncsByTypesTopN(topNRecords, CloudSyncType.Track, CloudSyncType.RaceClass, CloudSyncType.Driver);
        }

        public List<CloudSync> GetCloudSyncsDecodersEventsTopN(int topNRecords)
        {
            // Decoders and events come back mixed, in queue order.
            return GetCloudSyncsByTypesTopN(topNRecords, CloudSyncType.Decoder, CloudSyncType.Event);
        }

        /// <summary>
        /// Entry lists and rounds, and the event time tables, which also need their event first.
        /// </summary>
        public List<CloudSync> GetCloudSyncsEntryListsRoundsTopN(int topNRecords)
        {
            // The three types come back mixed, lowest LID first.
            return GetCloudSyncsByTypesTopN(topNRecords, CloudSyncType.EntryList, CloudSyncType.Round, CloudSyncType.TimeTable);
        }

        public List<CloudSync> GetCloudSyncsRacesTQListsTopN(int topNRecords)
        {
            // Races and top-qualifying lists come back mixed, lowest LID first.
            return GetCloudSyncsByTypesTopN(topNRecords, CloudSyncType.Race, CloudSyncType.TopQualifyingList);
        }

        public List<CloudSync> GetCloudSyncsLineupsRaceResultsLeaderboardsMultiMainResultsFinalResultsTopN(int topNRecords)
        {
            // All five result types share one batch, so a busy type can fill it before the others
            // appear.
            return GetCloudSyncsByTypesTopN(topNRecords, CloudSyncType.Lineup, CloudSyncType.RaceResult, CloudSyncType.Leaderboard, CloudSyncType.MultiMainResult, CloudSyncType.FinalResults);
        }

        public List<CloudSync> GetCloudSyncsPracticeSessionsTopN(int topNRecords)
        {
            return GetCloudSyncsByTypesTopN(topNRecords, CloudSyncType.PracticeSession);
        }

        #endregion

        #region Country

        public List<Country> GetCountriesOrderedByName()
        {
            List<Country> countries;
            // The whole table, sorted on Name by the database.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                countries = context.Countries.AsNoTracking().OrderBy(countries => countries.Name).ToList();
            return countries;
        }

        public Country? GetCountry(long countryID)
        {
            Country? country;
            // Matches on ID, not LID; null when no country has that ID.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                country = context.Countries.AsNoTracking().Where(countries => countries.ID == countryID).FirstOrDefault();
            return country;
        }

        /// <summary>
        /// The country of the driver's profile; null when the driver has no profile or no country.
        /// </summary>
        public Country? GetCountryByDriverLID(long driverLID)
        {
            Country? country;
            // Inner join: a profile whose CountryID matches no country gives no row. There is no
            // orderby, so when a driver has several profiles SQLite decides whose country comes
            // first.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                country = (from driverProfile in context.DriverProfiles.AsNoTracking()
                           join countries in context.Countries.AsNoTracking() on driverProfile.CountryID equals countries.ID
                           where driverProfile.DriverLID == driverLID
                           select countries).FirstOrDefault();
            return country;
        }

        #endregion

        #region Driver

        public Driver? GetDriverActiveByAmericanMotorcyclistAssociationNumber(string americanMotorcyclistAssociationNumber)
        {
            Driver? driver;
            // Exact match on the membership number among active drivers. When several active
            // drivers share it, ordering by LID makes the lowest LID win.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                driver = (from drivers in context.Drivers.AsNoTracking()
                          join driverMembership in context.DriverMemberships.AsNoTracking() on drivers.LID equals driverMembership.DriverLID
                          where drivers.IsActive == true && driverMembership.AmericanMotorcyclistAssociationNumber == americanMotorcyclistAssociationNumber
                          orderby drivers.LID
                          select drivers).FirstOrDefault();
            return driver;
        }

        public Driver? GetDriverActiveByFirstNameLastNameCaseInsensitive(string firstName, string lastName)
        {
            // Null names are treated as empty and both sides are lower-cased, so "SMITH" finds a
            // stored "Smith"; when several active drivers match, the lowest LID wins.
            string firstNameLower = (firstName ?? string.Empty).ToLower();
            string lastNameLower = (lastName ?? string.Empty).ToLower();
            Driver? driver;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                driver = context.Drivers.AsNoTracking().Where(drivers => drivers.IsActive == true && drivers.FirstName.ToLower() == firstNameLower && drivers.LastName.ToLower() == lastNameLower).OrderBy(drivers => drivers.LID).FirstOrDefault();
            return driver;
        }

        #endregion

        #region DriverRaceClassTransponder

        /// <summary>
        /// Of the associations holding this transponder (and class, when given), the one whose
        /// driver and class last raced with it.
        /// </summary>
        public DriverRaceClassTransponder? GetDriverRaceClassTransponderByTypeMostRecentRaceTransponderUsed(long transponderNumber, long carID, long? raceClassLID, TransponderType type)
        {
            DriverRaceClassTransponder? driverRaceClassTransponder;
            // Links each association to the registrations of the same driver and class, then to
            // their race entries, the transponders those entries used, and the race. The
            // association and the race transponder must both carry the given type, number and car.
            // The newest start wins, with race LID breaking ties. SQLite sorts a null start
            // lowest, so a race without a start time is chosen only when no started race matches.
            // An association never used in a race gives null here.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                driverRaceClassTransponder = (from driverRaceClassTransponders in context.DriverRaceClassTransponders.AsNoTracking()
                                              join eventRegistration in context.EventRegistrations.AsNoTracking() on new { driverRaceClassTransponders.DriverLID, driverRaceClassTransponders.RaceClassLID } equals new { eventRegistration.DriverLID, eventRegistration.RaceClassLID }
                                              join raceEntry in context.RaceEntries.AsNoTracking() on eventRegistration.LID equals raceEntry.EventRegistrationLID
                                              join raceTransponder in context.RaceTransponders.AsNoTracking() on raceEntry.LID equals raceTransponder.RaceEntryLID
                                              join race in context.Races.AsNoTracking() on raceEntry.RaceLID equals race.LID
                                              where driverRaceClassTransponders.Type == type && driverRaceClassTransponders.TransponderNumber == transponderNumber && driverRaceClassTransponders.CarID == carID
                                              && raceTransponder.Type == type && raceTransponder.TransponderNumber == transponderNumber && raceTransponder.CarID == carID
                                              && (raceClassLID == null || driverRaceClassTransponders.RaceClassLID == raceClassLID)
                                              orderby race.StartMicrosecondsUTC descending, race.LID descending
                                              select driverRaceClassTransponders).FirstOrDefault();
            return driverRaceClassTransponder;
        }

        public DriverRaceClassTransponder? GetDriverRaceClassTransponderByTypeMostRecentCreated(long transponderNumber, long carID, long? raceClassLID, TransponderType type)
        {
            DriverRaceClassTransponder? driverRaceClassTransponder;
            // Picks among all matching associations, raced or not, by highest LID; raceClassLID
            // null means any class.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                driverRaceClassTransponder = context.DriverRaceClassTransponders.AsNoTracking()
                    .Where(driverRaceClassTransponders => driverRaceClassTransponders.Type == type && driverRaceClassTransponders.TransponderNumber == transponderNumber && driverRaceClassTransponders.CarID == carID
                        && (raceClassLID == null || driverRaceClassTransponders.RaceClassLID == raceClassLID))
                    .OrderByDescending(driverRaceClassTransponders => driverRaceClassTransponders.LID).FirstOrDefault();
            return driverRaceClassTransponder;
        }

        #endregion

        #region Event

        public Event? GetEventByRaceLID(long raceLID)
        {
            Event? trackEvent;
            // Follows the race to its round and the round to its event; null when the race or any
            // link in that chain is missing.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                trackEvent = (from events in context.Events.AsNoTracking()
                              join round in context.Rounds.AsNoTracking() on events.LID equals round.EventLID
                              join race in context.Races.AsNoTracking() on round.LID equals race.RoundLID
                              where race.LID == raceLID
                              select events).FirstOrDefault();
            return trackEvent;
        }

        public List<EventRaceClassMainSetting> GetEventRaceClassMainSettingsByEventLID(long eventLID)
        {
            List<EventRaceClassMainSetting> eventRaceClassMainSettings;
            // Goes through the class settings, which carry the event id; main settings of every
            // class of the event are included.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                eventRaceClassMainSettings = (from eventRaceClassMainSetting in context.EventRaceClassMainSettings.AsNoTracking()
                                              join eventRaceClassSetting in context.EventRaceClassSettings.AsNoTracking() on eventRaceClassMainSetting.EventRaceClassSettingLID equals eventRaceClassSetting.LID
                                              where eventRaceClassSetting.EventLID == eventLID
                                              select eventRaceClassMainSetting).ToList();
            return eventRaceClassMainSettings;
        }

        public List<EventTimeTableDetailedItem> GetEventTimeTableDetailedItemsByEventLID(long eventLID)
        {
            List<EventTimeTableDetailedItem> eventTimeTableDetailedItems;
            // Items of all the event's time tables in one list ordered by OrderNumber, so items of
            // two tables interleave, e.g. 1, 1, 2, 2.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                eventTimeTableDetailedItems = (from eventTimeTableDetailedItem in context.EventTimeTableDetailedItems.AsNoTracking()
                                               join eventTimeTable in context.EventTimeTables.AsNoTracking() on eventTimeTableDetailedItem.EventTimeTableLID equals eventTimeTable.LID
                                               where eventTimeTable.EventLID == eventLID
                                               orderby eventTimeTableDetailedItem.OrderNumber
                                               select eventTimeTableDetailedItem).ToList();
            return eventTimeTableDetailedItems;
        }

        #endregion

        #region EventRegistration

        /// <summary>
        /// The registration of the driver and class that rent this transponder at the event and
        /// have not returned it.
        /// </summary>
        public EventRegistration? GetEventRegistrationByEventDriverRaceClassTransponderRentalTypeTransponderNumber(long eventLID, TransponderType type, long transponderNumber)
        {
            EventRegistration? eventRegistration;
            // Matches the rental to the registration with the same event, driver and class.
            // Returned rentals are ignored, and among open rentals of the same transponder the
            // highest LID wins. A rental with no matching registration gives null.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                eventRegistration = (from rental in context.EventDriverRaceClassTransponderRentals.AsNoTracking()
                                     join eventRegistrations in context.EventRegistrations.AsNoTracking() on new { rental.EventLID, rental.DriverLID, rental.RaceClassLID } equals new { eventRegistrations.EventLID, eventRegistrations.DriverLID, eventRegistrations.RaceClassLID }
                                     where rental.EventLID == eventLID && rental.Type == type && rental.TransponderNumber == transponderNumber && rental.IsReturned == false
                                     orderby rental.LID descending
                                     select eventRegistrations).FirstOrDefault();
            return eventRegistration;
        }

        /// <summary>
        /// The event registration whose driver holds this transponder in the registered class.
        /// </summary>
        public EventRegistration? GetEventRegistrationByEventLIDTypeTransponderNumberCarID(long eventLID, TransponderType type, long transponderNumber, long carID, long? raceClassLID)
        {
            EventRegistration? eventRegistration;
            // Joins the event's registrations to associations of the same driver and class that
            // hold this transponder. IsPrimary descending puts primary associations first, then
            // the newest. For example, if two drivers hold transponder 1234, the one whose
            // association is primary is returned. IsRegistered is not checked.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                eventRegistration = (from eventRegistrations in context.EventRegistrations.AsNoTracking()
                                     join driverRaceClassTransponder in context.DriverRaceClassTransponders.AsNoTracking() on new { eventRegistrations.DriverLID, eventRegistrations.RaceClassLID } equals new { driverRaceClassTransponder.DriverLID, driverRaceClassTransponder.RaceClassLID }
                                     where eventRegistrations.EventLID == eventLID && driverRaceClassTransponder.Type == type && driverRaceClassTransponder.TransponderNumber == transponderNumber && driverRaceClassTransponder.CarID == carID
                                     && (raceClassLID == null || eventRegistrations.RaceClassLID == raceClassLID)
                                     orderby driverRaceClassTransponder.IsPrimary descending, driverRaceClassTransponder.LID descending
                                     select eventRegistrations).FirstOrDefault();
            return eventRegistration;
        }

        /// <summary>
        /// The event registration that last raced with this transponder in the event.
        /// </summary>
        public EventRegistration? GetEventRegistrationByMostRecentEventRaceTransponderUsed(long eventLID, TransponderType type, long transponderNumber, long carID, long? raceClassLID)
        {
            EventRegistration? eventRegistration;
            // Starts from the transponders recorded on race entries, so only actual use in a race
            // counts, not associations. The newest start comes first, with race LID breaking ties;
            // raceClassLID null means any class.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                eventRegistration = (from raceTransponder in context.RaceTransponders.AsNoTracking()
                                     join raceEntry in context.RaceEntries.AsNoTracking() on raceTransponder.RaceEntryLID equals raceEntry.LID
                                     join race in context.Races.AsNoTracking() on raceEntry.RaceLID equals race.LID
                                     join eventRegistrations in context.EventRegistrations.AsNoTracking() on raceEntry.EventRegistrationLID equals eventRegistrations.LID
                                     where eventRegistrations.EventLID == eventLID && raceTransponder.Type == type && raceTransponder.TransponderNumber == transponderNumber && raceTransponder.CarID == carID
                                     && (raceClassLID == null || eventRegistrations.RaceClassLID == raceClassLID)
                                     orderby race.StartMicrosecondsUTC descending, race.LID descending
                                     select eventRegistrations).FirstOrDefault();
            return eventRegistration;
        }

        public List<EventRegistration> GetEventRegistrationsByRaceLID(long raceLID)
        {
            // All registrations with an entry in the race, registered or not.
            return GetEventRegistrationsByRaceLIDList(new List<long> { raceLID }, false);
        }

        public List<EventRegistration> GetEventRegistrationsIsRegisteredByRaceLID(long raceLID)
        {
            // Only registrations with IsRegistered set.
            return GetEventRegistrationsByRaceLIDList(new List<long> { raceLID }, true);
        }

        public List<EventRegistration> GetEventRegistrationsIsRegisteredByRaceLIDList(List<long> raceLIDList)
        {
            return GetEventRegistrationsByRaceLIDList(raceLIDList, true);
        }

        /// <summary>
        /// The registrations entered in the races, each once.
        /// </summary>
        private List<EventRegistration> GetEventRegistrationsByRaceLIDList(List<long> raceLIDList, bool isRegisteredOnly)
        {
            List<EventRegistration> eventRegistrations;
            // Any becomes an EXISTS test, so a registration with entries in three of the listed
            // races is returned once, where a join would give three rows. An empty raceLIDList
            // matches nothing and returns an empty list.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                eventRegistrations = context.EventRegistrations.AsNoTracking()
                    .Where(eventRegistrations => (!isRegisteredOnly || eventRegistrations.IsRegistered == true)
                        && context.RaceEntries.Any(raceEntry => raceEntry.EventRegistrationLID == eventRegistrations.LID && raceLIDList.Contains(raceEntry.RaceLID)))
                    .ToList();
            return eventRegistrations;
        }

        /// <summary>
        /// The registrations entered in the round's races, each once.
        /// </summary>
        public List<EventRegistration> GetEventRegistrationsByRoundLID(long roundLID)
        {
            List<EventRegistration> eventRegistrations;
            // The registration's LID must appear among the entries of the round's races. This
            // subquery form returns each registration once, and races count whether they are
            // active or not.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                eventRegistrations = context.EventRegistrations.AsNoTracking()
                    .Where(eventRegistrations => (from raceEntry in context.RaceEntries
                                                  join race in context.Races on raceEntry.RaceLID equals race.LID
                                                  where race.RoundLID == roundLID
                                                  select raceEntry.EventRegistrationLID).Contains(eventRegistrations.LID))
                    .ToList();
            return eventRegistrations;
        }

        /// <summary>
        /// The registered entries of the round's event, in one class when raceClassLID is given.
        /// </summary>
        public List<EventRegistration> GetEventRegistrationsIsRegisteredInRoundFilterRaceClass(long roundLID, long? raceClassLID = null)
        {
            List<EventRegistration> eventRegistrations;
            // Registered entries of the whole event the round belongs to, whether or not they have
            // an entry in this round's races; raceClassLID null means all classes.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                eventRegistrations = (from eventRegistration in context.EventRegistrations.AsNoTracking()
                                      join round in context.Rounds.AsNoTracking() on eventRegistration.EventLID equals round.EventLID
                                      where round.LID == roundLID && eventRegistration.IsRegistered == true
                                      && (raceClassLID == null || eventRegistration.RaceClassLID == raceClassLID)
                                      select eventRegistration).ToList();
            return eventRegistrations;
        }

        #endregion

        #region RaceAdjustment

        public List<RaceAdjustment> GetRaceAdjustmentsByEventLID(long eventLID)
        {
            List<RaceAdjustment> raceAdjustments;
            // Inner joins run through entry, race and round to the event; an adjustment whose
            // chain breaks at any link is left out.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                raceAdjustments = (from raceAdjustment in context.RaceAdjustments.AsNoTracking()
                                   join raceEntry in context.RaceEntries.AsNoTracking() on raceAdjustment.RaceEntryLID equals raceEntry.LID
                                   join race in context.Races.AsNoTracking() on raceEntry.RaceLID equals race.LID
                                   join round in context.Rounds.AsNoTracking() on race.RoundLID equals round.LID
                                   where round.EventLID == eventLID
                                   select raceAdjustment).ToList();
            return raceAdjustments;
        }

        #endregion

        #region RaceEntry

        /// <summary>
        /// Entries of the driver in the class, in active races at the track that started inside the
        /// range (bounds included), oldest start first.
        /// </summary>
        public List<RaceEntry> GetRaceEntriesActiveByDriverLIDRaceClassLIDTrackLIDMicrosecondsUTCRange(long driverLID, long raceClassLID, long trackLID, long fromMicrosecondsUTC, long toMicrosecondsUTC)
        {
            // Includes races of Main rounds.
            return GetRaceEntriesActiveByDriverLIDRaceClassLIDTrackLIDMicrosecondsUTCRange(driverLID, raceClassLID, trackLID, fromMicrosecondsUTC, toMicrosecondsUTC, true);
        }

        public List<RaceEntry> GetRaceEntriesActiveByDriverLIDRaceClassLIDTrackLIDMicrosecondsUTCRangeWithoutMains(long driverLID, long raceClassLID, long trackLID, long fromMicrosecondsUTC, long toMicrosecondsUTC)
        {
            // Leaves out races whose round type is Main.
            return GetRaceEntriesActiveByDriverLIDRaceClassLIDTrackLIDMicrosecondsUTCRange(driverLID, raceClassLID, trackLID, fromMicrosecondsUTC, toMicrosecondsUTC, false);
        }

        private List<RaceEntry> GetRaceEntriesActiveByDriverLIDRaceClassLIDTrackLIDMicrosecondsUTCRange(long driverLID, long raceClassLID, long trackLID, long fromMicrosecondsUTC, long toMicrosecondsUTC, bool isMainsIncluded)
        {
            List<RaceEntry> raceEntries;
            // Bounds are inclusive: a range from 1000 to 2000 takes a race starting at 2000 but
            // not one at 2001. A race with no start time fails both comparisons and is left out.
            // The track comes from the race's event.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                raceEntries = (from raceEntry in context.RaceEntries.AsNoTracking()
                               join eventRegistration in context.EventRegistrations.AsNoTracking() on raceEntry.EventRegistrationLID equals eventRegistration.LID
                               join race in context.Races.AsNoTracking() on raceEntry.RaceLID equals race.LID
                               join round in context.Rounds.AsNoTracking() on race.RoundLID equals round.LID
                               join trackEvent in context.Events.AsNoTracking() on round.EventLID equals trackEvent.LID
                               where race.IsActive == true && eventRegistration.DriverLID == driverLID && eventRegistration.RaceClassLID == raceClassLID && trackEvent.TrackLID == trackLID
                               && race.StartMicrosecondsUTC >= fromMicrosecondsUTC && race.StartMicrosecondsUTC <= toMicrosecondsUTC
                               && (isMainsIncluded || round.Type != RoundType.Main)
                               orderby race.StartMicrosecondsUTC
                               select raceEntry).ToList();
            return raceEntries;
        }

        public List<RaceEntry> GetRaceEntriesByEventLID(long eventLID)
        {
            List<RaceEntry> raceEntries;
            // Joined only through the registration, so entries of inactive races are included,
            // unordered.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                raceEntries = (from raceEntry in context.RaceEntries.AsNoTracking()
                               join eventRegistration in context.EventRegistrations.AsNoTracking() on raceEntry.EventRegistrationLID equals eventRegistration.LID
                               where eventRegistration.EventLID == eventLID
                               select raceEntry).ToList();
            return raceEntries;
        }

        public List<RaceEntry> GetRaceEntriesByEventLIDDriverLID(long eventLID, long driverLID)
        {
            List<RaceEntry> raceEntries;
            // Each of the driver's registrations in the event, one per class, contributes its
            // entries, including those in inactive races.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                raceEntries = (from raceEntry in context.RaceEntries.AsNoTracking()
                               join eventRegistration in context.EventRegistrations.AsNoTracking() on raceEntry.EventRegistrationLID equals eventRegistration.LID
                               where eventRegistration.EventLID == eventLID && eventRegistration.DriverLID == driverLID
                               select raceEntry).ToList();
            return raceEntries;
        }

        public List<RaceEntry> GetRaceEntriesByEventRegistrationLIDListRoundType(List<long> eventRegistrationLIDList, RoundType roundType)
        {
            List<RaceEntry> raceEntries;
            // Entries of the listed registrations in rounds of one type, e.g. only Qualifying; an
            // empty list returns nothing.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                raceEntries = (from raceEntry in context.RaceEntries.AsNoTracking()
                               join race in context.Races.AsNoTracking() on raceEntry.RaceLID equals race.LID
                               join round in context.Rounds.AsNoTracking() on race.RoundLID equals round.LID
                               where eventRegistrationLIDList.Contains(raceEntry.EventRegistrationLID) && round.Type == roundType
                               select raceEntry).ToList();
            return raceEntries;
        }

        /// <summary>
        /// Entries in the round's races whose registration is in the class.
        /// </summary>
        public List<RaceEntry> GetRaceEntriesByRoundLIDEventRegistrationRaceClassLID(long roundLID, long raceClassLID)
        {
            List<RaceEntry> raceEntries;
            // Ordered by the entry's OrderNumber across all races of the round, so entries of
            // different races interleave.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                raceEntries = (from raceEntry in context.RaceEntries.AsNoTracking()
                               join race in context.Races.AsNoTracking() on raceEntry.RaceLID equals race.LID
                               join eventRegistration in context.EventRegistrations.AsNoTracking() on raceEntry.EventRegistrationLID equals eventRegistration.LID
                               where race.RoundLID == roundLID && eventRegistration.RaceClassLID == raceClassLID
                               orderby raceEntry.OrderNumber
                               select raceEntry).ToList();
            return raceEntries;
        }

        public List<RaceEntry> GetRaceEntriesByRoundLIDList(List<long> roundLIDList)
        {
            List<RaceEntry> raceEntries;
            // Entries of all races in the listed rounds, active or not, unordered.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                raceEntries = (from raceEntry in context.RaceEntries.AsNoTracking()
                               join race in context.Races.AsNoTracking() on raceEntry.RaceLID equals race.LID
                               where roundLIDList.Contains(race.RoundLID)
                               select raceEntry).ToList();
            return raceEntries;
        }

        /// <summary>
        /// Entries of the track's races that started inside the range, bounds included.
        /// </summary>
        public List<RaceEntry> GetRaceEntriesByStartMicrosecondsUTCRange(long trackLID, long fromMicrosecondsUTC, long toMicrosecondsUTC)
        {
            // Passes the same arguments as GetRaceEntriesByTrackLIDMicrosecondsUTCRange, so both
            // return the same rows.
            return GetRaceEntriesByTrackLIDMicrosecondsUTCRange(trackLID, fromMicrosecondsUTC, toMicrosecondsUTC, false);
        }

        public List<RaceEntry> GetRaceEntriesByTrackLIDMicrosecondsUTCRange(long trackLID, long fromMicrosecondsUTC, long toMicrosecondsUTC)
        {
            // Entries from races of any start type.
            return GetRaceEntriesByTrackLIDMicrosecondsUTCRange(trackLID, fromMicrosecondsUTC, toMicrosecondsUTC, false);
        }

        /// <summary>
        /// As GetRaceEntriesByTrackLIDMicrosecondsUTCRange, only from races run with a staggered start.
        /// </summary>
        public List<RaceEntry> GetRaceEntriesByTrackLIDMicrosecondsUTCRangeUseOnlyStaggeredStarts(long trackLID, long fromMicrosecondsUTC, long toMicrosecondsUTC)
        {
            // Adds a StaggeredStart condition to the same filter.
            return GetRaceEntriesByTrackLIDMicrosecondsUTCRange(trackLID, fromMicrosecondsUTC, toMicrosecondsUTC, true);
        }

        private List<RaceEntry> GetRaceEntriesByTrackLIDMicrosecondsUTCRange(long trackLID, long fromMicrosecondsUTC, long toMicrosecondsUTC, bool isStaggeredStartOnly)
        {
            List<RaceEntry> raceEntries;
            // Active races of the track whose start falls in the inclusive range, e.g. 1000 to
            // 2000 includes 2000. Races with no start time are left out, and no order is applied.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                raceEntries = (from raceEntry in context.RaceEntries.AsNoTracking()
                               join race in context.Races.AsNoTracking() on raceEntry.RaceLID equals race.LID
                               join round in context.Rounds.AsNoTracking() on race.RoundLID equals round.LID
                               join trackEvent in context.Events.AsNoTracking() on round.EventLID equals trackEvent.LID
                               where trackEvent.TrackLID == trackLID && race.IsActive == true
                               && race.StartMicrosecondsUTC >= fromMicrosecondsUTC && race.StartMicrosecondsUTC <= toMicrosecondsUTC
                               && (!isStaggeredStartOnly || race.StartType == StartType.StaggeredStart)
                               select raceEntry).ToList();
            return raceEntries;
        }

        #endregion

        #region RaceLap

        public List<RaceLap> GetRaceLapsValidByRaceLID(long raceLID)
        {
            List<RaceLap> raceLaps;
            // Valid laps of every entry in the race, sorted by MicrosecondsUTC, so laps of
            // different riders interleave in recorded order.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                raceLaps = (from raceLap in context.RaceLaps.AsNoTracking()
                            join raceEntry in context.RaceEntries.AsNoTracking() on raceLap.RaceEntryLID equals raceEntry.LID
                            where raceEntry.RaceLID == raceLID && raceLap.IsValid == true
                            orderby raceLap.MicrosecondsUTC
                            select raceLap).ToList();
            return raceLaps;
        }

        #endregion

        #region Race

        /// <summary>
        /// The active race the driver started last; null when the driver never raced.
        /// </summary>
        public Race? GetRaceLastByDriverLIDOrderByStart(long driverLID)
        {
            Race? lastRace;
            // Skips races without a start time and inactive races; when two races start at the
            // same microsecond, either may come back.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                lastRace = (from race in context.Races.AsNoTracking()
                            join raceEntry in context.RaceEntries.AsNoTracking() on race.LID equals raceEntry.RaceLID
                            join eventRegistration in context.EventRegistrations.AsNoTracking() on raceEntry.EventRegistrationLID equals eventRegistration.LID
                            where eventRegistration.DriverLID == driverLID && race.IsActive == true && race.StartMicrosecondsUTC != null
                            orderby race.StartMicrosecondsUTC descending
                            select race).FirstOrDefault();
            return lastRace;
        }

        public List<Race> GetRacesActiveByEventLIDDriverLID(long eventLID, long driverLID)
        {
            List<Race> races;
            // The subquery lists every race the driver has an entry in, across all events. The
            // outer filter keeps this event's active races, each once, ordered by round and then
            // by race.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                races = (from race in context.Races.AsNoTracking()
                         join round in context.Rounds.AsNoTracking() on race.RoundLID equals round.LID
                         where race.IsActive == true && round.EventLID == eventLID
                         && (from raceEntry in context.RaceEntries
                             join eventRegistration in context.EventRegistrations on raceEntry.EventRegistrationLID equals eventRegistration.LID
                             where eventRegistration.DriverLID == driverLID
                             select raceEntry.RaceLID).Contains(race.LID)
                         orderby round.OrderNumber, race.OrderNumber
                         select race).ToList();
            return races;
        }

        public List<Race> GetRacesActiveByEventLIDRoundLIDEventRegistrationLID(long eventLID, long roundLID, long eventRegistrationLID)
        {
            List<Race> races;
            // The Any test needs an entry of this registration in the race. The round must belong
            // to eventLID as well as match roundLID, so a round of another event gives an empty
            // list.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                races = (from race in context.Races.AsNoTracking()
                         join round in context.Rounds.AsNoTracking() on race.RoundLID equals round.LID
                         where race.IsActive == true && round.EventLID == eventLID && race.RoundLID == roundLID
                         && context.RaceEntries.Any(raceEntry => raceEntry.RaceLID == race.LID && raceEntry.EventRegistrationLID == eventRegistrationLID)
                         orderby race.OrderNumber
                         select race).ToList();
            return races;
        }

        public List<Race> GetRacesActiveByRoundLIDDriverLIDByOrderNumber(long roundLID, long driverLID)
        {
            List<Race> races;
            // Active races of the round with an entry of the driver under any registration, each
            // once, by OrderNumber.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                races = context.Races.AsNoTracking()
                    .Where(race => race.IsActive == true && race.RoundLID == roundLID
                        && (from raceEntry in context.RaceEntries
                            join eventRegistration in context.EventRegistrations on raceEntry.EventRegistrationLID equals eventRegistration.LID
                            where eventRegistration.DriverLID == driverLID
                            select raceEntry.RaceLID).Contains(race.LID))
                    .OrderBy(race => race.OrderNumber)
                    .ToList();
            return races;
        }

        #endregion

        #region Round

        /// <summary>
        /// The event's active rounds in which the driver has an entry.
        /// </summary>
        public List<Round> GetRoundsActiveByEventLIDDriverLIDByOrderNumber(long eventLID, long driverLID)
        {
            List<Round> rounds;
            // A round counts only when it is active and one of its active races holds an entry of
            // the driver; a round where the driver raced only in inactive races is left out.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                rounds = context.Rounds.AsNoTracking()
                    .Where(round => round.IsActive == true && round.EventLID == eventLID
                        && (from race in context.Races
                            join raceEntry in context.RaceEntries on race.LID equals raceEntry.RaceLID
                            join eventRegistration in context.EventRegistrations on raceEntry.EventRegistrationLID equals eventRegistration.LID
                            where race.IsActive == true && eventRegistration.DriverLID == driverLID
                            select race.RoundLID).Contains(round.LID))
                    .OrderBy(round => round.OrderNumber)
                    .ToList();
            return rounds;
        }

        #endregion

        #region Series

        public List<SeriesEventRoundResult> GetSeriesEventRoundResultBySeriesResultLID(long seriesResultLID)
        {
            List<SeriesEventRoundResult> seriesEventRoundResults;
            // Round results of every event result under the given series result.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                seriesEventRoundResults = (from seriesEventRoundResult in context.SeriesEventRoundResults.AsNoTracking()
                                           join seriesEventResult in context.SeriesEventResults.AsNoTracking() on seriesEventRoundResult.SeriesEventResultLID equals seriesEventResult.LID
                                           where seriesEventResult.SeriesResultLID == seriesResultLID
                                           select seriesEventRoundResult).ToList();
            return seriesEventRoundResults;
        }

        public List<SeriesEventRoundResult> GetSeriesEventRoundResults(long seriesLID)
        {
            List<SeriesEventRoundResult> seriesEventRoundResults;
            // All round results of the series, reached through each series result and its event
            // results.
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
                seriesEventRoundResults = (from seriesEventRoundResult in context.SeriesEventRoundResults.AsNoTracking()
                                           join seriesEventResult in context.SeriesEventResults.AsNoTracking() on seriesEventRoundResult.SeriesEventResultLID equals seriesEventResult.LID
                                           join seriesResult in context.SeriesResults.AsNoTracking() on seriesEventResult.SeriesResultLID equals seriesResult.LID
                                           where seriesResult.SeriesLID == seriesLID
                                           select seriesEventRoundResult).ToList();
            return seriesEventRoundResults;
        }

        #endregion
    }
}
