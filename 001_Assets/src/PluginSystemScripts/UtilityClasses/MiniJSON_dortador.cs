/*
 * Converts JSON text into Hashtable, ArrayList, string, double, bool and null values, and back.
 * Parsing is a recursive descent over one index passed by ref. Every helper throws on bad input,
 * and only jsonDecode catches. Encoding walks the value the same way into one StringBuilder.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

// JSON плагин-системы: строка -> Hashtable / ArrayList / string / double / bool / null, и обратно
public class MiniJSON_dortador
{
	// returns null if the string is not valid json
	public static object jsonDecode(string json)
	{
		if (json == null)
			return null;
		int index = 0;
		try
		{
			// Text after the first value is not checked, so "{}x" gives an empty table. Empty or
			// truncated input throws inside and comes back as null, the same result as the literal
			// null.
			return parseValue(json, ref index);
		}
		catch (Exception)
		{
			return null;
		}
	}

	public static string jsonEncode(object json)
	{
		StringBuilder builder = new StringBuilder();
		encodeValue(json, builder);
		return builder.ToString();
	}

	static void skipWhitespace(string json, ref int index)
	{
		while (index < json.Length && char.IsWhiteSpace(json[index]))
			index++;
	}

	static object parseValue(string json, ref int index)
	{
		skipWhitespace(json, ref index);
		// Indexing past the end throws here, which is how truncated input is rejected.
		char c = json[index];
		if (c == '{')
		{
			Hashtable table = new Hashtable();
			index++;
			skipWhitespace(json, ref index);
			if (json[index] == '}') { index++; return table; }
			while (true)
			{
				skipWhitespace(json, ref index);
				string key = parseString(json, ref index);
				skipWhitespace(json, ref index);
				if (json[index++] != ':')
					throw new FormatException("':' expected");
				// A repeated key keeps its last value.
				table[key] = parseValue(json, ref index);
				skipWhitespace(json, ref index);
				c = json[index++];
				if (c == '}')
					return table;
				if (c != ',')
					throw new FormatException("',' expected");
			}
		}
		if (c == '[')
		{
			ArrayList array = new ArrayList();
			index++;
			skipWhitespace(json, ref index);
			if (json[index] == ']') { index++; return array; }
			while (true)
			{
				array.Add(parseValue(json, ref index));
				skipWhitespace(json, ref index);
				c = json[index++];
				if (c == ']')
					return array;
				if (c != ',')
					throw new FormatException("',' expected");
			}
		}
		if (c == '"')
			return parseString(json, ref index);
		if (string.CompareOrdinal(json, index, "true", 0, 4) == 0) { index += 4; return true; }
		if (string.CompareOrdinal(json, index, "false", 0, 5) == 0) { index += 5; return false; }
		if (string.CompareOrdinal(json, index, "null", 0, 4) == 0) { index += 4; return null; }
		int start = index;
		// A number is the longest run of these characters and always becomes a double, so "-1.5e2"
		// gives -150. A run such as "1.2.3" makes double.Parse throw.
		while (index < json.Length && "+-0123456789.eE".IndexOf(json[index]) != -1)
			index++;
		return double.Parse(json.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	static string parseString(string json, ref int index)
	{
		if (json[index++] != '"')
			throw new FormatException("string expected");
		StringBuilder builder = new StringBuilder();
		while (true)
		{
			char c = json[index++];
			if (c == '"')
				return builder.ToString();
			if (c != '\\')
			{
				builder.Append(c);
				continue;
			}
			c = json[index++];
			switch (c)
			{
				case 'b': builder.Append('\b'); break;
				case 'f': builder.Append('\f'); break;
				case 'n': builder.Append('\n'); break;
				case 'r': builder.Append('\r'); break;
				case 't': builder.Append('\t'); break;
				case 'u': builder.Append((char)int.Parse(json.Substring(index, 4), NumberStyles.HexNumber)); index += 4; break;
				// Other escapes, such as \" \\ and \/, append the escaped character itself.
				default: builder.Append(c); break;
			}
		}
	}

	/// <summary>
	/// Test order matters: strings and dictionaries are also enumerable, so they must be caught
	/// before the IEnumerable branch, and bool before the IConvertible one.
	/// </summary>
	static void encodeValue(object value, StringBuilder builder)
	{
		if (value == null)
			builder.Append("null");
		else if (value is string || value is char)
			encodeString(value.ToString(), builder);
		else if (value is bool)
			builder.Append((bool)value ? "true" : "false");
		else if (value is IDictionary)
		{
			builder.Append('{');
			bool first = true;
			// Hashtable has no fixed key order, so the same table can encode with its keys in
			// different orders.
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				if (!first)
					builder.Append(',');
				encodeString(entry.Key.ToString(), builder);
				builder.Append(':');
				encodeValue(entry.Value, builder);
				first = false;
			}
			builder.Append('}');
		}
		else if (value is IEnumerable)
		{
			builder.Append('[');
			bool first = true;
			foreach (object item in (IEnumerable)value)
			{
				if (!first)
					builder.Append(',');
				encodeValue(item, builder);
				first = false;
			}
			builder.Append(']');
		}
		else if (value is IConvertible && !(value is Enum) && !(value is DateTime))
			builder.Append(Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
		else
			encodeString(value.ToString(), builder);
	}

	static void encodeString(string value, StringBuilder builder)
	{
		builder.Append('"');
		foreach (char c in value)
		{
			switch (c)
			{
				case '"': builder.Append("\\\""); break;
				case '\\': builder.Append("\\\\"); break;
				case '\b': builder.Append("\\b"); break;
				case '\f': builder.Append("\\f"); break;
				case '\n': builder.Append("\\n"); break;
				case '\r': builder.Append("\\r"); break;
				case '\t': builder.Append("\\t"); break;
				default:
					if (c < ' ')
						builder.Append("\\u" + ((int)c).ToString("x4"));
					else
						builder.Append(c);
					break;
			}
		}
		builder.Append('"');
	}
}
