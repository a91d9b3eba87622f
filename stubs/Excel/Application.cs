// Stand-in for Microsoft.Office.Interop.Excel: the Excel host the exports write to. Workbooks, sheets and cells
// with their formats are kept in memory; showing the host saves each workbook as an .xlsx file in
// Documents/Tradex/Excel (Application.Folder) and opens it with the system's handler, and a shown workbook is saved
// again after every later change. A workbook stays open (shared by every Application of the process that opens its
// file) until the Applications using it quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Microsoft.Office.Interop.Excel
{
	public class Application
	{
		private readonly Workbooks _workbooks;
		private bool _visible;

		public Application()
		{
			_workbooks = new Workbooks(this);
		}

		/// <summary>Where new workbooks are saved and where names without a folder are looked up.</summary>
		public static string Folder
		{
			get { return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Tradex"), "Excel"); }
		}

		public Workbooks Workbooks
		{
			get { return _workbooks; }
		}

		/// <summary>Becoming visible shows every workbook: its file is written and opened.</summary>
		public bool Visible
		{
			get { return _visible; }
			set
			{
				bool show = value && !_visible;
				_visible = value;
				if (show)
				{
					foreach (Workbook workbook in _workbooks.Items)
						workbook.Show();
				}
			}
		}

		/// <summary>Closes the workbooks no other Application uses; what was shown stays in its file.</summary>
		public void Quit()
		{
			_visible = false;
			foreach (Workbook workbook in _workbooks.Items)
				workbook.Release(this);
			_workbooks.Items.Clear();
		}
	}

	public class Workbooks
	{
		private static readonly Dictionary<string, Workbook> _open = new Dictionary<string, Workbook>();
		private readonly Application _app;
		internal readonly List<Workbook> Items = new List<Workbook>();

		internal Workbooks(Application app)
		{
			_app = app;
		}

		/// <summary>
		/// A new workbook: a copy of the template file's sheets when Template names one, else three empty sheets.
		/// It is named like Excel names it ("Книга1", or the template's name and a number), with a number no open
		/// workbook and no file in Application.Folder has.
		/// </summary>
		public Workbook Add(object Template)
		{
			string template = Template as string;
			Workbook workbook;
			lock (_open)
			{
				string baseName = string.IsNullOrEmpty(template) ? "Книга" : Path.GetFileNameWithoutExtension(template);
				string path;
				int n = 1;
				while (_open.ContainsKey(path = Path.Combine(Application.Folder, baseName + n + ".xlsx")) || File.Exists(path))
					n++;
				workbook = new Workbook(baseName + n, path);
				if (string.IsNullOrEmpty(template))
				{
					for (int i = 1; i <= 3; i++)
						workbook.Worksheets.Items.Add(new Worksheet(workbook, "Лист" + i));
				}
				else
				{
					Xlsx.Read(workbook, ResolvePath(template));
				}
				_open[path] = workbook;
			}
			return Use(workbook);
		}

		/// <summary>The workbook of a file (a name without a folder is looked for in Application.Folder, ".xlsx" may be left out); one already open is shared.</summary>
		public Workbook Open(string Filename)
		{
			string path = ResolvePath(Filename);
			Workbook workbook;
			lock (_open)
			{
				if (!_open.TryGetValue(path, out workbook))
				{
					workbook = new Workbook(Path.GetFileName(path), path);
					Xlsx.Read(workbook, path);
					_open[path] = workbook;
				}
			}
			return Use(workbook);
		}

		private Workbook Use(Workbook workbook)
		{
			workbook.Users.Add(_app);
			Items.Add(workbook);
			if (_app.Visible)
				workbook.Show();
			return workbook;
		}

		internal static void Close(Workbook workbook)
		{
			lock (_open)
				_open.Remove(workbook.FullName);
		}

		private static string ResolvePath(string name)
		{
			string path = Path.GetFullPath(Path.Combine(Application.Folder, name));
			if (!File.Exists(path) && Path.GetExtension(path) == "" && (File.Exists(path + ".xlsx") || _open.ContainsKey(path + ".xlsx")))
				path += ".xlsx";
			if (!File.Exists(path) && !_open.ContainsKey(path))
				throw new FileNotFoundException("Книга Excel не найдена: " + path, path);
			return path;
		}
	}

	public class Workbook
	{
		private readonly string _path;
		private string _title = "";
		private bool _shown;
		internal readonly List<Application> Users = new List<Application>();

		internal Workbook(string name, string path)
		{
			Name = name;
			_path = path;
			Worksheets = new Sheets(this);
		}

		public string Name { get; private set; }

		/// <summary>The file the workbook is saved to.</summary>
		public string FullName
		{
			get { return _path; }
		}

		public string Title
		{
			get { return _title; }
			set
			{
				_title = value ?? "";
				Changed();
			}
		}

		public Sheets Worksheets { get; private set; }

		internal void Show()
		{
			bool first = !_shown;
			_shown = true;
			Save();
			if (first)
			{
				try
				{
					Process.Start(_path);
				}
				catch
				{
					// No handler for .xlsx files: the file is there all the same.
				}
			}
		}

		/// <summary>A shown workbook's file follows each change.</summary>
		internal void Changed()
		{
			if (_shown && Users.Count > 0)
				Save();
		}

		private void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(_path));
			Xlsx.Write(this, _path);
		}

		internal void Release(Application app)
		{
			Users.Remove(app);
			if (Users.Count == 0)
				Workbooks.Close(this);
		}
	}

	public class Sheets : IEnumerable
	{
		private readonly Workbook _workbook;
		internal readonly List<Worksheet> Items = new List<Worksheet>();
		private Worksheet _active;

		internal Sheets(Workbook workbook)
		{
			_workbook = workbook;
		}

		public int Count
		{
			get { return Items.Count; }
		}

		/// <summary>A sheet by its number (from 1) or name.</summary>
		public object this[object Index]
		{
			get
			{
				string name = Index as string;
				if (name != null)
				{
					Worksheet sheet = Items.Find(s => s.Name == name);
					if (sheet == null)
						throw new ArgumentException("В книге " + _workbook.Name + " нет листа " + name);
					return sheet;
				}
				return Items[Convert.ToInt32(Index) - 1];
			}
		}

		/// <summary>Count new sheets (one if missing) before Before, after After, or else before the active sheet; the last one becomes active and is returned.</summary>
		public object Add(object Before, object After, object Count, object Type)
		{
			int at;
			if (Before is Worksheet)
				at = Items.IndexOf((Worksheet)Before);
			else if (After is Worksheet)
				at = Items.IndexOf((Worksheet)After) + 1;
			else
				at = Math.Max(0, Items.IndexOf(_active ?? (Items.Count > 0 ? Items[0] : null)));
			int count = Count == null || Count is Missing ? 1 : Convert.ToInt32(Count);
			for (int i = 0; i < count; i++)
			{
				int n = Items.Count + 1;
				while (Items.Exists(s => s.Name == "Лист" + n))
					n++;
				_active = new Worksheet(_workbook, "Лист" + n);
				Items.Insert(at++, _active);
			}
			_workbook.Changed();
			return _active;
		}

		public IEnumerator GetEnumerator()
		{
			return Items.GetEnumerator();
		}
	}

	public class Worksheet
	{
		internal const int MaxRows = 1048576;
		internal const int MaxColumns = 16384;
		private string _name;
		internal readonly Workbook Workbook;
		/// <summary>Cells by Key(row, column).</summary>
		internal readonly Dictionary<long, Cell> CellMap = new Dictionary<long, Cell>();
		internal readonly SortedDictionary<int, double> Widths = new SortedDictionary<int, double>();
		/// <summary>Merged areas: row1, column1, row2, column2.</summary>
		internal readonly List<int[]> Merges = new List<int[]>();

		internal Worksheet(Workbook workbook, string name)
		{
			Workbook = workbook;
			_name = name;
		}

		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				Workbook.Changed();
			}
		}

		public Range Cells
		{
			get { return new Range(this, 1, 1, MaxRows, MaxColumns); }
		}

		/// <summary>Indexed with two cells: the area between them.</summary>
		public Range Range
		{
			get { return Cells; }
		}

		internal static long Key(int row, int column)
		{
			return ((long)row << 16) | (uint)column;
		}

		internal Cell GetCell(int row, int column, bool create)
		{
			Cell cell;
			if (!CellMap.TryGetValue(Key(row, column), out cell) && create)
			{
				cell = new Cell(row, column);
				CellMap.Add(Key(row, column), cell);
			}
			return cell;
		}
	}

	/// <summary>One cell's value and format.</summary>
	internal class Cell
	{
		public int Row, Column;
		public object Value;
		public bool Bold;
		public int? FontColor;
		public int? FillColor;
		public object Pattern;
		public string NumberFormat;
		public object HAlign;
		public bool Left, Right, Top, Bottom;

		public Cell(int row, int column)
		{
			Row = row;
			Column = column;
		}
	}
}
