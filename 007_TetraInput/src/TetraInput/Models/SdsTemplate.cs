using BosMon.Prefs;

namespace TetraInput.Models;

/// <summary>
/// A stored SDS template (one settings section of the plug-in's template list).
/// </summary>
public sealed class SdsTemplate : BosMonConfiguration
{
    public SdsTemplate()
    {
    }

    public SdsTemplate(IBosMonConfigurationStorage storage)
        : base(storage)
    {
    }

    // Written from the callers (022's template page, send dialog and log window): the template's fields, kept in its section.
    public string ShortDescription { get; set; }
    public SDS_MESSAGE_TYPE MessageType { get; set; }
    public string Text { get; set; }

    public override void ReadConfiguration()
    {
        ShortDescription = ReadString("ShortDescription", string.Empty);
        MessageType = (SDS_MESSAGE_TYPE)ReadInteger("MessageType", (int)SDS_MESSAGE_TYPE.TEXT_MESSAGE);
        Text = ReadString("Text", string.Empty);
    }

    public override void WriteConfiguration()
    {
        Write("ShortDescription", ShortDescription ?? string.Empty);
        Write("MessageType", (int)MessageType);
        Write("Text", Text ?? string.Empty);
    }
}
