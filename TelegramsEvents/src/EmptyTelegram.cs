/*
 * Implements a telegram that holds no content: address, formatted text, labels, field and detail
 * text are always empty strings, while timestamp, flags and type are always zero. Flag setters and
 * the StringBuilder append methods do nothing. The only state is the source id given to the
 * constructor, a settable tag object and an extensions collection created with the instance.
 * Serialization writes no data and names the object "nextTelegram".
 */
using System;
using System.Text;
using BosMon.Data;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;

internal sealed class EmptyTelegram : BosMon.Data.Telegrams.ITelegram, ICloneable, IBosMonSerializable
{
    private object _tag = null;
    private int _sourceId;
    private TelegramExtensionsCollection _extensionsCollection = new TelegramExtensionsCollection();

    public EmptyTelegram(int sourceId)
    {
        this._sourceId = sourceId;
    }

    public string GetFormattedValue() => string.Empty;
    public bool IsFlagSet(uint mask) => false;
    public void ClearFlag(uint mask) { }
    public void SetFlag(uint mask) { }

    public long Timestamp => 0;

    /// <summary>
    /// Reads always return 0 and assignments are discarded, which keeps Flags consistent with
    /// IsFlagSet always returning false.
    /// </summary>
    public uint Flags { get => 0; set { } }

    public string Address => string.Empty; 
    public int SourceId => _sourceId;
    public object Tag { get => _tag; set => _tag = value; }
    public int Type => 0;

    /// <summary>
    /// The explicit interface member returns the same collection as GetExtensions, so extensions
    /// added through either path are visible through both.
    /// </summary>
    ITelegramExtensionsCollection ITelegram.Extensions => _extensionsCollection;


    public TelegramExtensionsCollection GetExtensions() => _extensionsCollection;
    public string FormatField(string s) => string.Empty;
    public string FormatField(string s, string[] strings) => string.Empty;
    public string FormatField(string s, int[] ints) => string.Empty;
    public string FormatField(string s, bool condition) => string.Empty;
    public string GetFieldText(string s) => string.Empty;
    public void AppendFieldText(StringBuilder sb, string s) { }
    public string FormatLabel() => string.Empty;
    public string FormatLabel(string s) => string.Empty;
    public string FormatLabel(string s, string[] strings) => string.Empty;
    public string FormatLabel(string s, int[] ints) => string.Empty;
    public string FormatLabel(string s, bool condition) => string.Empty;
    public string GetDetailText(string s) => string.Empty;
    public void AppendDetailText(StringBuilder sb, string s) { }

    /// <summary>
    /// MemberwiseClone is shallow: the clone has the same source id and refers to the same tag
    /// object and extensions collection as the original.
    /// </summary>
    public object Clone() => MemberwiseClone();

    public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo addInfo) { }

    public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo addInfo) => "nextTelegram";
}
