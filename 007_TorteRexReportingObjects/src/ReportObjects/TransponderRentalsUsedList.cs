/*
 * One use of a rental transponder: transponder type and display text, the race and class it ran
 * in, race start and end time text, and the renter's first and last name. Every value is a string
 * that starts empty, so times sort as text.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class TransponderRentalsUsedList
{
    public string TransponderType { get; set; }
    public string TransponderDisplay { get; set; }
    public string RaceDisplay { get; set; }
    public string RaceClassName { get; set; }
    public string RaceStartPCDateTime { get; set; }
    public string RaceEndPCDateTime { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }

    public TransponderRentalsUsedList()
    {
        TransponderType = "";
        TransponderDisplay = "";
        RaceDisplay = "";
        RaceClassName = "";
        RaceStartPCDateTime = "";
        RaceEndPCDateTime = "";
        FirstName = "";
        LastName = "";
    }
}
