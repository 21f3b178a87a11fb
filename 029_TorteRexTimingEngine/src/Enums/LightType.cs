/*
 * Light kinds numbered from 0; Green shares GreenLight's value, which is the one reaction timing
 * looks for.
 */
namespace TorteRex.TimingEngine.Enums
{
    public enum LightType
    {
        GreenLight,
        LaneLED,
        PreStage,
        StartSystemReady,
        SystemLED,
        DragCode,
        Ignore,
        Yellow,
        Green = GreenLight
    }
}
