/*
 * Four connection kinds, 1 to 4, with spelling variants as aliases. Aliases compare equal, and
 * ToString may return any name that shares a value.
 */
using System.Text;

namespace TorteRex.Decoder.Objects.Enums
{
    public enum DecoderConnectionType
    {
        USBSerial = 1,
        Ethernet = 2,
        BluetoothSmart = 3,
        USBDirect = 4,
        SerialUSB = USBSerial,
        USB_Serial = USBSerial,
        Serial = USBSerial,
        USB = USBSerial,
        Bluetooth = BluetoothSmart,
        Bluetooth_Smart = BluetoothSmart,
        Usb_Direct = USBDirect
    }
}
