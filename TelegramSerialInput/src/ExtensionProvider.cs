using System.Drawing;
using System.Windows.Forms;
using BosMon.Data.Telegrams;
using BosMon.Utils;
using BosMon.Xml;

/// <summary>
/// The telegram extension of the serial input (header type, COM port, stop bits), written from its caller
/// (TelegramSourceManager registers it with the extension manager): reads TelegramExtension from XML and JSON and
/// shows it in the ExtensionEditor.
/// </summary>
internal sealed class ExtensionProvider : ITelegramExtensionProvider
{
	private readonly TelegramSourceManager manager;

	public ExtensionProvider(TelegramSourceManager manager)
	{
		this.manager = manager;
	}

	public string Name => Constants.ExtensionName;

	public string Description => Strings.ExtensionInfo;

	public Image GetImage() => IconLoader.djs();

	/// <summary>The editor shows the extension's codes; the extension names no telegram, so an empty one stands.</summary>
	public UserControl GetControl(ITelegramExtension extension)
	{
		return new ExtensionEditor(new PocsagTelegram(0, string.Empty, string.Empty, string.Empty, 0, 0, null), (TelegramExtension)extension);
	}

	public ITelegramExtension FromXml(string xml)
	{
		FastXMLDocument document = new FastXMLDocument(xml);
		return document.RootNode != null && document.RootNode.Name == Constants.ExtensionName ? FromXml(document.RootNode) : null;
	}

	public ITelegramExtension FromXml(FastXMLNode node) => TelegramExtension.FromXml(node);

	public ITelegramExtension FromJson(string json) => FromJson(SimpleJson.DeserializeObject(json) as JsonObject);

	public ITelegramExtension FromJson(JsonObject jsonObject) => TelegramExtension.FromJson(jsonObject);
}
