/*
 * Decoder contract for an RF lap timer with per-pilot settings: read the RF settings, set pilot
 * gain from race power level and sensitivity, toggle GPS time sync, push pilot changes, set the
 * status update period, save, reset and power off.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;

namespace TorteRex.Decoder.Objects.Interfaces
{
    public interface IImmersionRCLapRFDecoder : IDecoder
    {
        #region Methods

        void GetRFSettings();

        void SetPilotsGainBasedOnRacePowerLevelSensitivity(int racePowerLevel, int sensitivity);

        void SetIsGPSTimeSyncEnabled(Boolean isGPSTimeSyncEnabled);

        void SendImmersionRCLapRFPilotChanges(IImmersionRCLapRFPilot immersionRCLapRFPilot);

        /// <summary>
        /// UInt16 limits the period to 0 to 65535 milliseconds.
        /// </summary>
        void SendImmersionRCLapRFSettingsStatusUpdatePeriodMSCommand(UInt16 intervalMilliseconds);

        void Save();
        void Reset();
        void PowerOff();
        #endregion

        #region Properties
        Boolean IsGPSAvailable { get; }
        /// <summary>
        /// Read-only here; changes go through SetIsGPSTimeSyncEnabled.
        /// </summary>
        Boolean IsGPSTimeSyncEnabled { get; }
        float BatteryVoltage { get; }
        string BatteryVoltageDisplay { get; }
        ObservableCollection<IImmersionRCLapRFPilot> Pilots { get; set; }
        #endregion
    }
}
