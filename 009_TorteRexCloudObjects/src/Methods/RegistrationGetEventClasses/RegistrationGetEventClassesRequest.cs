/*
 * Requests an event's classes by event_id, sent with api_version.
 */
namespace TorteRex.Cloud.Objects.Methods.RegistrationGetEventClasses
{ 
    public class RegistrationGetEventClassesRequest
    {
        public long api_version { get; set; }
        public long event_id { get; set; }
    }
}
