/*
 * Page sizes numbered from 0, so Letter is the default and Custom41H_x_300L is 11.
 */
namespace TorteRex.Reporting.Objects.Enums
{
    public enum PageSize
    {
        Letter,
        Legal,
        A4,
        Receipt,
        Label,
        Small,
        Medium,
        Large,
        LETTER_LANDSCAPE,
        Receipt_80_Millimeter,
        ThreeInchReceipt,
        Custom41H_x_300L
    }
}
