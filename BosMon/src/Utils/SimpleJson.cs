using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace BosMon.Utils
{
	/// <summary>
	/// Small JSON reader/writer. Parsed objects become JsonObject, arrays JsonArray, integral numbers
	/// long, other numbers double; typed conversion goes through the serializer strategy.
	/// </summary>
	[GeneratedCode("simple-json", "1.0.0")]
	public static class SimpleJson
	{
		private static IJsonSerializerStrategy s_currentStrategy;

		public static IJsonSerializerStrategy CurrentJsonSerializerStrategy
		{
			get { return s_currentStrategy ?? (s_currentStrategy = new PocoJsonSerializerStrategy()); }
			set { s_currentStrategy = value; }
		}

		/// <summary>
		/// Throws SerializationException on invalid JSON.
		/// </summary>
		public static object DeserializeObject(string json)
		{
			object obj;
			if (TryDeserializeObject(json, out obj))
			{
				return obj;
			}
			throw new System.Runtime.Serialization.SerializationException("Invalid JSON string");
		}

		public static bool TryDeserializeObject(string json, out object obj)
		{
			obj = null;
			if (json == null)
			{
				return true;
			}
			int index = 0;
			bool success = true;
			obj = ParseValue(json, ref index, ref success);
			if (success)
			{
				SkipSpaces(json, ref index);
				success = index == json.Length;
			}
			if (!success)
			{
				obj = null;
			}
			return success;
		}

		public static T DeserializeObject<T>(string json)
		{
			return (T)DeserializeObject(json, typeof(T), null);
		}

		public static object DeserializeObject(string json, Type type, IJsonSerializerStrategy jsonSerializerStrategy)
		{
			object obj = DeserializeObject(json);
			return type == null || (obj != null && type.IsInstanceOfType(obj))
				? obj
				: (jsonSerializerStrategy ?? CurrentJsonSerializerStrategy).DeserializeObject(obj, type);
		}

		/// <summary>
		/// True only when the text is valid JSON holding an object (or null).
		/// </summary>
		public static bool TryDeserializeDictionary(string json, out IDictionary<string, object> dictionary)
		{
			object obj;
			dictionary = null;
			if (!TryDeserializeObject(json, out obj) || (obj != null && !(obj is IDictionary<string, object>)))
			{
				return false;
			}
			dictionary = (IDictionary<string, object>)obj;
			return true;
		}

		/// <summary>
		/// Converts a parsed JSON array whose items are all integral numbers.
		/// </summary>
		public static bool TryConvertToIntArray(object value, out int[] array)
		{
			array = null;
			IList list = value as IList;
			if (list == null)
			{
				return false;
			}
			int[] result = new int[list.Count];
			for (int i = 0; i < list.Count; i++)
			{
				object item = list[i];
				if (!(item is long || item is int) || Convert.ToInt64(item) < int.MinValue || Convert.ToInt64(item) > int.MaxValue)
				{
					return false;
				}
				result[i] = Convert.ToInt32(item);
			}
			array = result;
			return true;
		}

		public static string SerializeObject(object json)
		{
			return SerializeObject(json, CurrentJsonSerializerStrategy);
		}

		/// <summary>
		/// Returns null when a value cannot be serialized.
		/// </summary>
		public static string SerializeObject(object json, IJsonSerializerStrategy jsonSerializerStrategy)
		{
			StringBuilder sb = new StringBuilder();
			return SerializeValue(jsonSerializerStrategy, json, sb) ? sb.ToString() : null;
		}

		#region Parsing
		private static void SkipSpaces(string json, ref int index)
		{
			while (index < json.Length && char.IsWhiteSpace(json[index]))
			{
				index++;
			}
		}

		private static object ParseValue(string json, ref int index, ref bool success)
		{
			SkipSpaces(json, ref index);
			if (index >= json.Length)
			{
				success = false;
				return null;
			}
			char c = json[index];
			switch (c)
			{
				case '{':
					return ParseObject(json, ref index, ref success);
				case '[':
					return ParseArray(json, ref index, ref success);
				case '"':
					return ParseString(json, ref index, ref success);
			}
			if (c == '-' || char.IsDigit(c))
			{
				return ParseNumber(json, ref index, ref success);
			}
			foreach (KeyValuePair<string, object> literal in new[] { new KeyValuePair<string, object>("true", true), new KeyValuePair<string, object>("false", false), new KeyValuePair<string, object>("null", null) })
			{
				if (string.CompareOrdinal(json, index, literal.Key, 0, literal.Key.Length) == 0)
				{
					index += literal.Key.Length;
					return literal.Value;
				}
			}
			success = false;
			return null;
		}

		private static JsonObject ParseObject(string json, ref int index, ref bool success)
		{
			JsonObject obj = new JsonObject();
			index++;
			SkipSpaces(json, ref index);
			if (index < json.Length && json[index] == '}')
			{
				index++;
				return obj;
			}
			while (success)
			{
				SkipSpaces(json, ref index);
				if (index >= json.Length || json[index] != '"')
				{
					success = false;
					break;
				}
				string name = ParseString(json, ref index, ref success);
				SkipSpaces(json, ref index);
				if (!success || index >= json.Length || json[index] != ':')
				{
					success = false;
					break;
				}
				index++;
				object value = ParseValue(json, ref index, ref success);
				obj[name] = value;
				SkipSpaces(json, ref index);
				if (!success || index >= json.Length)
				{
					success = false;
					break;
				}
				if (json[index++] == '}')
				{
					return obj;
				}
				success = json[index - 1] == ',';
			}
			return null;
		}

		private static JsonArray ParseArray(string json, ref int index, ref bool success)
		{
			JsonArray array = new JsonArray();
			index++;
			SkipSpaces(json, ref index);
			if (index < json.Length && json[index] == ']')
			{
				index++;
				return array;
			}
			while (success)
			{
				array.Add(ParseValue(json, ref index, ref success));
				SkipSpaces(json, ref index);
				if (!success || index >= json.Length)
				{
					success = false;
					break;
				}
				if (json[index++] == ']')
				{
					return array;
				}
				success = json[index - 1] == ',';
			}
			return null;
		}

		private static string ParseString(string json, ref int index, ref bool success)
		{
			StringBuilder sb = new StringBuilder();
			index++;
			while (index < json.Length)
			{
				char c = json[index++];
				if (c == '"')
				{
					return sb.ToString();
				}
				if (c != '\\')
				{
					sb.Append(c);
					continue;
				}
				if (index >= json.Length)
				{
					break;
				}
				c = json[index++];
				switch (c)
				{
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'u':
						uint code;
						if (index + 4 > json.Length || !uint.TryParse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
						{
							success = false;
							return null;
						}
						sb.Append((char)code);
						index += 4;
						break;
					default: sb.Append(c); break;
				}
			}
			success = false;
			return null;
		}

		private static object ParseNumber(string json, ref int index, ref bool success)
		{
			int start = index;
			while (index < json.Length && "0123456789+-.eE".IndexOf(json[index]) >= 0)
			{
				index++;
			}
			string text = json.Substring(start, index - start);
			if (text.IndexOfAny(new[] { '.', 'e', 'E' }) < 0)
			{
				long l;
				if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
				{
					return l;
				}
			}
			double d;
			success = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
			return d;
		}
		#endregion

		#region Serializing
		private static bool SerializeValue(IJsonSerializerStrategy strategy, object value, StringBuilder sb)
		{
			if (value == null)
			{
				sb.Append("null");
				return true;
			}
			string s = value as string;
			if (s != null)
			{
				SerializeString(s, sb);
				return true;
			}
			if (value is bool)
			{
				sb.Append((bool)value ? "true" : "false");
				return true;
			}
			if (value is char)
			{
				SerializeString(value.ToString(), sb);
				return true;
			}
			if (value is Enum)
			{
				sb.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
				return true;
			}
			if (value is double || value is float || value is decimal)
			{
				sb.Append(Convert.ToDouble(value).ToString("r", CultureInfo.InvariantCulture));
				return true;
			}
			if (value is IConvertible && value.GetType().IsPrimitive)
			{
				sb.Append(((IConvertible)value).ToString(CultureInfo.InvariantCulture));
				return true;
			}
			IDictionary<string, object> dict = value as IDictionary<string, object>;
			if (dict != null)
			{
				return SerializeObject(strategy, dict.Keys, dict.Values, sb);
			}
			IDictionary dictionary = value as IDictionary;
			if (dictionary != null)
			{
				return SerializeObject(strategy, dictionary.Keys, dictionary.Values, sb);
			}
			IEnumerable enumerable = value as IEnumerable;
			if (enumerable != null)
			{
				sb.Append('[');
				bool first = true;
				foreach (object item in enumerable)
				{
					if (!first)
					{
						sb.Append(',');
					}
					if (!SerializeValue(strategy, item, sb))
					{
						return false;
					}
					first = false;
				}
				sb.Append(']');
				return true;
			}
			object output;
			return strategy.TrySerializeNonPrimitiveObject(value, out output) && SerializeValue(strategy, output, sb);
		}

		private static bool SerializeObject(IJsonSerializerStrategy strategy, IEnumerable keys, IEnumerable values, StringBuilder sb)
		{
			sb.Append('{');
			IEnumerator ke = keys.GetEnumerator();
			IEnumerator ve = values.GetEnumerator();
			bool first = true;
			while (ke.MoveNext() && ve.MoveNext())
			{
				if (!first)
				{
					sb.Append(',');
				}
				SerializeString(Convert.ToString(ke.Current, CultureInfo.InvariantCulture), sb);
				sb.Append(':');
				if (!SerializeValue(strategy, ve.Current, sb))
				{
					return false;
				}
				first = false;
			}
			sb.Append('}');
			return true;
		}

		private static void SerializeString(string s, StringBuilder sb)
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
						{
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						}
						else
						{
							sb.Append(c);
						}
						break;
				}
			}
			sb.Append('"');
		}
		#endregion
	}
}
