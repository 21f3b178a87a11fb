namespace TorteRex.Broadcasting.Objects.Methods
{
    /// <summary>
    /// EstimatedPositionDataHeader method data sent to LiveAPI.
    /// 
    /// Ensure any changes are reflected in SignalRLiveAPIMessageTransceiver as well.
    /// </summary>
    public class EstimatedPositionDataHeader
    {
        /// <summary>
        /// Every field is a string, so counts, flags and IDs are sent as text and any conversion
        /// happens in the code that fills or reads this header.
        /// </summary>
        public string className { get; set; }
        public string heatNumber { get; set; }
        public string totalHeats { get; set; }
        /// <summary>
        /// Only the single letters E, A, S and M are listed as values for this field.
        /// </summary>
        public string eventMainSeedingType { get; set; } //E, A, S, M.
        public string numberOfDriversInList { get; set; } //Current total driver count.
        public string isPermanentNumberVisible { get; set; }
        public string ClassID { get; set; }
        public string ClassLID { get; set; }
    }
    /// <summary>
    /// EstimatedPositionDriverDataDetail method data sent to LiveAPI.
    /// 
    /// Ensure any changes are reflected in SignalRLiveAPIMessageTransceiver as well.
    /// </summary>
    public class EstimatedPositionDataDriverDetail
    {
        /// <summary>
        /// Y or N.
        /// </summary>
        public string isInRace { get; set; }
        /// <summary>
        /// Like the other fields here, position is text, so a caller can send a value that is not a
        /// number.
        /// </summary>
        public string position { get; set; }
        /// <summary>
        /// UP, DN, SM.
        /// </summary>
        public string positionChange { get; set; }
        public string name { get; set; }
        public string result { get; set; }
        public string driverID { get; set; }
        public string permanentNumber { get; set; }
        public string primaryColor { get; set; }
        public string secondaryColor { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string nickName { get; set; }
        public string racePoints { get; set; }
        /// <summary>
        /// The type holds no collection, so each driver's detail is built and sent as its own
        /// record.
        /// </summary>
        public string driverLID { get; set; }
    }
}
