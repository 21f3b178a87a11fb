/*
 * Module contract for a serial-port speed trap. Each change event is paired with an On method that
 * raises it. The module also exposes four lettered sets of battery, integrity and status values, a
 * length and a collection of received records.
 */
using System.Collections.ObjectModel;
using TorteRex.DeviceCenter.Objects.Data;
using TorteRex.DeviceCenter.Objects.Enums;

namespace TorteRex.DeviceCenter.Objects.Interfaces;

public interface IRaceAmericaSpeedTrapModule : IModule
{
     event EventHandler? SerialPortConnectionChanged;
     event EventHandler?  SpeedTrapBatteryLevelChanged;
     event EventHandler? SpeedTrapInegrityLevelChanged;
     event EventHandler? SpeedTrapStatusChanged;
     /// <summary>
     /// Declared as plain EventHandler, so a handler must cast the EventArgs to read any record
     /// attached.
     /// </summary>
     event EventHandler? SpeedTrapRecordReceived;
     void OnSerialPortConnectionChanged();
     void OnSpeedTrapBatteryLevelChanged();
     void OnSpeedTrapInegrityLevelChanged();
     void OnSpeedTrapStatusChanged();
     void OnSpeedTrapRecordReceived(SpeedTrapRecord speedTrapRecord);

     string SerialPortName { get; set; }
     bool IsSerialPortConnected { get; }
     /// <summary>
     /// The C to F suffixes form four parallel sets across battery, integrity and status.
     /// </summary>
     int BatteryLevelC { get; set; }
     int BatteryLevelD { get; set; }
     int BatteryLevelE { get; set; }
     int BatteryLevelF { get; set; }
     int IntegrityLevelC { get; set; }
     int IntegrityLevelD { get; set; }
     int IntegrityLevelE { get; set; }
     int IntegrityLevelF { get; set; }
     decimal LengthFeet { get; set; }
     SpeedTrapStatus SpeedTrapStatusC { get; set; }
     SpeedTrapStatus SpeedTrapStatusD { get; set; }
     SpeedTrapStatus SpeedTrapStatusE { get; set; }
     SpeedTrapStatus SpeedTrapStatusF { get; set; }
     /// <summary>
     /// Replacing the collection through the setter leaves holders of the old instance unnotified.
     /// </summary>
     ObservableCollection<SpeedTrapRecord> SpeedTrapRecords { get; set; }
}
