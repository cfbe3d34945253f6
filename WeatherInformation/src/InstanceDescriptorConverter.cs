using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

/// <summary>
/// A converter that converts a CellModel into a code based InstanceDescriptor.
/// </summary>
sealed class InstanceDescriptorConverter : TypeConverter
{
    /// <summary>
    /// Returns whether this converter can convert an object to
    /// the given type, using the specified context.
    /// </summary>
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType == typeof(InstanceDescriptor))
        {
            return true;
        }
        return base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// Converts a CellModel to an InstanceDescriptor.
    /// </summary>
    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        // Any other value or target type falls through to the base converter.
        if (destinationType == typeof(InstanceDescriptor) && value is CellModel)
        {
            // The descriptor always names the parameterless constructor, so serialized code
            // recreates a default CellModel and no state from the value is carried over.
            System.Reflection.ConstructorInfo constructor = typeof(CellModel).GetConstructor(new Type[0]);
            if (constructor != null)
            {
                // A null argument list matches the empty signature; false marks the descriptor
                // incomplete, so the serializer also writes the object's properties.
                return new InstanceDescriptor(constructor, null, false);
            }
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
