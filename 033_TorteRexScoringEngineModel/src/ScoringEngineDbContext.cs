/*
 * Wraps the application's SQLite data in an Entity Framework Core context that runs on a
 * connection handed in by DataManager, rather than one it opens itself. The constructor stores
 * that connection and its DataManager. OnConfiguring points EF Core at the connection when the
 * context is first used. Dispose hands the connection back to DataManager's pool before the
 * context is torn down. Each context therefore borrows one connection for its lifetime, and
 * callers must dispose the context to return it.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.Model
{
    public partial class ScoringEngineDbContext : DbContext
    {
        /// <summary>
        /// Kept only so that Dispose can return the borrowed connection to the pool of the
        /// DataManager it came from.
        /// </summary>
        readonly DataManager _dataManager;
        /// <summary>
        /// The single connection that every query and SaveChanges of this context runs on; it is
        /// supplied from outside, so the context never creates or picks a connection.
        /// </summary>
        readonly SqliteConnection _sqliteConnection;

        #region DbContext

        /// <summary>
        /// EF Core discovers these DbSet properties by reflection and adds each entity type to the
        /// model; the public setters let EF Core assign the set instances when the context is
        /// initialised.
        /// </summary>
        public DbSet<Account> Accounts { get; set; }

        public DbSet<AnnouncerSetting> AnnouncerSettings { get; set; }

        public DbSet<ArchiveSetting> ArchiveSettings { get; set; }

        public DbSet<BroadcastSetting> BroadcastSettings { get; set; }

        public DbSet<CloudSync> CloudSyncs { get; set; }

        public DbSet<Country> Countries { get; set; }

        public DbSet<DataSetting> DataSettings { get; set; }

        public DbSet<DeviceCenterSetting> DeviceCenterSettings { get; set; }

        public DbSet<Driver> Drivers { get; set; }

        public DbSet<DriverProfile> DriverProfiles { get; set; }

        public DbSet<DriverMembership> DriverMemberships { get; set; }

        public DbSet<DriverRaceClassCarInformation> DriverRaceClassCarInformations { get; set; }

        public DbSet<DriverRaceClassTransponder> DriverRaceClassTransponders { get; set; }

        public DbSet<Event> Events { get; set; }

        public DbSet<EventContingencyProgram> EventContingencyPrograms { get; set; }

        public DbSet<EventDriverRaceClassTransponderRental> EventDriverRaceClassTransponderRentals { get; set; }

        public DbSet<EventDriverRaceClassContingencyProgram> EventDriverRaceClassContingencyPrograms { get; set; }

        public DbSet<EventFPVFrequency> EventFPVFrequencies { get; set; }

        public DbSet<EventNumberColor> EventNumberColors { get; set; }

        public DbSet<EventRaceClassMainSetting> EventRaceClassMainSettings { get; set; }

        public DbSet<EventRaceClassSetting> EventRaceClassSettings { get; set; }

        public DbSet<EventRaceClassSplitSetting> EventRaceClassSplitSettings { get; set; }

        public DbSet<EventRegistration> EventRegistrations { get; set; }

        public DbSet<EventRoundTypePointRule> EventRoundTypePointRules { get; set; }

        public DbSet<EventRoundTypePositionPoint> EventRoundTypePositionPoints { get; set; }

        public DbSet<EventTimeTable> EventTimeTables { get; set; }

        public DbSet<EventTimeTableDetailedItem> EventTimeTableDetailedItems { get; set; }

        public DbSet<AlvedorBroadcastSetting> AlvedorBroadcastSettings { get; set; }

        public DbSet<AlvedorDataverseSync> AlvedorDataverseSyncs { get; set; }

        public DbSet<FlagSetting> FlagSettings { get; set; }

        public DbSet<FlagtronicsSetting> FlagtronicsSettings { get; set; }

        public DbSet<FPVFrequency> FPVFrequencies { get; set; }

        public DbSet<GeneralSetting> GeneralSettings { get; set; }

        public DbSet<GlobalChassisManufacturer> GlobalChassisManufacturers { get; set; }

        public DbSet<GlobalManufacturer> GlobalManufacturers { get; set; }

        public DbSet<GlobalRaceClass> GlobalRaceClasses { get; set; }

        public DbSet<GlobalRaceClassCategory> GlobalRaceClassCategories { get; set; }

        public DbSet<GlobalTrackType> GlobalTrackTypes { get; set; }

        public DbSet<GPSRecord> GPSRecords { get; set; }

        public DbSet<GPSSetting> GPSSettings { get; set; }

        public DbSet<LightSetting> LightSettings { get; set; }

        public DbSet<CalneVoSetting> CalneVoSettings { get; set; }

        public DbSet<CalneVoSync> CalneVoSyncs { get; set; }

        public DbSet<PassingRecord> PassingRecords { get; set; }

        public DbSet<PracticeCameraSetting> PracticeCameraSettings { get; set; }

        public DbSet<PracticeCameraSwitchSetting> PracticeCameraSwitchSettings { get; set; }

        public DbSet<PracticeJokerLane> PracticeJokerLanes { get; set; }

        public DbSet<PracticeLap> PracticeLaps { get; set; }

        public DbSet<PracticePitStop> PracticePitStops { get; set; }

        public DbSet<PracticeSector> PracticeSectors { get; set; }

        public DbSet<PracticeSession> PracticeSessions { get; set; }

        public DbSet<PracticeSessionTimelineRecord> PracticeSessionTimelineRecords { get; set; }

        public DbSet<PracticeSetting> PracticeSettings { get; set; }

        public DbSet<PrinterSetting> PrinterSettings { get; set; }

        public DbSet<PracticeSpeedTrap> PracticeSpeedTraps { get; set; }

        public DbSet<Race> Races { get; set; }

        public DbSet<RaceAdjustment> RaceAdjustments { get; set; }

        public DbSet<RaceCameraSetting> RaceCameraSettings { get; set; }

        public DbSet<RaceCameraSwitchSetting> RaceCameraSwitchSettings { get; set; }

        public DbSet<RaceClass> RaceClasses { get; set; }

        public DbSet<RaceClassDefaultSetting> RaceClassDefaultSettings { get; set; }

        public DbSet<RaceClassDefaultSplitSetting> RaceClassDefaultSplitSettings { get; set; }

        public DbSet<RaceEntry> RaceEntries { get; set; }

        public DbSet<RaceJokerLane> RaceJokerLanes { get; set; }

        public DbSet<RaceLap> RaceLaps { get; set; }

        public DbSet<RacePitStop> RacePitStops { get; set; }

        public DbSet<RaceSector> RaceSectors { get; set; }

        public DbSet<RaceSegment> RaceSegments { get; set; }

        public DbSet<RaceSetting> RaceSettings { get; set; }

        public DbSet<RaceSpeedTrap> RaceSpeedTraps { get; set; }

        public DbSet<RaceSplitSetting> RaceSplitSettings { get; set; }

        public DbSet<RaceTimelineRecord> RaceTimelineRecords { get; set; }

        public DbSet<RaceTransponder> RaceTransponders { get; set; }

        public DbSet<ReportSetting> ReportSettings { get; set; }

        public DbSet<Round> Rounds { get; set; }

        public DbSet<Series> Series { get; set; }

        public DbSet<SeriesEvent> SeriesEvents { get; set; }

        public DbSet<SeriesEventResult> SeriesEventResults { get; set; }

        public DbSet<SeriesEventRoundResult> SeriesEventRoundResults { get; set; }

        public DbSet<SeriesFilter> SeriesFilters { get; set; }

        public DbSet<SeriesPointTypePositionPoint> SeriesPointTypePositionPoints { get; set; }

        public DbSet<SeriesResult> SeriesResults { get; set; }

        public DbSet<SMSSetting> SMSSettings { get; set; }

        public DbSet<SoundSetting> SoundSettings { get; set; }

        public DbSet<State> States { get; set; }

        public DbSet<SystemVersion> SystemVersions { get; set; }

        public DbSet<TimingColorSetting> TimingColorSettings { get; set; }

        public DbSet<TimingColumnSetting> TimingColumnSettings { get; set; }

        public DbSet<Track> Tracks { get; set; }

        public DbSet<TrackDecoder> TrackDecoders { get; set; }

        public DbSet<TrackDecoderPassingFilter> TrackDecoderPassingFilters { get; set; }

        public DbSet<TrackDecoderSector> TrackDecoderSectors { get; set; }

        public DbSet<TrackDecoderSegment> TrackDecoderSegments { get; set; }

        public DbSet<TrackGPSObject> TrackGPSObjects { get; set; }

        public DbSet<TrackGPSObjectPoint> TrackGPSObjectPoints { get; set; }

        public DbSet<TransponderRental> TransponderRentals { get; set; }

        public DbSet<Workstation> Workstations { get; set; }

        public DbSet<X2Setting> X2Settings { get; set; }

        /// <summary>
        /// Takes no DbContextOptions, so all provider configuration happens in OnConfiguring; both
        /// arguments are stored as given, and the connection is not opened here.
        /// </summary>
        public ScoringEngineDbContext(DataManager dataManager, SqliteConnection sqliteConnection)
        {
            _dataManager = dataManager;
            _sqliteConnection = sqliteConnection;
        }

        #endregion

        /// <summary>
        /// Returns the same connection object the context queries on, so raw ADO.NET commands
        /// issued through it share the context's connection; it still belongs to the context and
        /// goes back to the pool on Dispose, so callers should not keep using it after the context
        /// is disposed.
        /// </summary>
        public SqliteConnection GetSQLiteConnection()
        {
            return _sqliteConnection;
        }

        /// <summary>
        /// The connection is returned to the pool first and base.Dispose runs after; once this
        /// returns, the context must not be used again, because its connection may already be
        /// serving another context.
        /// </summary>
        public override void Dispose()
        {
            // The connection is handed back rather than closed, so a later context from
            // DataManager can reuse it; because UseSqlite was given an existing connection object,
            // EF Core's own disposal in base.Dispose leaves it undisposed.
            _dataManager.AddSqliteConnectionToPool(_sqliteConnection);

            base.Dispose();
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Passing a connection object instead of a connection string makes EF Core use exactly
            // this connection. EF Core opens it when needed if it is closed and leaves its
            // lifetime to the caller. OnConfiguring runs when the context is first initialised,
            // not in the constructor.
            optionsBuilder.UseSqlite(_sqliteConnection, sqliteDbContextOptionsBuilder =>
            {
                // MultipleParameters makes EF Core translate a collection used in a query, such as
                // a list passed to Contains, into one SQL parameter per element rather than a
                // single parameter holding the whole collection; for example, ids {3, 7, 9} become
                // an IN list of three separate parameters.
                sqliteDbContextOptionsBuilder.UseParameterizedCollectionMode(ParameterTranslationMode.MultipleParameters);
            });
        }
    }
}
