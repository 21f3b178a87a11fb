/*
 * Selects what a passing record range is chosen by: decoder time, PC time or passing number.
 */
namespace TorteRex.ScoringEngine.ViewModel.Enums
{
    public enum DecoderPassingRecordRangeSelectionType
    {
        DecoderRawDateTime,
        DecoderAdjustedDateTime,
        PCDateTime,
        PassingNumber
    }
}
