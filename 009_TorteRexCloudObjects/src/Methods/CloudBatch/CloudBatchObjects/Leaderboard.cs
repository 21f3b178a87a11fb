/*
 * Leaderboard nests four levels: event, class, driver and per-round result. The event level stores
 * rounds_ran and counting_runs. Each driver has an overall result, an overall qualifying position
 * and a tie-breaker string. Each round result holds its round number, result text, optional
 * decimal points and an is_used flag, so every round can be listed while only some carry that
 * flag.
 */
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;

public class Leaderboard
{
    public long event_id { get; set; }
    public long rounds_ran { get; set; }
    public long counting_runs { get; set; }
    public List<LeaderboardClass> classes { get; set; }

    public Leaderboard()
    {
    }
}

public class LeaderboardClass
{
    public long class_id { get; set; }
    public List<LeaderboardClassDriver> drivers { get; set; }

    public LeaderboardClass()
    {
    }
}

public class LeaderboardClassDriver
{
    public long driver_id { get; set; }
    public string overall_result { get; set; }
    public long overall_qualifying_position { get; set; }
    public string tie_breaker { get; set; }
    public List<LeaderboardClassDriverResult> results { get; set; }

    public LeaderboardClassDriver()
    {
    }
}

public class LeaderboardClassDriverResult
{
    public long round_number { get; set; }
    public string result { get; set; }
    public decimal? points { get; set; }
    public int is_used { get; set; }

    public LeaderboardClassDriverResult()
    {
    }
}
