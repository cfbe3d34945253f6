/// <summary>
/// Text constants shared by the popup: label texts and separators, the integer format for status
/// numbers, the popup-time settings key and the newline that joins display lines.
/// </summary>
static class FormStrings
{
    public const string FORM_LABEL_IN_PROGRESS = "W toku...";
    public const string FORM_LABEL_TEXT_TRIMMED = "...";
    public const string FORM_LABEL_DESCRIPTION_SEPARATOR = " -";

    public const string FORM_UNKNOWN_TELEGRAM = "(*NIEZNANY TELEGRAM*)";
    public const string FORM_MISSING_DESCRIPTION_STATUS = " - Brak opisu dla statusu ";

    public const string FORM_AN_INTEGER = "D";

    public const string POPUP_TIME = "PopupTelegram/PopupTime";

    public const string POCSAG_IN_TELEGRAM = "\n";
}
