/*
 * Returns the matching rounds as a list on top of MethodResponseBase.
 */
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class RoundByEventDriverResponse : MethodResponseBase
    {
        public List<Round> Rounds { get; set; }
    }
}
