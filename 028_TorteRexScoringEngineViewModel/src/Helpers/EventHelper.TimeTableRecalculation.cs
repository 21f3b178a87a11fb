/*
 * Rebuilds or clears one calendar day of a timetable's detailed items, which every method fetches
 * with the same data-manager query ordered by order number and bounded from that day's midnight to
 * one second before the next. The two recalculation methods renumber the items consecutively and
 * chain their start times by adding each item's DurationSeconds. They stage every update through
 * one shared database context and save it once at the end. The delete method bulk-removes that
 * day's items.
 */
using TorteRex.ScoringEngine.Model;
using System;
using System.Linq;

namespace TorteRex.ScoringEngine.ViewModel.Helpers
{
    public static partial class EventHelper
    {
        public static void RecalculateEventTimeTable(long eventTimeTableLID, DateTime eventTimeTableDate, DateTime eventTimeTableStartTime)
        {
            var startDateTime = eventTimeTableDate.Date;
            var endDateTime = eventTimeTableDate.Date.AddDays(1).AddSeconds(-1);

            var eventTimeTableDetailedItems = ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventTimeTableLIDStartDateOrderByOrderNumber(eventTimeTableLID, startDateTime, endDateTime);
            
            // On a day with no items, no context is created and nothing is saved.
            if (eventTimeTableDetailedItems.Count > 0)
            {
                var currentOrderNumber = 1L;
                // Takes the date from the date parameter and only the time of day from the
                // start-time parameter, so the start-time's own date has no effect.
                var currentStartTime = eventTimeTableDate.Date.Add(eventTimeTableStartTime.TimeOfDay);

                using (var context = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    foreach (var eventTimeTableDetailedItem in eventTimeTableDetailedItems)
                    {
                        eventTimeTableDetailedItem.OrderNumber = currentOrderNumber;
                        eventTimeTableDetailedItem.StartDateTime = currentStartTime;
                        ScoringEngineGlobal.DataManager.UpdateEventTimeTableDetailedItem(eventTimeTableDetailedItem, context);

                        currentOrderNumber++;
                        // Each start follows the previous item's duration: starting at 09:00 with
                        // durations of 600 and 900 seconds, the first two items get 09:00 and
                        // 09:10, and a third would get 09:25.
                        currentStartTime = currentStartTime.AddSeconds(eventTimeTableDetailedItem.DurationSeconds);
                    }

                    // One save after the loop, once every item has been updated through the shared
                    // context.
                    context.SaveChanges();
                }
            }
        }

        public static void RecalculateEventTimeTableFromOrderNumberOnward(long eventTimeTableLID, DateTime eventTimeTableDate, long orderNumber)
        {
            var startDateTime = eventTimeTableDate.Date;
            var endDateTime = eventTimeTableDate.Date.AddDays(1).AddSeconds(-1);

            var eventTimeTableDetailedItems = ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventTimeTableLIDStartDateOrderByOrderNumber(eventTimeTableLID, startDateTime, endDateTime);
            // Keeps the query's ordering, so the first remaining item is the lowest order number
            // at or above the given one.
            eventTimeTableDetailedItems = eventTimeTableDetailedItems.Where(x => x.OrderNumber >= orderNumber).ToList();

            if (eventTimeTableDetailedItems.Count > 0)
            {
                var eventTimeTableDetailedItem = eventTimeTableDetailedItems[0];
                
                // The first remaining item keeps its own number and start time as the anchor, so
                // earlier items stay untouched. Any later gaps in numbering close up, for example
                // 3, 5, 6 become 3, 4, 5.
                var currentOrderNumber = eventTimeTableDetailedItem.OrderNumber;
                var currentStartTime = eventTimeTableDetailedItem.StartDateTime;

                using (var context = ScoringEngineGlobal.DataManager.CreateScoringEngineDBContext())
                {
                    foreach (var eTTDI in eventTimeTableDetailedItems)
                    {
                        eTTDI.OrderNumber = currentOrderNumber;
                        eTTDI.StartDateTime = currentStartTime;
                        ScoringEngineGlobal.DataManager.UpdateEventTimeTableDetailedItem(eTTDI, context);

                        currentOrderNumber++;
                        currentStartTime = currentStartTime.AddSeconds(eTTDI.DurationSeconds);
                    }

                    context.SaveChanges();
                }
            }
        }

        public static void DeleteEventTimeTable(long eventTimeTableLID, DateTime startDateTime)
        {
            var startDateTimeWithStartOfDay = startDateTime.Date;
            var endDateTimeWithEndOfDay = startDateTime.Date.AddDays(1).AddSeconds(-1);

            var eventTimeTableDetailedItems = ScoringEngineGlobal.DataManager.GetEventTimeTableDetailedItemsByEventTimeTableLIDStartDateOrderByOrderNumber(eventTimeTableLID, startDateTimeWithStartOfDay, endDateTimeWithEndOfDay);
            // Deletes exactly the items the day query returned.
            ScoringEngineGlobal.DataManager.BulkDeleteEventTimeTableDetailedItems(eventTimeTableDetailedItems);
        }
    }
}
