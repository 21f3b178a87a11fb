/*
 * Holds the rules that decide which round types an event may hold for its event type, plus two
 * routines that write round and race entry changes. The check methods read rounds, timetable
 * items, races, entries and registrations through ScoringEngineGlobal.DataManager, or take them as
 * arguments, and answer yes/no or a count without changing anything. The creation check is a thin
 * wrapper over the creation count, so both share one rule table. The two writing methods each open
 * one database context, route every update through it, and call SaveChanges once at the end, so
 * their changes are saved together after the loop. The clearing routine also queues a cloud lineup
 * for each round it touched.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class EventHelper
    {
        #region Methods
        /// <summary>
        /// Answers whether the best-number-rounds count applies to a main seeding type. Only the
        /// eight listed types return true. RotorRiot323Open is named explicitly but shares the
        /// default branch, so it returns false like any unlisted type.
        /// </summary>
        public static bool IsBestNumberRoundsCountVisible(MainSeedingType mainSeedingType)
        {
            switch (mainSeedingType)
            {
                case MainSeedingType.MLAK7Wing:
                case MainSeedingType.MLAK7Heat:
                case MainSeedingType.MLG24Heat:
                case MainSeedingType.MLG24OpenRound:
                case MainSeedingType.MLS2OpenRound:
                case MainSeedingType.MLST19Heat:
                case MainSeedingType.MLST19RaceZSchweiz:
                case MainSeedingType.MLU17Open:
                    return true;

                case MainSeedingType.RotorRiot323Open:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks if Even Rounds can be changed to selected EventType.
        /// </summary>
        /// <returns>Can be changed or not</returns>
        public static bool CheckIfEventRoundsCanBeChangedToSelectedEventType(long eventLID, EventType eventType)
        {
            // Loads the event's active rounds in order-number order. An event with no rounds
            // accepts any event type, even one the switch below does not handle, because nothing
            // exists that could conflict.
            List<Round> rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(eventLID);
            if (rounds.Count == 0)
                return true;
            
            // Event type switch, changes can be made if needed.
            switch (eventType)
            {
                // Hot lap
                case EventType.ClassHotLap:
                    // A hot lap event accepts every round type, so existing rounds never block the
                    // switch.
                    return true;
                
                // Qualify
                case EventType.ClassQualify:
                // Qualify and qualify-final events share one rule: any existing Final or OpenRound
                // blocks the switch. Heat, Elimination, WingRacing7 and RaceZSchweiz rounds do not
                // block it.
                case EventType.ClassQualifyFinal:
                    if (rounds.Where(x => x.Type == RoundType.Final).Any())
                        return false;
                    if (rounds.Where(x => x.Type == RoundType.OpenRound).Any())
                        return false;
                    return true;

                // Elimination
                case EventType.ClassElimination:
                    // Elimination is stricter than qualify. Heat rounds block it as well as Final
                    // and OpenRound, because heats are qualifying rounds.
                    if (rounds.Where(x => x.Type == RoundType.Final).Any())
                        return false;
                    if (rounds.Where(x => x.Type == RoundType.OpenRound).Any())
                        return false;
                    if (rounds.Where(x => x.Type == RoundType.Heat).Any())
                        return false;
                    return true;
            }

            // Reached only when rounds exist and the event type has no case above, so such a
            // switch is refused.
            return false;
        }

        /// <summary>
        /// Checks if Event Time Table can be changed to selected EventType.
        /// </summary>
        /// <returns>Can be changed or not</returns>
        public static bool CheckIfEventTimeTableCanBeChangedToSelectedEventType(long eventLID, EventType eventType)
        {
            // Applies the same rules as the rounds check, but to the planned timetable rather than
            // the created rounds. An event with no timetable has nothing to conflict with, so it
            // accepts any type.
            EventTimeTable eventTimeTable = ScoringEngineGlobal.DataManager.GetEventTimeTableByEventLID(eventLID);
            if (eventTimeTable == null)
                return true;

            // The detailed items carry their own RoundType, and the switch below tests that value,
            // just as the rounds check tests Round.Type.
            List<EventTimeTableDetailedItem> detailedItems = ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventTimeTableLID(eventTimeTable.LID);
            // Event type switch, changes can be made if needed.
            switch (eventType)
            {
                // Hot lap
                case EventType.ClassHotLap:
                    return true;

                // Qualify
                case EventType.ClassQualify:
                case EventType.ClassQualifyFinal:
                    if (detailedItems.Where(x => x.RoundType == RoundType.Final).Any())
                        return false;
                    if (detailedItems.Where(x => x.RoundType == RoundType.OpenRound).Any())
                        return false;
                    return true;

                // Elimination
                case EventType.ClassElimination:
                    if (detailedItems.Where(x => x.RoundType == RoundType.Final).Any())
                        return false;
                    if (detailedItems.Where(x => x.RoundType == RoundType.OpenRound).Any())
                        return false;
                    if (detailedItems.Where(x => x.RoundType == RoundType.Heat).Any())
                        return false;
                    return true;
            }

            // An unhandled event type is refused here. This differs from the null-timetable case
            // above, which accepts any type.
            return false;
        }

        /// <summary>
        /// Checks if selected Round Type is available depending on selected Event Type.
        /// </summary>
        /// <returns>Yes or no for availability</returns>
        public static bool IsRoundTypeAvailableInEvent(EventType eventType, RoundType roundType)
        {
            // Event type switch, changes can be made if needed.
            switch (eventType)
            {
                // All round types
                case EventType.ClassHotLap:
                    // Hot lap allows all six round types. A round type outside this list falls
                    // through to false.
                    switch (roundType)
                    {
                        case RoundType.Heat:
                        case RoundType.Elimination:
                        case RoundType.OpenRound:
                        case RoundType.RaceZSchweiz:
                        case RoundType.Final:
                        case RoundType.WingRacing7:
                            return true;
                    }
                    return false;

                // Elimination, wing racing and heat round types
                case EventType.ClassQualify:
                    // A qualify event allows only Heat, Elimination and WingRacing7. OpenRound,
                    // RaceZSchweiz and Final are refused explicitly.
                    switch (roundType)
                    {
                        case RoundType.Heat:
                        case RoundType.Elimination:
                        case RoundType.WingRacing7:
                            return true;

                        case RoundType.OpenRound:
                        case RoundType.RaceZSchweiz:
                        case RoundType.Final:
                            return false;
                    }
                    return false;

                // Elimination, wing racing and heat round types
                case EventType.ClassQualifyFinal:
                    // Qualify-final uses exactly the same table as qualify here. The two event
                    // types only differ elsewhere, if at all.
                    switch (roundType)
                    {
                        case RoundType.Heat:
                        case RoundType.Elimination:
                        case RoundType.WingRacing7:
                            return true;

                        case RoundType.OpenRound:
                        case RoundType.RaceZSchweiz:
                        case RoundType.Final:
                            return false;
                    }
                    return false;

                // No round types
                case EventType.ClassElimination:
                    // Elimination allows no round type. Every case returns false, so this method
                    // gives false for any round type of this event type.
                    switch (roundType)
                    {
                        case RoundType.Heat:
                        case RoundType.Elimination:
                        case RoundType.OpenRound:
                        case RoundType.RaceZSchweiz:
                        case RoundType.Final:
                        case RoundType.WingRacing7:
                            return false;
                    }
                    return false;
            }

            // An unknown event type makes every round type unavailable.
            return false;
        }

        /// <summary>
        /// Checks if selected Round Type is available for switching depending on selected Event Type.
        /// </summary>
        /// <returns>Yes or no for availability</returns>
        public static bool IsRoundTypeAvailableForSwitchingToInEvent(EventType eventType, long qualifyingRoundsToComplete, List<Round> rounds, RoundType roundType)
        {
            // Final can never be a switch target, whatever the event type or existing rounds.
            if (roundType == RoundType.Final)
                return false;

            // Counts default to zero, so a null rounds list behaves like an event with no rounds.
            int heatRoundCount = 0;
            int openRoundCount = 0;
            int raceZSchweizRoundCount = 0;   

            // Only Heat, OpenRound and RaceZSchweiz are counted. These are the types whose
            // existing number limits a switch.
            if (rounds != null)
            {
                heatRoundCount = rounds.Where(x => x.Type == RoundType.Heat).Count();
                openRoundCount = rounds.Where(x => x.Type == RoundType.OpenRound).Count();
                raceZSchweizRoundCount = rounds.Where(x => x.Type == RoundType.RaceZSchweiz).Count();

            }

            // OpenRound and RaceZSchweiz are one-per-event. Once one exists, switching another
            // round to that type is refused before the event type is even considered.
            if (openRoundCount > 0 && roundType == RoundType.OpenRound)
                return false;
            if (raceZSchweizRoundCount > 0 && roundType == RoundType.RaceZSchweiz)
                return false;

            // Event type switch, changes can be made if needed.
            switch (eventType)
            {
                // All round types
                case EventType.ClassHotLap:
                    // For hot lap, every type that passed the earlier guards is allowed. Final was
                    // already refused at the top, so it still ends up false.
                    switch (roundType)
                    {
                        case RoundType.Heat:
                        case RoundType.Elimination:
                        case RoundType.OpenRound:
                        case RoundType.RaceZSchweiz:
                        case RoundType.Final:
                        case RoundType.WingRacing7:
                            return true;
                    }
                    return false;

                // Elimination and wing racing round types, heat rounds up to qualifying rounds required
                case EventType.ClassQualify:
                    switch (roundType)
                    {
                        case RoundType.Elimination:
                        case RoundType.WingRacing7:
                            return true;

                        case RoundType.Heat:
                            // A heat is allowed only while the event has fewer heats than the
                            // required qualifying rounds. With qualifyingRoundsToComplete = 3 and
                            // two heats this gives true; with three heats it gives false.
                            return heatRoundCount < qualifyingRoundsToComplete;

                        case RoundType.OpenRound:
                        case RoundType.RaceZSchweiz:
                        case RoundType.Final:
                            return false;
                    }
                  
                    return false;

                // Elimination and wing racing round types, heat rounds up to qualifying rounds required
                case EventType.ClassQualifyFinal:
                    switch (roundType)
                    {
                        case RoundType.Elimination:
                        case RoundType.WingRacing7:
                            return true;

                        case RoundType.Heat:
                            // Same heat cap as qualify. For example, with 4 required and 4
                            // existing heats, 4 < 4 is false, so the switch is refused.
                            return heatRoundCount < qualifyingRoundsToComplete;

                        case RoundType.OpenRound:
                        case RoundType.RaceZSchweiz:
                        case RoundType.Final:
                            return false;
                    }
                    return false;                

                // No round types
                case EventType.ClassElimination:
                    // Elimination events allow no switch target at all.
                    switch (roundType)
                    {
                        case RoundType.Heat:
                        case RoundType.Elimination:
                        case RoundType.OpenRound:
                        case RoundType.RaceZSchweiz:
                        case RoundType.Final:
                        case RoundType.WingRacing7:
                            return false;
                    }
                    return false;
            }

            // An unknown event type allows no switch.
            return false;
        }

        /// <summary>
        /// Checks if selected Round Type is available for creation depending on selected Event Type.
        /// </summary>
        /// <returns>Yes or no for availability</returns>
        public static bool IsRoundTypeAvailableForCreationInEvent(EventType eventType, long qualifyingRoundsToComplete, List<Round> rounds, RoundType roundType)
        {
            // Creation is allowed whenever at least one more round of the type may be created.
            // Int64.MaxValue (no limit) and 1 (single slot free) both count as yes.
            return RoundTypeAvailableForCreationInEventCount(eventType, qualifyingRoundsToComplete, rounds, roundType) > 0;
        }

        /// <summary>
        /// Checks number of allowed Rounds of selected Round Type are available for creation in selected Event Type.
        /// </summary>
        /// <returns>Number of Rounds of Round Type allowed</returns>
        public static long RoundTypeAvailableForCreationInEventCount(EventType eventType, long qualifyingRoundsToComplete, List<Round> rounds, RoundType roundType)
        {
            // Final is counted here too, unlike in the switching check, because hot lap limits
            // creation of finals to one.
            int heatRoundCount = 0;
            int openRoundCount = 0;
            int raceZSchweizRoundCount = 0;
            int finalRoundCount = 0;

            // A null list leaves every count at zero, which gives the widest allowance below.
            if (rounds != null)
            {
                heatRoundCount = rounds.Where(x => x.Type == RoundType.Heat).Count();
                openRoundCount = rounds.Where(x => x.Type == RoundType.OpenRound).Count();
                raceZSchweizRoundCount = rounds.Where(x => x.Type == RoundType.RaceZSchweiz).Count();
                finalRoundCount = rounds.Where(x => x.Type == RoundType.Final).Count();

            }

            // Event type switch, changes can be made if needed.
            switch (eventType)
            {
                // All round types
                case EventType.ClassHotLap:
                    switch (roundType)
                    {
                        case RoundType.Heat:
                            // Int64.MaxValue stands for no limit on how many of this type may be
                            // created.
                            return Int64.MaxValue;

                        case RoundType.Elimination:
                            return Int64.MaxValue;

                        case RoundType.WingRacing7:
                            return Int64.MaxValue;

                        case RoundType.OpenRound:
                            // One-per-event types return 1 while none exists and 0 after. For
                            // example, no open round gives 1, and one existing open round gives 0.
                            return openRoundCount > 0 ? 0 : 1;

                        case RoundType.RaceZSchweiz:
                            return raceZSchweizRoundCount > 0 ? 0 : 1;

                        case RoundType.Final:
                            // Hot lap is the only event type that may create a Final, and only
                            // while none exists.
                            return finalRoundCount > 0 ? 0 : 1;
                    }
                    return 0;

                // Heat rounds up to qualifying rounds required
                case EventType.ClassQualify:
                    switch (roundType)
                    {
                        case RoundType.Elimination:
                            return Int64.MaxValue;

                        case RoundType.WingRacing7:
                            return Int64.MaxValue;

                        case RoundType.Heat:
                            // Returns the heats still missing, never negative. The subtraction is
                            // long minus int. With 5 required and 2 heats, 5 − 2 = 3; with 6
                            // heats, 5 − 6 = −1 is raised to 0.
                            return Math.Max(qualifyingRoundsToComplete - heatRoundCount, 0);

                        case RoundType.OpenRound:
                            return openRoundCount > 0 ? 0 : 1;

                        case RoundType.RaceZSchweiz:
                            return raceZSchweizRoundCount > 0 ? 0 : 1;

                        case RoundType.Final:
                            // Qualify events may not create finals even when none exists.
                            return 0;
                    }
                    return 0;

                // Heat rounds up to qualifying rounds required
                case EventType.ClassQualifyFinal:
                    switch (roundType)
                    {
                        case RoundType.Elimination:
                            return Int64.MaxValue;

                        case RoundType.WingRacing7:
                            return Int64.MaxValue;

                        case RoundType.Heat:
                            // Same remaining-heat calculation as qualify. With 4 required and 0
                            // heats this returns 4.
                            return Math.Max(qualifyingRoundsToComplete - heatRoundCount, 0);

                        case RoundType.OpenRound:
                            return openRoundCount > 0 ? 0 : 1;

                        case RoundType.RaceZSchweiz:
                            return raceZSchweizRoundCount > 0 ? 0 : 1;

                        case RoundType.Final:
                            return 0;
                    }
                    return 0;

                // No round types
                case EventType.ClassElimination:
                    switch (roundType)
                    {
                        case RoundType.Heat:
                        case RoundType.Elimination:
                        case RoundType.OpenRound:
                        case RoundType.RaceZSchweiz:
                        case RoundType.Final:
                        case RoundType.WingRacing7:
                            // Elimination events allow zero rounds of every type.
                            return 0;
                    }
                    return 0;
            }

            // An unknown event type allows no creation.
            return 0;
        }

        /// <summary>
        /// Checks if Driver Pre Registered or Driver is Registered for RaceClass.
        /// </summary>
        /// <returns>Yes or no for pre registered</returns>
        public static bool CheckIfDriverIsPreRegisteredOrIsRegisteredForRaceClass(long eventLID, long raceClassLID)
        {
            // True when the filtered registration query returns at least one row for this event
            // and race class; an empty result gives false.
            if (ScoringEngineGlobal.DataManager.GetEventRegistrationsIsPreRegisteredOrIsRegisteredForEventFilterRaceClass(eventLID, raceClassLID).Count > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Checks if a race class is being raced in an event.
        /// </summary>
        public static bool CheckIfRaceClassIsBeingRaced(long eventLID, long raceClassLID)
        {
            // get races and race entries for the event.
            List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveForEvent(eventLID);
            // Races are gathered first so their entries can be looked up by race LID in one query.
            List<long> raceLIDs = races.Select(x => x.LID).ToList();
            // Each entry yields its registration LID. A registration entered in several races
            // appears more than once; this only affects the lookup list.
            List<long> eventRegistrationLIDs = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(raceLIDs).Select(x => x.EventRegistrationLID).ToList();
            // Registrations are resolved from the entries, so only drivers actually placed in a
            // race are considered, not every registered driver.
            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsByEventRegistrationLIDList(eventRegistrationLIDs);

            // does the event have rounds in the specified race class?
            if (races.Where(x => x.RaceClassLID == raceClassLID).Any())
                return true;

            // does the event have registerd drivers in the specified race class?
            if (eventRegistrations.Where(x => x.RaceClassLID == raceClassLID).Any())
                return true;

            // Neither a race of the class nor an entered registration of the class was found.
            return false;
        }

        /// <summary>
        /// Clears transponder rentals in event for driver race class.
        /// </summary>
        public static void ClearTransponderRentalsInEventForDriverRaceClass(long eventLID, long driverLID, long raceClassLID)
        {
            Event evt = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
            // Rounds, races and entries are loaded once before the loop and then matched in
            // memory, so the loop itself issues no reads.
            List<Round> rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(eventLID);
            List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveForEvent(eventLID);
            List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRaceLIDListByOrderNumber(races.Select(x => x.LID).ToList());

            // Only registrations marked registered for the event are loaded. An entry whose
            // registration is not in this list is skipped by the null check below.
            List<EventRegistration> eventRegistrations = ScoringEngineGlobal.DataManager.GetEventRegistrationsIsRegisteredForEvent(eventLID);

            // All entry updates share this context and are saved together after every round has
            // been processed.
            using (ScoringEngineDbContext context = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                foreach (Round round in rounds)
                {
                    // Reset for each round, so a lineup is queued only for rounds where at least
                    // one entry actually changed.
                    bool roundUpdatesMade = false;

                    foreach (Race raceInRound in races.Where(x => x.RoundLID == round.LID).ToList())
                    {
                        // Only races with no start time that are not complete are touched. Races
                        // already started or finished keep their rental data.
                        if (raceInRound.StartMicrosecondsUTC == null && raceInRound.IsComplete == false)
                        {
                            foreach (RaceEntry raceEntryInRace in raceEntries.Where(x => x.RaceLID == raceInRound.LID).ToList())
                            {
                                // FirstOrDefault returns null when the entry's registration is not
                                // among the registered ones, and the next check skips such
                                // entries.
                                EventRegistration eventRegistration = eventRegistrations.Where(x => x.LID == raceEntryInRace.EventRegistrationLID).FirstOrDefault();

                                // event registration matches driver and race class
                                if (eventRegistration != null && eventRegistration.DriverLID == driverLID && eventRegistration.RaceClassLID == raceClassLID)
                                {
                                    // if rental is set, clear it
                                    if (raceEntryInRace.TransponderRentalColor != null || raceEntryInRace.TransponderRentalNumber != null || raceEntryInRace.TransponderRentalTransponderNumber != null)
                                    {
                                        // All three rental fields are cleared together, even if
                                        // only one was set, so no partial rental remains.
                                        raceEntryInRace.TransponderRentalColor = null;
                                        raceEntryInRace.TransponderRentalNumber = null;
                                        raceEntryInRace.TransponderRentalTransponderNumber = null;
                                        // Staged through the shared context, so nothing is stored
                                        // until SaveChanges runs below.
                                        ScoringEngineGlobal.DataManager.UpdateRaceEntry(raceEntryInRace, context);
                                        // Set only when a rental existed, so entries without
                                        // rentals cause no update and no lineup queueing.
                                        roundUpdatesMade = true;
                                    }
                                }
                            }
                        }
                    }

                    // Queued at most once per round, however many entries in it changed. This
                    // happens inside the loop, before the save below commits the entries.
                    if (roundUpdatesMade)
                        CloudHelper.QueueLineup(round.LID);
                }
                // Commits all staged entry updates at once. An exception before this point leaves
                // none of them saved.
                context.SaveChanges();
            }

        }

        /// <summary>
        /// Sets the Type Order Numbers Of all rounds in an event.
        /// </summary>
        public static void NumberRoundTypeOrderNumbers(long eventLID)
        {
            // One context collects every round update, so the renumbering is saved in a single
            // SaveChanges.
            using (ScoringEngineDbContext context = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
            {
                // Rounds come in order-number order, so type numbers follow the event's round
                // order.
                List<Round> rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(eventLID);
                // Each counted type has its own counter. The counter for Heat is named qualifying,
                // because heats serve as the qualifying rounds.
                int eliminationCount = 0;
                int wingRacingCount = 0;
                int qualifyingCount = 0;

                foreach (Round round in rounds)
                {
                    switch (round.Type)
                    {
                        case RoundType.Elimination:
                            // Numbers start at 1 within each type. For example, rounds Heat, Heat,
                            // Elimination, Heat, Final get 1, 2, 1, 3, 1.
                            round.TypeOrderNumber = eliminationCount + 1;
                            ScoringEngineGlobal.DataManager.UpdateRound(round, context);
                            eliminationCount++;
                            break;

                        case RoundType.WingRacing7:
                            round.TypeOrderNumber = wingRacingCount + 1;
                            ScoringEngineGlobal.DataManager.UpdateRound(round, context);
                            wingRacingCount++;
                            break;

                        case RoundType.Heat:
                            round.TypeOrderNumber = qualifyingCount + 1;
                            ScoringEngineGlobal.DataManager.UpdateRound(round, context);
                            qualifyingCount++;
                            break;

                        case RoundType.OpenRound:
                        case RoundType.RaceZSchweiz:
                        case RoundType.Final:
                            // One-per-event types are always numbered 1. A round whose type has no
                            // case here is left unchanged and not updated.
                            round.TypeOrderNumber = 1;
                            ScoringEngineGlobal.DataManager.UpdateRound(round, context);
                            break;
                    }
                }
                // Saves every renumbered round together.
                context.SaveChanges();
            }
        }

        #endregion
    }
}
