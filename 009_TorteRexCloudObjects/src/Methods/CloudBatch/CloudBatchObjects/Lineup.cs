/*
 * Lineup for one round of an event: a list of races, each with drivers that carry order_number,
 * car numbers, seeding, transponder, frequency and disqualification details.
 */
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;

public class Lineup
{
    public long event_id { get; set; }
    public long round_id { get; set; }
    public List<LineupRace> races { get; set; }

    public Lineup()
    {
    }
}

public class LineupRace
{
    public long race_id { get; set; }
    public List<LineupRaceDriver> drivers { get; set; }

    public LineupRace()
    {
    }
}

public class LineupRaceDriver
{
    public long driver_id { get; set; }
    public long class_id { get; set; }
    public long order_number { get; set; }
    /// <summary>
    /// car_number is a long while permanent_car_number is a string, so both forms travel side by
    /// side.
    /// </summary>
    public long car_number { get; set; }
    public string permanent_car_number { get; set; }
    /// <summary>
    /// Nullable, so an unseeded driver can leave both seed_position and seed_result unset.
    /// </summary>
    public long? seed_position { get; set; }
    public string seed_result { get; set; }
    public long? transponder_number { get; set; }
    public long? car_id { get; set; }
    public long? gps_transponder_number { get; set; }
    public long? frequency_id { get; set; }
    public long? fpv_frequency_id { get; set; }
    public string event_fpv_frequency_color { get; set; }
    public int is_disqualified { get; set; }

    public LineupRaceDriver()
    {
    }
}
