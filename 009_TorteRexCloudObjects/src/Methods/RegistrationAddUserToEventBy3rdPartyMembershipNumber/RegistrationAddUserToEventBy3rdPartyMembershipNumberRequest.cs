/*
 * Adds a user to an event by a third-party membership. It sends event_id, a numeric
 * membership_type and the membership number as a string, so leading zeros or letters are kept.
 */
namespace TorteRex.Cloud.Objects.Methods.RegistrationAddUserToEventBy3rdPartyMembershipNumber
{ 
    public class RegistrationAddUserToEventBy3rdPartyMembershipNumberRequest
    {
        public long api_version { get; set; }
        public long event_id { get; set; }
        public long membership_type { get; set; }
        public string membership_number { get; set; }
    }
}
