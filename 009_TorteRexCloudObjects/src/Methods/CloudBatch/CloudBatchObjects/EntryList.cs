/*
 * Three nested records describe an event's entry list. EntryList holds event-level counts and a
 * list of EntryListClass. Each class holds its driver count and a list of EntryListDriver. Each
 * driver entry carries transponder, car, color, team and sponsor details. The counts are stored as
 * separate values, and nothing here derives them from the list lengths, so they can disagree with
 * the lists.
 */
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;

public class EntryList
{
    public long event_id { get; set; }
    public long num_driver_registrations { get; set; }
    public long num_unique_drivers { get; set; }
    public List<EntryListClass> classes { get; set; }

    public EntryList()
    {
    }
}

public class EntryListClass
{
    public long class_id { get; set; }
    public long event_race_class_setting_order_number { get; set; }
    public long num_drivers { get; set; }
    public List<EntryListDriver> drivers { get; set; }

    public EntryListClass()
    {
    }
}

public class EntryListDriver
{
    public long driver_id { get; set; }
    /// <summary>
    /// Nullable, so a driver entry without a transponder number stays null.
    /// </summary>
    public long? transponder_number { get; set; }
    public long? car_id { get; set; }
    public long? gps_transponder_number { get; set; }
    public string permanent_car_number { get; set; }
    public int? manufacturer_id { get; set; }
    public int? chassis_manufacturer_id { get; set; }
    public string model_name { get; set; }
    public int? model_year { get; set; }
    public string registration_number { get; set; }
    public string primary_color { get; set; }
    public string secondary_color { get; set; }
    public string hometown { get; set; }
    public string team_name { get; set; }
    public string sponsors { get; set; }
    public string frame_number { get; set; }
    public int? region { get; set; }

    public EntryListDriver()
    {
    }
}
