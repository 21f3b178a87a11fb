/*
 * Reads DriverRaceClassTransponder rows from the scoring database, filtered by combinations of
 * driver, race class, transponder type, transponder number, car and event registration. Each
 * method creates its own context through CreateScoringEngineDBContext, runs one no-tracking query
 * and calls ToList before the context is disposed. The returned entities are therefore detached,
 * and later edits to them are not saved by any context these methods opened. Three of the methods
 * map registrations to transponders by joining EventRegistrations to DriverRaceClassTransponders
 * on the pair of driver and race class. None of the methods reads or writes a field, so they can
 * be called in any order.
 */
using TorteRex.TimingEngine.Enums;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Diagnostics;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.Model {
    public partial class DataManager {

        #region DriverRaceClassTransponder
        #region GetDriverRaceClassTranspondersByDriverLIDType
        /// <summary>
        /// A null driverLID drops the driver filter, but type is always applied. For example, a
        /// null driverLID and one type return every transponder of that type across all drivers and
        /// race classes, while driverLID 5 returns only driver 5's transponders of that type.
        /// </summary>
        public List<TorteRex.ScoringEngine.Model.DriverRaceClassTransponder> GetDriverRaceClassTranspondersByDriverLIDType(Int64? driverLID, TorteRex.TimingEngine.Enums.TransponderType type) {
            List<DriverRaceClassTransponder> driverRaceClassTransponders = new List<TorteRex.ScoringEngine.Model.DriverRaceClassTransponder>();
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext()) {
                // The query must be materialized inside the using block, because the list has to
                // be filled before the context is disposed. The empty list created above is simply
                // replaced by the query result.
                driverRaceClassTransponders = context.DriverRaceClassTransponders.AsNoTracking()
                  .Where(driverRaceClassTransponders => (driverLID == null || driverRaceClassTransponders.DriverLID == driverLID) && driverRaceClassTransponders.Type == type)
                  .ToList();
            }
            return driverRaceClassTransponders;
        }
        #endregion

        #region GetDriverRaceClassTranspondersByDriverLIDRaceClassLID
        /// <summary>
        /// Matches driver and race class exactly, with no type filter, so a driver with several
        /// transponder types in one class gets all of them. Returns an empty list when nothing
        /// matches.
        /// </summary>
        public List<TorteRex.ScoringEngine.Model.DriverRaceClassTransponder> GetDriverRaceClassTranspondersByDriverLIDRaceClassLID(Int64 driverLID, Int64 raceClassLID) {
            List<DriverRaceClassTransponder> driverRaceClassTransponders = new List<TorteRex.ScoringEngine.Model.DriverRaceClassTransponder>();
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext()) {
                driverRaceClassTransponders = context.DriverRaceClassTransponders.AsNoTracking()
                  .Where(driverRaceClassTransponders => driverRaceClassTransponders.DriverLID == driverLID && driverRaceClassTransponders.RaceClassLID == raceClassLID)
                  .ToList();
            }
            return driverRaceClassTransponders;
        }
        #endregion

        #region GetDriverRaceClassTranspondersByDriverLIDRaceClassLIDType
        /// <summary>
        /// Same as the driver and race class lookup, but with the transponder type also required to
        /// match.
        /// </summary>
        public List<TorteRex.ScoringEngine.Model.DriverRaceClassTransponder> GetDriverRaceClassTranspondersByDriverLIDRaceClassLIDType(Int64 driverLID, Int64 raceClassLID, TorteRex.TimingEngine.Enums.TransponderType type) {
            List<DriverRaceClassTransponder> driverRaceClassTransponders = new List<DriverRaceClassTransponder>();
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext()) {

                driverRaceClassTransponders = context.DriverRaceClassTransponders.AsNoTracking()
                  .Where(driverRaceClassTransponders => driverRaceClassTransponders.DriverLID == driverLID && driverRaceClassTransponders.RaceClassLID == raceClassLID && driverRaceClassTransponders.Type == type)
                  .ToList();
            }
            return driverRaceClassTransponders;
        }
        #endregion

        #region GetDriverRaceClassTranspondersByDriverLIDListType
        /// <summary>
        /// EF Core translates driverLIDList.Contains into an SQL IN over the list's values. An
        /// empty list matches no rows and returns an empty result.
        /// </summary>
        public List<TorteRex.ScoringEngine.Model.DriverRaceClassTransponder> GetDriverRaceClassTranspondersByDriverLIDListType(List<Int64> driverLIDList, TorteRex.TimingEngine.Enums.TransponderType type) {
            List<DriverRaceClassTransponder> driverRaceClassTransponders = new List<TorteRex.ScoringEngine.Model.DriverRaceClassTransponder>();
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext()) {

                driverRaceClassTransponders = context.DriverRaceClassTransponders.AsNoTracking()
                  .Where(driverRaceClassTransponders => driverLIDList.Contains(driverRaceClassTransponders.DriverLID) && driverRaceClassTransponders.Type == type)
                  .ToList();
            }
            return driverRaceClassTransponders;
        }
        #endregion

        #region GetDriverRaceClassTranspondersByEventRegistrationLIDList
        public List<DriverRaceClassTransponder> GetDriverRaceClassTranspondersByEventRegistrationLIDList(List<Int64> eventRegistrationLIDList) {
            List<DriverRaceClassTransponder> driverRaceClassTransponders = new List<DriverRaceClassTransponder>();

            using (ScoringEngineDbContext context = CreateScoringEngineDBContext()) {
                // The two anonymous keys must have the same property names and types in the same
                // order for Join to compile, and their equality becomes an inner join on DriverLID
                // and RaceClassLID. A registration with no matching transponder adds nothing. One
                // with several transponders adds each of them. If two listed registrations share a
                // driver and race class, the same transponder appears once per registration.
                driverRaceClassTransponders = context.EventRegistrations.AsNoTracking().Join(context.DriverRaceClassTransponders.AsNoTracking(),
                    eventRegistrations => new { eventRegistrations.DriverLID, eventRegistrations.RaceClassLID },
                    driverRaceClassTransponders => new { driverRaceClassTransponders.DriverLID, driverRaceClassTransponders.RaceClassLID },
                    (eventRegistrations, driverRaceClassTransponders) => new { eventRegistrations, driverRaceClassTransponders })
                    .Where(h => eventRegistrationLIDList.Contains(h.eventRegistrations.LID))
                    .Select(h => h.driverRaceClassTransponders)
                    .ToList();
            }

            return driverRaceClassTransponders;
        }
        /// <summary>
        /// Uses the same registration-to-transponder join as the method above, with the type filter
        /// applied to the transponder side. A registration whose transponders are all of other
        /// types contributes nothing.
        /// </summary>
        public List<DriverRaceClassTransponder> GetDriverRaceClassTranspondersByEventRegistrationLIDListType(List<Int64> eventRegistraitonLIDList, TorteRex.TimingEngine.Enums.TransponderType type) {
            List<DriverRaceClassTransponder> driverRaceClassTransponders = new List<DriverRaceClassTransponder>();

            using (ScoringEngineDbContext context = CreateScoringEngineDBContext()) {
                driverRaceClassTransponders = context.EventRegistrations.AsNoTracking().Join(context.DriverRaceClassTransponders.AsNoTracking(),
                    eventRegistrations => new { eventRegistrations.DriverLID, eventRegistrations.RaceClassLID },
                    driverRaceClassTransponders => new { driverRaceClassTransponders.DriverLID, driverRaceClassTransponders.RaceClassLID },
                    (eventRegistrations, driverRaceClassTransponders) => new { eventRegistrations, driverRaceClassTransponders })
                    .Where(h => eventRegistraitonLIDList.Contains(h.eventRegistrations.LID) && h.driverRaceClassTransponders.Type == type)
                    .Select(h => h.driverRaceClassTransponders)
                    .ToList();
            }

            return driverRaceClassTransponders;
        }

        #endregion

        #region GetDriverRaceClassTranspondersByRaceClassLIDTypeTransponderNumberCarID
        /// <summary>
        /// Race class, type and transponder number must all match. A null carID removes the car
        /// condition. For example, carID 7 keeps only rows whose CarID equals 7, while null keeps
        /// every car using that number in that class and type.
        /// </summary>
        public List<TorteRex.ScoringEngine.Model.DriverRaceClassTransponder> GetDriverRaceClassTranspondersByRaceClassLIDTypeTransponderNumberCarID(Int64 raceClassLID, TorteRex.TimingEngine.Enums.TransponderType type, Int64 transponderNumber, Int64? carID) {
            List<DriverRaceClassTransponder> driverRaceClassTransponders;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext()) {


                // The null check on carID is part of the expression tree, so the decision about
                // the car filter is made inside the translated query rather than by choosing
                // between two queries.
                driverRaceClassTransponders = context.DriverRaceClassTransponders.AsNoTracking().Where(driverRaceClassTransponders =>
                    driverRaceClassTransponders.RaceClassLID == raceClassLID
                    && driverRaceClassTransponders.Type == type
                    && driverRaceClassTransponders.TransponderNumber == transponderNumber
                    && (carID == null || driverRaceClassTransponders.CarID == carID)).ToList();
            }
            return driverRaceClassTransponders;
        }
        #endregion

        #region GetDriverRaceClassTranspondersByTransponderNumCarID

        /// <summary>
        /// Matches only transponder number and, optionally, car. There is no race class or type
        /// condition, so the same number can return rows from different classes and transponder
        /// types.
        /// </summary>
        public List<DriverRaceClassTransponder> GetDriverRaceClassTranspondersByTransponderNumberCarID(Int64 transponderNumber, Int64? carID) {
            List<DriverRaceClassTransponder> driverRaceClassTransponders;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext()) {
                driverRaceClassTransponders = context.DriverRaceClassTransponders.AsNoTracking().Where(driverRaceClassTransponders =>
                    driverRaceClassTransponders.TransponderNumber == transponderNumber
                    && (carID == null || driverRaceClassTransponders.CarID == carID)).ToList();
            }
            return driverRaceClassTransponders;

        }
        #endregion

        #region GetDriverRaceClassTranspondersByTypeTransponderNumberCarID
        /// <summary>
        /// Like the number and car lookup, but restricted to one transponder type, across all race
        /// classes and drivers.
        /// </summary>
        public List<DriverRaceClassTransponder> GetDriverRaceClassTranspondersByTypeTransponderNumberCarID(TorteRex.TimingEngine.Enums.TransponderType type, Int64 transponderNumber, Int64? carID) {
            List<DriverRaceClassTransponder> driverRaceClassTransponders;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext()) {


                driverRaceClassTransponders = context.DriverRaceClassTransponders.AsNoTracking().Where(driverRaceClassTransponders =>
                    driverRaceClassTransponders.Type == type
                    && driverRaceClassTransponders.TransponderNumber == transponderNumber
                    && (carID == null || driverRaceClassTransponders.CarID == carID)).ToList();
            }
            return driverRaceClassTransponders;
        }
        #endregion

        #region GetDriverRaceClassTranspondersByTypeTransponderNumberList
        /// <summary>
        /// Keeps rows whose number appears in transponderNumbers and whose type matches. Duplicate
        /// values in the list do not duplicate rows, because Contains only tests membership. An
        /// empty list returns no rows.
        /// </summary>
        public List<TorteRex.ScoringEngine.Model.DriverRaceClassTransponder> GetDriverRaceClassTranspondersByTypeTransponderNumberList(TorteRex.TimingEngine.Enums.TransponderType type, List<Int64> transponderNumbers) {
            List<DriverRaceClassTransponder> driverRaceClassTransponders = new List<TorteRex.ScoringEngine.Model.DriverRaceClassTransponder>();
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext()) {
                driverRaceClassTransponders = context.DriverRaceClassTransponders.AsNoTracking().Where(driverRaceClassTransponders =>
                    driverRaceClassTransponders.Type == type
                    && transponderNumbers.Contains(driverRaceClassTransponders.TransponderNumber)).ToList();
            }
            return driverRaceClassTransponders;
        }
        #endregion

        #region GetDriverRaceClassTranspondersPrimaryByEventRegistrationLIDList
        public List<DriverRaceClassTransponder> GetDriverRaceClassTranspondersPrimaryByEventRegistrationLIDList(List<Int64> eventRegistraitonLIDList) {
            List<DriverRaceClassTransponder> driverRaceClassTransponders = new List<DriverRaceClassTransponder>();

            using (ScoringEngineDbContext context = CreateScoringEngineDBContext()) {
                // Reuses the join on driver and race class, then keeps only transponders flagged
                // primary whose registration is in the list. Registrations whose matching
                // transponders have no primary flag set contribute nothing.
                driverRaceClassTransponders = context.EventRegistrations.AsNoTracking().Join(context.DriverRaceClassTransponders.AsNoTracking(),
                    eventRegistrations => new { eventRegistrations.DriverLID, eventRegistrations.RaceClassLID },
                    driverRaceClassTransponders => new { driverRaceClassTransponders.DriverLID, driverRaceClassTransponders.RaceClassLID },
                    (eventRegistrations, driverRaceClassTransponders) => new { eventRegistrations, driverRaceClassTransponders })
                    .Where(h => h.driverRaceClassTransponders.IsPrimary == true && eventRegistraitonLIDList.Contains(h.eventRegistrations.LID))
                    .Select(h => h.driverRaceClassTransponders)
                    .ToList();
            }

            return driverRaceClassTransponders;
        }
        #endregion
        #endregion
    }
}
