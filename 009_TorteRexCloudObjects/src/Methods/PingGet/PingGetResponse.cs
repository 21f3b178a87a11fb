/*
 * An empty reply body for the ping call, with no fields.
 */
namespace TorteRex.Cloud.Objects.Methods.PingGet
{
    public class PingGetResponse
    {
        
    }
}
