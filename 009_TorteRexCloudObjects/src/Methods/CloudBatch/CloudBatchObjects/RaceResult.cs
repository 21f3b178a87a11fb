/*
 * A race's results in four nested levels: the race, its drivers, each driver's laps, and each
 * lap's sectors and segments. The race level holds links, length settings and optional start,
 * checkered-flag and end times. Each driver row holds overall and in-class position, status flags,
 * elapsed-time values, hole-shot data, result laps and time with sector and split variants, lap
 * statistics, and gaps as strings. Required values default to 0, false or DateTime.MinValue when
 * unset, while optional ones stay null.
 */
using System;
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;

public class RaceResult
{
    public int is_complete { get; set; }
    public long event_id { get; set; }
    public long class_id { get; set; }
    public string class_tq { get; set; }
    public long race_id { get; set; }
    public long round_id { get; set; }
    public long? length { get; set; }
    public long? length_type { get; set; }
    public DateTime? start_date_time { get; set; }
    public DateTime? checkered_flag_date_time { get; set; }
    public DateTime? end_date_time { get; set; }
    public List<RaceResultDriver> drivers { get; set; }

    public RaceResult()
    {
    }
}

public class RaceResultDriver
{
    /// <summary>
    /// position and position_in_class are stored separately; the in-class value is not derived here
    /// from the overall one.
    /// </summary>
    public long position { get; set; }
    public long position_in_class { get; set; }
    public long driver_id { get; set; }
    public long class_id { get; set; }
    public long qualifying_number { get; set; }
    public long car_number { get; set; }
    public string permanent_car_number { get; set; }
    public int is_disqualified { get; set; }
    public int is_did_not_start { get; set; }
    public int is_false_start { get; set; }
    public int is_did_not_finish { get; set; }
    public decimal? dial_in_time { get; set; }
    public decimal? reaction_time { get; set; }
    public decimal? sixty_foot_time { get; set; }
    public decimal? mid_elapsed_time { get; set; }
    public decimal? final_elapsed_time { get; set; }
    public int? is_fastest_hole_shot { get; set; }
    public decimal? hole_shot_time { get; set; }
    public long? hole_shot_position { get; set; }
    public long? hole_shot_position_to_position_overall_difference { get; set; }
    public long result_laps { get; set; }
    public decimal result_time { get; set; }
    /// <summary>
    /// result_sector and result_split each come with their own combined time field; both pairs are
    /// stored values, and neither is computed from the other here.
    /// </summary>
    public long result_sector { get; set; }
    public decimal result_time_plus_sector_time { get; set; }
    public long result_split { get; set; }
    public decimal result_time_plus_split_time { get; set; }
    public decimal? fastest_lap { get; set; }
    /// <summary>
    /// fastest_lap_on is a nullable int kept apart from fastest_lap; nothing here checks it against
    /// the laps list.
    /// </summary>
    public int? fastest_lap_on { get; set; }
    public decimal? second_fastest_lap { get; set; }
    public decimal? third_fastest_lap { get; set; }
    /// <summary>
    /// The gaps are strings, so they can hold text other than a plain number, and sorting them as
    /// text will not order them numerically.
    /// </summary>
    public string behind_leader { get; set; }
    public string behind_preceding { get; set; }
    public decimal? avg_lap { get; set; }
    public decimal? avg_top_5 { get; set; }
    public decimal? avg_top_10 { get; set; }
    public decimal? avg_top_15 { get; set; }
    public decimal? top_2_consecutive { get; set; }
    public decimal? top_3_consecutive { get; set; }
    public decimal? std_deviation { get; set; }
    public decimal? consistency { get; set; }
    public decimal? fastest_speed_trap_kph { get; set; }
    public decimal? fastest_s1 { get; set; }
    public decimal? fastest_s2 { get; set; }
    public decimal? fastest_s3 { get; set; }
    public decimal? fastest_s4 { get; set; }
    public DateTime? staggered_start_pc_date_time { get; set; }
    public DateTime? last_lap_pc_date_time { get; set; }
    public int has_race_adjustment { get; set; }
    public long? num_laps_led { get; set; }
    /// <summary>
    /// Per-lap detail; each lap carries its own sectors and segments lists.
    /// </summary>
    public List<RaceResultDriverLap> laps { get; set; }

    public RaceResultDriver()
    {
    }
}

public class RaceResultDriverLap
{
    public long lap_num { get; set; }
    public long? position { get; set; }
    /// <summary>
    /// Nullable, so an unset lap time stays null rather than reading as 0.
    /// </summary>
    public decimal? lap_time { get; set; }
    public string pace { get; set; }
    public DateTime? pc_date_time { get; set; }
    public int is_joker_lane_lap { get; set; }
    public List<RaceResultDriverLapSector> sectors { get; set; }
    public List<RaceResultDriverLapSegment> segments { get; set; }

    public RaceResultDriverLap()
    {
    }
}

public class RaceResultDriverLapSector
{
    public long sector_num { get; set; }
    public decimal sector_time { get; set; }
    public DateTime pc_date_time { get; set; }
    /// <summary>
    /// Unlike the int flags in the parent types, these are bool, so they serialize as true or
    /// false.
    /// </summary>
    public bool is_fastest_sector_number { get; set; }
    public bool is_fastest_sector_number_overall { get; set; }

    public RaceResultDriverLapSector()
    {
    }
}

public class RaceResultDriverLapSegment
{
    public long segment_num { get; set; }
    public decimal segment_time { get; set; }
    public DateTime pc_date_time { get; set; }
    public bool is_fastest_segment_number { get; set; }
    public bool is_fastest_segment_number_overall { get; set; }

    public RaceResultDriverLapSegment()
    {
    }
}
