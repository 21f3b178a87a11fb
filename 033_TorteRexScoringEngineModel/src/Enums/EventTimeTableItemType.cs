namespace TorteRex.ScoringEngine.Model.Enums;

public enum EventTimeTableItemType : long
{
    // Order of enums matter to ListingEventDetailsView, keep consistent with EventTimeTableItemType on the page!
    Race = 1,
    /// <summary>
    /// Numbers must stay in step with the page named above, so inserting or renumbering members
    /// breaks it.
    /// </summary>
    RaceWarmUp = 2,
    Delay = 3,
    MealBreak = 4,
    DriversMeeting = 5,
    TrophyPresentation = 6,
    CountdownToStart = 7,
    Practice = 8,
    ReSeeding = 9,
    DriverIntroductions = 10,
    Comment = 11,
    DefaultRaceRound = 12,
    DriverIntroduction = DriverIntroductions,
    DriverMeeting = DriversMeeting,
    Round = 15,
    WarmUp = 16,
}
