/*
 * Read-only lookups for the scoring engine's data manager, covering event registrations,
 * round-type point rules and position points, timetables and their items, race-class settings with
 * their main and split settings, and the broadcast setting. Every method opens its own short-lived
 * database context and runs one no-tracking query. It reads the results fully before the context
 * is disposed and returns detached entities. The methods share no state beyond the context factory
 * and can be called in any order. Nothing found gives an empty list or a null entity, and lookups
 * using SingleOrDefault throw when more than one row matches.
 */
using TorteRex.DeviceCenter.LorreFen.Objects;
using TorteRex.ScoringEngine.Model.Enums;
using TorteRex.TimingEngine;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.VisualBasic;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics.Metrics;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime;

namespace TorteRex.ScoringEngine.Model
{
    public partial class DataManager
    {
        /// <summary>
        /// Returns every registration whose EventLID is in the given list. EF Core translates
        /// Contains into an SQL IN filter, so the matching happens in the database in one round
        /// trip. An empty list matches nothing and gives an empty result, and repeated IDs in the
        /// input do not repeat rows.
        /// </summary>
        public List<EventRegistration> GetEventRegistrationsByEventLIDList(List<long> eventLIDList)
        {
            List<EventRegistration> eventsRegistrationList = new List<EventRegistration>();

            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                // AsNoTracking and ToList both run inside the using block, so all rows are read
                // before the context is disposed. The returned entities are detached, and no
                // context from this method records changes made to them.
                eventsRegistrationList = context.EventRegistrations.AsNoTracking()
                    .Where(eventRegistrations => eventLIDList.Contains(eventRegistrations.EventLID))
                    .ToList();
            }

            return eventsRegistrationList;
        }

        /// <summary>
        /// Keeps only registrations that match both the event and the race class. There is no
        /// ordering, so the list comes back in database order, and it is empty when nothing
        /// matches.
        /// </summary>
        public List<EventRegistration> GetEventRegistrationsByEventLIDRaceClassLID (long eventLID, long raceClassLID)
        {
            List<EventRegistration> eventRegistrations = new List<EventRegistration>();

            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventRegistrations = context.EventRegistrations.AsNoTracking()
                    .Where(eventRegistrations => eventRegistrations.EventLID == eventLID
                                                 && eventRegistrations.RaceClassLID == raceClassLID)
                    .ToList();
            }

