/*
 * Empty request type with no members; an instance carries no data of its own.
 */
using Newtonsoft.Json;

namespace TorteRex.Cloud.Objects.Methods.AccountGetPoints;

public class AccountGetPointsRequest
{
    public AccountGetPointsRequest()
    {
    }
}
