namespace TorteRex.Reporting.Objects.Enums
{
    /// <summary>
    /// Output format for an exported report.
    /// </summary>
    public enum ExportType
    {
        PDF,
        PNG,
        Excel,
        Word,
        XLS = Excel,
        DOCX = Word
    }
}
