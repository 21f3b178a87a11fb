/*
 * Schedule for an event: a list of items, each with a required start time, an optional race order
 * number, and strings for type, duration, round, class, information and notes, so duration and
 * round are text rather than numbers.
 */
using System;
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;

public class TimeTable
{
    public long event_id { get; set; }
    public List<TimeTableItem> time_table_items { get; set; }

    public TimeTable()
    {
    }
}

public class TimeTableItem
{
    public DateTime start_date_time { get; set; }
    public string type { get; set; }
    public string duration { get; set; }
    public string round { get; set; }
    public long? race_order_number { get; set; }
    public string class_name { get; set; }
    public string race_information { get; set; }
    public string notes { get; set; }

    public TimeTableItem()
    {
    }
}
