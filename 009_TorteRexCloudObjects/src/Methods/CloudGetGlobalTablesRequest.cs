/*
 * An empty request body: the global tables call takes no parameters.
 */
namespace TorteRex.Cloud.Objects.Methods
{
    public class CloudGetGlobalTablesRequest
    {
        
    }
}
