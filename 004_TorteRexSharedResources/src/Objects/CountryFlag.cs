/*
 * Carries one embedded flag image's short name and raw file bytes.
 */
namespace TorteRex.SharedResources.Objects
{
    public class CountryFlag
    {
        public string Name { get; set; }
        public byte[] ImageBytes { get; set; }
    }
}
