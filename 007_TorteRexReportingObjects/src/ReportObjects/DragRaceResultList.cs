/*
 * One row pairing two drag race lanes side by side. Each lane has a driver ID, first-row text,
 * dial-in, reaction, sixty-foot, mid and final elapsed times, speed trap, lane status and next
 * race. All times are held as preformatted strings, so a report can print them as given but cannot
 * sort or compare them numerically. The constructor empties every string and sets both IDs to 0.
 */
namespace TorteRex.Reporting.Objects.ReportObjects;

public class DragRaceResultList
{
    public long LeftDriverLID { get; set; }
    public string LeftFirstRowDisplay { get; set; }
    public string LeftDialInTime { get; set; }
    public string LeftReactionTime { get; set; }
    public string LeftSixtyFootTime { get; set; }
    public string LeftMidElapsedTime { get; set; }
    public string LeftSpeedTrap { get; set; }
    public string LeftElapsedTime { get; set; }
    public string LeftLaneStatus { get; set; }
    public string LeftNextRace { get; set; }

    /// <summary>
    /// The right lane mirrors the left lane field for field; the different declaration order of
    /// FirstRowDisplay and DriverLID has no effect at runtime.
    /// </summary>
    public string RightFirstRowDisplay { get; set; }
    public long RightDriverLID { get; set; }
    public string RightDialInTime { get; set; }
    public string RightReactionTime { get; set; }
    public string RightSixtyFootTime { get; set; }
    public string RightMidElapsedTime { get; set; }
    public string RightSpeedTrap { get; set; }
    public string RightElapsedTime { get; set; }
    public string RightLaneStatus { get; set; }
    public string RightNextRace { get; set; }

    public DragRaceResultList()
    {
        LeftDriverLID = 0;
        LeftFirstRowDisplay = "";
        LeftDialInTime = "";
        LeftReactionTime = "";
        LeftSixtyFootTime = "";
        LeftMidElapsedTime = "";
        LeftSpeedTrap = "";
        LeftElapsedTime = "";
        LeftLaneStatus = "";
        LeftNextRace = "";

        RightFirstRowDisplay = "";
        RightDriverLID = 0;
        RightDialInTime = "";
        RightReactionTime = "";
        RightSixtyFootTime = "";
        RightMidElapsedTime = "";
        RightSpeedTrap = "";
        RightElapsedTime = "";
        RightLaneStatus = "";
        RightNextRace = "";
    }
}
