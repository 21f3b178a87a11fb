/*
 * Requests an event's contingency programs by event_id, sent with api_version.
 */
namespace TorteRex.Cloud.Objects.Methods.RegistrationGetEventContingencyPrograms
{ 
    public class RegistrationGetEventContingencyProgramsRequest
    {
        public long api_version { get; set; }
        public long event_id { get; set; }
    }
}
