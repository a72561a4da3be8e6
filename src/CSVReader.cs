using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The first line names the columns; each further non-empty line becomes a T whose public property
/// or field of that name takes the value, converted to its type.
/// </summary>
public class CSVReader {
	public static List<T> MakeList<T>(string csv) where T : new() {
		List<T> list = new List<T>();
		string[] lines = csv.Split('\n');
		string[] head = lines[0].TrimEnd('\r').Split(',');
		for (int i = 1; i < lines.Length; i++) {
			string line = lines[i].TrimEnd('\r');
			if (line.Trim().Length == 0) continue;
			string[] v = line.Split(',');
			object o = new T();	// boxed, so struct fields can be set
			for (int c = 0; c < head.Length && c < v.Length; c++) {
				var p = typeof(T).GetProperty(head[c].Trim());
				var f = typeof(T).GetField(head[c].Trim());
				if (p != null) p.SetValue(o, Convert.ChangeType(v[c], p.PropertyType, CultureInfo.InvariantCulture));
				else if (f != null) f.SetValue(o, Convert.ChangeType(v[c], f.FieldType, CultureInfo.InvariantCulture));
			}
			list.Add((T)o);
		}
		return list;
	}
}
