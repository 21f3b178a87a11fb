/*
 * Returns only an int state.
 */
namespace TorteRex.Cloud.Objects.Methods.RegistrationAddUserToEventBy3rdPartyMembershipNumber
{
    public class RegistrationAddUserToEventBy3rdPartyMembershipNumberResponse
    {
        public int state { get; set; }
    }
}
