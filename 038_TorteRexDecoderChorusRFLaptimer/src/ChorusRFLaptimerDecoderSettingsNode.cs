/*
 * Plain data record for one node's id, band, channel, frequency and threshold, with no behaviour
 * of its own.
 */
namespace TorteRex.Decoder.ChorusRFLaptimer
{
  public class ChorusRFLaptimerDecoderSettingsNode
  {
    public int ID { get; set; }
    public string Band { get; set; }
    public int Channel { get; set; }
    public int Frequency { get; set; }
    public int Threshold { get; set; }
  }
}
