/*
 * ModuleBase kept off the designer and toolbox. It supplies empty group and display names, a new
 * DefaultEditor from CreateEditor, a new TextCellEditor from CreateDescriptor, and TextComparer as
 * the settings type.
 */
using System;

// ==========================================================================
// ==========================================================================
[System.ComponentModel.DesignTimeVisible(false)]
[System.ComponentModel.ToolboxItem(false)]
internal sealed class ModuleFactory : ModuleBase {
    public override string GetGroupName() {
        return "";
    }

    public override CellRenderer2 CreateEditor() {
        return new DefaultEditor();
    }

    public override string GetDisplayName() {
        return "";
    }

    public override CellEditor CreateDescriptor() {
        return new TextCellEditor();
    }

    public override Type GetSettingsType() {
        return typeof(TextComparer);
    }
}
