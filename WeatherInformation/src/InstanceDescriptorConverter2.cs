/*
 * Type converter that lets design-time serialization describe a DefaultColumn as a call to its
 * public parameterless constructor. It returns an InstanceDescriptor marked incomplete, so the
 * serializer still writes the property values after construction. Any other value or target type
 * goes to the base TypeConverter behaviour.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

internal sealed class InstanceDescriptorConverter2 : TypeConverter
{
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        if (destinationType == typeof(InstanceDescriptor))
        {
            return true;
        }

        return base.CanConvertTo(context, destinationType);
    }



    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(InstanceDescriptor) && value is DefaultColumn)
        {
            ConstructorInfo constructor = typeof(DefaultColumn).GetConstructor(new Type[0]);

            // Without a public parameterless constructor, conversion falls through to the base
            // implementation.
            if (constructor != null)
            {
                // No arguments; false marks the description incomplete, so properties are
                // serialized separately.
                return new InstanceDescriptor(constructor, null, false);
            }
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }
}
