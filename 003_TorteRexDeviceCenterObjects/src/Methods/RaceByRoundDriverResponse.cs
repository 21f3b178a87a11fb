/*
 * Returns the matching races as a list on top of MethodResponseBase.
 */
using System.Collections.Generic;

namespace TorteRex.DeviceCenter.Objects.Methods
{
    public class RaceByRoundDriverResponse : MethodResponseBase
    {
        public List<Race> Races { get; set; }
    }
}
