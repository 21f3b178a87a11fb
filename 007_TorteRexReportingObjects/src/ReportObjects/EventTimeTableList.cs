/*
 * One time-table row in which every value, including time, duration and race order, is
 * preformatted text. A report can print these values but cannot compute with them or sort them
 * numerically. All values start empty.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class EventTimeTableList
{
    public string Time { get; set; }

    public string TypeName { get; set; }
    public string Duration { get; set; }

    public string Round { get; set; }
    public string RaceOrderNumber { get; set; }
    public string RaceClassName { get; set; }
    public string RaceInformation { get; set; }
    public string Notes { get; set; }

    public EventTimeTableList()
    {
        Time = "";

        TypeName = "";
        Duration = "";

        Round = "";
        RaceOrderNumber = "";
        RaceClassName = "";
        RaceInformation = "";
        Notes = "";
    }
}
