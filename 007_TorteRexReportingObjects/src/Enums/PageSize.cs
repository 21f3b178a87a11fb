namespace TorteRex.Reporting.Objects.Enums
{
    /// <summary>
    /// Paper layouts available to reports.
    /// </summary>
    public enum PageSize
    {
        Letter,
        Legal,
        A4,
        Receipt,
        Label
    }
}
