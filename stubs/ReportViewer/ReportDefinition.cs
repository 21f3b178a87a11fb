// Stand-in for the report processing of Microsoft.Reporting.WinForms (ReportViewer): reads an RDLC definition's data sets
// (fields and their data fields), declared parameters, page header textboxes and body items (Textbox, Tablix, Subreport),
// and lays the bound rows out as plain text rows.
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

        private readonly List<XElement> _headerItems = new List<XElement>();

        private readonly HashSet<string> _parameterNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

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
            definition._parameterNames.UnionWith(Children(Child(report, "ReportParameters"), "ReportParameter").Select(p => (string)p.Attribute("Name")));

            XElement page = report.Descendants().FirstOrDefault(e => e.Name.LocalName == "Page");
            // Only the Textbox items of the page header are read, so other items placed there give
            // no output, unlike ReportViewer, which renders them.
            definition._headerItems.AddRange(Children(Child(Child(page, "PageHeader"), "ReportItems"), "Textbox"));
            definition.PageWidthInches = Inches(Child(page, "PageWidth"), definition.PageWidthInches);
            definition.PageHeightInches = Inches(Child(page, "PageHeight"), definition.PageHeightInches);
            definition.MarginsInches = new[] { "LeftMargin", "RightMargin", "TopMargin", "BottomMargin" }
                .Select((m, i) => Inches(Child(page, m), definition.MarginsInches[i])).ToArray();

            return definition;
        }

        /// <summary> Refuses a parameter the definition does not declare, as ReportViewer does. </summary>
        public void CheckParameter(string name)
        {
            if (!this._parameterNames.Contains(name))
            {
                throw new LocalProcessingException($"An attempt was made to set a report parameter '{name}' that is not defined in this report.");
            }
        }

        /// <summary> The page header: one row a Textbox, its parameters filled in (a subreport's page header is not shown). </summary>
        public List<string[]> LayoutHeader(IReadOnlyDictionary<string, string> parameters)
        {
            return this._headerItems.Select(t => new[] { Text(t, null, null, parameters) }).ToList();
        }

        /// <summary>
        /// Lays the report out as rows of cells: each Textbox gives one row, each Tablix its header rows and its detail rows
        /// once a record (or a group), each Subreport the rows of the subreport fed by the SubreportProcessing handler.
        /// </summary>
        public List<string[]> Layout(IList<ReportDataSource> dataSources, IReadOnlyDictionary<string, string> parameters,
            Func<string, (ReportDefinition Definition, IList<ReportDataSource> DataSources)> processSubreport)
        {
            var rows = new List<string[]>();
            foreach (XElement item in this._bodyItems)
            {
                // Body items of any other kind, such as Image, Rectangle, Line or Chart, are
                // passed over with no output, unlike ReportViewer, which renders them.
                switch (item.Name.LocalName)
                {
                    case "Textbox":
                        rows.Add(new[] { Text(item, null, null, parameters) });
                        break;
                    case "Tablix":
                        this.LayoutTablix(item, dataSources, parameters, processSubreport, rows);
                        break;
                    case "Subreport":
                        LayoutSubreport(item, null, null, parameters, processSubreport, rows);
                        break;
                }
            }

            return rows;
        }

        /// <summary>
        /// A subreport gets only the parameters its Subreport element passes (evaluated on the row it stands in); the
        /// SubreportProcessing handler is raised for each instance and fills its data sources.
        /// </summary>
        private static void LayoutSubreport(XElement subreport, object record, Dictionary<string, string> fields, IReadOnlyDictionary<string, string> parameters,
            Func<string, (ReportDefinition Definition, IList<ReportDataSource> DataSources)> processSubreport, List<string[]> rows)
        {
            Dictionary<string, string> subreportParameters = Children(Child(subreport, "Parameters"), "Parameter")
                .ToDictionary(p => (string)p.Attribute("Name"), p => Evaluate(Child(p, "Value")?.Value ?? string.Empty, record, fields, parameters), StringComparer.OrdinalIgnoreCase);
            var processed = processSubreport(Child(subreport, "ReportName")?.Value);
            if (processed.Definition == null)
            {
                rows.Add(new[] { "Error: Subreport could not be shown." });
            }
            else
            {
                rows.AddRange(processed.Definition.Layout(processed.DataSources, subreportParameters, processSubreport));
            }
        }

        private void LayoutTablix(XElement tablix, IList<ReportDataSource> dataSources, IReadOnlyDictionary<string, string> parameters,
            Func<string, (ReportDefinition Definition, IList<ReportDataSource> DataSources)> processSubreport, List<string[]> rows)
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

            // The tablix's filters (Equal only) keep the records whose expression equals the value; a group with group
            // expressions gives one instance (its first record) a distinct value, in the order they come.
            List<object> records = Records(dataSource.Value);
            foreach (XElement filter in Children(Child(tablix, "Filters"), "Filter"))
            {
                if (Child(filter, "Operator")?.Value != "Equal")
                {
                    throw new LocalProcessingException($"The tablix '{(string)tablix.Attribute("Name")}' has a filter operator the stand-in does not know.");
                }

                string expression = Child(filter, "FilterExpression")?.Value ?? string.Empty;
                string value = Child(Child(filter, "FilterValues"), "FilterValue")?.Value ?? string.Empty;
                records = records.Where(r => Evaluate(expression, r, fields, parameters) == Evaluate(value, r, fields, parameters)).ToList();
            }

            List<string> groupExpressions = Child(tablix, "TablixRowHierarchy")?.Descendants().Where(e => e.Name.LocalName == "GroupExpression").Select(e => e.Value).ToList() ?? new List<string>();
            if (groupExpressions.Count > 0)
            {
                records = records.GroupBy(r => string.Join("\u0001", groupExpressions.Select(g => Evaluate(g, r, fields, parameters)))).Select(g => g.First()).ToList();
            }

            // The rows that read fields are the detail rows: laid out in turn for each record, after the header rows.
            List<XElement> tablixRows = Children(Child(Child(tablix, "TablixBody"), "TablixRows"), "TablixRow").ToList();
            // Detail rows are picked by whether a value mentions Fields!, not by the tablix row
            // hierarchy that ReportViewer follows. As a result, every row from the first to the
            // last such row repeats for each record, including rows in between that read no field.
            Func<XElement, bool> isDetail = r => r.Descendants().Any(e => e.Name.LocalName == "Value" && e.Value.Contains("Fields!"));
            int first = tablixRows.FindIndex(r => isDetail(r));
            int last = tablixRows.FindLastIndex(r => isDetail(r));
            foreach (XElement tablixRow in first < 0 ? tablixRows : tablixRows.Take(first))
            {
                LayoutTablixRow(tablixRow, null, null, parameters, processSubreport, rows);
            }

            if (first < 0)
            {
                return;
            }

            foreach (object record in records)
            {
                foreach (XElement tablixRow in tablixRows.GetRange(first, last - first + 1))
                {
                    LayoutTablixRow(tablixRow, record, fields, parameters, processSubreport, rows);
                }
            }

            foreach (XElement tablixRow in tablixRows.Skip(last + 1))
            {
                LayoutTablixRow(tablixRow, null, null, parameters, processSubreport, rows);
            }
        }

        /// <summary> A row of textbox cells, or the rows of the subreport that stands in the row's cell. </summary>
        private static void LayoutTablixRow(XElement tablixRow, object record, Dictionary<string, string> fields, IReadOnlyDictionary<string, string> parameters,
            Func<string, (ReportDefinition Definition, IList<ReportDataSource> DataSources)> processSubreport, List<string[]> rows)
        {
            XElement subreport = tablixRow.Descendants().FirstOrDefault(e => e.Name.LocalName == "Subreport");
            if (subreport != null)
            {
                LayoutSubreport(subreport, record, fields, parameters, processSubreport, rows);
                return;
            }

            rows.Add(tablixRow.Descendants().Where(e => e.Name.LocalName == "Textbox").Select(t => Text(t, record, fields, parameters)).ToArray());
        }

        private static string Evaluate(string expression, object record, Dictionary<string, string> fields, IReadOnlyDictionary<string, string> parameters)
        {
            Match match = _fieldExpression.Match(expression);
            if (!match.Success)
            {
                // Only an expression that is exactly one =Fields!Name.Value or
                // =Parameters!Name.Value is evaluated. Any other expression, such as a
                // concatenation or a function call, comes back as its literal text, unlike
                // ReportViewer, which computes it.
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

        /// <summary> A textbox's text: each text run's value evaluated on its own. </summary>
        private static string Text(XElement textbox, object record, Dictionary<string, string> fields, IReadOnlyDictionary<string, string> parameters)
        {
            return string.Concat(textbox.Descendants().Where(e => e.Name.LocalName == "Value").Select(v => Evaluate(v.Value, record, fields, parameters)));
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
