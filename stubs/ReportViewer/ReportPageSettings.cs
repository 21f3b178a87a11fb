// Stand-in for Microsoft.Reporting.WinForms.ReportPageSettings and LocalReport.GetDefaultPageSettings: the page size,
// margins and orientation the report definition gives (GDI+ printing types, so Windows only).
#if WINDOWS
using System.Drawing.Printing;

namespace Microsoft.Reporting.WinForms
{
    public sealed class ReportPageSettings
    {
        public PaperSize PaperSize { get; }

        public Margins Margins { get; }

        public bool IsLandscape { get; }

        internal ReportPageSettings(PaperSize paperSize, Margins margins, bool isLandscape)
        {
            this.PaperSize = paperSize;
            this.Margins = margins;
            this.IsLandscape = isLandscape;
        }
    }

    public partial class LocalReport
    {
        public ReportPageSettings GetDefaultPageSettings()
        {
            ReportDefinition definition = this._definition ?? throw new LocalProcessingException("The report definition for report 'Main Report' has not been specified.");
            int Hundredths(double inches) => (int)Math.Round(inches * 100);
            double[] m = definition.MarginsInches;
            bool isLandscape = definition.PageWidthInches > definition.PageHeightInches;
            var paperSize = new PaperSize("Custom", Hundredths(Math.Min(definition.PageWidthInches, definition.PageHeightInches)), Hundredths(Math.Max(definition.PageWidthInches, definition.PageHeightInches)));
            return new ReportPageSettings(paperSize, new Margins(Hundredths(m[0]), Hundredths(m[1]), Hundredths(m[2]), Hundredths(m[3])), isLandscape);
        }
    }
}
#endif
