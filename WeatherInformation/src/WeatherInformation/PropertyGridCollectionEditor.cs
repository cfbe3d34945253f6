using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;


namespace WeatherInformation {

    // Collection editor that looks for the PropertyGrid inside the
    // collection form and makes it available to the caller.

    internal class PropertyGridCollectionEditor : CollectionEditor
    {
        // Hook into our propertygrid
        private PropertyGrid propertyGrid;

        /// <summary>
        /// Passes the collection item type to the base editor.
        /// </summary>
        public PropertyGridCollectionEditor(Type type) : base(type)
        {
        }

        public PropertyGrid GetPropertyGrid()
        {
            return propertyGrid;
        }

        // Hook into dialog creation to find our PropertyGrid
        protected override CollectionForm CreateCollectionForm()
        {
            // The grid is searched once for each collection form created, so GetPropertyGrid
            // returns null until a form exists.
            var i = base.CreateCollectionForm();
            FindPropertyGrid(i);
            return i;
        }

        // Find the property grid within the form (recursive)
        private bool FindPropertyGrid(Control a)
        {
            if (a is PropertyGrid)
            {
                propertyGrid = (PropertyGrid)a;
                return true;
            }

            foreach (Control k in a.Controls)
                if (FindPropertyGrid(k))
                    return true;

            return false;
        }
    }
}
