using System;
using System.Runtime.InteropServices;

namespace TorteRex.Decoder.EasyLAP.Protocol
{
    /// <summary>
    /// Calls into Silicon Labs' SLABHIDtoUART library (CP2110/CP2114 HID-to-UART bridge), used by
    /// the USB-direct connection. The library is native Windows code; where it is missing, the
    /// first call throws DllNotFoundException.
    /// </summary>
    public static class SLABHIDTOUART
    {
        #region Constants
        private const string SLABHIDTOUART_DLL = "SLABHIDtoUART.dll";

        // HID_UART_STATUS return codes
        public const int HID_UART_SUCCESS = 0x00;
        public const int HID_UART_READ_TIMED_OUT = 0x12;

        // UART configuration
        public const byte HID_UART_EIGHT_DATA_BITS = 0x03;
        public const byte HID_UART_NO_PARITY = 0x00;
        public const byte HID_UART_SHORT_STOP_BIT = 0x00;
        public const byte HID_UART_NO_FLOW_CONTROL = 0x00;
        #endregion

        #region Methods
        [DllImport(SLABHIDTOUART_DLL)]
        public static extern int HidUart_GetNumDevices(ref uint numDevices, ushort vid, ushort pid);

        [DllImport(SLABHIDTOUART_DLL)]
        public static extern int HidUart_Open(ref IntPtr device, uint deviceNum, ushort vid, ushort pid);

        [DllImport(SLABHIDTOUART_DLL)]
        public static extern int HidUart_GetPartNumber(IntPtr device, ref byte partNumber, ref byte version);

        [DllImport(SLABHIDTOUART_DLL)]
        public static extern int HidUart_SetUartConfig(IntPtr device, uint baudRate, byte dataBits, byte parity, byte stopBits, byte flowControl);

        [DllImport(SLABHIDTOUART_DLL)]
        public static extern int HidUart_Read(IntPtr device, byte[] buffer, uint numBytesToRead, ref uint numBytesRead);

        [DllImport(SLABHIDTOUART_DLL)]
        public static extern int HidUart_Close(IntPtr device);
        #endregion
    }
}
