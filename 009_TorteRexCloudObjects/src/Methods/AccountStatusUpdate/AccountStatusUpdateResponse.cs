/*
 * Response type with no members, so an instance carries no data.
 */
namespace TorteRex.Cloud.Objects.Methods.AccountStatusUpdate;

public class AccountStatusUpdateResponse
{
    public AccountStatusUpdateResponse()
    {
    }
}
