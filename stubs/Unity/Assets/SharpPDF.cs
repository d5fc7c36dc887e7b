// Stand-in for the sharpPDF library: writes a real PDF file with texts and tables in the
// standard Helvetica fonts (WinAnsi encoding), and JPEG images when the file holds one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using sharpPDF.Enumerators;

namespace sharpPDF
{
    namespace Enumerators
    {
        public enum predefinedFont
        {
            csHelvetica,
            csHelveticaBold
        }

        public enum predefinedAlignment
        {
            csLeft,
            csCenter,
            csRight
        }
    }

    public class pdfColor
    {
        public readonly float r, g, b;

        /// <summary>A colour as six hexadecimal digits, e.g. "FF0000".</summary>
        public pdfColor(string hex)
        {
            int value = int.Parse(hex.TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            r = ((value >> 16) & 255) / 255f;
            g = ((value >> 8) & 255) / 255f;
            b = (value & 255) / 255f;
        }

        internal string Fill()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0.###} {1:0.###} {2:0.###} rg", r, g, b);
        }
    }

    public class pdfTableRowStyle
    {
        public readonly predefinedFont font;
        public readonly int fontSize;
        public readonly pdfColor fontColor;
        public readonly pdfColor bgColor;

        public pdfTableRowStyle(predefinedFont font, int fontSize, pdfColor fontColor, pdfColor bgColor)
        {
            this.font = font;
            this.fontSize = fontSize;
            this.fontColor = fontColor;
            this.bgColor = bgColor;
        }
    }

    public class pdfTableColumn
    {
        public string columnValue;
        public readonly predefinedAlignment alignment;
        public readonly int width;

        public pdfTableColumn(string text, predefinedAlignment alignment, int width)
        {
            columnValue = text;
            this.alignment = alignment;
            this.width = width;
        }
    }

    public class pdfTableHeader
    {
        internal readonly List<pdfTableColumn> columns = new List<pdfTableColumn>();

        public void addColumn(pdfTableColumn column)
        {
            columns.Add(column);
        }
    }

    public class pdfTableRow
    {
        private readonly List<pdfTableColumn> _cells = new List<pdfTableColumn>();

        internal pdfTableRow(pdfTableHeader header)
        {
            foreach (pdfTableColumn column in header.columns)
                _cells.Add(new pdfTableColumn(string.Empty, column.alignment, column.width));
        }

        public pdfTableColumn this[int index]
        {
            get { return _cells[index]; }
        }

        internal IList<pdfTableColumn> Cells
        {
            get { return _cells; }
        }
    }

    public class pdfTable
    {
        public int borderSize;
        public pdfColor borderColor = new pdfColor("000000");
        public pdfTableRowStyle tableHeaderStyle = new pdfTableRowStyle(predefinedFont.csHelveticaBold, 12, new pdfColor("000000"), new pdfColor("FFFFFF"));
        public pdfTableRowStyle rowStyle = new pdfTableRowStyle(predefinedFont.csHelvetica, 12, new pdfColor("000000"), new pdfColor("FFFFFF"));
        public readonly pdfTableHeader tableHeader = new pdfTableHeader();
        internal readonly List<pdfTableRow> rows = new List<pdfTableRow>();

        public pdfTableRow createRow()
        {
            return new pdfTableRow(tableHeader);
        }

        public void addRow(pdfTableRow row)
        {
            rows.Add(row);
        }
    }

    public class pdfPage
    {
        public readonly int width;
        public readonly int height;
        internal readonly StringBuilder content = new StringBuilder();
        internal readonly List<byte[]> images = new List<byte[]>();

        internal pdfPage(int height, int width)
        {
            this.height = height;
            this.width = width;
        }

        public void addText(string text, int x, int y, predefinedFont font, int fontSize)
        {
            addText(text, x, y, font, fontSize, new pdfColor("000000"));
        }

        public void addText(string text, int x, int y, predefinedFont font, int fontSize, pdfColor color)
        {
            content.AppendFormat(CultureInfo.InvariantCulture, "BT {0} /F{1} {2} Tf {3} {4} Td ({5}) Tj ET\n",
                color.Fill(), (int)font + 1, fontSize, x, y, Escape(text ?? string.Empty));
        }

        /// <summary>The header, then each row below it; y is the table's top.</summary>
        public void addTable(pdfTable table, int x, int y)
        {
            List<KeyValuePair<pdfTableRowStyle, IList<pdfTableColumn>>> lines = new List<KeyValuePair<pdfTableRowStyle, IList<pdfTableColumn>>>();
            lines.Add(new KeyValuePair<pdfTableRowStyle, IList<pdfTableColumn>>(table.tableHeaderStyle, table.tableHeader.columns));
            foreach (pdfTableRow row in table.rows)
                lines.Add(new KeyValuePair<pdfTableRowStyle, IList<pdfTableColumn>>(table.rowStyle, row.Cells));
            int top = y;
            foreach (KeyValuePair<pdfTableRowStyle, IList<pdfTableColumn>> line in lines)
            {
                top -= (int)(line.Key.fontSize * 1.2f);
                int left = x;
                foreach (pdfTableColumn cell in line.Value)
                {
                    int textWidth = (int)(0.5f * line.Key.fontSize * (cell.columnValue ?? string.Empty).Length);
                    int offset = cell.alignment == predefinedAlignment.csCenter ? (cell.width - textWidth) / 2 : cell.alignment == predefinedAlignment.csRight ? cell.width - textWidth : 0;
                    addText(cell.columnValue, left + Math.Max(0, offset), top, line.Key.font, line.Key.fontSize, line.Key.fontColor);
                    left += cell.width;
                }
            }
        }

