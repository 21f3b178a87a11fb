/*
 * One row of an adjustments report: the car, driver and class an adjustment applies to, plus
 * display text for the adjusted field, its type, its number and notes, and the round or race it
 * belongs to. Strings start empty and images start null. The nullable IDs start at 0 rather than
 * null.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class AdjustmentsList
{
    public string CarNumber { get; set; }
    public byte[] CarNumberImage { get; set; }
    public long SortPermanentNumber { get; set; }

    public long? DriverLID { get; set; }
    public string DriverName { get; set; }

    public long? RaceClassLID { get; set; }
    public byte[] RaceClassColorImage { get; set; }
    public string RaceClassName { get; set; }

    public string AdjustmentFieldDisplay { get; set; }
    public string AdjustmentTypeDispay { get; set; }
    public string AdjustmentNumberDisplay { get; set; }
    public string AdjustmentNotes { get; set; }

    public string RoundRaceDisplay { get; set; }

    public AdjustmentsList()
    {
        CarNumber = "";
        CarNumberImage = null;
        SortPermanentNumber = 0;

        DriverLID = 0;
        DriverName = "";

        RaceClassLID = 0;
        RaceClassColorImage = null;
        RaceClassName = "";

        AdjustmentFieldDisplay = "";
        AdjustmentTypeDispay = "";
        AdjustmentNumberDisplay = "";
        AdjustmentNotes = "";

        RoundRaceDisplay = "";
    }
}
