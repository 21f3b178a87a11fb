using System.Text;

namespace TorteRex.Decoder.Objects.Enums
{
    /// <summary>
    /// Values are not listed in numeric order, and 12 comes after 6. Keep every existing number
    /// unchanged when adding members.
    /// </summary>
    public enum DecoderType:long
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
        GPSDecoder = 17,
        CalraTia = 18,
        RaceResult = 19,
        Portatree = 20,
        Vostok = 21
    }
}
