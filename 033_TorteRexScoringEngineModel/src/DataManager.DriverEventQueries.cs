/*
 * Read-only lookups over drivers, events, contingency programs, primary transponder assignments
 * and per-event transponder rentals. Every method follows the same pattern: open a fresh
 * ScoringEngineDbContext from CreateScoringEngineDBContext, build a no-tracking query, materialize
 * it with ToList, FirstOrDefault or Count inside the using block, then dispose the context. The
 * returned entities are not tracked by any live context, so editing them saves nothing unless
 * another method persists them. The methods share no state beyond the context factory, so they can
 * be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TorteRex.DeviceCenter.LorreFen.Objects;
using TorteRex.TimingEngine.Enums;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        #region DriverRaceClassTransponders
        
        /// <summary>
        /// Joins event registrations to driver/class transponder records on the composite key
        /// (DriverLID, RaceClassLID); the two anonymous key types must use the same property names
        /// and types, or the join will not compile. It then keeps primary transponders of the
        /// requested type whose registration LID is in the list. There is no Distinct, so if
        /// registrations 10 and 11 both belong to driver 5 in class 2, that driver's primary
        /// transponder appears twice.
        /// </summary>
        public List<DriverRaceClassTransponder> GetDriverRaceClassTranspondersPrimaryByTypeEventRegistrationLIDList(
            TransponderType type,
            List<long> eventRegistraitonLIDList)
        {
            // This empty list is replaced by the query result; ToList yields an empty list rather
            // than null when nothing matches, including when the LID list is empty.
            List<DriverRaceClassTransponder> driverRaceClassTransponders = new();

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                // The query must be materialized before the using block ends; a deferred query
                // that is enumerated after the context is disposed would fail.
                driverRaceClassTransponders = scoringEngineDBContext.EventRegistrations.AsNoTracking()
                    .Join(
                        scoringEngineDBContext.DriverRaceClassTransponders.AsNoTracking(),
                        eventRegistrations => new
                        {
                            eventRegistrations.DriverLID,
                            eventRegistrations.RaceClassLID
                        },
                        driverRaceClassTransponders => new
                        {
                            driverRaceClassTransponders.DriverLID,
                            driverRaceClassTransponders.RaceClassLID
                        },
                        (eventRegistrations, driverRaceClassTransponders) =>
                            new
                            {
                                eventRegistrations,
                                driverRaceClassTransponders
                            })
                    .Where(h => h.driverRaceClassTransponders.Type == type
                                && h.driverRaceClassTransponders.IsPrimary == true
                                && eventRegistraitonLIDList.Contains(h.eventRegistrations.LID))
                    .Select(h => h.driverRaceClassTransponders)
                    .ToList();
            }

            return driverRaceClassTransponders;
        }

        /// <summary>
        /// The number list is translated into an IN-style filter. Every primary record of the given
        /// type whose number is in the list is returned, so one number held by several driver/class
        /// pairs yields several rows. No order is applied.
        /// </summary>
        public List<DriverRaceClassTransponder> GetDriverRaceClassTranspondersPrimaryByTypeTransponderNumberList(
            TransponderType type,
            List<long> transponderNumbers)
        {
            List<DriverRaceClassTransponder> driverRaceClassTransponders = new();

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                driverRaceClassTransponders = scoringEngineDBContext.DriverRaceClassTransponders.AsNoTracking()
                    .Where(driverRaceClassTransponders => driverRaceClassTransponders.Type == type
                        && driverRaceClassTransponders.IsPrimary == true
                        && transponderNumbers.Contains(driverRaceClassTransponders.TransponderNumber))
                    .ToList();
            }

            return driverRaceClassTransponders;
        }
        
        #endregion

        #region Drivers

        /// <summary>
        /// Includes inactive drivers, sorted by last name and then first name so that equal
        /// surnames stay grouped.
        /// </summary>
        public List<Driver> GetDrivers()
        {
            // Declared nullable, but ToList always produces a list, so the returned value is never
            // null.
            List<Driver>? drivers;

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                drivers = scoringEngineDBContext.Drivers.AsNoTracking()
                    .OrderBy(drivers => drivers.LastName)
                    .ThenBy(drivers => drivers.FirstName)
                    .ToList();
            }
            
            return drivers;
        }

        /// <summary>
        /// Same ordering as GetDrivers, restricted to rows whose IsActive is true.
        /// </summary>
        public List<Driver> GetDriversActive()
        {
            List<Driver>? drivers;

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                drivers = scoringEngineDBContext.Drivers.AsNoTracking()
                    .Where(drivers => drivers.IsActive == true)
                    .OrderBy(drivers => drivers.LastName)
                    .ThenBy(drivers => drivers.FirstName)
                    .ToList();
            }

            return drivers;
        }

        /// <summary>
        /// Case-insensitive prefix search that uppercases both the column and the argument. An
        /// empty argument disables that half of the filter. For example, ("jo", "") matches active
        /// drivers whose first names start with Jo, Jo or JO, whatever their last name. Unlike the
        /// other driver lookups, results are ordered by first name only.
        /// </summary>
        public List<Driver> GetDriversActiveByStartingFirstNameLastName(string firstName, string lastName)
        {
            // Null is mapped to string.Empty so the empty check below can skip the filter;
            // otherwise a null prefix would be compared instead of being ignored.
            firstName = firstName ?? string.Empty;
            lastName = lastName ?? string.Empty;

            List<Driver>? drivers;

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                drivers = scoringEngineDBContext.Drivers.AsNoTracking()
                    .Where(drivers => (firstName == string.Empty || drivers.FirstName.ToUpper().StartsWith(firstName.ToUpper()))
                        && (lastName == string.Empty || drivers.LastName.ToUpper().StartsWith(lastName.ToUpper()))
                        && drivers.IsActive == true)
                    .OrderBy(drivers => drivers.FirstName)
                    .ToList();
            }

            return drivers;
        }

        #endregion

        #region Events

        /// <summary>
        /// Returns every active event with no ordering, so callers cannot rely on any sequence.
        /// </summary>
        public List<Event> GetEventsActive()
        {
            List<Event> events;

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                events = scoringEngineDBContext.Events.AsNoTracking()
                    .Where(events => events.IsActive == true)
                    .ToList();
            }

            return events;
        }

        /// <summary>
        /// Matches LIDs in the list and drops inactive events; an empty list or unknown LIDs give
        /// an empty result.
        /// </summary>
        public List<Event> GetEventsActiveByEventLIDList(List<long> eventLIDs)
        {
            List<Event> events = new();

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                events = scoringEngineDBContext.Events.AsNoTracking()
                    .Where(events => eventLIDs.Contains(events.LID)
                        && events.IsActive == true)
                    .ToList();
            }

            return events;
        }

        /// <summary>
        /// An event overlaps the window if it starts inside it, ends inside it, or starts before
        /// and ends after it, with inclusive bounds. For a window from day 10 to day 12, an event
        /// from day 9 to 11 matches the second test, day 8 to 15 the third, and day 13 to 14 none.
        /// Results are sorted by start, oldest first.
        /// </summary>
        public List<Event> GetEventsActiveByNameDuringDate(string name, DateTime duringStartDate, DateTime duringEndDate)
        {
            // Null becomes empty so that the name filter is skipped rather than applied with a
            // null prefix.
            name = name ?? string.Empty;
            
            List<Event>? events;

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                events = scoringEngineDBContext.Events.AsNoTracking()
                    .Where(events => events.IsActive == true
                        && (name == string.Empty || events.Name.ToUpper().StartsWith(name.ToUpper()))
                        && ((events.StartDateTime >= duringStartDate && events.StartDateTime <= duringEndDate)
                            || (events.EndDateTime >= duringStartDate && events.EndDateTime <= duringEndDate)
                            || (events.StartDateTime < duringStartDate && events.EndDateTime > duringEndDate)))
                    .OrderBy(events => events.StartDateTime)
                    .ToList();
            }

            return events;
        }

        /// <summary>
        /// Same overlap and name-prefix rules as GetEventsActiveByNameDuringDate, additionally
        /// limited to a single track.
        /// </summary>
        public List<Event> GetEventsActiveByTrackLIDNameDuringDate(long trackLID, string name, DateTime duringStartDate, DateTime duringEndDate)
        {
            // Same null handling as the other name searches: null means no name filter.
            name = name ?? string.Empty;

            List<Event> events;

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                events = scoringEngineDBContext.Events.AsNoTracking()
                    .Where(events => events.TrackLID == trackLID
                        && events.IsActive == true
                        && (name == string.Empty || events.Name.ToUpper().StartsWith(name.ToUpper()))
                        && ((events.StartDateTime >= duringStartDate && events.StartDateTime <= duringEndDate)
                            || (events.EndDateTime >= duringStartDate && events.EndDateTime <= duringEndDate)
                            || (events.StartDateTime < duringStartDate && events.EndDateTime > duringEndDate)))
                    .OrderBy(events => events.StartDateTime)
                    .ToList();
            }

            return events;
        }

        /// <summary>
        /// Both flags must be true; inactive completed events are excluded.
        /// </summary>
        public List<Event> GetEventsActiveCompleted()
        {
            List<Event> events;

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                events = scoringEngineDBContext.Events.AsNoTracking()
                    .Where(events => events.IsActive == true && events.IsComplete == true)
                    .ToList();
            }

            return events;
        }

        /// <summary>
        /// Uses the same three-way overlap test as the name searches but without any name filter,
        /// and sorts by start time descending, so the newest event comes first.
        /// </summary>
        public List<Event> GetEventsActiveDuringDate(DateTime duringStartDate, DateTime duringEndDate)
        {
            List<Event>? events;

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                events = scoringEngineDBContext.Events.AsNoTracking()
                    .Where(events => events.IsActive == true
                        && ((events.StartDateTime >= duringStartDate && events.StartDateTime <= duringEndDate)
                            || (events.EndDateTime >= duringStartDate && events.EndDateTime <= duringEndDate)
                            || (events.StartDateTime < duringStartDate && events.EndDateTime > duringEndDate)))
                    .Distinct()
                    .OrderByDescending(x => x.StartDateTime)
                    .ToList();
            }

            return events;
        }

        /// <summary>
        /// Finds active events overlapping the window for which the given driver holds a
        /// registration with IsRegistered true. A driver registered in several classes of one event
        /// produces one joined row per registration, and Distinct on the projected events collapses
        /// them to a single event before the newest-first sort.
        /// </summary>
        public List<Event> GetEventsActiveByEventRegistrationDriverLIDDuringDate(long driverLID, DateTime duringStartDate, DateTime duringEndDate)
        {
            List<Event> events;

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                events = scoringEngineDBContext.Events.AsNoTracking()
                    .Join(
                        scoringEngineDBContext.EventRegistrations.AsNoTracking(),
                        event_ => event_.LID,
                        eventRegistrations => eventRegistrations.EventLID,
                        (events, eventRegistrations) =>
                            new
                            {
                                events,
                                eventRegistrations
                            })
                    .Where(h => h.events.IsActive == true
                        && ((h.events.StartDateTime >= duringStartDate && h.events.StartDateTime <= duringEndDate)
                            || (h.events.EndDateTime >= duringStartDate && h.events.EndDateTime <= duringEndDate)
                            || (h.events.StartDateTime < duringStartDate && h.events.EndDateTime > duringEndDate))
                        && h.eventRegistrations.IsRegistered == true
                        && h.eventRegistrations.DriverLID == driverLID)
                    .Select(h => h.events)
                    .Distinct()
                    .OrderByDescending(x => x.StartDateTime)
                    .ToList();
            }

            return events;
        }

        /// <summary>
        /// The count is computed by the database; Count returns an int, which widens to the long
        /// return value without loss.
        /// </summary>
        public long GetEventsActiveCount()
        {
            long eventCount;

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                eventCount = scoringEngineDBContext.Events.AsNoTracking()
                    .Where(events => events.IsActive == true)
                    .Count();
            }

            return eventCount;
        }

        /// <summary>
        /// Unlike GetEventsActiveByEventLIDList, inactive events are included; an empty list gives
        /// an empty result.
        /// </summary>
        public List<Event> GetEventsByEventLIDList(List<long> eventLIDs)
        {
            List<Event> events = new();

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                events = scoringEngineDBContext.Events.AsNoTracking()
                    .Where(events => eventLIDs.Contains(events.LID))
                    .ToList();
            }

            return events;
        }

        /// <summary>
        /// Returns every event at the track, active or not, with no ordering.
        /// </summary>
        public List<Event> GetEventsByTrackLID(long trackLID)
        {
            List<Event> events = new();

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                events = scoringEngineDBContext.Events.AsNoTracking()
                    .Where(events => events.TrackLID == trackLID)
                    .ToList();
            }

            return events;
        }
        #endregion

        #region Contingency Programs

        /// <summary>
        /// The identity Select leaves the rows unchanged, so this returns every contingency program
        /// row, unordered.
        /// </summary>
        public List<EventContingencyProgram> GetEventContingencyPrograms()
        {
            List<EventContingencyProgram> eventContingencyPrograms;

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                eventContingencyPrograms = scoringEngineDBContext.EventContingencyPrograms.AsNoTracking()
                    .Select(eventContingencyPrograms => eventContingencyPrograms)
                    .ToList();
            }

            return eventContingencyPrograms;
        }

        /// <summary>
        /// Filters on the online registration event ID rather than on an event LID; no match gives
        /// an empty list.
        /// </summary>
        public List<EventContingencyProgram> GetEventContingencyProgramsByOnlineRegistrationEventID(long onlineRegistrationEventID)
        {
            List<EventContingencyProgram>? eventContingencyPrograms;

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                eventContingencyPrograms = scoringEngineDBContext.EventContingencyPrograms.AsNoTracking()
                    .Where(eventContingencyPrograms => eventContingencyPrograms.OnlineRegistrationEventID == onlineRegistrationEventID)
                    .ToList();
            }

            return eventContingencyPrograms;
        }

        /// <summary>
        /// Returns all driver/class contingency program rows for one event, across every driver.
        /// </summary>
        public List<EventDriverRaceClassContingencyProgram> GetEventDriverRaceClassContingencyProgramsByEventLID(long eventLID)
        {
            List<EventDriverRaceClassContingencyProgram>? eventDriverRaceClassContingencyPrograms;

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                eventDriverRaceClassContingencyPrograms = scoringEngineDBContext.EventDriverRaceClassContingencyPrograms.AsNoTracking()
                    .Where(eventDriverRaceClassContingencyProgram => eventDriverRaceClassContingencyProgram.EventLID == eventLID)
                    .ToList();
            }

            return eventDriverRaceClassContingencyPrograms;
        }

        /// <summary>
        /// Narrows the per-event rows to one driver; one row may exist for each of that driver's
        /// race classes.
        /// </summary>
        public List<EventDriverRaceClassContingencyProgram> GetEventDriverRaceClassContingencyProgramsByEventLIDDriverLID(long eventLID, long driverLID)
        {
            List<EventDriverRaceClassContingencyProgram>? eventDriverRaceClassContingencyPrograms;

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                eventDriverRaceClassContingencyPrograms = scoringEngineDBContext.EventDriverRaceClassContingencyPrograms.AsNoTracking()
                    .Where(eventDriverRaceClassContingencyProgram => eventDriverRaceClassContingencyProgram.EventLID == eventLID
                        && eventDriverRaceClassContingencyProgram.DriverLID == driverLID)
                    .ToList();
            }

            return eventDriverRaceClassContingencyPrograms;
        }
        #endregion

        #region TransponderRentals

        /// <summary>
        /// Looks up a rental by its full identifying tuple: event, driver, class, transponder type
        /// and number. FirstOrDefault returns null when nothing matches, even though the return
        /// type is not marked nullable, so callers must check for null. The query has no ordering,
        /// so if several rows match, which one comes back is not fixed.
        /// </summary>
        public EventDriverRaceClassTransponderRental GetEventDriverRaceClassTransponderRentalByEventLIDDriverLIDRaceClassLIDTypeTransponderNumber(
            long eventLID,
            long driverLID,
            long raceClassLID,
            TransponderType type,
            long transponderNumber)
        {
            EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRental;
            
            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                eventDriverRaceClassTransponderRental = scoringEngineDBContext.EventDriverRaceClassTransponderRentals.AsNoTracking()
                    .Where(eventDriverRaceClassTransponderRentals => eventDriverRaceClassTransponderRentals.EventLID == eventLID
                        && eventDriverRaceClassTransponderRentals.DriverLID == driverLID
                        && eventDriverRaceClassTransponderRentals.RaceClassLID == raceClassLID
                        && eventDriverRaceClassTransponderRentals.Type == type
                        && eventDriverRaceClassTransponderRentals.TransponderNumber == transponderNumber)
                    .FirstOrDefault();
            }

            return eventDriverRaceClassTransponderRental;
        }

        /// <summary>
        /// Returns the rental currently flagged InUse for this event/driver/class/type, or null if
        /// none is. It ignores the transponder number. If more than one row is flagged, the
        /// unordered FirstOrDefault picks one arbitrarily.
        /// </summary>
        public EventDriverRaceClassTransponderRental GetEventDriverRaceClassTransponderRentalInUseByEventLIDDriverLIDRaceClassLIDType(
            long eventLID,
            long driverLID,
            long raceClassLID,
            TransponderType type)
        {
            EventDriverRaceClassTransponderRental eventDriverRaceClassTransponderRental;

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                eventDriverRaceClassTransponderRental = scoringEngineDBContext.EventDriverRaceClassTransponderRentals.AsNoTracking()
                    .Where(eventDriverRaceClassTransponderRentals => eventDriverRaceClassTransponderRentals.EventLID == eventLID
                        && eventDriverRaceClassTransponderRentals.DriverLID == driverLID
                        && eventDriverRaceClassTransponderRentals.RaceClassLID == raceClassLID
                        && eventDriverRaceClassTransponderRentals.Type == type
                        && eventDriverRaceClassTransponderRentals.InUse == true)
                    .FirstOrDefault();
            }

            return eventDriverRaceClassTransponderRental;
        }

        /// <summary>
        /// Every rental row for the event, in use or not, of every transponder type.
        /// </summary>
        public List<EventDriverRaceClassTransponderRental> GetEventDriverRaceClassTransponderRentalsByEventLID(long eventLID)
        {
            List<EventDriverRaceClassTransponderRental>? eventDriverRaceClassTransponderRentals;

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                eventDriverRaceClassTransponderRentals = scoringEngineDBContext.EventDriverRaceClassTransponderRentals.AsNoTracking()
                    .Where(eventDriverRaceClassTransponderRentals => eventDriverRaceClassTransponderRentals.EventLID == eventLID)
                    .ToList();
            }

            return eventDriverRaceClassTransponderRentals;
        }

        /// <summary>
        /// Same as the per-event rental query, limited to one transponder type.
        /// </summary>
        public List<EventDriverRaceClassTransponderRental> GetEventDriverRaceClassTransponderRentalsByEventLIDType(
            long eventLID,
            TransponderType type)
        {
            List<EventDriverRaceClassTransponderRental>? eventDriverRaceClassTransponderRentals;

            using (ScoringEngineDbContext scoringEngineDBContext = CreateScoringEngineDBContext())
            {
                eventDriverRaceClassTransponderRentals = scoringEngineDBContext.EventDriverRaceClassTransponderRentals.AsNoTracking()
                    .Where(eventDriverRaceClassTransponderRentals => eventDriverRaceClassTransponderRentals.EventLID == eventLID
                        && eventDriverRaceClassTransponderRentals.Type == type)
                    .ToList();
            }

            return eventDriverRaceClassTransponderRentals;
        }
        #endregion
    }
}
