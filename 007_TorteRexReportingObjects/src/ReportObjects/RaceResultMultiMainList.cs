namespace TorteRex.Reporting.Objects.ReportObjects;

/// <summary>
/// One driver's row across up to three mains. It has an overall finish and, for the single, double
/// and triple mains, a used flag with finish and result text, then the overall result and
/// tie-breaker text. Each used flag starts false, so callers set a main's flag together with its
/// text.
/// </summary>
public class RaceResultMultiMainList
{
    public long RaceLID { get; set; }

    public long? DriverRaceClassLID { get; set; } 

    public long Finish { get; set; }

    public string DriverName { get; set; }

    public bool IsSingleUsed { get; set; }
    public string SingleFinish { get; set; }
    public string SingleResult { get; set; }

    public bool IsDoubleUsed { get; set; }
    public string DoubleFinish { get; set; }
    public string DoubleResult { get; set; }

    public bool IsTripleUsed { get; set; }
    public string TripleFinish { get; set; }
    public string TripleResult { get; set; }

    public string Result { get; set; }

    public string TieBreaker { get; set; }  

    public RaceResultMultiMainList()
    {
        RaceLID = 0;
        DriverRaceClassLID = 0;
        Finish = 0;
        DriverName = "";
        IsSingleUsed = false;
        SingleFinish = "";
        SingleResult = "";
        IsDoubleUsed = false;
        DoubleFinish = "";
        DoubleResult = "";
        IsTripleUsed = false;
        TripleFinish = "";
        TripleResult = "";
        Result = "";
        TieBreaker = "";
    }
}
