using System;
using System.Drawing;
using System.Windows.Forms;

using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Keyword;
using BosMon.Data.Location;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;

using AddTelegramDescriptions;
using TelegramInformation;

/// <summary>
/// Base class for an individual row in a list of telegrams
/// </summary>
/// <typeparam name="T0">Static, exact type of <see cref="Telegram"/></typeparam>
/// <typeparam name="T1">Static, exact type of <see cref="Description"/></typeparam>
internal abstract partial class TelegramRecordBase<T0, T1> : ITelegramView, IBosMonSerializable, IDisposable where T0 : ITelegram where T1 : class, IDescription
{
    /// <summary>
    /// Initialises the base class for an individual row in a list of telegrams
    /// </summary>
    /// <param name="telegram">Telegram to be displayed</param>
    /// <param name="data">Configuration providing the date format</param>
    /// <param name="cellStyle">Initial cell style</param>
    public TelegramRecordBase(T0 telegram, MainFormConfiguration data, DataGridViewCellStyle cellStyle)
    {
        // A null telegram is rejected here because every displayed field and the serialized output
        // read from it.
        if (telegram == null)
            throw new BosMonArgumentNullException(nameof(telegram));


        this.Telegram = telegram;
        // The "as" casts leave Description, Location and Keywords null when an extension is
        // missing or of another type, and every getter below checks for that null before use.
        // Without 032's description slot (index -1, 032 not started) a row has no description.
        this.Description = AddTelegramDescriptionsPlugin.TelegramDescriptionIndex < 0 ? null : telegram.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] as T1;
        this.Location = telegram.Extensions[TelegramInformationPlugin.TelegramLocationIndex] as ILocation;
        this.Keywords = telegram.Extensions[TelegramInformationPlugin.TelegramKeywordsIndex] as IAlarmKeywords;

        // Subscribing makes the description hold a reference to this row, so Dispose must be
        // called to unsubscribe, or rows stay reachable for as long as the description lives.
        if (this.Description != null)
            this.Description.ItemModified += this.OnDescriptionItemModified;

        this._data = data;
        this._cellStyle = cellStyle;

        // The value is formatted once and cached, so later changes to the telegram's value are not
        // reflected in field 05.
        this._telegramValue = this.Telegram.GetFormattedValue();

