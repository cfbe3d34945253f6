using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using XPTable.Models;

namespace XPTable.Models;

/// <summary>
/// Makes the Cell padding types viable by the .NET serialization engine and .NET Framework. 
/// </summary>
public sealed class CellPaddingConverter : TypeConverter
{
    /// <summary>
    /// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
    /// </summary>
    /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
    /// <param name="sourceType">A Type that represents the type you want to convert from.</param>
    /// <returns>True if this converter can perform the conversion; otherwise, false.</returns>
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        // Can we convert from type to a string value
        if (sourceType == typeof(string))
        {
            return true;
        }

        return base.CanConvertFrom(context, sourceType);
    }

    /// <summary>
    /// Returns whether this converter can convert the object to the specified type, using the specified context.
    /// </summary>
    /// <param name="context"></param>
    /// <param name="destinationType">A Type that represents the type you want to convert to.</param>
    /// <returns></returns>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        // Can we convert from the type to an InstanceDescriptor
        if (destinationType == typeof(InstanceDescriptor))
        {
            return true;
        }

        return base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// Converts the given object to the type of this converter, using the specified context and culture information.
    /// </summary>
    /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
    /// <param name="culture">The CultureInfo to use as the current culture.</param>
    /// <param name="value">The Object to convert.</param>
    /// <returns>An Object that represents the converted value.</returns>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        // Convert from string to object
        if (value is string)
        {
            // Text form is "left, top, right, bottom" joined by the culture's list separator.
            // Blank or white-space text gives null, not a padding.
            string strValue = ((string) value).Trim();

            // Empty padding
            if (strValue.Length == 0)
            {
                return null;
            }

            // Split to 4 parts
            if (culture == null)
            {
                culture = CultureInfo.CurrentCulture;
            }

            // Every character of the list separator splits. For example, "," in en-US and ";" in
            // de-DE. Fewer than four parts gives null, and parts after the fourth are ignored.
            char[] separator = culture.TextInfo.ListSeparator.ToCharArray();
            string[] rawValues = strValue.Split(separator);
            if (rawValues.Length < 4)
            {
                return null;
            }

            // Create CellPadding from these 4
            return new CellPadding(int.Parse(rawValues[0]), int.Parse(rawValues[1]),
                                   int.Parse(rawValues[2]), int.Parse(rawValues[3]));
        }

        return base.ConvertFrom(context, culture, value);
    }

    /// <summary>
    /// Converts the given value object to the specified type, using the specified context and culture information.
    /// </summary>
    /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
    /// <param name="culture">A CultureInfo. If null is passed, the current culture is assumed.</param>
    /// <param name="value">The Object to convert.</param>
    /// <param name="destinationType">The Type to convert the value parameter to.</param>
    /// <returns>An Object that represents the converted value.</returns>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
                                     Type destinationType)
    {
        // A null destination type throws before any conversion is tried.
        if (destinationType == null)
        {
            throw new ArgumentNullException("destinationType");
        }

        // Convert cell padding to string
        if (destinationType == typeof(string) && value is CellPadding)
        {
            var padding = (CellPadding) value;
            if (culture == null)
            {
                culture = CultureInfo.CurrentCulture;
            }
            // For example, left 1, top 2, right 3, bottom 4 in en-US gives "1, 2, 3, 4". That is
            // the same order ConvertFrom reads.
            string separator = culture.TextInfo.ListSeparator + " ";
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(int));
            string[] values = new string[4];
            values[0] = converter.ConvertToString(context, culture, padding.GetLeft());
            values[1] = converter.ConvertToString(context, culture, padding.GetTop());
            values[2] = converter.ConvertToString(context, culture, padding.GetRight());
            values[3] = converter.ConvertToString(context, culture, padding.GetBottom());
            return string.Join(separator, values);
        }

        // Convert cell padding to instance descriptor
        if (destinationType == typeof(InstanceDescriptor) && value is CellPadding)
        {
            var padding = (CellPadding) value;
            var ctorTypes = new Type[4];
            Type type;
            // Looks up a constructor taking four ints. Without one, control falls through to the
            // base converter, which does not produce an InstanceDescriptor.
            ctorTypes[0] = type = typeof(int);
            ctorTypes[1] = type = type;
            ctorTypes[2] = type = type;
            ctorTypes[3] = type = type;
            ConstructorInfo ctor = typeof(CellPadding).GetConstructor(ctorTypes);
            if (ctor != null)
            {
                var args = new object[4];
                args[0] = padding.GetLeft();
                args[1] = padding.GetTop();
                args[2] = padding.GetRight();
                args[3] = padding.GetBottom();

                return new InstanceDescriptor(ctor, args);
            }
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }

    /// <summary>
    /// Re-creates an Object given a set of property values for the object.
    /// </summary>
    /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
    /// <param name="propertyValues">An IDictionary of new property values.</param>
    /// <returns>An Object representing the given IDictionary, or null if the object cannot be created.</returns>
    public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
    {
        // Keys and casts must match exactly. A missing key or a value that is not a boxed int
        // throws on the unboxing cast.
        int left = (int) propertyValues["Left"];
        int top = (int) propertyValues["Top"];
        int right = (int) propertyValues["Right"];
        int bottom = (int) propertyValues["Bottom"];

        var padding = new CellPadding(left, top, right, bottom);

        return padding;
    }

    /// <summary>
    /// Determines if changing a value on this object should require a call to CreateInstance to create a new value.
    /// </summary>
    /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
    /// <returns>True if changing a property on this object requires a call to CreateInstance; otherwise, false.</returns>
    public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
    {
        // Each edit to Left, Top, Right or Bottom in a property grid builds a new CellPadding
        // through CreateInstance.
        return true;
    }

    /// <summary>
    /// Returns a collection of properties for the type of array specified by the value parameter.
    /// </summary>
    /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
    /// <param name="value">An Object that specifies the type of array for which to get properties.</param>
    /// <param name="attributes">An array of type Attribute that is used as a filter.</param>
    /// <returns>A PropertyDescriptorCollection with the properties that are exposed for this data type, 
    /// or null if there are no properties.</returns>
    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value,
                                                               Attribute[] attributes)
    {
        PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(CellPadding), attributes);
        string[] sortProperties = new string[4];
        sortProperties[0] = "Left";
        sortProperties[1] = "Top";
        sortProperties[2] = "Right";
        sortProperties[3] = "Bottom";
        // Fixes the grid order to left, top, right, bottom, matching the text form and the
        // constructor, instead of alphabetical.
        return properties.Sort(sortProperties);
    }

    /// <summary>
    /// Determines if this object supports properties.
    /// </summary>
    /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
    /// <returns>True if GetProperties should be called to find the properties of this object; otherwise, false.</returns>
    public override bool GetPropertiesSupported(ITypeDescriptorContext context)
    {
        return true;
    }
}
