/*
 * Record kinds recognised in decoder replies. The decoder maps the first semicolon-separated field
 * of each reply to one of these, or to Unknown if nothing matches.
 */
namespace TorteRex.Decoder.RaceResult.Protocol
{
    public enum RaceResultTypeOfRecord
    {
        GetProtocol,
        SetProtocol,
        PushPassingRecord,
        PassingRecord, //#{decoderid};{passing};{code};{transponder}
        Passings,
        GetTime,
        SetTime,
        SetStartTime,
        SetGPSTime,
        GetStatus,
        GetMode,
        StartOperationMode,
        StopOperationMode,
        Ping,
        Unknown
    }
}
