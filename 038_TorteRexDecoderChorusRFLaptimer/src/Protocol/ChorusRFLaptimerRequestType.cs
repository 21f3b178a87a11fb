/*
 * Request codes, each stored as the character sent for that command. Case matters, since 'R' and
 * 'r' are different requests. BulkDeviceState has no counterpart among the response codes.
 */
namespace TorteRex.Decoder.ChorusRFLaptimer.Protocol
{
  public enum ChorusRFLaptimerRequestType
  {
    EnumateNodes = 'N',
    CurrentRSSI = 'r',
    CurrentTimeInMilliseconds = 't',
    BulkDeviceState = 'a',
    APIVersion = '#',
    LiPoVoltage = 'v',
    ConfiguredState = 'y',
    RaceMode = 'R',
    MinimalLapTime = 'M',
    Band = 'B',
    Channel = 'C',
    Frequency = 'F',
    Threshold = 'T',
    EnableDisableSounds = 'S',
    SetTimeAdjustmentValue = 'J',
    RSSIMonitoringInterval = 'I',
    WaitMinLapForFirstLap = '1',
    SetupThresholdMode = 'H',
    LapTime = 'L'
  }
}
