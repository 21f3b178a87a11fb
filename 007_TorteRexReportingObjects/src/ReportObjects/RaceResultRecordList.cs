/*
 * One record-board row: class order, color image and name, then rank, first and last name, result
 * and time stamp text. Order and rank are int values and both start at 0.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class RaceResultRecordList
{
    public int RaceClassOrderNumber { get; set; }
    public byte[] RaceClassColorImage { get; set; }
    public string RaceClassName { get; set; }

    public int Rank { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Result { get; set; }
    public string PCDateTime { get; set; }

    public RaceResultRecordList()
    {
        RaceClassOrderNumber = 0;
        RaceClassColorImage = null;
        RaceClassName = "";

        Rank = 0;
        FirstName = "";
        LastName = "";
        Result = "";
        PCDateTime = "";
    }
}
