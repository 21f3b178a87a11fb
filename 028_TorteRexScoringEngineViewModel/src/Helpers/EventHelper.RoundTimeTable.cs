/*
 * Manages a round's place in an event time table through ScoringEngineGlobal.DataManager.
 * DeleteRound calls the soft-delete methods for a round and its races, then bulk-deletes every
 * timing record tied to the round's race entries, and finally the entries themselves.
 * AddRoundItemsToTimeTable lays out an optional warm-up slot and a race slot per race from a
 * chosen position and start time, saves them, then pushes later items on the same day back by the
 * inserted order count and duration. IsRoundRaceAlreadyInTimeTable finds a matching item, and
 * UpdateEventTimeTableRaceInformationRaceClass fills display fields on time table view models from
 * the race behind each row.
 */
using TorteRex.ScoringEngine.Model;
using TorteRex.ScoringEngine.Model.Enums;
using Microsoft.EntityFrameworkCore;
using System.Collections.ObjectModel;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class EventHelper
    {
        /// <summary>
        /// The race LIDs and race entry LIDs are collected up front, before any delete call runs,
        /// so that every later step works from the same fixed lists whatever the deletes change.
        /// </summary>
        public static void DeleteRound(long roundLID)
        {
            List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundLID);
            // Starts empty so the soft delete and the entry-based lookups below get an empty list,
            // not null, when the round has no active races.
            List<long> raceRemoveLIDs = [];
            if (races.Count > 0)
            {
                raceRemoveLIDs = races.Select(x => x.LID).ToList();
            }

            List<RaceEntry> raceEntries = ScoringEngineGlobal.DataManager.GetRaceEntriesByRoundLIDByOrderNumber(roundLID);
            List<long> raceEntryRemoveLIDs = [];
            if (raceEntries.Count > 0)
            {
                raceEntryRemoveLIDs = raceEntries.Select(x => x.LID).ToList();
            }

            // The round and its races go through the soft-delete calls, while the per-entry
            // records below go through bulk and list delete calls.
            ScoringEngineGlobal.DataManager.SoftDeleteRound(roundLID);
            ScoringEngineGlobal.DataManager.SoftDeleteRaces(raceRemoveLIDs);

            // Each kind of child record (transponders, laps, sectors, segments, pit stops, speed
            // traps, joker lanes, adjustments) is found by the entry LIDs and removed before the
            // entries themselves are deleted on the last line.
            List<RaceTransponder> raceTransponders = ScoringEngineGlobal.DataManager.GetRaceTranspondersByRaceEntryLIDList(raceEntryRemoveLIDs);
            ScoringEngineGlobal.DataManager.BulkDeleteRaceTransponders(raceTransponders);

            List<RaceLap> raceLaps = ScoringEngineGlobal.DataManager.GetRaceLapsByRaceEntryLIDList(raceEntryRemoveLIDs);
            ScoringEngineGlobal.DataManager.BulkDeleteRaceLaps(raceLaps);

            List<RaceSector> raceSectors = ScoringEngineGlobal.DataManager.GetRaceSectorsByRaceEntryLIDList(raceEntryRemoveLIDs);
            ScoringEngineGlobal.DataManager.BulkDeleteRaceSectors(raceSectors);

            List<RaceSegment> raceSegments = ScoringEngineGlobal.DataManager.GetRaceSegmentsByRaceEntryLIDList(raceEntryRemoveLIDs);
            ScoringEngineGlobal.DataManager.BulkDeleteRaceSegments(raceSegments);

            List<RacePitStop> racePitStops = ScoringEngineGlobal.DataManager.GetRacePitStopsByRaceEntryLIDList(raceEntryRemoveLIDs);
            ScoringEngineGlobal.DataManager.BulkDeleteRacePitStops(racePitStops);

            List<RaceSpeedTrap> raceSpeedTraps = ScoringEngineGlobal.DataManager.GetRaceSpeedTrapsByRaceEntryLIDList(raceEntryRemoveLIDs);
            ScoringEngineGlobal.DataManager.BulkDeleteRaceSpeedTraps(raceSpeedTraps);

            List<RaceJokerLane> raceJokerLanes = ScoringEngineGlobal.DataManager.GetRaceJokerLanesByRaceEntryLIDList(raceEntryRemoveLIDs);
            ScoringEngineGlobal.DataManager.BulkDeleteRaceJokerLanes(raceJokerLanes);

            List<RaceAdjustment> raceAdjustments = ScoringEngineGlobal.DataManager.GetRaceAdjustmentsByRaceEntryLIDList(raceEntryRemoveLIDs);
            ScoringEngineGlobal.DataManager.BulkDeleteRaceAdjustments(raceAdjustments);

            // Runs last, after all records found through these entry LIDs have been removed.
            ScoringEngineGlobal.DataManager.DeleteRaceEntriesByRaceEntryLIDList(raceEntryRemoveLIDs);
        }

        /// <summary>
        /// Inserts time table items for one round's races. If the round is missing, has no active
        /// races, or the duplicate check declines, it returns before anything is written. Each race
        /// gets an optional warm-up item and a race item whose length comes from the event's class
        /// settings plus padding. Order numbers and start times advance with each item, and
        /// afterwards items already at or after the insert position on that day are shifted by the
        /// same amounts.
        /// </summary>
        public static void AddRoundItemsToTimeTable(long eventLID, long roundLID, long eventTimeTableLID, long insertAtOrderNumber, DateTime insertAtStartDateTime, RoundType roundType, long roundTypeOrderNumber, long startWithRaceOrderNumber, long roundRacePaddingSeconds, long roundRaceWarmUpSeconds)
        {
            Round ? round = ScoringEngineGlobal.DataManager.GetRound(roundLID);
            if (round == null)
            {
                return;
            }

            List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveByRoundLIDByOrderNumber(roundLID);
            if (races.Count == 0)
            {
                return;
            }

            // Rotates the race order so the chosen race comes first, then wraps around. Example:
            // order numbers 1 to 4 with startWithRaceOrderNumber 3 give 3, 4, 1, 2. Missing order
            // numbers are skipped, and races above the highest order number never occur.
            if (startWithRaceOrderNumber != 1)
            {
                List<Race> rotatedRaces = [];
                for (long raceOrderNumber = startWithRaceOrderNumber; raceOrderNumber <= races.Max(x => x.OrderNumber); raceOrderNumber++)
                {
                    Race? race = races.Where(x => x.OrderNumber == raceOrderNumber).FirstOrDefault();
                    if (race != null)
                    {
                        rotatedRaces.Add(race);
                    }
                }

                for (long raceOrderNumber = 1; raceOrderNumber < startWithRaceOrderNumber; raceOrderNumber++)
                {
                    Race? race = races.Where(x => x.OrderNumber == raceOrderNumber).FirstOrDefault();
                    if (race != null)
                    {
                        rotatedRaces.Add(race);
                    }
                }

                races = rotatedRaces;
            }

            // Fetches the items on the insert date from midnight to 23:59 and keeps those at or
            // after the insert position. They are read before any new item is created, so only the
            // older items get rolled forward.
            List<EventTimeTableDetailedItem> existingEventTimeTableItemsToRoll = ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventTimeTableLIDStartDateOrderByOrderNumber(eventTimeTableLID, insertAtStartDateTime.Date, insertAtStartDateTime.Date.AddDays(1).AddMinutes(-1));
            existingEventTimeTableItemsToRoll = existingEventTimeTableItemsToRoll.Where(x => x.OrderNumber >= insertAtOrderNumber).ToList();

            // The whole table is loaded for the skip check in the loop. A race is skipped, warm-up
            // included, when any existing item already has the same round type, round type order
            // number and race order number, whatever its item type.
            List<EventTimeTableDetailedItem> existingEventTimeTableItems = ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventTimeTableLID(eventTimeTableLID);

            // Checked before the class settings are read or the context is opened, so a declined
            // insert writes nothing.
            if (!CheckRoundInsertForDuplicatesContinueOn(eventTimeTableLID, roundType, roundTypeOrderNumber))
            {
                return;
            }

            List<EventRaceClassSetting> eventRaceClassSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassSettingsByEventLIDByOrderNumber(eventLID);
            List<EventRaceClassMainSetting> eventRaceClassMainSettings = ScoringEngineGlobal.DataManager.GetEventRaceClassMainSettingsByEventLID(eventLID);

            using ScoringEngineDbContext scoringEngineDbContext = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext();
            {
                // Running position and clock. Each created item takes the current values and then
                // advances them by one order number and by its own length.
                long currentOrderNumber = insertAtOrderNumber;
                DateTime currentStartDateTime = insertAtStartDateTime;
                foreach (Race race in races)
                {
                    EventTimeTableDetailedItem? eventTimeTableDetailedItem = existingEventTimeTableItems.Where(x => x.RoundType == roundType && x.RoundTypeOrderNumber == roundTypeOrderNumber && x.RaceOrderNumber == race.OrderNumber).FirstOrDefault();
                    if (eventTimeTableDetailedItem == null)
                    {
                        // Add Warm Up

                        if (roundRaceWarmUpSeconds > 0)
                        {
                            // The warm-up takes its own slot ahead of the race. Example: start
                            // 09:00 with 120 warm-up seconds puts the warm-up at 09:00 and the
                            // race at 09:02.
                            ScoringEngineGlobal.DataManager.CreateEventTimeTableDetailedItem(eventTimeTableLID, currentOrderNumber, currentStartDateTime, EventTimeTableItemType.WarmUp, roundRaceWarmUpSeconds, roundType, roundTypeOrderNumber, race.OrderNumber, null, scoringEngineDbContext);
                            currentOrderNumber++;
                            currentStartDateTime = currentStartDateTime.Add(TimeSpan.FromSeconds(roundRaceWarmUpSeconds));
                        }

                        // Stays 0 when the race's class has no setting for this event, or when the
                        // round type or main race type is not handled below. The slot then lasts
                        // only the padding.
                        long raceTypeLengthSeconds = 0;
                        EventRaceClassSetting? eventRaceClassSetting = eventRaceClassSettings.Where(x => x.RaceClassLID == race.RaceClassLID).FirstOrDefault();
                        if (eventRaceClassSetting != null)
                        {
                            switch (roundType)
                            {
                                case RoundType.Practice:
                                    raceTypeLengthSeconds = eventRaceClassSetting.PracticeLengthSeconds;
                                    break;

                                case RoundType.Seeding:
                                    raceTypeLengthSeconds = eventRaceClassSetting.SeedingLengthSeconds;
                                    break;

                                case RoundType.Qualifying:
                                    raceTypeLengthSeconds = eventRaceClassSetting.QualifyingLengthSeconds;
                                    break;

                                case RoundType.SuperPole:
                                    raceTypeLengthSeconds = eventRaceClassSetting.SuperPoleLengthSeconds;
                                    break;

                                case RoundType.LastChanceQualifier:
                                    raceTypeLengthSeconds = eventRaceClassSetting.LastChanceQualifierLengthSeconds;
                                    break;

                                // For mains the length depends on the race type. A Final looks up
                                // the main setting by letter and a LadderChoice by ladder
                                // fraction, both within this class setting, and falls back to the
                                // class default main length. A LadderAssigned race always uses
                                // that default, and other race types leave 0.
                                case RoundType.Main:
                                    if (race.Type == RaceType.Final)
                                    {
                                        EventRaceClassMainSetting? eventRaceClassMainSetting = eventRaceClassMainSettings.Where(x => x.Letter == race.MainLetter && x.EventRaceClassSettingLID == eventRaceClassSetting.LID).FirstOrDefault();
                                        if (eventRaceClassMainSetting != null)
                                        {
                                            raceTypeLengthSeconds = eventRaceClassMainSetting.MainLengthSeconds;
                                        }
                                        else
                                        {
                                            raceTypeLengthSeconds = eventRaceClassSetting.MainDefaultMainLengthSeconds;
                                        }
                                    }
                                    else if (race.Type == RaceType.LadderChoice)
                                    {
                                        EventRaceClassMainSetting? eventRaceClassMainSetting = eventRaceClassMainSettings.Where(x => x.LadderFraction == race.MainLadderFraction && x.EventRaceClassSettingLID == eventRaceClassSetting.LID).FirstOrDefault();
                                        if (eventRaceClassMainSetting != null)
                                        {
                                            raceTypeLengthSeconds = eventRaceClassMainSetting.MainLengthSeconds;
                                        }
                                        else
                                        {
                                            raceTypeLengthSeconds = eventRaceClassSetting.MainDefaultMainLengthSeconds;
                                        }
                                    }
                                    else if (race.Type == RaceType.LadderAssigned)
                                    {
                                        raceTypeLengthSeconds = eventRaceClassSetting.MainDefaultMainLengthSeconds;
                                    }
                                    break;
                            }
                        }
                        // Padding is added to every race slot. Example: a 300 second qualifying
                        // length with 60 padding seconds gives a 360 second slot, so the next item
                        // starts six minutes later.
                        raceTypeLengthSeconds += roundRacePaddingSeconds;

                        ScoringEngineGlobal.DataManager.CreateEventTimeTableDetailedItem(eventTimeTableLID, currentOrderNumber, currentStartDateTime, EventTimeTableItemType.Race, raceTypeLengthSeconds, roundType, roundTypeOrderNumber, race.OrderNumber, null, scoringEngineDbContext);

                        currentOrderNumber++;
                        currentStartDateTime = currentStartDateTime.Add(TimeSpan.FromSeconds(raceTypeLengthSeconds));
                    }
                }
                // Commits all created items in one save before the existing items are shifted.
                scoringEngineDbContext.SaveChanges();

                if (existingEventTimeTableItemsToRoll.Count > 0)
                {
                    // The shift equals the total length of the inserted items, and the order
                    // offset equals how many items were created. Example: two races of 360 seconds
                    // each with 120 second warm-ups, inserted at order 5, move an item at order 5
                    // to order 9 and 960 seconds later. If every race was skipped, both offsets
                    // are zero.
                    TimeSpan timeSpanToAdd = currentStartDateTime - insertAtStartDateTime;

                    foreach (EventTimeTableDetailedItem eventTimeTableItem in existingEventTimeTableItemsToRoll)
                    {
                        eventTimeTableItem.OrderNumber += (currentOrderNumber - insertAtOrderNumber);
                        eventTimeTableItem.StartDateTime = eventTimeTableItem.StartDateTime.AddSeconds(timeSpanToAdd.TotalSeconds);

                        ScoringEngineGlobal.DataManager.UpdateEventTimeTableDetailedItem(eventTimeTableItem, scoringEngineDbContext);
                    }
                    // Second save, used only when there were items to roll.
                    scoringEngineDbContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Reloads the full table and returns the first item matching all four keys. It returns
        /// true with that item in duplicateItem, or false with duplicateItem left null.
        /// </summary>
        public static bool IsRoundRaceAlreadyInTimeTable(long eventTimeTableLID, EventTimeTableItemType eventTimeTableItemType, RoundType roundType, long roundTypeOrderNumber, long raceOrderNumber, out EventTimeTableDetailedItem? duplicateItem)
        {
            duplicateItem = null;

            List<EventTimeTableDetailedItem> eventTimeTableDetailedItems = ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventTimeTableLID(eventTimeTableLID);

            duplicateItem = eventTimeTableDetailedItems.Where(x => x.EventTimeTableItemType == eventTimeTableItemType && x.RoundType == roundType && x.RoundTypeOrderNumber == roundTypeOrderNumber && x.RaceOrderNumber == raceOrderNumber).FirstOrDefault();
            if (duplicateItem != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the race class colour, class name and race information text on each time table row
        /// from the race it refers to. The method returns without touching any row when the event
        /// is missing or it has no active rounds, no active races, or no active race classes. Rows
        /// missing a round type, round type order number or race order number are left as they are.
        /// </summary>
        public static void UpdateEventTimeTableRaceInformationRaceClass(long eventLID, ObservableCollection<EventTimeTableDetailedItemViewModel> eventTimeTableDetailedItemViewModels, bool predictRaceInfoRaceClasses)
        {
            Event? evnt = ScoringEngineGlobal.DataManager.GetEvent(eventLID);
            if (evnt == null)
            {
                return;
            }

            List<Round> rounds = ScoringEngineGlobal.DataManager.GetRoundsActiveByEventLIDByOrderNumber(evnt.LID);
            if (rounds.Count == 0)
            {
                return;
            }

            List<Race> races = ScoringEngineGlobal.DataManager.GetRacesActiveForEvent(evnt.LID);
            if (races.Count == 0)
            {
                return;
            }

            List<RaceClass> raceClasses = ScoringEngineGlobal.DataManager.GetRaceClassesActive();
            if (raceClasses.Count == 0)
            {
                return;
            }

            foreach (EventTimeTableDetailedItemViewModel eventTimeTableDetailedItemViewModel in eventTimeTableDetailedItemViewModels)
            {
                if (eventTimeTableDetailedItemViewModel.RoundType != null)
                {
                    if (eventTimeTableDetailedItemViewModel.RoundTypeOrderNumber != null)
                    {
                        if (eventTimeTableDetailedItemViewModel.RaceOrderNumber != null)
                        {
                            Round? matchedRound = null;

                            // Mains match on round type only
                            if (eventTimeTableDetailedItemViewModel.RoundType.Value == RoundType.Main)
                            {
                                // Mains ignore the round type order number, so every main row maps
                                // to the first active Main round in the list.
                                matchedRound = rounds.Where(x => x.Type == eventTimeTableDetailedItemViewModel.RoundType.Value).FirstOrDefault();
                            }
                            else
                            {
                                matchedRound = rounds.Where(x => x.Type == eventTimeTableDetailedItemViewModel.RoundType.Value && x.TypeOrderNumber == eventTimeTableDetailedItemViewModel.RoundTypeOrderNumber.Value).FirstOrDefault();
                            }

                            // If not match found and predicting race class go back to earlier round for a match

                            if (matchedRound == null && predictRaceInfoRaceClasses)
                            {
                                // Main and Qualifying (Eligible results from Qualifying, Seeding, and Practice)

                                RoundType roundType = eventTimeTableDetailedItemViewModel.RoundType.Value;
                                // The row's round type order number is the upper bound for
                                // searching earlier rounds, counting down to 1. Example: a
                                // Qualifying 3 row with no matching round tries Qualifying 3, 2
                                // and 1, then Seeding 3 to 1, then Practice 3 to 1, and keeps the
                                // first one found. Main rows use their own order number as that
                                // bound.
                                long roundTypeOrderNumber = eventTimeTableDetailedItemViewModel.RoundTypeOrderNumber.Value;
                                if ((roundType == RoundType.Main || roundType == RoundType.Qualifying))
                                {
                                    for (int typeOrderNumber = (int)roundTypeOrderNumber; typeOrderNumber > 0; typeOrderNumber--)
                                    {
                                        matchedRound = rounds.Where(x => x.Type == RoundType.Qualifying && x.TypeOrderNumber == typeOrderNumber).FirstOrDefault();
                                        if (matchedRound != null)
                                        {
                                            break;
                                        }
                                    }
                                    if (matchedRound == null)
                                    {
                                        for (int typeOrderNumber = (int)roundTypeOrderNumber; typeOrderNumber > 0; typeOrderNumber--)
                                        {
                                            matchedRound = rounds.Where(x => x.Type == RoundType.Seeding && x.TypeOrderNumber == typeOrderNumber).FirstOrDefault();
                                            if (matchedRound != null)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    if (matchedRound == null)
                                    {
                                        for (int typeOrderNumber = (int)roundTypeOrderNumber; typeOrderNumber > 0; typeOrderNumber--)
                                        {
                                            matchedRound = rounds.Where(x => x.Type == RoundType.Practice && x.TypeOrderNumber == typeOrderNumber).FirstOrDefault();
                                            if (matchedRound != null)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }

                                // Seeding (Eligible results from Seeding and Practice)
                                if (roundType == RoundType.Seeding)
                                {
                                    // Seeding rows fall back to Seeding and then Practice rounds
                                    // at the same or lower order numbers.
                                    if (matchedRound == null)
                                    {
                                        for (int typeOrderNumber = (int)roundTypeOrderNumber; typeOrderNumber > 0; typeOrderNumber--)
                                        {
                                            matchedRound = rounds.Where(x => x.Type == RoundType.Seeding && x.TypeOrderNumber == typeOrderNumber).FirstOrDefault();
                                            if (matchedRound != null)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    if (matchedRound == null)
                                    {
                                        for (int typeOrderNumber = (int)roundTypeOrderNumber; typeOrderNumber > 0; typeOrderNumber--)
                                        {
                                            matchedRound = rounds.Where(x => x.Type == RoundType.Practice && x.TypeOrderNumber == typeOrderNumber).FirstOrDefault();
                                            if (matchedRound != null)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }

                                // Practice (Eligible results from previous Practice)
                                if (roundType == RoundType.Practice)
                                {
                                    // Practice rows fall back only to Practice rounds at the same
                                    // or lower order numbers. SuperPole and LastChanceQualifier
                                    // rows get no fallback, so an unmatched one is cleared below.
                                    for (int typeOrderNumber = (int)roundTypeOrderNumber; typeOrderNumber > 0; typeOrderNumber--)
                                    {
                                        matchedRound = rounds.Where(x => x.Type == RoundType.Practice && x.TypeOrderNumber == typeOrderNumber).FirstOrDefault();
                                        if (matchedRound != null)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }

                            if (matchedRound != null)
                            {
                                List<Race> racesByRound = races.Where(x => x.RoundLID == matchedRound.LID).ToList();

                                if (racesByRound.Count > 0)
                                {
                                    // The race is found by its order number within the matched
                                    // round. A predicted row therefore takes the class of the race
                                    // at the same position in the earlier round.
                                    Race? matchedRace = racesByRound.Where(x => x.OrderNumber == eventTimeTableDetailedItemViewModel.RaceOrderNumber).FirstOrDefault();
                                    if (matchedRace != null)
                                    {
                                        RaceClass? raceClass = raceClasses.Where(x => x.LID == matchedRace.RaceClassLID).FirstOrDefault();
                                        // If the race or its class cannot be found, the row keeps
                                        // whatever values it already had. Only rows with no
                                        // matched round are cleared.
                                        if (raceClass != null)
                                        {
                                            eventTimeTableDetailedItemViewModel.RaceClassColor = raceClass.Color;
                                            eventTimeTableDetailedItemViewModel.RaceClassName = raceClass.Name;

                                            eventTimeTableDetailedItemViewModel.RaceInformation = DisplayHelper.RaceInformationDisplay(matchedRace, true);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Resets the display when no round could be matched, including
                                // when prediction is off.
                                eventTimeTableDetailedItemViewModel.RaceClassColor = "Transparent";
                                eventTimeTableDetailedItemViewModel.RaceClassName = string.Empty;
                                eventTimeTableDetailedItemViewModel.RaceInformation = string.Empty;
                            }
                        }
                    }
                }
            }
        }
    }
}
