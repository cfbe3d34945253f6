using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;
using System.Windows.Forms;

/// <summary>
/// Telegram row for vehicle status telegrams: the text column shows the status's long
/// description, or the status number where there is none.
/// </summary>
internal sealed class VehicleStatusRow : TelegramDescriptionBase<StatusTelegram, VehicleWithStatusDescription>
{
    public VehicleStatusRow(MainFormConfiguration configuration, DataGridViewCellStyle cellStyle, StatusTelegram telegram)
        : base(telegram, configuration, cellStyle)
    {
    }

    public override string GetTextField23()
    {
        string description = Description?.StatusDescription?.GetDisplayLongDescription();
        return !string.IsNullOrEmpty(description) ? description : Telegram.Status.ToString();
    }
}
