using TorteRex.Reporting.Rdlc.Exceptions;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Text;

namespace TorteRex.Reporting.Rdlc
{
    /// <summary>
    /// Renders every page of a local report to EMF streams up front, then replays one stream per
    /// printed page.
    /// </summary>
    public class ReportPrintDocument : PrintDocument
    {
        private List<Stream> _pageStreams = new List<Stream>();
        private PageSettings? _pageSettings;
        private int _currentPageNumber;

        public ReportPrintDocument(LocalReport localReport, PaperSize paperSize)
        {
            // Get the page settings for the report from the ReportDefinition
            _pageSettings = new PageSettings();
            var defaultPageSettings = localReport.GetDefaultPageSettings();

            // The chosen paper size overrides the report's own, but margins and orientation still
            // come from the report definition.
            _pageSettings.PaperSize = paperSize;
            _pageSettings.Margins = defaultPageSettings.Margins;
            _pageSettings.Landscape = defaultPageSettings.IsLandscape;

            // Rendering happens in the constructor, so page streams exist before printing begins.
            RenderAllLocalReportPages(localReport, paperSize);
        }

        protected override void Dispose(bool disposing)
        {
            // Page streams are owned here and released only on explicit disposal.
            base.Dispose(disposing);

            if (disposing)
            {
                foreach (Stream st in _pageStreams)
                    st.Dispose();

                _pageStreams.Clear();
            }
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            // Resetting here lets the same document be printed more than once.
            _currentPageNumber = 0;
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);

            // Each call consumes one stream in the order the renderer created them.
            Stream recordStream = _pageStreams[_currentPageNumber];
            _currentPageNumber++;
            // The renderer leaves the position at the end; rewinding is required before Metafile
            // reads it.
            recordStream.Position = 0;

            using (Metafile metaFile = new(recordStream))
            {
                // Graphics origin is the printable area, so shift back by the hard margins.
                var adjustedRect = new System.Drawing.Rectangle(
                    e.PageBounds.Left - (int)e.PageSettings.HardMarginX,
                    e.PageBounds.Top - (int)e.PageSettings.HardMarginY,
                    e.PageBounds.Width,
                    e.PageBounds.Height);
                e.Graphics.DrawImage(metaFile, adjustedRect);
            }
            // Printing stops after the last rendered page, so a 3-page report prints exactly 3
            // pages.
            e.HasMorePages = (_currentPageNumber < _pageStreams.Count);
        }

        protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
        {
            // A clone is handed out so the print system cannot alter the stored settings between
            // pages.
            e.PageSettings = (PageSettings)_pageSettings.Clone();
        }

        private void RenderAllLocalReportPages(LocalReport localReport, PaperSize paperSize)
        {
            string deviceInfo = CreateEMFDeviceInfo(localReport, paperSize);
            Warning[] warnings;

            // The callback fires once per page, appending a new stream each time.
            localReport.Render("IMAGE", deviceInfo, LocalReportCreateStreamCallback, out warnings);
        }

        /// <summary>
        /// The device info string defines the page range to print as well as the size of the page.
        /// A device info string is device-specific and some properties are mandatory,
        /// (for EMF these properties are considered mandatory:
        /// OutputFormat, PageWidth, PageHeight, MarginTop, MarginLeft, MarginRight, and MarginBottom),
        /// while others are optional and will assume a default value if absent.
        ///
        /// Refer to: http://msdn.microsoft.com/en-us/library/ms155281.aspx for the list of the
        /// mandatory and optional properties for each output format
        /// </summary>
        private string CreateEMFDeviceInfo(LocalReport localReport, PaperSize paperSize)
        {
            var pageSettings = localReport.GetDefaultPageSettings();

            Margins margins = pageSettings.Margins;

            // The PageWidth and the PageHeight should take the page orientation into account
            // however the Margins should not.
            int width = (pageSettings.IsLandscape ? paperSize.Height : paperSize.Width);
            int height = (pageSettings.IsLandscape ? paperSize.Width : paperSize.Height);
            string deviceInfo =
                "<DeviceInfo>" +
                    "<OutputFormat>emf</OutputFormat>" +
                string.Format(System.Globalization.CultureInfo.InvariantCulture, "<PageWidth>{0}</PageWidth>", ToInches(width)) +
                string.Format(System.Globalization.CultureInfo.InvariantCulture, "<PageHeight>{0}</PageHeight>", ToInches(height)) +
                string.Format(System.Globalization.CultureInfo.InvariantCulture, "<MarginTop>{0}</MarginTop>", ToInches(margins.Top)) +
                string.Format(System.Globalization.CultureInfo.InvariantCulture, "<MarginLeft>{0}</MarginLeft>", ToInches(margins.Left)) +
                string.Format(System.Globalization.CultureInfo.InvariantCulture, "<MarginRight>{0}</MarginRight>", ToInches(margins.Right)) +
                string.Format(System.Globalization.CultureInfo.InvariantCulture, "<MarginBottom>{0}</MarginBottom>", ToInches(margins.Bottom)) +
                "</DeviceInfo>";

            return deviceInfo;
        }

        private static string ToInches(int hundrethsOfInch)
        {
            // PaperSize and Margins are in hundredths of an inch, so 850 gives "8.5in".
            double inches = hundrethsOfInch / 100.0;
            return inches.ToString(System.Globalization.CultureInfo.InvariantCulture) + "in";
        }

        // Routine to provide to the report renderer, in order to
        // save an image for each page of the report.
        private Stream LocalReportCreateStreamCallback(string name, string extension,
           Encoding encoding, string mimeType, bool willSeek)
        {
            // Memory streams keep every page in RAM until the document is disposed.
            var stream = new MemoryStream();
            _pageStreams.Add(stream);
            return stream;
        }
    }
}
