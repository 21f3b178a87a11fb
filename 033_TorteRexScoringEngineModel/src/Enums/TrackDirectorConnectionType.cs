/*
 * Long-backed connection kinds 1, 2, 3 and 6, where the other four names alias those.
 */
namespace TorteRex.ScoringEngine.Model.Enums
{
    public enum TrackDirectorConnectionType : long
    {
        USBSerial = 1,
        Ethernet = 2,
        URL = 3,
        EthernetHTTP = Ethernet,
        EthernetURL = URL,
        SIOData = 6,
        SerialPort = USBSerial,
        USB = USBSerial,
    }
}
