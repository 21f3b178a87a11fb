// Stand-in for Microsoft.Reporting.WinForms.LocalReport (ReportViewer's local processing), with the members TorteRex calls.
// It binds the data sources to the definition's data sets and renders the rows as plain pages:
// "PDF" a PDF of text pages, "Word" RTF text, "Excel" tab-separated rows, "IMAGE" one PNG or EMF per page (GDI+, Windows only).
// Report parameters must be declared by the definition (as ReportViewer refuses others) and are shown where it names them
// (=Parameters!X.Value); the page header's textboxes head every page.
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Reporting.WinForms
{
    public partial class LocalReport : IDisposable
    {
        #region Fields

        private const double FONT_SIZE = 8;
        private const double LINE_HEIGHT = 10;
        private const double CHAR_WIDTH = FONT_SIZE * 0.6;

        private ReportDefinition _definition;
        private readonly Dictionary<string, ReportDefinition> _subreportDefinitions = new Dictionary<string, ReportDefinition>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        #endregion

        #region Properties

        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();

        public event SubreportProcessingEventHandler SubreportProcessing;

        #endregion

        #region Methods

        public void LoadReportDefinition(Stream report)
        {
            this._definition = ReportDefinition.Load(report, "Main Report");
        }

        public void LoadSubreportDefinition(string reportName, Stream report)
        {
            this._subreportDefinitions[reportName] = ReportDefinition.Load(report, reportName);
        }

        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (ReportParameter parameter in parameters)
            {
                (this._definition ?? throw new LocalProcessingException("The report definition for report 'Main Report' has not been specified.")).CheckParameter(parameter.Name);
                this._parameters[parameter.Name] = string.Join(", ", parameter.Values);
            }
        }

        /// <summary> The stand-in runs in the caller's domain, so there is no sandbox to release. </summary>
        public void ReleaseSandboxAppDomain()
        {
        }

        public void Dispose()
        {
            this._definition = null;
            this._subreportDefinitions.Clear();
            this.DataSources.Clear();
        }

        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension, out string[] streams, out Warning[] warnings)
        {
            streams = Array.Empty<string>();
            warnings = Array.Empty<Warning>();
            encoding = null;

            switch (format?.ToUpperInvariant())
            {
                case "PDF":
                    mimeType = "application/pdf";
                    fileNameExtension = "pdf";
                    var (widthInches, heightInches) = this.PageSize(deviceInfo);
                    return PdfWriter.Write(this.Paginate(deviceInfo), widthInches * 72, heightInches * 72, FONT_SIZE, LINE_HEIGHT);
                case "WORD":
                    mimeType = "application/rtf";
                    fileNameExtension = "doc";
                    return Encoding.ASCII.GetBytes(RtfText(this.Paginate(deviceInfo)));
                case "EXCEL":
                    mimeType = "text/tab-separated-values";
                    fileNameExtension = "xls";
                    return Encoding.UTF8.GetBytes(string.Concat(this.LayoutHeader().Concat(this.LayoutRows()).Select(r => string.Join("\t", r) + "\r\n")));
                default:
                    throw new ArgumentOutOfRangeException(nameof(format), format, "The rendering extension is not known.");
            }
        }

        /// <summary> Renders one image a page, each into a stream the callback gives (streams named "page_N"). </summary>
        public void Render(string format, string deviceInfo, CreateStreamCallback createStream, out Warning[] warnings)
        {
            warnings = Array.Empty<Warning>();
            if (!string.Equals(format, "IMAGE", StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentOutOfRangeException(nameof(format), format, "Only the IMAGE rendering extension writes page streams.");
            }

#if !WINDOWS
            throw new LocalProcessingException("The IMAGE rendering extension needs GDI+, which only Windows has.");
#else
            List<List<string>> pages = this.Paginate(deviceInfo);
            var (widthInches, heightInches) = this.PageSize(deviceInfo);
            string outputFormat = ImageOutputFormat(deviceInfo);
            for (int i = 0; i < pages.Count; i++)
            {
                Stream stream = createStream($"page_{i + 1}", outputFormat.ToLowerInvariant(), null, outputFormat == "EMF" ? "image/x-emf" : "image/png", false);
                PageImage.Write(stream, pages[i], widthInches, heightInches, outputFormat, FONT_SIZE, LINE_HEIGHT);
                stream.Flush();
            }
#endif
        }

        internal List<string[]> LayoutHeader()
        {
            return this._definition?.LayoutHeader(this._parameters) ?? new List<string[]>();
        }

        internal List<string[]> LayoutRows()
        {
            if (this._definition == null)
            {
                throw new LocalProcessingException("The report definition for report 'Main Report' has not been specified.");
            }

            return this._definition.Layout(this.DataSources, this._parameters, this.ProcessSubreport);
        }

        /// <summary> Joins each row's cells with " | ", wraps at the page's width and cuts the lines into pages, each headed by the page header. </summary>
        internal List<List<string>> Paginate(string deviceInfo)
        {
            var (widthInches, heightInches) = this.PageSize(deviceInfo);
            double[] margins = this._definition?.MarginsInches ?? new[] { 0.5, 0.5, 0.5, 0.5 };
            int charactersPerLine = Math.Max(10, (int)(((widthInches - margins[0] - margins[1]) * 72) / CHAR_WIDTH));
            int linesPerPage = Math.Max(1, (int)(((heightInches - margins[2] - margins[3]) * 72) / LINE_HEIGHT));

            List<string> lines = Lines(this.LayoutRows(), charactersPerLine);
            List<string> header = Lines(this.LayoutHeader(), charactersPerLine);
            var pages = lines.Chunk(Math.Max(1, linesPerPage - header.Count)).Select(p => header.Concat(p).ToList()).ToList();
            return pages.Count == 0 ? new List<List<string>> { header } : pages;
        }

        private static List<string> Lines(List<string[]> rows, int charactersPerLine)
        {
            var lines = new List<string>();
            foreach (string[] row in rows)
            {
                string line = string.Join(" | ", row);
                while (line.Length > charactersPerLine)
                {
                    // Breaks at the last space that keeps at least half a line, else mid-word.
                    int cut = line.LastIndexOf(' ', charactersPerLine - 1);
                    cut = cut > charactersPerLine / 2 ? cut : charactersPerLine;
                    lines.Add(line.Substring(0, cut));
                    line = "  " + line.Substring(cut).TrimStart();
                }

                lines.Add(line);
            }

            return lines;
        }

        private (ReportDefinition, IList<ReportDataSource>) ProcessSubreport(string reportName)
        {
            if (reportName == null || !this._subreportDefinitions.TryGetValue(reportName, out ReportDefinition definition))
            {
                return (null, null);
            }

            var e = new SubreportProcessingEventArgs(reportName);
            this.SubreportProcessing?.Invoke(this, e);
            return (definition, e.DataSources);
        }

        /// <summary> The page size from the device info (PageWidth, PageHeight), else from the definition. </summary>
        private (double, double) PageSize(string deviceInfo)
        {
            double width = this._definition?.PageWidthInches ?? 8.5;
            double height = this._definition?.PageHeightInches ?? 11;
            return (Size.ToInches(DeviceInfoValue(deviceInfo, "PageWidth"), width), Size.ToInches(DeviceInfoValue(deviceInfo, "PageHeight"), height));
        }

        private static string ImageOutputFormat(string deviceInfo)
        {
            return string.Equals(DeviceInfoValue(deviceInfo, "OutputFormat"), "emf", StringComparison.OrdinalIgnoreCase) ? "EMF" : "PNG";
        }

        private static string DeviceInfoValue(string deviceInfo, string name)
        {
            Match match = Regex.Match(deviceInfo ?? string.Empty, $"<{name}>([^<]*)</{name}>", RegexOptions.IgnoreCase);
            return match.Success ? match.Groups[1].Value : null;
        }

        private static string RtfText(List<List<string>> pages)
        {
            var rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0\fmodern Courier New;}}\f0\fs16 ");
            for (int i = 0; i < pages.Count; i++)
            {
                if (i > 0)
                {
                    rtf.Append(@"\page ");
                }

                foreach (string line in pages[i])
                {
                    foreach (char c in line)
                    {
                        rtf.Append(c == '\\' || c == '{' || c == '}' ? "\\" + c : c > 127 ? $"\\u{(short)c}?" : c.ToString());
                    }

                    rtf.Append(@"\par ");
                }
            }

            return rtf.Append('}').ToString();
        }

        #endregion
    }
}
