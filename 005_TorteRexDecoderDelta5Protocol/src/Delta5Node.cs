/*
 * Bindable view model for one Delta5 node, tied to the decoder that created it. Every property
 * setter stores the value and raises a change notification only when the value actually differs,
 * so repeated equal updates stay silent. SetFrequency is a pending value kept apart from
 * Frequency. Executing SetFrequencyCommand passes this node's ID and that pending value to the
 * owning Delta5Decoder.
 */
using System.Text;
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.Shared;

namespace TorteRex.Decoder.Delta5.Protocol
{
    internal class Delta5Node : ViewModelBase, IDelta5Node
    {
        /// <summary>
        /// Must be non-null before SetFrequencyCommand runs, since the handler calls it without a
        /// check.
        /// </summary>
        private Delta5Decoder _delta5Decoder;
        private int _nodeID = 0;
        private long _frequency = 0;
        /// <summary>
        /// Edited independently of _frequency; e.g. with Frequency 5658 and SetFrequency 5800,
        /// executing the command sends 5800.
        /// </summary>
        private long _setFrequency = 0;
        private long _trigger = 0;
        private long _rssi = 0;
        
        public int NodeID
        {
            get { return _nodeID; }
            set
            {
                if (_nodeID != value)
                {
                    _nodeID = value;
                    NotifyPropertyChanged(nameof(NodeID));
                }
            }
        }

        public long Frequency
        {
            get { return _frequency; }
            set
            {
                if (_frequency != value)
                {
                    _frequency = value;
                    NotifyPropertyChanged(nameof(Frequency));
                }
            }
        }

        public long SetFrequency
        {
            get { return _setFrequency; }
            set
            {
                if (_setFrequency != value)
                {
                    _setFrequency = value;
                    NotifyPropertyChanged(nameof(SetFrequency));
                }
            }
        }

        public long Trigger
        {
            get { return _trigger; }
            set
            {
                if (_trigger != value)
                {
                    _trigger = value;
                    NotifyPropertyChanged(nameof(Trigger));
                }
            }
        }

        public long RSSI
        {
            get { return _rssi; }
            set
            {
                if (_rssi != value)
                {
                    _rssi = value;
                    NotifyPropertyChanged(nameof(RSSI));
                }
            }
        }

        /// <summary>
        /// Fields are written directly, so constructing a node raises no change notification.
        /// </summary>
        public Delta5Node(Delta5Decoder delta5Decoder, int nodeID)
        {
            _delta5Decoder = delta5Decoder;
            _nodeID = nodeID;
        }

        #region Commands

        /// <summary>
        /// Created on first read of SetFrequencyCommand and reused afterwards, so the handler is
        /// attached once.
        /// </summary>
        CommandStub? _setFrequencyCommand;
        public System.Windows.Input.ICommand SetFrequencyCommand
        {
            get
            {
                if (_setFrequencyCommand == null)
                {
                    _setFrequencyCommand = new CommandStub();

                    _setFrequencyCommand.OnExecuting += new CommandStub.ExecutingEventHandler( setFrequencyCommand_OnExecuting);
                }

                return _setFrequencyCommand;
            }
        }

        void setFrequencyCommand_OnExecuting(object parameter)
        {
            // The command parameter is ignored, and Frequency itself is not updated here.
            _delta5Decoder.SetFrequency(_nodeID, _setFrequency);
        }

        #endregion
    }
}
