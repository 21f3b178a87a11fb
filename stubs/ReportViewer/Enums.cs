// Stand-in for the enums of Microsoft.Reporting.WinForms (ReportViewer) that TorteRex sets: DisplayMode, ProcessingMode, ZoomMode.
namespace Microsoft.Reporting.WinForms
{
    public enum DisplayMode
    {
        Normal,
        PrintLayout
    }

    public enum ProcessingMode
    {
        Local,
        Remote
    }

    public enum ZoomMode
    {
        FullPage,
        PageWidth,
        Percent
    }
}