            return eventRegistrations;
        }

        /// <summary>
        /// Uses the same IN-filter approach as the event-list lookup, but on each registration's
        /// own LID. The result holds at most one row per distinct LID, in no guaranteed order, and
        /// IDs with no row are silently absent.
        /// </summary>
        public List<EventRegistration> GetEventRegistrationsByEventRegistrationLIDList(List<long> eventRegistraitonLIDList)
        {
            List<EventRegistration> eventRegistrations = new List<EventRegistration>();

            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventRegistrations = context.EventRegistrations.AsNoTracking()
                                                               .Where(eventRegistrations => eventRegistraitonLIDList.Contains(eventRegistrations.LID))
                                                               .ToList();
            }
            return eventRegistrations;
        }

        /// <summary>
        /// Returns all registrations of one event, unordered, or an empty list when the event has
        /// none.
        /// </summary>
        public List<EventRegistration> GetEventRegistrationsForEvent(long eventLID)
        {
            List<EventRegistration> eventRegistrations = new List<EventRegistration>();

            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventRegistrations = context.EventRegistrations.AsNoTracking()
                     .Where(eventRegistrations => eventRegistrations.EventLID == eventLID)
                     .ToList();
            }

            return eventRegistrations;
        }


        /// <summary>
        /// FirstOrDefault runs without an OrderBy. If several rules share the event and round type,
        /// the database decides which one is returned. Null comes back when no rule exists.
        /// </summary>
        public EventRoundTypePointRule GetEventRoundTypePointRuleByEventLIDRoundType(long eventLID, RoundType roundType)
        {
            EventRoundTypePointRule? eventRoundTypePointRule;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventRoundTypePointRule = context.EventRoundTypePointRules.AsNoTracking()
                    .Where(eventRoundTypePointRules =>
                    eventRoundTypePointRules.EventLID == eventLID &&
                    eventRoundTypePointRules.RoundType == roundType)
                    .FirstOrDefault();
            }

            return eventRoundTypePointRule;
        }


        /// <summary>
        /// Returns the point rules of every round type of the event in one list, unordered.
        /// </summary>
        public List<EventRoundTypePointRule> GetEventRoundTypePointRulesByEventLID(long eventLID)
        {
            List<EventRoundTypePointRule> eventRoundTypePointRules;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventRoundTypePointRules = context.EventRoundTypePointRules.AsNoTracking()
                    .Where(eventRoundTypePointRules => eventRoundTypePointRules.EventLID == eventLID)
                    .ToList();
            }

            return eventRoundTypePointRules;
        }


        /// <summary>
        /// Returns position points for all round types of the event. The next method narrows this
        /// to one round type.
        /// </summary>
        public List<EventRoundTypePositionPoint> GetEventRoundTypePositionPointsByEventLID(long eventLID)
        {
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventRoundTypePositionPoints = context.EventRoundTypePositionPoints.AsNoTracking()
                    .Where(eventRoundTypePositionPoints => eventRoundTypePositionPoints.EventLID == eventLID)
                    .ToList();
            }

            return eventRoundTypePositionPoints;
        }

        /// <summary>
        /// Same query as above, restricted to a single round type. The list is empty when the event
        /// defines nothing for that round type.
        /// </summary>
        public List<EventRoundTypePositionPoint> GetEventRoundTypePositionPointsByEventLIDRoundType(long eventLID, RoundType roundType)
        {
            List<EventRoundTypePositionPoint> eventRoundTypePositionPoints;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventRoundTypePositionPoints = context.EventRoundTypePositionPoints.AsNoTracking()
                    .Where(eventRoundTypePositionPoints => eventRoundTypePositionPoints.EventLID == eventLID
                        && eventRoundTypePositionPoints.RoundType == roundType)
                    .ToList();
            }

            return eventRoundTypePositionPoints;
        }

        /// <summary>
        /// Returns the items of one timetable sorted ascending by OrderNumber. Items with equal
        /// order numbers keep whatever order the database returns.
        /// </summary>
        public List<EventTimeTableDetailedItem> GetEventTimeTableDetailedItemsByEventTimeTableLID(long eventTimeTableLID)
        {
            List<EventTimeTableDetailedItem> eventTimeTableDetailedItems;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventTimeTableDetailedItems = context.EventTimeTableDetailedItems.AsNoTracking()
                                                                 .Where(eventTimeTableDetailedItems => eventTimeTableDetailedItems.EventTimeTableLID == eventTimeTableLID)
                                                                 .OrderBy(eventTimeTableDetailedItems => eventTimeTableDetailedItems.OrderNumber)
                                                                 .ToList();
            }

            return eventTimeTableDetailedItems;
        }

        /// <summary>
        /// Keeps the OrderNumber sort, but only items of the given round type are returned.
        /// </summary>
        public List<EventTimeTableDetailedItem> GetEventTimeTableDetailedItemsByEventTimeTableLIDRoundType(long eventTimeTableLID, RoundType roundType)
        {
            List<EventTimeTableDetailedItem> eventTimeTableDetailedItems;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventTimeTableDetailedItems = context.EventTimeTableDetailedItems.AsNoTracking()
                                                     .Where(eventTimeTableDetailedItems => eventTimeTableDetailedItems.EventTimeTableLID == eventTimeTableLID
                                                        && eventTimeTableDetailedItems.RoundType == roundType)
                                                     .OrderBy(eventTimeTableDetailedItems => eventTimeTableDetailedItems.OrderNumber)
                                                     .ToList();
            }

            return eventTimeTableDetailedItems;
        }

        /// <summary>
        /// Both date bounds are inclusive. With a start of 09:00 and an end of 12:00, an item
        /// starting exactly at 12:00 is included and one starting at 12:00:01 is not. The result is
        /// sorted by OrderNumber, not by StartDateTime, so an item later in the window can come
        /// first if its order number is lower.
        /// </summary>
        public List<EventTimeTableDetailedItem> GetEventTimeTableDetailedItemsByEventTimeTableLIDStartDateOrderByOrderNumber(long eventTimeTableLID, DateTime startDateTime, DateTime endDateTime)
        {
            List<EventTimeTableDetailedItem> eventTimeTableDetailedItems = new List<EventTimeTableDetailedItem>();

            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventTimeTableDetailedItems = context.EventTimeTableDetailedItems.AsNoTracking()
                    .Where(eventTimeTableDetailedItems => eventTimeTableDetailedItems.EventTimeTableLID == eventTimeTableLID
                                                       && eventTimeTableDetailedItems.StartDateTime >= startDateTime
                                                       && eventTimeTableDetailedItems.StartDateTime <= endDateTime)
                    .OrderBy(eventTimeTableDetailedItems => eventTimeTableDetailedItems.OrderNumber)
                    .ToList();
            }

            return eventTimeTableDetailedItems;
        }

        /// <summary>
        /// Uses the same window and sort as the list method above but returns only its first
        /// element. That is the item with the lowest OrderNumber whose start lies in the window, or
        /// null when none does. Example: items with OrderNumber 3 at 10:00 and OrderNumber 1 at
        /// 11:00, both inside the window, return the 11:00 item.
        /// </summary>
        public EventTimeTableDetailedItem GetEventTimeTableDetailedItemFirstOnStartDate(long eventTimeTableLID, DateTime startDateTime, DateTime endDateTime)
        {
            EventTimeTableDetailedItem? eventTimeTableDetailedItem;

            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventTimeTableDetailedItem = context.EventTimeTableDetailedItems.AsNoTracking()
                    .Where(eventTimeTableDetailedItems => eventTimeTableDetailedItems.EventTimeTableLID == eventTimeTableLID
                                                       && eventTimeTableDetailedItems.StartDateTime >= startDateTime
                                                       && eventTimeTableDetailedItems.StartDateTime <= endDateTime)
                    .OrderBy(eventTimeTableDetailedItems => eventTimeTableDetailedItems.OrderNumber)
                    .Take(1)
                    .FirstOrDefault();
            }

            return eventTimeTableDetailedItem;
        }

        /// <summary>
        /// SingleOrDefault returns null when there is no match. It throws InvalidOperationException
        /// when two main settings of the same class setting share this ladder fraction, so the
        /// lookup depends on that pair being unique.
        /// </summary>
        public EventRaceClassMainSetting GetEventRaceClassMainSettingByLadderFraction(long eventRaceClassSettingLID, long ladderFraction)
        {
            EventRaceClassMainSetting? eventRaceClassMainSetting;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventRaceClassMainSetting = context.EventRaceClassMainSettings.AsNoTracking()
                    .Where(eventRaceClassMainSettings => eventRaceClassMainSettings.EventRaceClassSettingLID == eventRaceClassSettingLID
                                                      && eventRaceClassMainSettings.LadderFraction == ladderFraction)
                    .SingleOrDefault();
            }

            return eventRaceClassMainSetting;
        }

        /// <summary>
        /// Behaves like the ladder-fraction lookup, keyed by letter instead. The string equality
        /// runs in the database, so case handling follows the column's collation.
        /// </summary>
        public EventRaceClassMainSetting GetEventRaceClassMainSettingByLetter(long eventRaceClassSettingLID, string letter)
        {
            EventRaceClassMainSetting? eventRaceClassMainSetting;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventRaceClassMainSetting = context.EventRaceClassMainSettings.AsNoTracking()
                    .Where(eventRaceClassMainSettings => eventRaceClassMainSettings.EventRaceClassSettingLID == eventRaceClassSettingLID
                                                      && eventRaceClassMainSettings.Letter == letter)
                    .SingleOrDefault();
            }

            return eventRaceClassMainSetting;
        }

        /// <summary>
        /// The filter joins letter and ladder fraction with AND, so a row must match both to be
        /// returned. A row matching only one of them is not returned. Null, a single match and
        /// duplicates are handled as in the two lookups above.
        /// </summary>
        public EventRaceClassMainSetting GetEventRaceClassMainSettingByLetterOrLadderFraction(long eventRaceClassSettingLID, string letter, long? ladderFraction)
        {
            EventRaceClassMainSetting? eventRaceClassMainSetting;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventRaceClassMainSetting = context.EventRaceClassMainSettings.AsNoTracking()
                    .Where(eventRaceClassMainSettings => eventRaceClassMainSettings.EventRaceClassSettingLID == eventRaceClassSettingLID
                                                      && eventRaceClassMainSettings.Letter == letter
                                                      && eventRaceClassMainSettings.LadderFraction == ladderFraction)
                    .SingleOrDefault();
            }

            return eventRaceClassMainSetting;
        }

        /// <summary>
        /// Sorts by letter length first and then alphabetically. Letters A, AA and B come out as A,
        /// B, AA, so every one-letter main comes before any two-letter one, unlike a plain string
        /// sort that would give A, AA, B.
        /// </summary>
        public List<EventRaceClassMainSetting> GetEventRaceClassMainSettingsOrderByMainLetterOrdering(long eventRaceClassSettingLID)
        {
            List<EventRaceClassMainSetting> eventRaceClassMainSettings = new List<EventRaceClassMainSetting>();
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventRaceClassMainSettings = context.EventRaceClassMainSettings.AsNoTracking()
                    .Where(eventRaceClassMainSettings => eventRaceClassMainSettings.EventRaceClassSettingLID == eventRaceClassSettingLID)
                    .OrderBy(eventRaceClassMainSettings => eventRaceClassMainSettings.Letter.Length)
                    .ThenBy(eventRaceClassMainSettings => eventRaceClassMainSettings.Letter)
                    .ToList();
            }
            return eventRaceClassMainSettings;
        }

        /// <summary>
        /// Returns the split settings of one class setting in ascending SectorNumber order, or an
        /// empty list when none exist.
        /// </summary>
        public List<EventRaceClassSplitSetting> GetEventRaceClassSplitSettingsByEventRaceClassSettingLIDOrderBySectorNumber(long eventRaceClassSettingLID)
        {
            List<EventRaceClassSplitSetting> eventRaceClassSplitSettings;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventRaceClassSplitSettings = context.EventRaceClassSplitSettings.AsNoTracking()
                                                                 .Where(eventRaceClassSplitSettings => eventRaceClassSplitSettings.EventRaceClassSettingLID == eventRaceClassSettingLID)
                                                                 .OrderBy(eventRaceClassSplitSettings => eventRaceClassSplitSettings.SectorNumber)
                                                                 .ToList();
            }
                
            return eventRaceClassSplitSettings;
        }

        /// <summary>
        /// Expects at most one setting per event and race class. Returns null when the pair has
        /// none and throws when it has several.
        /// </summary>
        public EventRaceClassSetting GetEventRaceClassSettingByEventLIDRaceClassLID(long eventLID, long raceClassLID)
        {
            EventRaceClassSetting? eventRaceClassSetting;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventRaceClassSetting = context.EventRaceClassSettings.AsNoTracking()
                                        .Where(eventRaceClassSettings => eventRaceClassSettings.EventLID == eventLID
                                                                      && eventRaceClassSettings.RaceClassLID == raceClassLID)
                                        .SingleOrDefault();
            }

            return eventRaceClassSetting;
        }

        /// <summary>
        /// Treats OrderNumber as a position within one event. The lookup returns null for an unused
        /// position and throws if two settings of the event share it.
        /// </summary>
        public EventRaceClassSetting GetEventRaceClassSettingByOrderNumber(long eventLID, long orderNumber)
        {
            EventRaceClassSetting? eventRaceClassSetting;

            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventRaceClassSetting = context.EventRaceClassSettings.AsNoTracking()
                                        .Where(eventRaceClassSettings => eventRaceClassSettings.EventLID == eventLID
                                                                      && eventRaceClassSettings.OrderNumber == orderNumber)
                                        .SingleOrDefault();
            }
                
            return eventRaceClassSetting;
        }

        /// <summary>
        /// Has no event filter, so it returns every setting in the table across all events, sorted
        /// only by OrderNumber. Settings of different events with the same order number end up next
        /// to each other.
        /// </summary>
        public List<EventRaceClassSetting> GetEventRaceClassSettings()
        {
            List<EventRaceClassSetting> eventRaceClassSettings;

            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventRaceClassSettings = context.EventRaceClassSettings.AsNoTracking()
                                                .OrderBy(eventRaceClassSettings => eventRaceClassSettings.OrderNumber)
                                                .ToList();
            }
                
            return eventRaceClassSettings;
        }

        /// <summary>
        /// Returns one event's settings sorted ascending by OrderNumber.
        /// </summary>
        public List<EventRaceClassSetting> GetEventRaceClassSettingsByEventLIDByOrderNumber(long eventLID)
        {
            List<EventRaceClassSetting> eventRaceClassSettings;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventRaceClassSettings = context.EventRaceClassSettings.AsNoTracking()
                                                .Where(eventRaceClassSettings => eventRaceClassSettings.EventLID == eventLID)
                                                .OrderBy(eventRaceClassSettings => eventRaceClassSettings.OrderNumber)
                                                .ToList();
            }

            return eventRaceClassSettings;
        }

        /// <summary>
        /// Uses an inner join on RaceClassLID against the race class LID. Settings whose race class
        /// is inactive, or has no race class row at all, are left out. Select runs after the sort
        /// and keeps only the setting half of each joined pair.
        /// </summary>
        public List<EventRaceClassSetting> GetEventRaceClassSettingsRaceClassIsActiveByEventLID(long eventLID)
        {
            List<EventRaceClassSetting> eventRaceClassSettings;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventRaceClassSettings = context.EventRaceClassSettings.AsNoTracking()
                                                .Join(context.RaceClasses.AsNoTracking(), eventRaceClassSettings => eventRaceClassSettings.RaceClassLID, raceClasses => raceClasses.LID, (eventRaceClassSettings, raceClasses) => new { eventRaceClassSettings, raceClasses })
                                                .Where(h => h.eventRaceClassSettings.EventLID == eventLID && h.raceClasses.IsActive == true)
                                                .OrderBy(h => h.eventRaceClassSettings.OrderNumber)
                                                .Select(h => h.eventRaceClassSettings)
                                                .ToList();
            }
            return eventRaceClassSettings;
        }

        /// <summary>
        /// Finds the highest OrderNumber among the event's settings by sorting descending and
        /// taking the first row. Example: order numbers 1, 2 and 5 give 5.
        /// </summary>
        public long GetEventRaceClassSettingsMaxOrderNumber(long eventLID)
        {
            EventRaceClassSetting? eventRaceClassSettings;

            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventRaceClassSettings = context.EventRaceClassSettings.AsNoTracking()
                                                .Where(eventRaceClassSettings => eventRaceClassSettings.EventLID == eventLID)
                                                .OrderByDescending(eventRaceClassSettings => eventRaceClassSettings.OrderNumber)
                                                .FirstOrDefault();
            }

            // An event with no settings yields no row, and the method reports 0 instead of null.
            if (eventRaceClassSettings == null)
            {
                return 0;
            }

            return eventRaceClassSettings.OrderNumber; 
        }

        /// <summary>
        /// Expects one timetable per event. Returns null when the event has none and throws when it
        /// has more than one.
        /// </summary>
        public EventTimeTable GetEventTimeTableByEventLID(long eventLID)
        {
            EventTimeTable? eventTimeTable;

            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                eventTimeTable = context.EventTimeTables.AsNoTracking()
                                                       .Where(eventTimeTables => eventTimeTables.EventLID == eventLID)
                                                       .SingleOrDefault();
            }

            return eventTimeTable;
        }

        /// <summary>
        /// Has no filter and no ordering, so the returned row is predictable only when the table
        /// holds a single row. FirstOrDefault gives null when the table is empty.
        /// </summary>
        public AlvedorBroadcastSetting GetAlvedorBroadcastSetting()
        {
            AlvedorBroadcastSetting alvedorBroadcastSetting;
            using (ScoringEngineDbContext context = CreateScoringEngineDBContext())
            {
                alvedorBroadcastSetting = context.AlvedorBroadcastSettings.AsNoTracking()
                    .Select(alvedorBroadcastSettings => alvedorBroadcastSettings)
                    .FirstOrDefault();

            }
            return alvedorBroadcastSetting;
        }
        
    }
}
