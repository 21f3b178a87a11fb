/*
 * Models the reply that lists extra rounds: data holds rounds, each round holds named heats, and
 * each heat holds entries that describe one pilot in one slot with frequency, band, channel,
 * optional score and dates. The shape mirrors the race view's schedule but uses lists instead of
 * arrays.
 */
using TorteRex.CalneVo.Objects.Methods.Race.RaceView;
using System.Collections.Generic;

namespace TorteRex.CalneVo.Objects.Methods.Race.GetAdditionalRounds
{
    public class GetAdditionalRoundsResponse
    {
        public GetAdditionalRoundsResponseData data { get; set; }
        public bool status { get; set; }
        public string statusDescription { get; set; }
    }

    public class GetAdditionalRoundsResponseData
    {
        public List<GetAdditionalRoundsResponseDataRound> rounds { get; set; }
    }

    public class GetAdditionalRoundsResponseDataRound
    {
        public string name { get; set; }
        public int roundType { get; set; }
        public List<GetAdditionalRoundsResponseDataRoundHeat> heats { get; set; }
    }

    public class GetAdditionalRoundsResponseDataRoundHeat
    {
        public string name { get; set; }
        public List<GetAdditionalRoundsResponseDataRoundHeatEntry> entries { get; set; }
    }

    public class GetAdditionalRoundsResponseDataRoundHeatEntry
    {
        public int slot { get; set; }
        /// <summary>
        /// id, raceEntryId and pilotId are non-nullable here, so any of them absent from the JSON
        /// reads as 0, whereas the race view's schedule entry keeps id and raceEntryId nullable.
        /// </summary>
        public int id { get; set; }
        public int raceEntryId { get; set; }
        public string scannableId { get; set; }
        public string userName { get; set; }
        public string displayName { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string aircraftName { get; set; }
        public int pilotId { get; set; }
        /// <summary>
        /// frequency and score are nullable, so an absent value stays null rather than 0.
        /// </summary>
        public int? frequency { get; set; }
        public string band { get; set; }
        public string channel { get; set; }
        public int? score { get; set; }
        public System.DateTime? dateAdded { get; set; }
        public System.DateTime? dateModified { get; set; }
        public List<GetAdditionalRoundsResponseDataRoundHeatEntryCapturedTime> capturedTimes { get; set; }
        public string pilotName { get; set; }
    }

    public class GetAdditionalRoundsResponseDataRoundHeatEntryCapturedTime
    {

    }
}
