/*
 * Holds one pilot's receiver settings as a bindable view model and pushes user edits to the owning
 * decoder. The setters for enable, frequency, gain, threshold and the band/channel label raise
 * change notifications and call the decoder's SendImmersionRCLapRFPilotChanges. The frequency,
 * gain and threshold setters also call Save, with 100 ms pauses on the calling thread. The
 * UpdateXFromDecoder methods take values read back from the decoder: they write the backing field
 * and notify only, so nothing is sent back. Band, Channel and BandChannelDisplay are kept
 * consistent through private converters that map a label such as "F4" to band and channel indexes
 * and to a frequency.
 */
using TorteRex.Decoder.Shared;
using TorteRex.Decoder.Objects.Interfaces;
using System;
using System.Text;
using TorteRex.Decoder.ImmersionLapRF;
using System.Threading;

namespace TorteRex.Decoder.ImmersionLapRF.Protocol
{
    internal class ImmersionRCLapRFPilot : ViewModelBase, IImmersionRCLapRFPilot
    {
        /// <summary>
        /// Set only by the constructor; every setter that sends or saves dereferences it.
        /// </summary>
        ImmersionRCLapRFDecoder _immersionRCLapRFDecoder = null;

        private int _pilotID;
        /// <summary>
        /// Changing the ID only notifies; nothing is sent to the decoder.
        /// </summary>
        public int PilotID { 
            get { return _pilotID; }
            set { if (_pilotID != value) 
                { 
                    _pilotID = value; 
                    NotifyPropertyChanged("PilotID");
                }
            }
        }

