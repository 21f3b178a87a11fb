/*
 * One row of a class listing: a race class with its event order, then one entrant's order number,
 * permanent number text with a numeric sort form, and last name. Numbers start at 0 and strings
 * start empty.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class ClassListingList
{
    public long EventRaceClassOrderNumber { get; set; }

    public long RaceClassLID { get; set; }
    public string RaceClassName { get; set; }

    public long OrderNumber { get; set; }
    public string PermanentNumber { get; set; }
    public long SortPermanentNumber { get; set; }

    public string LastName { get; set; }

    public ClassListingList()
    {
        EventRaceClassOrderNumber = 0;

        RaceClassLID = 0;
        RaceClassName = "";

        OrderNumber = 0;
        PermanentNumber = "";
        SortPermanentNumber = 0;

        LastName = "";
    }
}
