// A small working replacement of PreviewLabs.PlayerPrefs: the values are kept in memory and written to
// one key file (playerprefs.txt) under the data folder on Flush, one "type<TAB>key<TAB>value" line each.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> values;
		private static string loadedFrom;

		private static string FilePath {
			get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
		}

		private static Dictionary<string, object> Values {
			get {
				if (values == null || loadedFrom != FilePath) {
					loadedFrom = FilePath;
					values = new Dictionary<string, object>();
					if (File.Exists(loadedFrom)) {
						foreach (string line in File.ReadAllLines(loadedFrom)) {
							string[] parts = line.Split('\t');
							if (parts.Length != 3) {
								continue;
							}
							string value = Uri.UnescapeDataString(parts[2]);
							string key = Uri.UnescapeDataString(parts[1]);
							switch (parts[0]) {
							case "i":
								values[key] = int.Parse(value);
								break;
							default:
								values[key] = value;
								break;
							}
						}
					}
				}
				return values;
			}
		}

		public static void Flush()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in Values) {
				lines.Add((kv.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value.ToString()));
			}
			File.WriteAllLines(FilePath, lines);
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? string.Empty;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return Values.TryGetValue(key, out value) ? value.ToString() : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}
	}
}
