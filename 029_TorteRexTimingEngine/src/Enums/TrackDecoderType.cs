/*
 * Decoder kinds a track can be set to, numbered 0 to 20 in declaration order; inserting one shifts
 * the number of each member after it.
 */
namespace TorteRex.TimingEngine.Enums
{
    public enum TrackDecoderType
    {
        ChorusRFLaptimer,
        Delta5,
        EasyLAP,
        GPS,
        ILap,
        ImmersionRCLapRF,
        MYLAPSDrone,
        MYLAPSEnhanced,
        MYLAPSP3,
        MYLAPSTranX2,
        MYLAPSTranX3,
        MYLAPSX2,
        Miberen,
        Mock,
        Portatree_20mm,
        RaceResult,
        TBSEventTracker,
        TorteRexClassicBluetooth,
        TorteRexDragRace,
        Trackmate,
        Vostok
    }
}
