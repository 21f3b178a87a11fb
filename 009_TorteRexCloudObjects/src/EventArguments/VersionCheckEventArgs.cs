/*
 * Event data holding a current-version response, set through its property after the parameterless
 * constructor runs.
 */
using System;

namespace TorteRex.Cloud.Objects.EventArguments
{
    public class VersionCheckEventArgs : EventArgs
    {
        public TorteRex.Cloud.Objects.Methods.TorteRexVersionGetCurrent.TorteRexVersionGetCurrentResponse TorteRexVersionGetCurrentResponse { get; set; }

        public VersionCheckEventArgs() : base() { }
    }
}
