/*
 * Builds the text that a popup shows for a received telegram. A non-empty custom text from the
 * alarm template wins, with its variables substituted. Otherwise the text depends on whether the
 * telegram is POCSAG, FMS or of another kind, and each case prefers the short description, then
 * the long one, then the telegram's formatted value. Lines are joined with a newline, which
 * NotificationPopup.ShowMessage later splits and rejoins with a separator.
 */
using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;

internal sealed class TelegramNotification : ProgressBase
{
    private ITelegram telegram;
    private IVariablesCollection variables;
    private AlarmSettingsTemplate template;

    public TelegramNotification(int id, ITelegram tel, IVariablesCollection vars, AlarmSettingsTemplate tmp)
    {
        this.telegram = tel;
        this.variables = vars;
        this.template = tmp;
    }

    public ITelegram GetTelegram() => this.telegram;
    public void SetTelegram(ITelegram value) => this.telegram = value;

    public string BuildDisplayText()
    {
        // The template is read only when variables is present, so tmp may be null only if vars is
        // null. When either is missing or the custom text is empty, the text is built from the
        // telegram instead.
        if (variables != null && !(string.IsNullOrEmpty(template.GetCustomText())))
        {
            return variables.ReplaceVariables(template.GetCustomText());
        }
        else
        {
            if (telegram == null) return FormStrings.FORM_UNKNOWN_TELEGRAM;
            else
            {
                // The description comes from the extension slot of the descriptions plugin; a null
                // description makes each branch fall back to GetFormattedValue.
                IDescription desc = (IDescription)telegram.Extensions[AddTelegramDescriptions.AddTelegramDescriptionsPlugin.TelegramDescriptionIndex];
                if (telegram as PocsagTelegram != null)
                {
                    PocsagTelegram t = (PocsagTelegram)telegram;
                    string str;
                    if (desc != null)
                    {
                        if (!string.IsNullOrEmpty(desc.ShortDescription)) str = desc.ShortDescription;
                        else if (!string.IsNullOrEmpty(desc.LongDescription)) str = desc.LongDescription;
                        else str = t.GetFormattedValue();
                    }
                    else
                    {
                        str = t.GetFormattedValue();
                    }
                    // For POCSAG the chosen name forms the first line and the message the second;
                    // for example, short description "X" and message "M" give "X\nM".
                    return str + FormStrings.POCSAG_IN_TELEGRAM + t.Message;
                }
                else
                {
                    FmsTelegram t;
                    if ((t = telegram as FmsTelegram) != null)
                    {
                        string str;
                        // FMS needs the richer vehicle description; any other description type
                        // counts as missing, so only the formatted value and the missing-status
                        // text are shown.
                        VehicleWithStatusDescription desc2 = desc as VehicleWithStatusDescription;
                        if (desc2 != null)
                        {
                            if (!string.IsNullOrEmpty(desc2.ShortDescription)) str = desc2.ShortDescription;
                            else if (!string.IsNullOrEmpty(desc2.LongDescription)) str = desc2.LongDescription;
                            else str = t.GetFormattedValue();
                            StatusDescription s = desc2.StatusDescription;
                            if (s != null)
                            {
                                // The status text becomes a second line. Without a status
                                // description, the status number is appended in format "D" on the
                                // same line; for example, status 3 gives the missing-status
                                // constant followed by "3".
                                if (!string.IsNullOrEmpty(s.ShortDescription)) str += FormStrings.POCSAG_IN_TELEGRAM + s.ShortDescription;
                                else if (!string.IsNullOrEmpty((s.LongDescription))) str += FormStrings.POCSAG_IN_TELEGRAM + s.LongDescription;
                                else str += FormStrings.FORM_MISSING_DESCRIPTION_STATUS + t.Status.ToString(FormStrings.FORM_AN_INTEGER);
                            }
                            else
                            {
                                str += FormStrings.FORM_MISSING_DESCRIPTION_STATUS + t.Status.ToString(FormStrings.FORM_AN_INTEGER);
                            }
                        }
                        else
                        {
                            str = t.GetFormattedValue() + FormStrings.FORM_MISSING_DESCRIPTION_STATUS + t.Status.ToString(FormStrings.FORM_AN_INTEGER);
                        }
                        // When bit value 2 of Flags is set, the telegram's message is added as a
                        // further line.
                        if ((t.Flags & 2u) == 2u)
                        {
                            str += FormStrings.POCSAG_IN_TELEGRAM + t.Message;
                        }
                        return str;
                    }
                    else
                    {
                        // Any other telegram type gets a single line, chosen in the same order:
                        // short description, long description, formatted value.
                        if (desc != null)
                        {
                            if (!string.IsNullOrEmpty(desc.ShortDescription)) return desc.ShortDescription;
                            else if (!string.IsNullOrEmpty(desc.LongDescription)) return desc.LongDescription;
                            else return telegram.GetFormattedValue();
                        }
                        else return telegram.GetFormattedValue();
                    }
                }
            }
        }
    }
}