        private bool _isEnabled;
        /// <summary>
        /// Toggling sends the pilot to the decoder but, unlike Frequency, Gain and Threshold,
        /// neither calls Save nor pauses.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { 
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    NotifyPropertyChanged("IsEnabled");
                    _immersionRCLapRFDecoder.SendImmersionRCLapRFPilotChanges(this);
                }
            }
        }

        private long _band;
        /// <summary>
        /// Changes only the local index and label; nothing is sent to the decoder and the frequency
        /// is not recomputed.
        /// </summary>
        public long Band
        {
            get { return _band; }
            set {
                if (_band != value)
                {
                    _band = value;
                    NotifyPropertyChanged("Band");
                    // The label is rebuilt from both indexes. If either is out of range the
                    // converter returns null and the old label stays; for example, Band 2 with
                    // Channel 3 gives "R3", while Band 2 with Channel 0 leaves the label
                    // unchanged.
                    string bandChannelDisplay = ConvertBandChannelToBandChannelDisplay(Band, Channel);
                    if (bandChannelDisplay != null)
                    {
                        // Writes the backing field rather than the property, so the frequency
                        // lookup, send and save in the BandChannelDisplay setter do not run.
                        _bandChannelDisplay = bandChannelDisplay;
                        NotifyPropertyChanged("BandChannelDisplay");
                    }
                }
            }
        }

        private long _channel;
        public long Channel
        {
            get { return _channel; }
            set {
                if (_channel != value)
                {
                    _channel = value;
                    NotifyPropertyChanged("Channel");
                    // Same rebuild as in Band, using the new channel with the current band.
                    string bandChannelDisplay = ConvertBandChannelToBandChannelDisplay(Band, Channel);
                    if (bandChannelDisplay != null)
                    {
                        _bandChannelDisplay = bandChannelDisplay;
                        NotifyPropertyChanged("BandChannelDisplay");
                    }
                }
            }
        }

        private string _bandChannelDisplay;
        public string BandChannelDisplay
        {
            get { return _bandChannelDisplay; }
            set { 
                if (_bandChannelDisplay != value)
                {
                    _bandChannelDisplay = value;
                    NotifyPropertyChanged("BandChannelDisplay");
                    // The converter returns (0,0) rather than null for an unusable label, so a
                    // label such as "X1" still sets Band and Channel to 0 and notifies both; the
                    // frequency lookup below then yields 0 and nothing is sent.
                    Tuple<long, long> updatedBandChannel = ConvertBandChannelDisplayToBandChannel(value);
                    if (updatedBandChannel != null)
                    {
                        _band = updatedBandChannel.Item1;
                        NotifyPropertyChanged("Band");
                        _channel = updatedBandChannel.Item2;
                        NotifyPropertyChanged("Channel");

                        // For example, "F4" parses to band 1, channel 4 and frequency 5800. "F9"
                        // parses to band 1, channel 9 but has no frequency, so the decoder is not
                        // updated.
                        long newFrequency = ConvertBandChannelDisplayToFrequency(value);
                        if (newFrequency != 0)
                        {
                            // Assigning through the property runs the Frequency setter's own send
                            // and save when the value differs; the calls below send and save again
                            // regardless.
                            Frequency = newFrequency;
                            _immersionRCLapRFDecoder.SendImmersionRCLapRFPilotChanges(this);
                            // Each pause blocks the calling thread for 100 ms, so a label change
                            // that alters the frequency holds it for about 400 ms in total.
                            Thread.Sleep(100);
                            _immersionRCLapRFDecoder.Save();
                            Thread.Sleep(100);
                        }
                    }
                }
            }
        }

        private long _frequency;
        /// <summary>
        /// A changed value is sent, then saved, with a 100 ms pause after each step; an equal value
        /// does nothing.
        /// </summary>
        public long Frequency
        {
            get { return _frequency; }
            set {
                if (_frequency != value)
                {
                    _frequency = value;
                    NotifyPropertyChanged("Frequency");
                    _immersionRCLapRFDecoder.SendImmersionRCLapRFPilotChanges(this);
                    Thread.Sleep(100);
                    _immersionRCLapRFDecoder.Save();
                    Thread.Sleep(100);
                }
            }
        }

        private float _rssi;
        /// <summary>
        /// Display only: it notifies but never sends or saves.
        /// </summary>
        public float RSSI { 
            get { return _rssi; }
            set
            {
                if (_rssi != value)
                {
                    _rssi = value;
                    NotifyPropertyChanged("RSSI");
                }
            }
        }

        private int _gain;
        /// <summary>
        /// Same send, pause, save, pause sequence as Frequency.
        /// </summary>
        public int Gain
        {
            get { return _gain; }
            set
            {
                if (_gain != value)
                {
                    _gain = value;
                    NotifyPropertyChanged("Gain");
                    _immersionRCLapRFDecoder.SendImmersionRCLapRFPilotChanges(this);
                    Thread.Sleep(100);
                    _immersionRCLapRFDecoder.Save();
                    Thread.Sleep(100);
                }
            }
        }

        private float _threshold;
        /// <summary>
        /// Same sequence as Frequency; a change is detected by exact float inequality.
        /// </summary>
        public float Threshold
        {
            get { return _threshold; }
            set
            {
                if (_threshold != value)
                {
                    _threshold = value;
                    NotifyPropertyChanged("Threshold");
                    _immersionRCLapRFDecoder.SendImmersionRCLapRFPilotChanges(this);
                    Thread.Sleep(100);
                    _immersionRCLapRFDecoder.Save();
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Sets the ID directly without notification; the other fields start at their defaults
        /// (false, 0, null) until the UpdateXFromDecoder methods fill them.
        /// </summary>
        public ImmersionRCLapRFPilot(ImmersionRCLapRFDecoder immersionRCLapRFDecoder, int pilotID)
        {
            _immersionRCLapRFDecoder = immersionRCLapRFDecoder;
            _pilotID = pilotID;
        }

        /// <summary>
        /// The UpdateXFromDecoder methods skip the equality check and always notify, and they never
        /// call the decoder, so values read from the device are not echoed back or saved.
        /// </summary>
        public void UpdateIsEnabledFromDecoder(bool isEnabled)
        {
            _isEnabled = isEnabled;
            NotifyPropertyChanged("IsEnabled");
        }

        public void UpdateThresholdFromDecoder(float threshold)
        {
            _threshold = threshold;
            NotifyPropertyChanged("Threshold");
        }

        public void UpdateGainFromDecoder(int gain)
        {
            _gain = gain;
            NotifyPropertyChanged("Gain");
        }

        /// <summary>
        /// The int is widened to long. Band, Channel and BandChannelDisplay are not updated from
        /// the new frequency.
        /// </summary>
        public void UpdateFrequencyFromDecoder(int frequency)
        {
            _frequency = frequency;
            NotifyPropertyChanged("Frequency");
        }

        /// <summary>
        /// Parses a two-character label into (band, channel), returning (0,0) for anything
        /// unusable.
        /// </summary>
        private Tuple<long, long> ConvertBandChannelDisplayToBandChannel(string bandChannelDisplay)
        {
            if (bandChannelDisplay == null)
                return new Tuple<long, long>(0, 0);

            // Only exactly two characters pass, so "F10" and "F" are both rejected.
            if (bandChannelDisplay.Length != 2)
                return new Tuple<long, long>(0, 0);

            string bandCharacter = bandChannelDisplay.Substring(0, 1);
            long band = 0;
            // Matching is case-sensitive, and the letter order F, R, E, B, A, L gives bands 1 to
            // 6, the same order ConvertBandChannelToBandChannelDisplay uses.
            switch (bandCharacter)
            {
                case "F":
                    band = 1;
                    break;
                case "R":
                    band = 2;
                    break;
                case "E":
                    band = 3;
                    break;
                case "B":
                    band = 4;
                    break;
                case "A":
                    band = 5;
                    break;
                case "L":
                    band = 6;
                    break;
            }

            if (band == 0)
                return new Tuple<long, long>(0, 0);

            string channelString = bandChannelDisplay.Substring(1, 1);
            long channel = 0;
            // A failed parse leaves channel at 0, so "Fx" and "F0" are both rejected below; any
            // digit 1 to 9 is accepted.
            long.TryParse(channelString, out channel);

            if (channel == 0)
                return new Tuple<long, long>(0, 0);

            return new Tuple<long, long>(band, channel);
        }

        private long ConvertBandChannelDisplayToFrequency(string bandChannelDisplay)
        {
            // Covers 48 labels (six bands of eight channels) with values from 5362 to 5945. Null
            // or any other label falls to the default of 0. F8 and R7 share 5880, so a frequency
            // alone does not identify its label.
            switch (bandChannelDisplay)
            {
                case "A1":
                    return 5865;
                case "A2":
                    return 5845;
                case "A3":
                    return 5825;
                case "A4":
                    return 5805;
                case "A5":
                    return 5785;
                case "A6":
                    return 5765;
                case "A7":
                    return 5745;
                case "A8":
                    return 5725;
                case "B1":
                    return 5733;
                case "B2":
                    return 5752;
                case "B3":
                    return 5771;
                case "B4":
                    return 5790;
                case "B5":
                    return 5809;
                case "B6":
                    return 5828;
                case "B7":
                    return 5847;
                case "B8":
                    return 5866;
                case "E1":
                    return 5705;
                case "E2":
                    return 5685;
                case "E3":
                    return 5665;
                case "E4":
                    return 5645;
                case "E5":
                    return 5885;
                case "E6":
                    return 5905;
                case "E7":
                    return 5925;
                case "E8":
                    return 5945;
                case "F1":
                    return 5740;
                case "F2":
                    return 5760;
                case "F3":
                    return 5780;
                case "F4":
                    return 5800;
                case "F5":
                    return 5820;
                case "F6":
                    return 5840;
                case "F7":
                    return 5860;
                case "F8":
                    return 5880;
                case "R1":
                    return 5658;
                case "R2":
                    return 5695;
                case "R3":
                    return 5732;
                case "R4":
                    return 5769;
                case "R5":
                    return 5806;
                case "R6":
                    return 5843;
                case "R7":
                    return 5880;
                case "R8":
                    return 5917;
                case "L1":
                    return 5362;
                case "L2":
                    return 5399;
                case "L3":
                    return 5436;
                case "L4":
                    return 5473;
                case "L5":
                    return 5510;
                case "L6":
                    return 5547;
                case "L7":
                    return 5584;
                case "L8":
                    return 5621;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Inverse of the parser: returns null unless the band is 1 to 6 and the channel is 1 to 8.
        /// </summary>
        private string ConvertBandChannelToBandChannelDisplay(long bandIndex, long channelIndex)
        {
            if (bandIndex < 1 || bandIndex > 6)
                return null;

            if (channelIndex < 1 || channelIndex > 8)
                return null;

            string bandChannelDisplay = null;
            // Shifts the band to a zero-based index; for example, (5, 2) selects "A" and yields
            // "A2".
            switch (bandIndex - 1)
            {
                case 0:
                    bandChannelDisplay = "F";
                    break;
                case 1:
                    bandChannelDisplay = "R";
                    break;
                case 2:
                    bandChannelDisplay = "E";
                    break;
                case 3:
                    bandChannelDisplay = "B";
                    break;
                case 4:
                    bandChannelDisplay = "A";
                    break;
                case 5:
                    bandChannelDisplay = "L";
                    break;
            }

            string channelDisplay = channelIndex.ToString();

            return String.Format("{0}{1}", bandChannelDisplay, channelDisplay);
        }
    }
}
