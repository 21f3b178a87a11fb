/*
 * Carries one embedded product logo's short name and raw file bytes.
 */
namespace TorteRex.SharedResources.Objects
{
    public class TorteRexProductLogo
    {
        public string Name { get; set; }
        public byte[] ImageBytes { get; set; }
    }
}
