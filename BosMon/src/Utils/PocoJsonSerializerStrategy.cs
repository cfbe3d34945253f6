using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace BosMon.Utils
{
	/// <summary>
	/// Default strategy: objects are written as their public instance properties and fields and read
	/// back into them by member name; dates are written as ISO 8601 UTC text.
	/// </summary>
	[GeneratedCode("simple-json", "1.0.0")]
	public class PocoJsonSerializerStrategy : IJsonSerializerStrategy
	{
		private const BindingFlags MemberFlags = BindingFlags.Public | BindingFlags.Instance;

		public virtual bool TrySerializeNonPrimitiveObject(object input, out object output)
		{
			if (input is DateTime)
			{
				output = ((DateTime)input).ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFFF'Z'", CultureInfo.InvariantCulture);
				return true;
			}
			if (input is DateTimeOffset)
			{
				output = ((DateTimeOffset)input).ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFFF'Z'", CultureInfo.InvariantCulture);
				return true;
			}
			if (input is Guid || input is Uri || input is TimeSpan)
			{
				output = Convert.ToString(input, CultureInfo.InvariantCulture);
				return true;
			}
			JsonObject obj = new JsonObject();
			Type type = input.GetType();
			foreach (PropertyInfo property in type.GetProperties(MemberFlags))
			{
				if (property.CanRead && property.GetIndexParameters().Length == 0)
				{
					obj[property.Name] = property.GetValue(input, null);
				}
			}
			foreach (FieldInfo field in type.GetFields(MemberFlags))
			{
				obj[field.Name] = field.GetValue(input);
			}
			output = obj;
			return true;
		}

		public virtual object DeserializeObject(object value, Type type)
		{
			if (type == null || (value != null && type.IsInstanceOfType(value) && !(value is IList && type.IsArray)))
			{
				return value;
			}
			Type nullableOf = Nullable.GetUnderlyingType(type);
			if (value == null)
			{
				return type.IsValueType && nullableOf == null ? Activator.CreateInstance(type) : null;
			}
			if (nullableOf != null)
			{
				return DeserializeObject(value, nullableOf);
			}
			string s = value as string;
			if (s != null)
			{
				if (type == typeof(DateTime))
					return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
				if (type == typeof(DateTimeOffset))
					return DateTimeOffset.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
				if (type == typeof(Guid))
					return new Guid(s);
				if (type == typeof(Uri))
					return new Uri(s, UriKind.RelativeOrAbsolute);
				if (type == typeof(TimeSpan))
					return TimeSpan.Parse(s, CultureInfo.InvariantCulture);
				if (type.IsEnum)
					return Enum.Parse(type, s, true);
			}
			if (type.IsEnum)
			{
				return Enum.ToObject(type, value);
			}
			IDictionary<string, object> dict = value as IDictionary<string, object>;
			if (dict != null)
			{
				return DeserializeDictionary(dict, type);
			}
			IList list = value as IList;
			if (list != null)
			{
				Type elementType = type.IsArray ? type.GetElementType()
					: type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
				IList result = type.IsArray ? (IList)Array.CreateInstance(elementType, list.Count)
					: (IList)Activator.CreateInstance(type.IsInterface ? typeof(List<>).MakeGenericType(elementType) : type);
				for (int i = 0; i < list.Count; i++)
				{
					object item = DeserializeObject(list[i], elementType);
					if (type.IsArray)
						result[i] = item;
					else
						result.Add(item);
				}
				return result;
			}
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		private object DeserializeDictionary(IDictionary<string, object> dict, Type type)
		{
			if (typeof(IDictionary).IsAssignableFrom(type) || (type.IsInterface && type.IsGenericType))
			{
				Type valueType = type.IsGenericType ? type.GetGenericArguments()[1] : typeof(object);
				IDictionary result = (IDictionary)Activator.CreateInstance(type.IsInterface ? typeof(Dictionary<,>).MakeGenericType(typeof(string), valueType) : type);
				foreach (KeyValuePair<string, object> pair in dict)
				{
					result[pair.Key] = DeserializeObject(pair.Value, valueType);
				}
				return result;
			}
			object obj = Activator.CreateInstance(type, true);
			foreach (KeyValuePair<string, object> pair in dict)
			{
				PropertyInfo property = type.GetProperty(pair.Key, MemberFlags);
				if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
				{
					property.SetValue(obj, DeserializeObject(pair.Value, property.PropertyType), null);
					continue;
				}
				FieldInfo field = type.GetField(pair.Key, MemberFlags);
				if (field != null && !field.IsInitOnly)
				{
					field.SetValue(obj, DeserializeObject(pair.Value, field.FieldType));
				}
			}
			return obj;
		}
	}
}
