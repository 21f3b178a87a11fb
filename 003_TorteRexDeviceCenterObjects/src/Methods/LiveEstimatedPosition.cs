/*
 * Row of estimated live standings for one driver: identity and colors, an IsInRace flag, int
 * position and position change, and display strings for best seeding result, points, point
 * breakdown and tie breaker.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class LiveEstimatedPosition
    {
        public long DriverLID { get; set; }
        public bool IsInRace { get; set; }
        public int Position { get; set; }
        public int PositionChange { get; set; }
        public string PermanentNumber { get; set; }
        public string PrimaryColor { get; set; }
        public string SecondaryColor { get; set; }
        public string DriverName { get; set; }
        public string BestSeedingResult { get; set; }
        /// <summary>
        /// Points are carried as a string, not a number, so a receiver must parse them before doing
        /// arithmetic.
        /// </summary>
        public string Points { get; set; }
        public string PointBreakdown { get; set; }
        public string TieBreaker { get; set; }
    }
}
