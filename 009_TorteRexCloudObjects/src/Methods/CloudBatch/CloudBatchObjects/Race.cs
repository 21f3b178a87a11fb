/*
 * Race record holding identity; event, round and class links; main and bracket placement; ordering
 * numbers; completion and official-status flags; length settings; display overrides; lap-limit
 * options; and track decoder sectors and segments. RaceTrackDecoderSector and
 * RaceTrackDecoderSegment have the same shape: a number, a name and a color.
 */
using System;
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;

public class Race
{
    public long id { get; set; }
    public Guid guid { get; set; }
    public int is_active { get; set; }
    public long event_id { get; set; }
    public long type_id { get; set; }
    public string main_letter { get; set; }
    public long? main_number { get; set; }
    public long? main_ladder_fraction { get; set; }
    public int? main_ladder_is_odd { get; set; }
    public long? bracket_race_type_id { get; set; }
    public long? bracket_round_order_number { get; set; }
    public long? bracket_race_order_number { get; set; }
    public long round_id { get; set; }
    public long class_id { get; set; }
    /// <summary>
    /// is_combined_classes is an int and driver_class_ids is a list of longs; nothing here ties one
    /// to the other or to class_id.
    /// </summary>
    public int is_combined_classes { get; set; }
    public long race_class_sorting_type { get; set; }
    public List<long> driver_class_ids { get; set; }
    public long order_number { get; set; }
    public long class_order_number { get; set; }
    public long class_total_number { get; set; }
    public int is_complete { get; set; }
    public int is_official { get; set; }
    /// <summary>
    /// Nullable, so it stays null until set, independently of the is_official flag.
    /// </summary>
    public DateTime? official_utc_date_time { get; set; }
    public string official_signature { get; set; }
    public int is_multi_main { get; set; }
    public long multi_main_count { get; set; }
    public long sorting_type_id { get; set; }
    public long? length { get; set; }
    public long? length_type { get; set; }
    public string notes { get; set; }
    public string class_name_override { get; set; }
    public string heat_name_override { get; set; }
    public string color_override { get; set; }
    /// <summary>
    /// The lap-limit settings are nullable, so an unset race carries null rather than 0 for both
    /// the flag and the count.
    /// </summary>
    public int? is_lap_limit { get; set; }
    public long? lap_limit_count { get; set; }
    public int? is_allow_laps_after_time_expires { get; set; }
    public long? allow_laps_after_time_expires_count { get; set; }
    public DateTime? results_last_updated_utc_date_time { get; set; }
    /// <summary>
    /// sector_count and segment_count are stored apart from the sectors and segments lists; nothing
    /// here keeps them equal to the list lengths.
    /// </summary>
    public long? sector_count { get; set; }
    public List<RaceTrackDecoderSector> sectors { get; set; }
    public long? segment_count { get; set; }
    public List<RaceTrackDecoderSegment> segments { get; set; }

    public Race()
    {
    }
}

public class RaceTrackDecoderSector
{
    public long number { get; set; }
    public string name { get; set; }
    public string color { get; set; }

    public RaceTrackDecoderSector()
    {
    }
}

public class RaceTrackDecoderSegment
{
    public long number { get; set; }
    public string name { get; set; }
    public string color { get; set; }

    public RaceTrackDecoderSegment()
    {
    }
}
