using System.Windows.Forms;

using BosMon.Data;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;

partial class TelegramRecordBase<T0, T1>
{
    #region Fields
    private DataGridViewCellStyle _cellStyle;
    private MainFormConfiguration _data;
    private bool _isDisposed = false;
    private readonly string _telegramValue;

    private string _telegramTime = string.Empty;
    private string _telegramSource = string.Empty;

    // Cached source entry
    private static ITelegramSource _source;
    #endregion Fields

    #region Properties
    /// <summary>
    /// Gets stored telegram object
    /// </summary>
    public readonly T0 Telegram;

    /// <summary>
    /// Gets stored description object
    /// </summary>
    public readonly T1 Description;

    /// <summary>
    /// Gets locality object
    /// </summary>
    public readonly BosMon.Data.Location.ILocation Location;

    /// <summary>
    /// Gets keywords object
    /// </summary>
    public readonly BosMon.Data.Keyword.IAlarmKeywords Keywords;
    #endregion Properties

    #region Methods
    /// <summary>
    /// Returns whether this object has been disposed
    /// </summary>
    protected bool IsDisposed()
    {
        return this._isDisposed;
    }

    /// <summary>
    /// Releases managed resources
    /// </summary>
    /// <param name="disposing"><c>true</c> to release managed resources, <c>false</c> otherwise</param>
    protected virtual void _dispose(bool disposing)
    {
        // The guard makes repeated Dispose calls harmless, so the handler is removed exactly once.
        if (!this._isDisposed)
        {
            if (this.Description != null)
                this.Description.ItemModified -= this.OnDescriptionItemModified;

            // Set after unsubscribing, so an exception while unsubscribing leaves the object
            // marked as not disposed.
            this._isDisposed = true;
        }
    }

    /// <summary>
    /// Returns stored telegram object
    /// </summary>
    ITelegram ITelegramView.GetTelegram() { return this.Telegram; }

    /// <summary>
    /// Releases managed resources
    /// </summary>
    public void Dispose()
    {
        _dispose(true);
    }

    #region Serialization
    /// <summary>
    /// Writes this row and its telegram
    /// </summary>
    /// <param name="writer"><see cref="IBosMonSerializationWriter"/> to serialize with</param>
    /// <param name="additionalInfo"><see cref="IBosMonSerializationAdditionalInfo"/> to take additional serialization information from</param>
    public virtual void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
    {
        // The row's own display values and the nested telegram are written inside one Begin/End
        // pair, so a reader must expect both in one object.
        writer.Begin();

        // This object itself
        writer.Write(KW_FG_COLOUR, System.Drawing.ColorTranslator.ToHtml(this.GetCellStyle().ForeColor));
        // Colours are stored as HTML colour strings, so a named colour may be written by name and
        // others as a hex value.
        writer.Write(KW_BG_COLOUR, System.Drawing.ColorTranslator.ToHtml(this.GetCellStyle().BackColor));
        // This flag is always written as true by this class.
        writer.Write(KW_IS_TELEGRAM_OBJECT, true);
        // The source description is saved as shown at write time, not looked up again from the
        // source id.
        writer.Write(KW_SOURCE_DESC, _telegramSource);

        //  Telegram properties
        writer.Write(this.Telegram.GetSerializedObjectName(additionalInfo), this.Telegram, additionalInfo);
        
        writer.End();
    }

    /// <summary>
    /// Returns serialized object name for <see cref="IBosMonSerializable"/>
    /// </summary>
    /// <returns>Serialized object name</returns>
    public virtual string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
    {
        // This name is the same for all subclasses unless they override it.
        return "basicTelegramTabularDisplayItem";
    }
    #endregion Serialization
    #endregion Methods
}
