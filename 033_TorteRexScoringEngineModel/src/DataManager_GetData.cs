/*
 * Reads transponder rentals, FPV frequencies, number colors and event registrations from the
 * scoring database for the rest of the DataManager class. Every method follows the same path: it
 * opens a new ScoringEngineDbContext from CreateScoringEngineDBContext, builds a no-tracking query
 * filtered by its arguments, and materializes the result with ToList, FirstOrDefault or
 * SingleOrDefault before the context is disposed. The returned entities are therefore detached
 * snapshots, and editing them changes nothing in the database unless another context attaches and
 * saves them. None of these methods depends on another having been called first.
 */
using System.Collections.Generic;
using System.Linq;
using TorteRex.TimingEngine.Enums;
using Microsoft.EntityFrameworkCore;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        /// <summary>
        /// Returns rentals whose EventLID appears in eventLIDList, with no ordering applied.
        /// Contains becomes a set-membership test in the query, so an empty list matches no row and
        /// yields an empty list rather than every rental.
        /// </summary>
        public List<EventDriverRaceClassTransponderRental> GetEventDriverRaceClassTransponderRentalsByEventLIDList(List<long> eventLIDList)
        {
            List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals;

            // The context lives only for this block, so the query must be materialized inside it.
            // Returning the deferred query instead would run it against a disposed context.
            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                // AsNoTracking skips change tracking, which fits a context that is disposed
                // straight away. It also means the returned rentals cannot be saved through this
                // context.
                eventDriverRaceClassTransponderRentals = scoringEngineDbContext.EventDriverRaceClassTransponderRentals.AsNoTracking().Where(eventDriverRaceClassTransponderRentals => eventLIDList.Contains(eventDriverRaceClassTransponderRentals.EventLID)).ToList();
            }

            return eventDriverRaceClassTransponderRentals;
        }

        /// <summary>
        /// Same set-of-events filter as the method above, narrowed further to rentals whose Type
        /// equals the given TransponderType.
        /// </summary>
        public List<EventDriverRaceClassTransponderRental> GetEventDriverRaceClassTransponderRentalsByEventLIDListType(List<long> eventLIDList, TransponderType type)
        {
            List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventDriverRaceClassTransponderRentals = scoringEngineDbContext.EventDriverRaceClassTransponderRentals.AsNoTracking().Where(eventDriverRaceClassTransponderRentals => eventLIDList.Contains(eventDriverRaceClassTransponderRentals.EventLID) && eventDriverRaceClassTransponderRentals.Type == type).ToList();
            }

            return eventDriverRaceClassTransponderRentals;
        }

        /// <summary>
        /// Returns only rentals of one event whose InUse flag is true. Rows with InUse false are
        /// left out, whatever their other fields hold.
        /// </summary>
        public List<EventDriverRaceClassTransponderRental> GetEventDriverRaceClassTransponderRentalsInUseByEventLID(long eventLID)
        {
            List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventDriverRaceClassTransponderRentals = scoringEngineDbContext.EventDriverRaceClassTransponderRentals.AsNoTracking().Where(eventDriverRaceClassTransponderRentals => eventDriverRaceClassTransponderRentals.EventLID == eventLID && eventDriverRaceClassTransponderRentals.InUse == true).ToList();
            }

            return eventDriverRaceClassTransponderRentals;
        }

        /// <summary>
        /// Combines the in-use filter with a TransponderType match for a single event.
        /// </summary>
        public List<EventDriverRaceClassTransponderRental> GetEventDriverRaceClassTransponderRentalsInUseByEventLIDType(long eventLID, TransponderType type)
        {
            List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventDriverRaceClassTransponderRentals = scoringEngineDbContext.EventDriverRaceClassTransponderRentals.AsNoTracking().Where(eventDriverRaceClassTransponderRentals => eventDriverRaceClassTransponderRentals.EventLID == eventLID && eventDriverRaceClassTransponderRentals.Type == type && eventDriverRaceClassTransponderRentals.InUse == true).ToList();
            }

            return eventDriverRaceClassTransponderRentals;
        }

        /// <summary>
        /// All four conditions must hold: event, type, transponder number and InUse. The result is
        /// still a list, so if the same number is marked in use more than once for that event and
        /// type, every such row is returned.
        /// </summary>
        public List<EventDriverRaceClassTransponderRental> GetEventDriverRaceClassTransponderRentalsInUseByEventLIDTypeTransponderNumber(long eventLID, TransponderType type, long transponderNumber)
        {
            List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventDriverRaceClassTransponderRentals = scoringEngineDbContext.EventDriverRaceClassTransponderRentals.AsNoTracking().Where(eventDriverRaceClassTransponderRentals => eventDriverRaceClassTransponderRentals.EventLID == eventLID && eventDriverRaceClassTransponderRentals.Type == type && eventDriverRaceClassTransponderRentals.TransponderNumber == transponderNumber && eventDriverRaceClassTransponderRentals.InUse == true).ToList();
            }

            return eventDriverRaceClassTransponderRentals;
        }

        /// <summary>
        /// Returns every rental of one driver in one race class of one event, whether or not it is
        /// in use and whatever its type.
        /// </summary>
        public List<EventDriverRaceClassTransponderRental> GetEventDriverRaceClassTransponderRentalsByEventLIDDriverLIDRaceClassLID(long eventLID, long driverLID, long raceClassLID)
        {
            List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventDriverRaceClassTransponderRentals = scoringEngineDbContext.EventDriverRaceClassTransponderRentals.AsNoTracking().Where(eventDriverRaceClassTransponderRentals => eventDriverRaceClassTransponderRentals.EventLID == eventLID && eventDriverRaceClassTransponderRentals.DriverLID == driverLID && eventDriverRaceClassTransponderRentals.RaceClassLID == raceClassLID).ToList();
            }

            return eventDriverRaceClassTransponderRentals;
        }

        /// <summary>
        /// Narrows the driver, class and event match to one transponder number. The InUse flag is
        /// not checked, so rentals that are no longer in use are included too.
        /// </summary>
        public List<EventDriverRaceClassTransponderRental> GetEventDriverRaceClassTransponderRentalsByEventLIDDriverLIDRaceClassLIDTransponderNumber(long eventLID, long driverLID, long raceClassLID, long transponderNumber)
        {
            List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventDriverRaceClassTransponderRentals = scoringEngineDbContext.EventDriverRaceClassTransponderRentals.AsNoTracking().Where(eventDriverRaceClassTransponderRentals => eventDriverRaceClassTransponderRentals.EventLID == eventLID && eventDriverRaceClassTransponderRentals.DriverLID == driverLID && eventDriverRaceClassTransponderRentals.RaceClassLID == raceClassLID && eventDriverRaceClassTransponderRentals.TransponderNumber == transponderNumber).ToList();
            }

            return eventDriverRaceClassTransponderRentals;
        }

        /// <summary>
        /// Narrows the driver, class and event match to one TransponderType, again without checking
        /// InUse.
        /// </summary>
        public List<EventDriverRaceClassTransponderRental> GetEventDriverRaceClassTransponderRentalsByEventLIDDriverLIDRaceClassLIDType(long eventLID, long driverLID, long raceClassLID, TransponderType type)
        {
            List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventDriverRaceClassTransponderRentals = scoringEngineDbContext.EventDriverRaceClassTransponderRentals.AsNoTracking().Where(eventDriverRaceClassTransponderRentals => eventDriverRaceClassTransponderRentals.EventLID == eventLID && eventDriverRaceClassTransponderRentals.DriverLID == driverLID && eventDriverRaceClassTransponderRentals.RaceClassLID == raceClassLID && eventDriverRaceClassTransponderRentals.Type == type).ToList();
            }

            return eventDriverRaceClassTransponderRentals;
        }

        /// <summary>
        /// No race class is given here, so the result spans every race class the driver has rentals
        /// in for that event, limited to one TransponderType.
        /// </summary>
        public List<EventDriverRaceClassTransponderRental> GetEventDriverRaceClassTransponderRentalsByEventLIDDriverLIDType(long eventLID, long driverLID, TransponderType type)
        {
            List<EventDriverRaceClassTransponderRental> eventDriverRaceClassTransponderRentals;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventDriverRaceClassTransponderRentals = scoringEngineDbContext.EventDriverRaceClassTransponderRentals.AsNoTracking().Where(eventDriverRaceClassTransponderRentals => eventDriverRaceClassTransponderRentals.EventLID == eventLID && eventDriverRaceClassTransponderRentals.DriverLID == driverLID && eventDriverRaceClassTransponderRentals.Type == type).ToList();
            }

            return eventDriverRaceClassTransponderRentals;
        }

        /// <summary>
        /// Reads every FPV frequency row of every event, sorted only by OrderNumber. Rows from
        /// different events that share an order number end up next to each other in no defined
        /// event order.
        /// </summary>
        public List<EventFPVFrequency> GetEventFPVFrequencies()
        {
            List<EventFPVFrequency> eventFPVFrequencies = new List<EventFPVFrequency>();

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventFPVFrequencies = scoringEngineDbContext.EventFPVFrequencies.AsNoTracking().OrderBy(eventFPVFrequencies => eventFPVFrequencies.OrderNumber).ToList();
            }

            return eventFPVFrequencies;
        }

        /// <summary>
        /// Filters frequencies to the given events but applies no OrderBy, so the order is whatever
        /// the database returns. An empty eventLIDs list gives an empty result.
        /// </summary>
        public List<EventFPVFrequency> GetEventFPVFrequenciesByEventLIDList(List<long> eventLIDs)
        {
            List<EventFPVFrequency> eventFPVFrequencies = new List<EventFPVFrequency>();

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventFPVFrequencies = scoringEngineDbContext.EventFPVFrequencies.AsNoTracking().Where(eventFPVFrequencies => eventLIDs.Contains(eventFPVFrequencies.EventLID)).ToList();
            }

            return eventFPVFrequencies;
        }

        /// <summary>
        /// Returns one event's frequencies in ascending OrderNumber. For example, rows with order
        /// numbers 3, 1 and 2 come back as 1, 2, 3.
        /// </summary>
        public List<EventFPVFrequency> GetEventFPVFrequenciesByEventLID(long eventLID)
        {
            List<EventFPVFrequency> eventFPVFrequencies = new List<EventFPVFrequency>();

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventFPVFrequencies = scoringEngineDbContext.EventFPVFrequencies.AsNoTracking().Where(eventFPVFrequencies => eventFPVFrequencies.EventLID == eventLID).OrderBy(eventFPVFrequencies => eventFPVFrequencies.OrderNumber).ToList();
            }

            return eventFPVFrequencies;
        }

        /// <summary>
        /// Returns the highest OrderNumber among one event's frequencies, or 0 when the event has
        /// none. A result of 0 cannot be told apart from an event whose highest OrderNumber really
        /// is 0.
        /// </summary>
        public long GetEventFPVFrequenciesMaxOrderNumber(long eventLID)
        {
            EventFPVFrequency eventFPVFrequency;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                // Sorting descending and taking the first row fetches only the top entry, and
                // FirstOrDefault yields null on an empty set instead of throwing. For order
                // numbers 1, 2 and 5, the row with 5 is chosen.
                eventFPVFrequency = scoringEngineDbContext.EventFPVFrequencies.AsNoTracking().Where(eventFPVFrequencies => eventFPVFrequencies.EventLID == eventLID).OrderByDescending(eventFPVFrequencies => eventFPVFrequencies.OrderNumber).FirstOrDefault();
            }

            // The null case means no frequency rows exist for eventLID, and it maps to 0.
            if (eventFPVFrequency == null)
            {
                return 0;
            }
            else
            {
                return eventFPVFrequency.OrderNumber;
            }
        }

        /// <summary>
        /// Looks up the frequency at a given order position within one event and returns null if
        /// none exists. With no ordering, if several rows share that position, which one comes back
        /// is not defined.
        /// </summary>
        public EventFPVFrequency GetEventFPVFrequencyByEventLIDFPVOrderNumber(long eventLID, long orderNumber)
        {
            EventFPVFrequency eventFPVFrequency;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventFPVFrequency = scoringEngineDbContext.EventFPVFrequencies.AsNoTracking().Where(eventFPVFrequencies => eventFPVFrequencies.EventLID == eventLID && eventFPVFrequencies.OrderNumber == orderNumber).FirstOrDefault();
            }

            return eventFPVFrequency;
        }

        /// <summary>
        /// Finds the first row of the event with exactly this Frequency value, or null. A non-null
        /// result shows the frequency is already present for that event.
        /// </summary>
        public EventFPVFrequency GetEventFPVFrequencyByEventLIDFrequency(long eventLID, long frequency)
        {
            EventFPVFrequency eventFPVFrequency;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventFPVFrequency = scoringEngineDbContext.EventFPVFrequencies.AsNoTracking().Where(eventFPVFrequencies => eventFPVFrequencies.EventLID == eventLID && eventFPVFrequencies.Frequency == frequency).FirstOrDefault();
            }

            return eventFPVFrequency;
        }

        /// <summary>
        /// Lists one event's number colors in ascending Number order, and returns an empty list
        /// when the event has none.
        /// </summary>
        public List<EventNumberColor> GetEventNumberColorsByEventLID(long eventLID)
        {
            List<EventNumberColor> eventNumberColors = new List<EventNumberColor>();

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventNumberColors = scoringEngineDbContext.EventNumberColors.AsNoTracking().Where(eventNumberColors => eventNumberColors.EventLID == eventLID).OrderBy(eventNumberColors => eventNumberColors.Number).ToList();
            }

            return eventNumberColors;
        }

        /// <summary>
        /// Returns the color row for one number in one event, or null when that number has no
        /// entry. If duplicates exist, the first row the database returns is used.
        /// </summary>
        public EventNumberColor GetEventNumberColorsByEventLIDNumber(long eventLID, long number)
        {
            EventNumberColor eventNumberColor;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventNumberColor = scoringEngineDbContext.EventNumberColors.AsNoTracking().Where(eventNumberColors => eventNumberColors.EventLID == eventLID && eventNumberColors.Number == number).OrderBy(eventNumberColors => eventNumberColors.Number).FirstOrDefault();
            }

            return eventNumberColor;
        }

        /// <summary>
        /// SingleOrDefault returns null when no registration matches and throws
        /// InvalidOperationException when more than one does. Callers therefore rely on there being
        /// at most one registration per driver, event and race class. The row is returned whatever
        /// its registration flags say.
        /// </summary>
        public EventRegistration GetEventRegistration(long driverLID, long eventLID, long raceClassLID)
        {
            EventRegistration eventRegistration;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventRegistration = scoringEngineDbContext.EventRegistrations.AsNoTracking().Where(eventRegistrations => eventRegistrations.DriverLID == driverLID && eventRegistrations.EventLID == eventLID && eventRegistrations.RaceClassLID == raceClassLID).SingleOrDefault();
            }

            return eventRegistration;
        }

        /// <summary>
        /// Adds IsRegistered == true to the same key match. A registration that exists but is not
        /// registered returns null, just as a missing row does, so null alone does not show whether
        /// a row exists.
        /// </summary>
        public EventRegistration GetEventRegistrationIsRegistered(long driverLID, long eventLID, long raceClassLID)
        {
            EventRegistration eventRegistration;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventRegistration = scoringEngineDbContext.EventRegistrations.AsNoTracking().Where(eventRegistrations => eventRegistrations.DriverLID == driverLID && eventRegistrations.EventLID == eventLID && eventRegistrations.RaceClassLID == raceClassLID && eventRegistrations.IsRegistered == true).SingleOrDefault();
            }

            return eventRegistration;
        }

        /// <summary>
        /// Uses the same filter as GetEventRegistration, but the parameters are ordered eventLID,
        /// driverLID, raceClassLID. Passing arguments in the other method's order would silently
        /// match the wrong row, since all three are long. SingleOrDefault throws on duplicates here
        /// as well.
        /// </summary>
        public EventRegistration GetEventRegistrationByEventLIDDriverLIDRaceClassLID(long eventLID, long driverLID, long raceClassLID)
        {
            EventRegistration eventRegistration;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventRegistration = scoringEngineDbContext.EventRegistrations.AsNoTracking().Where(eventRegistrations => eventRegistrations.EventLID == eventLID && eventRegistrations.DriverLID == driverLID && eventRegistrations.RaceClassLID == raceClassLID).SingleOrDefault();
            }

            return eventRegistration;
        }

        /// <summary>
        /// A row qualifies when either IsPreRegistered or IsRegistered is true. Leaving
        /// raceClassLID null returns every class in the event; passing 7 keeps only rows with
        /// RaceClassLID 7.
        /// </summary>
        public List<EventRegistration> GetEventRegistrationsIsPreRegisteredOrIsRegisteredForEventFilterRaceClass(long eventLID, long? raceClassLID = null)
        {
            List<EventRegistration> eventRegistrations;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                // When raceClassLID is null, the first half of the last OR is true for every row,
                // so the class comparison has no effect. The parentheses keep that OR separate
                // from the AND conditions.
                eventRegistrations = scoringEngineDbContext.EventRegistrations.AsNoTracking().Where(eventRegistrations => eventRegistrations.EventLID == eventLID && (eventRegistrations.IsPreRegistered == true || eventRegistrations.IsRegistered == true) && ((raceClassLID == null) || (eventRegistrations.RaceClassLID == raceClassLID))).ToList();
            }

            return eventRegistrations;
        }

        /// <summary>
        /// Not limited to any event: this returns every registered row in the table.
        /// </summary>
        public List<EventRegistration> GetEventRegistrationsIsRegistered()
        {
            List<EventRegistration> eventRegistrations;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventRegistrations = scoringEngineDbContext.EventRegistrations.AsNoTracking().Where(eventRegistrations => eventRegistrations.IsRegistered == true).ToList();
            }

            return eventRegistrations;
        }

        /// <summary>
        /// Combines the IsRegistered check with a set-of-events filter. An empty eventLIDList
        /// returns nothing.
        /// </summary>
        public List<EventRegistration> GetEventRegistrationsIsRegisteredByEventLIDList(List<long> eventLIDList)
        {
            List<EventRegistration> eventRegistrations;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventRegistrations = scoringEngineDbContext.EventRegistrations.AsNoTracking().Where(eventRegistrations => eventRegistrations.IsRegistered == true && eventLIDList.Contains(eventRegistrations.EventLID)).ToList();
            }

            return eventRegistrations;
        }

        /// <summary>
        /// Same optional race-class filter as the pre-registered variant above, but only rows with
        /// IsRegistered true qualify. Pre-registration alone is not enough.
        /// </summary>
        public List<EventRegistration> GetEventRegistrationsIsRegisteredForEventFilterRaceClass(long eventLID, long? raceClassLID = null)
        {
            List<EventRegistration> eventRegistrations;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventRegistrations = scoringEngineDbContext.EventRegistrations.AsNoTracking().Where(eventRegistrations => eventRegistrations.EventLID == eventLID && eventRegistrations.IsRegistered == true && ((raceClassLID == null) || (eventRegistrations.RaceClassLID == raceClassLID))).ToList();
            }

            return eventRegistrations;
        }

        /// <summary>
        /// Unlike the optional single class above, an empty raceClassLIDs list here matches no row
        /// and returns an empty list instead of every class.
        /// </summary>
        public List<EventRegistration> GetEventRegistrationsIsRegisteredForEventFilterRaceClasses(long eventLID, List<long> raceClassLIDs)
        {
            List<EventRegistration> eventRegistrations;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventRegistrations = scoringEngineDbContext.EventRegistrations.AsNoTracking().Where(eventRegistrations => eventRegistrations.EventLID == eventLID && eventRegistrations.IsRegistered == true && raceClassLIDs.Contains(eventRegistrations.RaceClassLID) == true).ToList();
            }

            return eventRegistrations;
        }

        /// <summary>
        /// Returns all of the driver's registrations for the event, one for each race class found,
        /// including rows that are not registered.
        /// </summary>
        public List<EventRegistration> GetEventRegistrationsByEventLIDDriverLID(long eventLID, long driverLID)
        {
            List<EventRegistration> eventRegistrations;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventRegistrations = scoringEngineDbContext.EventRegistrations.AsNoTracking().Where(eventRegistrations => eventRegistrations.EventLID == eventLID && eventRegistrations.DriverLID == driverLID).ToList();
            }

            return eventRegistrations;
        }

        /// <summary>
        /// Same driver and event match as the previous method, keeping only rows with IsRegistered
        /// true.
        /// </summary>
        public List<EventRegistration> GetEventRegistrationsIsRegisteredForEventLIDDriverLID(long eventLID, long driverLID)
        {
            List<EventRegistration> eventRegistrations;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventRegistrations = scoringEngineDbContext.EventRegistrations.AsNoTracking().Where(eventRegistrations => eventRegistrations.EventLID == eventLID && eventRegistrations.DriverLID == driverLID && eventRegistrations.IsRegistered == true).ToList();
            }

            return eventRegistrations;
        }

        /// <summary>
        /// Gathers a driver's registered rows across several events in one query. An empty
        /// eventLIDList gives an empty result.
        /// </summary>
        public List<EventRegistration> GetEventRegistrationsIsRegisteredForEventLIDListDriverLID(List<long> eventLIDList, long driverLID)
        {
            List<EventRegistration> eventRegistrations;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventRegistrations = scoringEngineDbContext.EventRegistrations.AsNoTracking().Where(eventRegistrations => eventLIDList.Contains(eventRegistrations.EventLID) && eventRegistrations.DriverLID == driverLID && eventRegistrations.IsRegistered == true).ToList();
            }

            return eventRegistrations;
        }

        /// <summary>
        /// Returns every registered row for the event across all race classes; the same as
        /// GetEventRegistrationsIsRegisteredForEventFilterRaceClass with a null class.
        /// </summary>
        public List<EventRegistration> GetEventRegistrationsIsRegisteredForEvent(long eventLID)
        {
            List<EventRegistration> eventRegistrations;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventRegistrations = scoringEngineDbContext.EventRegistrations.AsNoTracking().Where(eventRegistrations => eventRegistrations.EventLID == eventLID && eventRegistrations.IsRegistered == true).ToList();
            }

            return eventRegistrations;
        }

        /// <summary>
        /// Returns all of a driver's registration rows across all events and classes, regardless of
        /// registration flags, with no ordering.
        /// </summary>
        public List<EventRegistration> GetEventRegistrationsByDriverLID(long driverLID)
        {
            List<EventRegistration> eventRegistrations;

            using (ScoringEngineDbContext scoringEngineDbContext = CreateScoringEngineDBContext())
            {
                eventRegistrations = scoringEngineDbContext.EventRegistrations.AsNoTracking().Where(eventRegistrations => eventRegistrations.DriverLID == driverLID).ToList();
            }

            return eventRegistrations;
        }
    }
}
