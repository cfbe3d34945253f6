/*
 * Type converter that lets design-time code serialization describe a GridRow as a call to its
 * parameterless constructor. It declares InstanceDescriptor as a supported target and builds a
 * no-argument descriptor for GridRow values. Any other value or target goes to the base converter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

internal sealed class InstanceDescriptorConverter : TypeConverter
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
		if (destinationType == typeof(InstanceDescriptor) && value is GridRow)
		{
			ConstructorInfo constructor = typeof(GridRow).GetConstructor(new Type[0]);

			if (constructor != null)
			{
				// Passing false marks the description as incomplete, so the serializer also writes
				// the object's settable properties after construction.
				return new InstanceDescriptor(constructor, null, false);
			}
		}

		return base.ConvertTo(context, culture, value, destinationType);
	}
}
