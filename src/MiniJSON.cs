/*
 * Recursive-descent JSON reader and writer. jsonDecode walks the text with an index and a success
 * flag, both passed by ref through ParseValue and its per-type helpers. Each helper advances the
 * index past what it consumed; on error it clears the flag and returns null, which its callers
 * pass upward. jsonEncode dispatches on runtime type, turning JsonInterface objects into a
 * Hashtable through ToJsonObject before writing them.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// Small JSON reader and writer. Objects decode to Hashtable, arrays to ArrayList, whole numbers to
/// int (long when too big), other numbers to double. jsonDecode returns null on bad input.
/// </summary>
public static class MiniJSON
{
	public static object jsonDecode(string json)
	{
		if (json == null)
			return null;
		int index = 0;
		bool success = true;
		object value = ParseValue(json, ref index, ref success);
		SkipWhite(json, ref index);
		// A literal null and bad input both give null. Trailing text also gives null, as in "1 2".
		return success && index == json.Length ? value : null;
	}

	public static string jsonEncode(object json)
	{
		StringBuilder builder = new StringBuilder();
		WriteValue(json, builder);
		return builder.ToString();
	}

	static void SkipWhite(string s, ref int i)
	{
		while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
	}

	static object ParseValue(string s, ref int i, ref bool success)
	{
		SkipWhite(s, ref i);
		// Empty or all-whitespace input fails here.
		if (i >= s.Length) { success = false; return null; }
		char c = s[i];
		if (c == '{') return ParseObject(s, ref i, ref success);
		if (c == '[') return ParseArray(s, ref i, ref success);
		if (c == '"') return ParseString(s, ref i, ref success);
		// Dispatch uses the first character, so a number must start with '-' or a digit; "+1" and
		// ".5" fail.
		if (c == '-' || char.IsDigit(c)) return ParseNumber(s, ref i, ref success);
		// CompareOrdinal compares only the characters that remain, so a cut-off "tru" at the end
		// does not match. "trueX" consumes "true" and leaves X for the caller, which then rejects
		// it.
		if (string.CompareOrdinal(s, i, "true", 0, 4) == 0) { i += 4; return true; }
		if (string.CompareOrdinal(s, i, "false", 0, 5) == 0) { i += 5; return false; }
		if (string.CompareOrdinal(s, i, "null", 0, 4) == 0) { i += 4; return null; }
		success = false;
		return null;
	}

	static Hashtable ParseObject(string s, ref int i, ref bool success)
	{
		Hashtable table = new Hashtable();
		// Steps past the opening brace that ParseValue already saw.
		i++;
		SkipWhite(s, ref i);
		if (i < s.Length && s[i] == '}') { i++; return table; }
		// Any unexpected character breaks out of the loop to the shared failure below.
		while (success)
		{
			SkipWhite(s, ref i);
			if (i >= s.Length || s[i] != '"') break;
			string key = ParseString(s, ref i, ref success);
			SkipWhite(s, ref i);
			if (!success || i >= s.Length || s[i] != ':') break;
			i++;
			// Duplicate keys keep the last value, because the Hashtable indexer overwrites.
			table[key] = ParseValue(s, ref i, ref success);
			SkipWhite(s, ref i);
			// A comma followed by '}' fails on the next pass, because a key must start with a
			// quote, so trailing commas are rejected.
			if (i < s.Length && s[i] == ',') { i++; continue; }
			if (i < s.Length && s[i] == '}') { i++; return table; }
			break;
		}
		success = false;
		return null;
	}

	static ArrayList ParseArray(string s, ref int i, ref bool success)
	{
		ArrayList list = new ArrayList();
		i++;
		SkipWhite(s, ref i);
		if (i < s.Length && s[i] == ']') { i++; return list; }
		while (success)
		{
			// A trailing comma fails inside ParseValue, since ']' cannot start a value.
			list.Add(ParseValue(s, ref i, ref success));
			SkipWhite(s, ref i);
			if (i < s.Length && s[i] == ',') { i++; continue; }
			if (i < s.Length && s[i] == ']') { i++; return list; }
			break;
		}
		success = false;
		return null;
	}

	static string ParseString(string s, ref int i, ref bool success)
	{
		StringBuilder sb = new StringBuilder();
		i++;
		while (i < s.Length)
		{
			char c = s[i++];
			// An unescaped quote ends the string; reaching the end of the text without one fails.
			if (c == '"') return sb.ToString();
			if (c != '\\') { sb.Append(c); continue; }
			if (i >= s.Length) break;
			c = s[i++];
			switch (c)
			{
				case 'b': sb.Append('\b'); break;
				case 'f': sb.Append('\f'); break;
				case 'n': sb.Append('\n'); break;
				case 'r': sb.Append('\r'); break;
				case 't': sb.Append('\t'); break;
				case 'u':
					int code;
					if (i + 4 > s.Length || !int.TryParse(s.Substring(i, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
					{
						success = false;
						return null;
					}
					sb.Append((char)code);
					i += 4;
					break;
				// Any other escaped character is kept as itself, so \" gives a quote, \/ gives a
				// slash and \q gives q.
				default: sb.Append(c); break;
			}
		}
		success = false;
		return null;
	}

	static object ParseNumber(string s, ref int i, ref bool success)
	{
		int start = i;
		while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
		string text = s.Substring(start, i - start);
		int whole;
		long big;
		double real;
		// Tried narrowest first: 42 gives int, 3000000000 gives long, and 1.5 or 1e3 gives double.
		if (int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out whole)) return whole;
		if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out big)) return big;
		if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out real)) return real;
		success = false;
		return null;
	}

	static void WriteValue(object value, StringBuilder sb)
	{
		// The order of tests matters. Strings, chars and enums are quoted before the IConvertible
		// branch can write them bare, and JsonInterface is tested before IDictionary and IList so
		// such objects always go through ToJsonObject.
		if (value == null)
			sb.Append("null");
		else if (value is string || value is char || value is Enum)
			WriteString(value.ToString(), sb);
		else if (value is bool)
			sb.Append((bool)value ? "true" : "false");
		else if (value is JsonInterface)
		{
			Hashtable table = new Hashtable();
			((JsonInterface)value).ToJsonObject(table);
			WriteValue(table, sb);
		}
		else if (value is IDictionary)
		{
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				if (!first) sb.Append(',');
				first = false;
				// Keys are written with ToString, so non-string keys come out as strings.
				WriteString(entry.Key.ToString(), sb);
				sb.Append(':');
				WriteValue(entry.Value, sb);
			}
			sb.Append('}');
		}
		else if (value is IList)
		{
			sb.Append('[');
			bool first = true;
			foreach (object item in (IList)value)
			{
				if (!first) sb.Append(',');
				first = false;
				WriteValue(item, sb);
			}
			sb.Append(']');
		}
		else if (value is IConvertible)
			sb.Append(((IConvertible)value).ToString(CultureInfo.InvariantCulture));
		else
			WriteString(value.ToString(), sb);
	}

	static void WriteString(string s, StringBuilder sb)
	{
		sb.Append('"');
		foreach (char c in s)
		{
			switch (c)
			{
				case '"': sb.Append("\\\""); break;
				case '\\': sb.Append("\\\\"); break;
				case '\b': sb.Append("\\b"); break;
				case '\f': sb.Append("\\f"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				case '\t': sb.Append("\\t"); break;
				default:
					if (c < ' ')
						sb.Append("\\u").Append(((int)c).ToString("x4"));
					else
						sb.Append(c);
					break;
			}
		}
		sb.Append('"');
	}
}
