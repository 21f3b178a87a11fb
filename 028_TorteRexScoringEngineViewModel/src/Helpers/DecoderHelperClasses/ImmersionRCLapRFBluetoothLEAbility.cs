/*
 * Links a decoder over Bluetooth LE through WinRT and relays its bytes as events. AttachDecoder
 * must come first. Start parses the decoder's BluetoothAddress, pairs, finds exactly one GATT
 * service, enables notifications on its RX characteristic, keeps its TX characteristic and raises
 * Connected. It then polls RX on the calling thread until the decoder is inactive or a read times
 * out. SendBytes writes through TX, and Close tears the chain down in reverse, clearing the
 * device, service and characteristic fields. Every setup failure returns silently, and exceptions
 * are swallowed.
 */
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.Objects.EventArguments;
using System.Runtime.InteropServices.WindowsRuntime;

// Aliases to avoid type-name collisions between WinRT and System.* namespaces.
using WinGuid = System.Guid;
using WinDataWriter = Windows.Storage.Streams.DataWriter;

namespace TorteRex.ScoringEngine.ViewModel.Helpers.DecoderHelperClasses
{
    /// <summary>
    /// BLE ability for ImmersionRC LapRF decoders via the WinRT Bluetooth LE APIs.
    /// </summary>
    public class ImmersionRCLapRFBluetoothLEAbility : IBluetoothLEAbility
    {
        #region Constants

        /// <summary>
        /// Millisecond limit for each pairing, lookup and notification wait in setup, and for the
        /// waits in Close.
        /// </summary>
        private const int CONNECT_READSYNC_TIMEOUT = 2000;
        /// <summary>
        /// Millisecond limit for one RX read; exceeding it ends polling and Start returns.
        /// </summary>
        private const int READSYNC_TIMEOUT = 5000;

        #endregion

        #region Private Properties

        /// <summary>
        /// Set by AttachDecoder; it supplies the address parsed in Start and the IsActive flag that
        /// keeps polling alive, so AttachDecoder must run before Start.
        /// </summary>
        private IDecoder _iDecoder = default!;
        private System.Threading.Tasks.Task<Windows.Devices.Bluetooth.BluetoothLEDevice?>? _bluetoothLEDeviceTask;
        private Windows.Devices.Bluetooth.BluetoothLEDevice? _bluetoothLEDevice = default;
        private Windows.Devices.Bluetooth.GenericAttributeProfile.GattDeviceService? _gattDeviceService = default;
        private Windows.Devices.Bluetooth.GenericAttributeProfile.GattCharacteristic? _rxCharacteristic = default;
        private Windows.Devices.Bluetooth.GenericAttributeProfile.GattCharacteristic? _txCharacteristic = default;

        #endregion

        #region IBluetoothLEAbility - Public Methods

        public void AttachDecoder(IDecoder iDecoder)
        {
            this._iDecoder = iDecoder;
        }

        /// <summary>
        /// Runs setup and polling on the calling thread and returns only when polling stops or
        /// setup fails.
        /// </summary>
        public void Start()
        {
            try
            {
                StartPlatformValidated();
            }
            catch (System.TypeLoadException) { /* Wrong OS */ }
        }

        /// <summary>
        /// Writes in 20-byte pieces without response, waiting on each write with no timeout. The
        /// caller's list is consumed: 45 bytes go out as 20, 20 and 5, and the list ends empty.
        /// Without a TX characteristic nothing is sent and the list is left untouched.
        /// </summary>
        public void SendBytes(System.Collections.Generic.List<byte> command)
        {
            if (this._txCharacteristic is null) return;
            while (command.Count > 0)
            {
                var subCommandList = command.Take(20).ToList();
                var dataWriter = new WinDataWriter();
                dataWriter.WriteBytes([.. subCommandList]);
                this._txCharacteristic.WriteValueAsync(dataWriter.DetachBuffer(), Windows.Devices.Bluetooth.GenericAttributeProfile.GattWriteOption.WriteWithoutResponse).AsTask().Wait();
                if (command.Count > 20)
                    command.RemoveRange(0, 20);
                else
                    command.Clear();
            }
        }

