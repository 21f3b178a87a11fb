/*
 * Snapshot of the timing lines of a two-lane drag race: for the left and the right lane, it holds
 * an enabled and a connected flag per line, plus a start mode and a start delay. The properties
 * follow the same order as the parameters of IDecoderManager.OnDragRaceLineStatusChanged, so they
 * can be copied across one to one.
 */
using System;
using System.Text;
using System.Text.Json;

namespace TorteRex.Decoder.Objects.EventArguments
{
    public class DragRaceLineStatusChangedArguments : EventArgs
    {
        #region Members

        public bool IsLeftLaneStagingLineEnabled { get; set; }
        public bool IsLeftLaneStagingLineConnected { get; set; }
        /// <summary>
        /// Start and finish lines carry only a connected flag and no enabled flag, unlike the
        /// staging, sixty-foot, mid and speed-trap lines.
        /// </summary>
        public bool IsLeftLaneStartLineConnected { get; set; }
        public bool IsLeftLaneSixtyFootLineEnabled { get; set; }
        public bool IsLeftLaneSixtyFootLineConnected { get; set; }
        public bool IsLeftLaneMidLineEnabled { get; set; }
        public bool IsLeftLaneMidLineConnected { get; set; }
        public bool IsLeftLaneSpeedTrapLineEnabled { get; set; }
        public bool IsLeftLaneSpeedTrapLineConnected { get; set; }
        public bool IsLeftLaneFinishLineConnected { get; set; }
        public bool IsRightLaneStagingLineEnabled { get; set; }
        public bool IsRightLaneStagingLineConnected { get; set; }
        public bool IsRightLaneStartLineConnected { get; set; }
        public bool IsRightLaneSixtyFootLineEnabled { get; set; }
        public bool IsRightLaneSixtyFootLineConnected { get; set; }
        public bool IsRightLaneMidLineEnabled { get; set; }
        public bool IsRightLaneMidLineConnected { get; set; }
        public bool IsRightLaneSpeedTrapLineEnabled { get; set; }
        public bool IsRightLaneSpeedTrapLineConnected { get; set; }
        public bool IsRightLaneFinishLineConnected { get; set; }
        /// <summary>
        /// Nullable, so null means no start mode was reported. When set, the value presumably
        /// matches CalraTiaStartMode.
        /// </summary>
        public int? StartMode { get; set; }
        /// <summary>
        /// Kept as text; nothing here enforces a unit or a format.
        /// </summary>
        public string StartDelay { get; set; }

        #endregion
    }
}
