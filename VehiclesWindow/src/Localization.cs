/// <summary>
/// Texts of the remove questions; their wording is not in the repo, so each stands for its name.
/// </summary>
internal static class Localization
{
    public const string MSGBOX_CAPTION_ASKQUESTION = nameof(MSGBOX_CAPTION_ASKQUESTION);
    public const string MSG_QUERY_REMOVECONTROLLER = nameof(MSG_QUERY_REMOVECONTROLLER);
    public const string MSG_QUERY_REMOVEDEVICE = nameof(MSG_QUERY_REMOVEDEVICE);
}
