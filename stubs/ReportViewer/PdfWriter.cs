// Part of the ReportViewer stand-in (Microsoft.Reporting.WinForms): writes the "PDF" rendering, a minimal valid PDF 1.4
// with one page of Courier text lines (WinAnsi, uncompressed) for each laid-out page.
using System.Globalization;
using System.Text;

namespace Microsoft.Reporting.WinForms
{
    internal static class PdfWriter
    {
        public static byte[] Write(List<List<string>> pages, double widthPoints, double heightPoints, double fontSize, double lineHeight)
        {
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                null,
                "<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>"
            };

            var pageReferences = new List<string>();
            foreach (List<string> page in pages)
            {
                var content = new StringBuilder();
                // Each line is drawn as plain Courier text at a fixed leading from the top-left
                // margin, with no wrapping or clipping, unlike ReportViewer, whose PDF reproduces
                // the report's layout and fonts.
                content.Append(string.Format(CultureInfo.InvariantCulture, "BT /F1 {0} Tf {1} TL 36 {2} Td\n", fontSize, lineHeight, heightPoints - 36 - fontSize));
                foreach (string line in page)
                {
                    content.Append('(').Append(Escape(line)).Append(") Tj T*\n");
                }

                content.Append("ET");
                string stream = content.ToString();

                objects.Add($"<< /Length {Encoding.Latin1.GetByteCount(stream)} >>\nstream\n{stream}\nendstream");
                int contentNumber = objects.Count;
                objects.Add(string.Format(CultureInfo.InvariantCulture, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0:0.##} {1:0.##}] /Resources << /Font << /F1 3 0 R >> >> /Contents {2} 0 R >>", widthPoints, heightPoints, contentNumber));
                pageReferences.Add($"{objects.Count} 0 R");
            }

            objects[1] = $"<< /Type /Pages /Kids [{string.Join(" ", pageReferences)}] /Count {pageReferences.Count} >>";

            var pdf = new MemoryStream();
            var offsets = new List<long>();
            Append(pdf, "%PDF-1.4\n");
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                Append(pdf, $"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }

            long xref = pdf.Length;
            var trailer = new StringBuilder($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            foreach (long offset in offsets)
            {
                trailer.Append(offset.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            }

            trailer.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            Append(pdf, trailer.ToString());
            return pdf.ToArray();
        }

        /// <summary> Escapes the string delimiters; characters outside Latin-1 become '?', control characters a space. </summary>
        private static string Escape(string text)
        {
            var escaped = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '(' || c == ')' || c == '\\')
                {
                    escaped.Append('\\').Append(c);
                }
                else
                {
                    escaped.Append(c < 32 ? ' ' : c > 255 ? '?' : c);
                }
            }

            return escaped.ToString();
        }

        private static void Append(Stream stream, string text)
        {
            byte[] bytes = Encoding.Latin1.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
