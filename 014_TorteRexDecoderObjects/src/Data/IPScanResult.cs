/*
 * Holds one IP address and port pair with a nullable Result, so an outcome has three states: true,
 * false or unset.
 */
using System.Text;

namespace TorteRex.Decoder.Objects.Data
{
    public class IPScanResult
    {
        #region Constructors
        #endregion

        #region Members
        public string IPAddress { get; set; }
        public int PortNumber { get; set; }
        public bool? Result { get; set; }
        #endregion
    }
}
