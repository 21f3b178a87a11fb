/*
 * Reads drivers and their per-driver records (profiles, memberships, per-race-class car
 * information and transponders) from the scoring-engine database for DataManager. Each method
 * opens its own context through CreateScoringEngineDBContext, runs one query with change tracking
 * off, and disposes the context before returning, so calls share no state and can be made in any
 * order. The entities come back detached, and nothing here saves them. Lookups keyed by an event
 * registration join EventRegistrations to the target table, on DriverLID alone or on the DriverLID
 * and RaceClassLID pair.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        #region "EventRegistration"
        /// <summary>
        /// Finds the driver behind one event registration through an inner join of Drivers to
        /// EventRegistrations on the driver's LID. It returns null when no registration has that
        /// LID or when the registration points at no existing driver.
        /// </summary>
        public Driver GetDriverByEventRegistration(Int64 eventRegistrationLID)
        {
            Driver driver = new Driver();

            // The context lives only for this query. AsNoTracking means the returned driver is not
            // attached to it, so reading it after disposal needs no open context.
            using (ScoringEngineDbContext contextSE = CreateScoringEngineDBContext())
            {
                driver = contextSE.Drivers
                .AsNoTracking()
                .Join(contextSE.EventRegistrations.AsNoTracking(), drivers => drivers.LID, eventRegistrations => eventRegistrations.DriverLID,
                (drivers, eventRegistrations) => new { drivers, eventRegistrations })
                .Where(named => named.eventRegistrations.LID == eventRegistrationLID)
                .Select(named => named.drivers)
                .FirstOrDefault();
            }

            // FirstOrDefault replaces the object created above, so the caller gets either the
            // matched row or null, never an empty Driver.
            return driver;
        }

        /// <summary>
        /// The list becomes an SQL IN filter on LID, so an empty list yields an empty result. Each
        /// driver appears at most once, because the filter does not join, and LIDs with no row are
        /// simply absent.
        /// </summary>
        public List<Driver> GetDriversByDriverLIDList(List<Int64> driverLIDs)
        {
            List<Driver> driver = new List<Driver>();

            using (ScoringEngineDbContext contextSE = CreateScoringEngineDBContext())
            {
                driver = contextSE.Drivers
                .AsNoTracking()
                .Where(drivers => driverLIDs.Contains(drivers.LID))
                .ToList();
            }

            return driver;
        }

        /// <summary>
        /// Registration LIDs map to drivers through an inner join on DriverLID. Nothing removes
        /// duplicates, so if registrations 5 and 6 both belong to driver 10, driver 10 appears
        /// twice in the result. Registrations whose driver row is missing drop out.
        /// </summary>
        public List<Driver> GetDriversByEventRegistrationLIDList(List<Int64> eventRegistrationLIDs)
        {
            List<Driver> driver = new List<Driver>();

            using (ScoringEngineDbContext contextSE = CreateScoringEngineDBContext())
            {
                driver = contextSE.EventRegistrations
                .AsNoTracking()
                .Join(contextSE.Drivers.AsNoTracking(), eventRegistrations => eventRegistrations.DriverLID, drivers => drivers.LID,
                (eventRegistrations, drivers) => new { eventRegistrations, drivers })
                .Where(named => eventRegistrationLIDs.Contains(named.eventRegistrations.LID))
                .Select(named => named.drivers)
                .ToList();
            }

            return driver;
        }

        #endregion

        #region "DriverProfile"

        /// <summary>
        /// Returns the first profile whose DriverLID matches, or null if none does. With no
        /// ordering, the row chosen when a driver has several profiles is up to the database.
        /// </summary>
        public DriverProfile GetDriverProfileByDriverLID(Int64 driverLID)
        {
            DriverProfile driverProfile = new DriverProfile();

            using (ScoringEngineDbContext contextSE = CreateScoringEngineDBContext())
            {
                driverProfile = contextSE.DriverProfiles
                .AsNoTracking()
                .Where(driverProfiles => driverProfiles.DriverLID == driverLID)
                .FirstOrDefault();
            }

            return driverProfile;
        }

        /// <summary>
        /// Loads every profile row into memory. The Select is an identity projection and does not
        /// change the result.
        /// </summary>
        public List<DriverProfile> GetDriverProfiles()
        {
            List<DriverProfile> driverProfiles = new List<DriverProfile>();

            using (ScoringEngineDbContext contextSE = CreateScoringEngineDBContext())
            {
                driverProfiles = contextSE.DriverProfiles
                .AsNoTracking()
                .Select(driverProfiles => driverProfiles)
                .ToList();
            }

            return driverProfiles;
        }

        /// <summary>
        /// Filters profiles by an IN list on DriverLID. A driver with several profiles contributes
        /// all of them, and an empty list returns nothing.
        /// </summary>
        public List<DriverProfile> GetDriverProfilesByDriverLIDList(List<Int64> driverLIDs)
        {
            List<DriverProfile> driverProfiles = new List<DriverProfile>();

            using (ScoringEngineDbContext contextSE = CreateScoringEngineDBContext())
            {
                driverProfiles = contextSE.DriverProfiles
                .AsNoTracking()
                .Where(driverProfiles => driverLIDs.Contains(driverProfiles.DriverLID))
                .ToList();
            }

            return driverProfiles;
        }

        #endregion

        #region "DriverMembership"

        /// <summary>
        /// Same pattern as the profile lookup: the first membership for the driver, or null. With
        /// no ordering, which row wins among several is up to the database.
        /// </summary>
        public DriverMembership GetDriverMembershipByDriverLID(Int64 driverLID)
        {
            DriverMembership driverMembership = new DriverMembership();

            using (ScoringEngineDbContext contextSE = CreateScoringEngineDBContext())
            {
                driverMembership = contextSE.DriverMemberships
                .AsNoTracking()
                .Where(driverMemberships => driverMemberships.DriverLID == driverLID)
                .FirstOrDefault();
            }

            return driverMembership;
        }

        /// <summary>
        /// Loads every membership row, with no filter or ordering.
        /// </summary>
        public List<DriverMembership> GetDriverMemberships()
        {
            List<DriverMembership> driverMemberships = new List<DriverMembership>();

            using (ScoringEngineDbContext contextSE = CreateScoringEngineDBContext())
            {
                driverMemberships = contextSE.DriverMemberships
                .AsNoTracking()
                .Select(driverMemberships => driverMemberships)
                .ToList();
            }

            return driverMemberships;
        }

        /// <summary>
        /// Returns every membership whose DriverLID is in the list, so the result can hold more
        /// rows than the list has entries.
        /// </summary>
        public List<DriverMembership> GetDriverMembershipsByDriverLIDList(List<Int64> driverLIDList)
        {
            List<DriverMembership> driverMemberships = new List<DriverMembership>();

            using (ScoringEngineDbContext contextSE = CreateScoringEngineDBContext())
            {
                driverMemberships = contextSE.DriverMemberships
                .AsNoTracking()
                .Where(driverMemberships => driverLIDList.Contains(driverMemberships.DriverLID))
                .ToList();
            }

            return driverMemberships;
        }

        #endregion


        #region "DriverRaceClassCarInformation"

        /// <summary>
        /// Car information is keyed by the driver and race class together. Both must match, and the
        /// method returns null if no row has that pair.
        /// </summary>
        public DriverRaceClassCarInformation GetDriverRaceClassCarInformation(Int64 driverLID, Int64 raceClassLID)
        {
            DriverRaceClassCarInformation driverRaceClassCarInformation = new DriverRaceClassCarInformation();

            using (ScoringEngineDbContext contextSE = CreateScoringEngineDBContext())
            {
                driverRaceClassCarInformation = contextSE.DriverRaceClassCarInformations
                .AsNoTracking()
                .Where(driverRaceClassCarInformations => driverRaceClassCarInformations.DriverLID == driverLID && driverRaceClassCarInformations.RaceClassLID == raceClassLID)
                .FirstOrDefault();
            }

            return driverRaceClassCarInformation;
        }

        /// <summary>
        /// Joins on the anonymous pair of DriverLID and RaceClassLID. The join works only because
        /// both sides build properties with the same names and types. For example, registration 7
        /// with DriverLID 3 and RaceClassLID 2 yields the car-information row for driver 3 in class
        /// 2, or null if that pair has no row.
        /// </summary>
        public DriverRaceClassCarInformation GetDriverRaceClassCarInformationByEventRegistrationLID(Int64 eventRegistrationLID)
        {
            DriverRaceClassCarInformation driverRaceClassCarInformation = new DriverRaceClassCarInformation();

            using (ScoringEngineDbContext contextSE = CreateScoringEngineDBContext())
            {
                driverRaceClassCarInformation = contextSE.EventRegistrations
                .AsNoTracking()
                .Join(contextSE.DriverRaceClassCarInformations.AsNoTracking(), eventRegistrations => new {eventRegistrations.DriverLID, eventRegistrations.RaceClassLID }, 
                driverRaceClassCarInformations => new { driverRaceClassCarInformations.DriverLID, driverRaceClassCarInformations.RaceClassLID },
                (eventRegistrations, driverRaceClassCarInformations) => new { eventRegistrations, driverRaceClassCarInformations })
                .Where(named => named.eventRegistrations.LID == eventRegistrationLID)
                .Select(named => named.driverRaceClassCarInformations)
                .FirstOrDefault();
            }

            return driverRaceClassCarInformation;
        }

        /// <summary>
        /// Loads every car-information row without filtering.
        /// </summary>
        public List<DriverRaceClassCarInformation> GetDriverRaceClassCarInformations()
        {
            List<DriverRaceClassCarInformation> driverRaceClassCarInformations = new List<DriverRaceClassCarInformation>();

            using (ScoringEngineDbContext contextSE = CreateScoringEngineDBContext())
            {
                driverRaceClassCarInformations = contextSE.DriverRaceClassCarInformations
                .AsNoTracking()
                .Select(driverRaceClassCarInformations => driverRaceClassCarInformations)
                .ToList();
            }

            return driverRaceClassCarInformations;
        }

        /// <summary>
        /// Returns the driver's car information across all race classes, one entry per stored row.
        /// </summary>
        public List<DriverRaceClassCarInformation> GetDriverRaceClassCarInformationsByDriverLID(Int64 driverLID)
        {
            List<DriverRaceClassCarInformation> driverRaceClassCarInformations = new List<DriverRaceClassCarInformation>();

            using (ScoringEngineDbContext contextSE = CreateScoringEngineDBContext())
            {
                driverRaceClassCarInformations = contextSE.DriverRaceClassCarInformations
                .AsNoTracking()
                .Where(driverRaceClassCarInformations => driverRaceClassCarInformations.DriverLID == driverLID)
                .ToList();
            }

            return driverRaceClassCarInformations;
        }

        /// <summary>
        /// Filters on DriverLID only, so each listed driver brings rows for every race class they
        /// have.
        /// </summary>
        public List<DriverRaceClassCarInformation> GetDriverRaceClassCarInformationsByDriverLIDList(List<Int64> driverLIDs)
        {
            List<DriverRaceClassCarInformation> driverRaceClassCarInformations = new List<DriverRaceClassCarInformation>();

            using (ScoringEngineDbContext contextSE = CreateScoringEngineDBContext())
            {
                driverRaceClassCarInformations = contextSE.DriverRaceClassCarInformations
                .AsNoTracking()
                .Where(driverRaceClassCarInformations => driverLIDs.Contains(driverRaceClassCarInformations.DriverLID))
                .ToList();
            }

            return driverRaceClassCarInformations;
        }

        /// <summary>
        /// Each registration contributes the car-information row matching its own driver and class
        /// pair. Registrations that share a pair give duplicate rows, and registrations without a
        /// matching row add nothing.
        /// </summary>
        public List<DriverRaceClassCarInformation> GetDriverRaceClassCarInformationsByEventRegistrationLIDList(List<Int64> eventRegistraitonLIDList)
        {
            List<DriverRaceClassCarInformation> driverRaceClassCarInformations = new List<DriverRaceClassCarInformation>();

            using (ScoringEngineDbContext contextSE = CreateScoringEngineDBContext())
            {
                driverRaceClassCarInformations = contextSE.EventRegistrations
                .AsNoTracking()
                .Join(contextSE.DriverRaceClassCarInformations.AsNoTracking(), eventRegistrations => new { eventRegistrations.DriverLID, eventRegistrations.RaceClassLID },
                driverRaceClassCarInformations => new { driverRaceClassCarInformations.DriverLID, driverRaceClassCarInformations.RaceClassLID },
                (eventRegistrations, driverRaceClassCarInformations) => new { eventRegistrations, driverRaceClassCarInformations })
                .Where(named => eventRegistraitonLIDList.Contains(named.eventRegistrations.LID))
                .Select(named => named.driverRaceClassCarInformations)
                .ToList();
            }

            return driverRaceClassCarInformations;
        }

        #endregion

        #region "DriverRaceClassTransponders"

        /// <summary>
        /// Selects the transponder flagged IsPrimary for one driver, race class and transponder
        /// type. All four conditions must hold, so a non-primary transponder is never returned, and
        /// null comes back if no primary of that type exists.
        /// </summary>
        public DriverRaceClassTransponder GetDriverRaceClassTransponderPrimaryByType(Int64 driverLID, Int64 raceClassLID, TorteRex.TimingEngine.Enums.TransponderType type)
        {
            // The object built here is always replaced by the query result below.
            DriverRaceClassTransponder driverRaceClassTransponder = new DriverRaceClassTransponder()
            {

            };

            using (ScoringEngineDbContext contextSE = CreateScoringEngineDBContext())
            {
                driverRaceClassTransponder = contextSE.DriverRaceClassTransponders
                .AsNoTracking()
                .Where(driverRaceClassTransponders => driverRaceClassTransponders.DriverLID == driverLID && driverRaceClassTransponders.RaceClassLID == raceClassLID
                                                   && driverRaceClassTransponders.Type == type && driverRaceClassTransponders.IsPrimary == true)
                .FirstOrDefault();

            }

            // When several rows are marked primary for the same key, FirstOrDefault picks one with
            // no defined order.
            return driverRaceClassTransponder;
        }

        /// <summary>
        /// Loads every transponder row of every type.
        /// </summary>
        public List<DriverRaceClassTransponder> GetDriverRaceClassTransponders()
        {
            List<DriverRaceClassTransponder> driverRaceClassTransponders = new List<DriverRaceClassTransponder>();

            using (ScoringEngineDbContext contextSE = CreateScoringEngineDBContext())
            {
                driverRaceClassTransponders = contextSE.DriverRaceClassTransponders
                .AsNoTracking()
                .Select(driverRaceClassTransponders => driverRaceClassTransponders)
                .ToList();
            }

            return driverRaceClassTransponders;
        }

        /// <summary>
        /// Filters only by transponder type, across all drivers and race classes, and includes
        /// primary and non-primary entries alike.
        /// </summary>
        public List<DriverRaceClassTransponder> GetDriverRaceClassTranspondersByType(TorteRex.TimingEngine.Enums.TransponderType type)
        {
            List<DriverRaceClassTransponder> driverRaceClassTransponders = new List<DriverRaceClassTransponder>();

            using (ScoringEngineDbContext contextSE = CreateScoringEngineDBContext())
            {
                driverRaceClassTransponders = contextSE.DriverRaceClassTransponders
                .AsNoTracking()
                .Where(driverRaceClassTransponders => driverRaceClassTransponders.Type == type)
                .ToList();
            }

            return driverRaceClassTransponders;
        }

        /// <summary>
        /// A null driverLID makes the first condition true for every row, so this returns all
        /// transponders. A value limits the result to that driver's transponders in every race
        /// class.
        /// </summary>
        public List<DriverRaceClassTransponder> GetDriverRaceClassTranspondersByDriverLID(Int64? driverLID)
        {
            List<DriverRaceClassTransponder> driverRaceClassTransponders = new List<DriverRaceClassTransponder>();

            using (ScoringEngineDbContext contextSE = CreateScoringEngineDBContext())
            {
                driverRaceClassTransponders = contextSE.DriverRaceClassTransponders
                .AsNoTracking()
                .Where(driverRaceClassTransponders => driverLID == null || driverRaceClassTransponders.DriverLID == driverLID)
                .ToList();
            }

            return driverRaceClassTransponders;
        }

        #endregion
    }
}
