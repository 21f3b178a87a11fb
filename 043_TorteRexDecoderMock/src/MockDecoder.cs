/*
 * Simulates a timing decoder with no hardware attached. Start runs a 500 ms timer and then blocks
 * until Shutdown. On each tick the timer sends any transponder, video-frequency or lane-number
 * records whose interval has passed. It also replays stored passing records whose shifted times
 * fall inside the window since the previous tick, then sends a status record. StartPractice starts
 * a replay at once, while StartRace defers it to the next RequestTime call; both map the recorded
 * race start onto the current time through a shared offset. Every record leaves through inherited
 * send methods, and the IDecoder members only forward to DecoderBase.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;

using TorteRex.Decoder.Objects.Interfaces;
using TorteRex.Decoder.Objects.Enums;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.Helpers;
using TorteRex.TimingEngine.ViewModels;

namespace TorteRex.Decoder.Mock
{
    /// <summary>
    /// Test decoder that needs no connection. All output comes from the automated slots, the replay
    /// list and direct calls to the Send methods. The explicit IDecoder members at the end forward
    /// to base members of the same name, so a caller holding an IDecoder sees what DecoderBase
    /// holds.
    /// </summary>
    public class MockDecoder : Shared.DecoderBase , 
                               Objects.Interfaces.ITestDecoder , Objects.Interfaces.IDecoder
    {

        #region Constants

        const long EPOCH_MILLSECONDS_TO_JAN1ST_2000 = 946684800000;

        #endregion

        #region Fields

        /// <summary>
        /// Transponder slot 1: enable flag, type, number, car ID, interval in seconds and the local
        /// time of the last send. When enabled, the timer sends a passing each time more than the
        /// interval has passed since that last-sent time. Slots 2 to 4 below repeat this pattern,
        /// and each keeps its own schedule.
        /// </summary>
        private bool _isAutomatedTransponderNumber1Enabled;
        private TransponderType _automatedTransponderType1;
        private long _automatedTransponderNumber1;
        private long _automatedCarID1;
        private long _automatedTransponderNumber1IntervalSeconds;
        private DateTime _lastTransponderNumber1SentDateTime;

        /// <summary>
        /// Transponder slot 2. Its constructor default number differs from the other slots, so its
        /// passings can be told apart from theirs.
        /// </summary>
        private bool _isAutomatedTransponderNumber2Enabled;
        private TransponderType _automatedTransponderType2;
        private long _automatedTransponderNumber2;
        private long _automatedCarID2;
        private long _automatedTransponderNumber2IntervalSeconds;
        private DateTime _lastTransponderNumber2SentDateTime;

        /// <summary>
        /// Transponder slot 3. The timer checks slots in numeric order, so when several fall due on
        /// one tick their passings go out in slot order.
        /// </summary>
        private bool _isAutomatedTransponderNumber3Enabled;
        private TransponderType _automatedTransponderType3;
        private long _automatedTransponderNumber3;
        private long _automatedCarID3;
        private long _automatedTransponderNumber3IntervalSeconds;
        private DateTime _lastTransponderNumber3SentDateTime;

        /// <summary>
        /// Transponder slot 4, the last one. There is no collection of slots, so a fifth slot would
        /// need its own fields, properties, constructor defaults and block in the timer handler.
        /// </summary>
        private bool _isAutomatedTransponderNumber4Enabled;
        private TransponderType _automatedTransponderType4;
        private long _automatedTransponderNumber4;
        private long _automatedCarID4;
        private long _automatedTransponderNumber4IntervalSeconds;
        private DateTime _lastTransponderNumber4SentDateTime;

        /// <summary>
        /// Video-frequency slot 1. Band text, channel and frequency go out together as one record
        /// with no transponder data and no passing number. The constructor does not set band or
        /// channel, so they start as null and 0.
        /// </summary>
        private bool _isAutomatedVideoFrequency1Enabled;
        private string _automatedBand1;
        private long _automatedChannel1;
        private long _automatedVideoFrequency1;
        private long _automatedVideoFrequency1IntervalSeconds;
        private DateTime _lastVideoFrequency1SentDateTime;

        private bool _isAutomatedVideoFrequency2Enabled;
        private string _automatedBand2;
        private long _automatedChannel2;
        private long _automatedVideoFrequency2;
        private long _automatedVideoFrequency2IntervalSeconds;
        private DateTime _lastVideoFrequency2SentDateTime;

        private bool _isAutomatedVideoFrequency3Enabled;
        private string _automatedBand3;
        private long _automatedChannel3;
        private long _automatedVideoFrequency3;
        private long _automatedVideoFrequency3IntervalSeconds;
        private DateTime _lastVideoFrequency3SentDateTime;

        private bool _isAutomatedVideoFrequency4Enabled;
        private string _automatedBand4;
        private long _automatedChannel4;
        private long _automatedVideoFrequency4;
        private long _automatedVideoFrequency4IntervalSeconds;
        private DateTime _lastVideoFrequency4SentDateTime;

        /// <summary>
        /// Lane-number slot 1: only a lane number and a timestamp are sent. Both lane slots default
        /// to lane 1, so enabling both without changing them sends the same lane from each slot.
        /// </summary>
        private bool _isAutomatedLaneNumber1Enabled;
        private long _automatedLaneNumber1;
        private long _automatedLaneNumber1IntervalSeconds;
        private DateTime _lastLaneNumber1SentDateTime;

        private bool _isAutomatedLaneNumber2Enabled;
        private long _automatedLaneNumber2;
        private long _automatedLaneNumber2IntervalSeconds;
        private DateTime _lastLaneNumber2SentDateTime;

        /// <summary>
        /// Running passing count. Only transponder sends increment it, and they do so before the
        /// record goes out, so the first passing after construction carries 1. Nothing in this
        /// class resets it.
        /// </summary>
        private long _passingNumber;

        /// <summary>
        /// Replay state. Recorded passings are sent again with their times shifted, so that the
        /// recorded race start lines up with the moment the replay begins.
        /// </summary>
        private bool _isReplayingPassingRecordsOnStart;
        /// <summary>
        /// Recorded time, in microseconds UTC, that is treated as the replay origin. The first
        /// window opens at this shifted time, so records stamped earlier never fall inside a
        /// window.
        /// </summary>
        private long _replayRaceStartMicrosecondsUTC;
        private ObservableCollection<PassingRecordViewModel> _replayPassingRecordViewModels;
        /// <summary>
        /// True while the timer should scan the replay list. StartPractice or the first RequestTime
        /// after StartRace sets it; StopPractice and StopRace clear it.
        /// </summary>
        private bool _isReplayRunning;
        /// <summary>
        /// Armed by StartRace so that the replay starts on the next RequestTime call. That makes
        /// the time record sent by that call and the replay share one origin.
        /// </summary>
        private bool _isNextRequestTimeReplayStart;
        /// <summary>
        /// Added to every recorded time: the current time when the replay began minus
        /// _replayRaceStartMicrosecondsUTC.
        /// </summary>
        private long _replayMicrosecondsUTCOffset;
        /// <summary>
        /// Start of the next replay window, in present-day microseconds UTC. Null means there is no
        /// window, and the timer then skips replay even while _isReplayRunning is true.
        /// </summary>
        private long? _lastReplayMicrosecondsUTC;

        /// <summary>
        /// Created in Start. Every 500 ms it drives all automated and replayed output.
        /// </summary>
        private System.Timers.Timer _autoPassingTimer;
        /// <summary>
        /// Time of the last processed tick. The gap from it to the current tick sets the width of
        /// the replay window.
        /// </summary>
        private long _lastAutoPassingTimerMicrosecondsUTC;
        /// <summary>
        /// True while a tick is being handled. A tick that starts meanwhile returns at once, so
        /// records that are already due are not sent twice.
        /// </summary>
        private bool _isProcessingAutoPassingTimer;

        /// <summary>
        /// Start blocks on this event and Shutdown sets it to release that thread.
        /// </summary>
        private AutoResetEvent _keepAliveEvent;

        #endregion

        #region Properties

        /// <summary>
        /// Unlike the automated-slot and replay properties, this one raises a change notification
        /// and calls SendSettingChange. It does both only when the value really changes, so
        /// assigning the same value twice sends nothing.
        /// </summary>
        public DecoderReaderType ReaderType
        {
            get { return _decoderReaderType; }
            set
            {
                if (_decoderReaderType != value)
                    {
                    _decoderReaderType = value;

                    NotifyPropertyChanged("ReaderType");
                    SendSettingChange();
                    };
            }
        }

        /// <summary>
        /// The automated-slot properties from here on only store the value, with no notification.
        /// The timer reads the fields on each tick, so a change takes effect within about 500 ms.
        /// </summary>
        public bool IsAutomatedTransponderNumber1Enabled
        {
            get { return _isAutomatedTransponderNumber1Enabled; }
            set
            {
                if (_isAutomatedTransponderNumber1Enabled != value)
                    {
                    _isAutomatedTransponderNumber1Enabled = value;
                    };
            }
        }

        /// <summary>
        /// Transponder type sent with slot 1 passings. The constructor gives all four slots
        /// AMB_MYLAPS_RFID.
        /// </summary>
        public TransponderType AutomatedTransponderType1
        {
            get { return _automatedTransponderType1; }
            set
            {
                if (_automatedTransponderType1 != value)
                    {
                    _automatedTransponderType1 = value;
                    };
            }
        }

        /// <summary>
        /// Slot 1 transponder number, sent exactly as stored with no range check.
        /// </summary>
        public long AutomatedTransponderNumber1
        {
            get { return _automatedTransponderNumber1; }
            set
            {
                if (_automatedTransponderNumber1 != value)
                    {
                    _automatedTransponderNumber1 = value;
                    };
            }
        }

        /// <summary>
        /// Car ID sent with slot 1 passings; 0 by default in every slot.
        /// </summary>
        public long AutomatedCarID1
        {
            get { return _automatedCarID1; }
            set
            {
                if (_automatedCarID1 != value)
                    {
                    _automatedCarID1 = value;
                    };
            }
        }

        /// <summary>
        /// Slot 1 interval in whole seconds. The timer uses a strict greater-than and ticks every
        /// 500 ms, so with the default of 15 a passing goes out on the first tick after 15 s,
        /// roughly 15 to 15.5 s apart plus processing time. With 0 or a negative value it sends on
        /// every tick.
        /// </summary>
        public long AutomatedTransponderNumber1IntervalSeconds
        {
            get { return _automatedTransponderNumber1IntervalSeconds; }
            set
            {
                if (_automatedTransponderNumber1IntervalSeconds != value)
                    {
                    _automatedTransponderNumber1IntervalSeconds = value;
                    };
            }
        }

        /// <summary>
        /// Slot 2 enable flag. Only the timer handler reads it, so it has no effect before Start.
        /// </summary>
        public bool IsAutomatedTransponderNumber2Enabled
        {
            get { return _isAutomatedTransponderNumber2Enabled; }
            set
            {
                if (_isAutomatedTransponderNumber2Enabled != value)
                    {
                    _isAutomatedTransponderNumber2Enabled = value;
                    };
            }
        }

        public TransponderType AutomatedTransponderType2
        {
            get { return _automatedTransponderType2; }
            set
            {
                if (_automatedTransponderType2 != value)
                    {
                    _automatedTransponderType2 = value;
                    };
            }
        }

        public long AutomatedTransponderNumber2
        {
            get { return _automatedTransponderNumber2; }
            set
            {
                if (_automatedTransponderNumber2 != value)
                    {
                    _automatedTransponderNumber2 = value;
                    };
            }
        }

        public long AutomatedCarID2
        {
            get { return _automatedCarID2; }
            set
            {
                if (_automatedCarID2 != value)
                    {
                    _automatedCarID2 = value;
                    };
            }
        }

        /// <summary>
        /// Slot 2 interval. It is measured from the local time stored after slot 2's previous send,
        /// which is taken after that send's 100 ms pause.
        /// </summary>
        public long AutomatedTransponderNumber2IntervalSeconds
        {
            get { return _automatedTransponderNumber2IntervalSeconds; }
            set
            {
                if (_automatedTransponderNumber2IntervalSeconds != value)
                    {
                    _automatedTransponderNumber2IntervalSeconds = value;
                    };
            }
        }

        /// <summary>
        /// Disabling a slot mid-run only stops its sends on later ticks; its last-sent time stays
        /// as it was.
        /// </summary>
        public bool IsAutomatedTransponderNumber3Enabled
        {
            get { return _isAutomatedTransponderNumber3Enabled; }
            set
            {
                if (_isAutomatedTransponderNumber3Enabled != value)
                    {
                    _isAutomatedTransponderNumber3Enabled = value;
                    };
            }
        }

        public TransponderType AutomatedTransponderType3
        {
            get { return _automatedTransponderType3; }
            set
            {
                if (_automatedTransponderType3 != value)
                    {
                    _automatedTransponderType3 = value;
                    };
            }
        }

        public long AutomatedTransponderNumber3
        {
            get { return _automatedTransponderNumber3; }
            set
            {
                if (_automatedTransponderNumber3 != value)
                    {
                    _automatedTransponderNumber3 = value;
                    };
            }
        }

        public long AutomatedCarID3
        {
            get { return _automatedCarID3; }
            set
            {
                if (_automatedCarID3 != value)
                    {
                    _automatedCarID3 = value;
                    };
            }
        }

        /// <summary>
        /// Converted with TimeSpan.FromSeconds on every tick, so a new value applies to the very
        /// next comparison.
        /// </summary>
        public long AutomatedTransponderNumber3IntervalSeconds
        {
            get { return _automatedTransponderNumber3IntervalSeconds; }
            set
            {
                if (_automatedTransponderNumber3IntervalSeconds != value)
                    {
                    _automatedTransponderNumber3IntervalSeconds = value;
                    };
            }
        }

        public bool IsAutomatedTransponderNumber4Enabled
        {
            get { return _isAutomatedTransponderNumber4Enabled; }
            set
            {
                if (_isAutomatedTransponderNumber4Enabled != value)
                    {
                    _isAutomatedTransponderNumber4Enabled = value;
                    };
            }
        }

        public TransponderType AutomatedTransponderType4
        {
            get { return _automatedTransponderType4; }
            set
            {
                if (_automatedTransponderType4 != value)
                    {
                    _automatedTransponderType4 = value;
                    };
            }
        }

        public long AutomatedTransponderNumber4
        {
            get { return _automatedTransponderNumber4; }
            set
            {
                if (_automatedTransponderNumber4 != value)
                    {
                    _automatedTransponderNumber4 = value;
                    };
            }
        }

        public long AutomatedCarID4
        {
            get { return _automatedCarID4; }
            set
            {
                if (_automatedCarID4 != value)
                    {
                    _automatedCarID4 = value;
                    };
            }
        }

        public long AutomatedTransponderNumber4IntervalSeconds
        {
            get { return _automatedTransponderNumber4IntervalSeconds; }
            set
            {
                if (_automatedTransponderNumber4IntervalSeconds != value)
                    {
                    _automatedTransponderNumber4IntervalSeconds = value;
                    };
            }
        }

        /// <summary>
        /// Video slot 1 enable flag. Video sends do not pause afterwards, unlike transponder and
        /// lane sends.
        /// </summary>
        public bool IsAutomatedVideoFrequency1Enabled
        {
            get { return _isAutomatedVideoFrequency1Enabled; }
            set
            {
                if (_isAutomatedVideoFrequency1Enabled != value)
                    {
                    _isAutomatedVideoFrequency1Enabled = value;
                    };
            }
        }

        /// <summary>
        /// Band text for video slot 1. It is null until assigned and passed through unchanged.
        /// </summary>
        public string AutomatedBand1
        {
            get { return _automatedBand1; }
            set
            {
                if (_automatedBand1 != value)
                    {
                    _automatedBand1 = value;
                    };
            }
        }

        /// <summary>
        /// Stored as long but passed to the long? channel parameter of SendVideoFrequency, so
        /// automated records always carry a channel, 0 if it was never set.
        /// </summary>
        public long AutomatedChannel1
        {
            get { return _automatedChannel1; }
            set
            {
                if (_automatedChannel1 != value)
                    {
                    _automatedChannel1 = value;
                    };
            }
        }

        /// <summary>
        /// Frequency value for video slot 1. The four video slots default to different values.
        /// </summary>
        public long AutomatedVideoFrequency1
        {
            get { return _automatedVideoFrequency1; }
            set
            {
                if (_automatedVideoFrequency1 != value)
                    {
                    _automatedVideoFrequency1 = value;
                    };
            }
        }

        /// <summary>
        /// Slot 1 video interval in seconds, checked with the same strict comparison as the
        /// transponder slots.
        /// </summary>
        public long AutomatedVideoFrequency1IntervalSeconds
        {
            get { return _automatedVideoFrequency1IntervalSeconds; }
            set
            {
                if (_automatedVideoFrequency1IntervalSeconds != value)
                    {
                    _automatedVideoFrequency1IntervalSeconds = value;
                    };
            }
        }

        public bool IsAutomatedVideoFrequency2Enabled
        {
            get { return _isAutomatedVideoFrequency2Enabled; }
            set
            {
                if (_isAutomatedVideoFrequency2Enabled != value)
                    {
                    _isAutomatedVideoFrequency2Enabled = value;
                    };
            }
        }

        public string AutomatedBand2
        {
            get { return _automatedBand2; }
            set
            {
                if (_automatedBand2 != value)
                    {
                    _automatedBand2 = value;
                    };
            }
        }

        public long AutomatedChannel2
        {
            get { return _automatedChannel2; }
            set
            {
                if (_automatedChannel2 != value)
                    {
                    _automatedChannel2 = value;
                    };
            }
        }

        public long AutomatedVideoFrequency2
        {
            get { return _automatedVideoFrequency2; }
            set
            {
                if (_automatedVideoFrequency2 != value)
                    {
                    _automatedVideoFrequency2 = value;
                    };
            }
        }

        public long AutomatedVideoFrequency2IntervalSeconds
        {
            get { return _automatedVideoFrequency2IntervalSeconds; }
            set
            {
                if (_automatedVideoFrequency2IntervalSeconds != value)
                    {
                    _automatedVideoFrequency2IntervalSeconds = value;
                    };
            }
        }

        public bool IsAutomatedVideoFrequency3Enabled
        {
            get { return _isAutomatedVideoFrequency3Enabled; }
            set
            {
                if (_isAutomatedVideoFrequency3Enabled != value)
                    {
                    _isAutomatedVideoFrequency3Enabled = value;
                    };
            }
        }

        public string AutomatedBand3
        {
            get { return _automatedBand3; }
            set
            {
                if (_automatedBand3 != value)
                    {
                    _automatedBand3 = value;
                    };
            }
        }

        public long AutomatedChannel3
        {
            get { return _automatedChannel3; }
            set
            {
                if (_automatedChannel3 != value)
                    {
                    _automatedChannel3 = value;
                    };
            }
        }

        public long AutomatedVideoFrequency3
        {
            get { return _automatedVideoFrequency3; }
            set
            {
                if (_automatedVideoFrequency3 != value)
                    {
                    _automatedVideoFrequency3 = value;
                    };
            }
        }

        public long AutomatedVideoFrequency3IntervalSeconds
        {
            get { return _automatedVideoFrequency3IntervalSeconds; }
            set
            {
                if (_automatedVideoFrequency3IntervalSeconds != value)
                    {
                    _automatedVideoFrequency3IntervalSeconds = value;
                    };
            }
        }

        public bool IsAutomatedVideoFrequency4Enabled
        {
            get { return _isAutomatedVideoFrequency4Enabled; }
            set
            {
                if (_isAutomatedVideoFrequency4Enabled != value)
                    {
                    _isAutomatedVideoFrequency4Enabled = value;
                    };
            }
        }

        public string AutomatedBand4
        {
            get { return _automatedBand4; }
            set
            {
                if (_automatedBand4 != value)
                    {
                    _automatedBand4 = value;
                    };
            }
        }

        public long AutomatedChannel4
        {
            get { return _automatedChannel4; }
            set
            {
                if (_automatedChannel4 != value)
                    {
                    _automatedChannel4 = value;
                    };
            }
        }

        public long AutomatedVideoFrequency4
        {
            get { return _automatedVideoFrequency4; }
            set
            {
                if (_automatedVideoFrequency4 != value)
                    {
                    _automatedVideoFrequency4 = value;
                    };
            }
        }

        public long AutomatedVideoFrequency4IntervalSeconds
        {
            get { return _automatedVideoFrequency4IntervalSeconds; }
            set
            {
                if (_automatedVideoFrequency4IntervalSeconds != value)
                    {
                    _automatedVideoFrequency4IntervalSeconds = value;
                    };
            }
        }

        /// <summary>
        /// Lane slot 1 enable flag. Each lane send is followed by a 100 ms pause, as with
        /// transponder sends.
        /// </summary>
        public bool IsAutomatedLaneNumber1Enabled
        {
            get { return _isAutomatedLaneNumber1Enabled; }
            set
            {
                if (_isAutomatedLaneNumber1Enabled != value)
                    {
                    _isAutomatedLaneNumber1Enabled = value;
                    };
            }
        }

        public long AutomatedLaneNumber1
        {
            get { return _automatedLaneNumber1; }
            set
            {
                if (_automatedLaneNumber1 != value)
                    {
                    _automatedLaneNumber1 = value;
                    };
            }
        }

        public long AutomatedLaneNumber1IntervalSeconds
        {
            get { return _automatedLaneNumber1IntervalSeconds; }
            set
            {
                if (_automatedLaneNumber1IntervalSeconds != value)
                    {
                    _automatedLaneNumber1IntervalSeconds = value;
                    };
            }
        }

        public bool IsAutomatedLaneNumber2Enabled
        {
            get { return _isAutomatedLaneNumber2Enabled; }
            set
            {
                if (_isAutomatedLaneNumber2Enabled != value)
                    {
                    _isAutomatedLaneNumber2Enabled = value;
                    };
            }
        }

        /// <summary>
        /// Lane number for slot 2. It also defaults to 1, the same as slot 1.
        /// </summary>
        public long AutomatedLaneNumber2
        {
            get { return _automatedLaneNumber2; }
            set
            {
                if (_automatedLaneNumber2 != value)
                    {
                    _automatedLaneNumber2 = value;
                    };
            }
        }

        public long AutomatedLaneNumber2IntervalSeconds
        {
            get { return _automatedLaneNumber2IntervalSeconds; }
            set
            {
                if (_automatedLaneNumber2IntervalSeconds != value)
                    {
                    _automatedLaneNumber2IntervalSeconds = value;
                    };
            }
        }

        /// <summary>
        /// Read only when StartPractice, StartRace or an armed RequestTime begins a replay.
        /// Clearing it later does not stop a running replay; only StopPractice or StopRace clear
        /// the running state.
        /// </summary>
        public bool IsReplayingPassingRecordsOnStart
        {
            get { return _isReplayingPassingRecordsOnStart; }
            set
            {
                if (_isReplayingPassingRecordsOnStart != value)
                    {
                    _isReplayingPassingRecordsOnStart = value;
                    };
            }
        }

        /// <summary>
        /// Read only when a replay begins, to compute the offset. Changing it during a replay has
        /// no effect until the next start.
        /// </summary>
        public long ReplayRaceStartMicrosecondsUTC
        {
            get { return _replayRaceStartMicrosecondsUTC; }
            set
            {
                if (_replayRaceStartMicrosecondsUTC != value)
                    {
                    _replayRaceStartMicrosecondsUTC = value;
                    };
            }
        }

        /// <summary>
        /// The timer reads this field on each tick, so a replaced collection is used from the next
        /// tick on. Record times are shifted by the offset and compared with present-day
        /// microseconds UTC, so they must use the same scale as ReplayRaceStartMicrosecondsUTC.
        /// </summary>
        public ObservableCollection<PassingRecordViewModel> ReplayPassingRecordViewModels
        {
            get { return _replayPassingRecordViewModels; }
            set
            {
                if (_replayPassingRecordViewModels != value)
                    {
                    _replayPassingRecordViewModels = value;
                    };
            }
        }

        #endregion

        #region Construction and Initialization

        /// <summary>
        /// Fills the base-class fields that describe this decoder: test type, synchronous test
        /// reader, no connection options and no record retrieval. It then gives every automated
        /// slot disabled defaults. The Bluetooth ability is only handed to the base constructor.
        /// </summary>
        public MockDecoder(IBluetoothLEAbility iBluetoothLEAbility)
        : base(iBluetoothLEAbility)
        {
            _type = DecoderType.TEST_DECODER;
            _decoderReaderType = DecoderReaderType.TEST_SYNCHRONOUS_READER;
            // There is no device clock to align, so adjustment is marked complete with a zero
            // offset. Decoder times are therefore the local UTC clock.
            _isUTCAdjustmentCompleted = true;
            _decoderMicrosecondsUTCAdjustment = 0;

            // Every connection option is off, so the interface reports none of them for this
            // decoder.
            _isConnectionSettingsAvailable = false;
            _isUSBSerialAvailable = false;
            _isUSBSerialAdvancedOptionsAvailable = false;
            _isEthernetAvailable = false;
            _isBluetoothSmartAvailable = false;
            _isUSBDirectAvailable = false;

            // Retrieval flags are off, matching the two RetrievePassingRecords overloads, which
            // both throw.
            _isRetrievalByPassingNumberRangeAvailable = false;
            _isRetrievalByDateTimeRangeAvailable = false;

            _isTimelineNumberingConfigurable = true;

            // Each transponder slot starts disabled with a 15 s interval and a last-sent time of
            // construction. Enabling a slot does not refresh that time, so a slot enabled more
            // than 15 s after construction sends on the first tick.
            _isAutomatedTransponderNumber1Enabled = false;
            _automatedTransponderType1 = TransponderType.AMB_MYLAPS_RFID;
            _automatedTransponderNumber1 = 1234567;
            _automatedCarID1 = 0;
            _automatedTransponderNumber1IntervalSeconds = 15;
            _lastTransponderNumber1SentDateTime = DateTime.Now;

            _isAutomatedTransponderNumber2Enabled = false;
            _automatedTransponderType2 = TransponderType.AMB_MYLAPS_RFID;
            _automatedTransponderNumber2 = 2345678;
            _automatedCarID2 = 0;
            _automatedTransponderNumber2IntervalSeconds = 15;
            _lastTransponderNumber2SentDateTime = DateTime.Now;

            _isAutomatedTransponderNumber3Enabled = false;
            _automatedTransponderType3 = TransponderType.AMB_MYLAPS_RFID;
            _automatedTransponderNumber3 = 3456789;
            _automatedCarID3 = 0;
            _automatedTransponderNumber3IntervalSeconds = 15;
            _lastTransponderNumber3SentDateTime = DateTime.Now;

            _isAutomatedTransponderNumber4Enabled = false;
            _automatedTransponderType4 = TransponderType.AMB_MYLAPS_RFID;
            _automatedTransponderNumber4 = 4567890;
            _automatedCarID4 = 0;
            _automatedTransponderNumber4IntervalSeconds = 15;
            _lastTransponderNumber4SentDateTime = DateTime.Now;

            // Video slots set only the flag, frequency, interval and last-sent time here; band
            // stays null and channel stays 0.
            _isAutomatedVideoFrequency1Enabled = false;
            _automatedVideoFrequency1 = 5658;
            _automatedVideoFrequency1IntervalSeconds = 15;
            _lastVideoFrequency1SentDateTime = DateTime.Now;

            _isAutomatedVideoFrequency2Enabled = false;
            _automatedVideoFrequency2 = 5695;
            _automatedVideoFrequency2IntervalSeconds = 15;
            _lastVideoFrequency2SentDateTime = DateTime.Now;

            _isAutomatedVideoFrequency3Enabled = false;
            _automatedVideoFrequency3 = 5732;
            _automatedVideoFrequency3IntervalSeconds = 15;
            _lastVideoFrequency3SentDateTime = DateTime.Now;

            _isAutomatedVideoFrequency4Enabled = false;
            _automatedVideoFrequency4 = 5769;
            _automatedVideoFrequency4IntervalSeconds = 15;
            _lastVideoFrequency4SentDateTime = DateTime.Now;

            // Lane slots start disabled, at lane 1 with a 15 s interval.
            _isAutomatedLaneNumber1Enabled = false;
            _automatedLaneNumber1 = 1;
            _automatedLaneNumber1IntervalSeconds = 15;
            _lastLaneNumber1SentDateTime = DateTime.Now;

            _isAutomatedLaneNumber2Enabled = false;
            _automatedLaneNumber2 = 1;
            _automatedLaneNumber2IntervalSeconds = 15;
            _lastLaneNumber2SentDateTime = DateTime.Now;

            // Replay starts idle: disabled, not running, not armed, no window, zero offset and an
            // empty record list.
            _isReplayingPassingRecordsOnStart = false;
            _replayRaceStartMicrosecondsUTC = 0;
            _replayPassingRecordViewModels = new ObservableCollection<PassingRecordViewModel>();
            _isReplayRunning = false;
            _isNextRequestTimeReplayStart = false;
            _lastReplayMicrosecondsUTC = null;
            _replayMicrosecondsUTCOffset = 0;

            // Fixed version string reported through FirmwareVersion until a caller sets another.
            _firmwareVersion = "1.0.0.0";
        }

  #endregion

        #region Control Methods

        /// <summary>
        /// Starts the timer and then blocks the calling thread until Shutdown, so it must be called
        /// on a thread that may block. Ticks run on thread-pool threads raised by
        /// System.Timers.Timer, not on the thread held here.
        /// </summary>
        public void Start()
        {
            _isStarted = true;
            // Baseline for the first tick. Without it, the first tick would measure from zero, and
            // a running replay would open a window covering every later record.
            _lastAutoPassingTimerMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;
            _autoPassingTimer = new System.Timers.Timer();
            // The handler is attached before the timer starts, so the first tick is not missed.
            _autoPassingTimer.Elapsed += _autoPassingTimer_Elapsed;
            _autoPassingTimer.Interval = 500;
            _autoPassingTimer.Start();

            // Loops while the inherited active flag holds and makes a new event on each pass.
            // Shutdown clears the flag before setting the event, so the released thread sees false
            // and leaves. If the flag is already false on entry, Start returns at once and the
            // timer keeps running.
            while (_isActive)
                {
                // Wait for Shutdown()
                _keepAliveEvent = new AutoResetEvent(false);
                _keepAliveEvent.WaitOne();
                };
        }

        /// <summary>
        /// The mock has nothing to recalibrate. This restores the zero offset and the completed
        /// state that the constructor sets.
        /// </summary>
        public void ResetUTCAdjustment()
        {
            _decoderMicrosecondsUTCAdjustment = 0;
            _isUTCAdjustmentCompleted = true;
        }

        /// <summary>
        /// Sends a time record. If StartRace armed a replay, this call begins it, and the time it
        /// reports is the replay origin; otherwise it reports the current time.
        /// </summary>
        public void RequestTime()
        {
            if (_isNextRequestTimeReplayStart == true)
                {
                _isNextRequestTimeReplayStart = false;
                // The replay runs only if it is still enabled at this point. The offset and window
                // below are computed either way.
                if (IsReplayingPassingRecordsOnStart == true)
                    {
                    _isReplayRunning = true;
                    };
                // Example: race start 1,000,000,000 µs and now 5,000,000,000 µs give an offset of
                // 4,000,000,000. The window then opens at 5,000,000,000, and a record stamped
                // 1,002,000,000 replays at 5,002,000,000, about 2 s after this call.
                _replayMicrosecondsUTCOffset = TimeHelper.MicrosecondsUTCNow - _replayRaceStartMicrosecondsUTC;
                _lastReplayMicrosecondsUTC = _replayRaceStartMicrosecondsUTC + _replayMicrosecondsUTCOffset;

                // _lastReplayMicrosecondsUTC holds a value here, since it was assigned just above.
                SendTimeDecoderRecord((long)_lastReplayMicrosecondsUTC,
                                      String.Empty);
                }
            else
                {
                // With no armed replay, the record carries the plain current time.
                SendTimeDecoderRecord(TimeHelper.MicrosecondsUTCNow,
                                      String.Empty);
                };
        }

        /// <summary>
        /// Calibration does not apply to the mock, and the frequency argument is ignored.
        /// </summary>
        public void ResetCalibration(long? frequency)
        {

        }

        /// <summary>
        /// Stops the timer first so no new ticks begin; a tick already running is not waited for.
        /// It then clears the active flag before setting the event, the order Start's loop needs in
        /// order to exit. It uses the timer and event created in Start, so it belongs after Start.
        /// </summary>
        public void Shutdown()
        {
            _autoPassingTimer.Stop();
            _isActive = false;
            _keepAliveEvent.Set();
        }

        #endregion

        #region Settings Methods

        /// <summary>
        /// Settings are not stored, and the XML passed in is ignored.
        /// </summary>
        public void LoadSettingsXML(string settingsXML)
        {

        }

        /// <summary>
        /// Returns null rather than XML, so callers must handle null.
        /// </summary>
        public string GetSettingsXML()
        {
            return null;
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Passing-number retrieval is not supported here and throws NotImplementedException, in
        /// line with the availability flag set to false.
        /// </summary>
        public void RetrievePassingRecords(long? fromPassingNumber, long? toPassingNumber)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Date-range retrieval is likewise not supported and throws NotImplementedException.
        /// </summary>
        public void RetrievePassingRecords(DateTime fromDateTime, DateTime? toDateTime)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Control Methods

        /// <summary>
        /// Starts the replay at once, if enabled, unlike StartRace. The window opens at the current
        /// time and the offset maps the recorded race start onto now, so a record stamped 3 s after
        /// the race start goes out about 3 s later.
        /// </summary>
        public void StartPractice()
        {
            if (IsReplayingPassingRecordsOnStart == true)
                {
                _isReplayRunning = true;
                };
            // Offset and window are set even when replay is disabled; they go unused while
            // _isReplayRunning stays false.
            _replayMicrosecondsUTCOffset = TimeHelper.MicrosecondsUTCNow - _replayRaceStartMicrosecondsUTC;
            _lastReplayMicrosecondsUTC = _replayRaceStartMicrosecondsUTC + _replayMicrosecondsUTCOffset;
        }

        /// <summary>
        /// Stops the replay and drops the window, so records not yet reached are not sent. A later
        /// StartPractice replays again from the recorded race start.
        /// </summary>
        public void StopPractice()
        {
            _isReplayRunning = false;
            _replayMicrosecondsUTCOffset = 0;
            _lastReplayMicrosecondsUTC = null;
        }

        /// <summary>
        /// Arms a replay to start on the next RequestTime instead of now. Does nothing when replay
        /// is disabled.
        /// </summary>
        public void StartRace()
        {
            if (IsReplayingPassingRecordsOnStart == true)
                {
                _isNextRequestTimeReplayStart = true;
                };
        }
        /// <summary>
        /// Stops a running replay and also cancels an armed one, so a RequestTime after this
        /// reports plain current time.
        /// </summary>
        public void StopRace()
        {
            _isNextRequestTimeReplayStart = false;
            _isReplayRunning = false;
            _replayMicrosecondsUTCOffset = 0;
            _lastReplayMicrosecondsUTC = null;
        }

        #endregion

        #region Methods to Send Data

        /// <summary>
        /// The timestamp is optional and null becomes the current time. The ?? result is a long, so
        /// the call binds to the long overload below and does not call itself.
        /// </summary>
        public void SendTransponderNumber(long? microsecondsUTC, TransponderType transponderType, long transponderNumber, long carID)
        {
            SendTransponderNumber(microsecondsUTC ?? TimeHelper.MicrosecondsUTCNow, transponderType, transponderNumber, carID);
        }

        /// <summary>
        /// Sends a transponder passing stamped with the given microseconds and the new passing
        /// number. Every video, lane and other field is null.
        /// </summary>
        public void SendTransponderNumber(long decoderMicroseconds, TransponderType transponderType, long transponderNumber, long carID)
        {
            // Incremented before the send, so each passing carries a fresh number, starting at 1.
            _passingNumber++;
            SendPassingRecordViewModel(decoderMicroseconds,
                                       transponderType,
                                       transponderNumber,
                                       carID,
                                       null,
                                       null,
                                       null,
                                       null,
                                       _passingNumber,
                                       null,
                                       null,
                                       null,
                                       null,
                                       String.Empty);

            // Blocks the calling thread for 100 ms, including the timer thread. A tick that sends
            // several passings can outlast the 500 ms period, and the ticks that start meanwhile
            // return early.
            Thread.Sleep(100);
        }

        /// <summary>
        /// Stamps the record with the current time.
        /// </summary>
        public void SendVideoFrequency(string band, long? channel, long videoFrequency)
        {
            SendVideoFrequency(band, channel, videoFrequency, TimeHelper.MicrosecondsUTCNow);
        }

        /// <summary>
        /// Video-frequency record: band, channel and frequency, with no passing number and no pause
        /// afterwards.
        /// </summary>
        public void SendVideoFrequency(string band, long? channel, long videoFrequency, long decoderMicroseconds)
        {
            SendPassingRecordViewModel(decoderMicroseconds,
                                       null,
                                       null,
                                       null,
                                       band,
                                       channel,
                                       videoFrequency,
                                       null,
                                       null,
                                       null,
                                       null,
                                       null,
                                       null,
                                       String.Empty);
        }

        /// <summary>
        /// Stamps the lane record with the current time.
        /// </summary>
        public void SendLaneNumber(long laneNumber)
        {
            SendLaneNumber(laneNumber, TimeHelper.MicrosecondsUTCNow);
        }

        /// <summary>
        /// Lane record carrying only the lane number and timestamp. Like transponder sends, it
        /// pauses 100 ms afterwards.
        /// </summary>
        public void SendLaneNumber(long laneNumber, long decoderMicroseconds)
        {
            SendPassingRecordViewModel(decoderMicroseconds,
                                       null,
                                       null,
                                       null,
                                       null,
                                       null,
                                       null,
                                       laneNumber,
                                       null,
                                       null,
                                       null,
                                       null,
                                       null,
                                       String.Empty);

            Thread.Sleep(100);
        }

        /// <summary>
        /// Stamps the light info with the current time.
        /// </summary>
        public void SendLightInfo(LightType lightType, long laneNumber)
        {
            SendLightInfo(lightType, laneNumber, TimeHelper.MicrosecondsUTCNow);
        }

        /// <summary>
        /// Light info goes through its own send method, not SendPassingRecordViewModel, with the
        /// last argument null. The timer never sends light info, so it appears only when called
        /// directly.
        /// </summary>
        public void SendLightInfo(LightType lightType, long laneNumber, long decoderMicroseconds)
        {
            SendLightInfoDecoderRecord(lightType, laneNumber, decoderMicroseconds, null);
        }

        #endregion

        /// <summary>
        /// Handles each tick: sends automated records that are due, replays recorded passings whose
        /// shifted time falls inside the window since the previous tick, then sends a status
        /// record.
        /// </summary>
        private void _autoPassingTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Leaves at once while an earlier tick is still running. The baseline is not touched
            // in that case, so the next processed tick covers the skipped time and no replay
            // record is lost.
            if (_isProcessingAutoPassingTimer == true)
                {
                return;
                };
            _isProcessingAutoPassingTimer = true;

            long timerMicrosecondsUTC = TimeHelper.MicrosecondsUTCNow;
            // Example: ticks at 10,000,000 and 10,500,000 µs give 500,000. If the tick at
            // 10,500,000 was skipped and the next one runs at 11,000,000, this gives 1,000,000.
            long microsecondsPassed = timerMicrosecondsUTC - _lastAutoPassingTimerMicrosecondsUTC;
            _lastAutoPassingTimerMicrosecondsUTC = timerMicrosecondsUTC;

            if (_isAutomatedTransponderNumber1Enabled == true)
                {
                // The due check uses local DateTime.Now, separate from the UTC microsecond clock
                // used for timestamps. The strict greater-than sends on the first tick after the
                // interval.
                if (DateTime.Now.Subtract(_lastTransponderNumber1SentDateTime) > TimeSpan.FromSeconds(_automatedTransponderNumber1IntervalSeconds))
                    {
                    // Stamped with a fresh current time, not timerMicrosecondsUTC. Each record
                    // therefore carries the time of its own send, which comes later than the tick
                    // by any pauses from earlier sends.
                    SendTransponderNumber(TimeHelper.MicrosecondsUTCNow,
                                          _automatedTransponderType1,
                                          _automatedTransponderNumber1,
                                          _automatedCarID1);

                    // Stored after the send returns, so the next interval counts from the end of
                    // its 100 ms pause.
                    _lastTransponderNumber1SentDateTime = DateTime.Now;
                    };
                };
            // Each slot is checked on its own, so several slots can send on the same tick.
            if (_isAutomatedTransponderNumber2Enabled == true)
                {
                if (DateTime.Now.Subtract(_lastTransponderNumber2SentDateTime) > TimeSpan.FromSeconds(_automatedTransponderNumber2IntervalSeconds))
                    {
                    SendTransponderNumber(TimeHelper.MicrosecondsUTCNow,
                                          _automatedTransponderType2,
                                          _automatedTransponderNumber2,
                                          _automatedCarID2);

                    _lastTransponderNumber2SentDateTime = DateTime.Now;
                    };
                };
            if (_isAutomatedTransponderNumber3Enabled == true)
                {
                if (DateTime.Now.Subtract(_lastTransponderNumber3SentDateTime) > TimeSpan.FromSeconds(_automatedTransponderNumber3IntervalSeconds))
                    {
                    SendTransponderNumber(TimeHelper.MicrosecondsUTCNow,
                                          _automatedTransponderType3,
                                          _automatedTransponderNumber3,
                                          _automatedCarID3);

                    _lastTransponderNumber3SentDateTime = DateTime.Now;
                    };
                };
            if (_isAutomatedTransponderNumber4Enabled == true)
                {
                if (DateTime.Now.Subtract(_lastTransponderNumber4SentDateTime) > TimeSpan.FromSeconds(_automatedTransponderNumber4IntervalSeconds))
                    {
                    SendTransponderNumber(TimeHelper.MicrosecondsUTCNow,
                                          _automatedTransponderType4,
                                          _automatedTransponderNumber4,
                                          _automatedCarID4);

                    _lastTransponderNumber4SentDateTime = DateTime.Now;
                    };
                };
            // Uses the overload stamped with current time. No pause follows, so the video records
            // of one tick carry nearly equal times.
            if (_isAutomatedVideoFrequency1Enabled == true)
                {
                if (DateTime.Now.Subtract(_lastVideoFrequency1SentDateTime) > TimeSpan.FromSeconds(_automatedVideoFrequency1IntervalSeconds))
                    {
                    SendVideoFrequency(_automatedBand1,
                                       _automatedChannel1,
                                       _automatedVideoFrequency1);

                    _lastVideoFrequency1SentDateTime = DateTime.Now;
                    };
                };
            if (_isAutomatedVideoFrequency2Enabled == true)
                {
                if (DateTime.Now.Subtract(_lastVideoFrequency2SentDateTime) > TimeSpan.FromSeconds(_automatedVideoFrequency2IntervalSeconds))
                    {
                    SendVideoFrequency(_automatedBand2,
                                       _automatedChannel2,
                                       _automatedVideoFrequency2);

                    _lastVideoFrequency2SentDateTime = DateTime.Now;
                    };
                };
            if (_isAutomatedVideoFrequency3Enabled == true)
                {
                if (DateTime.Now.Subtract(_lastVideoFrequency3SentDateTime) > TimeSpan.FromSeconds(_automatedVideoFrequency3IntervalSeconds))
                    {
                    SendVideoFrequency(_automatedBand3,
                                       _automatedChannel3,
                                       _automatedVideoFrequency3);

                    _lastVideoFrequency3SentDateTime = DateTime.Now;
                    };
                };
            if (_isAutomatedVideoFrequency4Enabled == true)
                {
                if (DateTime.Now.Subtract(_lastVideoFrequency4SentDateTime) > TimeSpan.FromSeconds(_automatedVideoFrequency4IntervalSeconds))
                    {
                    SendVideoFrequency(_automatedBand4,
                                       _automatedChannel4,
                                       _automatedVideoFrequency4);

                    _lastVideoFrequency4SentDateTime = DateTime.Now;
                    };
                };
            // Each lane send pauses 100 ms, which delays every check after it on this tick.
            if (_isAutomatedLaneNumber1Enabled == true)
                {
                if (DateTime.Now.Subtract(_lastLaneNumber1SentDateTime) > TimeSpan.FromSeconds(_automatedLaneNumber1IntervalSeconds))
                    {
                    SendLaneNumber(_automatedLaneNumber1);

                    _lastLaneNumber1SentDateTime = DateTime.Now;
                    };
                };
            if (_isAutomatedLaneNumber2Enabled == true)
                {
                if (DateTime.Now.Subtract(_lastLaneNumber2SentDateTime) > TimeSpan.FromSeconds(_automatedLaneNumber2IntervalSeconds))
                    {
                    SendLaneNumber(_automatedLaneNumber2);

                    _lastLaneNumber2SentDateTime = DateTime.Now;
                    };
                };

            // Replay runs only after a start method has set the running flag.
            if (_isReplayRunning == true)
                {
                // Without a window there is nothing to replay, even when the running flag is set.
                if (_lastReplayMicrosecondsUTC != null)
                    {
                    // Picks records whose shifted time lies in the half-open range from the window
                    // start to the start plus the gap. With a start of 5,000,000,000 and a gap of
                    // 500,000, shifted times 5,000,000,000 to 5,000,499,999 are sent. The list is
                    // built before any send, and matches go out in collection order, not time
                    // order.
                    foreach (PassingRecordViewModel currentPassingRecordViewModel in _replayPassingRecordViewModels.Where(x => _lastReplayMicrosecondsUTC <= x.MicrosecondsUTC + _replayMicrosecondsUTCOffset && x.MicrosecondsUTC + _replayMicrosecondsUTCOffset < _lastReplayMicrosecondsUTC + microsecondsPassed).ToList())
                        {
                        // A transponder passing is sent only when type, number and car ID are all
                        // present. A record that lacks any of them sends no passing, but may still
                        // send video or lane data below.
                        if (currentPassingRecordViewModel.TransponderType != null)
                            {
                            if (currentPassingRecordViewModel.TransponderNumber != null)
                                {
                                if (currentPassingRecordViewModel.CarID != null)
                                    {
                                    // Replayed passings get a new passing number from this decoder
                                    // rather than the recorded one, and each one pauses 100 ms.
                                    SendTransponderNumber(currentPassingRecordViewModel.MicrosecondsUTC + _replayMicrosecondsUTCOffset,
                                                          (TransponderType)currentPassingRecordViewModel.TransponderType,
                                                          (long)currentPassingRecordViewModel.TransponderNumber,
                                                          (long)currentPassingRecordViewModel.CarID);
                                    };
                                };
                            };
                        // Video frequency replays without band or channel, only the frequency
                        // value, at the shifted time.
                        if (currentPassingRecordViewModel.VideoFrequency != null)
                            {
                            SendVideoFrequency(null,
                                               null,
                                               (long)currentPassingRecordViewModel.VideoFrequency,
                                               currentPassingRecordViewModel.MicrosecondsUTC + _replayMicrosecondsUTCOffset);
                            };
                        // One record can produce up to three outputs, because transponder, video
                        // and lane are checked separately.
                        if (currentPassingRecordViewModel.LaneNumber != null)
                            {
                            SendLaneNumber((long)currentPassingRecordViewModel.LaneNumber,
                                           currentPassingRecordViewModel.MicrosecondsUTC + _replayMicrosecondsUTCOffset);
                            };
                        };
                    // Advances the window by exactly the measured gap, so consecutive windows meet
                    // with no gap and no overlap and each record is sent once.
                    _lastReplayMicrosecondsUTC += microsecondsPassed;
                    };
                };

            // A status record goes out on every processed tick, even when nothing else was sent,
            // with a fixed 0 and empty text.
            SendStatusDecoderRecord(TimeHelper.MicrosecondsUTCNow, 0, String.Empty);
            // Cleared only at the end, so the next tick can run.
            _isProcessingAutoPassingTimer = false;
        }

        #region IDecoder implementation

        /// <summary>
        /// The IDecoder members below are explicit implementations that forward to base members of
        /// the same name. They are reached only through an IDecoder reference and add no logic of
        /// their own.
        /// </summary>
        long Objects.Interfaces.IDecoder.TrackDecoderLID
        {
            get
            {
                return base.TrackDecoderLID;
            }
            set
            {
                base.TrackDecoderLID = value;
            }
        }

        DecoderType Objects.Interfaces.IDecoder.Type
        {
            get
            {
                return base.Type;
            }
            set
            {
                base.Type = value;
            }
        }

        /// <summary>
        /// Reports the completed flag that the constructor and ResetUTCAdjustment set to true.
        /// </summary>
        bool Objects.Interfaces.IDecoder.IsUTCAdjustmentCompleted
        {
            get
            {
                return base.IsUTCAdjustmentCompleted;
            }
        }

        /// <summary>
        /// Zero for this mock, as set in the constructor and in ResetUTCAdjustment.
        /// </summary>
        long Objects.Interfaces.IDecoder.DecoderMicrosecondsUTCAdjustment
        {
            get
            {
                return base.DecoderMicrosecondsUTCAdjustment;
            }
        }

        bool Objects.Interfaces.IDecoder.GPSInUse
        {
            get
            {
                return base.GPSInUse;
            }
            set
            {
                base.GPSInUse = value;
            }
        }

        int Objects.Interfaces.IDecoder.GPSSatelliteCount
        {
            get
            {
                return base.GPSSatelliteCount;
            }
            set
            {
                base.GPSSatelliteCount = value;
            }
        }

        int Objects.Interfaces.IDecoder.Noise
        {
            get
            {
                return base.Noise;
            }
            set
            {
                base.Noise = value;
            }
        }

        string Objects.Interfaces.IDecoder.Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        string Objects.Interfaces.IDecoder.ShortName
        {
            get
            {
                return base.ShortName;
            }
            set
            {
                base.ShortName = value;
            }
        }

        string Objects.Interfaces.IDecoder.ImageSource
        {
            get
            {
                return base.ImageSource;
            }
        }

        string Objects.Interfaces.IDecoder.HorizontalAlignment
        {
            get
            {
                return base.HorizontalAlignment;
            }
        }

        /// <summary>
        /// This and the five availability flags after it return the values the constructor set to
        /// false.
        /// </summary>
        bool Objects.Interfaces.IDecoder.IsConnectionSettingsAvailable
        {
            get
            {
                return base.IsConnectionSettingsAvailable;
            }
        }

        bool Objects.Interfaces.IDecoder.IsUSBSerialAvailable
        {
            get
            {
                return base.IsUSBSerialAvailable;
            }
        }

        bool Objects.Interfaces.IDecoder.IsUSBSerialAdvancedOptionsAvailable
        {
            get
            {
                return base.IsUSBSerialAdvancedOptionsAvailable;
            }
        }

        bool Objects.Interfaces.IDecoder.IsEthernetAvailable
        {
            get
            {
                return base.IsEthernetAvailable;
            }
        }

        bool Objects.Interfaces.IDecoder.IsBluetoothSmartAvailable
        {
            get
            {
                return base.IsBluetoothSmartAvailable;
            }
        }

        bool Objects.Interfaces.IDecoder.IsUSBDirectAvailable
        {
            get
            {
                return base.IsUSBDirectAvailable;
            }
        }

        /// <summary>
        /// Connection values are stored through the base even though nothing in this class reads
        /// them.
        /// </summary>
        DecoderConnectionType Objects.Interfaces.IDecoder.ConnectionType
        {
            get
            {
                return base.ConnectionType;
            }
            set
            {
                base.ConnectionType = value;
            }
        }

        string Objects.Interfaces.IDecoder.IPAddress
        {
            get
            {
                return base.IPAddress;
            }
            set
            {
                base.IPAddress = value;
            }
        }

        string Objects.Interfaces.IDecoder.PortName
        {
            get
            {
                return base.PortName;
            }
            set
            {
                base.PortName = value;
            }
        }

        string Objects.Interfaces.IDecoder.BluetoothName
        {
            get
            {
                return base.BluetoothName;
            }
            set
            {
                base.BluetoothName = value;
            }
        }

        string Objects.Interfaces.IDecoder.BluetoothAddress
        {
            get
            {
                return base.BluetoothAddress;
            }
            set
            {
                base.BluetoothAddress = value;
            }
        }

        DecoderStatus Objects.Interfaces.IDecoder.DecoderStatus
        {
            get
            {
                return base.DecoderStatus;
            }
        }

        bool Objects.Interfaces.IDecoder.IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                base.IsSelected = value;
            }
        }

        bool Objects.Interfaces.IDecoder.IsActive
        {
            get
            {
                return base.IsActive;
            }
            set
            {
                base.IsActive = value;
            }
        }

        bool Objects.Interfaces.IDecoder.IsPrimary
        {
            get
            {
                return base.IsPrimary;
            }
            set
            {
                base.IsPrimary = value;
            }
        }

        bool Objects.Interfaces.IDecoder.IsSecondary
        {
            get
            {
                return base.IsSecondary;
            }
            set
            {
                base.IsSecondary = value;
            }
        }

        long Objects.Interfaces.IDecoder.OrderNumber
        {
            get
            {
                return base.OrderNumber;
            }
            set
            {
                base.OrderNumber = value;
            }
        }

        /// <summary>
        /// Returns true, as set in the constructor.
        /// </summary>
        bool Objects.Interfaces.IDecoder.IsTimelineNumberingConfigurable
        {
            get
            {
                return base.IsTimelineNumberingConfigurable;
            }
        }

        bool Objects.Interfaces.IDecoder.IsCheckIn
        {
            get
            {
                return base.IsCheckIn;
            }
            set
            {
                base.IsCheckIn = value;
            }
        }

        bool Objects.Interfaces.IDecoder.IsStagingLine
        {
            get
            {
                return base.IsStagingLine;
            }
            set
            {
                base.IsStagingLine = value;
            }
        }

        bool Objects.Interfaces.IDecoder.IsStartTrigger
        {
            get
            {
                return base.IsStartTrigger;
            }
            set
            {
                base.IsStartTrigger = value;
            }
        }

        bool Objects.Interfaces.IDecoder.IsSixtyFootLine
        {
            get
            {
                return base.IsSixtyFootLine;
            }
            set
            {
                base.IsSixtyFootLine = value;
            }
        }

        bool Objects.Interfaces.IDecoder.IsMidLine
        {
            get
            {
                return base.IsMidLine;
            }
            set
            {
                base.IsMidLine = value;
            }
        }

        bool Objects.Interfaces.IDecoder.IsHoleShot
        {
            get
            {
                return base.IsHoleShot;
            }
            set
            {
                base.IsHoleShot = value;
            }
        }

        bool Objects.Interfaces.IDecoder.IsLapCounter
        {
            get
            {
                return base.IsLapCounter;
            }
            set
            {
                base.IsLapCounter = value;
            }
        }

        bool Objects.Interfaces.IDecoder.IsFinishLine
        {
            get
            {
                return base.IsFinishLine;
            }
            set
            {
                base.IsFinishLine = value;
            }
        }

        long Objects.Interfaces.IDecoder.SectorOrderNumberBefore
        {
            get
            {
                return base.SectorOrderNumberBefore;
            }
            set
            {
                base.SectorOrderNumberBefore = value;
            }
        }

        long Objects.Interfaces.IDecoder.SectorOrderNumberAfter
        {
            get
            {
                return base.SectorOrderNumberAfter;
            }
            set
            {
                base.SectorOrderNumberAfter = value;
            }
        }

        long Objects.Interfaces.IDecoder.SplitOrderNumberBefore
        {
            get
            {
                return base.SplitOrderNumberBefore;
            }
            set
            {
                base.SplitOrderNumberBefore = value;
            }
        }

        long Objects.Interfaces.IDecoder.SplitOrderNumberAfter
        {
            get
            {
                return base.SplitOrderNumberAfter;
            }
            set
            {
                base.SplitOrderNumberAfter = value;
            }
        }

        long? Objects.Interfaces.IDecoder.SegmentOrderNumberBefore
        {
            get
            {
                return base.SegmentOrderNumberBefore;
            }
            set
            {
                base.SegmentOrderNumberBefore = value;
            }
        }

        long? Objects.Interfaces.IDecoder.SegmentOrderNumberAfter
        {
            get
            {
                return base.SegmentOrderNumberAfter;
            }
            set
            {
                base.SegmentOrderNumberAfter = value;
            }
        }

        bool Objects.Interfaces.IDecoder.IsJokerLaneTrigger
        {
            get
            {
                return base.IsJokerLaneTrigger;
            }
            set
            {
                base.IsJokerLaneTrigger = value;
            }
        }

        long? Objects.Interfaces.IDecoder.JokerLaneOrderNumber
        {
            get
            {
                return base.JokerLaneOrderNumber;
            }
            set
            {
                base.JokerLaneOrderNumber = value;
            }
        }

        long? Objects.Interfaces.IDecoder.PitLaneOrderNumberBefore
        {
            get
            {
                return base.PitLaneOrderNumberBefore;
            }
            set
            {
                base.PitLaneOrderNumberBefore = value;
            }
        }

        long? Objects.Interfaces.IDecoder.PitLaneOrderNumberAfter
        {
            get
            {
                return base.PitLaneOrderNumberAfter;
            }
            set
            {
                base.PitLaneOrderNumberAfter = value;
            }
        }

        long? Objects.Interfaces.IDecoder.SpeedTrapOrderNumberBefore
        {
            get
            {
                return base.SpeedTrapOrderNumberBefore;
            }
            set
            {
                base.SpeedTrapOrderNumberBefore = value;
            }
        }

        long? Objects.Interfaces.IDecoder.SpeedTrapOrderNumberAfter
        {
            get
            {
                return base.SpeedTrapOrderNumberAfter;
            }
            set
            {
                base.SpeedTrapOrderNumberAfter = value;
            }
        }

        decimal? Objects.Interfaces.IDecoder.SpeedTrapBeforeLengthMeters
        {
            get
            {
                return base.SpeedTrapBeforeLengthMeters;
            }
            set
            {
                base.SpeedTrapBeforeLengthMeters = value;
            }
        }

        /// <summary>
        /// Returns false as set in the constructor, in line with the throwing
        /// RetrievePassingRecords overloads.
        /// </summary>
        bool Objects.Interfaces.IDecoder.IsRetrievalByPassingNumberRangeAvailable
        {
            get
            {
                return base.IsRetrievalByPassingNumberRangeAvailable;
            }
        }

        bool Objects.Interfaces.IDecoder.IsRetrievalByDateTimeRangeAvailable
        {
            get
            {
                return base.IsRetrievalByDateTimeRangeAvailable;
            }
        }

        string Objects.Interfaces.IDecoder.FirmwareVersion
        {
            get
            {
                return base.FirmwareVersion;
            }
            set
            {
                base.FirmwareVersion = value;
            }
        }

        string Objects.Interfaces.IDecoder.SerialNumber
        {
            get
            {
                return base.SerialNumber;
            }
            set
            {
                base.SerialNumber = value;
            }
        }

        /// <summary>
        /// Returns the base list as it is.
        /// </summary>
        List<PassingRecordViewModel> Objects.Interfaces.IDecoder.PassingRecordViewModels
        {
            get
            {
                return base.PassingRecordViewModels;
            }
        }

        /// <summary>
        /// Hands the manager to the base, with no further setup here.
        /// </summary>
        void Objects.Interfaces.IDecoder.AttachDecoderManager(IDecoderManager decoderManager)
        {
            base.AttachDecoderManager(decoderManager);
        }

        #endregion
        }
}
