/*
 * Collection editor that searches its form's control tree for a PropertyGrid when the form is
 * built and remembers it, so callers can reach it through GetPropertyGrid.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;

class PropertyGridCollectionEditor : CollectionEditor
{
    private PropertyGrid propertyGrid;

    public PropertyGridCollectionEditor(Type type) : base(type)
    {
    }

    public PropertyGrid GetPropertyGrid()
    {
        return propertyGrid;
    }

    protected override CollectionForm CreateCollectionForm()
    {
        var form = base.CreateCollectionForm();

        FindPropertyGrid(form);

        return form;
    }

    /// <summary>
    /// Depth-first search that stops at the first PropertyGrid found; the field stays null until a
    /// form has been created that contains a grid.
    /// </summary>
    private bool FindPropertyGrid(Control control)
    {
        Control child;

        if (control is PropertyGrid)
        {
            propertyGrid = (PropertyGrid)control;
            return true;
        }

        foreach (Control item in control.Controls)
        {
            child = item;

            if (FindPropertyGrid(child)) return true;
        }

        return false;
    }
}
