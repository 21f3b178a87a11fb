/*
 * Result of a multi-main, covering up to three races named by the race_1 to race_3 id slots, with
 * classes and drivers beneath it. Each driver row repeats laps, time, finish and points for each
 * of the three race slots as separate nullable fields. Only finish and total_points are required.
 */
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;

public class MultiMainResult
{
    public long event_id { get; set; }
    public string main_letter { get; set; }
    public long multi_main_number { get; set; }
    /// <summary>
    /// Nothing here ties num_races to how many of the three race id slots are set.
    /// </summary>
    public long num_races { get; set; }
    public long? race_1_race_id { get; set; }
    public long? race_2_race_id { get; set; }
    public long? race_3_race_id { get; set; }
    public List<MultiMainResultClass> classes { get; set; }

    public MultiMainResult()
    {
    }
}

public class MultiMainResultClass
{
    public long class_id { get; set; }
    public List<MultiMainResultClassDriver> drivers { get; set; }

    public MultiMainResultClass()
    {
    }
}

public class MultiMainResultClassDriver
{
    public long driver_id { get; set; }
    public long finish { get; set; }
    public long? seed_position { get; set; }
    /// <summary>
    /// A decimal, so totals keep fractional points; the value is 0 when unset.
    /// </summary>
    public decimal total_points { get; set; }
    public long? race_1_laps { get; set; }
    public string race_1_time { get; set; }
    public long? race_1_finish { get; set; }
    public decimal? race_1_points { get; set; }
    public long? race_2_laps { get; set; }
    public string race_2_time { get; set; }
    public long? race_2_finish { get; set; }
    public decimal? race_2_points { get; set; }
    public long? race_3_laps { get; set; }
    public string race_3_time { get; set; }
    public long? race_3_finish { get; set; }
    public decimal? race_3_points { get; set; }

    public MultiMainResultClassDriver()
    {
    }
}
