namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum MainSeedingType : long
    {
        /// <summary>
        /// Shares several numbers with HeatSeedingType, such as RandomOrder 17 and PillNumber 26,
        /// so matching members line up across the two enums.
        /// </summary>
        Results = 3,
        Top2Consecutive = 8,
        Top3Consecutive = 4,
        Top5Average = 7,
        FastestLap = 5,
        SecondFastestLap = 24,
        QualPoints = 2,
        RacePoints = 6,
        RandomOrder = 17,
        PillNumber = 26,

        CompletedEventFinalResults = 19,

        ActiveSeriesPosition = 20,

        OnlineRegistrationDate = 22,
    }
}
