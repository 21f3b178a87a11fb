/*
 * Mirrors one timer node's state for data binding and sends user edits back to the device. Setters
 * for Band, Channel, Frequency and Threshold store the value, raise change notification and then
 * send a command through the shared decoder, tagged with the node id cast to sbyte. The other
 * setters only notify. The Receive methods write the backing field directly and notify, so values
 * reported by the device update the view without being echoed back as commands. Every setter does
 * nothing when the new value equals the current one.
 */
using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.Shared;

namespace TorteRex.Decoder.ChorusRFLaptimer.Protocol
{
  public class ChorusRFLaptimerNode : ViewModelBase, IChorusRFLaptimerNode
  {
    /// <summary>
    /// Must be non-null before Band, Channel, Frequency or Threshold is assigned, since those
    /// setters call it without a check.
    /// </summary>
    private ChorusRFLaptimerDecoder _chorusRFLaptimerDecoder;

    private int _id;
    private string _band;
    private int _channel;
    private int _frequency;
    private int _rssi;
    private bool _isThresholdAutoDetectionEnabled;
    private int _threshold;
    private float _liPoVoltage;
    private bool _isSoundEnabled;

    public int ID
    {
      get { return _id; }
      set
      {
        // The equality guard avoids redundant notifications. ID sends nothing to the device, but
        // changing it redirects later commands to the new id.
        if (_id != value)
        {
          _id = value;
          NotifyPropertyChanged();
        }
      }
    }

    public string Band
    {
      get { return _band; }
      set
      {
        if (_band != value)
        {
          _band = value;
          NotifyPropertyChanged();
          // The (sbyte) cast keeps only the low byte, so an id of 200 would go out as -56.
          _chorusRFLaptimerDecoder.SendBandCommand((sbyte)_id, value);
        }
      }
    }

    public int Channel
    {
      get { return _channel; }
      set
      {
        if (_channel != value)
        {
          _channel = value;
          NotifyPropertyChanged();
          _chorusRFLaptimerDecoder.SendChannelCommand((sbyte)_id, value);
        }
      }
    }

    public int Frequency
    {
      get { return _frequency; }
      set
      {
        if (_frequency != value)
        {
          _frequency = value;
          NotifyPropertyChanged();
          _chorusRFLaptimerDecoder.SendFrequencyCommand((sbyte)_id, value);
        }
      }
    }

    /// <summary>
    /// A local-only value: updates notify but send no command.
    /// </summary>
    public int RSSI
    {
      get { return _rssi; }
      set
      {
        if (_rssi != value)
        {
          _rssi = value;
          NotifyPropertyChanged();
        }
      }
    }

    /// <summary>
    /// Only notifies. Toggling it sends nothing to the device, unlike Threshold below.
    /// </summary>
    public bool IsThresholdAutoDetectionEnabled
    {
      get { return _isThresholdAutoDetectionEnabled; }
      set
      {
        if (_isThresholdAutoDetectionEnabled != value)
        {
          _isThresholdAutoDetectionEnabled = value;
          NotifyPropertyChanged();
        }
      }
    }

    public int Threshold
    {
      get { return _threshold; }
      set
      {
        if (_threshold != value)
        {
          _threshold = value;
          NotifyPropertyChanged();
          _chorusRFLaptimerDecoder.SendThresholdCommand((sbyte)_id, value);
        }
      }
    }

    public float LiPoVoltage
    {
      get { return _liPoVoltage; }
      set
      {
        if (_liPoVoltage != value)
        {
          _liPoVoltage = value;
          NotifyPropertyChanged();
        }
      }
    }

    public bool IsSoundEnabled
    {
      get { return _isSoundEnabled; }
      set
      {
        if (_isSoundEnabled != value)
        {
          _isSoundEnabled = value;
          NotifyPropertyChanged();
        }
      }
    }


    /// <summary>
    /// The id is written to the field, so no notification fires during construction.
    /// </summary>
    public ChorusRFLaptimerNode(ChorusRFLaptimerDecoder chorusRFLaptimerDecoder, int id)
    {
      _chorusRFLaptimerDecoder = chorusRFLaptimerDecoder;
      _id = id;
      _isThresholdAutoDetectionEnabled = false;
    }

    /// <summary>
    /// Used for values reported by the device. It bypasses the Band setter, so no SendBandCommand
    /// is issued, and it notifies even when the value is unchanged.
    /// </summary>
    public void ReceiveBand(string band)
    {
      _band = band;
      NotifyPropertyChanged(nameof(Band));
    }

    public void ReceiveChannel(int channel)
    {
      _channel = channel;
      NotifyPropertyChanged(nameof(Channel));
    }

    public void ReceiveFrequency(int frequency)
    {
      _frequency = frequency;
      NotifyPropertyChanged(nameof(Frequency));
    }

    /// <summary>
    /// Like the other Receive methods, it skips the setter so the device's own threshold is not
    /// sent back to it.
    /// </summary>
    public void ReceiveThreshold(int threshold)
    {
      _threshold = threshold;
      NotifyPropertyChanged(nameof(Threshold));
    }
  }
}
