/*
 * Record for one contingency program: a long ID, title, description, additional info URL and an
 * optional payout positions value.
 */
namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class DriverOnlineRegistrationContingencyProgram
    {
        public long ID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string AdditionalInfoURL { get; set; }
        /// <summary>
        /// Nullable, so the value may be absent rather than zero.
        /// </summary>
        public long? PayoutPositions { get; set; }
    }
}
