/*
 * Export formats 0 to 3; every other name is an alias of one of them, so DOCX, WORD and
 * WORDOPENXML all equal Word.
 */
namespace TorteRex.Reporting.Objects.Enums
{
    public enum ExportType
    {
        PDF,
        PNG,
        Excel,
        Word,
        Pdf = PDF,
        Png = PNG,
        DOCX = Word,
        XLS = Excel,
        WORD = Word,
        EXCEL = Excel,
        WORDOPENXML = Word,
        EXCELOPENXML = Excel
    }
}
