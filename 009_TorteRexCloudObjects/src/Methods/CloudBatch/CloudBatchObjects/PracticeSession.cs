/*
 * A practice session record with its laps, and each lap's segments beneath it. The session holds
 * the track, optional transponder, driver and class links, start and end times, lap time bounds,
 * reaction, sixty-foot and elapsed time values, and summary statistics such as fastest and average
 * lap. Most statistics are nullable decimals that stay null when not set. Each lap holds a number,
 * a decimal time, date and time as strings, and a validity flag.
 */
using System;
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;

public class PracticeSession
{
    public long id { get; set; }
    public Guid guid { get; set; }
    public int is_active { get; set; }
    public long track_id { get; set; }
    public long? transponder_number { get; set; }
    public long? car_id { get; set; }
    public long? gps_transponder_number { get; set; }
    public long? video_frequency { get; set; }
    public long? driver_id { get; set; }
    public long? class_id { get; set; }
    public DateTime start_date_time { get; set; }
    public DateTime end_date_time { get; set; }
    public long min_lap_time { get; set; }
    public long max_lap_time { get; set; }
    public decimal session_length { get; set; }
    public long? position { get; set; }
    public long? position_in_class { get; set; }
    public int is_disqualified { get; set; }
    public int is_false_start { get; set; }
    public decimal? dial_in_time { get; set; }
    public decimal? reaction_time { get; set; }
    public decimal? sixty_foot_time { get; set; }
    public decimal? mid_elapsed_time { get; set; }
    public decimal? final_elapsed_time { get; set; }
    public decimal? fastest_lap { get; set; }
    public decimal? avg_lap { get; set; }
    public long num_laps { get; set; }
    public decimal? avg_top_5 { get; set; }
    public decimal? avg_top_10 { get; set; }
    public decimal? avg_top_15 { get; set; }
    public decimal? top_2_consecutive { get; set; }
    public decimal? top_3_consecutive { get; set; }
    public decimal? std_deviation { get; set; }
    public decimal? consistency { get; set; }
    public decimal? fastest_s1 { get; set; }
    public decimal? fastest_s2 { get; set; }
    public decimal? fastest_s3 { get; set; }
    /// <summary>
    /// A public field rather than a property, so reflection that looks only at properties skips it;
    /// Json.NET does include public fields by default.
    /// </summary>
    public List<PracticeSessionLap> laps;

    public PracticeSession()
    {
    }
}

public class PracticeSessionLap
{
    public long lap_num { get; set; }
    public decimal lap_time { get; set; }
    /// <summary>
    /// date and time are strings, not DateTime, so they keep whatever format they were given and
    /// callers must parse them.
    /// </summary>
    public string date { get; set; }
    public string time { get; set; }
    public int is_valid { get; set; }
    public List<PracticeSessionLapSegment> segments { get; set; }

    public PracticeSessionLap()
    {
    }
}

public class PracticeSessionLapSegment
{
    public long segment_num { get; set; }
    public decimal segment_time { get; set; }

    public PracticeSessionLapSegment()
    {
    }
}
