/*
 * Per-node values held as longs, plus an ICommand from System.Windows.Input so that UI controls
 * can bind to setting the frequency.
 */
using System.Windows.Input;

namespace TorteRex.Decoder.Objects.Interfaces
{
    public interface IDelta5Node
    {
        int NodeID { get; set; }
        long Frequency { get; set; }
        long SetFrequency { get; set; }
        long Trigger { get; set; }
        long RSSI { get; set; }
        ICommand SetFrequencyCommand { get; }
    }
}
