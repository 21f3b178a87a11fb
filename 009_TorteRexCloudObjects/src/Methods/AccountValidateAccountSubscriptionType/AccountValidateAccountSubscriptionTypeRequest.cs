/*
 * Request type with no members, so an instance carries no fields.
 */
using Newtonsoft.Json;

namespace TorteRex.Cloud.Objects.Methods.AccountValidateAccountSubscriptionType;

public class AccountValidateAccountSubscriptionTypeRequest
{
    public AccountValidateAccountSubscriptionTypeRequest()
    {
    }
}
