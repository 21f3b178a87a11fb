/*
 * Requests an event's registrations. send_only_unimported is a nullable int rather than a bool and
 * stays null when unset.
 */
namespace TorteRex.Cloud.Objects.Methods.RegistrationGetEventRegistrations
{ 
    public class RegistrationGetEventRegistrationsRequest
    {
        public long api_version { get; set; }
        public long event_id { get; set; }
        public int? send_only_unimported { get; set; }
    }
}
