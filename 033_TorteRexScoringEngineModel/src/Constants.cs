using TorteRex.ScoringEngine.Model.Enums;

namespace TorteRex.ScoringEngine.Model
{
    /// <summary>
    /// Row ids that the version 138 and 146 upgrade steps write into their SQL, from the lookup
    /// tables of those database versions. Round types are the RoundType rows.
    /// </summary>
    public static class Constants
    {
        public enum EventTypes : long
        {
            SingleDayEvent = 1,
            CupSeries = 2,
            NonPointsEvent = 3
        }

        public enum RoundTypes : long
        {
            Practice = RoundType.Practice,
            Qualifying = RoundType.Qualifying,
            Main = RoundType.Main,
            SuperPole = RoundType.SuperPole
        }

        public enum MainSeedingTypes : long
        {
            BasedOnLapsWithQualifyingLast = 9,
            BestRelativeLapTimeWithQualifyingLast = 10
        }

        public enum SortTypes : long
        {
            HighLow = 1
        }
    }
}
