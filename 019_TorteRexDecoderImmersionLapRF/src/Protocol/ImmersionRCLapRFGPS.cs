/*
 * Defines the field-type codes of a GPS record, numbered consecutively from 0x20 to 0x2B, and a
 * plain holder with one property per code. Detection, time-sync enable, position validity, time
 * validity and time-synced are booleans. Dilution of precision, horizontal and vertical accuracy,
 * longitude, latitude, satellite count and time accuracy are integers, with no scaling or unit
 * conversion applied here.
 */
using TorteRex.Decoder.Shared;
using System.Text;

namespace TorteRex.Decoder.ImmersionLapRF.Protocol
{
    public enum ImmersionRCLapRFGPSTypeOfField
    {
        GPSDetected = 0x0020,
        GPSEnableTimeSync = 0x0021,
        GPSPositionValid = 0x0022,
        GPSPositionDilutionOfPrecision = 0x0023,
        GPSPositionHorizontalAccuracy = 0x0024,
        GPSPositionVeritcalAccuracy = 0x0025,
        GPSPositionLongitude = 0x0026,
        GPSPositionLatitude = 0x0027,
        GPSNumberOfSatellites = 0x0028,
        GPSTimeValid = 0x0029,
        GPSTimeAccuracy = 0x002A,
        GPSTimeSynced = 0x002B
    }
    
    public class ImmersionRCLapRFGPS
    {
        public bool GPSDetected { get; set; }
        public bool GPSEnableTimeSync { get; set; }
        public bool GPSPositionValid { get; set; }
        public int GPSPositionDilutionOfPrecision { get; set; }
        public int GPSPositionHorizontalAccuracy { get; set; }
        public int GPSPositionVeritcalAccuracy { get; set; }
        public int GPSPositionLongitude { get; set; }
        public int GPSPositionLatitude { get; set; }
        public int GPSNumberOfSatellites { get; set; }
        public bool GPSTimeValid { get; set; }
        public int GPSTimeAccuracy { get; set; }
        public bool GPSTimeSynced { get; set; }
    }
}
