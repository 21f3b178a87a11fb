/*
 * Every race setting is a string property, so counts, flags, dates and lists must already be
 * formatted as text by whoever fills the object. The class itself has no logic, defaults or
 * validation.
 */
namespace TorteRex.Broadcasting.Objects.Methods
{
    /// <summary>
    /// RaceData method data sent to LiveAPI.
    /// </summary>
    /// <remarks>
    /// Ensure any changes are reflected in SignalRLiveAPIMessageTransceiver as well.
    /// </remarks>
    public class RaceData
    {
        /// <summary>
        /// This is one string despite the plural name, so several classes must be joined into it by
        /// the caller.
        /// </summary>
        public string classNames { get; set; }
        public string classIDs { get; set; }
        public string raceStatus { get; set; }
        public string raceLength { get; set; }
        public string raceNumber { get; set; }
        public string totalRaces { get; set; }
        public string roundNumber { get; set; }
        /// <summary>
        /// The property name is used as it stands; the casing of this and TorteRexVersion differs
        /// from the other fields and stays visible on the wire.
        /// </summary>
        public string TQ { get; set; }
        public string TorteRexVersion { get; set; }
        public string roundType { get; set; }
        public string sectorCount { get; set; }
        /// <summary>
        /// Flags such as isPitInUsed are strings rather than bools, so the text form of true or
        /// false is chosen by whoever sets them.
        /// </summary>
        public string isPitInUsed { get; set; }
        public string eventName { get; set; }
        public string sortType { get; set; } //"Advanced Sorting" options.
        public string isPitOutUsed { get; set; }
        public string isSpeedTrapUsed { get; set; }
        public string isRaceLineLengthUsed { get; set; }
        public string heatNumber { get; set; }
        public string totalHeats { get; set; }
        /// <summary>
        /// Event dates are plain text with no fixed format here, and the time zone travels
        /// separately in ianaTimeZone.
        /// </summary>
        public string eventStartDate { get; set; }
        public string eventEndDate { get; set; }
        public string numberOfDriversInRace { get; set; }
        public string autoCamSwitchingEnabled { get; set; }
        public string isJokerLaneUsed { get; set; }
        public string lengthType { get; set; }
        public string raceClassColor { get; set; }
        public string notes { get; set; }
        public string allowLapsAfterTimeExpiresCount { get; set; }
        public string startType { get; set; }
        public string numberOfDriversToBumpUp { get; set; }
        public string raceLID { get; set; }
        public string classLIDs { get; set; }
        public string finalRoundDisplayType { get; set; }
        public string lapLimit { get; set; }
        public string raceNameOverride { get; set; }
        public string raceInformationOverride { get; set; }
        public string raceClassSortingType { get; set; }
        /// <summary>
        /// The name says milliseconds, but the value is text, so nothing here checks that it is a
        /// number.
        /// </summary>
        public string gpsRefreshIntervalMilliseconds {  get; set; }
        public string sectorNames { get; set; }
        public string currentMainNumber { get; set; }
        public string totalMains { get; set; }
        public string seriesNames { get; set; }
        public string isMultipleSeries { get; set; }
        public string segmentCount { get; set; }
        public string segmentNames { get; set; }
        /// <summary>
        /// This holds a zone name as text rather than a TimeZoneInfo, and nothing checks that it is
        /// valid.
        /// </summary>
        public string ianaTimeZone { get; set; }
    }
}
