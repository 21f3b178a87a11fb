/*
 * Implements IMultiLoopTimingSection as a named section with a length and start and end labels,
 * each kept in a private backing field behind a pass-through getter and setter.
 */
using System;

using TorteRex.DeviceCenter.Objects;
using TorteRex.DeviceCenter.Objects.Interfaces;

namespace TorteRex.DeviceCenter.MultiLoopTiming.Module
{
    public class MultiLoopTimingSection : IMultiLoopTimingSection
    {
        private String _name;
        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private long _lengthInches;
        /// <summary>
        /// Any long is accepted, including zero or negative values, and nothing ties the length to
        /// the labels.
        /// </summary>
        public long LengthInches
        {
            get { return _lengthInches; }
            set { _lengthInches = value; }
        }

        private String _startLabel;
        public String StartLabel
        {
            get { return _startLabel; }
            set { _startLabel = value; }
        }

        private String _endLabel;
        public String EndLabel
        {
            get { return _endLabel; }
            set { _endLabel = value; }
        }
    }
}
