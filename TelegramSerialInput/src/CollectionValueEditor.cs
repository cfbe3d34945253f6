using System;
using System.ComponentModel;

/// <summary>
/// Collection editor for the items of a row.
/// </summary>
internal sealed class CollectionValueEditor : ObjectEditorBase
{
    #region Members
    private ItemCollection2 displayMode;

    /// <summary>
    /// Initializes a new instance using the specified collection type.
    /// </summary>
    public CollectionValueEditor(Type t)
        : base(t) => this.displayMode = null;
    #endregion

    #region Methods

    /// <summary>
    /// Overrides System.Drawing.Design.UITypeEditor.EditValue(System.ComponentModel.ITypeDescriptorContext,System.IServiceProvider,System.Object).
    /// </summary>
    /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that can be used to gain additional context information.</param>
    /// <param name="provider">An System.IServiceProvider that this editor can use to obtain services.</param>
    /// <param name="value">The object to edit.</param>
    /// <returns>
    /// The new value of the object. If the value of the object has not changed, this should return the same object it was passed.
    /// </returns>
    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
        // The collection is stored before the base dialog opens, because CreateInstance and
        // DestroyInstance use it while the dialog is shown.
        this.displayMode = (ItemCollection2)value;
        object obj = base.EditValue(context, provider, value);
        // context.Instance must be a ChannelItem, otherwise the cast throws.
        ChannelItem channelItem = (ChannelItem)context.Instance;
        if (channelItem.GetParentModel() != null)
        {
            // Layout and refresh make added or removed items visible; they are skipped when there
            // is no parent model or owner control.
            if (channelItem.GetParentModel().GetOwnerControl() != null)
            {
                channelItem.GetParentModel().GetOwnerControl().PerformLayout();
                channelItem.GetParentModel().GetOwnerControl().Refresh();
            }
        }
        return obj;
    }

    /// <summary>
    /// Creates an instance of the type specified and adds it to the collection.
    /// </summary>
    /// <param name="t">The type to create an instance of.</param>
    /// <returns>
    /// An System.Object instance of the type specified.
    /// </returns>
    protected override object CreateInstance(Type t)
    {
        // A new item is added to the collection as soon as it is created.
        CellItem instance = (CellItem)base.CreateInstance(t);
        this.displayMode.Add(instance);
        return (object)instance;
    }

    /// <summary>
    /// Removes the instance from the collection.
    /// </summary>
    /// <param name="instance">The object instance.</param>
    protected override void DestroyInstance(object instance)
    {
        // Objects that are not CellItem are only passed on to the base class.
        if (instance != null && instance is CellItem)
        {
            CellItem instance1 = (CellItem)instance;
            this.displayMode.Remove(instance1);
        }
        base.DestroyInstance(instance);
    }
    #endregion
}
