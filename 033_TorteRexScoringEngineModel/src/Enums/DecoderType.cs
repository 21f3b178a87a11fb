/*
 * Long-backed decoder models that each carry an explicit number, so declaration order (MockDecoder
 * comes first at 8) has no effect on values. The second half adds alternative spellings that reuse
 * earlier numbers.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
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
        /// <summary>
        /// An alias shares its number with its target, so a switch cannot list both names, and
        /// converting the number to text may yield either name.
        /// </summary>
        Chorus_RF = ChorusRFLaptimer,
        DELTA_5 = Delta5,
        EasyLap = EasyLAP,
        GPS = X2GPSDecoder,
        ImmersionRC = ImmersionRCClassic,
        ImmersionRC_2 = ImmersionRCLapRF,
        MYLAPS_DRONE = MYLAPSDrone,
        MYLAPS_Enhanced = MYLAPSEnhanced,
        MYLAPS_P3 = MYLAPSP3,
        MYLAPS_TranX2 = MYLAPSTranX2,
        MYLAPS_TranX3 = MYLAPSTranX3,
        MYLAPS_X2 = MYLAPSX2,
        Miberen = MiberenIDEC,
        Mock = MockDecoder,
        Portatree_20mm = Portatree,
        TBS_Crossfire_TRACE = TBSEventTracker,
        Test = MockDecoder,
        /// <summary>
        /// TorteRexClassicBluetooth, at 38, is the only value above 21 here.
        /// </summary>
        TorteRexClassicBluetooth = 38,
        TorteRexDragRace = CalraTia,
        TorteRex_Drag_Race = CalraTia,
    }
}
