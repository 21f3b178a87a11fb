/*
 * Carries one embedded chassis manufacturer logo's name and raw file bytes.
 */
namespace TorteRex.SharedResources.Objects
{
    public class GlobalChassisManufacturerLogo
    {
        public string Name { get; set; }
        public byte[] ImageBytes { get; set; }
    }
}
