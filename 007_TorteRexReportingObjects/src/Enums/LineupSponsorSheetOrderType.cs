/*
 * Sponsor sheet row orders numbered 0 to 4, with NumberOrder as the default.
 */
namespace TorteRex.Reporting.Objects.Enums
{
    public enum LineupSponsorSheetOrderType
    {
        NumberOrder,
        RaceOrder,
        None,
        OrderNumber,
        Position
    }
}
