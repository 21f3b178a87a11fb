/*
 * Codes for replies, read from the fourth tab-separated field of '$' responses.
 */
namespace TorteRex.Decoder.Trackmate.Protocol
{
    public enum TrackmateResponseType
    {
        /// <summary>
        /// Returned when that field is missing or is not an integer.
        /// </summary>
        Unknown = -1,
        Error = 0,
        TimeReset = 11,
        AskVersion = 33,
        SwitchProtocolMode = 37
    }
}
