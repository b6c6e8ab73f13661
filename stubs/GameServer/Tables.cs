// Stand-in for the game's server: its copy of the game tables (game-server stand-in; see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GameServerStandIn {
	/// <summary>
	/// The tab-separated TB_*.txt tables of one server environment (Resources/Local/&lt;env&gt;/), read
	/// with the game's own ExcelTabText. The server serves each file as it is on disk (the patch) and
	/// reads its rows (AES-decoded first when the settings encrypt) to compute replies.
	/// </summary>
	public class GameTables {
		private class Table {
			public string m_raw;
			public long m_version;
			public List<ExcelTabText.TableRow> m_rows;
		}

		private readonly ServerSettings m_settings;
		private readonly Dictionary<string, Table> m_tables = new Dictionary<string, Table>();

		public string Folder { get; private set; }

		public GameTables(string folder, ServerSettings settings) {
			Folder = folder;
			m_settings = settings;
			if (Directory.Exists(folder)) {
				foreach (var path in Directory.GetFiles(folder, "TB_*.txt")) {
					SetRaw(Path.GetFileNameWithoutExtension(path), File.ReadAllText(path));
				}
			}
		}

		/// <summary>Table names (TB_MAP ...), sorted.</summary>
		public List<string> Names {
			get {
				var names = new List<string>(m_tables.Keys);
				names.Sort(StringComparer.Ordinal);
				return names;
			}
		}

		public bool Has(string name) {
			return m_tables.ContainsKey(name);
		}

		/// <summary>The file as stored (encrypted when the settings encrypt), as the patch serves it.</summary>
		public string GetRaw(string name) {
			Table table;
			return m_tables.TryGetValue(name, out table) ? table.m_raw : null;
		}

		/// <summary>
		/// The table's patch version: derived from its content, so a changed table gets a new
		/// version and the client downloads only that table again.
		/// </summary>
		public long GetVersion(string name) {
			Table table;
			return m_tables.TryGetValue(name, out table) ? table.m_version : 0;
		}

		/// <summary>Replaces a table's file content (raw, as the client would read it).</summary>
		public void SetRaw(string name, string raw) {
			var table = new Table();
			table.m_raw = raw;
			table.m_version = ContentVersion(raw);
			m_tables[name] = table;
		}

		/// <summary>Replaces a table with plain tab-separated text, encrypting it when the settings encrypt.</summary>
		public void SetText(string name, string text) {
			SetRaw(name, m_settings.IsEncrypt ? AES.Encode(text, m_settings.CryptoIV, m_settings.CryptoKey) : text);
		}

		/// <summary>Every row of the table; an empty list for a table that does not exist.</summary>
		public List<ExcelTabText.TableRow> Rows(string name) {
			Table table;
			if (!m_tables.TryGetValue(name, out table)) {
				return new List<ExcelTabText.TableRow>();
			}
			if (table.m_rows == null) {
				var text = m_settings.IsEncrypt ? AES.Decode(table.m_raw, m_settings.CryptoIV, m_settings.CryptoKey) : table.m_raw;
				table.m_rows = ExcelTabText.Serialize(text);
			}
			return table.m_rows;
		}

		/// <summary>The first row of the table, or null.</summary>
		public ExcelTabText.TableRow First(string name) {
			var rows = Rows(name);
			return rows.Count > 0 ? rows[0] : null;
		}

		/// <summary>The first row whose column holds the value, or null.</summary>
		public ExcelTabText.TableRow Find(string name, string column, long value) {
			foreach (var row in Rows(name)) {
				if (row.GetLong(column) == value) {
					return row;
				}
			}
			return null;
		}

		/// <summary>The row with that idx, or null.</summary>
		public ExcelTabText.TableRow ByIdx(string name, long idx) {
			return Find(name, "idx", idx);
		}

		/// <summary>TB_COMMON_ENV value of a code, or the fallback when the code is not there.</summary>
		public long Global(string code, long fallback) {
			foreach (var row in Rows("TB_COMMON_ENV")) {
				if (row.GetString("code") == code) {
					return row.GetLong("value");
				}
			}
			return fallback;
		}

		private static long ContentVersion(string raw) {
			using (var sha = SHA256.Create()) {
				var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(raw ?? string.Empty));
				// 31 bits, never 0 (0 is what the client takes for "never downloaded").
				return (BitConverter.ToUInt32(hash, 0) & 0x7fffffff) + 1L;
			}
		}
	}
}
