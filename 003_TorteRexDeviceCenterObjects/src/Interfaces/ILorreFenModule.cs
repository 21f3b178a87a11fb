/*
 * Extends IModule with settings for periodic JSON output: a refresh interval in seconds, an output
 * location kind, a file path and a file name. It adds a method that takes race data with a list of
 * driver data, plus a RefreshRequested event and its raiser.
 */
namespace TorteRex.DeviceCenter.Objects.Interfaces
{
    using System;
    using System.Collections.Generic;
    using TorteRex.DeviceCenter.LorreFen.Objects.Enums;
    using TorteRex.DeviceCenter.Objects.Data;

    public interface ILorreFenModule : IModule
    {
        event EventHandler RefreshRequested;

        long RefreshSeconds { get; set; }

        LorreFenOutputLocationType OutputLocationType { get; set; }

        string FilePath { get; set; }

        string FileName { get; set; }

        void GetJSONRefresh(RaceData raceData, List<DriverData> driverDatas);

        void OnRefreshRequested();
    }
}
