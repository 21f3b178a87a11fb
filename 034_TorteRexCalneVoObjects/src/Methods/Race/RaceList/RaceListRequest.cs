/*
 * Builds the race list request: the key pair wraps a data block that combines four optional
 * sub-objects for joined, nearby, upcoming and past races with nullable race fields.
 */
using Newtonsoft.Json;


namespace TorteRex.CalneVo.Objects.Methods.Race.RaceList
{
    public class RaceListRequest
    {
        public RaceListRequestData data { get; set; }
        public string apiKey { get; set; }
        public string vendorKey { get; set; }
    }

    public class RaceListRequestData
    {
        /// <summary>
        /// NullValueHandling.Ignore drops a null sub-object from the JSON entirely. For example,
        /// setting only upcoming with limit 5 sends an upcoming key and no joined, nearBy or past
        /// keys. The remaining properties have no such attribute and follow the serializer's own
        /// null handling.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public RaceListRequestDataJoined joined { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public RaceListRequestDataNearBy nearBy { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public RaceListRequestDataUpcoming upcoming { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public RaceListRequestDataPast past { get; set; }

        public int? id { get; set; }
        public string name { get; set; }
        public string urlName { get; set; }
        public string description { get; set; }
        public int? raceType { get; set; }
        public string content { get; set; }
        public string url { get; set; }
        public int? courseId { get; set; }
        public int? ownerId { get; set; }
        public int? seasonId { get; set; }
        public int? chapterId { get; set; }
        public System.DateTime? startDate { get; set; }
        public int? status { get; set; }
        public string typeRestriction { get; set; }
        public string sizeRestriction { get; set; }
        public string batteryRestriction { get; set; }
        public string propellerSizeRestriction { get; set; }
        /// <summary>
        /// scoringDisabled is a plain bool, so it always has a value and reads false unless set.
        /// </summary>
        public bool scoringDisabled { get; set; }
        public int? groupCountOverride { get; set; }
        public string address { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string zip { get; set; }
        public string country { get; set; }
        public int? latitude { get; set; }
        public int? longitude { get; set; }
        /// <summary>
        /// These two dates are plain strings, unlike startDate, which is typed as DateTime?.
        /// </summary>
        public string dateAdded { get; set; }
        public string dateModified { get; set; }
    }

    public class RaceListRequestDataJoined
    {
        public int? pilotId { get; set; }
    }

    public class RaceListRequestDataNearBy
    {
        public double? latitude { get; set; }
        public double? longitude { get; set; }
        public int? radius { get; set; }
    }

    /// <summary>
    /// Past and upcoming take the same limit and orderByDistance pair, but as separate types.
    /// </summary>
    public class RaceListRequestDataPast
    {
        public int? limit { get; set; }
        public bool? orderByDistance { get; set; }
    }

    public class RaceListRequestDataUpcoming
    {
        public int? limit { get; set; }
        public bool? orderByDistance { get; set; }
    }
}
