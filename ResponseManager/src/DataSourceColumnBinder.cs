/*
 * Builds a grid column model from property descriptors, one column per descriptor in collection
 * order, picking each column's kind from the property type's name, and turns values into cells
 * that fit that column kind.
 */
using System;
using System.Windows.Forms;

using System.ComponentModel;

using System.Data;
using System.Reflection;

namespace XPTable.Models;


public sealed class DataSourceColumnBinder
{
    // Methods
    public ColumnModel CreateColumnModel(PropertyDescriptorCollection descriptors)
    {
        ColumnModel item = new ColumnModel();
        int col = 0;
        // The index counts up from 0; an empty collection gives a model with no columns.
        foreach (PropertyDescriptor descriptor in descriptors)
        {
            Column column = this.CreateColumn(descriptor, col);
            item.Columns.Add(column);
            col++;
        }
        return item;
    }

    public Column CreateColumn(PropertyDescriptor descriptor, int col)
    {
        Type type = descriptor.PropertyType;
        string tn = type.Name;
        // Only the short type name is matched, so same-named types from other namespaces are
        // treated alike; the integer and floating types break out to become number columns.
        switch (tn)
        {
            case "Int16":
            case "Int32":
            case "Int64":
            case "Single":
            case "Double":
                break;
            case "DateTime":
                return new DateTimeColumn(descriptor.Name);
            case "Boolean":
                return new CheckBoxColumn(descriptor.Name);
            case "String":
            default:
                if (tn == StringTable.GetString(1770929283))
                    return new ColorColumn(descriptor.Name);
                // Names matching neither looked-up string become text columns; only a match on
                // this second one falls through to a number column.
                if (tn != StringTable.GetString(1770929325))
                    return new TextColumn(descriptor.Name);
                break;
        }
        // The range comes from the type's static MinValue and MaxValue fields, so Int16 gives
        // -32768 to 32767.
        FieldInfo fldMin = type.GetField("MinValue");
        FieldInfo fldMax = type.GetField("MaxValue");
        return new NumberColumn(descriptor.Name) { Minimum = Convert.ToDouble(fldMin.GetValue(type)), Maximum = Convert.ToDouble(fldMax.GetValue(type)) };
    }

    /// <summary>
    /// Converts a value into a grid cell, depending on the kind of column it is shown in.
    /// </summary>
    public Cell CreateCell(Column col, object value)
    {
        switch (col.GetType().Name)
        {
            case "DateTimeColumn":
                return value == null ? new Cell() : new Cell(value.ToString());
            case "CheckBoxColumn":
                // Any value that is not a bool, null included, gives an unchecked box.
                bool val = value is bool && ((bool)value);
                return new Cell(String.Empty, val);

            default:
                return new Cell(value);
        }
    }
}
