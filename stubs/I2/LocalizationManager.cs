// Stand-in for I2 Localization's LocalizationManager (namespace I2.Loc): translates terms from the
// terms file shipped with the game, Resources/I2Languages.csv (header Key,<codes...>).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		// English language names (as RequesterLanguage passes them) to the codes used in the terms file.
		static readonly Dictionary<string, string> names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
			{"English", "EN"}, {"German", "DE"}, {"French", "FR"}, {"Spanish", "ES"}, {"Italian", "IT"},
			{"Norwegian", "NO"}, {"Swedish", "SE"}, {"Danish", "DK"}, {"Finnish", "FI"}
		};

		static string current = "EN";
		static List<string> codes;
		static Dictionary<string, List<string>> terms;

		// Takes a code ("NO", "no") or an English name ("Norwegian"); keeps the code.
		public static string CurrentLanguage
		{
			get { return current; }
			set
			{
				string v = (value ?? string.Empty).Trim();
				string code;
				current = names.TryGetValue(v, out code) ? code : v.ToUpperInvariant();
			}
		}

		// The text in the current language, else English, else the term itself.
		public static string GetTermTranslation(string term)
		{
			if (term == null)
				return string.Empty;
			Load();
			List<string> row;
			if (!terms.TryGetValue(term, out row))
				return term;
			string text = Cell(row, codes.IndexOf(current));
			if (text == string.Empty)
				text = Cell(row, codes.IndexOf("EN"));
			return text == string.Empty ? term : text;
		}

		static string Cell(List<string> row, int col)
		{
			return col >= 0 && col + 1 < row.Count ? row[col + 1] : string.Empty;
		}

		static void Load()
		{
			if (terms != null)
				return;
			codes = new List<string>();
			terms = new Dictionary<string, List<string>>();
			string path = Find(AppContext.BaseDirectory) ?? Find(Directory.GetCurrentDirectory());
			if (path == null)
			{
				Console.Error.WriteLine("I2: Resources/I2Languages.csv not found; terms show as keys");
				return;
			}
			List<List<string>> rows = ParseCsv(File.ReadAllText(path));
			if (rows.Count == 0)
				return;
			for (int i = 1; i < rows[0].Count; i++)
				codes.Add(rows[0][i].Trim().ToUpperInvariant());
			for (int r = 1; r < rows.Count; r++)
				if (rows[r].Count > 0 && rows[r][0] != string.Empty)
					terms[rows[r][0]] = rows[r];
		}

		static string Find(string dir)
		{
			for (DirectoryInfo d = dir == null ? null : new DirectoryInfo(dir); d != null; d = d.Parent)
			{
				string p = Path.Combine(d.FullName, "Resources", "I2Languages.csv");
				if (File.Exists(p))
					return p;
			}
			return null;
		}

		// RFC 4180: fields may be quoted, holding commas, newlines and doubled quotes.
		static List<List<string>> ParseCsv(string text)
		{
			List<List<string>> rows = new List<List<string>>();
			List<string> row = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c != '"')
						field.Append(c);
					else if (i + 1 < text.Length && text[i + 1] == '"')
						field.Append(text[++i]);
					else
						quoted = false;
				}
				else if (c == '"')
					quoted = true;
				else if (c == ',')
				{
					row.Add(field.ToString());
					field.Clear();
				}
				else if (c == '\n' || c == '\r')
				{
					if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
						i++;
					row.Add(field.ToString());
					field.Clear();
					rows.Add(row);
					row = new List<string>();
				}
				else
					field.Append(c);
			}
			if (field.Length > 0 || row.Count > 0)
			{
				row.Add(field.ToString());
				rows.Add(row);
			}
			return rows;
		}
	}
}
