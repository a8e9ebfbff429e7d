// Stand-in for UnityEngine.PlayerPrefs (Unity 3): saved ints and strings by key, kept in a text file (PlayerPrefs.Path) that outlives the process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly object gate = new object();
		static string path;
		static Dictionary<string, object> prefs; // int or string values; null until read from the file

		// Default: $GAME_PREFS, else PlayerPrefs.txt in the current directory. Setting it drops the
		// in-memory prefs, so the next call reads that file.
		public static string Path
		{
			get
			{
				lock (gate)
				{
					if (path == null)
					{
						string env = Environment.GetEnvironmentVariable("GAME_PREFS");
						path = string.IsNullOrEmpty(env) ? System.IO.Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.txt") : env;
					}
					return path;
				}
			}
			set { lock (gate) { path = value; prefs = null; } }
		}

		public static bool HasKey(string key) { lock (gate) return Prefs.ContainsKey(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			lock (gate) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			lock (gate) { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		}
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		/// <summary>
		/// DeleteAll writes the emptied file at once here, whereas Unity only clears the keys in
		/// memory until the next Save or quit.
		/// </summary>
		public static void DeleteAll() { lock (gate) { Prefs.Clear(); Write(); } }
		public static void Save() { lock (gate) Write(); }

		static void Set(string key, object value)
		{
			if (key == null) throw new ArgumentNullException("key");
			// Each set rewrites the whole file at once in this stub, unlike Unity, which keeps
			// changes in memory until Save or quit.
			lock (gate) { Prefs[key] = value; Write(); }
		}

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs == null)
				{
					prefs = new Dictionary<string, object>();
					if (File.Exists(Path))
						foreach (string line in File.ReadAllLines(Path))
						{
							// type TAB key TAB value
							string[] f = line.Split('\t');
							if (f.Length != 3) continue;
							string key = Unescape(f[1]), text = Unescape(f[2]);
							int i;
							if (f[0] == "s") prefs[key] = text;
							else if (f[0] == "i" && int.TryParse(text, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out i)) prefs[key] = i;
						}
				}
				return prefs;
			}
		}

		static void Write()
		{
			var sb = new StringBuilder();
			foreach (var kv in Prefs)
			{
				string type = kv.Value is int ? "i" : "s";
				string text = kv.Value is int ? ((int)kv.Value).ToString(System.Globalization.CultureInfo.InvariantCulture) : (string)kv.Value;
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			string dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			// write beside, then swap in, so a crash mid-write keeps the old file
			string tmp = Path + ".tmp";
			File.WriteAllText(tmp, sb.ToString());
			File.Move(tmp, Path, true);
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}
		static string Unescape(string s)
		{
			var sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