        /// <summary>Adds the JPEG file at url ("file://" path) with its lower left corner at x, y.</summary>
        public IEnumerator newAddImage(string url, int x, int y)
        {
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            byte[] jpeg = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
            int w, h;
            if (JpegSize(jpeg, out w, out h))
            {
                images.Add(jpeg);
                content.AppendFormat(CultureInfo.InvariantCulture, "q {0} 0 0 {1} {2} {3} cm /Im{4} Do Q\n", w, h, x, y, images.Count);
                imageSizes.Add(new KeyValuePair<int, int>(w, h));
            }
            yield return null;
        }

        internal readonly List<KeyValuePair<int, int>> imageSizes = new List<KeyValuePair<int, int>>();

        private static bool JpegSize(byte[] data, out int w, out int h)
        {
            w = h = 0;
            for (int i = 2; i + 8 < data.Length && data[0] == 0xFF && data[1] == 0xD8;)
            {
                if (data[i] != 0xFF)
                    return false;
                byte marker = data[i + 1];
                int length = (data[i + 2] << 8) | data[i + 3];
                if (marker >= 0xC0 && marker <= 0xC2)
                {
                    h = (data[i + 5] << 8) | data[i + 6];
                    w = (data[i + 7] << 8) | data[i + 8];
                    return w > 0 && h > 0;
                }
                i += 2 + length;
            }
            return false;
        }

        private static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)").Replace("\r", string.Empty).Replace("\n", " ");
        }
    }

    public class pdfDocument
    {
        private readonly string _title;
        private readonly string _author;
        private readonly List<pdfPage> _pages = new List<pdfPage>();

        public pdfDocument(string title, string author, bool openBookmark)
        {
            _title = title;
            _author = author;
        }

        public pdfPage addPage(int height, int width)
        {
            pdfPage page = new pdfPage(height, width);
            _pages.Add(page);
            return page;
        }

        /// <summary>Writes the document as a PDF file.</summary>
        public void createPDF(string outputFile)
        {
            Encoding winAnsi = Encoding.GetEncoding(1252);
            List<byte[]> objects = new List<byte[]>();
            Func<string, int> add = body => { objects.Add(winAnsi.GetBytes(body)); return objects.Count; };
            Func<string, byte[], int> addStream = (dictionary, data) =>
            {
                byte[] head = winAnsi.GetBytes("<< " + dictionary + " /Length " + data.Length + " >>\nstream\n");
                byte[] tail = winAnsi.GetBytes("\nendstream");
                byte[] all = new byte[head.Length + data.Length + tail.Length];
                head.CopyTo(all, 0);
                data.CopyTo(all, head.Length);
                tail.CopyTo(all, head.Length + data.Length);
                objects.Add(all);
                return objects.Count;
            };

            add("<< /Type /Catalog /Pages 2 0 R >>");
            add(string.Empty);
            int font1 = add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            int font2 = add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica-Bold /Encoding /WinAnsiEncoding >>");
            add("<< /Title (" + _title + ") /Author (" + _author + ") /Producer (sharpPDF stand-in) >>");
            List<int> pageIds = new List<int>();
            foreach (pdfPage page in _pages)
            {
                StringBuilder xobjects = new StringBuilder();
                for (int i = 0; i < page.images.Count; i++)
                {
                    int image = addStream("/Type /XObject /Subtype /Image /Width " + page.imageSizes[i].Key + " /Height " + page.imageSizes[i].Value + " /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode", page.images[i]);
                    xobjects.Append("/Im" + (i + 1) + " " + image + " 0 R ");
                }
                int contents = addStream(string.Empty, winAnsi.GetBytes(page.content.ToString()));
                pageIds.Add(add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + page.width + " " + page.height + "] /Contents " + contents + " 0 R /Resources << /Font << /F1 " + font1 + " 0 R /F2 " + font2 + " 0 R >> /XObject << " + xobjects + ">> >> >>"));
            }
            objects[1] = winAnsi.GetBytes("<< /Type /Pages /Count " + pageIds.Count + " /Kids [" + string.Join(" ", pageIds.ConvertAll(id => id + " 0 R")) + "] >>");

            using (FileStream file = File.Create(outputFile))
            {
                List<long> offsets = new List<long>();
                byte[] header = winAnsi.GetBytes("%PDF-1.4\n");
                file.Write(header, 0, header.Length);
                for (int i = 0; i < objects.Count; i++)
                {
                    offsets.Add(file.Position);
                    byte[] body = winAnsi.GetBytes((i + 1) + " 0 obj\n");
                    file.Write(body, 0, body.Length);
                    file.Write(objects[i], 0, objects[i].Length);
                    body = winAnsi.GetBytes("\nendobj\n");
                    file.Write(body, 0, body.Length);
                }
                long xref = file.Position;
                StringBuilder trailer = new StringBuilder("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
                foreach (long offset in offsets)
                    trailer.Append(offset.ToString("D10") + " 00000 n \n");
                trailer.Append("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R /Info 5 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
                byte[] end = winAnsi.GetBytes(trailer.ToString());
                file.Write(end, 0, end.Length);
            }
        }
    }
}
