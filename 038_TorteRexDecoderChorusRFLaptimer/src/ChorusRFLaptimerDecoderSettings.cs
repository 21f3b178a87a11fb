/*
 * Groups decoder options: one sound switch for the device and a list of per-node settings records.
 */
using System.Collections.Generic;

namespace TorteRex.Decoder.ChorusRFLaptimer
{
  public class ChorusRFLaptimerDecoderSettings
  {
    public bool IsSoundsEnabled { get; set; }
    public List<ChorusRFLaptimerDecoderSettingsNode> Nodes { get; set; }
  }
}
