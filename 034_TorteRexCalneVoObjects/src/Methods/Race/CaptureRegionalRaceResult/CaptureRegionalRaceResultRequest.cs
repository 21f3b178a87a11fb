/*
 * Payload for submitting a race's results: the key pair wraps a race id, a list of per-pilot
 * standings with lap and time totals, tie-breaker text and per-round breakdowns, and a separate
 * list of bracket positions by pilot id.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorteRex.CalneVo.Objects.Methods.Race.CaptureRegionalRaceResult
{
    public class CaptureRegionalRaceResultRequest
    {
        public CaptureRegionalRaceResultData data { get; set; }
        public string apiKey { get; set; }
        public string vendorKey { get; set; }
    }

    public class CaptureRegionalRaceResultData
    {
        public int raceId { get; set; }

        public List<CaptureRegionalRaceResultResult> results { get; set; }

        /// <summary>
        /// bracketResults has its own orderNumber, kept apart from the orderNumber in results.
        /// </summary>
        public List<CaptureRegionalRaceResultBracketResult> bracketResults { get; set; }
    }

    public class CaptureRegionalRaceResultResult
    {
        public int orderNumber { get; set; }
        public int pilotId { get; set; }
        public int totalLaps { get; set; }
        public double totalTime { get; set; }
        /// <summary>
        /// tieBreaker is a string, so it is sent as text and not as a number.
        /// </summary>
        public string tieBreaker { get; set; }
        public List<CaptureRegionalRaceResultRoundResult> roundResults { get; set; }
    }

    public class CaptureRegionalRaceResultRoundResult
    {
        public int roundNumber { get; set; }
        public bool isUsed { get; set; }
        public int totalLaps { get; set; }
        public double totalTime { get; set; }
    }

    public class CaptureRegionalRaceResultBracketResult
    {
        public int orderNumber { get; set; }
        public int pilotId { get; set; }
    }
}
