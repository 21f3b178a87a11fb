/*
 * Carries one embedded FenteTo logo's short name and raw file bytes.
 */
namespace TorteRex.SharedResources.Objects
{
    public class FenteToLogo
    {
        public string Name { get; set; }
        public byte[] ImageBytes { get; set; }
    }
}
