namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Sector10 and Sector11 both equal 25, so those
    /// members cannot be told apart once stored or parsed.
    /// </summary>
    public enum DisplayBoxType : long
    {
        LastLap = 1,
        FastestLap = 2,
        AverageLap = 3,
        Top5Average = 4,
        Top10Average = 5,
        Top15Average = 6,
        Top2Consecutive = 36,
        Top3Consecutive = 7,
        StandardDeviation = 8,
        ConsistencyPercent = 9,
        JokerLanePassedCount = 10,
        SpeedTrap = 11,
        GPSSpeed = 35,
        RaceLine = 12,
        LastVoltage = 13,
        LastTemperatureCelcius = 14,
        Sector1 = 15,
        Sector2 = 16,
        Sector3 = 17,
        Sector4 = 19,
        Sector5 = 20,
        Sector6 = 21,
        Sector7 = 22,
        Sector8 = 23,
        Sector9 = 24,
        Sector10 = 25,
        Sector11 = 25,
        Sector12 = 26,
        Sector13 = 27,
        Sector14 = 28,
        Sector15 = 29,
        Sector16 = 30,
        Sector17 = 31,
        Sector18 = 32,
        Sector19 = 33,
        Sector20 = 34,
        PitTime = 18,
    }
}
