/*
 * Implements ITelegramExtensionProvider with a name and description from resource strings but
 * nothing else. Its image, control, XML and JSON methods each return null regardless of input, so
 * callers get nothing to show or deserialize.
 */
using System.Drawing;
using System.Windows.Forms;
using BosMon.Xml;
using BosMon.Utils;
using BosMon.Data.Telegrams;

internal sealed class EmptyTelegramExtensionProvider : ITelegramExtensionProvider
{
    public string Name
    {
        get
        {
            // Uses the same resource id as the short-description column in DescriptionTableSyncer.
            return ResourceStrings.GetString(401569349);
        }
    }

    public string Description
    {
        get
        {
            return ResourceStrings.GetString(401569394);
        }
    }

    public Image GetImage()
    {
        return null;
    }

    public UserControl GetControl(ITelegramExtension extension)
    {
        return null;
    }

    public ITelegramExtension FromXml(string xml)
    {
        return null;
    }

    public ITelegramExtension FromXml(FastXMLNode node)
    {
        return null;
    }

    public ITelegramExtension FromJson(string json)
    {
        return null;
    }

    public ITelegramExtension FromJson(JsonObject jsonObject)
    {
        return null;
    }
}
