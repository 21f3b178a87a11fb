/*
 * Names module kinds numbered implicitly from Service at 0 to ModuleDevice at 8, so inserting a
 * member shifts every later value.
 */
namespace TorteRex.DeviceCenter.Objects.Enums
{
    public enum ModuleType
    {
        Service,
        RIDE,
        RMonitor,
        MultiLoopTiming,
        LorreFen,
        RaceLight,
        Web,
        RaceBoardWeb,
        ModuleDevice
    }
}
