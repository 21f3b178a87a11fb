/*
 * Request to assign a pilot to a slot: the key pair wraps data that holds the pilot id, lap count,
 * total time, an optional score, optional fastest-lap and consecutive-lap times, and two URL
 * strings.
 */
using Newtonsoft.Json;


namespace TorteRex.CalneVo.Objects.Methods.Race.AssignSlot
{
    public class AssignSlotRequest
    {
        public AssignSlotRequestData data { get; set; }
        public string apiKey { get; set; }
        public string vendorKey { get; set; }
    }

    public class AssignSlotRequestData
    {
        public int pilotId { get; set; }

        public double? score { get; set; }

        /// <summary>
        /// totalLaps and totalTime are non-nullable, so if left unset they hold 0.
        /// </summary>
        public int totalLaps { get; set; }

        public double totalTime { get; set; }

        public double? fastest3ConsecutiveLapsTime { get; set; }

        public double? fastest2ConsecutiveLapsTime { get; set; }

        public double? fastestLapTime { get; set; }

        public string torteRexRaceUrl { get; set; }

        public string torteRexEventUrl { get; set; }
    }
}