        // Runs last because it needs Telegram and the configuration from _data to be set already.
        this.ResetView();
    }

    /// <summary>
    /// Called when description changes
    /// </summary>
    /// <param name="sender">Sender of the event</param>
    /// <param name="e">Event parameters</param>
    protected virtual void OnDescriptionItemModified(object sender, DescriptionItemModifiedEventArgs e)
    {
        // The base class shows no description-derived fields beyond 07 and 08, which read the
        // description on every call, so only subclasses that cache such text need to act here.
        this._refreshDisplayedDescriptionFields();
    }


    /// <summary>
    /// Refreshes displayed time and source. To be called when data changes
    /// </summary>
    public virtual void ResetView()
    {
        this._refreshDisplayedTelegramDate();
        this._refreshDisplayedTelegramSource();
    }

    private void _refreshDisplayedTelegramDate()
    {
        // Timestamp is taken as a count of ticks, and the resulting DateTime has an unspecified
        // kind, so no time zone conversion happens before formatting.
        var date = new DateTime(this.Telegram.Timestamp);

        // If the configuration was passed as null to the constructor, this throws, since the
        // constructor does not check it the way SetTimeFormat does.
        this._setTelegramTime(date.ToString(this.GetTimeFormat().GetDateFormat()));
    }

    private void _refreshDisplayedTelegramSource()
    {
        // Update display source description
        if (_source != null && this.Telegram.SourceId == _source.Id)
        {
            this._telegramSource = _source.SourceDescription;
        }
        else if (TelegramsPlugin.TelegramProcessor.Sources.TryGetValue(this.Telegram.SourceId, out _source))
        {
            this._telegramSource = _source.SourceDescription;
        }
        else
        {
            // An unknown source id shows as an empty cell, not an error.
            this._telegramSource = string.Empty;
        }
    }

    /// <summary>
    /// Refreshes all displayed description fields. To be called when data changes
    /// </summary>
    protected virtual void _refreshDisplayedDescriptionFields()
    {
        // nothing to do
    }

    /// <summary>
    /// Gets box display row style
    /// </summary>
    public virtual DataGridViewCellStyle GetCellStyle()
    {
        return this._cellStyle;
    }

    /// <summary>
    /// Sets box display row style
    /// </summary>
    /// <param name="value">Row style</param>
    public virtual void SetCellStyle(DataGridViewCellStyle value)
    {
        this._cellStyle = value;
    }

    /// <summary>
    /// Gets display configuration
    /// </summary>
    public virtual MainFormConfiguration GetTimeFormat()
    {
        return this._data;
    }

    /// <summary>
    /// Sets display configuration
    /// </summary>
    /// <param name="value">Display configuration</param>
    public virtual void SetTimeFormat(MainFormConfiguration value)
    {
        // The configuration is required because every date refresh reads the format from it.
        if (value == null)
            throw new BosMonArgumentNullException();


        this._data = value;
    }

    #region Direct pass-through values

    /// <summary>
    /// Gets telegram image
    /// </summary>
    /// <returns><c>null</c></returns>
    public virtual Image GetPreviewImage()
    {
        return null;
    }

    /// <summary>
    /// Gets telegram time
    /// </summary>
    public virtual string GetTextField01()
    {
        return this._telegramTime;
    }

    /// <summary>
    /// Sets time to be shown for the telegram
    /// </summary>
    /// <param name="value">Telegram time</param>
    protected virtual void _setTelegramTime(string value)
    {
        this._telegramTime = value;
    }

    /// <summary>
    /// Gets telegram address
    /// </summary>
    public virtual string GetTextField02()
    {
        return this.Telegram.Address;
    }

    /// <summary>
    /// Gets telegram type
    /// </summary>
    public virtual string GetTextField03()
    {

        return string.Empty;
    }

    /// <summary>
    /// Gets telegram value
    /// </summary>
    public virtual string GetTextField05()
    {
        return _telegramValue;
    }

    /// <summary>
    /// Gets text field 06, empty by default
    /// </summary>
    public virtual string GetTextField06()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets long telegram description
    /// </summary>
    public virtual string GetTextField07()
    {
        if (Description != null)
            return Description.GetDisplayLongDescription();
        else
            return string.Empty;
    }

    /// <summary>
    /// Gets short telegram description
    /// </summary>
    public virtual string GetTextField08()
    {
        if (Description != null)
            return Description.GetDisplayShortDescription();
        else
            return string.Empty;
    }

    /// <summary>
    /// Gets text field 09, empty by default
    /// </summary>
    public virtual string GetTextField09()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets text field 10, empty by default
    /// </summary>
    public virtual string GetTextField10()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets text field 11, empty by default
    /// </summary>
    public virtual string GetTextField11()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets text field 12, empty by default
    /// </summary>
    public virtual string GetTextField12()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets text field 13, empty by default
    /// </summary>
    public virtual string GetTextField13()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets text field 14, empty by default
    /// </summary>
    public virtual string GetTextField14()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets text field 15, empty by default
    /// </summary>
    public virtual string GetTextField15()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets text field 16, empty by default
    /// </summary>
    public virtual string GetTextField16()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets text field 17, empty by default
    /// </summary>
    public virtual string GetTextField17()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets text field 18, empty by default
    /// </summary>
    public virtual string GetTextField18()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets text field 19, empty by default
    /// </summary>
    public virtual string GetTextField19()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets text field 20, empty by default
    /// </summary>
    public virtual string GetTextField20()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets text field 21, empty by default
    /// </summary>
    public virtual string GetTextField21()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets text field 22, empty by default
    /// </summary>
    public virtual string GetTextField22()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets text field 23, empty by default
    /// </summary>
    public virtual string GetTextField23()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets text field 04, empty by default
    /// </summary>
    public virtual string GetTextField04()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets text field 31, empty by default
    /// </summary>
    public virtual string GetTextField31()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets text field 32, empty by default
    /// </summary>
    public virtual string GetTextField32()
    {
        return string.Empty;
    }

    /// <summary>
    /// Gets telegram source
    /// </summary>
    public virtual string GetTextField24()
    {
        return _telegramSource;
    }

    /// <summary>
    /// Sets source to be shown for the telegram
    /// </summary>
    /// <param name="value">Telegram source</param>
    protected virtual void SetSourceName(string value)
    {
        this._telegramSource = value;
    }

    /// <summary>
    /// Gets location
    /// </summary>
    public virtual string GetTextField25()
    {
        if (this.Location != null)
        {
            // The sub-locality is appended only when it is non-empty and differs from the
            // locality, so "Town" and "Town" shows once, while "Town" and "North" shows "Town
            // North".
            if (this.Location.SubLocalityName.Length > 0 && this.Location.SubLocalityName != this.Location.LocalityName)
                return this.Location.LocalityName + " " + this.Location.SubLocalityName;
            else
                return this.Location.LocalityName;
        }

        return string.Empty;
    }

    /// <summary>
    /// Gets street
    /// </summary>
    public virtual string GetTextField26()
    {
        if (this.Location != null)
        {
            // The house number and its separating space are added only when present, so "Main St"
            // with "12" gives "Main St 12", and without a number just "Main St".
            if (this.Location.HouseNumber.Length > 0)
            {
                return this.Location.StreetName + " " + this.Location.HouseNumber;
            }
            else
            {
                return this.Location.StreetName;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Gets coordinates
    /// </summary>
    public virtual string GetTextField27()
    {
        if (this.Location != null)
            return this.Location.Coordinates.ToString();

        return string.Empty;
    }

    /// <summary>
    /// Gets keyword short form
    /// </summary>
    public virtual string GetTextField28()
    {
        if (this.Keywords != null)
            return this.Keywords.KeyShort;

        return string.Empty;
    }

    /// <summary>
    /// Gets keyword long form
    /// </summary>
    public virtual string GetTextField29()
    {
        if (this.Keywords != null)
            return this.Keywords.KeyLong;

        return string.Empty;
    }

    /// <summary>
    /// Gets text field 30, empty by default
    /// </summary>
    public virtual string GetTextField30()
    {
        return string.Empty;
    }
    #endregion Direct pass-through values

    #region Serialization
    /// <summary>
    /// Writes the telegram's type, address and timestamp
    /// </summary>
    /// <param name="writer"><see cref="IBosMonSerializationWriter"/> to serialize with</param>
    /// <param name="additionalInfo"><see cref="ITelegramSerializationAdditionalInfo"/> to take additional serialization information from</param>
    protected virtual void WriteTelegramFields(IBosMonSerializationWriter writer, ITelegramSerializationAdditionalInfo additionalInfo)
    {
        writer.Write(KW_TYPE, this.Telegram.Type);
        writer.Write(KW_ADDR, this.Telegram.Address);
        // The timestamp is stored as Unix milliseconds, not as the tick count kept in memory.
        writer.Write(KW_TIMESTAMP, BosMon.Utils.Misc.ConvertToUnixTimestampMilli(this.Telegram.Timestamp, false));
    }
    #endregion Serialization
}
