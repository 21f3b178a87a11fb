/*
 * Builds the Entity Framework Core model for the scoring engine's database through one long run of
 * fluent calls on the ModelBuilder that OnModelCreating receives. Three kinds of setting recur.
 * IsUnicode(false) stores string properties in non-Unicode columns, HasColumnName points a
 * property at a column whose name differs from it (most often by an added ID), and HasColumnType
 * fixes a decimal column's precision and scale. HasMany/WithOne pairs declare one-to-many links
 * with DeleteBehavior.Restrict, so deleting a parent row never removes its children. Where two
 * calls touch the same member the later one wins, so a call added further down overrides an
 * earlier one.
 */
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.Model
{
    public partial class ScoringEngineDbContext : DbContext
    {
        /// <summary>
        /// EF Core runs this while it builds the model for the context type and then caches that
        /// model, so these settings are read once per process, not on each query. The database must
        /// already have the column names and types declared here. A column name that the table
        /// lacks makes every query touching that table fail at run time. Settings made here take
        /// precedence over data annotations on the same members.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            #region Account

            // Account's text properties get non-Unicode columns; on SQL Server that means varchar
            // rather than nvarchar, typically one byte per character instead of two. Text is
            // limited to what the column's code page can represent.
            modelBuilder.Entity<Account>()
                .Property(e => e.Name)
                .IsUnicode(false);

            // Same encoding as Name. An address with characters outside the column's code page may
            // read back altered, so moving to Unicode needs the database column type changed as
            // well as this call.
            modelBuilder.Entity<Account>()
                .Property(e => e.Address)
                .IsUnicode(false);

            // Only the encoding is set for City; length and whether a value is required come from
            // conventions or annotations, since nothing here touches them.
            modelBuilder.Entity<Account>()
                .Property(e => e.City)
                .IsUnicode(false);

            // ZipCode is configured as non-Unicode text, which covers digits, letters and dashes
            // as used in postal codes.
            modelBuilder.Entity<Account>()
                .Property(e => e.ZipCode)
                .IsUnicode(false);

            // ContactEmail is stored in a non-Unicode column, so an internationalised address with
            // non-ASCII characters depends on the column's code page to survive a round trip.
            modelBuilder.Entity<Account>()
                .Property(e => e.ContactEmail)
                .IsUnicode(false);

            // Web address text follows the same non-Unicode mapping as the other Account strings.
            modelBuilder.Entity<Account>()
                .Property(e => e.TrackPortalWebAddress)
                .IsUnicode(false);

            // RegistrationKey gets only its encoding here; comparisons on it run in the database
            // with that column's collation, not in C#.
            modelBuilder.Entity<Account>()
                .Property(e => e.RegistrationKey)
                .IsUnicode(false);

            // The hash text is stored like the other Account strings. Its format is set by
            // whatever code produces it; this mapping only fixes how the characters are encoded in
            // the column.
            modelBuilder.Entity<Account>()
                .Property(e => e.FullPasswordHash)
                .IsUnicode(false);

            #endregion

            #region AnnouncerSetting

            // The only string setting on AnnouncerSetting; everything after it in this block
            // renames columns.
            modelBuilder.Entity<AnnouncerSetting>()
                .Property(e => e.Voice)
                .IsUnicode(false);

            // Each announcer ...Type property lives in a column named after it plus ID; for
            // example, PracticeDriverCheckInType reads and writes PracticeDriverCheckInTypeID.
            // Without this call EF would look for a column with no suffix and the query would
            // fail.
            modelBuilder.Entity<AnnouncerSetting>()
                .Property(x => x.PracticeDriverCheckInType)
                .HasColumnName("PracticeDriverCheckInTypeID");

            // The C# property can be renamed freely as long as this column string stays the same;
            // changing the string instead needs the database column renamed to match.
            modelBuilder.Entity<AnnouncerSetting>()
                .Property(x => x.PracticeDriverAnnouncedEachLapType)
                .HasColumnName("PracticeDriverAnnouncedEachLapTypeID");

            // Same ID-suffix mapping, applied to the practice joker lane announcement choice.
            modelBuilder.Entity<AnnouncerSetting>()
                .Property(x => x.PracticeJokerLaneAnnouncementType)
                .HasColumnName("PracticeJokerLaneAnnouncementTypeID");

            // The race announcement settings that follow use the same rename pattern as the
            // practice ones above.
            modelBuilder.Entity<AnnouncerSetting>()
                .Property(x => x.RaceInformationAnnouncementType)
                .HasColumnName("RaceInformationAnnouncementTypeID");

            // RaceInformationRaceOrderAnnouncedType maps to the column with ID appended, like its
            // neighbours.
            modelBuilder.Entity<AnnouncerSetting>()
                .Property(x => x.RaceInformationRaceOrderAnnouncedType)
                .HasColumnName("RaceInformationRaceOrderAnnouncedTypeID");

            // Race check-in mirrors PracticeDriverCheckInType above, with its own column in the
            // same table.
            modelBuilder.Entity<AnnouncerSetting>()
                .Property(x => x.RaceDriverCheckInType)
                .HasColumnName("RaceDriverCheckInTypeID");

            // Race joker lane mirrors PracticeJokerLaneAnnouncementType, again with an ID-suffixed
            // column.
            modelBuilder.Entity<AnnouncerSetting>()
                .Property(x => x.RaceJokerLaneAnnouncementType)
                .HasColumnName("RaceJokerLaneAnnouncementTypeID");

            // Last of the eight renamed announcer columns; a new ...Type property added to
            // AnnouncerSetting needs its own call like these if its column carries the ID suffix.
            modelBuilder.Entity<AnnouncerSetting>()
                .Property(x => x.RaceLapTrafficAnnouncedType)
                .HasColumnName("RaceLapTrafficAnnouncedTypeID");

            #endregion

            #region ArchiveSetting

            // The four archive folder paths are non-Unicode. A path with characters outside the
            // column's code page may not read back identically and would then point at a different
            // folder.
            modelBuilder.Entity<ArchiveSetting>()
                .Property(e => e.PDFFolder)
                .IsUnicode(false);

            // Same mapping as PDFFolder.
            modelBuilder.Entity<ArchiveSetting>()
                .Property(e => e.PNGFolder)
                .IsUnicode(false);

            // Same non-Unicode mapping for the spreadsheet export folder.
            modelBuilder.Entity<ArchiveSetting>()
                .Property(e => e.ExcelFolder)
                .IsUnicode(false);

            // Last of the four folder paths, kept consistent with the other three.
            modelBuilder.Entity<ArchiveSetting>()
                .Property(e => e.WordFolder)
                .IsUnicode(false);

            #endregion

            #region CloudSync

            // Many entities below have a property called Type. Each maps to a TypeID column in its
            // own table, so the shared name never collides across tables.
            modelBuilder.Entity<CloudSync>()
                .Property(x => x.Type)
                .HasColumnName("TypeID");

            #endregion

            #region Country

            // Country names are stored as non-Unicode text, so names with characters outside the
            // column's code page depend on that code page to round-trip.
            modelBuilder.Entity<Country>()
                .Property(e => e.Name)
                .IsUnicode(false);

            // Abbreviation and AbbreviationThreeLetter are separate columns, both non-Unicode;
            // nothing here constrains their lengths.
            modelBuilder.Entity<Country>()
                .Property(e => e.Abbreviation)
                .IsUnicode(false);

            // The three-letter form is stored independently of Abbreviation; keeping the two in
            // step is left to the code that writes them.
            modelBuilder.Entity<Country>()
                .Property(e => e.AbbreviationThreeLetter)
                .IsUnicode(false);

            modelBuilder.Entity<Country>()
                .Property(e => e.Longitude)
                .HasColumnType("decimal(9,0)");

            modelBuilder.Entity<Country>()
                .Property(e => e.Latitude)
                .HasColumnType("decimal(9,0)");

            #endregion

            #region DataSetting
            // The backup path is non-Unicode text. A backup location whose path needs characters
            // outside the code page may not read back as written.
            modelBuilder.Entity<DataSetting>()
                .Property(e => e.DatabaseBackupFilePath)
                .IsUnicode(false);

            #endregion

            #region DeviceCenterSetting
            // Device port names are stored as non-Unicode strings; they are plain text here, and
            // nothing in the mapping checks that a port exists.
            modelBuilder.Entity<DeviceCenterSetting>()
                .Property(e => e.LightSensorModulePortName)
                .IsUnicode(false);

            // RIDEModulePortName uses the same mapping as the light sensor port.
            modelBuilder.Entity<DeviceCenterSetting>()
                .Property(e => e.RIDEModulePortName)
                .IsUnicode(false);

            // The speed trap port name is mapped the same way as the other device ports.
            modelBuilder.Entity<DeviceCenterSetting>()
                .Property(e => e.RaceAmericaSpeedTrapPortName)
                .IsUnicode(false);

            modelBuilder.Entity<DeviceCenterSetting>()
                .Property(e => e.RaceAmericaSpeedTrapLengthFeet)
                .HasColumnType("decimal(2,5)");

            // LorreFenOutputLocationType maps to its ID-suffixed column like the other renamed
            // enumerated settings.
            modelBuilder.Entity<DeviceCenterSetting>()
                .Property(x => x.LorreFenOutputLocationType)
                .HasColumnName("LorreFenOutputLocationTypeID");

            #endregion

            #region Driver

            // Driver name fields are non-Unicode. Accented or non-Latin names depend on the
            // column's code page, which matters because these names feed displays and
            // announcements elsewhere.
            modelBuilder.Entity<Driver>()
                .Property(e => e.FirstName)
                .IsUnicode(false);

            // LastName uses the same encoding as FirstName so that sorting and comparing the two
            // in the database behave alike.
            modelBuilder.Entity<Driver>()
                .Property(e => e.LastName)
                .IsUnicode(false);

            // NickName follows the same encoding as the other name columns.
            modelBuilder.Entity<Driver>()
                .Property(e => e.NickName)
                .IsUnicode(false);

            // PhoneticName is stored like the other name fields; only its encoding is configured
            // here.
            modelBuilder.Entity<Driver>()
                .Property(e => e.PhoneticName)
                .IsUnicode(false);

            // TeamName on Driver is separate from the TeamName column on EventRegistration, and
            // both are non-Unicode.
            modelBuilder.Entity<Driver>()
                .Property(e => e.TeamName)
                .IsUnicode(false);

            // Driver is the principal of the seven one-to-many links configured from here to the
            // end of this region, all with Restrict. EF never cascades a Driver delete, and the
            // database rejects it while any dependent row still points at the driver. Its children
            // must be deleted or moved to another driver first. No foreign key property is named,
            // so EF finds it by convention.
            modelBuilder.Entity<Driver>()
                .HasMany(e => e.DriverMemberships)
                .WithOne(e => e.Driver)
                .OnDelete(DeleteBehavior.Restrict);

            // DriverProfile rows hold a driver's contact and biography details; under Restrict
            // they must be removed before the Driver can be.
            modelBuilder.Entity<Driver>()
                .HasMany(e => e.DriverProfiles)
                .WithOne(e => e.Driver)
                .OnDelete(DeleteBehavior.Restrict);

            // DriverRaceClassCarInformation is also a restricted child of RaceClass, so each row
            // pins both one Driver and one RaceClass against deletion.
            modelBuilder.Entity<Driver>()
                .HasMany(e => e.DriverRaceClassCarInformations)
                .WithOne(e => e.Driver)
                .OnDelete(DeleteBehavior.Restrict);

            // DriverRaceClassTransponder has the same two parents as the car information rows,
            // Driver and RaceClass, and blocks deleting either.
            modelBuilder.Entity<Driver>()
                .HasMany(e => e.DriverRaceClassTransponders)
                .WithOne(e => e.Driver)
                .OnDelete(DeleteBehavior.Restrict);

            // EventRegistration has restricted links to Driver, Event and RaceClass. One
            // registration therefore blocks deleting its driver, its event and its class, and it
            // cannot go itself while its RaceEntries remain.
            modelBuilder.Entity<Driver>()
                .HasMany(e => e.EventRegistrations)
                .WithOne(e => e.Driver)
                .OnDelete(DeleteBehavior.Restrict);

            // The contingency program link table has four restricted parents: Driver, Event,
            // RaceClass and EventContingencyProgram. Deleting any one of them first needs the
            // matching rows here removed.
            modelBuilder.Entity<Driver>()
                .HasMany(e => e.EventDriverRaceClassContingencyPrograms)
                .WithOne(e => e.Driver)
                .OnDelete(DeleteBehavior.Restrict);

            // Transponder rentals depend on Driver, Event and RaceClass, so any of those three
            // stays in the database while a rental references it.
            modelBuilder.Entity<Driver>()
                .HasMany(e => e.EventDriverRaceClassTransponderRentals)
                .WithOne(e => e.Driver)
                .OnDelete(DeleteBehavior.Restrict);

            #endregion

            #region DriverRaceClassTransponder

            // Transponder Type is stored in TypeID, the same column name used by the other Type
            // properties in their own tables.
            modelBuilder.Entity<DriverRaceClassTransponder>()
                .Property(x => x.Type)
                .HasColumnName("TypeID");

            #endregion

            #region DriverProfile

            // Gender maps to GenderID; the stored value comes from the property as EF maps it, not
            // from any lookup configured here.
            modelBuilder.Entity<DriverProfile>()
                .Property(x => x.Gender)
                .HasColumnName("GenderID");

            // Profile contact fields are non-Unicode, matching the Account contact fields above.
            modelBuilder.Entity<DriverProfile>()
                .Property(e => e.Email)
                .IsUnicode(false);

            // The phone number is text, not numeric, so formatting characters such as spaces or
            // plus signs are kept as entered.
            modelBuilder.Entity<DriverProfile>()
                .Property(e => e.PhoneNumber)
                .IsUnicode(false);

            // Address1 and Address2 share the same encoding so that a combined address reads back
            // consistently.
            modelBuilder.Entity<DriverProfile>()
                .Property(e => e.Address1)
                .IsUnicode(false);

            // Same mapping as Address1.
            modelBuilder.Entity<DriverProfile>()
                .Property(e => e.Address2)
                .IsUnicode(false);

            // City here matches the encoding of Account.City.
            modelBuilder.Entity<DriverProfile>()
                .Property(e => e.City)
                .IsUnicode(false);

            // ZipCode on the profile is non-Unicode, like Account.ZipCode.
            modelBuilder.Entity<DriverProfile>()
                .Property(e => e.ZipCode)
                .IsUnicode(false);

            // Hometown also appears on EventRegistration with the same encoding, so values copied
            // between the two keep the same characters.
            modelBuilder.Entity<DriverProfile>()
                .Property(e => e.Hometown)
                .IsUnicode(false);

            // Sponsors shares its encoding with EventRegistration.Sponsors for the same reason as
            // Hometown.
            modelBuilder.Entity<DriverProfile>()
                .Property(e => e.Sponsors)
                .IsUnicode(false);

            // Shoutout is the last DriverProfile string and gets the same non-Unicode mapping.
            modelBuilder.Entity<DriverProfile>()
                .Property(e => e.Shoutout)
                .IsUnicode(false);

            #endregion

            #region DriverMembership

            // The three FENNELIX membership properties map to columns with ID added, like the
            // ...Type renames elsewhere.
            modelBuilder.Entity<DriverMembership>()
                .Property(x => x.FENNELIXRegion)
                .HasColumnName("FENNELIXRegionID");

            // FENNELIXFormulaGrade is stored in FENNELIXFormulaGradeID.
            modelBuilder.Entity<DriverMembership>()
                .Property(x => x.FENNELIXFormulaGrade)
                .HasColumnName("FENNELIXFormulaGradeID");

            // FENNELIXSkillLevel uses the same column name on EventRegistration and SeriesResult
            // below, so the three tables stay aligned.
            modelBuilder.Entity<DriverMembership>()
                .Property(x => x.FENNELIXSkillLevel)
                .HasColumnName("FENNELIXSkillLevelID");

            // Unlike the many Type properties renamed to TypeID, DriverMembership.Type keeps its
            // own column name and is set up as a non-Unicode string.
            modelBuilder.Entity<DriverMembership>()
                .Property(e => e.Type)
                .IsUnicode(false);

            // Code is non-Unicode text and, like Type here, keeps its property name as its column
            // name.
            modelBuilder.Entity<DriverMembership>()
                .Property(e => e.Code)
                .IsUnicode(false);

            #endregion

            #region DriverRaceClassCarInformation

            // The same car fields (permanent number, colours, model name) recur as non-Unicode
            // columns on EventRegistration, and the number and colours on SeriesResult. Changing
            // the encoding here without changing it there makes values copied between these tables
            // keep different characters.
            modelBuilder.Entity<DriverRaceClassCarInformation>()
                .Property(e => e.PermanentNumber)
                .IsUnicode(false);

            // Colours are stored as text; their format is whatever the writing code puts in, since
            // the mapping imposes none.
            modelBuilder.Entity<DriverRaceClassCarInformation>()
                .Property(e => e.PrimaryColor)
                .IsUnicode(false);

            // SecondaryColor mirrors PrimaryColor.
            modelBuilder.Entity<DriverRaceClassCarInformation>()
                .Property(e => e.SecondaryColor)
                .IsUnicode(false);

            // ModelName is the last car information string and is mapped the same way.
            modelBuilder.Entity<DriverRaceClassCarInformation>()
                .Property(e => e.ModelName)
                .IsUnicode(false);

            #endregion

            #region Event

            // CalneVoRaceType maps to an ID-suffixed column like the other enumerated Event
            // settings below.
            modelBuilder.Entity<Event>()
                .Property(x => x.CalneVoRaceType)
                .HasColumnName("CalneVoRaceTypeID");

            // Event.Name is the only plain text column configured on Event in this block.
            modelBuilder.Entity<Event>()
                .Property(e => e.Name)
                .IsUnicode(false);

            // Event.Type lives in the TypeID column of the event table.
            modelBuilder.Entity<Event>()
                .Property(x => x.Type)
                .HasColumnName("TypeID");

            // MainSeedingType is stored in MainSeedingTypeID.
            modelBuilder.Entity<Event>()
                .Property(x => x.MainSeedingType)
                .HasColumnName("MainSeedingTypeID");

            // Properties named ...Rule also get the ID suffix, not only ...Type ones;
            // MainSeedingTieBreakerRule is read from MainSeedingTieBreakerRuleID.
            modelBuilder.Entity<Event>()
                .Property(x => x.MainSeedingTieBreakerRule)
                .HasColumnName("MainSeedingTieBreakerRuleID");

            // The combined classes tie breaker is kept in its own ID-suffixed column, separate
            // from the main seeding one.
            modelBuilder.Entity<Event>()
                .Property(x => x.CombinedClassesTieBreakerRule)
                .HasColumnName("CombinedClassesTieBreakerRuleID");

            // The double and triple main tie breakers are two independent columns, one per main
            // format.
            modelBuilder.Entity<Event>()
                .Property(x => x.LetterDoubleMainResultTieBreakerRule)
                .HasColumnName("LetterDoubleMainResultTieBreakerRuleID");

            // Same rename pattern for the triple main tie breaker.
            modelBuilder.Entity<Event>()
                .Property(x => x.LetterTripleMainResultTieBreakerRule)
                .HasColumnName("LetterTripleMainResultTieBreakerRuleID");

            // The bracket tie breaker follows the same rename pattern as the letter main rules.
            modelBuilder.Entity<Event>()
                .Property(x => x.BracketLastMainResultTieBreakerRule)
                .HasColumnName("BracketLastMainResultTieBreakerRuleID");

            // OnlineRegistrationSyncType maps to OnlineRegistrationSyncTypeID.
            modelBuilder.Entity<Event>()
                .Property(x => x.OnlineRegistrationSyncType)
                .HasColumnName("OnlineRegistrationSyncTypeID");

            // TransponderRentalDistributionType maps to TransponderRentalDistributionTypeID.
            modelBuilder.Entity<Event>()
                .Property(x => x.TransponderRentalDistributionType)
                .HasColumnName("TransponderRentalDistributionTypeID");

            modelBuilder.Entity<Event>()
                .Property(e => e.IsAutoOfficialSignature)
                .IsUnicode(false);

            // Event is the principal of nine restricted links from here to the end of the region.
            // Deleting an Event needs a bottom-up order: for example, RaceEntries of its
            // registrations go first, then the EventRegistrations, then the Rounds' Races (whose
            // entries are already gone), then the Rounds, and so on. Any row left behind makes the
            // database reject the Event delete.
            modelBuilder.Entity<Event>()
                .HasMany(e => e.EventRegistrations)
                .WithOne(e => e.Event)
                .OnDelete(DeleteBehavior.Restrict);

            // These contingency program rows are shared children of Event, Driver, RaceClass and
            // EventContingencyProgram.
            modelBuilder.Entity<Event>()
                .HasMany(e => e.EventDriverRaceClassContingencyPrograms)
                .WithOne(e => e.Event)
                .OnDelete(DeleteBehavior.Restrict);

            // Rentals block deleting the Event just as they block their Driver and RaceClass.
            modelBuilder.Entity<Event>()
                .HasMany(e => e.EventDriverRaceClassTransponderRentals)
                .WithOne(e => e.Event)
                .OnDelete(DeleteBehavior.Restrict);

            // FPV frequency assignments belong to one Event and must go before it.
            modelBuilder.Entity<Event>()
                .HasMany(e => e.EventFPVFrequencies)
                .WithOne(e => e.Event)
                .OnDelete(DeleteBehavior.Restrict);

            // EventRaceClassSetting rows are also restricted children of RaceClass, and they own
            // restricted main and split settings. Removing one therefore needs its
            // EventRaceClassMainSettings and EventRaceClassSplitSettings cleared first.
            modelBuilder.Entity<Event>()
                .HasMany(e => e.EventRaceClassSettings)
                .WithOne(e => e.Event)
                .OnDelete(DeleteBehavior.Restrict);

            // Each time table owns detailed items under Restrict as well, so clearing an event's
            // schedule goes items first, then tables.
            modelBuilder.Entity<Event>()
                .HasMany(e => e.EventTimeTables)
                .WithOne(e => e.Event)
                .OnDelete(DeleteBehavior.Restrict);

            // Rounds are parents of Races and SeriesEventRoundResults, both restricted, so a Round
            // can only be deleted after those rows are gone.
            modelBuilder.Entity<Event>()
                .HasMany(e => e.Rounds)
                .WithOne(e => e.Event)
                .OnDelete(DeleteBehavior.Restrict);

            // SeriesEventResult rows are also restricted children of SeriesResult, and they own
            // SeriesEventRoundResults, which must be removed before them.
            modelBuilder.Entity<Event>()
                .HasMany(e => e.SeriesEventResults)
                .WithOne(e => e.Event)
                .OnDelete(DeleteBehavior.Restrict);

            // SeriesEvent rows link an Event to a Series; each link blocks deleting either side.
            modelBuilder.Entity<Event>()
                .HasMany(e => e.SeriesEvents)
                .WithOne(e => e.Event)
                .OnDelete(DeleteBehavior.Restrict);

            #endregion

            #region EventContingencyProgram

            // EventContingencyProgram text fields are non-Unicode.
            modelBuilder.Entity<EventContingencyProgram>()
                .Property(e => e.Title)
                .IsUnicode(false);

            // The description text uses the same encoding as Title.
            modelBuilder.Entity<EventContingencyProgram>()
                .Property(e => e.Description)
                .IsUnicode(false);

            // The URL is kept as plain non-Unicode text; the mapping does not check its format.
            modelBuilder.Entity<EventContingencyProgram>()
                .Property(e => e.AdditionalInfoURL)
                .IsUnicode(false);

            // A contingency program cannot be deleted while any driver and class sign-up row
            // refers to it.
            modelBuilder.Entity<EventContingencyProgram>()
                .HasMany(e => e.EventDriverRaceClassContingencyPrograms)
                .WithOne(e => e.EventContingencyProgram)
                .OnDelete(DeleteBehavior.Restrict);

            #endregion

            #region EventDriverRaceClassTransponderRental

            // Rental Type and Color both map to ID-suffixed columns. TransponderRental below uses
            // the same two mappings, so rental data moved between the two tables keeps the same
            // column names.
            modelBuilder.Entity<EventDriverRaceClassTransponderRental>()
                .Property(x => x.Type)
                .HasColumnName("TypeID");

            // Here Color is renamed to ColorID, while on EventFPVFrequency, Race, RaceClass and
            // others Color is non-Unicode text. The same property name means different storage
            // depending on the entity.
            modelBuilder.Entity<EventDriverRaceClassTransponderRental>()
                .Property(x => x.Color)
                .HasColumnName("ColorID");

            #endregion

            #region EventFPVFrequency

            // Band is text here, as on FPVFrequency, so event frequencies and the base frequency
            // list encode it the same way.
            modelBuilder.Entity<EventFPVFrequency>()
                .Property(e => e.Band)
                .IsUnicode(false);

            // PolarityType maps to PolarityTypeID.
            modelBuilder.Entity<EventFPVFrequency>()
                .Property(x => x.PolarityType)
                .HasColumnName("PolarityTypeID");

            // This Color is a text column, unlike the rental ColorID mapping just above.
            modelBuilder.Entity<EventFPVFrequency>()
                .Property(e => e.Color)
                .IsUnicode(false);

            #endregion

            #region EventNumberColor

            // Number colour pairs are stored as two non-Unicode text columns.
            modelBuilder.Entity<EventNumberColor>()
                .Property(e => e.PrimaryColor)
                .IsUnicode(false);

            // Same mapping as PrimaryColor.
            modelBuilder.Entity<EventNumberColor>()
                .Property(e => e.SecondaryColor)
                .IsUnicode(false);

            #endregion

            #region EventRaceClassMainSetting

            // The main's Letter is non-Unicode text and is stored independently of
            // Race.MainLetter, which has its own column below.
            modelBuilder.Entity<EventRaceClassMainSetting>()
                .Property(e => e.Letter)
                .IsUnicode(false);

            // A per-main BumpUpsType maps to BumpUpsTypeID. It sits beside
            // EventRaceClassSetting.MainDefaultBumpUpsType, which lives in a column of its own.
            modelBuilder.Entity<EventRaceClassMainSetting>()
                .Property(x => x.BumpUpsType)
                .HasColumnName("BumpUpsTypeID");

            #endregion

            #region EventRaceClassSetting

            // Main settings cannot outlive their EventRaceClassSetting: under Restrict they must
            // be deleted before it.
            modelBuilder.Entity<EventRaceClassSetting>()
                .HasMany(e => e.EventRaceClassMainSettings)
                .WithOne(e => e.EventRaceClassSetting)
                .OnDelete(DeleteBehavior.Restrict);

            // Split settings follow the same rule as main settings for this parent.
            modelBuilder.Entity<EventRaceClassSetting>()
                .HasMany(e => e.EventRaceClassSplitSettings)
                .WithOne(e => e.EventRaceClassSetting)
                .OnDelete(DeleteBehavior.Restrict);

            // Countdown audio choice maps to CountdownAudioTypeID. The same mapping is repeated on
            // RaceClassDefaultSetting, whose columns mirror most of this block.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.CountdownAudioType)
                .HasColumnName("CountdownAudioTypeID");

            // decimal(3,1) keeps three digits, one after the point, so it holds -99.9 to 99.9. A
            // tick delay of 1.5 fits exactly, a value of 1.25 keeps only one fractional digit, and
            // 100.0 overflows the column.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(e => e.CountdownTickDelaySeconds)
                .HasColumnType("decimal(3,1)");

            // The random start window's lower bound uses the same decimal(3,1) range as the other
            // start delays.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(e => e.StartDelayRandomFromSeconds)
                .HasColumnType("decimal(3,1)");

            // The upper bound has the same range as the lower; nothing in the mapping enforces
            // that it is not smaller than StartDelayRandomFromSeconds.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(e => e.StartDelayRandomToSeconds)
                .HasColumnType("decimal(3,1)");

            // A fixed start delay, again limited to at most 99.9 seconds by the column type.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(e => e.StartDelaySeconds)
                .HasColumnType("decimal(3,1)");

            // LapMode maps to LapModeID. The same mapping appears on PracticeSession,
            // PracticeSetting, Race and RaceClassDefaultSetting.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.LapMode)
                .HasColumnName("LapModeID");

            // decimal(4,1) holds up to 999.9 with one fractional digit. A minimum lap of 12.5
            // seconds fits exactly, while 1000.0 overflows.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(e => e.MinimumLapTimeSeconds)
                .HasColumnType("decimal(4,1)");

            // The maximum lap time has the same range as the minimum; their relative order is not
            // checked by this mapping.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(e => e.MaximumLapTimeSeconds)
                .HasColumnType("decimal(4,1)");

            // HeadsUpFirstLapType maps to HeadsUpFirstLapTypeID, as it does on Race and
            // RaceClassDefaultSetting.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.HeadsUpFirstLapType)
                .HasColumnName("HeadsUpFirstLapTypeID");

            // The alternative first-lap minimum shares the decimal(4,1) range of
            // MinimumLapTimeSeconds.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(e => e.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds)
                .HasColumnType("decimal(4,1)");

            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(e => e.BrokenAfterMultiplier)
                .HasColumnType("decimal(1,1)");

            // Six settings repeat for each round phase (Practice, Seeding, Qualifying, SuperPole,
            // LastChanceQualifier, Main): StartType, LengthType, RaceClassSortingType,
            // FinishRaceClassSortingType, SortingType and FinishSortingType. That makes thirty-six
            // renamed columns, and a new phase needs all six calls added.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.PracticeStartType)
                .HasColumnName("PracticeStartTypeID");

            // PracticeLengthType maps to PracticeLengthTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.PracticeLengthType)
                .HasColumnName("PracticeLengthTypeID");

            // The race class sorting chosen for practice is stored apart from the finish-time
            // sorting on the next call.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.PracticeRaceClassSortingType)
                .HasColumnName("PracticeRaceClassSortingTypeID");

            // PracticeFinishRaceClassSortingType maps to PracticeFinishRaceClassSortingTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.PracticeFinishRaceClassSortingType)
                .HasColumnName("PracticeFinishRaceClassSortingTypeID");

            // Driver sorting within practice is kept separately from race class sorting.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.PracticeSortingType)
                .HasColumnName("PracticeSortingTypeID");

            // Last of the six practice settings.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.PracticeFinishSortingType)
                .HasColumnName("PracticeFinishSortingTypeID");

            // The seeding phase repeats the practice pattern with the Seeding prefix on both
            // property and column.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.SeedingStartType)
                .HasColumnName("SeedingStartTypeID");

            // SeedingLengthType maps to SeedingLengthTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.SeedingLengthType)
                .HasColumnName("SeedingLengthTypeID");

            // SeedingRaceClassSortingType maps to SeedingRaceClassSortingTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.SeedingRaceClassSortingType)
                .HasColumnName("SeedingRaceClassSortingTypeID");

            // SeedingFinishRaceClassSortingType maps to SeedingFinishRaceClassSortingTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.SeedingFinishRaceClassSortingType)
                .HasColumnName("SeedingFinishRaceClassSortingTypeID");

            // SeedingSortingType maps to SeedingSortingTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.SeedingSortingType)
                .HasColumnName("SeedingSortingTypeID");

            // Closes the six seeding settings.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.SeedingFinishSortingType)
                .HasColumnName("SeedingFinishSortingTypeID");

            // Qualifying phase, same six settings with the Qualifying prefix.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.QualifyingStartType)
                .HasColumnName("QualifyingStartTypeID");

            // QualifyingLengthType maps to QualifyingLengthTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.QualifyingLengthType)
                .HasColumnName("QualifyingLengthTypeID");

            // QualifyingRaceClassSortingType maps to QualifyingRaceClassSortingTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.QualifyingRaceClassSortingType)
                .HasColumnName("QualifyingRaceClassSortingTypeID");

            // QualifyingFinishRaceClassSortingType maps to QualifyingFinishRaceClassSortingTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.QualifyingFinishRaceClassSortingType)
                .HasColumnName("QualifyingFinishRaceClassSortingTypeID");

            // QualifyingSortingType maps to QualifyingSortingTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.QualifyingSortingType)
                .HasColumnName("QualifyingSortingTypeID");

            // Closes the six qualifying settings.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.QualifyingFinishSortingType)
                .HasColumnName("QualifyingFinishSortingTypeID");

            // SuperPole phase; each column name is the property name with ID appended, for example
            // SuperPoleStartType and SuperPoleStartTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.SuperPoleStartType)
                .HasColumnName("SuperPoleStartTypeID");

            // SuperPoleLengthType maps to SuperPoleLengthTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.SuperPoleLengthType)
                .HasColumnName("SuperPoleLengthTypeID");

            // SuperPoleRaceClassSortingType maps to SuperPoleRaceClassSortingTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.SuperPoleRaceClassSortingType)
                .HasColumnName("SuperPoleRaceClassSortingTypeID");

            // SuperPoleFinishRaceClassSortingType maps to SuperPoleFinishRaceClassSortingTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.SuperPoleFinishRaceClassSortingType)
                .HasColumnName("SuperPoleFinishRaceClassSortingTypeID");

            // SuperPoleSortingType maps to SuperPoleSortingTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.SuperPoleSortingType)
                .HasColumnName("SuperPoleSortingTypeID");

            // Closes the six SuperPole settings.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.SuperPoleFinishSortingType)
                .HasColumnName("SuperPoleFinishSortingTypeID");

            // LastChanceQualifier phase; the long prefix is spelled out in full in both property
            // and column names.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.LastChanceQualifierStartType)
                .HasColumnName("LastChanceQualifierStartTypeID");

            // LastChanceQualifierLengthType maps to LastChanceQualifierLengthTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.LastChanceQualifierLengthType)
                .HasColumnName("LastChanceQualifierLengthTypeID");

            // LastChanceQualifierRaceClassSortingType maps to
            // LastChanceQualifierRaceClassSortingTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.LastChanceQualifierRaceClassSortingType)
                .HasColumnName("LastChanceQualifierRaceClassSortingTypeID");

            // LastChanceQualifierFinishRaceClassSortingType maps to
            // LastChanceQualifierFinishRaceClassSortingTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.LastChanceQualifierFinishRaceClassSortingType)
                .HasColumnName("LastChanceQualifierFinishRaceClassSortingTypeID");

            // LastChanceQualifierSortingType maps to LastChanceQualifierSortingTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.LastChanceQualifierSortingType)
                .HasColumnName("LastChanceQualifierSortingTypeID");

            // Closes the six last chance qualifier settings.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.LastChanceQualifierFinishSortingType)
                .HasColumnName("LastChanceQualifierFinishSortingTypeID");

            // Main phase, the last of the six. Race itself carries the same six settings without
            // any phase prefix, mapped near the end of the Race region.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.MainStartType)
                .HasColumnName("MainStartTypeID");

            // MainLengthType maps to MainLengthTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.MainLengthType)
                .HasColumnName("MainLengthTypeID");

            // MainRaceClassSortingType maps to MainRaceClassSortingTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.MainRaceClassSortingType)
                .HasColumnName("MainRaceClassSortingTypeID");

            // MainFinishRaceClassSortingType maps to MainFinishRaceClassSortingTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.MainFinishRaceClassSortingType)
                .HasColumnName("MainFinishRaceClassSortingTypeID");

            // MainSortingType maps to MainSortingTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.MainSortingType)
                .HasColumnName("MainSortingTypeID");

            // Closes the six main settings.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.MainFinishSortingType)
                .HasColumnName("MainFinishSortingTypeID");

            // Main-specific options start here; MainType is stored in MainTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.MainType)
                .HasColumnName("MainTypeID");

            // A property ending in Order also gets the ID suffix: MainLadderFinalSeedingOrder is
            // read from MainLadderFinalSeedingOrderID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.MainLadderFinalSeedingOrder)
                .HasColumnName("MainLadderFinalSeedingOrderID");

            // The class-wide default bump-ups choice; each EventRaceClassMainSetting has its own
            // BumpUpsType column as well.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.MainDefaultBumpUpsType)
                .HasColumnName("MainDefaultBumpUpsTypeID");

            // BracketType maps to BracketTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.BracketType)
                .HasColumnName("BracketTypeID");

            // Staggered start delays use decimal(3,1), the same -99.9 to 99.9 range as the
            // countdown delays.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(e => e.StaggeredStartCalloutDelayBeforeStartSeconds)
                .HasColumnType("decimal(3,1)");

            // StaggeredStartCalloutAudioType maps to StaggeredStartCalloutAudioTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.StaggeredStartCalloutAudioType)
                .HasColumnName("StaggeredStartCalloutAudioTypeID");

            // Delay between drivers, limited to one fractional digit; 0.75 keeps only one
            // fractional digit.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(e => e.StaggeredStartCalloutDelayBetweenDriversSeconds)
                .HasColumnType("decimal(3,1)");

            // StaggeredFirstPassingAudioType maps to StaggeredFirstPassingAudioTypeID.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.StaggeredFirstPassingAudioType)
                .HasColumnName("StaggeredFirstPassingAudioTypeID");

            // SplitEnforcementType maps to SplitEnforcementTypeID, as on Race and
            // RaceClassDefaultSetting.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(x => x.SplitEnforcementType)
                .HasColumnName("SplitEnforcementTypeID");

            // Joker lane minimum time shares the decimal(4,1) range of the lap time limits, up to
            // 999.9.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(e => e.JokerLaneMinimumLapTimeSeconds)
                .HasColumnType("decimal(4,1)");

            // Pit lane minimum time, same decimal(4,1) range.
            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(e => e.PitLaneMinimumTimeSeconds)
                .HasColumnType("decimal(4,1)");

            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(e => e.SpeedTrapMaximumSpeedKPH)
                .HasColumnType("decimal(3,3)");

            modelBuilder.Entity<EventRaceClassSetting>()
                .Property(e => e.GPSSpeedDisqualifyKPH)
                .HasColumnType("decimal(3,3)");

            #endregion

            #region EventRegistration
            // EventRegistration's strings are non-Unicode; many of them mirror fields on Driver,
            // DriverProfile and DriverRaceClassCarInformation.
            modelBuilder.Entity<EventRegistration>()
                .Property(e => e.RegistrationNumber)
                .IsUnicode(false);

            // On a registration the region property is plain Region mapped to RegionID, whereas
            // DriverMembership uses FENNELIXRegion and FENNELIXRegionID.
            modelBuilder.Entity<EventRegistration>()
                .Property(x => x.Region)
                .HasColumnName("RegionID");

            // Same FENNELIXSkillLevelID column name as on DriverMembership.
            modelBuilder.Entity<EventRegistration>()
                .Property(x => x.FENNELIXSkillLevel)
                .HasColumnName("FENNELIXSkillLevelID");

            // FrameNumber is stored as text, so whatever characters are entered are kept as
            // written.
            modelBuilder.Entity<EventRegistration>()
                .Property(e => e.FrameNumber)
                .IsUnicode(false);

            // TireNumber follows the same mapping as FrameNumber.
            modelBuilder.Entity<EventRegistration>()
                .Property(e => e.TireNumber)
                .IsUnicode(false);

            // AdditionalInfo is free text under the same encoding.
            modelBuilder.Entity<EventRegistration>()
                .Property(e => e.AdditionalInfo)
                .IsUnicode(false);

            // TeamName per registration, separate from Driver.TeamName.
            modelBuilder.Entity<EventRegistration>()
                .Property(e => e.TeamName)
                .IsUnicode(false);

            // PermanentNumber here has the same encoding as on DriverRaceClassCarInformation.
            modelBuilder.Entity<EventRegistration>()
                .Property(e => e.PermanentNumber)
                .IsUnicode(false);

            // Registration colours mirror the car information colours.
            modelBuilder.Entity<EventRegistration>()
                .Property(e => e.PrimaryColor)
                .IsUnicode(false);

            // Same mapping as PrimaryColor.
            modelBuilder.Entity<EventRegistration>()
                .Property(e => e.SecondaryColor)
                .IsUnicode(false);

            // ModelName mirrors the car information column.
            modelBuilder.Entity<EventRegistration>()
                .Property(e => e.ModelName)
                .IsUnicode(false);

            // Hometown mirrors DriverProfile.Hometown.
            modelBuilder.Entity<EventRegistration>()
                .Property(e => e.Hometown)
                .IsUnicode(false);

            // Sponsors mirrors DriverProfile.Sponsors.
            modelBuilder.Entity<EventRegistration>()
                .Property(e => e.Sponsors)
                .IsUnicode(false);

            // RaceEntry is a restricted child of both EventRegistration and Race, so an entry must
            // be removed before either its registration or its race can be deleted.
            modelBuilder.Entity<EventRegistration>()
                .HasMany(e => e.RaceEntries)
                .WithOne(e => e.EventRegistration)
                .OnDelete(DeleteBehavior.Restrict);

            #endregion

            #region EventRoundTypePointRule

            // Point rules store RoundType in RoundTypeID. That column name recurs on
            // EventRoundTypePositionPoint and EventTimeTableDetailedItem.
            modelBuilder.Entity<EventRoundTypePointRule>()
                .Property(x => x.RoundType)
                .HasColumnName("RoundTypeID");

            // SortType maps to SortTypeID.
            modelBuilder.Entity<EventRoundTypePointRule>()
                .Property(x => x.SortType)
                .HasColumnName("SortTypeID");

            // QualPointsSortingType maps to QualPointsSortingTypeID.
            modelBuilder.Entity<EventRoundTypePointRule>()
                .Property(x => x.QualPointsSortingType)
                .HasColumnName("QualPointsSortingTypeID");

            #endregion

            #region EventRoundTypePositionPoint

            // Position points per round type use the same RoundTypeID column name as the point
            // rules.
            modelBuilder.Entity<EventRoundTypePositionPoint>()
                .Property(x => x.RoundType)
                .HasColumnName("RoundTypeID");

            #endregion

            #region EventTimeTable

            // The caption is non-Unicode text like the other display strings.
            modelBuilder.Entity<EventTimeTable>()
                .Property(e => e.PrintCaption)
                .IsUnicode(false);

            // Detailed items belong to a time table under Restrict and must be deleted before it.
            modelBuilder.Entity<EventTimeTable>()
                .HasMany(e => e.EventTimeTableDetailedItems)
                .WithOne(e => e.EventTimeTable)
                .OnDelete(DeleteBehavior.Restrict);

            #endregion

            #region EventTimeTableDetailedItem

            // Item notes are free text in a non-Unicode column.
            modelBuilder.Entity<EventTimeTableDetailedItem>()
                .Property(e => e.Notes)
                .IsUnicode(false);

            // The column name here differs by more than a suffix: EventTimeTableItemType is stored
            // in TypeID, so renaming either side needs this string checked.
            modelBuilder.Entity<EventTimeTableDetailedItem>()
                .Property(x => x.EventTimeTableItemType)
                .HasColumnName("TypeID");

            // RoundType maps to RoundTypeID, as on the point rule tables.
            modelBuilder.Entity<EventTimeTableDetailedItem>()
                .Property(x => x.RoundType)
                .HasColumnName("RoundTypeID");

            #endregion

            #region AlvedorDataverseSync

            // Sync records store Type in TypeID, like CloudSync and CalneVoSync.
            modelBuilder.Entity<AlvedorDataverseSync>()
                .Property(x => x.Type)
                .HasColumnName("TypeID");

            #endregion

            #region FlagtronicsSetting

            // Connection type maps to TrackDirectorConnectionTypeID. The port, IP address and URL
            // that follow are separate text columns.
            modelBuilder.Entity<FlagtronicsSetting>()
                .Property(x => x.TrackDirectorConnectionType)
                .HasColumnName("TrackDirectorConnectionTypeID");

            // The port name is non-Unicode text, like the device port names above.
            modelBuilder.Entity<FlagtronicsSetting>()
                .Property(e => e.TrackDirectorPortName)
                .IsUnicode(false);

            // The IP address is stored as text rather than a numeric type, so its format is not
            // checked by the mapping.
            modelBuilder.Entity<FlagtronicsSetting>()
                .Property(e => e.TrackDirectorIPAddress)
                .IsUnicode(false);

            // The URL is non-Unicode text under the same rules.
            modelBuilder.Entity<FlagtronicsSetting>()
                .Property(e => e.TrackDirectorURL)
                .IsUnicode(false);

            #endregion

            #region FPVFrequency
            // Band here matches the encoding of EventFPVFrequency.Band.
            modelBuilder.Entity<FPVFrequency>()
                .Property(e => e.Band)
                .IsUnicode(false);

            #endregion

            #region GeneralSetting

            // GeneralSetting maps several last-used and display choices to ID-suffixed columns.
            modelBuilder.Entity<GeneralSetting>()
                .Property(x => x.LastRoundType)
                .HasColumnName("LastRoundTypeID");

            // LastHeatSeedingType maps to LastHeatSeedingTypeID.
            modelBuilder.Entity<GeneralSetting>()
                .Property(x => x.LastHeatSeedingType)
                .HasColumnName("LastHeatSeedingTypeID");

            // DriverSearchBehaviorType maps to DriverSearchBehaviorTypeID.
            modelBuilder.Entity<GeneralSetting>()
                .Property(x => x.DriverSearchBehaviorType)
                .HasColumnName("DriverSearchBehaviorTypeID");

            // Properties ending in Behavior are renamed too: SwitchRoundBehavior reads
            // SwitchRoundBehaviorID.
            modelBuilder.Entity<GeneralSetting>()
                .Property(x => x.SwitchRoundBehavior)
                .HasColumnName("SwitchRoundBehaviorID");

            // DragLaneType maps to DragLaneTypeID.
            modelBuilder.Entity<GeneralSetting>()
                .Property(x => x.DragLaneType)
                .HasColumnName("DragLaneTypeID");

            // DriverDisplayType maps to DriverDisplayTypeID.
            modelBuilder.Entity<GeneralSetting>()
                .Property(x => x.DriverDisplayType)
                .HasColumnName("DriverDisplayTypeID");

            // VehicleType maps to VehicleTypeID.
            modelBuilder.Entity<GeneralSetting>()
                .Property(x => x.VehicleType)
                .HasColumnName("VehicleTypeID");

            // NameDisplayOrder is another ...Order property stored with ID appended.
            modelBuilder.Entity<GeneralSetting>()
                .Property(x => x.NameDisplayOrder)
                .HasColumnName("NameDisplayOrderID");

            // Names and abbreviations for the six round phases follow, one non-Unicode pair per
            // phase, in the same phase order as the EventRaceClassSetting block.
            modelBuilder.Entity<GeneralSetting>()
                .Property(e => e.PracticeRoundName)
                .IsUnicode(false);

            // Practice abbreviation, paired with PracticeRoundName.
            modelBuilder.Entity<GeneralSetting>()
                .Property(e => e.PracticeRoundAbbreviation)
                .IsUnicode(false);

            // Seeding name and abbreviation follow the same pairing.
            modelBuilder.Entity<GeneralSetting>()
                .Property(e => e.SeedingRoundName)
                .IsUnicode(false);

            // Seeding abbreviation.
            modelBuilder.Entity<GeneralSetting>()
                .Property(e => e.SeedingRoundAbbreviation)
                .IsUnicode(false);

            // Qualifying name.
            modelBuilder.Entity<GeneralSetting>()
                .Property(e => e.QualifyingRoundName)
                .IsUnicode(false);

            // Qualifying abbreviation.
            modelBuilder.Entity<GeneralSetting>()
                .Property(e => e.QualifyingRoundAbbreviation)
                .IsUnicode(false);

            // SuperPole name.
            modelBuilder.Entity<GeneralSetting>()
                .Property(e => e.SuperPoleRoundName)
                .IsUnicode(false);

            // SuperPole abbreviation.
            modelBuilder.Entity<GeneralSetting>()
                .Property(e => e.SuperPoleRoundAbbreviation)
                .IsUnicode(false);

            // Last chance qualifier name.
            modelBuilder.Entity<GeneralSetting>()
                .Property(e => e.LastChanceQualifierRoundName)
                .IsUnicode(false);

            // Last chance qualifier abbreviation.
            modelBuilder.Entity<GeneralSetting>()
                .Property(e => e.LastChanceQualifierRoundAbbreviation)
                .IsUnicode(false);

            // Main name.
            modelBuilder.Entity<GeneralSetting>()
                .Property(e => e.MainRoundName)
                .IsUnicode(false);

            // Main abbreviation, the last of the twelve phase strings.
            modelBuilder.Entity<GeneralSetting>()
                .Property(e => e.MainRoundAbbreviation)
                .IsUnicode(false);

            // Display format choices resume here, each in an ID-suffixed column.
            modelBuilder.Entity<GeneralSetting>()
                .Property(x => x.LadderMainDisplayType)
                .HasColumnName("LadderMainDisplayTypeID");

            // DateDisplayType maps to DateDisplayTypeID.
            modelBuilder.Entity<GeneralSetting>()
                .Property(x => x.DateDisplayType)
                .HasColumnName("DateDisplayTypeID");

            // TimeDisplayType maps to TimeDisplayTypeID.
            modelBuilder.Entity<GeneralSetting>()
                .Property(x => x.TimeDisplayType)
                .HasColumnName("TimeDisplayTypeID");

            // TemperatureDisplayType maps to TemperatureDisplayTypeID.
            modelBuilder.Entity<GeneralSetting>()
                .Property(x => x.TemperatureDisplayType)
                .HasColumnName("TemperatureDisplayTypeID");

            // MeasurementUnitType maps to MeasurementUnitTypeID.
            modelBuilder.Entity<GeneralSetting>()
                .Property(x => x.MeasurementUnitType)
                .HasColumnName("MeasurementUnitTypeID");

            #endregion

            #region GlobalChassisManufacturer

            // The five Global lookup entities share a shape: a non-Unicode Name and
            // SoftwareEdition mapped to SoftwareEditionID.
            modelBuilder.Entity<GlobalChassisManufacturer>()
                .Property(e => e.Name)
                .IsUnicode(false);

            // SoftwareEdition maps to SoftwareEditionID, as in the other Global tables.
            modelBuilder.Entity<GlobalChassisManufacturer>()
                .Property(x => x.SoftwareEdition)
                .HasColumnName("SoftwareEditionID");

            #endregion

            #region GlobalManufacturer

            // Same Name mapping as GlobalChassisManufacturer.
            modelBuilder.Entity<GlobalManufacturer>()
                .Property(e => e.Name)
                .IsUnicode(false);

            // Same SoftwareEditionID mapping.
            modelBuilder.Entity<GlobalManufacturer>()
                .Property(x => x.SoftwareEdition)
                .HasColumnName("SoftwareEditionID");

            #endregion

            #region GlobalRaceClass

            // Same shape for race classes.
            modelBuilder.Entity<GlobalRaceClass>()
                .Property(e => e.Name)
                .IsUnicode(false);

            // Same SoftwareEditionID mapping.
            modelBuilder.Entity<GlobalRaceClass>()
                .Property(x => x.SoftwareEdition)
                .HasColumnName("SoftwareEditionID");

            #endregion

            #region GlobalRaceClassCategory

            // Category name, non-Unicode like the other Global names.
            modelBuilder.Entity<GlobalRaceClassCategory>()
                .Property(e => e.Name)
                .IsUnicode(false);

            // Same SoftwareEditionID mapping.
            modelBuilder.Entity<GlobalRaceClassCategory>()
                .Property(x => x.SoftwareEdition)
                .HasColumnName("SoftwareEditionID");

            // A category owns GlobalRaceClasses under Restrict; they must be reassigned or removed
            // before the category goes.
            modelBuilder.Entity<GlobalRaceClassCategory>()
                .HasMany(e => e.GlobalRaceClasses)
                .WithOne(e => e.GlobalRaceClassCategory)
                .OnDelete(DeleteBehavior.Restrict);

            // Local RaceClass rows also point at a GlobalRaceClassCategory, so a category in use
            // by any race class cannot be deleted.
            modelBuilder.Entity<GlobalRaceClassCategory>()
                .HasMany(e => e.RaceClasses)
                .WithOne(e => e.GlobalRaceClassCategory)
                .OnDelete(DeleteBehavior.Restrict);

            #endregion

            #region GlobalTrackType

            // Track type name, same mapping as the other Global names.
            modelBuilder.Entity<GlobalTrackType>()
                .Property(e => e.Name)
                .IsUnicode(false);

            // Same SoftwareEditionID mapping.
            modelBuilder.Entity<GlobalTrackType>()
                .Property(x => x.SoftwareEdition)
                .HasColumnName("SoftwareEditionID");

            // Tracks reference their GlobalTrackType, which blocks deleting a type still used by
            // any track.
            modelBuilder.Entity<GlobalTrackType>()
                .HasMany(e => e.Tracks)
                .WithOne(e => e.GlobalTrackType)
                .OnDelete(DeleteBehavior.Restrict);

            #endregion

            #region LightSetting

            // StartLightType maps to StartLightTypeID.
            modelBuilder.Entity<LightSetting>()
                .Property(x => x.StartLightType)
                .HasColumnName("StartLightTypeID");

            #endregion

            #region CalneVoSetting

            // The key is stored as non-Unicode text; only its encoding is configured here.
            modelBuilder.Entity<CalneVoSetting>()
                .Property(e => e.APIKey)
                .IsUnicode(false);
            #endregion

            #region CalneVoSync

            // CalneVoSync.Type maps to TypeID like the other sync tables.
            modelBuilder.Entity<CalneVoSync>()
                .Property(x => x.Type)
                .HasColumnName("TypeID");

            #endregion

            #region PassingRecord

            // Passing records store Type in TypeID and TransponderType in TransponderTypeID.
            modelBuilder.Entity<PassingRecord>()
                .Property(x => x.Type)
                .HasColumnName("TypeID");

            // decimal(5,3) holds up to 99.999 with three fractional digits, so 12.345 meters fits
            // exactly and 100.0 overflows. TrackDecoder uses the same type for its matching
            // column.
            modelBuilder.Entity<PassingRecord>()
                .Property(e => e.SpeedTrapBeforeLengthMeters)
                .HasColumnType("decimal(5,3)");

            // TransponderType maps to TransponderTypeID, the same column name used on
            // PracticeSession.
            modelBuilder.Entity<PassingRecord>()
                .Property(x => x.TransponderType)
                .HasColumnName("TransponderTypeID");

            // decimal(2,1) holds -9.9 to 9.9; 4.2 fits, while a reading of 10.0 overflows the
            // column.
            modelBuilder.Entity<PassingRecord>()
                .Property(e => e.Voltage)
                .HasColumnType("decimal(2,1)");

            // The raw record text is non-Unicode, so bytes received from a device are kept only as
            // far as that code page can represent them.
            modelBuilder.Entity<PassingRecord>()
                .Property(e => e.RawRecordData)
                .IsUnicode(false);
            #endregion

            #region PracticeCameraSetting

            // Camera trigger folder and idle camera are non-Unicode strings, mirrored on
            // RaceCameraSetting.
            modelBuilder.Entity<PracticeCameraSetting>()
                .Property(e => e.TriggerFileFolder)
                .IsUnicode(false);

            // IdleCamera uses the same encoding as the camera names on the switch settings.
            modelBuilder.Entity<PracticeCameraSetting>()
                .Property(e => e.IdleCamera)
                .IsUnicode(false);

            // CameraSwitchTriggerType maps to CameraSwitchTriggerTypeID.
            modelBuilder.Entity<PracticeCameraSetting>()
                .Property(x => x.CameraSwitchTriggerType)
                .HasColumnName("CameraSwitchTriggerTypeID");

            // decimal(9,6) gives six fractional digits (microseconds when the value is seconds)
            // and up to 999.999999 in total.
            modelBuilder.Entity<PracticeCameraSetting>()
                .Property(e => e.SeedLapSeconds)
                .HasColumnType("decimal(9,6)");

            #endregion

            #region PracticeCameraSwitchSetting
            // Camera names here use the same encoding as IdleCamera, so names compared between the
            // two columns keep the same characters.
            modelBuilder.Entity<PracticeCameraSwitchSetting>()
                .Property(e => e.CameraName)
                .IsUnicode(false);

            #endregion

            #region PracticeLap

            // LapType maps to LapTypeID, as on RaceLap.
            modelBuilder.Entity<PracticeLap>()
                .Property(x => x.LapType)
                .HasColumnName("LapTypeID");

            // decimal(9,6) leaves three whole digits, so a lap of 23.456789 seconds is stored
            // exactly and 1000 seconds overflows.
            modelBuilder.Entity<PracticeLap>()
                .Property(e => e.LapTimeSeconds)
                .HasColumnType("decimal(9,6)");

            // Elapsed time has the same decimal(9,6) range as a single lap, at most 999.999999 in
            // total.
            modelBuilder.Entity<PracticeLap>()
                .Property(e => e.ElapsedTimeSeconds)
                .HasColumnType("decimal(9,6)");

            // Pace total time shares the decimal(9,6) type.
            modelBuilder.Entity<PracticeLap>()
                .Property(e => e.PaceTotalTimeSeconds)
                .HasColumnType("decimal(9,6)");

            // Race line speed is stored with the same precision as the times.
            modelBuilder.Entity<PracticeLap>()
                .Property(e => e.RaceLineKPH)
                .HasColumnType("decimal(9,6)");

            #endregion

            #region PracticePitStop

            // Pit stop durations use the same decimal(9,6) type as lap times.
            modelBuilder.Entity<PracticePitStop>()
                .Property(e => e.PitStopTimeSeconds)
                .HasColumnType("decimal(9,6)");

            #endregion

            #region PracticeSector

            // Sector times use the same type, so sector and lap values can be compared without
            // loss of precision.
            modelBuilder.Entity<PracticeSector>()
                .Property(e => e.SectorTimeSeconds)
                .HasColumnType("decimal(9,6)");

            #endregion
            #region PracticeSession

            // PracticeSession repeats several Race mappings (transponder type, start type, lap
            // mode, lap limits) for a session's own copy of those values.
            modelBuilder.Entity<PracticeSession>()
                .Property(x => x.TransponderType)
                .HasColumnName("TransponderTypeID");

            // StartType maps to StartTypeID.
            modelBuilder.Entity<PracticeSession>()
                .Property(x => x.StartType)
                .HasColumnName("StartTypeID");

            // LapMode maps to LapModeID, matching EventRaceClassSetting.
            modelBuilder.Entity<PracticeSession>()
                .Property(x => x.LapMode)
                .HasColumnName("LapModeID");

            // Same decimal(4,1) lap limit range as EventRaceClassSetting, so a value copied from
            // there fits.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.MinimumLapTimeSeconds)
                .HasColumnType("decimal(4,1)");

            // Maximum lap time, same range as the minimum.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.MaximumLapTimeSeconds)
                .HasColumnType("decimal(4,1)");

            // The drag timing values that follow all use decimal(9,6), from dial-in through final
            // elapsed time.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.DialInTime)
                .HasColumnType("decimal(9,6)");

            // Reaction time with six fractional digits.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.ReactionTime)
                .HasColumnType("decimal(9,6)");

            // Sixty foot time, same type.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.SixtyFootTime)
                .HasColumnType("decimal(9,6)");

            // Mid elapsed time, same type.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.MidElapsedTime)
                .HasColumnType("decimal(9,6)");

            // Final elapsed time, same type.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.FinalElapsedTime)
                .HasColumnType("decimal(9,6)");

            // The lap statistics from here to FastestRaceLineKPH use the same decimal(9,6) type as
            // RaceEntry's matching columns.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.CompletedTime)
                .HasColumnType("decimal(9,6)");

            // Fastest lap, same type.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.FastestLap)
                .HasColumnType("decimal(9,6)");

            // Second fastest lap, same type.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.SecondFastestLap)
                .HasColumnType("decimal(9,6)");

            // Third fastest lap, same type.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.ThirdFastestLap)
                .HasColumnType("decimal(9,6)");

            // Average lap, same type.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.AverageLap)
                .HasColumnType("decimal(9,6)");

            // Top 5 average, same type.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.Top5Average)
                .HasColumnType("decimal(9,6)");

            // Top 10 average, same type.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.Top10Average)
                .HasColumnType("decimal(9,6)");

            // Top 15 average, same type.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.Top15Average)
                .HasColumnType("decimal(9,6)");

            // Top 2 consecutive laps, same type.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.Top2Consecutive)
                .HasColumnType("decimal(9,6)");

            // Top 3 consecutive laps, same type.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.Top3Consecutive)
                .HasColumnType("decimal(9,6)");

            // Standard deviation, same type.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.StandardDeviation)
                .HasColumnType("decimal(9,6)");

            // The consistency percentage fits below 1000 with six fractional digits, for example
            // 97.123456.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.ConsistencyPercent)
                .HasColumnType("decimal(9,6)");

            // Fastest speed trap speed, same type.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.FastestSpeedTrapKPH)
                .HasColumnType("decimal(9,6)");

            // Fastest race line speed, same type.
            modelBuilder.Entity<PracticeSession>()
                .Property(e => e.FastestRaceLineKPH)
                .HasColumnType("decimal(9,6)");
            // A PracticeSession owns six restricted child collections, and it is itself a
            // restricted child of Track. Deleting a session means clearing joker lanes, laps, pit
            // stops, sectors, speed traps and timeline records first.
            modelBuilder.Entity<PracticeSession>()
                .HasMany(e => e.PracticeJokerLanes)
                .WithOne(e => e.PracticeSession)
                .OnDelete(DeleteBehavior.Restrict);

            // Laps must go before their session.
            modelBuilder.Entity<PracticeSession>()
                .HasMany(e => e.PracticeLaps)
                .WithOne(e => e.PracticeSession)
                .OnDelete(DeleteBehavior.Restrict);

            // Pit stops follow the same rule.
            modelBuilder.Entity<PracticeSession>()
                .HasMany(e => e.PracticePitStops)
                .WithOne(e => e.PracticeSession)
                .OnDelete(DeleteBehavior.Restrict);

            // Sectors follow the same rule.
            modelBuilder.Entity<PracticeSession>()
                .HasMany(e => e.PracticeSectors)
                .WithOne(e => e.PracticeSession)
                .OnDelete(DeleteBehavior.Restrict);

            // Speed traps follow the same rule.
            modelBuilder.Entity<PracticeSession>()
                .HasMany(e => e.PracticeSpeedTraps)
                .WithOne(e => e.PracticeSession)
                .OnDelete(DeleteBehavior.Restrict);

            // Timeline records follow the same rule.
            modelBuilder.Entity<PracticeSession>()
                .HasMany(e => e.PracticeSessionTimelineRecords)
                .WithOne(e => e.PracticeSession)
                .OnDelete(DeleteBehavior.Restrict);
            #endregion

            #region PracticeSessionTimelineRecord
            // Timeline FlagType and LightType map to ID columns, as on RaceTimelineRecord.
            modelBuilder.Entity<PracticeSessionTimelineRecord>()
                .Property(x => x.FlagType)
                .HasColumnName("FlagTypeID");

            // LightType maps to LightTypeID.
            modelBuilder.Entity<PracticeSessionTimelineRecord>()
                .Property(x => x.LightType)
                .HasColumnName("LightTypeID");
            #endregion

            #region PracticeSetting

            // Practice defaults: StartType and LapMode use the same column names as on
            // PracticeSession.
            modelBuilder.Entity<PracticeSetting>()
                .Property(x => x.StartType)
                .HasColumnName("StartTypeID");

            // LapMode maps to LapModeID.
            modelBuilder.Entity<PracticeSetting>()
                .Property(x => x.LapMode)
                .HasColumnName("LapModeID");

            modelBuilder.Entity<PracticeSetting>()
                .Property(e => e.SpeedTrapMaximumSpeedKPH)
                .HasColumnType("decimal(3,3)");

            modelBuilder.Entity<PracticeSetting>()
                .Property(e => e.GPSSpeedDisqualifyKPH)
                .HasColumnType("decimal(3,3)");

            // PracticeDisplayMode maps to PracticeDisplayModeID.
            modelBuilder.Entity<PracticeSetting>()
                .Property(x => x.PracticeDisplayMode)
                .HasColumnName("PracticeDisplayModeID");

            // The three display box choices are numbered columns, each with ID appended.
            modelBuilder.Entity<PracticeSetting>()
                .Property(x => x.DisplayBox1Type)
                .HasColumnName("DisplayBox1TypeID");

            // DisplayBox2Type maps to DisplayBox2TypeID.
            modelBuilder.Entity<PracticeSetting>()
                .Property(x => x.DisplayBox2Type)
                .HasColumnName("DisplayBox2TypeID");

            // DisplayBox3Type maps to DisplayBox3TypeID.
            modelBuilder.Entity<PracticeSetting>()
                .Property(x => x.DisplayBox3Type)
                .HasColumnName("DisplayBox3TypeID");

            #endregion

            #region PrinterSetting

            // Printer names are non-Unicode text; each page size maps to an ID column.
            modelBuilder.Entity<PrinterSetting>()
                .Property(e => e.PrimaryPrinter)
                .IsUnicode(false);

            // PrimaryPrinterPageSize maps to PrimaryPrinterPageSizeID.
            modelBuilder.Entity<PrinterSetting>()
                .Property(x => x.PrimaryPrinterPageSize)
                .HasColumnName("PrimaryPrinterPageSizeID");

            // The secondary printer mirrors the primary's two mappings.
            modelBuilder.Entity<PrinterSetting>()
                .Property(e => e.SecondaryPrinter)
                .IsUnicode(false);

            // SecondaryPrinterPageSize maps to SecondaryPrinterPageSizeID.
            modelBuilder.Entity<PrinterSetting>()
                .Property(x => x.SecondaryPrinterPageSize)
                .HasColumnName("SecondaryPrinterPageSizeID");

            // The receipt printer has a name column but no page size mapping in this block.
            modelBuilder.Entity<PrinterSetting>()
                .Property(e => e.ReceiptPrinter)
                .IsUnicode(false);
            #endregion

            #region PracticeSpeedTrap

            // Practice speed trap readings use decimal(9,6), like RaceSpeedTrap.
            modelBuilder.Entity<PracticeSpeedTrap>()
                .Property(e => e.SpeedTrapKPH)
                .HasColumnType("decimal(9,6)");

            #endregion

            #region Race

            // Race text columns come first in this region, then renamed choices, then decimal
            // limits, then children.
            modelBuilder.Entity<Race>()
                .Property(e => e.Name)
                .IsUnicode(false);

            // Information text, non-Unicode.
            modelBuilder.Entity<Race>()
                .Property(e => e.Information)
                .IsUnicode(false);

            // Race colour is text, unlike the rental ColorID columns.
            modelBuilder.Entity<Race>()
                .Property(e => e.Color)
                .IsUnicode(false);

            // MainLetter is stored separately from EventRaceClassMainSetting.Letter.
            modelBuilder.Entity<Race>()
                .Property(e => e.MainLetter)
                .IsUnicode(false);

            // Notes, non-Unicode.
            modelBuilder.Entity<Race>()
                .Property(e => e.Notes)
                .IsUnicode(false);

            // StagingRowOrderType maps to StagingRowOrderTypeID.
            modelBuilder.Entity<Race>()
                .Property(x => x.StagingRowOrderType)
                .HasColumnName("StagingRowOrderTypeID");

            // Race.Type maps to TypeID.
            modelBuilder.Entity<Race>()
                .Property(x => x.Type)
                .HasColumnName("TypeID");

            // The three bracket round fields map to ID columns; winners and losers each carry
            // their own next-round column.
            modelBuilder.Entity<Race>()
                .Property(x => x.BracketRoundType)
                .HasColumnName("BracketRoundTypeID");

            // BracketWinnersNextBracketRoundType maps to BracketWinnersNextBracketRoundTypeID.
            modelBuilder.Entity<Race>()
                .Property(x => x.BracketWinnersNextBracketRoundType)
                .HasColumnName("BracketWinnersNextBracketRoundTypeID");

            // BracketLosersNextBracketRoundType maps to BracketLosersNextBracketRoundTypeID.
            modelBuilder.Entity<Race>()
                .Property(x => x.BracketLosersNextBracketRoundType)
                .HasColumnName("BracketLosersNextBracketRoundTypeID");

            // OfficialSignature is non-Unicode text.
            modelBuilder.Entity<Race>()
                .Property(e => e.OfficialSignature)
                .IsUnicode(false);

            // The per-race timing settings below repeat EventRaceClassSetting's column names and
            // types, so values copied from class settings into a race fit without change.
            modelBuilder.Entity<Race>()
                .Property(x => x.LapMode)
                .HasColumnName("LapModeID");

            // Same decimal(4,1) range as the class settings, up to 999.9.
            modelBuilder.Entity<Race>()
                .Property(e => e.MinimumLapTimeSeconds)
                .HasColumnType("decimal(4,1)");

            // Maximum lap time, same range.
            modelBuilder.Entity<Race>()
                .Property(e => e.MaximumLapTimeSeconds)
                .HasColumnType("decimal(4,1)");

            // HeadsUpFirstLapType maps to HeadsUpFirstLapTypeID.
            modelBuilder.Entity<Race>()
                .Property(x => x.HeadsUpFirstLapType)
                .HasColumnName("HeadsUpFirstLapTypeID");

            // Alternative first-lap minimum, same range.
            modelBuilder.Entity<Race>()
                .Property(e => e.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds)
                .HasColumnType("decimal(4,1)");

            // SplitEnforcementType maps to SplitEnforcementTypeID.
            modelBuilder.Entity<Race>()
                .Property(x => x.SplitEnforcementType)
                .HasColumnName("SplitEnforcementTypeID");

            // Joker lane minimum, same range.
            modelBuilder.Entity<Race>()
                .Property(e => e.JokerLaneMinimumLapTimeSeconds)
                .HasColumnType("decimal(4,1)");

            // Pit lane minimum, same range.
            modelBuilder.Entity<Race>()
                .Property(e => e.PitLaneMinimumTimeSeconds)
                .HasColumnType("decimal(4,1)");

            modelBuilder.Entity<Race>()
                .Property(e => e.SpeedTrapMaximumSpeedKPH)
                .HasColumnType("decimal(3,3)");

            modelBuilder.Entity<Race>()
                .Property(e => e.GPSSpeedDisqualifyKPH)
                .HasColumnType("decimal(3,3)");

            // These six are the unprefixed per-race copies of the phase settings on
            // EventRaceClassSetting, in a different order: sorting first, then StartType and
            // LengthType.
            modelBuilder.Entity<Race>()
                .Property(x => x.RaceClassSortingType)
                .HasColumnName("RaceClassSortingTypeID");

            // FinishRaceClassSortingType maps to FinishRaceClassSortingTypeID.
            modelBuilder.Entity<Race>()
                .Property(x => x.FinishRaceClassSortingType)
                .HasColumnName("FinishRaceClassSortingTypeID");

            // SortingType maps to SortingTypeID.
            modelBuilder.Entity<Race>()
                .Property(x => x.SortingType)
                .HasColumnName("SortingTypeID");

            // FinishSortingType maps to FinishSortingTypeID.
            modelBuilder.Entity<Race>()
                .Property(x => x.FinishSortingType)
                .HasColumnName("FinishSortingTypeID");

            // StartType maps to StartTypeID.
            modelBuilder.Entity<Race>()
                .Property(x => x.StartType)
                .HasColumnName("StartTypeID");

            // LengthType maps to LengthTypeID.
            modelBuilder.Entity<Race>()
                .Property(x => x.LengthType)
                .HasColumnName("LengthTypeID");

            // A Race owns entries, split settings and timeline records under Restrict. It is also
            // a restricted child of RaceClass and Round, so deleting a Round needs its races
            // emptied and removed first.
            modelBuilder.Entity<Race>()
                .HasMany(e => e.RaceEntries)
                .WithOne(e => e.Race)
                .OnDelete(DeleteBehavior.Restrict);

            // Split settings must go before the race.
            modelBuilder.Entity<Race>()
                .HasMany(e => e.RaceSplitSettings)
                .WithOne(e => e.Race)
                .OnDelete(DeleteBehavior.Restrict);

            // Timeline records must go before the race.
            modelBuilder.Entity<Race>()
                .HasMany(e => e.RaceTimelineRecords)
                .WithOne(e => e.Race)
                .OnDelete(DeleteBehavior.Restrict);

            #endregion

            #region RaceAdjustment

            // Adjustment type and field map to ID columns; RaceAdjustment is a restricted child of
            // RaceEntry.
            modelBuilder.Entity<RaceAdjustment>()
                .Property(x => x.AdjustmentType)
                .HasColumnName("AdjustmentTypeID");

            // AdjustmentFieldType maps to AdjustmentFieldTypeID.
            modelBuilder.Entity<RaceAdjustment>()
                .Property(x => x.AdjustmentFieldType)
                .HasColumnName("AdjustmentFieldTypeID");

            // Notes, non-Unicode.
            modelBuilder.Entity<RaceAdjustment>()
                .Property(e => e.Notes)
                .IsUnicode(false);

            #endregion

            #region RaceCameraSetting

            // Camera switch settings belong to a RaceCameraSetting under Restrict and must be
            // removed before it.
            modelBuilder.Entity<RaceCameraSetting>()
                .HasMany(e => e.RaceCameraSwitchSettings)
                .WithOne(e => e.RaceCameraSetting)
                .OnDelete(DeleteBehavior.Restrict);

            // Same string mappings as PracticeCameraSetting.
            modelBuilder.Entity<RaceCameraSetting>()
                .Property(e => e.TriggerFileFolder)
                .IsUnicode(false);

            // IdleCamera uses the same encoding as the switch camera names.
            modelBuilder.Entity<RaceCameraSetting>()
                .Property(e => e.IdleCamera)
                .IsUnicode(false);

            // CameraSwitchTriggerType maps to CameraSwitchTriggerTypeID.
            modelBuilder.Entity<RaceCameraSetting>()
                .Property(x => x.CameraSwitchTriggerType)
                .HasColumnName("CameraSwitchTriggerTypeID");

            // Same decimal(9,6) type as on PracticeCameraSetting.
            modelBuilder.Entity<RaceCameraSetting>()
                .Property(e => e.SeedLapSeconds)
                .HasColumnType("decimal(9,6)");

            #endregion

            #region RaceCameraSwitchSetting
            // Camera names mirror PracticeCameraSwitchSetting.CameraName.
            modelBuilder.Entity<RaceCameraSwitchSetting>()
                .Property(e => e.CameraName)
                .IsUnicode(false);

            #endregion

            #region RaceClass
            // RaceClass strings are non-Unicode, and RaceClass is the principal of eight
            // restricted links configured in this region.
            modelBuilder.Entity<RaceClass>()
                .Property(e => e.Color)
                .IsUnicode(false);

            // Class name, non-Unicode.
            modelBuilder.Entity<RaceClass>()
                .Property(e => e.Name)
                .IsUnicode(false);

            // Abbreviation, non-Unicode.
            modelBuilder.Entity<RaceClass>()
                .Property(e => e.Abbreviation)
                .IsUnicode(false);

            // Notes, non-Unicode.
            modelBuilder.Entity<RaceClass>()
                .Property(e => e.Notes)
                .IsUnicode(false);

            // Together the eight links mean a RaceClass with any car information, transponders,
            // registrations, contingency entries, rentals, event settings, races or default
            // settings cannot be deleted until all of those rows are gone or reassigned.
            modelBuilder.Entity<RaceClass>()
                .HasMany(e => e.DriverRaceClassCarInformations)
                .WithOne(e => e.RaceClass)
                .OnDelete(DeleteBehavior.Restrict);

            // Transponders per driver and class.
            modelBuilder.Entity<RaceClass>()
                .HasMany(e => e.DriverRaceClassTransponders)
                .WithOne(e => e.RaceClass)
                .OnDelete(DeleteBehavior.Restrict);

            // Registrations also pin their Driver and Event.
            modelBuilder.Entity<RaceClass>()
                .HasMany(e => e.EventRegistrations)
                .WithOne(e => e.RaceClass)
                .OnDelete(DeleteBehavior.Restrict);

            // Contingency entries also pin Driver, Event and program.
            modelBuilder.Entity<RaceClass>()
                .HasMany(e => e.EventDriverRaceClassContingencyPrograms)
                .WithOne(e => e.RaceClass)
                .OnDelete(DeleteBehavior.Restrict);

            // Rentals also pin Driver and Event.
            modelBuilder.Entity<RaceClass>()
                .HasMany(e => e.EventDriverRaceClassTransponderRentals)
                .WithOne(e => e.RaceClass)
                .OnDelete(DeleteBehavior.Restrict);

            // Event settings also pin their Event and own main and split settings.
            modelBuilder.Entity<RaceClass>()
                .HasMany(e => e.EventRaceClassSettings)
                .WithOne(e => e.RaceClass)
                .OnDelete(DeleteBehavior.Restrict);

            // Races also pin their Round.
            modelBuilder.Entity<RaceClass>()
                .HasMany(e => e.Races)
                .WithOne(e => e.RaceClass)
                .OnDelete(DeleteBehavior.Restrict);

            // Default settings own their split defaults, which go first.
            modelBuilder.Entity<RaceClass>()
                .HasMany(e => e.RaceClassDefaultSettings)
                .WithOne(e => e.RaceClass)
                .OnDelete(DeleteBehavior.Restrict);
            #endregion

            #region RaceClassDefaultSetting
            // RaceClassDefaultSetting mirrors most of EventRaceClassSetting's timing columns with
            // identical names and decimal types, so defaults can be copied into event settings
            // without range loss. Its split defaults are restricted children.
            modelBuilder.Entity<RaceClassDefaultSetting>()
                .HasMany(e => e.RaceClassDefaultSplitSettings)
                .WithOne(e => e.RaceClassDefaultSetting)
                .OnDelete(DeleteBehavior.Restrict);

            // CountdownAudioType maps to CountdownAudioTypeID.
            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(x => x.CountdownAudioType)
                .HasColumnName("CountdownAudioTypeID");

            // decimal(3,1), the -99.9 to 99.9 range.
            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(e => e.CountdownTickDelaySeconds)
                .HasColumnType("decimal(3,1)");

            // Random start lower bound, same range.
            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(e => e.StartDelayRandomFromSeconds)
                .HasColumnType("decimal(3,1)");

            // Random start upper bound, same range.
            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(e => e.StartDelayRandomToSeconds)
                .HasColumnType("decimal(3,1)");

            // Fixed start delay, same range.
            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(e => e.StartDelaySeconds)
                .HasColumnType("decimal(3,1)");

            // LapMode maps to LapModeID.
            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(x => x.LapMode)
                .HasColumnName("LapModeID");

            // decimal(4,1), up to 999.9.
            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(e => e.MinimumLapTimeSeconds)
                .HasColumnType("decimal(4,1)");

            // Maximum lap time, same range.
            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(e => e.MaximumLapTimeSeconds)
                .HasColumnType("decimal(4,1)");

            // HeadsUpFirstLapType maps to HeadsUpFirstLapTypeID.
            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(x => x.HeadsUpFirstLapType)
                .HasColumnName("HeadsUpFirstLapTypeID");

            // Alternative first-lap minimum, same range.
            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(e => e.HeadsUpFirstLapAlternativeMinimumLapTimeSeconds)
                .HasColumnType("decimal(4,1)");

            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(e => e.BrokenAfterMultiplier)
                .HasColumnType("decimal(1,1)");

            // Staggered callout delay, decimal(3,1).
            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(e => e.StaggeredStartCalloutDelayBeforeStartSeconds)
                .HasColumnType("decimal(3,1)");

            // StaggeredStartCalloutAudioType maps to StaggeredStartCalloutAudioTypeID.
            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(x => x.StaggeredStartCalloutAudioType)
                .HasColumnName("StaggeredStartCalloutAudioTypeID");

            // Delay between drivers, decimal(3,1).
            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(e => e.StaggeredStartCalloutDelayBetweenDriversSeconds)
                .HasColumnType("decimal(3,1)");

            // StaggeredFirstPassingAudioType maps to StaggeredFirstPassingAudioTypeID.
            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(x => x.StaggeredFirstPassingAudioType)
                .HasColumnName("StaggeredFirstPassingAudioTypeID");

            // SplitEnforcementType maps to SplitEnforcementTypeID.
            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(x => x.SplitEnforcementType)
                .HasColumnName("SplitEnforcementTypeID");

            // Joker lane minimum, decimal(4,1).
            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(e => e.JokerLaneMinimumLapTimeSeconds)
                .HasColumnType("decimal(4,1)");

            // Pit lane minimum, decimal(4,1).
            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(e => e.PitLaneMinimumTimeSeconds)
                .HasColumnType("decimal(4,1)");

            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(e => e.SpeedTrapMaximumSpeedKPH)
                .HasColumnType("decimal(3,3)");

            modelBuilder.Entity<RaceClassDefaultSetting>()
                .Property(e => e.GPSSpeedDisqualifyKPH)
                .HasColumnType("decimal(3,3)");

            #endregion

            #region RaceEntry

            // Both rental colour properties on an entry map to ColorID-style columns, matching the
            // rental tables.
            modelBuilder.Entity<RaceEntry>()
                .Property(x => x.TransponderRentalColor)
                .HasColumnName("TransponderRentalColorID");

            // The GPS rental colour has its own column, GPSTransponderRentalColorID.
            modelBuilder.Entity<RaceEntry>()
                .Property(x => x.GPSTransponderRentalColor)
                .HasColumnName("GPSTransponderRentalColorID");

            // SeedResult is stored as non-Unicode text, not as a number.
            modelBuilder.Entity<RaceEntry>()
                .Property(e => e.SeedResult)
                .IsUnicode(false);

            // StaggeredStartLapType maps to StaggeredStartLapTypeID.
            modelBuilder.Entity<RaceEntry>()
                .Property(x => x.StaggeredStartLapType)
                .HasColumnName("StaggeredStartLapTypeID");

            // Result statistics from here use decimal(9,6), matching PracticeSession's columns of
            // the same names.
            modelBuilder.Entity<RaceEntry>()
                .Property(e => e.CompletedTime)
                .HasColumnType("decimal(9,6)");

            // Fastest lap, same type.
            modelBuilder.Entity<RaceEntry>()
                .Property(e => e.FastestLap)
                .HasColumnType("decimal(9,6)");

            // Second fastest lap, same type.
            modelBuilder.Entity<RaceEntry>()
                .Property(e => e.SecondFastestLap)
                .HasColumnType("decimal(9,6)");

            // Third fastest lap, same type.
            modelBuilder.Entity<RaceEntry>()
                .Property(e => e.ThirdFastestLap)
                .HasColumnType("decimal(9,6)");

            // Average lap, same type.
            modelBuilder.Entity<RaceEntry>()
                .Property(e => e.AverageLap)
                .HasColumnType("decimal(9,6)");

            // Top 5 average, same type.
            modelBuilder.Entity<RaceEntry>()
                .Property(e => e.Top5Average)
                .HasColumnType("decimal(9,6)");

            // Top 10 average, same type.
            modelBuilder.Entity<RaceEntry>()
                .Property(e => e.Top10Average)
                .HasColumnType("decimal(9,6)");

            // Top 15 average, same type.
            modelBuilder.Entity<RaceEntry>()
                .Property(e => e.Top15Average)
                .HasColumnType("decimal(9,6)");

            // Top 2 consecutive laps, same type.
            modelBuilder.Entity<RaceEntry>()
                .Property(e => e.Top2Consecutive)
                .HasColumnType("decimal(9,6)");

            // Top 3 consecutive laps, same type.
            modelBuilder.Entity<RaceEntry>()
                .Property(e => e.Top3Consecutive)
                .HasColumnType("decimal(9,6)");

            // Standard deviation, same type.
            modelBuilder.Entity<RaceEntry>()
                .Property(e => e.StandardDeviation)
                .HasColumnType("decimal(9,6)");

            // Consistency percentage, same type.
            modelBuilder.Entity<RaceEntry>()
                .Property(e => e.ConsistencyPercent)
                .HasColumnType("decimal(9,6)");

            // Fastest speed trap speed, same type.
            modelBuilder.Entity<RaceEntry>()
                .Property(e => e.FastestSpeedTrapKPH)
                .HasColumnType("decimal(9,6)");

            // Fastest race line speed, same type.
            modelBuilder.Entity<RaceEntry>()
                .Property(e => e.FastestRaceLineKPH)
                .HasColumnType("decimal(9,6)");

            // A RaceEntry owns seven restricted child collections. Removing an entry (and so its
            // race or registration) needs adjustments, joker lanes, laps, pit stops, sectors,
            // speed traps and transponders deleted first.
            modelBuilder.Entity<RaceEntry>()
                .HasMany(e => e.RaceAdjustments)
                .WithOne(e => e.RaceEntry)
                .OnDelete(DeleteBehavior.Restrict);

            // Joker lanes must go before their entry.
            modelBuilder.Entity<RaceEntry>()
                .HasMany(e => e.RaceJokerLanes)
                .WithOne(e => e.RaceEntry)
                .OnDelete(DeleteBehavior.Restrict);

            // Laps follow the same rule.
            modelBuilder.Entity<RaceEntry>()
                .HasMany(e => e.RaceLaps)
                .WithOne(e => e.RaceEntry)
                .OnDelete(DeleteBehavior.Restrict);

            // Pit stops follow the same rule.
            modelBuilder.Entity<RaceEntry>()
                .HasMany(e => e.RacePitStops)
                .WithOne(e => e.RaceEntry)
                .OnDelete(DeleteBehavior.Restrict);

            // Sectors follow the same rule.
            modelBuilder.Entity<RaceEntry>()
                .HasMany(e => e.RaceSectors)
                .WithOne(e => e.RaceEntry)
                .OnDelete(DeleteBehavior.Restrict);

            // Speed traps follow the same rule.
            modelBuilder.Entity<RaceEntry>()
                .HasMany(e => e.RaceSpeedTraps)
                .WithOne(e => e.RaceEntry)
                .OnDelete(DeleteBehavior.Restrict);

            // Transponders follow the same rule.
            modelBuilder.Entity<RaceEntry>()
                .HasMany(e => e.RaceTransponders)
                .WithOne(e => e.RaceEntry)
                .OnDelete(DeleteBehavior.Restrict);

            #endregion

            #region RaceLap

            // Race laps use the same mappings as PracticeLap: LapTypeID and decimal(9,6) times.
            modelBuilder.Entity<RaceLap>()
                .Property(x => x.LapType)
                .HasColumnName("LapTypeID");

            // Lap time, decimal(9,6).
            modelBuilder.Entity<RaceLap>()
                .Property(e => e.LapTimeSeconds)
                .HasColumnType("decimal(9,6)");

            // Elapsed time, same type and the same 999.999999 ceiling.
            modelBuilder.Entity<RaceLap>()
                .Property(e => e.ElapsedTimeSeconds)
                .HasColumnType("decimal(9,6)");

            // Pace total time, same type.
            modelBuilder.Entity<RaceLap>()
                .Property(e => e.PaceTotalTimeSeconds)
                .HasColumnType("decimal(9,6)");

            // Race line speed, same type.
            modelBuilder.Entity<RaceLap>()
                .Property(e => e.RaceLineKPH)
                .HasColumnType("decimal(9,6)");

            #endregion

            #region RacePitStop

            // Same type as PracticePitStop.
            modelBuilder.Entity<RacePitStop>()
                .Property(e => e.PitStopTimeSeconds)
                .HasColumnType("decimal(9,6)");

            #endregion

            #region RaceSector

            // Same type as PracticeSector.
            modelBuilder.Entity<RaceSector>()
                .Property(e => e.SectorTimeSeconds)
                .HasColumnType("decimal(9,6)");

            #endregion

            #region RaceSegment

            // Segment times share the sector time type.
            modelBuilder.Entity<RaceSegment>()
                .Property(e => e.SegmentTimeSeconds)
                .HasColumnType("decimal(9,6)");

            #endregion

            #region RaceSetting

            // The ID sits inside the column name here: ToolWhenRaceSelected is stored in
            // ToolIDWhenRaceSelected, so the usual append-ID rule does not apply.
            modelBuilder.Entity<RaceSetting>()
                .Property(x => x.ToolWhenRaceSelected)
                .HasColumnName("ToolIDWhenRaceSelected");

            // Same mid-name ID placement for the race-started tool.
            modelBuilder.Entity<RaceSetting>()
                .Property(x => x.ToolWhenRaceStarted)
                .HasColumnName("ToolIDWhenRaceStarted");

            #endregion

            #region RaceSpeedTrap

            // Same type as PracticeSpeedTrap.
            modelBuilder.Entity<RaceSpeedTrap>()
                .Property(e => e.SpeedTrapKPH)
                .HasColumnType("decimal(9,6)");

            #endregion

            #region RaceTimelineRecord
            // FlagType maps to FlagTypeID, as on the practice timeline.
            modelBuilder.Entity<RaceTimelineRecord>()
                .Property(x => x.FlagType)
                .HasColumnName("FlagTypeID");

            // LightType maps to LightTypeID.
            modelBuilder.Entity<RaceTimelineRecord>()
                .Property(x => x.LightType)
                .HasColumnName("LightTypeID");
            #endregion

            #region RaceTransponder

            // RaceTransponder.Type maps to TypeID.
            modelBuilder.Entity<RaceTransponder>()
                .Property(x => x.Type)
                .HasColumnName("TypeID");

            #endregion

            #region ReportSetting

            // Report choices map to ID columns; one of them puts ID mid-name.
            modelBuilder.Entity<ReportSetting>()
                .Property(x => x.LineupReportType)
                .HasColumnName("LineupReportTypeID");

            // TransponderTypeShownOnLineupsCondensed is stored in
            // TransponderTypeIDShownOnLineupsCondensed, with ID inserted after TransponderType.
            modelBuilder.Entity<ReportSetting>()
                .Property(x => x.TransponderTypeShownOnLineupsCondensed)
                .HasColumnName("TransponderTypeIDShownOnLineupsCondensed");

            // StagingReportType maps to StagingReportTypeID.
            modelBuilder.Entity<ReportSetting>()
                .Property(x => x.StagingReportType)
                .HasColumnName("StagingReportTypeID");

            // Four numbered result column choices follow, one ID column each.
            modelBuilder.Entity<ReportSetting>()
                .Property(x => x.RaceResultColumn1StatisticType)
                .HasColumnName("RaceResultColumn1StatisticTypeID");

            // RaceResultColumn2StatisticType maps to RaceResultColumn2StatisticTypeID.
            modelBuilder.Entity<ReportSetting>()
                .Property(x => x.RaceResultColumn2StatisticType)
                .HasColumnName("RaceResultColumn2StatisticTypeID");

            // RaceResultColumn3StatisticType maps to RaceResultColumn3StatisticTypeID.
            modelBuilder.Entity<ReportSetting>()
                .Property(x => x.RaceResultColumn3StatisticType)
                .HasColumnName("RaceResultColumn3StatisticTypeID");

            // RaceResultColumn4StatisticType maps to RaceResultColumn4StatisticTypeID.
            modelBuilder.Entity<ReportSetting>()
                .Property(x => x.RaceResultColumn4StatisticType)
                .HasColumnName("RaceResultColumn4StatisticTypeID");

            // DragRaceResultFirstRowDisplayType maps to DragRaceResultFirstRowDisplayTypeID.
            modelBuilder.Entity<ReportSetting>()
                .Property(x => x.DragRaceResultFirstRowDisplayType)
                .HasColumnName("DragRaceResultFirstRowDisplayTypeID");

            #endregion

            #region Round

            // A Round's races must be removed before the round; each race in turn needs its
            // entries and records cleared first.
            modelBuilder.Entity<Round>()
                .HasMany(e => e.Races)
                .WithOne(e => e.Round)
                .OnDelete(DeleteBehavior.Restrict);

            // Series round results also pin the Round.
            modelBuilder.Entity<Round>()
                .HasMany(e => e.SeriesEventRoundResults)
                .WithOne(e => e.Round)
                .OnDelete(DeleteBehavior.Restrict);

            // Round.Type maps to TypeID.
            modelBuilder.Entity<Round>()
                .Property(x => x.Type)
                .HasColumnName("TypeID");

            #endregion

            #region Series

            // Series name is non-Unicode; the remaining Series choices map to ID columns.
            modelBuilder.Entity<Series>()
                .Property(e => e.Name)
                .IsUnicode(false);

            // Series.Type maps to TypeID.
            modelBuilder.Entity<Series>()
                .Property(x => x.Type)
                .HasColumnName("TypeID");

            // TieBreakerRule maps to TieBreakerRuleID.
            modelBuilder.Entity<Series>()
                .Property(x => x.TieBreakerRule)
                .HasColumnName("TieBreakerRuleID");

            // NumberOfDropsType maps to NumberOfDropsTypeID.
            modelBuilder.Entity<Series>()
                .Property(x => x.NumberOfDropsType)
                .HasColumnName("NumberOfDropsTypeID");

            // Point and position source choices come in qualifying and final pairs, each in its
            // own column.
            modelBuilder.Entity<Series>()
                .Property(x => x.QualifyingPointSourceType)
                .HasColumnName("QualifyingPointSourceTypeID");

            // QualifyingPositionSourceType maps to QualifyingPositionSourceTypeID.
            modelBuilder.Entity<Series>()
                .Property(x => x.QualifyingPositionSourceType)
                .HasColumnName("QualifyingPositionSourceTypeID");

            // FinalResultsPointSourceType maps to FinalResultsPointSourceTypeID.
            modelBuilder.Entity<Series>()
                .Property(x => x.FinalResultsPointSourceType)
                .HasColumnName("FinalResultsPointSourceTypeID");

            // FinalResultsPositionSourceType maps to FinalResultsPositionSourceTypeID.
            modelBuilder.Entity<Series>()
                .Property(x => x.FinalResultsPositionSourceType)
                .HasColumnName("FinalResultsPositionSourceTypeID");

            // A Series cannot be deleted while any SeriesEvent links it to an event.
            modelBuilder.Entity<Series>()
                .HasMany(e => e.SeriesEvents)
                .WithOne(e => e.Series)
                .OnDelete(DeleteBehavior.Restrict);

            #endregion

            #region SeriesEvent
            // PointSourceType maps to PointSourceTypeID.
            modelBuilder.Entity<SeriesEvent>()
                .Property(x => x.PointSourceType)
                .HasColumnName("PointSourceTypeID");

            // PositionsCountedType maps to PositionsCountedTypeID.
            modelBuilder.Entity<SeriesEvent>()
                .Property(x => x.PositionsCountedType)
                .HasColumnName("PositionsCountedTypeID");
            #endregion

            #region SeriesEventResult
            // Round results belong to an event result and a Round; both parents stay while any
            // round result remains.
            modelBuilder.Entity<SeriesEventResult>()
                .HasMany(e => e.SeriesEventRoundResults)
                .WithOne(e => e.SeriesEventResult)
                .OnDelete(DeleteBehavior.Restrict);

            #endregion

            #region SeriesFilter

            // SeriesFilter.Type maps to TypeID.
            modelBuilder.Entity<SeriesFilter>()
                .Property(x => x.Type)
                .HasColumnName("TypeID");

            #endregion

            #region SeriesPointTypePositionPoint

            // SeriesPointType maps to SeriesPointTypeID.
            modelBuilder.Entity<SeriesPointTypePositionPoint>()
                .Property(x => x.SeriesPointType)
                .HasColumnName("SeriesPointTypeID");

            #endregion

            #region SeriesResult

            // SeriesResult repeats registration-style columns: RegionID and FENNELIXSkillLevelID
            // as on EventRegistration.
            modelBuilder.Entity<SeriesResult>()
                .Property(x => x.Region)
                .HasColumnName("RegionID");

            // Same skill level column name as on DriverMembership and EventRegistration.
            modelBuilder.Entity<SeriesResult>()
                .Property(x => x.FENNELIXSkillLevel)
                .HasColumnName("FENNELIXSkillLevelID");

            // PermanentNumber and colours share the encoding of the registration and car
            // information columns.
            modelBuilder.Entity<SeriesResult>()
                .Property(e => e.PermanentNumber)
                .IsUnicode(false);

            // PrimaryColor, same encoding.
            modelBuilder.Entity<SeriesResult>()
                .Property(e => e.PrimaryColor)
                .IsUnicode(false);

            // SecondaryColor, same encoding.
            modelBuilder.Entity<SeriesResult>()
                .Property(e => e.SecondaryColor)
                .IsUnicode(false);

            // Event results belong to a SeriesResult under Restrict, so a series result goes last,
            // after its event results and their round results.
            modelBuilder.Entity<SeriesResult>()
                .HasMany(e => e.SeriesEventResults)
                .WithOne(e => e.SeriesResult)
                .OnDelete(DeleteBehavior.Restrict);

            #endregion

            #region SoundSetting

            // Sound file paths are non-Unicode text, grouped by practice, race and custom sounds.
            // A path with characters outside the code page may read back changed and then not
            // locate the file.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.PracticeSoundsControlledPracticeStartFilePath)
                .IsUnicode(false);

            // Practice finish sound path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.PracticeSoundsControlledPracticeFinishFilePath)
                .IsUnicode(false);

            // Practice lap crossed sound path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.PracticeSoundsLapCrossedFilePath)
                .IsUnicode(false);

            // Practice invalid lap sound path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.PracticeSoundsInvalidLapFilePath)
                .IsUnicode(false);

            // Practice joker lane sound path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.PracticeSoundsJokerLaneCrossedFilePath)
                .IsUnicode(false);

            // Practice GPS disqualify sound path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.PracticeSoundsGPSSpeedDisqualifyFilePath)
                .IsUnicode(false);

            // Race sounds start here with the same encoding.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.RaceSoundsStartOfTheRaceFilePath)
                .IsUnicode(false);

            // Countdown sound path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.RaceSoundsCountdownToStartFilePath)
                .IsUnicode(false);

            // Lap crossed sound path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.RaceSoundsLapCrossedFilePath)
                .IsUnicode(false);

            // Leader lap sound path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.RaceSoundsLapCrossedAsLeaderFilePath)
                .IsUnicode(false);

            // Leader with TQ sound path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.RaceSoundsLapCrossedAsLeaderWithTQFilePath)
                .IsUnicode(false);

            // Photocell sound path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.RaceSoundsPhotocellDetectedFilePath)
                .IsUnicode(false);

            // Unknown transponder sound path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.RaceSoundsUnknownTransponderFilePath)
                .IsUnicode(false);

            // Invalid lap sound path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.RaceSoundsInvalidLapFilePath)
                .IsUnicode(false); 
            
            // Race joker lane sound path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.RaceSoundsJokerLaneCrossedFilePath)
                .IsUnicode(false);

            // Race GPS disqualify sound path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.RaceSoundsGPSSpeedDisqualifyFilePath)
                .IsUnicode(false);

            // Green flag sound path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.RaceSoundsGreenFlagFilePath)
                .IsUnicode(false);

            // Yellow flag sound path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.RaceSoundsYellowFlagFilePath)
                .IsUnicode(false);

            // Red flag sound path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.RaceSoundsRedFlagFilePath)
                .IsUnicode(false);

            // End of race sound path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.RaceSoundsEndOfTheRaceFilePath)
                .IsUnicode(false);

            // Three custom sound slots follow, one column each.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.CustomSounds1FilePath)
                .IsUnicode(false);

            // Custom sound 2 path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.CustomSounds2FilePath)
                .IsUnicode(false);

            // Custom sound 3 path.
            modelBuilder.Entity<SoundSetting>()
                .Property(e => e.CustomSounds3FilePath)
                .IsUnicode(false);

            #endregion

            #region State

            // State name is non-Unicode, like Country.Name.
            modelBuilder.Entity<State>()
                .Property(e => e.Name)
                .IsUnicode(false);

            // Abbreviation, non-Unicode.
            modelBuilder.Entity<State>()
                .Property(e => e.Abbreviation)
                .IsUnicode(false);

            // CountryCode is text, with no relationship to Country configured here.
            modelBuilder.Entity<State>()
                .Property(e => e.CountryCode)
                .IsUnicode(false);

            #endregion

            #region TimingColorSetting

            // Timing colours are stored as non-Unicode strings; their format is set by the writing
            // code.
            modelBuilder.Entity<TimingColorSetting>()
                .Property(e => e.ChaseGroupingsFirstColor)
                .IsUnicode(false);

            // Second chase grouping colour.
            modelBuilder.Entity<TimingColorSetting>()
                .Property(e => e.ChaseGroupingsSecondColor)
                .IsUnicode(false);

            // Not-checked-in colour.
            modelBuilder.Entity<TimingColorSetting>()
                .Property(e => e.ColorNotCheckedIn)
                .IsUnicode(false);

            // Lap crossed colour.
            modelBuilder.Entity<TimingColorSetting>()
                .Property(e => e.ColorLapCrossed)
                .IsUnicode(false);

            // Invalid lap colour.
            modelBuilder.Entity<TimingColorSetting>()
                .Property(e => e.ColorInvalidLap)
                .IsUnicode(false);

            // Exceeded time colour.
            modelBuilder.Entity<TimingColorSetting>()
                .Property(e => e.ColorExceededTime)
                .IsUnicode(false);

            // Last lap fastest colour.
            modelBuilder.Entity<TimingColorSetting>()
                .Property(e => e.ColorLastLapFastest)
                .IsUnicode(false);

            // Last lap bad colour.
            modelBuilder.Entity<TimingColorSetting>()
                .Property(e => e.ColorLastLapBad)
                .IsUnicode(false);

            // Fastest lap of race colour.
            modelBuilder.Entity<TimingColorSetting>()
                .Property(e => e.ColorFastestLapOfRace)
                .IsUnicode(false);

            // Sector active colour.
            modelBuilder.Entity<TimingColorSetting>()
                .Property(e => e.ColorSectorActive)
                .IsUnicode(false);

            // Segment active colour.
            modelBuilder.Entity<TimingColorSetting>()
                .Property(e => e.ColorSegmentActive)
                .IsUnicode(false);

            // Joker lane active colour.
            modelBuilder.Entity<TimingColorSetting>()
                .Property(e => e.ColorJokerLaneActive)
                .IsUnicode(false);

            // Pit lane active colour.
            modelBuilder.Entity<TimingColorSetting>()
                .Property(e => e.ColorPitLaneActive)
                .IsUnicode(false);

            // Speed trap active colour.
            modelBuilder.Entity<TimingColorSetting>()
                .Property(e => e.ColorSpeedTrapActive)
                .IsUnicode(false);

            // Final lap colour.
            modelBuilder.Entity<TimingColorSetting>()
                .Property(e => e.ColorFinalLap)
                .IsUnicode(false);

            // Lap crossed for finish colour.
            modelBuilder.Entity<TimingColorSetting>()
                .Property(e => e.ColorLapCrossedForFinish)
                .IsUnicode(false);

            // Race complete colour.
            modelBuilder.Entity<TimingColorSetting>()
                .Property(e => e.ColorRaceComplete)
                .IsUnicode(false);

            #endregion

            #region Track

            // Track name, non-Unicode; Track is the principal of five restricted links below.
            modelBuilder.Entity<Track>()
                .Property(e => e.Name)
                .IsUnicode(false);

            // decimal(9,3) holds up to 999999.999, so a track length of 321.5 meters is stored as
            // 321.500.
            modelBuilder.Entity<Track>()
                .Property(e => e.LengthMeters)
                .HasColumnType("decimal(9,3)");

            // Events reference their Track, so a track with any event cannot be deleted.
            modelBuilder.Entity<Track>()
                .HasMany(e => e.Events)
                .WithOne(e => e.Track)
                .OnDelete(DeleteBehavior.Restrict);

            // Practice sessions pin the Track the same way.
            modelBuilder.Entity<Track>()
                .HasMany(e => e.PracticeSessions)
                .WithOne(e => e.Track)
                .OnDelete(DeleteBehavior.Restrict);

            // Decoders belong to a track and must go first.
            modelBuilder.Entity<Track>()
                .HasMany(e => e.TrackDecoders)
                .WithOne(e => e.Track)
                .OnDelete(DeleteBehavior.Restrict);

            // Passing filters follow the same rule.
            modelBuilder.Entity<Track>()
                .HasMany(e => e.TrackDecoderPassingFilters)
                .WithOne(e => e.Track)
                .OnDelete(DeleteBehavior.Restrict);

            // GPS objects follow the same rule.
            modelBuilder.Entity<Track>()
                .HasMany(e => e.TrackGPSObjects)
                .WithOne(e => e.Track)
                .OnDelete(DeleteBehavior.Restrict);

            #endregion

            #region TrackDecoder

            // Decoder names and identifiers are non-Unicode text; connection and serial line
            // choices map to ID columns.
            modelBuilder.Entity<TrackDecoder>()
                .Property(e => e.Name)
                .IsUnicode(false);

            // ShortName is stored separately from Name and matches the sector and segment decoder
            // short names by value only, with no relationship configured here.
            modelBuilder.Entity<TrackDecoder>()
                .Property(e => e.ShortName)
                .IsUnicode(false);

            // TrackDecoder.Type maps to TypeID.
            modelBuilder.Entity<TrackDecoder>()
                .Property(x => x.Type)
                .HasColumnName("TypeID");

            // Same decimal(5,3) type as PassingRecord.SpeedTrapBeforeLengthMeters, up to 99.999.
            modelBuilder.Entity<TrackDecoder>()
                .Property(e => e.SpeedTrapBeforeLengthMeters)
                .HasColumnType("decimal(5,3)");

            // ConnectionType maps to ConnectionTypeID.
            modelBuilder.Entity<TrackDecoder>()
                .Property(x => x.ConnectionType)
                .HasColumnName("ConnectionTypeID");

            // Port name, non-Unicode.
            modelBuilder.Entity<TrackDecoder>()
                .Property(e => e.PortName)
                .IsUnicode(false);

            // Serial line settings (Parity, StopBits, Handshake) each map to an ID column.
            modelBuilder.Entity<TrackDecoder>()
                .Property(x => x.Parity)
                .HasColumnName("ParityID");

            // StopBits maps to StopBitsID.
            modelBuilder.Entity<TrackDecoder>()
                .Property(x => x.StopBits)
                .HasColumnName("StopBitsID");

            // Handshake maps to HandshakeID.
            modelBuilder.Entity<TrackDecoder>()
                .Property(x => x.Handshake)
                .HasColumnName("HandshakeID");

            // The IP address is stored as text.
            modelBuilder.Entity<TrackDecoder>()
                .Property(e => e.IPAddress)
                .IsUnicode(false);

            // Serial number, non-Unicode.
            modelBuilder.Entity<TrackDecoder>()
                .Property(e => e.SerialNumber)
                .IsUnicode(false);

            // Firmware version, non-Unicode.
            modelBuilder.Entity<TrackDecoder>()
                .Property(e => e.FirmwareVersion)
                .IsUnicode(false);

            // Bluetooth name, non-Unicode.
            modelBuilder.Entity<TrackDecoder>()
                .Property(e => e.BluetoothName)
                .IsUnicode(false);

            // Bluetooth address, non-Unicode.
            modelBuilder.Entity<TrackDecoder>()
                .Property(e => e.BluetoothAddress)
                .IsUnicode(false);

            // MAC address, non-Unicode.
            modelBuilder.Entity<TrackDecoder>()
                .Property(e => e.MACAddress)
                .IsUnicode(false);

            // SettingsXML is stored as non-Unicode text, so any characters the XML contains must
            // be representable in the column's code page.
            modelBuilder.Entity<TrackDecoder>()
                .Property(e => e.SettingsXML)
                .IsUnicode(false);

            #endregion

            #region TrackDecoderPassingFilter

            // Filter notes are free text.
            modelBuilder.Entity<TrackDecoderPassingFilter>()
                .Property(e => e.Notes)
                .IsUnicode(false);

            // Filter Type maps to TypeID.
            modelBuilder.Entity<TrackDecoderPassingFilter>()
                .Property(x => x.Type)
                .HasColumnName("TypeID");

            #endregion

            #region TrackDecoderSector

            // Sector fields are non-Unicode; the decoder short names are stored as plain text.
            modelBuilder.Entity<TrackDecoderSector>()
                .Property(e => e.Name)
                .IsUnicode(false);

            // Sector colour.
            modelBuilder.Entity<TrackDecoderSector>()
                .Property(e => e.Color)
                .IsUnicode(false);

            // Sector short name.
            modelBuilder.Entity<TrackDecoderSector>()
                .Property(e => e.ShortName)
                .IsUnicode(false);

            // The start decoder is stored by short name, with no foreign key configured here.
            modelBuilder.Entity<TrackDecoderSector>()
                .Property(e => e.StartDecoderShortName)
                .IsUnicode(false);

            // The end decoder is stored by short name as well.
            modelBuilder.Entity<TrackDecoderSector>()
                .Property(e => e.EndDecoderShortName)
                .IsUnicode(false);

            #endregion

            #region TrackDecoderSegment

            // Segments repeat the sector shape column for column.
            modelBuilder.Entity<TrackDecoderSegment>()
                .Property(e => e.Name)
                .IsUnicode(false);

            // Segment colour.
            modelBuilder.Entity<TrackDecoderSegment>()
                .Property(e => e.Color)
                .IsUnicode(false);

            // Segment short name.
            modelBuilder.Entity<TrackDecoderSegment>()
                .Property(e => e.ShortName)
                .IsUnicode(false);

            // Start decoder short name.
            modelBuilder.Entity<TrackDecoderSegment>()
                .Property(e => e.StartDecoderShortName)
                .IsUnicode(false);

            // End decoder short name.
            modelBuilder.Entity<TrackDecoderSegment>()
                .Property(e => e.EndDecoderShortName)
                .IsUnicode(false);

            #endregion

            #region TrackGPSObject

            // GPS object Type maps to TypeID, while Color stays text.
            modelBuilder.Entity<TrackGPSObject>()
                .Property(x => x.Type)
                .HasColumnName("TypeID");

            // Colour is stored as text.
            modelBuilder.Entity<TrackGPSObject>()
                .Property(e => e.Color)
                .IsUnicode(false);

            // FlagType maps to FlagTypeID.
            modelBuilder.Entity<TrackGPSObject>()
                .Property(x => x.FlagType)
                .HasColumnName("FlagTypeID");

            #endregion

            #region TransponderRental

            // Same Type and Color mappings as EventDriverRaceClassTransponderRental.
            modelBuilder.Entity<TransponderRental>()
                .Property(x => x.Type)
                .HasColumnName("TypeID");

            // Color maps to ColorID.
            modelBuilder.Entity<TransponderRental>()
                .Property(x => x.Color)
                .HasColumnName("ColorID");

            #endregion

            #region Workstation

            // Workstation name, non-Unicode.
            modelBuilder.Entity<Workstation>()
                .Property(e => e.Name)
                .IsUnicode(false);

            // MACAddressCode is stored as non-Unicode text.
            modelBuilder.Entity<Workstation>()
                .Property(e => e.MACAddressCode)
                .IsUnicode(false);

            #endregion

            #region X2Setting

            // X2Setting connection fields, for the server and the link server, are all non-Unicode
            // strings.
            modelBuilder.Entity<X2Setting>()
                .Property(e => e.ServerIPAddress)
                .IsUnicode(false);

            // Server username.
            modelBuilder.Entity<X2Setting>()
               .Property(e => e.ServerUsername)
                .IsUnicode(false);

            // Stored as non-Unicode text like the other connection fields.
            modelBuilder.Entity<X2Setting>()
                .Property(e => e.ServerPassword)
                .IsUnicode(false);

            // The link server fields repeat the server's three fields.
            modelBuilder.Entity<X2Setting>()
                .Property(e => e.LinkServerIPAddress)
                .IsUnicode(false);

            // Link server username.
            modelBuilder.Entity<X2Setting>()
               .Property(e => e.LinkServerUsername)
                .IsUnicode(false);

            // Last link server field, same encoding.
            modelBuilder.Entity<X2Setting>()
                .Property(e => e.LinkServerPassword)
                .IsUnicode(false);

            #endregion
        }

    }
}
