using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A table exported from Excel as tab-separated text: the first line holds the column names,
/// each later non-blank line is one row. Cells are read by column name; a missing column or an
/// empty cell reads as 0 or "".
/// </summary>
public class ExcelTabText
{
	public class TableRow
	{
		private readonly Dictionary<string, int> m_columns;
		private readonly string[] m_cells;
		private readonly int m_lineNumber;

		public TableRow(Dictionary<string, int> columns, string[] cells, int lineNumber)
		{
			m_columns = columns;
			m_cells = cells;
			m_lineNumber = lineNumber;
		}

		public string GetString(string column)
		{
			int index;
			if (m_columns.TryGetValue(column, out index) == false || index >= m_cells.Length) {
				return string.Empty;
			}
			return m_cells[index];
		}

		public long GetLong(string column)
		{
			string value = GetString(column);
			if (value.Length == 0) {
				return 0;
			}
			long result;
			if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) == false) {
				throw new FormatException("table line " + m_lineNumber + ", column " + column + ": not a whole number: " + value);
			}
			return result;
		}

		public int GetInt(string column)
		{
			return checked((int)GetLong(column));
		}

		public bool IsNullOrEmptyValue(string column)
		{
			return GetString(column).Length == 0;
		}
	}

	public static List<TableRow> Serialize(string text)
	{
		List<TableRow> rows = new List<TableRow>();
		if (string.IsNullOrEmpty(text)) {
			return rows;
		}

		string[] lines = text.TrimStart('\uFEFF').Split('\n');
		Dictionary<string, int> columns = null;
		for (int i = 0; i < lines.Length; i++) {
			string line = lines[i].TrimEnd('\r');
			if (line.Trim().Length == 0) {
				continue;
			}
			// A cell keeps its spaces (a text such as " friends" follows a number); column names are trimmed.
			string[] cells = line.Split('\t');
			if (columns == null) {
				columns = new Dictionary<string, int>();
				for (int c = 0; c < cells.Length; c++) {
					string name = cells[c].Trim();
					if (name.Length > 0 && columns.ContainsKey(name) == false) {
						columns.Add(name, c);
					}
				}
				continue;
			}
			rows.Add(new TableRow(columns, cells, i + 1));
		}
		return rows;
	}
}
