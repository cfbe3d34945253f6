/*
 * Converts CellPadding values to and from text, and to an InstanceDescriptor for designer code
 * serialization. It also exposes the four sides as sub-properties that can be edited separately.
 * The text form is four integers in the order Left, Right, Top, Bottom, joined by the culture's
 * list separator. ConvertTo writes that form and ConvertFrom reads it back, so the two round-trip.
 * CreateInstance and GetProperties let a property grid edit each side and rebuild the value.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using XPTable.Models;

internal sealed class CellPaddingConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        if (sourceType == typeof(string))
        {
            return true;
        }

        return base.CanConvertFrom(context, sourceType);
    }

    /// <summary>
    /// Only InstanceDescriptor is added here; conversion to string is already allowed by the base
    /// TypeConverter, and ConvertTo handles it below.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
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
            string text = ((string) value).Trim();
            // Blank or whitespace-only text gives null rather than a zero padding.
            if (text.Length == 0)
            {
                return null;
            }

            if (culture == null)
            {
                culture = CultureInfo.CurrentCulture;
            }

            // Every character of the list separator counts as a split point, so "1, 2, 3, 4" with
            // a comma separator yields "1", " 2", " 3", " 4"; int.Parse accepts the leading
            // spaces.
            char[] separator = culture.TextInfo.ListSeparator.ToCharArray();
            string[] items = text.Split(separator);
            // Fewer than four parts give null; parts beyond the fourth are ignored.
            if (items.Length < 4)
            {
                return null;
            }

            // Argument order Left, Right, Top, Bottom matches the order ConvertTo writes and
            // CreateInstance passes.
            return new CellPadding(int.Parse(items[0]), int.Parse(items[1]), int.Parse(items[2]),
                int.Parse(items[3]));
        }

        return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
        Type destinationType)
    {
        if (destinationType == null)
        {
            throw new ArgumentNullException(nameof(destinationType));
        }

        if (destinationType == typeof(string) && value is CellPadding)
        {
            var padding = (CellPadding) value;

            if (culture == null)
            {
                culture = CultureInfo.CurrentCulture;
            }

            // The space after the separator is only for readability; ConvertFrom's int.Parse
            // tolerates it when reading back.
            string separator = culture.TextInfo.ListSeparator + " ";
            var converter = TypeDescriptor.GetConverter(typeof(int));
            var values = new string[4];
            values[0] = converter.ConvertToString(context, culture, padding.Left);
            values[1] = converter.ConvertToString(context, culture, padding.Right);
            values[2] = converter.ConvertToString(context, culture, padding.Top);
            values[3] = converter.ConvertToString(context, culture, padding.Bottom);

            return string.Join(separator, values);
        }

        if (destinationType == typeof(InstanceDescriptor) && value is CellPadding)
        {
            var padding = (CellPadding) value;

            var types = new Type[4];
            types[0] = types[1] = types[2] = types[3] = typeof(int);

            // Looks up the public constructor taking four ints; if there is none, control falls
            // through to the base conversion, which throws for this destination.
            var constructorInfo = typeof(CellPadding).GetConstructor(types);
            if (constructorInfo != null)
            {
                var values = new object[4];
                values[0] = padding.Left;
                values[1] = padding.Right;
                values[2] = padding.Top;
                values[3] = padding.Bottom;

                return new InstanceDescriptor(constructorInfo, values);
            }
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
    {
        // Keys must match the property names returned by GetProperties, and each entry must unbox
        // to int or the cast throws.
        int left = (int) propertyValues["Left"];
        int right = (int) propertyValues["Right"];
        int top = (int) propertyValues["Top"];
        int bottom = (int) propertyValues["Bottom"];

        return new CellPadding(left, right, top, bottom);
    }

    public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
    {
        return true;
    }

    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value,
        Attribute[] attributes)
    {
        PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(CellPadding), attributes);

        var names = new string[4];
        names[0] = "Left";
        names[1] = "Right";
        names[2] = "Top";
        names[3] = "Bottom";

        // Sorting by this name list shows the sides in constructor order instead of alphabetical
        // order.
        return props.Sort(names);
    }

    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
        return true;
    }
}
