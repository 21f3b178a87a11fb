using TorteRex.TimingEngine.Enums;
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.Model;

/// <summary>
/// Provides methods for accessing and managing data in the scoring engine database.
/// </summary>
/// <remarks>All query methods return detached entities by using no-tracking queries. Each method uses a new
/// database context per call.</remarks>
public partial class DataManager
{
    /// <summary>
    /// Retrieves a list of all transponder rentals, ordered by color and number.
    /// </summary>
    /// <returns>A list of <see cref="TransponderRental"/> objects representing all available transponder rentals. The list is ordered
    /// by color, then by number. Returns an empty list if no transponder rentals are found.</returns>
    public List<TransponderRental> GetTransponderRentals()
    {
        List<TransponderRental> transponderRentals;
        // Each call opens its own context and disposes it before returning, so no state carries
        // over between calls and each call sees the data as it is at that moment.
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            // The collection expression runs the query and copies the rows into a list while the
            // context is still open. Returning the un-run query instead would fail once the using
            // block disposes the context.
            transponderRentals = [.. context.TransponderRentals
                                           .AsNoTracking()
                                           .OrderBy(transponderRentals => transponderRentals.Color)
                                           .ThenBy(transponderRentals => transponderRentals.Number)];
        }
        // This is never null. When the table has no rows, the list is empty.
        return transponderRentals;
    }

    /// <summary>
    /// Retrieves all transponder rentals of the specified type, ordered by color and then by number.
    /// </summary>
    /// <param name="type">The type of transponder to filter by.</param>
    /// <returns>A list of <see cref="TransponderRental"/> objects that match the specified type, ordered by color and number.
    /// Returns an empty list if no rentals are found for the specified type.</returns>
    public List<TransponderRental> GetTransponderRentalsByType(TransponderType type)
    {
        List<TransponderRental> transponderRentals;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            // Both sides are cast to long, so the filter compares the stored integer value of the
            // type. Reordering or renumbering TransponderType members changes which stored rows
            // match.
            transponderRentals = [.. context.TransponderRentals
                                           .AsNoTracking()
                                           .Where(transponderRentals => (long) transponderRentals.Type == (long) type)
                                           .OrderBy(transponderRentals => transponderRentals.Color)
                                           .ThenBy(transponderRentals => transponderRentals.Number)];
        }
        // This is an empty list, not null, when no rental has the given type.
        return transponderRentals;
    }


    /// <summary>
    /// Gets a list of transponder rentals that are currently in use, ordered by color and number.
    /// </summary>
    /// <remarks>The returned list is ordered first by color, then by number, and is retrieved using a
    /// read-only database context.</remarks>
    /// <returns>A list of <see cref="TransponderRental"/> objects representing transponder rentals marked as in use. The list
    /// is ordered by color, then by number. Returns an empty list if no transponder rentals are currently in use.</returns>
    public List<TransponderRental> GetTransponderRentalsInUse()
    {
        List<TransponderRental> transponderRentals;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            // Only rows whose InUse is true are kept. Any other value is excluded.
            transponderRentals = [.. context.TransponderRentals
                                           .AsNoTracking()
                                           .Where(transponderRentals => transponderRentals.InUse == true)
                                           .OrderBy(transponderRentals => transponderRentals.Color)
                                           .ThenBy(transponderRentals => transponderRentals.Number)];
        }
        return transponderRentals;
    }

    /// <summary>
    /// Retrieves all transponder rentals of the specified type that are currently in use, ordered by color and then by number.
    /// </summary>
    /// <param name="type">The type of transponder to filter the results by.</param>
    /// <returns>A list of <see cref="TransponderRental"/> objects matching the specified type and in-use status. Returns an empty
    /// list if no matching rentals are found.</returns>
    public List<TransponderRental> GetTransponderRentalsInUseByType(TransponderType type)
    {
        List<TransponderRental> transponderRentals;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            // A row must match both conditions: the same stored integer type and InUse true.
            transponderRentals = [.. context.TransponderRentals
                                           .AsNoTracking()
                                           .Where(transponderRentals => (long) transponderRentals.Type == (long) type && transponderRentals.InUse == true)
                                           .OrderBy(transponderRentals => transponderRentals.Color)
                                           .ThenBy(transponderRentals => transponderRentals.Number)];
        }
        return transponderRentals;
    }


    /// <summary>
    /// Retrieves the workstation with the specified MAC address code.
    /// </summary>
    /// <param name="MACAddressCode">The MAC address code used to identify the workstation.</param>
    /// <returns>The <see cref="Workstation"/> object that matches the specified MAC address code,  or <see langword="null"/> if
    /// no workstation is found.</returns>
    public Workstation? GetWorkstation(string MACAddressCode)
    {
        Workstation? workstation;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            // If more than one workstation has the same MAC address code, the first row the
            // database returns is used, and no ordering fixes which one that is.
            workstation = context.Workstations
                                 .AsNoTracking()
                                 .Where(workstations => workstations.MACAddressCode == MACAddressCode)
                                 .FirstOrDefault();
        }
        // This is null when no workstation has this code.
        return workstation;
    }

    /// <summary>
    /// Retrieves a list of all workstations from the database.
    /// </summary>
    /// <returns>A list of <see cref="Workstation"/> objects representing all available workstations. The list will be empty if
    /// no workstations are found.</returns>
    public List<Workstation> GetWorkstations()
    {
        List<Workstation> workstations;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            // No ordering is applied, so callers must not rely on the order of the list.
            workstations = [.. context.Workstations
                                      .AsNoTracking()
                                      .Select(workstations => workstations)];
        }
        return workstations;
    }


    /// <summary>
    /// Retrieves the first available X2 setting from the database.
    /// </summary>
    /// <returns>The first <see cref="X2Setting"/> entity found in the database, or <see langword="null"/> if no X2 settings
    /// exist.</returns>
    public X2Setting? GetX2Setting()
    {
        X2Setting? x2Setting;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            // With no ordering, if the table holds several rows, the row returned is whichever the
            // database yields first. This is null when the table is empty.
            x2Setting = context.X2Settings
                               .AsNoTracking()
                               .Select(x2Settings => x2Settings)
                               .FirstOrDefault();
        }
        return x2Setting;
    }


    /// <summary>
    /// Retrieves the account with the specified unique identifier.
    /// </summary>
    /// <param name="accountID">The unique identifier of the account to retrieve.</param>
    /// <returns>The <see cref="Account"/> object that matches the specified unique identifier, or <see langword="null"/> if
    /// no matching account is found.</returns>
    public Account? GetAccount(long accountID)
    {
        Account? account;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            // The lookup is by ID, not LID, unlike most lookups in this class.
            account = context.Accounts
                             .AsNoTracking()
                             .Where(accounts => accounts.ID == accountID)
                             .FirstOrDefault();
        }
        return account;
    }

    /// <summary>
    /// Retrieves the driver with the specified unique driver identifier.
    /// </summary>
    /// <param name="driverLID">The unique identifier of the driver to retrieve.</param>
    /// <returns>A <see cref="Driver"/> object representing the driver with the specified identifier, or <see
    /// langword="null"/> if no matching driver is found.</returns>
    public Driver? GetDriver(long driverLID)
    {
        Driver? driver;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            // If several rows share the LID, FirstOrDefault returns one of them without error. The
            // same holds for the other FirstOrDefault lookups below.
            driver = context.Drivers
                            .AsNoTracking()
                            .Where(drivers => drivers.LID == driverLID)
                            .FirstOrDefault();
        }
        return driver;
    }

    /// <summary>
    /// Retrieves the driver profile associated with the specified unique identifier.
    /// </summary>
    /// <param name="driverProfileLID">The unique long identifier of the driver profile to retrieve.</param>
    /// <returns>The <see cref="DriverProfile"/> object that matches the specified identifier, or <see langword="null"/> if
    /// no driver profile is found.</returns>
    public DriverProfile? GetDriverProfile(long driverProfileLID)
    {
        DriverProfile? driverProfile;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            driverProfile = context.DriverProfiles
                                   .AsNoTracking()
                                   .Where(driverProfiles => driverProfiles.LID == driverProfileLID)
                                   .FirstOrDefault();
        }
        return driverProfile;
    }

    /// <summary>
    /// Retrieves car and transponder information for a driver in a specific race class by the driver’s unique
    /// identifier.
    /// </summary>
    /// <param name="driverRaceClassCarInformationLID">The unique identifier of the driver race class car information record to retrieve.</param>
    /// <returns>A <see cref="DriverRaceClassCarInformation"/> object containing the car and transponder details for the
    /// specified driver and race class, or <see langword="null"/> if no matching record is found.</returns>
    public DriverRaceClassCarInformation? GetDriverRaceClassCarInformation(long driverRaceClassCarInformationLID)
    {
        DriverRaceClassCarInformation? driverRaceClassCarInformation;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            driverRaceClassCarInformation = context.DriverRaceClassCarInformations
                                                 .AsNoTracking()
                                                 .Where(driverRaceClassCarInformations => driverRaceClassCarInformations.LID == driverRaceClassCarInformationLID)
                                                 .FirstOrDefault();
        }
        return driverRaceClassCarInformation;
    }


    /// <summary>
    /// Retrieves the transponder information for a specific driver and race class combination.
    /// </summary>
    /// <param name="driverRaceClassTransponderLID">The unique identifier of the driver race class transponder to retrieve.</param>
    /// <returns>A <see cref="DriverRaceClassTransponder"/> object containing the transponder details for the specified driver
    /// and race class, or <see langword="null"/> if no matching record is found.</returns>
    public DriverRaceClassTransponder? GetDriverRaceClassTransponder(long driverRaceClassTransponderLID)
    {
        DriverRaceClassTransponder? driverRaceClassTransponder;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            driverRaceClassTransponder = context.DriverRaceClassTransponders
                                              .AsNoTracking()
                                              .Where(driverRaceClassTransponders => driverRaceClassTransponders.LID == driverRaceClassTransponderLID)
                                              .FirstOrDefault();
        }
        return driverRaceClassTransponder;
    }


    /// <summary>
    /// Retrieves the event associated with the specified unique event identifier.
    /// </summary>
    /// <remarks>This method queries the database using a read-only context. If no event matches the provided
    /// identifier,  the method returns <see langword="null"/>.</remarks>
    /// <param name="eventLID">The unique identifier of the event to retrieve.</param>
    /// <returns>The <see cref="Event"/> object corresponding to the specified identifier,  or <see langword="null"/> if no
    /// matching event is found.</returns>
    public Event? GetEvent(long eventID)
    {
        // The @ prefix is needed because event is a C# keyword.
        Event? @event;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            @event = context.Events
                            .AsNoTracking()
                            .Where(events => events.LID == eventID)
                            .FirstOrDefault();
        }
        return @event;
    }

    /// <summary>
    /// Retrieves the event FPV frequency associated with the specified unique identifier.
    /// </summary>
    /// <param name="eventFPVFrequencyLID">The unique long identifier of the event FPV frequency to retrieve.</param>
    /// <returns>The <see cref="EventFPVFrequency"/> object if found; otherwise, <see langword="null"/>.</returns>
    public EventFPVFrequency? GetEventFPVFrequency(long eventFPVFrequencyLID)
    {
        EventFPVFrequency? eventFPVFrequency;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            eventFPVFrequency = context.EventFPVFrequencies
                                      .AsNoTracking()
                                      .Where(eventFPVFrequencies => eventFPVFrequencies.LID == eventFPVFrequencyLID)
                                      .FirstOrDefault();
        }
        return eventFPVFrequency;
    }

    /// <summary>
    /// Retrieves the event number color associated with the specified unique identifier.
    /// </summary>
    /// <param name="eventNumberColorLID">The unique identifier of the event number color to retrieve.</param>
    /// <returns>The <see cref="EventNumberColor"/> object that matches the specified identifier, or <see langword="null"/> if
    /// no matching event number color is found.</returns>
    public EventNumberColor? GetEventNumberColor(long eventNumberColorLID)
    {
        EventNumberColor? eventNumberColor;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            eventNumberColor = context.EventNumberColors
                                     .AsNoTracking()
                                     .Where(eventNumberColors => eventNumberColors.LID == eventNumberColorLID)
                                     .FirstOrDefault();
        }
        return eventNumberColor;
    }


    /// <summary>
    /// Retrieves the main race class setting for an event, identified by its unique identifier.
    /// </summary>
    /// <remarks>This method queries the database using a read-only context. If no matching setting is found,
    /// the method returns <see langword="null"/>. Multiple calls with the same identifier may return different results
    /// if the underlying data changes between calls.</remarks>
    /// <param name="eventRaceClassMainSettingLID">The unique identifier of the event race class main setting to retrieve.</param>
    /// <returns>The <see cref="EventRaceClassMainSetting"/> object corresponding to the specified identifier, or <see
    /// langword="null"/> if no matching setting is found.</returns>
    public EventRaceClassMainSetting? GetEventRaceClassMainSetting(long eventRaceClassMainSettingLID)
    {
        EventRaceClassMainSetting? eventRaceClassMainSetting;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            eventRaceClassMainSetting = context.EventRaceClassMainSettings
                                               .AsNoTracking()
                                               .Where(eventRaceClassMainSettings => eventRaceClassMainSettings.LID == eventRaceClassMainSettingLID)
                                               .FirstOrDefault();
        }
        return eventRaceClassMainSetting;
    }

    /// <summary>
    /// Retrieves the event race class setting associated with the specified unique identifier.
    /// </summary>
    /// <remarks>This method queries the database using a read-only context and returns the event race class
    /// setting if found. The result is not tracked by the context and will not reflect changes made to the database
    /// after the query is executed.</remarks>
    /// <param name="eventRaceClassSettingLID">The unique identifier of the event race class setting to retrieve.</param>
    /// <returns>An <see cref="EventRaceClassSetting"/> object representing the event race class setting with the specified
    /// identifier, or <see langword="null"/> if no matching setting is found.</returns>
    public EventRaceClassSetting? GetEventRaceClassSetting(long eventRaceClassSettingLID)
    {
        EventRaceClassSetting? eventRaceClassSetting;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            eventRaceClassSetting = context.EventRaceClassSettings
                                           .AsNoTracking()
                                           .Where(eventRaceClassSettings => eventRaceClassSettings.LID == eventRaceClassSettingLID)
                                           .FirstOrDefault();
        }
        return eventRaceClassSetting;
    }

    /// <summary>
    /// Retrieves the split setting configuration for a specific event race class by its unique identifier.
    /// </summary>
    /// <remarks>This method queries the database using a read-only context. If no split setting matches the
    /// specified identifier,  the method returns <see langword="null"/>.</remarks>
    /// <param name="eventRaceClassSplitSettingLID">The unique identifier of the event race class split setting to retrieve.</param>
    /// <returns>The <see cref="EventRaceClassSplitSetting"/> configuration associated with the specified identifier, or <see
    /// langword="null"/> if no matching setting is found.</returns>
    public EventRaceClassSplitSetting? GetEventRaceClassSplitSetting(long eventRaceClassSplitSettingLID)
    {
        EventRaceClassSplitSetting? eventRaceClassSplitSetting;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            eventRaceClassSplitSetting = context.EventRaceClassSplitSettings
                                                .AsNoTracking()
                                                .Where(eventRaceClassSplitSettings => eventRaceClassSplitSettings.LID == eventRaceClassSplitSettingLID)
                                                .FirstOrDefault();
        }
        return eventRaceClassSplitSetting;
    }


    /// <summary>
    /// Retrieves the event registration record associated with the specified unique identifier.
    /// </summary>
    /// <param name="eventRegistrationLID">The unique identifier of the event registration to retrieve.</param>
    /// <returns>The <see cref="EventRegistration"/> object that matches the specified identifier, or <see langword="null"/> if
    /// no matching registration is found.</returns>
    public EventRegistration? GetEventRegistration(long eventRegistrationLID)
    {
        EventRegistration? eventRegistration;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            eventRegistration = context.EventRegistrations
                                       .AsNoTracking()
                                       .Where(eventRegistrations => eventRegistrations.LID == eventRegistrationLID)
                                       .FirstOrDefault();
        }
        return eventRegistration;
    }


    /// <summary>
    /// Retrieves the event timetable associated with the specified unique identifier.
    /// </summary>
    /// <param name="eventTimeTableLID">The unique identifier of the event timetable to retrieve.</param>
    /// <returns>The <see cref="EventTimeTable"/> object that matches the specified identifier, or <see langword="null"/> if
    /// no matching timetable is found.</returns>
    public EventTimeTable? GetEventTimeTable(long eventTimeTableLID)
    {
        EventTimeTable? eventTimeTable;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            eventTimeTable = context.EventTimeTables
                                    .AsNoTracking()
                                    .Where(eventTimeTables => eventTimeTables.LID == eventTimeTableLID)
                                    .FirstOrDefault();
        }
        return eventTimeTable;
    }

    /// <summary>
    /// Retrieves the detailed information for a specific event time table entry by its unique identifier.
    /// </summary>
    /// <remarks>This method queries the database using a read-only context. If no matching entry is found,
    /// the method returns <see langword="null"/>.</remarks>
    /// <param name="eventTimeTableDetailedItemLID">The unique identifier of the event time table detailed item to retrieve.</param>
    /// <returns>The <see cref="EventTimeTableDetailedItem"/> object corresponding to the specified identifier, or <see
    /// langword="null"/> if no matching item is found.</returns>
    public EventTimeTableDetailedItem? GetEventTimeTableDetailedItem(long eventTimeTableDetailedItemLID)
    {
        EventTimeTableDetailedItem? eventTimeTableDetailedItem;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            eventTimeTableDetailedItem = context.EventTimeTableDetailedItems
                                               .AsNoTracking()
                                               .Where(eventTimeTableDetailedItems => eventTimeTableDetailedItems.LID == eventTimeTableDetailedItemLID)
                                               .FirstOrDefault();
        }
        return eventTimeTableDetailedItem;
    }


    /// <summary>
    /// Retrieves the FPV frequency associated with the specified unique identifier.
    /// </summary>
    /// <param name="fpvFrequencyID">The unique identifier of the FPV frequency to retrieve.</param>
    /// <returns>The <see cref="FPVFrequency"/> object that matches the specified identifier, or <see langword="null"/> if no
    /// matching FPV frequency is found.</returns>
    public FPVFrequency? GetFPVFrequency(long fpvFrequencyID)
    {
        FPVFrequency? fpvFrequency;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            // The lookup is by ID, not LID, like GetAccount.
            fpvFrequency = context.FPVFrequencies
                                  .AsNoTracking()
                                  .Where(fpvFrequencies => fpvFrequencies.ID == fpvFrequencyID)
                                  .FirstOrDefault();
        }
        return fpvFrequency;
    }

    /// <summary>
    /// Retrieves the passing record with the specified unique identifier.
    /// </summary>
    /// <param name="passingRecordLID">The unique identifier of the passing record to retrieve.</param>
    /// <returns>The <see cref="PassingRecord"/> instance that matches the specified identifier, or <see langword="null"/> if no
    /// matching record is found.</returns>
    public PassingRecord? GetPassingRecord(long passingRecordLID)
    {
        PassingRecord? passingRecord;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            passingRecord = context.PassingRecords
                                   .AsNoTracking()
                                   .Where(passingRecords => passingRecords.LID == passingRecordLID)
                                   .FirstOrDefault();
        }
        return passingRecord;
    }


    /// <summary>
    /// Retrieves the practice camera switch setting associated with the specified unique identifier.
    /// </summary>
    /// <param name="practiceCameraSwitchSettingLID">The unique identifier of the practice camera switch setting to retrieve.</param>
    /// <returns>The <see cref="PracticeCameraSwitchSetting"/> object that matches the specified identifier, or <see
    /// langword="null"/> if no matching setting is found.</returns>
    public PracticeCameraSwitchSetting? GetPracticeCameraSwitchSetting(long practiceCameraSwitchSettingLID)
    {
        PracticeCameraSwitchSetting? practiceCameraSwitchSetting;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            // SingleOrDefault throws InvalidOperationException if more than one row has this LID.
            // The FirstOrDefault lookups in this class return one row silently instead.
            practiceCameraSwitchSetting = context.PracticeCameraSwitchSettings
                                                 .AsNoTracking()
                                                 .Where(practiceCameraSwitchSettings => practiceCameraSwitchSettings.LID == practiceCameraSwitchSettingLID)
                                                 .SingleOrDefault();
        }
        // This is null when no row matches.
        return practiceCameraSwitchSetting;
    }

    /// <summary>
    /// Retrieves the practice joker lane with the specified unique identifier.
    /// </summary>
    /// <param name="practiceJokerLaneLID">The unique identifier of the practice joker lane to retrieve.</param>
    /// <returns>The <see cref="PracticeJokerLane"/> object that matches the specified identifier, or <see langword="null"/> if
    /// no matching practice joker lane is found.</returns>
    public PracticeJokerLane? GetPracticeJokerLane(long practiceJokerLaneLID)
    {
        PracticeJokerLane? practiceJokerLane;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            practiceJokerLane = context.PracticeJokerLanes
                                       .AsNoTracking()
                                       .Where(practiceJokerLanes => practiceJokerLanes.LID == practiceJokerLaneLID)
                                       .FirstOrDefault();
        }
        return practiceJokerLane;
    }

    /// <summary>
    /// Retrieves the practice lap with the specified unique identifier.
    /// </summary>
    /// <param name="practiceLapLID">The unique identifier of the practice lap to retrieve.</param>
    /// <returns>The <see cref="PracticeLap"/> object that matches the specified identifier, or <see langword="null"/> if no
    /// matching practice lap is found.</returns>
    public PracticeLap? GetPracticeLap(long practiceLapLID)
    {
        PracticeLap? practiceLap;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            practiceLap = context.PracticeLaps
                                 .AsNoTracking()
                                 .Where(practiceLaps => practiceLaps.LID == practiceLapLID)
                                 .FirstOrDefault();
        }
        return practiceLap;
    }


    /// <summary>
    /// Retrieves the practice pit stop record with the specified unique identifier.
    /// </summary>
    /// <param name="practicePitStopLID">The unique identifier of the practice pit stop to retrieve.</param>
    /// <returns>The <see cref="PracticePitStop"/> record that matches the specified identifier, or <see langword="null"/> if no
    /// matching record is found.</returns>
    public PracticePitStop? GetPracticePitStop(long practicePitStopLID)
    {
        PracticePitStop? practicePitStop;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            practicePitStop = context.PracticePitStops
                                     .AsNoTracking()
                                     .Where(practicePitStops => practicePitStops.LID == practicePitStopLID)
                                     .FirstOrDefault();
        }
        return practicePitStop;
    }

    /// <summary>
    /// Retrieves the practice sector with the specified unique identifier.
    /// </summary>
    /// <param name="practiceSectorLID">The unique identifier of the practice sector to retrieve.</param>
    /// <returns>The <see cref="PracticeSector"/> object that matches the specified identifier, or <see langword="null"/> if no
    /// matching practice sector is found.</returns>
    public PracticeSector? GetPracticeSector(long practiceSectorLID)
    {
        PracticeSector? practiceSector;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            practiceSector = context.PracticeSectors
                                   .AsNoTracking()
                                   .Where(practiceSectors => practiceSectors.LID == practiceSectorLID)
                                   .FirstOrDefault();
        }
        return practiceSector;
    }

    /// <summary>
    /// Retrieves a practice session by its unique identifier.
    /// </summary>
    /// <param name="practiceSessionLID">The unique identifier of the practice session to retrieve.</param>
    /// <returns>The <see cref="PracticeSession"/> object that matches the specified identifier, or <see langword="null"/> if no
    /// matching session is found.</returns>
    public PracticeSession? GetPracticeSession(long practiceSessionLID)
    {
        PracticeSession? practiceSession;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            practiceSession = context.PracticeSessions
                                     .AsNoTracking()
                                     .Where(practiceSessions => practiceSessions.LID == practiceSessionLID)
                                     .FirstOrDefault();
        }
        return practiceSession;
    }


    /// <summary>
    /// Retrieves the practice speed trap data associated with the specified unique identifier.
    /// </summary>
    /// <param name="practiceSpeedTrapLID">The unique identifier of the practice speed trap to retrieve.</param>
    /// <returns>The <see cref="PracticeSpeedTrap"/> object that corresponds to the specified identifier,  or <see
    /// langword="null"/> if no matching practice speed trap is found.</returns>
    public PracticeSpeedTrap? GetPracticeSpeedTrap(long practiceSpeedTrapLID)
    {
        PracticeSpeedTrap? practiceSpeedTrap;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            practiceSpeedTrap = context.PracticeSpeedTraps
                                      .AsNoTracking()
                                      .Where(practiceSpeedTraps => practiceSpeedTraps.LID == practiceSpeedTrapLID)
                                      .FirstOrDefault();
        }
        return practiceSpeedTrap;
    }


    /// <summary>
    /// Retrieves the race associated with the specified unique identifier.
    /// </summary>
    /// <param name="raceLID">The unique identifier of the race to retrieve.</param>
    /// <returns>The <see cref="Race"/> object that matches the specified identifier, or <see langword="null"/> if no matching
    /// race is found.</returns>
    public Race? GetRace(long raceLID)
    {
        Race? race;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            race = context.Races
                          .AsNoTracking()
                          .Where(races => races.LID == raceLID)
                          .FirstOrDefault();
        }
        return race;
    }

    /// <summary>
    /// Retrieves the race adjustment associated with the specified unique identifier.
    /// </summary>
    /// <param name="raceAdjustmentLID">The unique identifier of the race adjustment to retrieve.</param>
    /// <returns>The <see cref="RaceAdjustment"/> object that matches the specified identifier, or <see langword="null"/> if no
    /// matching race adjustment is found.</returns>
    public RaceAdjustment? GetRaceAdjustment(long raceAdjustmentLID)
    {
        RaceAdjustment? raceAdjustment;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            raceAdjustment = context.RaceAdjustments
                                    .AsNoTracking()
                                    .Where(raceAdjustments => raceAdjustments.LID == raceAdjustmentLID)
                                    .FirstOrDefault();
        }
        return raceAdjustment;
    }


    /// <summary>
    /// Retrieves the race camera switch setting associated with the specified unique identifier.
    /// </summary>
    /// <param name="raceCameraSwitchSettingLID">The unique identifier of the race camera switch setting to retrieve.</param>
    /// <returns>The <see cref="RaceCameraSwitchSetting"/> object that matches the specified identifier, or <see langword="null"/>
    /// if no matching setting is found.</returns>
    public RaceCameraSwitchSetting? RacePracticeCameraSwitchSetting(long raceCameraSwitchSettingLID)
    {
        RaceCameraSwitchSetting? raceCameraSwitchSetting;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            // SingleOrDefault throws InvalidOperationException when two or more rows share the
            // LID, and returns null when there are none.
            raceCameraSwitchSetting = context.RaceCameraSwitchSettings
                                             .AsNoTracking()
                                             .Where(raceCameraSwitchSettings => raceCameraSwitchSettings.LID == raceCameraSwitchSettingLID)
                                             .SingleOrDefault();
        }
        return raceCameraSwitchSetting;
    }

    /// <summary>
    /// Retrieves the race class information for a specific race class by its unique identifier.
    /// </summary>
    /// <remarks>This method queries the database using a read-only context. If no class matches the specified
    /// identifier, the method returns <see langword="null"/>.</remarks>
    /// <param name="raceClassLID">The unique identifier of the race class to retrieve.</param>
    /// <returns>The <see cref="RaceClass"/> object corresponding to the specified identifier, or <see langword="null"/> if no
    /// matching race class is found.</returns>
    public RaceClass? GetRaceClass(long raceClassLID)
    {
        RaceClass? raceClass;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            raceClass = context.RaceClasses
                               .AsNoTracking()
                               .Where(raceClasses => raceClasses.LID == raceClassLID)
                               .FirstOrDefault();
        }
        return raceClass;
    }

    /// <summary>
    /// Retrieves the default race class settings associated with the specified unique identifier.
    /// </summary>
    /// <param name="raceClassDefaultSettingLID">The unique long identifier of the race class default setting to retrieve.</param>
    /// <returns>The <see cref="RaceClassDefaultSetting"/> object that matches the specified identifier, or <see langword="null"/>
    /// if no matching setting is found.</returns>
    public RaceClassDefaultSetting? GetRaceClassDefaultSetting(long raceClassDefaultSettingLID)
    {
        RaceClassDefaultSetting? raceClassDefaultSetting;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            raceClassDefaultSetting = context.RaceClassDefaultSettings
                                            .AsNoTracking()
                                            .Where(raceClassDefaultSettings => raceClassDefaultSettings.LID == raceClassDefaultSettingLID)
                                            .FirstOrDefault();
        }
        return raceClassDefaultSetting;
    }

    /// <summary>
    /// Retrieves the default split setting configuration for a race class by its unique identifier.
    /// </summary>
    /// <remarks>This method queries the database context using a read-only context. If no matching setting is
    /// found,  the method returns <see langword="null"/>.</remarks>
    /// <param name="raceClassDefaultSplitSettingLID">The unique long identifier of the race class default split setting to retrieve.</param>
    /// <returns>The <see cref="RaceClassDefaultSplitSetting"/> object corresponding to the specified identifier,  or <see
    /// langword="null"/> if no matching setting is found.</returns>
    public RaceClassDefaultSplitSetting? GetRaceClassDefaultSplitSetting(long raceClassDefaultSplitSettingLID)
    {
        RaceClassDefaultSplitSetting? raceClassDefaultSplitSetting;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            raceClassDefaultSplitSetting = context.RaceClassDefaultSplitSettings
                                                 .AsNoTracking()
                                                 .Where(raceClassDefaultSplitSettings => raceClassDefaultSplitSettings.LID == raceClassDefaultSplitSettingLID)
                                                 .FirstOrDefault();
        }
        return raceClassDefaultSplitSetting;
    }


    /// <summary>
    /// Retrieves the race joker lane configuration associated with the specified unique identifier.
    /// </summary>
    /// <param name="raceJokerLaneLID">The unique identifier of the race joker lane to retrieve.</param>
    /// <returns>The <see cref="RaceJokerLane"/> object that matches the specified identifier, or <see langword="null"/> if no
    /// matching race joker lane is found.</returns>
    public RaceJokerLane? GetRaceJokerLane(long raceJokerLaneLID)
    {
        RaceJokerLane? raceJokerLane;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            raceJokerLane = context.RaceJokerLanes
                                   .AsNoTracking()
                                   .Where(raceJokerLanes => raceJokerLanes.LID == raceJokerLaneLID)
                                   .FirstOrDefault();
        }
        return raceJokerLane;
    }

    /// <summary>
    /// Retrieves the race lap associated with the specified unique identifier.
    /// </summary>
    /// <param name="raceLapLID">The unique identifier of the race lap to retrieve.</param>
    /// <returns>The <see cref="RaceLap"/> object that matches the specified identifier, or <see langword="null"/> if no matching
    /// race lap is found.</returns>
    public RaceLap? GetRaceLap(long raceLapLID)
    {
        RaceLap? raceLap;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            raceLap = context.RaceLaps
                             .AsNoTracking()
                             .Where(raceLaps => raceLaps.LID == raceLapLID)
                             .FirstOrDefault();
        }
        return raceLap;
    }


    /// <summary>
    /// Retrieves the race pit stop record associated with the specified unique identifier.
    /// </summary>
    /// <param name="racePitStopLID">The unique identifier of the race pit stop to retrieve.</param>
    /// <returns>The <see cref="RacePitStop"/> record that matches the specified identifier, or <see langword="null"/> if no
    /// matching record is found.</returns>
    public RacePitStop? GetRacePitStop(long racePitStopLID)
    {
        RacePitStop? racePitStop;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            racePitStop = context.RacePitStops
                                 .AsNoTracking()
                                 .Where(racePitStops => racePitStops.LID == racePitStopLID)
                                 .FirstOrDefault();
        }
        return racePitStop;
    }


    /// <summary>
    /// Retrieves the race sector associated with the specified unique identifier.
    /// </summary>
    /// <param name="raceSectorLID">The unique identifier of the race sector to retrieve.</param>
    /// <returns>The <see cref="RaceSector"/> object that matches the specified identifier, or <see langword="null"/> if no
    /// matching race sector is found.</returns>
    public RaceSector? GetRaceSector(long raceSectorLID)
    {
        RaceSector? raceSector;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            raceSector = context.RaceSectors
                               .AsNoTracking()
                               .Where(raceSectors => raceSectors.LID == raceSectorLID)
                               .FirstOrDefault();
        }
        return raceSector;
    }


    /// <summary>
    /// Retrieves the race segment associated with the specified unique identifier.
    /// </summary>
    /// <param name="raceSegmentLID">The unique identifier of the race segment to retrieve.</param>
    /// <returns>The <see cref="RaceSegment"/> object that corresponds to the specified identifier, or <see langword="null"/> if
    /// no matching race segment is found.</returns>
    public RaceSegment? GetRaceSegment(long raceSegmentLID)
    {
        RaceSegment? raceSegment;
        using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
        {
            raceSegment = context.RaceSegments
                                .AsNoTracking()
                                .Where(raceSegments => raceSegments.LID == raceSegmentLID)
                                .FirstOrDefault();
        }
        return raceSegment;
    }
}
