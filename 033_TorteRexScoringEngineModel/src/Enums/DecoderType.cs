namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Members are listed out of numeric order; the number, not the position, is stored, so a new
    /// decoder needs an unused value such as 22.
    /// </summary>
    public enum DecoderType : long
    {
        MockDecoder = 8,
        MYLAPSP3 = 1,
        MYLAPSEnhanced = 2,
        ILap = 3,
        Trackmate = 4,
        MiberenIDEC = 5,
        ImmersionRCClassic = 6,
        ImmersionRCLapRF = 12,
        TBSEventTracker = 7,
        Delta5 = 13,
        ChorusRFLaptimer = 15,
        MYLAPSDrone = 14,
        MYLAPSX2 = 9,
        MYLAPSTranX3 = 10,
        MYLAPSTranX2 = 11,
        EasyLAP = 16,
        X2GPSDecoder = 17,
        CalraTia = 18,
        RaceResult = 19,
        Portatree = 20,
        Vostok = 21,
        Chorus_RF = 22,
        DELTA_5 = 23,
        EasyLap = EasyLAP,
        GPS = 24,
        ImmersionRC = 25,
        ImmersionRC_2 = 26,
        MYLAPS_DRONE = 27,
        MYLAPS_Enhanced = 28,
        MYLAPS_P3 = 29,
        MYLAPS_TranX2 = 30,
        MYLAPS_TranX3 = 31,
        MYLAPS_X2 = 32,
        Miberen = 33,
        Mock = 34,
        Portatree_20mm = 35,
        TBS_Crossfire_TRACE = 36,
        Test = 37,
        TorteRexClassicBluetooth = 38,
        TorteRexDragRace = 39,
        TorteRex_Drag_Race = 40,
    }
}
