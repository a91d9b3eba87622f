// Stand-in for Microsoft.Office.Interop.Excel: a workbook as an .xlsx file (Office Open XML), written with its
// values, number formats, fonts, fills, borders, alignment, column widths and merged areas, and read back from such
// a file (also one another program saved) when a workbook is opened or used as a template. A text that reads as a
// number is written as a number, as Excel takes it when it is typed in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Excel
{
	/// <summary>
	/// Builds and parses the package parts itself with System.IO.Compression and LINQ to XML;
	/// unlike Excel, it keeps only values, number formats, bold, RGB font and solid fill colours,
	/// borders as thin or absent, right alignment, column widths, merges and the title, and it
	/// writes every font as Calibri 11.
	/// </summary>
	internal static class Xlsx
	{
		private static readonly XNamespace M = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
		private static readonly XNamespace R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
		private static readonly XNamespace P = "http://schemas.openxmlformats.org/package/2006/relationships";
		private static readonly XNamespace CT = "http://schemas.openxmlformats.org/package/2006/content-types";
		private static readonly XNamespace CP = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";
		private static readonly XNamespace DC = "http://purl.org/dc/elements/1.1/";
		private const string DocRel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/";
		private const string SheetType = "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml";
		private static readonly Regex Number = new Regex(@"^-?\d+(\.\d+)?$");
		private static readonly Dictionary<int, string> BuiltInFormats = new Dictionary<int, string>
		{
			{ 1, "0" }, { 2, "0.00" }, { 3, "#,##0" }, { 4, "#,##0.00" }, { 9, "0%" }, { 10, "0.00%" }
		};

		public static void Write(Workbook workbook, string path)
		{
			Styles styles = new Styles();
			List<XElement> sheets = workbook.Worksheets.Items.Select(s => SheetXml(s, styles)).ToList();
			using (FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write))
			using (ZipArchive zip = new ZipArchive(file, ZipArchiveMode.Create))
			{
				XElement types = new XElement(CT + "Types",
					new XElement(CT + "Default", new XAttribute("Extension", "rels"), new XAttribute("ContentType", "application/vnd.openxmlformats-package.relationships+xml")),
					new XElement(CT + "Default", new XAttribute("Extension", "xml"), new XAttribute("ContentType", "application/xml")),
					Override("/xl/workbook.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml"),
					Override("/xl/styles.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml"),
					Override("/docProps/core.xml", "application/vnd.openxmlformats-package.core-properties+xml"),
					sheets.Select((s, i) => Override("/xl/worksheets/sheet" + (i + 1) + ".xml", SheetType)));
				Put(zip, "[Content_Types].xml", types);
				Put(zip, "_rels/.rels", Relationships(
					Relationship("rId1", DocRel + "officeDocument", "xl/workbook.xml"),
					Relationship("rId2", "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties", "docProps/core.xml")));
				Put(zip, "docProps/core.xml", new XElement(CP + "coreProperties", new XAttribute(XNamespace.Xmlns + "cp", CP),
					new XAttribute(XNamespace.Xmlns + "dc", DC), workbook.Title.Length > 0 ? new XElement(DC + "title", workbook.Title) : null));
				Put(zip, "xl/workbook.xml", new XElement(M + "workbook", new XAttribute(XNamespace.Xmlns + "r", R),
					new XElement(M + "sheets", workbook.Worksheets.Items.Select((s, i) => new XElement(M + "sheet",
						new XAttribute("name", s.Name), new XAttribute("sheetId", i + 1), new XAttribute(R + "id", "rId" + (i + 1)))))));
				Put(zip, "xl/_rels/workbook.xml.rels", Relationships(
					sheets.Select((s, i) => Relationship("rId" + (i + 1), DocRel + "worksheet", "worksheets/sheet" + (i + 1) + ".xml")),
					Relationship("rId" + (sheets.Count + 1), DocRel + "styles", "styles.xml")));
				for (int i = 0; i < sheets.Count; i++)
					Put(zip, "xl/worksheets/sheet" + (i + 1) + ".xml", sheets[i]);
				Put(zip, "xl/styles.xml", styles.ToXml());
			}
		}

		private static XElement SheetXml(Worksheet sheet, Styles styles)
		{
			XElement data = new XElement(M + "sheetData");
			foreach (IGrouping<int, Cell> row in sheet.CellMap.Values.OrderBy(c => c.Row).ThenBy(c => c.Column).GroupBy(c => c.Row))
			{
				XElement rowXml = new XElement(M + "row", new XAttribute("r", row.Key));
				foreach (Cell cell in row)
				{
					XElement c = new XElement(M + "c", new XAttribute("r", Address(cell.Row, cell.Column)));
					int style = styles.Index(cell);
					if (style > 0)
						c.Add(new XAttribute("s", style));
					AddValue(c, cell.Value);
					rowXml.Add(c);
				}
				data.Add(rowXml);
			}
			return new XElement(M + "worksheet",
				sheet.Widths.Count == 0 ? null : new XElement(M + "cols", sheet.Widths.Select(w => new XElement(M + "col", new XAttribute("min", w.Key),
					new XAttribute("max", w.Key), new XAttribute("width", w.Value.ToString(CultureInfo.InvariantCulture)), new XAttribute("customWidth", 1)))),
				data,
				sheet.Merges.Count == 0 ? null : new XElement(M + "mergeCells", new XAttribute("count", sheet.Merges.Count),
					sheet.Merges.Select(m => new XElement(M + "mergeCell", new XAttribute("ref", Address(m[0], m[1]) + ":" + Address(m[2], m[3]))))));
		}

		private static void AddValue(XElement c, object value)
		{
			string text = value as string;
			if (value == null)
				return;
			if (value is bool)
			{
				c.Add(new XAttribute("t", "b"), new XElement(M + "v", (bool)value ? 1 : 0));
			}
			else if (value is DateTime)
			{
				// A DateTime becomes its OLE Automation serial number with no date format added,
				// so it shows as a plain number unless the cell's NumberFormat is set, whereas
				// Excel gives a cell a date format when a date is assigned to it.
				c.Add(new XElement(M + "v", ((DateTime)value).ToOADate().ToString(CultureInfo.InvariantCulture)));
			}
			else if (text == null && value is IConvertible && !(value is char))
			{
				c.Add(new XElement(M + "v", Convert.ToString(value, CultureInfo.InvariantCulture)));
			}
			else
			{
				text = text ?? value.ToString();
				if (Number.IsMatch(text))
					c.Add(new XElement(M + "v", text));
				else
					c.Add(new XAttribute("t", "inlineStr"), new XElement(M + "is", new XElement(M + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), text)));
			}
		}

		/// <summary>Reads the file's sheets, cells, formats, widths, merges and title into the (empty) workbook.</summary>
		public static void Read(Workbook workbook, string path)
		{
			try
			{
				using (ZipArchive zip = new ZipArchive(File.OpenRead(path), ZipArchiveMode.Read))
				{
					XElement book = Get(zip, "xl/workbook.xml");
					Dictionary<string, string> targets = Get(zip, "xl/_rels/workbook.xml.rels").Elements(P + "Relationship")
						.ToDictionary(r => (string)r.Attribute("Id"), r => "xl/" + ((string)r.Attribute("Target")).TrimStart('/').Replace("xl/", ""));
					XElement shared = zip.GetEntry("xl/sharedStrings.xml") == null ? null : Get(zip, "xl/sharedStrings.xml");
					List<string> strings = shared == null ? new List<string>() : shared.Elements(M + "si").Select(si => string.Concat(si.Descendants(M + "t").Select(t => t.Value))).ToList();
					List<Cell> formats = zip.GetEntry("xl/styles.xml") == null ? new List<Cell>() : ReadStyles(Get(zip, "xl/styles.xml"));
					if (zip.GetEntry("docProps/core.xml") != null)
						workbook.Title = (string)Get(zip, "docProps/core.xml").Element(DC + "title") ?? "";
					foreach (XElement s in book.Element(M + "sheets").Elements(M + "sheet"))
					{
						Worksheet sheet = new Worksheet(workbook, (string)s.Attribute("name"));
						ReadSheet(sheet, Get(zip, targets[(string)s.Attribute(R + "id")]), strings, formats);
						workbook.Worksheets.Items.Add(sheet);
					}
				}
			}
			catch (Exception ex) when (!(ex is FileNotFoundException))
			{
				throw new InvalidDataException("Файл " + path + " не является книгой Excel (.xlsx): " + ex.Message, ex);
			}
		}

		private static void ReadSheet(Worksheet sheet, XElement xml, List<string> strings, List<Cell> formats)
		{
			XElement cols = xml.Element(M + "cols");
			if (cols != null)
			{
				foreach (XElement col in cols.Elements(M + "col").Where(c => c.Attribute("width") != null))
				{
					// Widths are kept only for columns up to 256, though an .xlsx sheet has 16384
					// columns, so a col range from 1 to 16384 sets just the first 256.
					for (int i = (int)col.Attribute("min"); i <= Math.Min((int)col.Attribute("max"), 256); i++)
						sheet.Widths[i] = double.Parse((string)col.Attribute("width"), CultureInfo.InvariantCulture);
				}
			}
			int rowNumber = 0;
			foreach (XElement row in xml.Element(M + "sheetData").Elements(M + "row"))
			{
				rowNumber = row.Attribute("r") == null ? rowNumber + 1 : (int)row.Attribute("r");
				int column = 0;
				foreach (XElement c in row.Elements(M + "c"))
				{
					column = c.Attribute("r") == null ? column + 1 : ParseAddress((string)c.Attribute("r"))[1];
					Cell cell = sheet.GetCell(rowNumber, column, true);
					int style = (int?)c.Attribute("s") ?? 0;
					if (style > 0 && style < formats.Count)
						CopyFormat(formats[style], cell);
					string type = (string)c.Attribute("t");
					string v = (string)c.Element(M + "v");
					if (type == "inlineStr")
						cell.Value = string.Concat(c.Element(M + "is").Descendants(M + "t").Select(t => t.Value));
					else if (type == "s" && v != null)
						cell.Value = strings[int.Parse(v, CultureInfo.InvariantCulture)];
					else if (type == "b" && v != null)
						cell.Value = v == "1";
					else
						cell.Value = v;
				}
			}
			XElement merges = xml.Element(M + "mergeCells");
			if (merges != null)
			{
				foreach (XElement merge in merges.Elements(M + "mergeCell"))
				{
					string[] ends = ((string)merge.Attribute("ref")).Split(':');
					int[] a = ParseAddress(ends[0]);
					int[] b = ParseAddress(ends[ends.Length - 1]);
					sheet.Merges.Add(new int[] { a[0], a[1], b[0], b[1] });
				}
			}
		}

		/// <summary>The cell formats (cellXfs) of a styles part, each as a cell holding only the format.</summary>
		private static List<Cell> ReadStyles(XElement xml)
		{
			Dictionary<int, string> numFmts = new Dictionary<int, string>(BuiltInFormats);
			XElement fmts = xml.Element(M + "numFmts");
			if (fmts != null)
			{
				foreach (XElement f in fmts.Elements(M + "numFmt"))
					numFmts[(int)f.Attribute("numFmtId")] = (string)f.Attribute("formatCode");
			}
			List<XElement> fonts = xml.Element(M + "fonts").Elements(M + "font").ToList();
			List<XElement> fills = xml.Element(M + "fills").Elements(M + "fill").ToList();
			List<XElement> borders = xml.Element(M + "borders").Elements(M + "border").ToList();
			List<Cell> formats = new List<Cell>();
			foreach (XElement xf in xml.Element(M + "cellXfs").Elements(M + "xf"))
			{
				Cell f = new Cell(0, 0);
				string code;
				if (numFmts.TryGetValue((int?)xf.Attribute("numFmtId") ?? 0, out code))
					f.NumberFormat = code;
				XElement font = fonts[(int?)xf.Attribute("fontId") ?? 0];
				XElement bold = font.Element(M + "b");
				f.Bold = bold != null && (string)bold.Attribute("val") != "0" && (string)bold.Attribute("val") != "false";
				// Only an rgb colour is read; a theme or indexed colour gives null here, where
				// Excel resolves it to an actual colour.
				f.FontColor = Ole(font.Element(M + "color"));
				XElement pattern = fills[(int?)xf.Attribute("fillId") ?? 0].Element(M + "patternFill");
				if (pattern != null && (string)pattern.Attribute("patternType") == "solid")
				{
					f.FillColor = Ole(pattern.Element(M + "fgColor"));
					f.Pattern = XlPattern.xlPatternSolid;
				}
				XElement border = borders[(int?)xf.Attribute("borderId") ?? 0];
				f.Left = HasLine(border, "left");
				f.Right = HasLine(border, "right");
				f.Top = HasLine(border, "top");
				f.Bottom = HasLine(border, "bottom");
				XElement alignment = xf.Element(M + "alignment");
				// Only horizontal right alignment is kept; Excel also keeps other horizontal and
				// vertical alignments and wrapping.
				if (alignment != null && (string)alignment.Attribute("horizontal") == "right")
					f.HAlign = XlHAlign.xlHAlignRight;
				formats.Add(f);
			}
			return formats;
		}

		private static bool HasLine(XElement border, string side)
		{
			XElement e = border.Element(M + side);
			return e != null && !string.IsNullOrEmpty((string)e.Attribute("style")) && (string)e.Attribute("style") != "none";
		}

		private static void CopyFormat(Cell f, Cell cell)
		{
			cell.NumberFormat = f.NumberFormat;
			cell.Bold = f.Bold;
			cell.FontColor = f.FontColor;
			cell.FillColor = f.FillColor;
			cell.Pattern = f.Pattern;
			cell.Left = f.Left;
			cell.Right = f.Right;
			cell.Top = f.Top;
			cell.Bottom = f.Bottom;
			cell.HAlign = f.HAlign;
		}

		/// <summary>An ARGB colour (rgb="FFRRGGBB") as an OLE colour; null without one.</summary>
		private static int? Ole(XElement color)
		{
			string rgb = color == null ? null : (string)color.Attribute("rgb");
			if (rgb == null || rgb.Length < 6)
				return null;
			int argb = int.Parse(rgb.Substring(rgb.Length - 6), NumberStyles.HexNumber);
			return ((argb >> 16) & 0xFF) | (argb & 0xFF00) | ((argb & 0xFF) << 16);
		}

		private static string Argb(int ole)
		{
			return string.Format("FF{0:X2}{1:X2}{2:X2}", ole & 0xFF, (ole >> 8) & 0xFF, (ole >> 16) & 0xFF);
		}

		private static string Address(int row, int column)
		{
			StringBuilder letters = new StringBuilder();
			for (int c = column; c > 0; c = (c - 1) / 26)
				letters.Insert(0, (char)('A' + (c - 1) % 26));
			return letters.ToString() + row;
		}

		/// <summary>"B7" as {7, 2}.</summary>
		private static int[] ParseAddress(string address)
		{
			int column = 0;
			int i = 0;
			for (; i < address.Length && char.IsLetter(address[i]); i++)
				column = column * 26 + char.ToUpperInvariant(address[i]) - 'A' + 1;
			return new int[] { int.Parse(address.Substring(i), CultureInfo.InvariantCulture), column };
		}

		private static XElement Override(string part, string type)
		{
			return new XElement(CT + "Override", new XAttribute("PartName", part), new XAttribute("ContentType", type));
		}

		private static XElement Relationships(params object[] content)
		{
			return new XElement(P + "Relationships", content);
		}

		private static XElement Relationship(string id, string type, string target)
		{
			return new XElement(P + "Relationship", new XAttribute("Id", id), new XAttribute("Type", type), new XAttribute("Target", target));
		}

		private static void Put(ZipArchive zip, string name, XElement xml)
		{
			using (Stream stream = zip.CreateEntry(name).Open())
				new XDocument(new XDeclaration("1.0", "UTF-8", "yes"), xml).Save(stream);
		}

		private static XElement Get(ZipArchive zip, string name)
		{
			using (Stream stream = zip.GetEntry(name).Open())
				return XDocument.Load(stream).Root;
		}

		/// <summary>The styles part being built: each distinct cell format once.</summary>
		private class Styles
		{
			private readonly List<string> _fonts = new List<string> { "0|" };
			private readonly List<string> _fills = new List<string> { "none", "gray125" };
			private readonly List<string> _borders = new List<string> { "0000" };
			private readonly List<string> _numFmts = new List<string>();
			private readonly List<string> _xfs = new List<string> { "0|0|0|0|" };

			/// <summary>The cell's format number (0: the default).</summary>
			public int Index(Cell cell)
			{
				int font = Find(_fonts, (cell.Bold ? "1" : "0") + "|" + (cell.FontColor.HasValue ? Argb(cell.FontColor.Value) : ""));
				int fill = cell.FillColor.HasValue ? Find(_fills, Argb(cell.FillColor.Value)) : 0;
				int border = Find(_borders, string.Concat(cell.Left ? 1 : 0, cell.Right ? 1 : 0, cell.Top ? 1 : 0, cell.Bottom ? 1 : 0));
				int numFmt = string.IsNullOrEmpty(cell.NumberFormat) || cell.NumberFormat == "General" ? 0 : 164 + Find(_numFmts, cell.NumberFormat);
				bool right = cell.HAlign != null && Convert.ToInt32(cell.HAlign) == (int)XlHAlign.xlHAlignRight;
				return Find(_xfs, numFmt + "|" + font + "|" + fill + "|" + border + "|" + (right ? "right" : ""));
			}

			private static int Find(List<string> list, string key)
			{
				int i = list.IndexOf(key);
				if (i < 0)
				{
					list.Add(key);
					i = list.Count - 1;
				}
				return i;
			}

			public XElement ToXml()
			{
				return new XElement(M + "styleSheet",
					_numFmts.Count == 0 ? null : new XElement(M + "numFmts", new XAttribute("count", _numFmts.Count),
						_numFmts.Select((f, i) => new XElement(M + "numFmt", new XAttribute("numFmtId", 164 + i), new XAttribute("formatCode", f)))),
					new XElement(M + "fonts", new XAttribute("count", _fonts.Count), _fonts.Select(f => f.Split('|')).Select(f => new XElement(M + "font",
						f[0] == "1" ? new XElement(M + "b") : null,
						new XElement(M + "sz", new XAttribute("val", 11)),
						f[1].Length > 0 ? new XElement(M + "color", new XAttribute("rgb", f[1])) : null,
						new XElement(M + "name", new XAttribute("val", "Calibri"))))),
					new XElement(M + "fills", new XAttribute("count", _fills.Count), _fills.Select((f, i) => new XElement(M + "fill", i < 2
						? new XElement(M + "patternFill", new XAttribute("patternType", f))
						: new XElement(M + "patternFill", new XAttribute("patternType", "solid"), new XElement(M + "fgColor", new XAttribute("rgb", f)))))),
					new XElement(M + "borders", new XAttribute("count", _borders.Count), _borders.Select(b => new XElement(M + "border",
						Line("left", b[0]), Line("right", b[1]), Line("top", b[2]), Line("bottom", b[3]), new XElement(M + "diagonal")))),
					new XElement(M + "cellStyleXfs", new XAttribute("count", 1), new XElement(M + "xf", new XAttribute("numFmtId", 0),
						new XAttribute("fontId", 0), new XAttribute("fillId", 0), new XAttribute("borderId", 0))),
					new XElement(M + "cellXfs", new XAttribute("count", _xfs.Count), _xfs.Select(x => x.Split('|')).Select(x => new XElement(M + "xf",
						new XAttribute("numFmtId", x[0]), new XAttribute("fontId", x[1]), new XAttribute("fillId", x[2]), new XAttribute("borderId", x[3]),
						new XAttribute("xfId", 0), new XAttribute("applyNumberFormat", 1), new XAttribute("applyFont", 1), new XAttribute("applyFill", 1),
						new XAttribute("applyBorder", 1), x[4].Length > 0 ? new XAttribute("applyAlignment", 1) : null,
						x[4].Length > 0 ? new XElement(M + "alignment", new XAttribute("horizontal", x[4])) : null))),
					new XElement(M + "cellStyles", new XAttribute("count", 1), new XElement(M + "cellStyle", new XAttribute("name", "Normal"),
						new XAttribute("xfId", 0), new XAttribute("builtinId", 0))));
			}

			private static XElement Line(string side, char on)
			{
				return on == '1'
					? new XElement(M + side, new XAttribute("style", "thin"), new XElement(M + "color", new XAttribute("indexed", 64)))
					: new XElement(M + side);
			}
		}
	}
}
