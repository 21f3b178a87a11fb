/*
 * Describes one track section by name, length in inches, and start and end labels;
 * UpdateTrackInformation receives these in a list.
 */
namespace TorteRex.DeviceCenter.Objects.Interfaces
{
    public interface IMultiLoopTimingSection
    {
        string Name { get; set; }

        long LengthInches { get; set; }
        
        string StartLabel { get; set; }
        
        string EndLabel { get; set; }
    }
}
