namespace TorteRex.ScoringEngine.Model.Enums
{
    /// <summary>
    /// Persisted values; keep numbers fixed.
    /// </summary>
    public enum TrackDirectorConnectionType : long
    {
        USBSerial = 1,
        Ethernet = 2,
        URL = 3,
        EthernetHTTP = 4,
        EthernetURL = 5,
        SIOData = 6,
        SerialPort = 7,
        USB = 8,
    }
}
