// Stand-in for Microsoft.Reporting.WinForms ReportDataSource, ReportDataSourceCollection, ReportParameter, Warning,
// LocalProcessingException and the subreport event types, with the members TorteRex calls.
using System.Collections.ObjectModel;

namespace Microsoft.Reporting.WinForms
{
    /// <summary> A named set of rows (an IEnumerable of objects or a DataTable) bound to the report's data set of that name. </summary>
    public class ReportDataSource
    {
        public string Name { get; set; }

        public object Value { get; set; }

        public ReportDataSource(string name, object dataSourceValue)
        {
            this.Name = name;
            this.Value = dataSourceValue;
        }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    public class ReportParameter
    {
        public string Name { get; set; }

        public List<string> Values { get; } = new List<string>();

        public ReportParameter(string name, string value)
        {
            this.Name = name;
            this.Values.Add(value);
        }
    }

    public sealed class Warning
    {
        public string Message { get; }

        public Warning(string message)
        {
            this.Message = message;
        }
    }

    public class LocalProcessingException : Exception
    {
        public LocalProcessingException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    public delegate void SubreportProcessingEventHandler(object sender, SubreportProcessingEventArgs e);

    public class SubreportProcessingEventArgs : EventArgs
    {
        public string ReportPath { get; }

        public ReportDataSourceCollection DataSources { get; } = new ReportDataSourceCollection();

        public SubreportProcessingEventArgs(string reportPath)
        {
            this.ReportPath = reportPath;
        }
    }

    /// <summary> Asks the caller for a stream for one rendered page (IMAGE format). </summary>
    public delegate Stream CreateStreamCallback(string name, string extension, System.Text.Encoding encoding, string mimeType, bool willSeek);
}
