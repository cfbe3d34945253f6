/// <summary>
/// The texts of the config page (its resource is not in the source): each returns its own name, but the import's
/// file filter (all files).
/// </summary>
internal static class StringResources
{
    internal const string CloneAction = "CloneAction";
    internal const string CloneActionNamePrefix = "CloneActionNamePrefix";
    internal const string ColumnDescription = "ColumnDescription";
    internal const string ColumnName = "ColumnName";
    internal const string ConfigPageCaption = "ConfigPageCaption";
    internal const string ConfigPageSubCaption = "ConfigPageSubCaption";
    internal const string ContextMenuFontName = "ContextMenuFontName";
    internal const string DeleteActionButton = "DeleteActionButton";
    internal const string DeleteActionQuestion = "DeleteActionQuestion";
    internal const string DeleteActionQuestionCaption = "DeleteActionQuestionCaption";
    internal const string EditAction = "EditAction";
    internal const string ElriDorLinkUrl = "ElriDorLinkUrl";
    internal const string ImportAction = "ImportAction";
    internal const string InfoLabelText = "InfoLabelText";
    internal const string LoadFileEqualFileErrorMessagePart1 = "LoadFileEqualFileErrorMessagePart1";
    internal const string LoadFileEqualFileErrorMessagePart2 = "LoadFileEqualFileErrorMessagePart2";
    internal const string NewAction = "NewAction";
    internal const string NewActionButton = "NewActionButton";
    internal const string OpenFileDialog_Filter = "*.*|*.*";
    internal const string OpenFileDialog_Title = "OpenFileDialog_Title";
    internal const string SystemActionDescription = "SystemActionDescription";
    internal const string TestLinkText = "TestLinkText";
    internal const string UserActionDescription = "UserActionDescription";
}
