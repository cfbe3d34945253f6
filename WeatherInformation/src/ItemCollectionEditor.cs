/*
 * Edits an item collection in the designer's collection dialog and forwards each item's value
 * changes to the collection's owner while the dialog is open. EditValue stores the collection,
 * subscribes every existing item, runs the base editor and unsubscribes all items afterwards.
 * Items added or removed in the dialog join or leave the collection at once. After editing, the
 * owning model's view is laid out and repainted.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;

/// <summary>
/// Editor kolekce položek.
/// </summary>
internal sealed class ItemCollectionEditor : PropertyGridCollectionEditor {

  /// <summary>
  /// Uchovává upravovanou kolekci.
  /// </summary>
  private ItemCollection source;

  /// <inheritdoc/>
  protected override CollectionForm CreateCollectionForm() {
    CollectionForm form;
    form = base.CreateCollectionForm();
    if (GetPropertyGrid() != null) {
      GetPropertyGrid().HelpVisible = true;
      GetPropertyGrid().HelpBackColor = Color.FromKnownColor(KnownColor.InactiveCaption);
      GetPropertyGrid().CommandsVisibleIfAvailable = true;
    }

    return form;
  }

  /// <inheritdoc/>
  protected override Type[] CreateNewItemTypes() {
    // CreateInstance casts every new instance to CellBase, so each type listed here must derive
    // from it.
    return new Type[] {
      typeof(WarningColumn),
      typeof(ItemAlignmentInfo),
      typeof(TextColumn),
      typeof(NumberColumn),
      typeof(CheckColumn),
      typeof(ImageColumn),
      typeof(ScaleRowData),
      typeof(DateColumn),
      typeof(ColorColumn),
      typeof(PercentColumn),
      typeof(TreeColumn)
    };
  }

  /// <inheritdoc/>
  protected override object CreateInstance(Type itemType) {
    CellBase instance;
    instance = (CellBase)base.CreateInstance(itemType);
    // EditValue sets source before the dialog opens, so new items join the collection immediately.
    source.Add(instance);
    instance.ValueChanged += item_ValueChanged;

    return instance;
  }

  /// <inheritdoc/>
  protected override void DestroyInstance(object instance) {
    if (instance != null && instance is CellBase) {
      CellBase item;
      item=(CellBase)instance;
      source.Remove(item);
      item.ValueChanged -= item_ValueChanged;
      // The item is disposed after removal, so it must not be reused.
      item.Dispose();
    }
    base.DestroyInstance(instance);
  }

  /// <inheritdoc/>
  public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
    source = (ItemCollection)value;

    foreach (CellBase item in source) {
      item.ValueChanged += item_ValueChanged;
    }

    object obj;
    try {
      obj = base.EditValue(context, provider, value);
    } finally {
      // This also unsubscribes items created during editing, since they are in the collection by
      // then, and it runs even if the editor throws.
      foreach (CellBase item in source) {
        item.ValueChanged -= item_ValueChanged;
      }
    }
    WarningsModel parentControl;
    // context.Instance must be a WarningsModel; the cast throws otherwise.
    parentControl=(WarningsModel)context.Instance;
    if (parentControl.GetView() != null) {
      parentControl.GetView().PerformLayout();
      parentControl.GetView().Refresh();
    }
    return obj;
  }

  /// <summary>
  /// Předá změnu položky vlastníkovi kolekce.
  /// </summary>
  private void item_ValueChanged(object sender, ChangeEventArgs e) {
    WarningsModel parentControl;
    parentControl=source.GetOwner();
    parentControl.ApplyChange(e);
  }
}
