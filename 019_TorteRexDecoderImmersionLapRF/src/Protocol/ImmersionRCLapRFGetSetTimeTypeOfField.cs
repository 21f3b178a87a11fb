/*
 * Field-type code the get/set-time record uses for its real-time-clock value.
 */
namespace TorteRex.Decoder.ImmersionLapRF.Protocol
{
    public enum ImmersionRCLapRFGetSetTimeTypeOfField
    {
        RTCTime = 0x02
    }
}
