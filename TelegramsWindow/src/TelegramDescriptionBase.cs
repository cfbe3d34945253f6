/*
 * Base for telegram items whose description has a location; it passes construction on and makes
 * text field 06 the description's display location, or empty without a description.
 */
using BosMon.Data.Telegrams;
using BosMon.Data.Descriptions;

internal abstract class TelegramDescriptionBase<T0, T1> : TelegramRecordBase<T0, T1>
    where T0 : ITelegram
    where T1 : class, IDescriptionWithLocation
{
    protected TelegramDescriptionBase(T0 telegram, MainFormConfiguration data, System.Windows.Forms.DataGridViewCellStyle cellStyle)
        : base(telegram, data, cellStyle)
    {
    }

    public override string GetTextField06()
        => Description == null
               ? string.Empty
               : ((IDescriptionWithLocation)Description).GetDisplayLocation();
}
