/*
 * Final results nest three levels: event, then class, then driver. Each driver row carries an
 * overall position plus the result and race_display strings as given.
 */
using System.Collections.Generic;

namespace TorteRex.Cloud.Objects.Methods.CloudBatch.CloudBatchObjects;

public class FinalResults
{
    public long event_id { get; set; }
    public List<FinalResultsClass> classes { get; set; }

    public FinalResults()
    {
    }
}

public class FinalResultsClass
{
    public long class_id { get; set; }
    public List<FinalResultsClassDriver> drivers { get; set; }

    public FinalResultsClass()
    {
    }
}

public class FinalResultsClassDriver
{
    /// <summary>
    /// A long value, so it is 0 when unset.
    /// </summary>
    public long overall_position { get; set; }
    public long driver_id { get; set; }
    public string result { get; set; }
    public string race_display { get; set; }

    public FinalResultsClassDriver()
    {
    }
}
