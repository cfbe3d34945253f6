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

    // Written from the callers (022's template page, send dialog and log window): the template's fields, kept in its section
    // (each setter writes its value, as the other settings do, so a template edited in its dialog keeps the change).
    private string shortDescription;
    private SDS_MESSAGE_TYPE messageType;
    private string text;
    public string ShortDescription { get => shortDescription; set { shortDescription = value; WriteIfNotNull("ShortDescription", value ?? string.Empty); } }
    public SDS_MESSAGE_TYPE MessageType { get => messageType; set { messageType = value; WriteIfNotNull("MessageType", (int)value); } }
    public string Text { get => text; set { text = value; WriteIfNotNull("Text", value ?? string.Empty); } }

    public override void ReadConfiguration()
    {
        shortDescription = ReadString("ShortDescription", string.Empty);
        messageType = (SDS_MESSAGE_TYPE)ReadInteger("MessageType", (int)SDS_MESSAGE_TYPE.TEXT_MESSAGE);
        text = ReadString("Text", string.Empty);
    }

    public override void WriteConfiguration()
    {
        Write("ShortDescription", ShortDescription ?? string.Empty);
        Write("MessageType", (int)MessageType);
        Write("Text", Text ?? string.Empty);
    }
}
