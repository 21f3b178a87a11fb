/*
 * Reads race classes from the scoring database without tracking. Each call opens its own
 * ScoringEngineDbContext through CreateScoringEngineDBContext and disposes it before returning
 * fully materialized results. The event-scoped queries inner-join RaceClasses to
 * EventRaceClassSettings on the class LID, filter by event and sort by the setting's OrderNumber,
 * so a class with no setting row for that event is left out. No method writes, and no state is
 * shared between calls.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        /// <summary>
        /// Because of the inner join there is one result per matching settings row, so a class with
        /// two settings rows for the same event would appear twice. The query is the same as in
        /// GetRaceClassesInEventInOrder.
        /// </summary>
        public List<RaceClass> GetRaceClassesByEventLID(long eventLID)
        {
            List<RaceClass> raceClasses = new();
            using (ScoringEngineDbContext dataManager = this.CreateScoringEngineDBContext())
            {
                raceClasses = dataManager.RaceClasses.AsNoTracking()
                    .Join(dataManager.EventRaceClassSettings.AsNoTracking(),
                        raceClasses => raceClasses.LID,
                        eventRaceClassSettings => eventRaceClassSettings.RaceClassLID,
                        (raceClasses, eventRaceClassSettings) => new { raceClasses, eventRaceClassSettings })
                    .Where(h => h.eventRaceClassSettings.EventLID == eventLID)
                    .OrderBy(h => h.eventRaceClassSettings.OrderNumber)
                    .Select(h => h.raceClasses)
                    .ToList();
            }
            return raceClasses;
        }

        /// <summary>
        /// Returns the class of each registration whose LID is in the list, one element per
        /// registration, so several registrations in one class repeat that class. There is no
        /// OrderBy, so the order is whatever the database returns. Contains becomes an SQL IN over
        /// the list, and an empty list yields an empty result.
        /// </summary>
        public List<RaceClass> GetRaceClassesByEventRegistrationLIDList(List<long> driverRegistraitonLIDList)
        {
            List<RaceClass> raceClasses = new List<RaceClass>();
            using (ScoringEngineDbContext dataManager = this.CreateScoringEngineDBContext())
            {
                raceClasses = dataManager.EventRegistrations.AsNoTracking()
                    .Join(dataManager.RaceClasses.AsNoTracking(),
                        eventRegistrations => eventRegistrations.RaceClassLID,
                        raceClasses => raceClasses.LID,
                        (eventRegistrations, raceClasses) => new { eventRegistrations, raceClasses })
                    .Where(h => driverRegistraitonLIDList.Contains(h.eventRegistrations.LID))
                    .Select(h => h.raceClasses)
                    .ToList();
            }
            return raceClasses;
        }

        /// <summary>
        /// LIDs with no matching row are simply absent from the result. Duplicates in the input do
        /// not duplicate rows, because each class row is tested once against the list.
        /// </summary>
        public List<RaceClass> GetRaceClassesByRaceClassLIDList(List<long> raceClassLIDs)
        {
            List<RaceClass> raceClasses = new List<RaceClass>();
            using (ScoringEngineDbContext dataManager = this.CreateScoringEngineDBContext())
            {
                raceClasses = dataManager.RaceClasses.AsNoTracking()
                    .Where(raceClasses => raceClassLIDs.Contains(raceClasses.LID))
                    .ToList();
            }
            return raceClasses;
        }

        public List<RaceClass> GetRaceClassesInEventInOrder(long eventLID)
        {
            List<RaceClass> raceClasses = new();
            using (ScoringEngineDbContext dataManager = this.CreateScoringEngineDBContext())
            {
                raceClasses = dataManager.RaceClasses.AsNoTracking()
                    .Join(dataManager.EventRaceClassSettings.AsNoTracking(),
                        raceClasses => raceClasses.LID,
                        eventRaceClassSettings => eventRaceClassSettings.RaceClassLID,
                        (raceClasses, eventRaceClassSettings) => new { raceClasses, eventRaceClassSettings })
                    .Where(h => h.eventRaceClassSettings.EventLID == eventLID)
                    .OrderBy(h => h.eventRaceClassSettings.OrderNumber)
                    .Select(h => h.raceClasses)
                    .ToList();
            }
            return raceClasses;
        }

        /// <summary>
        /// Both filters are optional: an empty name or a category of 0 switches that filter off.
        /// Name matching upper-cases both sides for a case-insensitive substring test. For example,
        /// name "gt" with category 0 keeps active classes named "GT3" and "Club GT" and sorts them
        /// by Name.
        /// </summary>
        public ObservableCollection<RaceClass> GetRaceClassesActiveWithNameType(string name, long globalRaceClassCategoryID)
        {
            // Null is mapped to empty here so that the name == string.Empty test inside the query
            // also covers a null argument.
            name = name ?? string.Empty;
            ObservableCollection<RaceClass> classesInformation;
            using (ScoringEngineDbContext dataManager = this.CreateScoringEngineDBContext())
            {
                // The ObservableCollection constructor enumerates the query, so it must run inside
                // the using block while the context is still open.
                classesInformation = new ObservableCollection<RaceClass>(dataManager.RaceClasses.AsNoTracking().Where(raceClasses => (name == string.Empty || raceClasses.Name.ToUpper().Contains(name.ToUpper())) && (globalRaceClassCategoryID == 0 || raceClasses.GlobalRaceClassCategoryID == globalRaceClassCategoryID) && raceClasses.IsActive == true).OrderBy(raceClasses => raceClasses.Name));
            }
            return classesInformation;
        }
        /// <summary>
        /// Uses the same filters and sort as GetRaceClassesActiveWithNameType but has no IsActive
        /// condition, so inactive classes are returned too.
        /// </summary>
        public ObservableCollection<RaceClass> GetRaceClassesWithNameType(string name, long globalRaceClassCategoryID)
        {
            name = name ?? string.Empty;
            ObservableCollection<RaceClass> classesInformation;
            using (ScoringEngineDbContext dataManager = this.CreateScoringEngineDBContext())
            {
                classesInformation = new ObservableCollection<RaceClass>(dataManager.RaceClasses.AsNoTracking().Where(raceClasses => (name == string.Empty || raceClasses.Name.ToUpper().Contains(name.ToUpper())) && (globalRaceClassCategoryID == 0 || raceClasses.GlobalRaceClassCategoryID == globalRaceClassCategoryID)).OrderBy(raceClasses => raceClasses.Name));
            }
            return classesInformation;
        }

        /// <summary>
        /// Projects only the LID, so no other class columns are read. The list follows the same
        /// event order that GetRaceClassesInEventInOrder returns.
        /// </summary>
        public List<long> GetRaceClassLIDsInEventLIDsInOrder(long eventLID)
        {
            List<long> raceClassLIDList = new();
            using (ScoringEngineDbContext dataManager = this.CreateScoringEngineDBContext())
            {
                raceClassLIDList = dataManager.RaceClasses.AsNoTracking()
                    .Join(dataManager.EventRaceClassSettings.AsNoTracking(),
                        raceClasses => raceClasses.LID,
                        eventRaceClassSettings => eventRaceClassSettings.RaceClassLID,
                        (raceClasses, eventRaceClassSettings) => new { raceClasses, eventRaceClassSettings })
                    .Where(h => h.eventRaceClassSettings.EventLID == eventLID)
                    .OrderBy(h => h.eventRaceClassSettings.OrderNumber)
                    .Select(h => h.raceClasses.LID)
                    .ToList();
            }
            return raceClassLIDList;
        }
    }
}
