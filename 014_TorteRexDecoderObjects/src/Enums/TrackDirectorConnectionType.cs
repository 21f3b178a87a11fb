/*
 * Connection kinds stored as long; EthernetHTTP equals Ethernet (2), while HTTP and EthernetURL
 * equal URL (3).
 */
using System.Text;

namespace TorteRex.Decoder.Objects.Enums
{
    public enum TrackDirectorConnectionType:long
	{
        USBSerial = 1,
        Ethernet = 2,
        URL = 3,
        USB = USBSerial,
        SerialPort = USBSerial,
        HTTP = URL,
        EthernetURL = URL,
        EthernetHTTP = Ethernet,
        SIOData = 4
    }
}