        /// <summary>
        /// Can run whether or not Start connected, because each release step skips fields that are
        /// null.
        /// </summary>
        public void Close()
        {
            try
            {
                ClosePlatformValidated();
            }
            catch (System.TypeLoadException) { /* Wrong OS */ }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Implementation called by <see cref="Start"/>, kept separate so a TypeLoadException
        /// for WinRT types can be caught by the caller.
        /// </summary>
        private void StartPlatformValidated()
        {
            try
            {
                // The address must be the decimal text of a 64-bit number; anything else,
                // including null, leaves the ability unconnected.
                if (!ulong.TryParse(this._iDecoder.BluetoothAddress, out ulong bluetoothAddressUInt64))
                    return;

                this._bluetoothLEDeviceTask = Windows.Devices.Bluetooth.BluetoothLEDevice.FromBluetoothAddressAsync(bluetoothAddressUInt64).AsTask();
                if (_bluetoothLEDeviceTask == null) return;
                // Result blocks until the device lookup finishes, with no timeout; a null device
                // ends setup.
                this._bluetoothLEDevice = this._bluetoothLEDeviceTask.Result;
                if (this._bluetoothLEDevice == null) return;

                // Pairing is requested with no pairing kind and no protection level, and setup
                // goes on only if it completes within CONNECT_READSYNC_TIMEOUT.
                var pairingRequest = this._bluetoothLEDevice.DeviceInformation.Pairing.Custom.PairAsync(
                    Windows.Devices.Enumeration.DevicePairingKinds.None,
                    Windows.Devices.Enumeration.DevicePairingProtectionLevel.None).AsTask();

                if (!pairingRequest.Wait(CONNECT_READSYNC_TIMEOUT))
                    return;

                var pairingResult = pairingRequest.Result;

                // Looks up the service by its fixed UUID; a timeout, a null result or anything
                // other than exactly one service stops setup.
                var gattDeviceServicesResultTask = _bluetoothLEDevice.GetGattServicesForUuidAsync(
                    new WinGuid("6e400001-b5a3-f393-e0a9-e50e24dcca9e")).AsTask();

                if (!gattDeviceServicesResultTask.Wait(CONNECT_READSYNC_TIMEOUT))
                    return;

                var gattDeviceServicesResult = gattDeviceServicesResultTask.Result;
                if (gattDeviceServicesResult is null) return;
                if (gattDeviceServicesResult.Services is null) return;
                if (gattDeviceServicesResult.Services.Count != 1) return;

                this._gattDeviceService = gattDeviceServicesResult.Services[0];

                // RX must exist exactly once in the service, because the polling loop below reads
                // from it.
                var gattCharacteristicRXResultTask = this._gattDeviceService.GetCharacteristicsForUuidAsync(
                    new WinGuid("6E400003-B5A3-F393-E0A9-E50E24DCCA9E")).AsTask();

                if (!gattCharacteristicRXResultTask.Wait(CONNECT_READSYNC_TIMEOUT))
                    return;

                var gattCharacteristicRXResult = gattCharacteristicRXResultTask.Result;
                if (gattCharacteristicRXResult is null) return;
                if (gattCharacteristicRXResult.Characteristics is null) return;
                if (gattCharacteristicRXResult.Characteristics.Count != 1) return;

                this._rxCharacteristic = gattCharacteristicRXResult.Characteristics[0];

                // Turns on notifications for RX; a timeout or any status other than Success stops
                // setup before TX is looked up.
                var gattCommunicationStatusResultTask = this._rxCharacteristic.WriteClientCharacteristicConfigurationDescriptorAsync(
                    Windows.Devices.Bluetooth.GenericAttributeProfile.GattClientCharacteristicConfigurationDescriptorValue.Notify).AsTask();

                if (!gattCommunicationStatusResultTask.Wait(CONNECT_READSYNC_TIMEOUT))
                    return;

                if (gattCommunicationStatusResultTask.Result != Windows.Devices.Bluetooth.GenericAttributeProfile.GattCommunicationStatus.Success)
                    return;

                // TX is looked up last, so SendBytes can send only after every step above has
                // succeeded.
                var gattCharacteristicTXResultTask = this._gattDeviceService.GetCharacteristicsForUuidAsync(
                    new WinGuid("6E400002-B5A3-F393-E0A9-E50E24DCCA9E")).AsTask();

                if (!gattCharacteristicTXResultTask.Wait(CONNECT_READSYNC_TIMEOUT))
                    return;

                var gattCharacteristicTXResult = gattCharacteristicTXResultTask.Result;
                if (gattCharacteristicTXResult is null) return;
                if (gattCharacteristicTXResult.Characteristics is null) return;
                if (gattCharacteristicTXResult.Characteristics.Count != 1) return;

                this._txCharacteristic = gattCharacteristicTXResult.Characteristics[0];

                // Raised only once both RX and TX are held, and on the thread that called Start.
                this.OnConnected();

                // Holds the previous read so that an unchanged value is not reported twice.
                byte[] priorBytes = new byte[] { };

                // Loops while the decoder reports IsActive, checked after each read, so clearing
                // IsActive stops polling after at most one more read of up to READSYNC_TIMEOUT.
                do
                {
                    // An uncached read fetches the current value from the device rather than the
                    // system cache.
                    var gattReadResultTask = this._rxCharacteristic.ReadValueAsync(
                        Windows.Devices.Bluetooth.BluetoothCacheMode.Uncached).AsTask();

                    if (!gattReadResultTask.Wait(READSYNC_TIMEOUT))
                        return;

                    byte[] bytesReceived = gattReadResultTask.Result.Value.ToArray();
                    int messageLength = bytesReceived.Length;

                    // Only a value that differs from the previous read is reported, so the same
                    // payload arriving twice in a row is dropped; an empty read replaces
                    // priorBytes but raises nothing.
                    if (!bytesReceived.SequenceEqual(priorBytes))
                    {
                        priorBytes = bytesReceived;

                        if (messageLength > 0)
                            this.OnBytesReceived([.. bytesReceived.Take(messageLength)]);
                    }
                } while (this._iDecoder.IsActive);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Implementation called by <see cref="Close"/>, kept separate so a TypeLoadException
        /// for WinRT types can be caught by the caller.
        /// </summary>
        private void ClosePlatformValidated()
        {
            try
            {
                // Notifications are turned off first. On timeout or failure the cleanup below
                // still runs.
                if (this._rxCharacteristic != null)
                {
                    var gattCommunicationStatusResultTask = this._rxCharacteristic.WriteClientCharacteristicConfigurationDescriptorAsync(
                        Windows.Devices.Bluetooth.GenericAttributeProfile.GattClientCharacteristicConfigurationDescriptorValue.None).AsTask();

                    if (gattCommunicationStatusResultTask.Wait(CONNECT_READSYNC_TIMEOUT)
                        && gattCommunicationStatusResultTask.Result != Windows.Devices.Bluetooth.GenericAttributeProfile.GattCommunicationStatus.Success)
                    {
                        /* Do nothing */
                    }
                }
            }
            catch { /* Do nothing */ }

            // The characteristics are dropped before the service is disposed, so from here on
            // SendBytes returns at once.
            this._rxCharacteristic = null;
            this._txCharacteristic = null;

            try
            {
                // Each release step has its own catch, so one failure cannot stop the later steps.
                this._gattDeviceService?.Dispose();
            }
            catch { /* Do nothing */ }

            this._gattDeviceService = null;

            try
            {
                // Requests ConfirmOnly pairing here, unlike the None kind used in Start.
                if (this._bluetoothLEDevice is not null)
                {
                    // If this call times out, the device is still disposed and cleared below.
                    var pairingRequest = this._bluetoothLEDevice.DeviceInformation.Pairing.Custom.PairAsync(
                        Windows.Devices.Enumeration.DevicePairingKinds.ConfirmOnly,
                        Windows.Devices.Enumeration.DevicePairingProtectionLevel.None).AsTask();

                    pairingRequest.Wait(CONNECT_READSYNC_TIMEOUT);
                }
            }
            catch { /* Do nothing */ }

            try
            {
                this._bluetoothLEDevice?.Dispose();
            }
            catch { /* Do nothing */ }

            // With the field cleared, a later Start looks the device up again from the address.
            this._bluetoothLEDevice = null;
        }

        #endregion

        #region IBluetoothLEAbility - Public Events

        public event System.EventHandler? Connected;
        /// <summary>
        /// Raised from inside Start once the whole GATT chain is ready.
        /// </summary>
        private void OnConnected()
        {
            Connected?.Invoke(this, System.EventArgs.Empty);
        }

        public event System.EventHandler? BytesReceived;
        /// <summary>
        /// Wraps the bytes in BytesReceivedArguments; the event is a plain EventHandler, so
        /// subscribers must cast the EventArgs to read them.
        /// </summary>
        private void OnBytesReceived(byte[] bytes)
        {
            BytesReceivedArguments bytesReceivedArguments = new()
            {
                Bytes = bytes
            };

            BytesReceived?.Invoke(this, bytesReceivedArguments);
        }

        public event System.EventHandler? Disconnected;
        private void OnDisconnected()
        {
            Disconnected?.Invoke(this, System.EventArgs.Empty);
        }

        #endregion
    }
}
