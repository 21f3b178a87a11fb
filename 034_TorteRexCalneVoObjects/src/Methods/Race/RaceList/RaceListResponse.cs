/*
 * Models the race list reply: status and statusDescription report the outcome, and data is an
 * array of race summaries. Each summary holds the race's settings, location, counts and permission
 * flags, the names of its season, course and chapter, and a short list of races given only by id
 * and name.
 */
namespace TorteRex.CalneVo.Objects.Methods.Race.RaceList
{
    public class RaceListResponse
    {
        public RaceListResponseData[] data { get; set; }
        public bool status { get; set; }
        public string statusDescription { get; set; }
    }

    public class RaceListResponseData
    {
        public int id { get; set; }
        public string name { get; set; }
        public string urlName { get; set; }
        public string description { get; set; }
        public int raceType { get; set; }
        public string mainImageFileName { get; set; }
        public string content { get; set; }
        public string itineraryContent { get; set; }
        public string url { get; set; }
        public int? ownerId { get; set; }
        public int? seasonId { get; set; }
        public int? chapterId { get; set; }
        public int? parentRaceId { get; set; }
        public int? nextRaceId { get; set; }
        public string nextRaceCopyPilotScores { get; set; }
        public string nextRaceCopyPilotTimes { get; set; }
        public System.DateTime? startDate { get; set; }
        /// <summary>
        /// status is a string here, while the list request types it as int?.
        /// </summary>
        public string status { get; set; }
        public string officialStatus { get; set; }
        public string typeRestriction { get; set; }
        public string sizeRestriction { get; set; }
        public string batteryRestriction { get; set; }
        public string propellerSizeRestriction { get; set; }
        public bool scoringDisabled { get; set; }
        /// <summary>
        /// captureTimeEnabled, cycleCount, slotLayout and slotAssignment are strings here but bool
        /// and int in the race view, so comparing a listed race with its view needs a conversion.
        /// </summary>
        public string captureTimeEnabled { get; set; }
        public string cycleCount { get; set; }
        public string autofillSlotChangeBetweenCycles { get; set; }
        public string slotLayout { get; set; }
        public string slotAssignment { get; set; }
        public string disabledSlots { get; set; }
        public float? latitude { get; set; }
        public float? longitude { get; set; }
        public string address { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string zip { get; set; }
        public string country { get; set; }
        public string dateAdded { get; set; }
        public string dateModified { get; set; }
        /// <summary>
        /// These flags and the counts below are non-nullable, so a field absent from the JSON reads
        /// as false or 0.
        /// </summary>
        public bool updateAuth { get; set; }
        public bool deleteAuth { get; set; }
        public int raceEntryCount { get; set; }
        public int childRaceCount { get; set; }
        public int participantCount { get; set; }
        public bool isJoined { get; set; }

        public string ownerUserName { get; set; }
        public string seasonName { get; set; }
        public string courseName { get; set; }
        public string chapterName { get; set; }
        public string chapterImageFileName { get; set; }

        /// <summary>
        /// Each item keeps only id and name, so any other JSON fields of an item are dropped on
        /// reading.
        /// </summary>
        public RaceListResponseDataRace[] races { get; set; }
    }

    public class RaceListResponseDataRace
    {
        public int id { get; set; }
        public string name { get; set; }
    }
}
