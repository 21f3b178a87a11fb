/*
 * Models the reply for a single race view. data carries the race's settings, current cycle and
 * heat, location, counts and permission flags, plus a flat list of entries, the related races, and
 * a schedule. The schedule nests as rounds, then heats, then slot entries, and each slot entry may
 * hold captured times with a decimal time and speed. Nullable fields read null when absent, while
 * plain bool and int fields read false or 0.
 */
namespace TorteRex.CalneVo.Objects.Methods.Race.RaceView
{
    public class RaceViewResponse
    {
        /// <summary>
        /// data is a reference type, so a reply without it leaves data null.
        /// </summary>
        public RaceViewResponseData data { get; set; }
        public bool status { get; set; }
        public string statusDescription { get; set; }
    }

    public class RaceViewResponseData
    {
        public string name { get; set; }
        public string urlName { get; set; }
        public string description { get; set; }
        /// <summary>
        /// raceType, cycleCount, slotLayout and slotAssignment are ints here, while the race list
        /// keeps cycleCount, slotLayout and slotAssignment as strings.
        /// </summary>
        public int raceType { get; set; }
        public string mainImageFileName { get; set; }
        public string content { get; set; }
        public string itineraryContent { get; set; }
        public string url { get; set; }
        public int? ownerId { get; set; }
        public int? courseId { get; set; }
        public int? seasonId { get; set; }
        public int? chapterId { get; set; }
        public int? parentRaceId { get; set; }
        public int? nextRaceId { get; set; }
        /// <summary>
        /// As in the race list, startDate is nullable, so a race with no start date reads as null.
        /// </summary>
        public System.DateTime? startDate { get; set; }
        public string status { get; set; }
        public string officialStatus { get; set; }
        public string typeRestriction { get; set; }
        public string sizeRestriction { get; set; }
        public string batteryRestriction { get; set; }
        public string propellerSizeRestriction { get; set; }
        public bool scoringDisabled { get; set; }
        public bool captureTimeEnabled { get; set; }
        public int cycleCount { get; set; }
        public string autofillSlotChangeBetweenCycles { get; set; }
        /// <summary>
        /// currentCycle and currentHeat are nullable, so both read null when the reply omits them.
        /// </summary>
        public int? currentCycle { get; set; }
        public int? currentHeat { get; set; }
        public int slotLayout { get; set; }
        public int slotAssignment { get; set; }
        /// <summary>
        /// disabledSlots stays a string and is not split into slot numbers here.
        /// </summary>
        public string disabledSlots { get; set; }
        public int? antennaPolarization { get; set; }
        public float? latitude { get; set; }
        public float? longitude { get; set; }
        public string address { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string zip { get; set; }
        public string country { get; set; }
        /// <summary>
        /// Here dateAdded and dateModified are DateTime?, whereas each flat entry below and the
        /// race list keep them as strings.
        /// </summary>
        public System.DateTime? dateAdded { get; set; }
        public System.DateTime? dateModified { get; set; }
        public bool updateAuth { get; set; }
        public bool deleteAuth { get; set; }
        public int raceEntryCount { get; set; }
        public int childRaceCount { get; set; }
        public int participantCount { get; set; }
        public bool isJoined { get; set; }
        public string seasonName { get; set; }
        public string courseName { get; set; }
        public string chapterName { get; set; }
        public string chapterImageFileName { get; set; }
        /// <summary>
        /// entries is a flat array of race entries, separate from the slot entries inside schedule.
        /// </summary>
        public RaceViewResponseDataEntry[] entries { get; set; }
        public RaceViewResponseDataRace[] races { get; set; }
        /// <summary>
        /// schedule nests as rounds, then heats, then slot entries; any level can be null if the
        /// reply leaves it out.
        /// </summary>
        public RaceViewResponseDataSchedule schedule { get; set; }
    }

    public class RaceViewResponseDataEntry
    {
        public int id { get; set; }
        public string scannableId { get; set; }
        public string displayName { get; set; }
        public string userName { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string profilePictureUrl { get; set; }
        public string aircraftName { get; set; }
        public int aircraftId { get; set; }
        public int pilotId { get; set; }
        public int? frequency { get; set; }
        public string band { get; set; }
        public string channel { get; set; }
        /// <summary>
        /// group and groupSlot are nullable, so an entry without them reads null rather than 0.
        /// </summary>
        public int? group { get; set; }
        public int? groupSlot { get; set; }
        public int? score { get; set; }
        /// <summary>
        /// These dates are strings, unlike the DateTime? dates on the race and on the schedule's
        /// slot entries.
        /// </summary>
        public string dateAdded { get; set; }
        public string dateModified { get; set; }
        public string pilotUserName { get; set; }
        public string pilotName { get; set; }
    }

    public class RaceViewResponseDataRace
    {
        public int id { get; set; }
        public string name { get; set; }
    }

    public class RaceViewResponseDataSchedule
    {
        public RaceViewResponseDataScheduleRound[] rounds { get; set; }
    }

    public class RaceViewResponseDataScheduleRound
    {
        public string name { get; set; }
        public int roundType { get; set; }
        public RaceViewResponseDataScheduleRoundHeat[] heats { get; set; }
    }

    public class RaceViewResponseDataScheduleRoundHeat
    {
        public string name { get; set; }
        public RaceViewResponseDataScheduleRoundHeatEntry[] entries { get; set; }
    }

    /// <summary>
    /// One slot in a heat. slot is a non-nullable int, but id and raceEntryId are nullable, so a
    /// slot that the reply gives without them reads null.
    /// </summary>
    public class RaceViewResponseDataScheduleRoundHeatEntry
    {
        public int slot { get; set; }
        public int? id { get; set; }
        public string scannableId { get; set; }
        public string userName { get; set; }
        public string displayName { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        /// <summary>
        /// phoneNumber appears only on this entry type, not on the flat entries above.
        /// </summary>
        public string phoneNumber { get; set; }
        public string aircraftName { get; set; }
        public int? frequency { get; set; }
        public string band { get; set; }
        public string channel { get; set; }
        public int? score { get; set; }
        public System.DateTime? dateAdded { get; set; }
        public System.DateTime? dateModified { get; set; }
        public int? raceEntryId { get; set; }
        public string pilotName { get; set; }
        /// <summary>
        /// capturedTimes is an array that stays null when absent, so code that reads it should
        /// check for null before looping.
        /// </summary>
        public RaceViewResponseDataScheduleRoundHeatEntryCapturedTime[] capturedTimes { get; set; }
    }

    public class RaceViewResponseDataScheduleRoundHeatEntryCapturedTime
    {
        public string name { get; set; }
        /// <summary>
        /// time and speed are decimal, so a JSON value such as 12.345 keeps its exact decimal
        /// digits rather than a binary approximation.
        /// </summary>
        public decimal time { get; set; }
        public decimal speed { get; set; }
    }
}
