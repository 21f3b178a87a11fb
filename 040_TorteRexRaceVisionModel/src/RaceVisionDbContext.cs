/*
 * Defines the EF Core context over the SQLite settings tables, with one DbSet per settings entity.
 * Each context is built around a SqliteConnection borrowed from a DataManager pool. OnConfiguring
 * points the SQLite provider at that connection, and Dispose hands the connection back to the
 * pool, so disposing the context is what returns the connection.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Data.Sqlite;
using TorteRex.RaceVision.Model.Enums;

namespace TorteRex.RaceVision.Model;

public class RaceVisionDbContext : DbContext
{
    // This is the pool from which we must borrow
   private DataManager _dataManager;

    // This is the specific resource this context now owns for its lifetime
    private SqliteConnection _sqliteConnection;
    /// <summary>
    /// DbContext fills these DbSet properties with public setters when it is constructed, so the
    /// null! initializers only silence nullable warnings.
    /// </summary>
    public DbSet<GeneralSetting> GeneralSettings { get; set; } = null!;
    public DbSet<PitTimingSetting> PitTimingSettings { get; set; } = null!;
    public DbSet<PracticeSetting> PracticeSettings { get; set; } = null!;
    public DbSet<RaceSetting> RaceSettings { get; set; } = null!;
    public DbSet<ServiceSetting> ServiceSettings { get; set; } = null!;
    public DbSet<SystemVersion> SystemVersions { get; set; } = null!;
    public DbSet<TimingColorSetting> TimingColorSettings { get; set; } = null!;
    public DbSet<TimingColumnSetting> TimingColumnSettings { get; set; } = null!;

    // Inject the connection via the constructor
    public RaceVisionDbContext(DataManager dataManager, SqliteConnection sqliteConnection)
    {
        // No options are passed to the base constructor, so the provider is set only in
        // OnConfiguring, which relies on this stored connection.
        _dataManager = dataManager;
        _sqliteConnection = sqliteConnection;
    }

    // Since we cannot pass the connection object on demand, we must surrender the connection to the pool on dispose
    public override void Dispose()
    {
        // The connection goes back to the pool before base.Dispose runs; a context that is never
        // disposed never returns its connection.
        _dataManager.AddSqliteConnectionToPool(_sqliteConnection);
        base.Dispose();
    }

    // Tell the context to use the passed connection
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        => optionsBuilder.UseSqlite(_sqliteConnection);

    /// <summary>
    /// Enum properties keep their names in code but are stored in columns with an ID suffix, for
    /// example GeneralSetting.RaceVisionMode in RaceVisionModeID and
    /// PracticeSetting.PracticeDisplayMode in PracticeDisplayModeID; without these lines EF would
    /// look for columns named without the suffix.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Enum column names
        modelBuilder.Entity<GeneralSetting>().Property(x => x.RaceVisionMode).HasColumnName("RaceVisionModeID");
        modelBuilder.Entity<GeneralSetting>().Property(x => x.LogoPosition).HasColumnName("LogoPositionID");
        modelBuilder.Entity<GeneralSetting>().Property(x => x.LogoAlignment).HasColumnName("LogoAlignmentID");
        modelBuilder.Entity<PracticeSetting>().Property(x => x.PracticeDisplayMode).HasColumnName("PracticeDisplayModeID");

        // Configure Unicode attributes
        modelBuilder.Entity<GeneralSetting>(entity =>
        {
            // These four color strings of GeneralSetting are marked non-Unicode in the model.
            entity.Property(e => e.LogoBackgroundColor).IsUnicode(false);
            entity.Property(e => e.PrimaryForegroundColor).IsUnicode(false);
            entity.Property(e => e.PrimaryBackgroundColor).IsUnicode(false);
            entity.Property(e => e.LiveContentBackgroundColor).IsUnicode(false);
        });

        modelBuilder.Entity<ServiceSetting>(entity =>
        {
            // Only IPAddress is marked non-Unicode; Password keeps the default setting.
            entity.Property(e => e.IPAddress).IsUnicode(false);
        });

        modelBuilder.Entity<TimingColorSetting>(entity =>
        {
            // All seventeen color strings of TimingColorSetting, the two chase-grouping colors and
            // the fifteen state colors, are marked non-Unicode, alongside their Required and
            // nine-character limits in the entity.
            entity.Property(e => e.ChaseGroupingsFirstColor).IsUnicode(false);
            entity.Property(e => e.ChaseGroupingsSecondColor).IsUnicode(false);
            entity.Property(e => e.ColorIdle).IsUnicode(false);
            entity.Property(e => e.ColorNotCheckedIn).IsUnicode(false);
            entity.Property(e => e.ColorLapCrossed).IsUnicode(false);
            entity.Property(e => e.ColorInvalidLap).IsUnicode(false);
            entity.Property(e => e.ColorExceededTime).IsUnicode(false);
            entity.Property(e => e.ColorLastLapFastest).IsUnicode(false);
            entity.Property(e => e.ColorLastLapBad).IsUnicode(false);
            entity.Property(e => e.ColorFastestLapOfRace).IsUnicode(false);
            entity.Property(e => e.ColorSectorActive).IsUnicode(false);
            entity.Property(e => e.ColorSegmentActive).IsUnicode(false);
            entity.Property(e => e.ColorJokerLaneActive).IsUnicode(false);
            entity.Property(e => e.ColorPitLaneActive).IsUnicode(false);
            entity.Property(e => e.ColorFinalLap).IsUnicode(false);
            entity.Property(e => e.ColorLapCrossedForFinish).IsUnicode(false);
            entity.Property(e => e.ColorRaceComplete).IsUnicode(false);
        });
    }
}
