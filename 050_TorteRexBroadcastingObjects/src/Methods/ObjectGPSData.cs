namespace TorteRex.Broadcasting.Objects.Methods
{
    /// <summary>
    /// ObjectGPSDataDetail method data sent to LiveAPI.
    /// </summary>
    /// <remarks>
    /// Ensure any changes are reflected in SignalRLiveAPIMessageTransceiver as well.
    /// </remarks>
    public class ObjectGPSData
    {
        /// <summary>
        /// The GPS sample names its race through raceLID, and the worker's send method takes a
        /// string dictionary rather than this type, so the keys there must match these property
        /// names.
        /// </summary>
        public string raceLID { get; set; }
        /// <summary>
        /// Format: ddd.xxxxxxx
        /// </summary>
        public string latitude { get; set; }
        /// <summary>
        /// Format: ddd.xxxxxxx
        /// </summary>
        public string longitude { get; set; }
        /// <summary>
        /// Format: ddd.xxxxxxx
        /// </summary>
        public string speedKPH { get; set; }
        /// <summary>
        /// Format: UTC ticks.
        /// </summary>
        public string timestamp { get; set; }
        /// <summary>
        /// Colour and name travel with each sample, so a sender can draw the object without a
        /// second lookup.
        /// </summary>
        public string color { get; set; }
        public string name { get; set; }
    }
}
