/*
 * Driver name order: FirstLast is 0 and so the default, and LastFirst is 1.
 */
namespace TorteRex.Reporting.Objects.Enums
{
    public enum DriverSortType
    {
        FirstLast,
        LastFirst
    }
}
