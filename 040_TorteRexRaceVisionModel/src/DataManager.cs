/*
 * Gives the rest of the program access to one SQLite database file. The constructor turns a folder
 * and a file name into a connection string. CreateRaceVisionDBContext wraps a connection, taken
 * from a ConcurrentBag or newly made, in a RaceVisionDbContext. Each settings table has a Get that
 * reads the first row without tracking, a Create that builds an entity from its parameters and
 * inserts it, and an Update that writes the whole entity back. Create and Update share two generic
 * helpers. They either save at once on a context of their own, or only stage the change on a
 * context the caller passes in and leave the save to that caller.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using TorteRex.RaceVision.Model.Enums;

namespace TorteRex.RaceVision.Model
{
    /// <summary>
    /// Reads and writes the RaceVision settings database. Each context borrows a SqliteConnection
    /// from this manager's pool and hands it back when disposed.
    /// </summary>
    public class DataManager
    {
        #region Constants

        /// <summary>
        /// The schema version this software expects; DatabaseHelper.EnsureUpdated steps an older
        /// database up to it.
        /// </summary>
        public const long DATABASE_VERSION = 8;

        #endregion

        #region Fields

        /// <summary>
        /// A ConcurrentBag can be used from several threads and keeps no order, so any returned
        /// connection may be handed out next. All of them are built from _connectionString, so they
        /// are interchangeable.
        /// </summary>
        private readonly ConcurrentBag<SqliteConnection> _sqliteConnectionPool = new ConcurrentBag<SqliteConnection>();

        /// <summary>
        /// Computed once in the constructor and used for every new connection.
        /// </summary>
        private readonly string _connectionString;

        #endregion

        #region Properties

        /// <summary>
        /// Kept as passed to the constructor. The connection string is derived from these values
        /// once, in the constructor, and is not rebuilt.
        /// </summary>
        public string DirectoryName { get; private set; }

        public string DatabaseFileName { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Nothing is opened or checked here; the file is first touched when a context opens its
        /// connection. With the default Microsoft.Data.Sqlite mode, a missing file is created at
        /// that point.
        /// </summary>
        public DataManager(string directoryName, string databaseFileName)
        {
            this.DirectoryName = directoryName;
            this.DatabaseFileName = databaseFileName;

            // Example: the folder C:\Data and the file RaceVision.db give the data source
            // C:\Data\RaceVision.db. If databaseFileName is itself an absolute path, Path.Combine
            // returns it unchanged and the folder is ignored.
            this._connectionString = new SqliteConnectionStringBuilder()
            {
                DataSource = Path.Combine(directoryName, databaseFileName)
            }.ToString();
        }

        #endregion

        #region Methods - Connection Pool

        /// <summary>
        /// Each call hands out a connection no other caller holds: a pooled one if the bag has any,
        /// otherwise a new one.
        /// </summary>
        public RaceVisionDbContext CreateRaceVisionDBContext()
        {
            SqliteConnection sqliteConnection;

            // TryTake returns false when the bag is empty, which happens on the first call and
            // whenever every pooled connection is in use.
            if (!this._sqliteConnectionPool.TryTake(out sqliteConnection))
            {
                // The new connection is not opened here. EF Core opens and closes it around each
                // query, unless a caller opens it first, as ExecuteSQLCommand does.
                sqliteConnection = new SqliteConnection(this._connectionString);
            }

            // The context receives this manager as well as the connection, which is how it can
            // hand the connection back through AddSqliteConnectionToPool.
            return new RaceVisionDbContext(this, sqliteConnection);
        }

        /// <summary>
        /// Stores the connection as given; the next CreateRaceVisionDBContext call can take it.
        /// </summary>
        public void AddSqliteConnectionToPool(SqliteConnection sqliteConnection)
        {
            this._sqliteConnectionPool.Add(sqliteConnection);
        }

        /// <summary>
        /// Closes every pooled connection so that nothing keeps the database file open.
        /// </summary>
        public void ClearSqliteConnectionPool()
        {
            SqliteConnection sqliteConnection;

            // Takes connections until the bag reports empty. A connection returned while the loop
            // runs is taken too; one returned after the loop ends stays pooled.
            while (this._sqliteConnectionPool.TryTake(out sqliteConnection))
            {
                // SqliteConnection.ClearPool empties Microsoft.Data.Sqlite's own pool for this
                // connection's string, which is separate from this bag. Together with Dispose, it
                // lets the file handle be released.
                SqliteConnection.ClearPool(sqliteConnection);
                // Dispose closes the connection, so after the loop the next context gets a fresh
                // connection.
                sqliteConnection.Dispose();
            }
        }

        #endregion

        #region Methods - SQL

        /// <summary>
        /// Runs one SQL text directly on the database, outside the entity model, on a context
        /// borrowed like any other.
        /// </summary>
        public void ExecuteSQLCommand(string sql)
        {
            using (RaceVisionDbContext dbContext = CreateRaceVisionDBContext())
            {
                // Opened explicitly so that the connection returned by GetDbConnection is open for
                // the raw command. It stays open until the finally block closes it.
                dbContext.Database.OpenConnection();

                try
                {
                    // The cast holds because every context here is built on a SqliteConnection in
                    // CreateRaceVisionDBContext.
                    using (SqliteCommand sqliteCommand = ((SqliteConnection)dbContext.Database.GetDbConnection()).CreateCommand())
                    {
                        sqliteCommand.CommandText = sql;
                        // The text is executed as is and the affected-row count is discarded. An
                        // SQL error surfaces as an exception from this call.
                        sqliteCommand.ExecuteNonQuery();
                    }
                }
                finally
                {
                    // Placed in finally so the connection is closed even when the command throws,
                    // before the context is disposed.
                    dbContext.Database.CloseConnection();
                }
            }
        }

        #endregion

        #region Methods - SystemVersion

        /// <summary>
        /// Reads the newest schema version row: the one with the highest Database value, or null
        /// when the table is empty.
        /// </summary>
        public SystemVersion GetSystemVersion()
        {
            SystemVersion systemVersion;

            using (RaceVisionDbContext context = CreateRaceVisionDBContext())
            {
                // The descending order plus FirstOrDefault picks the single highest version,
                // however many version rows exist.
                systemVersion = context.SystemVersions.AsNoTracking().OrderByDescending(systemVersions => systemVersions.Database).FirstOrDefault();
            }

            return systemVersion;
        }

        /// <summary>
        /// Compares the newest stored version with DATABASE_VERSION; a database newer than this
        /// software also counts as up to date.
        /// </summary>
        public bool IsDatabaseVersionOutOfDate()
        {
            // Example: a stored version of 7 is below 8 and returns true, while 8 or 9 return
            // false. With no SystemVersion row, GetSystemVersion returns null and this line throws
            // a NullReferenceException.
            return GetSystemVersion().Database < DATABASE_VERSION;
        }

        #endregion

        #region Methods - GeneralSetting

        /// <summary>
        /// Returns the first GeneralSetting row, or null when there is none. There is no ordering,
        /// so if several rows exist the database decides which comes first.
        /// </summary>
        public GeneralSetting GetGeneralSetting()
        {
            GeneralSetting entity;

            using (RaceVisionDbContext context = CreateRaceVisionDBContext())
            {
                // Untracked, so the caller can change the returned object and pass it to
                // UpdateGeneralSetting, which attaches it to another context.
                entity = context.GeneralSettings.AsNoTracking().FirstOrDefault();
            }

            return entity;
        }

        /// <summary>
        /// Copies each parameter into a new entity, stores it through Create and returns that same
        /// object. When a transaction context is given, nothing is written until that context is
        /// saved.
        /// </summary>
        public GeneralSetting CreateGeneralSetting(RaceVisionMode raceVisionMode, bool startInFullScreenMode, byte[] logoPicture, LogoPosition logoPosition, LogoAlignment logoAlignment, string logoBackgroundColor, string primaryForegroundColor, string primaryBackgroundColor, string liveContentBackgroundColor, long displayZoom, RaceVisionDbContext transactionDbContext = null)
        {
            GeneralSetting generalSetting = new GeneralSetting()
            {
                RaceVisionMode = raceVisionMode,
                StartInFullScreenMode = startInFullScreenMode,
                LogoPicture = logoPicture,
                LogoPosition = logoPosition,
                LogoAlignment = logoAlignment,
                LogoBackgroundColor = logoBackgroundColor,
                PrimaryForegroundColor = primaryForegroundColor,
                PrimaryBackgroundColor = primaryBackgroundColor,
                LiveContentBackgroundColor = liveContentBackgroundColor,
                DisplayZoom = displayZoom
            };

            // After a direct save, EF Core writes any store-generated values back into
            // generalSetting. When the change is staged, those values are filled in only when the
            // caller saves.
            Create(generalSetting, transactionDbContext);

            return generalSetting;
        }

        /// <summary>
        /// The entity is written as a whole: every column is set from the object, not only the ones
        /// the caller changed.
        /// </summary>
        public void UpdateGeneralSetting(GeneralSetting generalSetting, RaceVisionDbContext transactionDbContext = null)
        {
            Update(generalSetting, transactionDbContext);
        }

        #endregion

        #region Methods - PitTimingSetting

        /// <summary>
        /// Same pattern as GetGeneralSetting: the first row, untracked, or null when the table is
        /// empty.
        /// </summary>
        public PitTimingSetting GetPitTimingSetting()
        {
            PitTimingSetting entity;

            using (RaceVisionDbContext context = CreateRaceVisionDBContext())
            {
                entity = context.PitTimingSettings.AsNoTracking().FirstOrDefault();
            }

            return entity;
        }

        /// <summary>
        /// Builds a PitTimingSetting from its two values; transactionDbContext decides when the row
        /// is written, as in CreateGeneralSetting.
        /// </summary>
        public PitTimingSetting CreatePitTimingSetting(long displayTimeoutSeconds, long displayZoom, RaceVisionDbContext transactionDbContext = null)
        {
            PitTimingSetting pitTimingSetting = new PitTimingSetting()
            {
                DisplayTimeoutSeconds = displayTimeoutSeconds,
                DisplayZoom = displayZoom
            };

            Create(pitTimingSetting, transactionDbContext);

            return pitTimingSetting;
        }

        public void UpdatePitTimingSetting(PitTimingSetting pitTimingSetting, RaceVisionDbContext transactionDbContext = null)
        {
            Update(pitTimingSetting, transactionDbContext);
        }

        #endregion

        #region Methods - PracticeSetting

        /// <summary>
        /// Reads the first PracticeSetting row untracked; returns null when the table is empty.
        /// </summary>
        public PracticeSetting GetPracticeSetting()
        {
            PracticeSetting entity;

            using (RaceVisionDbContext context = CreateRaceVisionDBContext())
            {
                entity = context.PracticeSettings.AsNoTracking().FirstOrDefault();
            }

            return entity;
        }

        /// <summary>
        /// The display mode, row count, ticker options and zoom are stored exactly as passed; no
        /// range is checked here.
        /// </summary>
        public PracticeSetting CreatePracticeSetting(PracticeDisplayMode practiceDisplayMode, long rowsDisplayed, bool showNextRaceTicker, long nextRaceTickerLoopSeconds, long displayZoom, RaceVisionDbContext transactionDbContext = null)
        {
            PracticeSetting practiceSetting = new PracticeSetting()
            {
                PracticeDisplayMode = practiceDisplayMode,
                RowsDisplayed = rowsDisplayed,
                ShowNextRaceTicker = showNextRaceTicker,
                NextRaceTickerLoopSeconds = nextRaceTickerLoopSeconds,
                DisplayZoom = displayZoom
            };

            Create(practiceSetting, transactionDbContext);

            return practiceSetting;
        }

        public void UpdatePracticeSetting(PracticeSetting practiceSetting, RaceVisionDbContext transactionDbContext = null)
        {
            Update(practiceSetting, transactionDbContext);
        }

        #endregion

        #region Methods - RaceSetting

        /// <summary>
        /// Reads the first RaceSetting row untracked; returns null when the table is empty.
        /// </summary>
        public RaceSetting GetRaceSetting()
        {
            RaceSetting entity;

            using (RaceVisionDbContext context = CreateRaceVisionDBContext())
            {
                entity = context.RaceSettings.AsNoTracking().FirstOrDefault();
            }

            return entity;
        }

        /// <summary>
        /// Same flow as the other Create methods; the four values are copied into the entity
        /// unchanged.
        /// </summary>
        public RaceSetting CreateRaceSetting(bool showEstimatedPositions, bool showNextRaceTicker, long nextRaceTickerLoopSeconds, long displayZoom, RaceVisionDbContext transactionDbContext = null)
        {
            RaceSetting raceSetting = new RaceSetting()
            {
                ShowEstimatedPositions = showEstimatedPositions,
                ShowNextRaceTicker = showNextRaceTicker,
                NextRaceTickerLoopSeconds = nextRaceTickerLoopSeconds,
                DisplayZoom = displayZoom
            };

            Create(raceSetting, transactionDbContext);

            return raceSetting;
        }

        public void UpdateRaceSetting(RaceSetting raceSetting, RaceVisionDbContext transactionDbContext = null)
        {
            Update(raceSetting, transactionDbContext);
        }

        #endregion

        #region Methods - ServiceSetting

        /// <summary>
        /// Returns the first ServiceSetting row or null. Like every Get here, it uses a short-lived
        /// context that is disposed before returning.
        /// </summary>
        public ServiceSetting GetServiceSetting()
        {
            ServiceSetting entity;

            using (RaceVisionDbContext context = CreateRaceVisionDBContext())
            {
                entity = context.ServiceSettings.AsNoTracking().FirstOrDefault();
            }

            return entity;
        }

        /// <summary>
        /// Each value is copied into the entity as passed in; nothing here validates or transforms
        /// them.
        /// </summary>
        public ServiceSetting CreateServiceSetting(string ipAddress, string password, bool isAutoReconnecting, long autoReconnectIntervalSeconds, bool isAutomaticallyLogin, RaceVisionDbContext transactionDbContext = null)
        {
            ServiceSetting serviceSetting = new ServiceSetting()
            {
                IPAddress = ipAddress,
                Password = password,
                IsAutoReconnecting = isAutoReconnecting,
                AutoReconnectIntervalSeconds = autoReconnectIntervalSeconds,
                IsAutomaticallyLogin = isAutomaticallyLogin
            };

            Create(serviceSetting, transactionDbContext);

            return serviceSetting;
        }

        public void UpdateServiceSetting(ServiceSetting serviceSetting, RaceVisionDbContext transactionDbContext = null)
        {
            Update(serviceSetting, transactionDbContext);
        }

        #endregion

        #region Methods - TimingColorSetting

        /// <summary>
        /// Reads the first TimingColorSetting row untracked; returns null when the table is empty.
        /// </summary>
        public TimingColorSetting GetTimingColorSetting()
        {
            TimingColorSetting entity;

            using (RaceVisionDbContext context = CreateRaceVisionDBContext())
            {
                entity = context.TimingColorSettings.AsNoTracking().FirstOrDefault();
            }

            return entity;
        }

        /// <summary>
        /// The grouping times and all colour values are stored as given; no colour format is
        /// checked here.
        /// </summary>
        public TimingColorSetting CreateTimingColorSetting(long chaseGroupingsFirstSeconds, string chaseGroupingsFirstColor, long chaseGroupingsSecondSeconds, string chaseGroupingsSecondColor, string colorIdle, string colorNotCheckedIn, string colorLapCrossed, string colorInvalidLap, string colorExceededTime, string colorLastLapFastest, string colorLastLapBad, string colorFastestLapOfRace, string colorSectorActive, string colorSegmentActive, string colorJokerLaneActive, string colorPitLaneActive, string colorFinalLap, string colorLapCrossedForFinish, string colorRaceComplete, RaceVisionDbContext transactionDbContext = null)
        {
            TimingColorSetting timingColorSetting = new TimingColorSetting()
            {
                ChaseGroupingsFirstSeconds = chaseGroupingsFirstSeconds,
                ChaseGroupingsFirstColor = chaseGroupingsFirstColor,
                ChaseGroupingsSecondSeconds = chaseGroupingsSecondSeconds,
                ChaseGroupingsSecondColor = chaseGroupingsSecondColor,
                ColorIdle = colorIdle,
                ColorNotCheckedIn = colorNotCheckedIn,
                ColorLapCrossed = colorLapCrossed,
                ColorInvalidLap = colorInvalidLap,
                ColorExceededTime = colorExceededTime,
                ColorLastLapFastest = colorLastLapFastest,
                ColorLastLapBad = colorLastLapBad,
                ColorFastestLapOfRace = colorFastestLapOfRace,
                ColorSectorActive = colorSectorActive,
                ColorSegmentActive = colorSegmentActive,
                ColorJokerLaneActive = colorJokerLaneActive,
                ColorPitLaneActive = colorPitLaneActive,
                ColorFinalLap = colorFinalLap,
                ColorLapCrossedForFinish = colorLapCrossedForFinish,
                ColorRaceComplete = colorRaceComplete
            };

            Create(timingColorSetting, transactionDbContext);

            return timingColorSetting;
        }

        public void UpdateTimingColorSetting(TimingColorSetting timingColorSetting, RaceVisionDbContext transactionDbContext = null)
        {
            Update(timingColorSetting, transactionDbContext);
        }

        #endregion

        #region Methods - TimingColumnSetting

        /// <summary>
        /// Returns the first TimingColumnSetting row, or null when none exists.
        /// </summary>
        public TimingColumnSetting GetTimingColumnSetting()
        {
            TimingColumnSetting entity;

            using (RaceVisionDbContext context = CreateRaceVisionDBContext())
            {
                entity = context.TimingColumnSettings.AsNoTracking().FirstOrDefault();
            }

            return entity;
        }

        /// <summary>
        /// The parameters follow the properties of TimingColumnSetting in order.
        /// </summary>
        public TimingColumnSetting CreateTimingColumnSetting(long positionOrderNumber, bool transPaceVisible, long transPaceOrderNumber, long carNumberOrderNumber, long permanentCarNumberOrderNumber, bool driverPictureVisible, long driverPictureOrderNumber, bool manufacturerVisible, long manufacturerOrderNumber, bool chassisManufacturerVisible, long chassisManufacturerOrderNumber, bool countryFlagVisible, long countryFlagOrderNumber, bool groupingsVisible, long groupingsOrderNumber, bool driverNameVisible, long driverNameOrderNumber, bool lapsVisible, long lapsOrderNumber, bool lapTimeVisible, long lapTimeOrderNumber, bool speedVisible, long speedOrderNumber, bool raceLineVisible, long raceLineOrderNumber, bool sector1Visible, long sector1OrderNumber, bool sector2Visible, long sector2OrderNumber, bool sector3Visible, long sector3OrderNumber, bool sector4Visible, long sector4OrderNumber, bool sector5Visible, long sector5OrderNumber, bool sector6Visible, long sector6OrderNumber, bool sector7Visible, long sector7OrderNumber, bool sector8Visible, long sector8OrderNumber, bool sector9Visible, long sector9OrderNumber, bool sector10Visible, long sector10OrderNumber, bool sector11Visible, long sector11OrderNumber, bool sector12Visible, long sector12OrderNumber, bool sector13Visible, long sector13OrderNumber, bool sector14Visible, long sector14OrderNumber, bool sector15Visible, long sector15OrderNumber, bool sector16Visible, long sector16OrderNumber, bool sector17Visible, long sector17OrderNumber, bool sector18Visible, long sector18OrderNumber, bool sector19Visible, long sector19OrderNumber, bool sector20Visible, long sector20OrderNumber, bool segment1Visible, long segment1OrderNumber, bool segment2Visible, long segment2OrderNumber, bool segment3Visible, long segment3OrderNumber, bool segment4Visible, long segment4OrderNumber, bool segment5Visible, long segment5OrderNumber, bool segment6Visible, long segment6OrderNumber, bool segment7Visible, long segment7OrderNumber, bool segment8Visible, long segment8OrderNumber, bool segment9Visible, long segment9OrderNumber, bool segment10Visible, long segment10OrderNumber, bool segment11Visible, long segment11OrderNumber, bool segment12Visible, long segment12OrderNumber, bool segment13Visible, long segment13OrderNumber, bool segment14Visible, long segment14OrderNumber, bool segment15Visible, long segment15OrderNumber, bool segment16Visible, long segment16OrderNumber, bool segment17Visible, long segment17OrderNumber, bool segment18Visible, long segment18OrderNumber, bool segment19Visible, long segment19OrderNumber, bool segment20Visible, long segment20OrderNumber, bool jokerLaneVisible, long jokerLaneOrderNumber, bool pitTimeVisible, long pitTimeOrderNumber, bool pitLastVisible, long pitLastOrderNumber, bool paceVisible, long paceOrderNumber, bool behindLeadVisible, long behindLeadOrderNumber, bool behindNextVisible, long behindNextOrderNumber, bool timeVisible, long timeOrderNumber, bool clockUpVisible, long clockUpOrderNumber, bool clockDownVisible, long clockDownOrderNumber, bool averageVisible, long averageOrderNumber, bool fastVisible, long fastOrderNumber, bool top2ConsecutiveVisible, long top2ConsecutiveOrderNumber, bool top3ConsecutiveVisible, long top3ConsecutiveOrderNumber, bool liveEQPVisible, long liveEQPOrderNumber, bool startEQPVisible, long startEQPOrderNumber, bool transponderInfoVisible, long transponderInfoOrderNumber, bool top5AverageVisible, long top5AverageOrderNumber, bool top10AverageVisible, long top10AverageOrderNumber, bool top15AverageVisible, long top15AverageOrderNumber, bool holeShotTimeVisible, long holeShotTimeOrderNumber, bool sectorOrderNumberVisible, long sectorOrderNumberOrderNumber, bool splitOrderNumberVisible, long splitOrderNumberOrderNumber, bool detailsClassVisible, bool detailsPersonalBestVisible, bool detailsLapsVisible, RaceVisionDbContext transactionDbContext = null)
        {
            // Every property is copied from the parameter of the same name. Two swapped arguments
            // of the same type still compile, so argument order is the only guard.
            TimingColumnSetting timingColumnSetting = new TimingColumnSetting()
            {
                PositionOrderNumber = positionOrderNumber,
                TransPaceVisible = transPaceVisible,
                TransPaceOrderNumber = transPaceOrderNumber,
                CarNumberOrderNumber = carNumberOrderNumber,
                PermanentCarNumberOrderNumber = permanentCarNumberOrderNumber,
                DriverPictureVisible = driverPictureVisible,
                DriverPictureOrderNumber = driverPictureOrderNumber,
                ManufacturerVisible = manufacturerVisible,
                ManufacturerOrderNumber = manufacturerOrderNumber,
                ChassisManufacturerVisible = chassisManufacturerVisible,
                ChassisManufacturerOrderNumber = chassisManufacturerOrderNumber,
                CountryFlagVisible = countryFlagVisible,
                CountryFlagOrderNumber = countryFlagOrderNumber,
                GroupingsVisible = groupingsVisible,
                GroupingsOrderNumber = groupingsOrderNumber,
                DriverNameVisible = driverNameVisible,
                DriverNameOrderNumber = driverNameOrderNumber,
                LapsVisible = lapsVisible,
                LapsOrderNumber = lapsOrderNumber,
                LapTimeVisible = lapTimeVisible,
                LapTimeOrderNumber = lapTimeOrderNumber,
                SpeedVisible = speedVisible,
                SpeedOrderNumber = speedOrderNumber,
                RaceLineVisible = raceLineVisible,
                RaceLineOrderNumber = raceLineOrderNumber,
                Sector1Visible = sector1Visible,
                Sector1OrderNumber = sector1OrderNumber,
                Sector2Visible = sector2Visible,
                Sector2OrderNumber = sector2OrderNumber,
                Sector3Visible = sector3Visible,
                Sector3OrderNumber = sector3OrderNumber,
                Sector4Visible = sector4Visible,
                Sector4OrderNumber = sector4OrderNumber,
                Sector5Visible = sector5Visible,
                Sector5OrderNumber = sector5OrderNumber,
                Sector6Visible = sector6Visible,
                Sector6OrderNumber = sector6OrderNumber,
                Sector7Visible = sector7Visible,
                Sector7OrderNumber = sector7OrderNumber,
                Sector8Visible = sector8Visible,
                Sector8OrderNumber = sector8OrderNumber,
                Sector9Visible = sector9Visible,
                Sector9OrderNumber = sector9OrderNumber,
                Sector10Visible = sector10Visible,
                Sector10OrderNumber = sector10OrderNumber,
                Sector11Visible = sector11Visible,
                Sector11OrderNumber = sector11OrderNumber,
                Sector12Visible = sector12Visible,
                Sector12OrderNumber = sector12OrderNumber,
                Sector13Visible = sector13Visible,
                Sector13OrderNumber = sector13OrderNumber,
                Sector14Visible = sector14Visible,
                Sector14OrderNumber = sector14OrderNumber,
                Sector15Visible = sector15Visible,
                Sector15OrderNumber = sector15OrderNumber,
                Sector16Visible = sector16Visible,
                Sector16OrderNumber = sector16OrderNumber,
                Sector17Visible = sector17Visible,
                Sector17OrderNumber = sector17OrderNumber,
                Sector18Visible = sector18Visible,
                Sector18OrderNumber = sector18OrderNumber,
                Sector19Visible = sector19Visible,
                Sector19OrderNumber = sector19OrderNumber,
                Sector20Visible = sector20Visible,
                Sector20OrderNumber = sector20OrderNumber,
                Segment1Visible = segment1Visible,
                Segment1OrderNumber = segment1OrderNumber,
                Segment2Visible = segment2Visible,
                Segment2OrderNumber = segment2OrderNumber,
                Segment3Visible = segment3Visible,
                Segment3OrderNumber = segment3OrderNumber,
                Segment4Visible = segment4Visible,
                Segment4OrderNumber = segment4OrderNumber,
                Segment5Visible = segment5Visible,
                Segment5OrderNumber = segment5OrderNumber,
                Segment6Visible = segment6Visible,
                Segment6OrderNumber = segment6OrderNumber,
                Segment7Visible = segment7Visible,
                Segment7OrderNumber = segment7OrderNumber,
                Segment8Visible = segment8Visible,
                Segment8OrderNumber = segment8OrderNumber,
                Segment9Visible = segment9Visible,
                Segment9OrderNumber = segment9OrderNumber,
                Segment10Visible = segment10Visible,
                Segment10OrderNumber = segment10OrderNumber,
                Segment11Visible = segment11Visible,
                Segment11OrderNumber = segment11OrderNumber,
                Segment12Visible = segment12Visible,
                Segment12OrderNumber = segment12OrderNumber,
                Segment13Visible = segment13Visible,
                Segment13OrderNumber = segment13OrderNumber,
                Segment14Visible = segment14Visible,
                Segment14OrderNumber = segment14OrderNumber,
                Segment15Visible = segment15Visible,
                Segment15OrderNumber = segment15OrderNumber,
                Segment16Visible = segment16Visible,
                Segment16OrderNumber = segment16OrderNumber,
                Segment17Visible = segment17Visible,
                Segment17OrderNumber = segment17OrderNumber,
                Segment18Visible = segment18Visible,
                Segment18OrderNumber = segment18OrderNumber,
                Segment19Visible = segment19Visible,
                Segment19OrderNumber = segment19OrderNumber,
                Segment20Visible = segment20Visible,
                Segment20OrderNumber = segment20OrderNumber,
                JokerLaneVisible = jokerLaneVisible,
                JokerLaneOrderNumber = jokerLaneOrderNumber,
                PitTimeVisible = pitTimeVisible,
                PitTimeOrderNumber = pitTimeOrderNumber,
                PitLastVisible = pitLastVisible,
                PitLastOrderNumber = pitLastOrderNumber,
                PaceVisible = paceVisible,
                PaceOrderNumber = paceOrderNumber,
                BehindLeadVisible = behindLeadVisible,
                BehindLeadOrderNumber = behindLeadOrderNumber,
                BehindNextVisible = behindNextVisible,
                BehindNextOrderNumber = behindNextOrderNumber,
                TimeVisible = timeVisible,
                TimeOrderNumber = timeOrderNumber,
                ClockUpVisible = clockUpVisible,
                ClockUpOrderNumber = clockUpOrderNumber,
                ClockDownVisible = clockDownVisible,
                ClockDownOrderNumber = clockDownOrderNumber,
                AverageVisible = averageVisible,
                AverageOrderNumber = averageOrderNumber,
                FastVisible = fastVisible,
                FastOrderNumber = fastOrderNumber,
                Top2ConsecutiveVisible = top2ConsecutiveVisible,
                Top2ConsecutiveOrderNumber = top2ConsecutiveOrderNumber,
                Top3ConsecutiveVisible = top3ConsecutiveVisible,
                Top3ConsecutiveOrderNumber = top3ConsecutiveOrderNumber,
                LiveEQPVisible = liveEQPVisible,
                LiveEQPOrderNumber = liveEQPOrderNumber,
                StartEQPVisible = startEQPVisible,
                StartEQPOrderNumber = startEQPOrderNumber,
                TransponderInfoVisible = transponderInfoVisible,
                TransponderInfoOrderNumber = transponderInfoOrderNumber,
                Top5AverageVisible = top5AverageVisible,
                Top5AverageOrderNumber = top5AverageOrderNumber,
                Top10AverageVisible = top10AverageVisible,
                Top10AverageOrderNumber = top10AverageOrderNumber,
                Top15AverageVisible = top15AverageVisible,
                Top15AverageOrderNumber = top15AverageOrderNumber,
                HoleShotTimeVisible = holeShotTimeVisible,
                HoleShotTimeOrderNumber = holeShotTimeOrderNumber,
                SectorOrderNumberVisible = sectorOrderNumberVisible,
                SectorOrderNumberOrderNumber = sectorOrderNumberOrderNumber,
                SplitOrderNumberVisible = splitOrderNumberVisible,
                SplitOrderNumberOrderNumber = splitOrderNumberOrderNumber,
                DetailsClassVisible = detailsClassVisible,
                DetailsPersonalBestVisible = detailsPersonalBestVisible,
                DetailsLapsVisible = detailsLapsVisible
            };

            // One call stores all columns at once, either directly or staged on
            // transactionDbContext.
            Create(timingColumnSetting, transactionDbContext);

            return timingColumnSetting;
        }

        /// <summary>
        /// Like the other Update methods, this replaces every column of the row whose key matches
        /// the object.
        /// </summary>
        public void UpdateTimingColumnSetting(TimingColumnSetting timingColumnSetting, RaceVisionDbContext transactionDbContext = null)
        {
            Update(timingColumnSetting, transactionDbContext);
        }

        #endregion

        #region Methods - Create/Update

        /// <summary>
        /// Inside a caller's transaction the entity is only added to that context; otherwise it is
        /// saved at once on a private context.
        /// </summary>
        private void Create<T>(T entity, RaceVisionDbContext transactionDbContext) where T : class
        {
            // When a context is passed, the entity is staged only: Add marks it as Added on the
            // caller's context, and the INSERT runs when that caller calls SaveChanges.
            if (transactionDbContext != null)
            {
                transactionDbContext.Add(entity);
            }
            else
            {
                // Without a caller's context, the insert is saved immediately on a context of its
                // own, which is disposed right afterwards.
                using (RaceVisionDbContext dbContext = CreateRaceVisionDBContext())
                {
                    dbContext.Add(entity);
                    // If SaveChanges throws, the using block still disposes the context and the
                    // exception reaches the caller of the Create method.
                    dbContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Writes an existing entity back by its key, either staged on the caller's context or
        /// saved at once on a private one.
        /// </summary>
        private void Update<T>(T entity, RaceVisionDbContext transactionDbContext) where T : class
        {
            if (transactionDbContext != null)
            {
                // Setting the state to Modified attaches the untracked entity and marks every
                // property as changed. The key must be set, and EF Core throws if the context
                // already tracks another instance with the same key.
                transactionDbContext.Entry(entity).State = EntityState.Modified;
            }
            else
            {
                using (RaceVisionDbContext dbContext = CreateRaceVisionDBContext())
                {
                    dbContext.Entry(entity).State = EntityState.Modified;
                    // EF Core issues one UPDATE for the entity; if no row has its key, SaveChanges
                    // throws a DbUpdateConcurrencyException.
                    dbContext.SaveChanges();
                }
            }
        }

        #endregion
    }
}
