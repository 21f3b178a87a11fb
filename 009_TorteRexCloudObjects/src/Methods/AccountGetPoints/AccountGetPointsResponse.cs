/*
 * Response holding a single long point count, which is 0 when unset.
 */
namespace TorteRex.Cloud.Objects.Methods.AccountGetPoints;

public class AccountGetPointsResponse
{
    public long points { get; set; }

    public AccountGetPointsResponse()
    {
    }
}
