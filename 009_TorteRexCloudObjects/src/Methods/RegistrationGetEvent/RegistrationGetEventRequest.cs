/*
 * Requests one event by event_id, sent with api_version.
 */
namespace TorteRex.Cloud.Objects.Methods.RegistrationGetEvent
{ 
    public class RegistrationGetEventRequest
    {
        public long api_version { get; set; }
        public long event_id { get; set; }
    }
}
