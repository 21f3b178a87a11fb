/*
 * Response codes keyed by character. Each value matches the request code of the same name, so one
 * character maps across both enums. No 'a' response exists here.
 */
namespace TorteRex.Decoder.ChorusRFLaptimer.Protocol
{
  public enum ChorusRFLaptimerResponseType
  {
    EnumateNodes = 'N',
    CurrentRSSI = 'r',
    CurrentTimeInMilliseconds = 't',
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
