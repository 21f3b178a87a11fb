/*
 * Requests an event's driver rental transponders by event_id, sent with api_version.
 */
namespace TorteRex.Cloud.Objects.Methods.RegistrationGetDriverRentalTransponders
{
    public class RegistrationGetEventDriverRentalTranspondersRequest
    {
        public long api_version { get; set; }
        public long event_id { get; set; }
    }
}
