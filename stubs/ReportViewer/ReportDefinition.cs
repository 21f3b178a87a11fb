// Stand-in for the report processing of Microsoft.Reporting.WinForms (ReportViewer): reads an RDLC definition's data sets
// (fields and their data fields) and body items (Textbox, Tablix, Subreport), and lays the bound rows out as plain text rows.
using System.Collections;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    internal sealed class ReportDefinition
    {
        #region Fields

        private static readonly Regex _fieldExpression = new Regex(@"^=\s*(Fields|Parameters)!(\w+)\.Value\s*$");

        /// <summary> Data set name to (field name to data field name). </summary>
        private readonly Dictionary<string, Dictionary<string, string>> _dataSets = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        private readonly List<XElement> _bodyItems = new List<XElement>();

        #endregion

        #region Properties

        public double PageWidthInches { get; private set; } = 8.5;

        public double PageHeightInches { get; private set; } = 11;

        public double[] MarginsInches { get; private set; } = { 0.5, 0.5, 0.5, 0.5 };

        #endregion

        #region Methods

        /// <summary> Reads a definition; anything that is not an RDL Report with a Body is refused as ReportViewer refuses it. </summary>
        public static ReportDefinition Load(Stream stream, string name)
        {
            ArgumentNullException.ThrowIfNull(stream);

            XDocument document;
            try
            {
                document = XDocument.Load(stream);
            }
            catch (XmlException e)
            {
                throw new LocalProcessingException($"The definition of the report '{name}' is invalid.", e);
            }

            XElement report = document.Root;
            XElement body = report?.Descendants().FirstOrDefault(e => e.Name.LocalName == "Body");
            if (report == null || report.Name.LocalName != "Report" || body == null)
            {
                throw new LocalProcessingException($"The definition of the report '{name}' is invalid.");
            }

            var definition = new ReportDefinition();
            foreach (XElement dataSet in Children(Child(report, "DataSets"), "DataSet"))
            {
                definition._dataSets[(string)dataSet.Attribute("Name")] = Children(Child(dataSet, "Fields"), "Field")
                    .ToDictionary(f => (string)f.Attribute("Name"), f => Child(f, "DataField")?.Value ?? (string)f.Attribute("Name"), StringComparer.OrdinalIgnoreCase);
            }

            definition._bodyItems.AddRange(Child(body, "ReportItems")?.Elements() ?? Enumerable.Empty<XElement>());

            XElement page = report.Descendants().FirstOrDefault(e => e.Name.LocalName == "Page");
            definition.PageWidthInches = Inches(Child(page, "PageWidth"), definition.PageWidthInches);
            definition.PageHeightInches = Inches(Child(page, "PageHeight"), definition.PageHeightInches);
            definition.MarginsInches = new[] { "LeftMargin", "RightMargin", "TopMargin", "BottomMargin" }
                .Select((m, i) => Inches(Child(page, m), definition.MarginsInches[i])).ToArray();

            return definition;
        }

        /// <summary>
        /// Lays the report out as rows of cells: each Textbox gives one row, each Tablix its header rows and one row per
        /// bound record, each Subreport the rows of the subreport fed by the SubreportProcessing handler.
        /// </summary>
        public List<string[]> Layout(IList<ReportDataSource> dataSources, IReadOnlyDictionary<string, string> parameters,
            Func<string, (ReportDefinition Definition, IList<ReportDataSource> DataSources)> processSubreport)
        {
            var rows = new List<string[]>();
            foreach (XElement item in this._bodyItems)
            {
                switch (item.Name.LocalName)
                {
                    case "Textbox":
                        rows.Add(new[] { Evaluate(TextOf(item), null, null, parameters) });
                        break;
                    case "Tablix":
                        this.LayoutTablix(item, dataSources, parameters, rows);
                        break;
                    case "Subreport":
                        string reportName = Child(item, "ReportName")?.Value;
                        var subreport = processSubreport(reportName);
                        if (subreport.Definition == null)
                        {
                            rows.Add(new[] { "Error: Subreport could not be shown." });
                        }
                        else
                        {
                            rows.AddRange(subreport.Definition.Layout(subreport.DataSources, parameters, processSubreport));
                        }
                        break;
                }
            }

            return rows;
        }

        private void LayoutTablix(XElement tablix, IList<ReportDataSource> dataSources, IReadOnlyDictionary<string, string> parameters, List<string[]> rows)
        {
            string dataSetName = Child(tablix, "DataSetName")?.Value;
            if (dataSetName == null || !this._dataSets.TryGetValue(dataSetName, out Dictionary<string, string> fields))
            {
                throw new LocalProcessingException($"The tablix '{(string)tablix.Attribute("Name")}' refers to the data set '{dataSetName}', which the report does not define.");
            }

            ReportDataSource dataSource = dataSources.FirstOrDefault(d => string.Equals(d.Name, dataSetName, StringComparison.OrdinalIgnoreCase));
            if (dataSource == null)
            {
                throw new LocalProcessingException($"A data source instance has not been supplied for the data source '{dataSetName}'.");
            }

            List<object> records = Records(dataSource.Value);
            foreach (XElement tablixRow in Children(Child(Child(tablix, "TablixBody"), "TablixRows"), "TablixRow"))
            {
                string[] cells = tablixRow.Descendants().Where(e => e.Name.LocalName == "Textbox").Select(TextOf).ToArray();
                if (!cells.Any(c => c.Contains("Fields!")))
                {
                    rows.Add(cells.Select(c => Evaluate(c, null, null, parameters)).ToArray());
                    continue;
                }

                foreach (object record in records)
                {
                    rows.Add(cells.Select(c => Evaluate(c, record, fields, parameters)).ToArray());
                }
            }
        }

        private static string Evaluate(string expression, object record, Dictionary<string, string> fields, IReadOnlyDictionary<string, string> parameters)
        {
            Match match = _fieldExpression.Match(expression);
            if (!match.Success)
            {
                return expression;
            }

            string name = match.Groups[2].Value;
            if (match.Groups[1].Value == "Parameters")
            {
                return parameters.TryGetValue(name, out string value) ? value : string.Empty;
            }

            if (record == null || fields == null || !fields.TryGetValue(name, out string dataField))
            {
                return "#Error";
            }

            if (record is DataRow dataRow)
            {
                return dataRow.Table.Columns.Contains(dataField) ? Format(dataRow[dataField]) : "#Error";
            }

            PropertyInfo property = record.GetType().GetProperty(dataField, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            return property == null ? "#Error" : Format(property.GetValue(record));
        }

        private static string Format(object value)
        {
            switch (value)
            {
                case null:
                case DBNull:
                    return string.Empty;
                case byte[]:
                    return "[image]";
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.CurrentCulture);
                default:
                    return value.ToString();
            }
        }

        private static List<object> Records(object value)
        {
            switch (value)
            {
                case null:
                    return new List<object>();
                case DataTable table:
                    return table.Rows.Cast<object>().ToList();
                case string:
                    return new List<object> { value };
                case IEnumerable enumerable:
                    return enumerable.Cast<object>().ToList();
                default:
                    return new List<object> { value };
            }
        }

        private static string TextOf(XElement textbox)
        {
            return string.Concat(textbox.Descendants().Where(e => e.Name.LocalName == "Value").Select(v => v.Value));
        }

        private static double Inches(XElement size, double fallback)
        {
            return size == null ? fallback : Size.ToInches(size.Value, fallback);
        }

        private static XElement Child(XElement parent, string localName)
        {
            return parent?.Elements().FirstOrDefault(e => e.Name.LocalName == localName);
        }

        private static IEnumerable<XElement> Children(XElement parent, string localName)
        {
            return parent?.Elements().Where(e => e.Name.LocalName == localName) ?? Enumerable.Empty<XElement>();
        }

        #endregion
    }

    /// <summary> RDL sizes ("8.5in", "21cm", "10mm", "72pt") in inches. </summary>
    internal static class Size
    {
        public static double ToInches(string size, double fallback)
        {
            Match match = Regex.Match(size ?? string.Empty, @"^\s*([0-9.]+)\s*(in|cm|mm|pt|pc)\s*$");
            if (!match.Success || !double.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
            {
                return fallback;
            }

            switch (match.Groups[2].Value)
            {
                case "cm":
                    return number / 2.54;
                case "mm":
                    return number / 25.4;
                case "pt":
                    return number / 72;
                case "pc":
                    return number / 6;
                default:
                    return number;
            }
        }
    }
}
