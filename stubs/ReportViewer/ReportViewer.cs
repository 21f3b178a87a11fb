// Stand-in for the Microsoft.Reporting.WinForms.ReportViewer control, with the members TorteRex calls. On Windows it is a
// WinForms control that shows the report's pages as text; elsewhere (tests) it keeps only the settings and the LocalReport.
#if WINDOWS
using System.Drawing.Printing;
using System.Windows.Forms;
#endif

namespace Microsoft.Reporting.WinForms
{
    public class ReportViewer
#if WINDOWS
        : UserControl
#endif
    {
        #region Fields

#if WINDOWS
        private readonly TextBox _pages = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Font = new System.Drawing.Font("Courier New", 9f) };

        private PageSettings _pageSettings;
#endif

        #endregion

        #region Properties

        public LocalReport LocalReport { get; } = new LocalReport();

        public DisplayMode DisplayMode { get; private set; }

        public ProcessingMode ProcessingMode { get; set; }

        public ZoomMode ZoomMode { get; set; }

        public bool ShowExportButton { get; set; } = true;

#if !WINDOWS
        public bool Visible { get; set; }
#endif

        #endregion

        #region Constructors

        public ReportViewer()
        {
#if WINDOWS
            this.Controls.Add(this._pages);
#endif
        }

        #endregion

        #region Methods

        public void SetDisplayMode(DisplayMode mode)
        {
            this.DisplayMode = mode;
        }

        /// <summary> Processes the LocalReport and shows its pages, or the processing error in their place. </summary>
        public void RefreshReport()
        {
            string text;
            try
            {
                var pageSize = this.PageSizeDeviceInfo();
                text = string.Join("\r\n\f\r\n", this.LocalReport.Paginate(pageSize).Select(p => string.Join("\r\n", p)));
            }
            catch (LocalProcessingException e)
            {
                text = "An error occurred during local report processing.\r\n" + e.Message;
            }
#if WINDOWS
            this._pages.Text = text;
#endif
        }

        public void ResetPageSettings()
        {
#if WINDOWS
            this._pageSettings = null;
#endif
        }

        public void Clear()
        {
            this.LocalReport.Dispose();
#if WINDOWS
            this._pages.Text = string.Empty;
#endif
        }

#if WINDOWS
        public PageSettings GetPageSettings()
        {
            return this._pageSettings ?? new PageSettings();
        }

        public void SetPageSettings(PageSettings pageSettings)
        {
            this._pageSettings = pageSettings;
        }

        private string PageSizeDeviceInfo()
        {
            if (this._pageSettings?.PaperSize == null)
            {
                return null;
            }

            bool landscape = this._pageSettings.Landscape;
            int width = landscape ? this._pageSettings.PaperSize.Height : this._pageSettings.PaperSize.Width;
            int height = landscape ? this._pageSettings.PaperSize.Width : this._pageSettings.PaperSize.Height;
            return FormattableString.Invariant($"<DeviceInfo><PageWidth>{width / 100.0}in</PageWidth><PageHeight>{height / 100.0}in</PageHeight></DeviceInfo>");
        }
#else
        private string PageSizeDeviceInfo()
        {
            return null;
        }
#endif

        #endregion
    }
}
