/*
 * Carries one embedded manufacturer logo's short name and raw file bytes.
 */
namespace TorteRex.SharedResources.Objects
{
    public class GlobalManufacturerLogo
    {
        public string Name { get; set; }
        public byte[] ImageBytes { get; set; }
    }
}
