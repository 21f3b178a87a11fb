/*
 * Long-backed decoder connection kinds 1 to 5, with USB as an alias of USBSerial.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum DecoderConnectionType : long
    {
        USBSerial = 1,
        Ethernet = 2,
        BluetoothSmart = 3,
        USBDirect = 4,
        SimulatedDecoder = 5,
        USB = USBSerial,
    }
}
