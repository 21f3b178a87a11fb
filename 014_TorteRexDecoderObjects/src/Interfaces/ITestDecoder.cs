/*
 * Describes a test decoder on top of IDecoder that configures automated readings: four transponder
 * slots, four video-frequency slots and two lane-number slots. Each slot has an enable flag and an
 * interval in seconds. Replay settings cover passing records at start. Practice and race are
 * started and stopped by paired methods. Each Send method injects one transponder,
 * video-frequency, lane or light reading, in one form without a decoder time and one with it.
 */
namespace TorteRex.Decoder.Objects.Interfaces;

using TorteRex.Decoder.Objects.Enums;
using TorteRex.TimingEngine.Enums;
using TorteRex.TimingEngine.ViewModels;
using System.Collections.ObjectModel;

public interface ITestDecoder : IDecoder
{
    DecoderReaderType ReaderType { get; set; }
    /// <summary>
    /// Slots 1 to 4 each repeat five properties: enable flag, transponder type, transponder number,
    /// car ID and interval in seconds.
    /// </summary>
    bool IsAutomatedTransponderNumber1Enabled { get; set; }
    TransponderType AutomatedTransponderType1 { get; set; }
    long AutomatedTransponderNumber1 { get; set; }
    long AutomatedCarID1 { get; set; }
    long AutomatedTransponderNumber1IntervalSeconds { get; set; }
    bool IsAutomatedTransponderNumber2Enabled { get; set; }
    TransponderType AutomatedTransponderType2 { get; set; }
    long AutomatedTransponderNumber2 { get; set; }
    long AutomatedCarID2 { get; set; }
    long AutomatedTransponderNumber2IntervalSeconds { get; set; }
    bool IsAutomatedTransponderNumber3Enabled { get; set; }
    TransponderType AutomatedTransponderType3 { get; set; }
    long AutomatedTransponderNumber3 { get; set; }
    long AutomatedCarID3 { get; set; }
    long AutomatedTransponderNumber3IntervalSeconds { get; set; }
    bool IsAutomatedTransponderNumber4Enabled { get; set; }
    TransponderType AutomatedTransponderType4 { get; set; }
    long AutomatedTransponderNumber4 { get; set; }
    long AutomatedCarID4 { get; set; }
    long AutomatedTransponderNumber4IntervalSeconds { get; set; }
    /// <summary>
    /// Video-frequency slots 1 to 4 each repeat five properties: enable flag, band text, channel,
    /// frequency and interval in seconds.
    /// </summary>
    bool IsAutomatedVideoFrequency1Enabled { get; set; }
    string AutomatedBand1 { get; set; }
    long AutomatedChannel1 { get; set; }
    long AutomatedVideoFrequency1 { get; set; }
    long AutomatedVideoFrequency1IntervalSeconds { get; set; }
    bool IsAutomatedVideoFrequency2Enabled { get; set; }
    string AutomatedBand2 { get; set; }
    long AutomatedChannel2 { get; set; }
    long AutomatedVideoFrequency2 { get; set; }
    long AutomatedVideoFrequency2IntervalSeconds { get; set; }
    bool IsAutomatedVideoFrequency3Enabled { get; set; }
    string AutomatedBand3 { get; set; }
    long AutomatedChannel3 { get; set; }
    long AutomatedVideoFrequency3 { get; set; }
    long AutomatedVideoFrequency3IntervalSeconds { get; set; }
    bool IsAutomatedVideoFrequency4Enabled { get; set; }
    string AutomatedBand4 { get; set; }
    long AutomatedChannel4 { get; set; }
    long AutomatedVideoFrequency4 { get; set; }
    long AutomatedVideoFrequency4IntervalSeconds { get; set; }
    /// <summary>
    /// Lane-number slots 1 and 2 carry only an enable flag, a lane number and an interval in
    /// seconds.
    /// </summary>
    bool IsAutomatedLaneNumber1Enabled { get; set; }
    long AutomatedLaneNumber1 { get; set; }
    long AutomatedLaneNumber1IntervalSeconds { get; set; }
    bool IsAutomatedLaneNumber2Enabled { get; set; }
    long AutomatedLaneNumber2 { get; set; }
    long AutomatedLaneNumber2IntervalSeconds { get; set; }
    /// <summary>
    /// The replay list is an ObservableCollection, so bound views are notified when records are
    /// added or removed.
    /// </summary>
    bool IsReplayingPassingRecordsOnStart { get; set; }
    long ReplayRaceStartMicrosecondsUTC { get; set; }
    ObservableCollection<PassingRecordViewModel> ReplayPassingRecordViewModels { get; set; }

    void StartPractice();
    void StopPractice();
    void StartRace();
    void StopRace();
    /// <summary>
    /// A plain long argument binds to the decoderMicroseconds overload below, because long to long
    /// is a better conversion than long to long?. For example, SendTransponderNumber(5L, …) reaches
    /// the second overload. Only a null or a long?-typed value reaches this one.
    /// </summary>
    void SendTransponderNumber(long? microsecondsUTC, TransponderType transponderType, long transponderNumber, long carID);
    void SendTransponderNumber(long decoderMicroseconds, TransponderType transponderType, long transponderNumber, long carID);
    /// <summary>
    /// The channel is nullable here, though the automated channel properties are plain long. The
    /// second form adds decoderMicroseconds at the end.
    /// </summary>
    void SendVideoFrequency(string band, long? channel, long videoFrequency);
    void SendVideoFrequency(string band, long? channel, long videoFrequency, long decoderMicroseconds);
    void SendLaneNumber(long laneNumber);
    void SendLaneNumber(long laneNumber, long decoderMicroseconds);
    void SendLightInfo(LightType lightType, long laneNumber);
    void SendLightInfo(LightType lightType, long laneNumber, long decoderMicroseconds);
}
