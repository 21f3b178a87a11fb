/*
 * One schedule row: round text, race order, class name, race details, car number and transponder
 * text. CarNumber is a long here, so it starts at 0 rather than as empty text.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class EventScheduleRaceInformation
{
    public string RoundDisplay { get; set; }
    public long RaceOrderNumber { get; set; }

    public string RaceClassName { get; set; }

    public string RaceInformation { get; set; }

    public long CarNumber { get; set; }

    public string TransponderDisplay { get; set; }

    public EventScheduleRaceInformation()
    {
        RoundDisplay = "";
        RaceOrderNumber = 0;

        RaceClassName = "";

        RaceInformation = "";

        CarNumber = 0;

        TransponderDisplay = "";
    }
}
