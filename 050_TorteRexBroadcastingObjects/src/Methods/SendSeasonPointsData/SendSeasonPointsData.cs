namespace TorteRex.Broadcasting.Objects.Methods.SendSeasonPointsData
{
    /// <summary>
    /// SendSeasonPointsDataDetail method data sent to LiveAPI.
    /// 
    /// Ensure any changes are reflected in SignalRLiveAPIMessageTransceiver as well.
    /// </summary>
    public class SeasonPointsDataDetail
    {
        /// <summary>
        /// Driver season standings; the field set differs from the manufacturer record below, so
        /// the two types are not interchangeable.
        /// </summary>
        public string position { get; set; }
        /// <summary>
        /// UP, DN, SM.
        /// </summary>
        public string positionChange { get; set; }
        /// <summary>
        /// This is the car number field for season points, named differently from permanentNumber
        /// in the estimated-position detail.
        /// </summary>
        public string permanentCarNumber { get; set; }
        public string driverLID { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string nickName { get; set; }
        public string manufacturerPrimary { get; set; }
        public string teamName { get; set; }
        public string currentSeasonPointsTotal { get; set; }
        public string projectedSeasonPoints { get; set; }
        public string region { get; set; }
    }
    /// <summary>
    /// SendSeasonManufacturerPointsDataDetail method data sent to LiveAPI.
    /// 
    /// Ensure any changes are reflected in SignalRLiveAPIMessageTransceiver as well.
    /// </summary>
    public class SeasonManufacturerPointsDataDetail
    {
        public string position { get; set; }
        /// <summary>
        /// Unlike the driver record, this field carries no note of its allowed values.
        /// </summary>
        public string positionChange { get; set; }
        public string manufacturerID { get; set; }
        public string manufacturerName { get; set; }
        public string manufacturerShortName { get; set; }
        public string manufacturerColor { get; set; }
        /// <summary>
        /// Current and projected totals are separate strings, so the receiver compares them only
        /// after parsing.
        /// </summary>
        public string currentSeasonPointsTotal { get; set; }
        public string projectedSeasonPoints { get; set; }
    }
}
