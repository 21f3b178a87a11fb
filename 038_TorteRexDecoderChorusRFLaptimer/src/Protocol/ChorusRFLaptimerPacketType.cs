/*
 * Packet kinds, each keyed by the character the protocol uses for it.
 */
namespace TorteRex.Decoder.ChorusRFLaptimer.Protocol
{
  public enum ChorusRFLaptimerPacketType
  {
    Enumeration = 'N',
    Request = 'R',
    Response = 'S'
  }
}
