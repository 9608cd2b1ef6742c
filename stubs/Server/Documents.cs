// Stands in for the supplier's and the portal's document printing: one-page PDFs (receipts,
// payment receipts, reports) and XLSX reports, written by hand from the stored data.
using System.IO.Compression;
using System.Security;
using System.Text;

namespace Seltevo.Server
{
    public static class Documents
    {
        /// <summary>
        /// A one-page A4 PDF with a title and lines of text, in Courier with Cyrillic letters
        /// given by glyph name through the font's encoding.
        /// </summary>
        public static byte[] Pdf(string title, IEnumerable<string> lines)
        {
            var text = new StringBuilder($"BT /F1 14 Tf 40 790 Td ({Escape(title)}) Tj /F1 9 Tf 0 -26 Td");
            foreach (var line in lines)
                text.Append($" ({Escape(line)}) Tj 0 -15 Td");
            text.Append(" ET");
            var glyphs = Enumerable.Range(10017, 33).Where(n => n != 10023).Concat(Enumerable.Range(10065, 33).Where(n => n != 10071));
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Courier /FirstChar 32 /LastChar 255 " +
                    $"/Widths [{string.Join(" ", Enumerable.Repeat(600, 224))}] /Encoding << /Type /Encoding /BaseEncoding /WinAnsiEncoding " +
                    $"/Differences [168 /afii10023 184 /afii10071 192 {string.Join(" ", glyphs.Select(n => "/afii" + n))}] >> >>",
                $"<< /Length {text.Length} >>\nstream\n{text}\nendstream"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets)
                pdf.Append($"{offset:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.Latin1.GetBytes(pdf.ToString());
        }

        /// <summary>
        /// PDF string text: one byte a character, Cyrillic at the Windows-1251 places.
        /// </summary>
        static string Escape(string value)
        {
            var text = new StringBuilder();
            foreach (var c in value)
            {
                var code = c switch
                {
                    >= 'А' and <= 'Я' => 0xC0 + c - 'А',
                    >= 'а' and <= 'я' => 0xE0 + c - 'а',
                    'Ё' => 0xA8,
                    'ё' => 0xB8,
                    '«' or '»' or '·' => c,
                    '№' => 'N',
                    < (char)128 => c,
                    _ => '?'
                };
                if (code is '(' or ')' or '\\')
                    text.Append('\\');
                text.Append((char)code);
            }
            return text.ToString();
        }

        /// <summary>
        /// A one-sheet workbook of text cells.
        /// </summary>
        public static byte[] Xlsx(IEnumerable<string[]> rows)
        {
            const string ns = "http://schemas.openxmlformats.org/";
            var sheet = string.Concat(rows.Select(r => "<row>" + string.Concat(r.Select(c => $"<c t=\"inlineStr\"><is><t>{SecurityElement.Escape(c)}</t></is></c>")) + "</row>"));
            var parts = new Dictionary<string, string>
            {
                ["[Content_Types].xml"] = $"<Types xmlns=\"{ns}package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>" +
                    "<Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>" +
                    "<Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>",
                ["_rels/.rels"] = $"<Relationships xmlns=\"{ns}package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"{ns}officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>",
                ["xl/workbook.xml"] = $"<workbook xmlns=\"{ns}spreadsheetml/2006/main\" xmlns:r=\"{ns}officeDocument/2006/relationships\"><sheets><sheet name=\"Отчет\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>",
                ["xl/_rels/workbook.xml.rels"] = $"<Relationships xmlns=\"{ns}package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"{ns}officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>",
                ["xl/worksheets/sheet1.xml"] = $"<worksheet xmlns=\"{ns}spreadsheetml/2006/main\"><sheetData>{sheet}</sheetData></worksheet>"
            };
            using var stream = new MemoryStream();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
                foreach (var part in parts)
                {
                    using var writer = new StreamWriter(zip.CreateEntry(part.Key).Open());
                    writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + part.Value);
                }
            return stream.ToArray();
        }
    }
}
