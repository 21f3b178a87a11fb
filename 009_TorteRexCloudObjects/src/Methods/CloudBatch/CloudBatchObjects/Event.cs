/*
 * Event record holding identity, optional registration links, the facility track, start and end
 * times, time zone information, seeding and tie-breaker rule ids, and several int flags.
 */
using System;

namespace TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;

public class Event
{
    public long id { get; set; }
    public Guid guid { get; set; }
    public long? registration_event_id { get; set; }
    public long? smx_registration_event_id { get; set; }
    public int? smx_use_preentry_list { get; set; }
    public long facility_track_id { get; set; }
    public int is_active { get; set; }
    public string name { get; set; }
    /// <summary>
    /// Non-nullable, so an unset start or end time is DateTime.MinValue rather than null.
    /// </summary>
    public DateTime start_date_time { get; set; }
    public DateTime end_date_time { get; set; }
    public long type_id { get; set; }
    /// <summary>
    /// utc_offset is a nullable int while time_zone_id is a string, so either one can be absent
    /// without the other.
    /// </summary>
    public int? utc_offset { get; set; }
    public string time_zone_id { get; set; }
    public long main_seeding_type_id { get; set; }
    public long? best_number_rounds_count { get; set; }
    public long main_seeding_tie_breaker_rule_id { get; set; }
    public long double_main_tie_breaker_rule_id { get; set; }
    public long triple_main_tie_breaker_rule_id { get; set; }
    public int is_using_registration_numbers { get; set; }
    public int is_using_permanent_car_numbers { get; set; }
    public long ladder_main_display_type_id { get; set; }
    public int is_complete { get; set; }

    public Event()
    {
    }
}
