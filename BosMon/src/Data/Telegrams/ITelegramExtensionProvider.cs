using System.Drawing;
using System.Windows.Forms;

using BosMon.Utils;
using BosMon.Xml;

namespace BosMon.Data.Telegrams {
	/// <summary>
	/// Creates telegram extensions of one kind from XML or JSON and supplies their display.
	/// </summary>
	public interface ITelegramExtensionProvider {
		string Name { get; }
		string Description { get; }
		Image GetImage();
		UserControl GetControl(ITelegramExtension extension);
		ITelegramExtension FromXml(string xml);
		ITelegramExtension FromXml(FastXMLNode node);
		ITelegramExtension FromJson(string json);
		ITelegramExtension FromJson(JsonObject jsonObject);
	}
}
