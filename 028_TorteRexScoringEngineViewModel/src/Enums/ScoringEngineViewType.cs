namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    /// <summary>
    /// Each top-level view the application can navigate to, numbered 0 to 20, with NotDefined at
    /// 21; this is the target carried by ViewNavigationArguments.
    /// </summary>
    public enum ScoringEngineViewType
    {
        SoftwareUpdate = 0,
        Decoder = 1,
        GPS = 2,
        FenteTo = 3,
        Alvedor = 4,
        DeviceCenter = 5,
        Editor = 6,
        Data = 7,
        Settings = 8,
        Help = 9,
        Home = 10,
        Tracks = 11,
        Classes = 12,
        Events = 13,
        Drivers = 14,
        Practice = 15,
        Schedule = 16,
        Race = 17,
        Series = 18,
        TimeTable = 19,
        Weather = 20,
        NotDefined = 21,
    }
}
