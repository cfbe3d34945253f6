/*
 * Converts CellPadding values to and from text for property grids, and to an InstanceDescriptor so
 * designer serialization can rebuild them through the four-int constructor. Text is read by
 * splitting on the culture's list separator and written by joining the values in left, top, right,
 * bottom order. CreateInstance and GetProperties use the same four StringTable keys in that same
 * order, so the grid can expand the value into sub-properties and rebuild it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

using XPTable.Models;

internal sealed class CellPaddingConverter : TypeConverter
{
	public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
	{
		// Only string input is handled here; any other source type is left to the base converter.
		if (sourceType == typeof(string))
		{
			return true;
		}
		return base.CanConvertFrom(context, sourceType);
	}

	public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
	{
		// An InstanceDescriptor lets designer serialization emit a constructor call for the value.
		if (destinationType == typeof(InstanceDescriptor))
		{
			return true;
		}
		return base.CanConvertTo(context, destinationType);
	}

	public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
	{
		if (value is string)
		{
			string text = ((string)value).Trim();
			// Blank or whitespace-only text yields null instead of throwing.
			if (text.Length == 0)
			{
				return null;
			}
			if (culture == null)
			{
				culture = CultureInfo.CurrentCulture;
			}
			// The text is split on each character of the list separator, so with "," the input "1,
			// 2, 3, 4" gives four parts. int.Parse tolerates the leading spaces.
			char[] separators = culture.TextInfo.ListSeparator.ToCharArray();
			string[] parts = text.Split(separators);
			// Fewer than four parts yields null. Parts after the fourth are ignored, and a part
			// that is not numeric makes int.Parse throw.
			if (parts.Length < 4)
			{
				return null;
			}
			return new CellPadding(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]));
		}
		return base.ConvertFrom(context, culture, value);
	}

	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
	{
		if (destinationType == null)
		{
			throw new ArgumentNullException(StringTable.Get(1770929981));
		}
		if (destinationType == typeof(string) && value is CellPadding)
		{
			CellPadding padding = (CellPadding)value;
			if (culture == null)
			{
				culture = CultureInfo.CurrentCulture;
			}
			// The join separator is the list separator followed by a further StringTable string.
			string separator = culture.TextInfo.ListSeparator + StringTable.Get(1770929986);
			TypeConverter intConverter = TypeDescriptor.GetConverter(typeof(int));
			string[] parts = new string[4];
			// Left, top, right, bottom is the order ConvertFrom reads back and the constructor
			// expects.
			parts[0] = intConverter.ConvertToString(context, culture, padding.GetLeft());
			parts[1] = intConverter.ConvertToString(context, culture, padding.GetTop());
			parts[2] = intConverter.ConvertToString(context, culture, padding.GetRight());
			parts[3] = intConverter.ConvertToString(context, culture, padding.GetBottom());
			return string.Join(separator, parts);
		}
		if (destinationType == typeof(InstanceDescriptor) && value is CellPadding)
		{
			CellPadding padding = (CellPadding)value;
			Type[] argumentTypes = new Type[] { typeof(int), typeof(int), typeof(int), typeof(int) };
			ConstructorInfo constructor = typeof(CellPadding).GetConstructor(argumentTypes);
			// Without a matching constructor, the value falls through to the base conversion.
			if (constructor != null)
			{
				object[] arguments = new object[4];
				arguments[0] = padding.GetLeft();
				arguments[1] = padding.GetTop();
				arguments[2] = padding.GetRight();
				arguments[3] = padding.GetBottom();
				return new InstanceDescriptor(constructor, arguments);
			}
		}
		return base.ConvertTo(context, culture, value, destinationType);
	}

	public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
	{
		// A missing or non-int entry makes the unboxing cast throw.
		return new CellPadding(
			(int)propertyValues[StringTable.Get(1770929994)],
			(int)propertyValues[StringTable.Get(1770930015)],
			(int)propertyValues[StringTable.Get(1770930021)],
			(int)propertyValues[StringTable.Get(1770930025)]);
	}

	public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
	{
		return true;
	}

	public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
	{
		// The sort puts the sub-properties in constructor argument order.
		PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(CellPadding), attributes);
		string[] order = new string[4];
		order[0] = StringTable.Get(1770929994);
		order[1] = StringTable.Get(1770930015);
		order[2] = StringTable.Get(1770930021);
		order[3] = StringTable.Get(1770930025);
		return properties.Sort(order);
	}

	public override bool GetPropertiesSupported(ITypeDescriptorContext context)
	{
		return true;
	}
}
