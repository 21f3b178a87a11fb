/*
 * Describes one race linked to a round through RoundLID, with optional start and end times as long
 * microsecond counts, a completion flag, main letter and number, ordering numbers and several
 * preformatted display strings. Nothing ties IsComplete to EndMicrosecondsUTC, so a race can be
 * marked complete while its end time is still null.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class Race
    {
        public long LID { get; set; }

        public long RoundLID { get; set; }

        public long? StartMicrosecondsUTC { get; set; }

        public bool IsComplete { get; set; }

        public long? EndMicrosecondsUTC { get; set; }

        public string MainLetter { get; set; }

        public long? MainNumber { get; set; }

        public long MultiMainCount { get; set; }

        public long OrderNumber { get; set; }

        public string RoundDisplay { get; set; }

        public string RaceClassName { get; set; }

        public string RaceClassColor { get; set; }

        public string RaceInformation { get; set; }

        public string ClassNotes { get; set; }

        public string RaceLengthDisplay { get; set; }

        public string RaceDetailedTimeTableTime { get; set; }
    }
}
