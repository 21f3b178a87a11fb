/*
 * Asks for the current version of a product named by a string.
 */
namespace TorteRex.Cloud.Objects.Methods.TorteRexVersionGetCurrent
{
    public class TorteRexVersionGetCurrentRequest
    {
        public string product { get; set; }
    }
}
