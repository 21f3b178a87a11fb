/*
 * Static helpers that go through ScoringEngineGlobal.DataManager to manage transponder records and
 * to match a transponder read to a driver. The three bulk-update methods share one pattern: fetch
 * the matching records, change one field on each, pass each record to an update call with the same
 * database context, then call SaveChanges once so that all changes are committed together.
 * FindDriverInformationByTransponder tries several lookups in a fixed order and returns the first
 * match. BreakNumberIntoDigits only formats text and touches no data.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.ViewModel.Helpers;

public static class TransponderHelper
{
    /// <summary>
    /// Clears IsPrimary on every transponder of the given type that is linked to this driver and
    /// class. When nothing matches, it returns before any context is created.
    /// </summary>
    public static void SetAllDriverRaceClassTranspondersToNotBePrimary(long driverLID, long raceClassLID, TransponderType transponderType)
    {
        List<DriverRaceClassTransponder> driverRaceClassTransponders = ScoringEngineGlobal.DataManager.GetDriverRaceClassTranspondersByDriverLIDRaceClassLIDType(driverLID, raceClassLID, transponderType);
        if (driverRaceClassTransponders.Count == 0) { return; }

        using ScoringEngineDbContext dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext();
        foreach (DriverRaceClassTransponder driverRaceClassTransponder in driverRaceClassTransponders)
        {
            driverRaceClassTransponder.IsPrimary = false;
            ScoringEngineGlobal.DataManager.UpdateDriverRaceClassTransponder(driverRaceClassTransponder, dbContext);
        }

        // Nothing is written until this call, so a failure during the loop leaves every record in
        // the database unchanged.
        dbContext.SaveChanges();
    }

    /// <summary>
    /// Uses the same fetch, update and save-once pattern as the method above, but clears InUse on
    /// the driver's rentals for one event.
    /// </summary>
    public static void SetAllEventDriverRaceClassTransponderRentalsToNotBeInUse(long eventLID, long driverLID, long raceClassLID, TransponderType transponderType)
    {
        List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals = ScoringEngineGlobal.DataManager.GetEventDriverRaceClassTransponderRentalsByEventLIDDriverLIDRaceClassLIDType(eventLID, driverLID, raceClassLID, transponderType);
        if (eventDriverRaceClassTransponderRentals.Count == 0) { return; }

        using ScoringEngineDbContext dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext();
        foreach (EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRental in eventDriverRaceClassTransponderRentals)
        {
            eventDriverRaceClassTransponderRental.InUse = false;
            ScoringEngineGlobal.DataManager.UpdateEventDriverRaceClassTransponderRental(eventDriverRaceClassTransponderRental, dbContext);
        }

        dbContext.SaveChanges();
    }

    /// <summary>
    /// Clears the colour, number and transponder number of the rental on every race entry in the
    /// event. Unlike the two methods above, it has no empty check, so a context is created and
    /// saved even when the event has no entries.
    /// </summary>
    public static void DeleteAllEventTransponderRentalsPerRace(long eventLID)
    {
        List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByEventLID(eventLID);
        using ScoringEngineDbContext dbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext();
        foreach (RaceEntry raceEntry in raceEntries)
        {
            raceEntry.TransponderRentalColor = null;
            raceEntry.TransponderRentalNumber = null;
            raceEntry.TransponderRentalTransponderNumber = null;
            ScoringEngineGlobal.DataManager.UpdateRaceEntry(raceEntry, dbContext);
        }

        dbContext.SaveChanges();
    }

    /// <summary>
    /// Returns all nulls when the type, number or car ID is missing, even if an event is given.
    /// With an event, the lookups run in this order: the registration found through a rental, then
    /// the most recent race use, then a direct match on type, number and car. After those come two
    /// event-independent transponder associations. The first non-null result wins.
    /// </summary>
    public static (EventRegistration? EventRegistration, DriverMembership? DriverMembership, Driver? Driver, RaceClass? RaceClass) FindDriverInformationByTransponder(long? eventLID, TransponderType? transponderType, long? transponderNumber, long? carID, long? raceClassLID = null)
    {
        if (transponderType == null || transponderNumber == null || carID == null)
        {
            return (null, null, null, null);
        }

        DriverRaceClassTransponder? preferredTransponderAssociation;
        if (eventLID != null)
        {
            EventRegistration? eventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistrationByEventDriverRaceClassTransponderRentalTypeTransponderNumber((long)eventLID, (TransponderType)transponderType, (long)transponderNumber);

            if (eventRegistration != null)
            {
                DriverMembership? driverMembership = ScoringEngineGlobal.DataManager.GetDriverMembershipByDriverLID(eventRegistration.DriverLID);
                Driver? driver = ScoringEngineGlobal.DataManager.GetDriver(eventRegistration.DriverLID);
                RaceClass? raceClass = ScoringEngineGlobal.DataManager.GetRaceClass(eventRegistration.RaceClassLID);

                return (eventRegistration, driverMembership, driver, raceClass);
            }

            // This is reached only when no rental matched. It narrows the search by car ID and,
            // when one is supplied, by race class.
            eventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistrationByMostRecentEventRaceTransponderUsed((long)eventLID, (TransponderType)transponderType, (long)transponderNumber, (long)carID, raceClassLID);

            if (eventRegistration != null)
            {
                DriverMembership? driverMembership = ScoringEngineGlobal.DataManager.GetDriverMembershipByDriverLID(eventRegistration.DriverLID);
                Driver? driver = ScoringEngineGlobal.DataManager.GetDriver(eventRegistration.DriverLID);
                RaceClass? raceClass = ScoringEngineGlobal.DataManager.GetRaceClass(eventRegistration.RaceClassLID);

                return (eventRegistration, driverMembership, driver, raceClass);
            }
        }

        // This tests the same condition as the block above, so it runs only after both the rental
        // lookup and the most-recent-use lookup found nothing.
        if (eventLID != null)
        {
            EventRegistration? eventRegistration = ScoringEngineGlobal.DataManager.GetEventRegistrationByEventLIDTypeTransponderNumberCarID((long)eventLID, (TransponderType)transponderType, (long)transponderNumber, (long)carID, raceClassLID);

            if (eventRegistration != null)
            {
                DriverMembership? driverMembership1 = ScoringEngineGlobal.DataManager.GetDriverMembershipByDriverLID(eventRegistration.DriverLID);
                Driver? driver1 = ScoringEngineGlobal.DataManager.GetDriver(eventRegistration.DriverLID);
                RaceClass? raceClass1 = ScoringEngineGlobal.DataManager.GetRaceClass(eventRegistration.RaceClassLID);

                return (eventRegistration, driverMembership1, driver1, raceClass1);
            }
        }

        // This is reached when no event was given or all three event lookups failed. An
        // association from the most recent race use is preferred, and the most recently created
        // association is used only when there is no such race use.
        preferredTransponderAssociation = ScoringEngineGlobal.DataManager.GetDriverRaceClassTransponderByTypeMostRecentRaceTransponderUsed((long)transponderNumber, (long)carID, raceClassLID, (TransponderType)transponderType);
        if (preferredTransponderAssociation == null) { preferredTransponderAssociation = ScoringEngineGlobal.DataManager.GetDriverRaceClassTransponderByTypeMostRecentCreated((long)transponderNumber, (long)carID, raceClassLID, (TransponderType)transponderType); }

        if (preferredTransponderAssociation != null)
        {
            DriverMembership? driverMembership2 = ScoringEngineGlobal.DataManager.GetDriverMembershipByDriverLID(preferredTransponderAssociation.DriverLID);
            Driver? driver2 = ScoringEngineGlobal.DataManager.GetDriver(preferredTransponderAssociation.DriverLID);
            RaceClass? raceClass2 = ScoringEngineGlobal.DataManager.GetRaceClass(preferredTransponderAssociation.RaceClassLID);

            // The registration is null here because a driver-class association is not tied to any
            // event, so callers must handle a driver without a registration.
            return (null, driverMembership2, driver2, raceClass2);
        }

        return (null, null, null, null);
    }

    /// <summary>
    /// Puts a space after every character, including the last. For example, "42" becomes "4 2 ",
    /// and both null and an empty string give an empty string.
    /// </summary>
    public static string BreakNumberIntoDigits(string? number)
    {
        if (number == null) { return string.Empty; }

        string output = string.Empty;

        foreach (char numberChar in number.ToCharArray())
        {
            output += numberChar + " ";
        }

        return output;
    }
}
