/*
 * Edits a RowCollection of ChannelItem entries through the ObjectEditorBase editor. The collection
 * is kept in step as items are created or destroyed, and once editing ends the host control is
 * laid out and redrawn again.
 */
using System;
using System.ComponentModel;

internal sealed class ChannelCollectionEditor : ObjectEditorBase
{
    private RowCollection collection;

    public ChannelCollectionEditor( Type type ) : base(type)
    {
        collection = null;
    }

    public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object value )
    {
        EditorHost host;
        // Set before base.EditValue because CreateInstance and DestroyInstance write to this
        // collection, and they would throw while it is still null from the constructor.
        collection = (RowCollection)value;
        object result = base.EditValue(context, provider, value);
        try
        {
            host = (EditorHost)context.Instance;
        }
        catch
        {
            // When the edited instance is not an EditorHost and the cast fails, it is taken to be
            // a ChannelItem, and its host is fetched from it.
            host = ((ChannelItem)context.Instance).GetEditorHost();
        }
        if (host.GetControl() != null)
        {
            host.GetControl().PerformLayout();
            host.GetControl().Refresh();
        }
        return result;
    }

    protected override object CreateInstance( Type type )
    {
        ChannelItem item = (ChannelItem)base.CreateInstance(type);
        collection.AddSection(item);
        return item;
    }

    protected override void DestroyInstance( object instance )
    {
        if (instance != null && instance is ChannelItem)
        {
            ChannelItem item = (ChannelItem)instance;
            collection.RemoveSection(item);
        }
        base.DestroyInstance(instance);
    }
}
