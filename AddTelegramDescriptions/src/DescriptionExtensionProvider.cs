/*
 * Plugs the description editors into the telegram extension system by supplying a resource-based
 * name, description and icon, and by building an editing control that matches each description
 * type. It does not create extensions from XML or JSON: those entry points yield null.
 */
using System.Drawing;
using System.Windows.Forms;
using AddTelegramDescriptions.Gui;
using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;
using BosMon.Utils;
using BosMon.Xml;

internal sealed class DescriptionExtensionProvider : ITelegramExtensionProvider
{
    public string Name
    {
        get
        {
            return ResourceStrings.GetString(401568849);
        }
    }

    public string Description
    {
        get
        {
            return ResourceStrings.GetString(401568835);
        }
    }

    public Image GetImage()
    {
        return ResourceImages.GetBitmap1();
    }

    /// <summary>
    /// Type tests run from top to bottom and the first match wins. A vehicle-with-status extension
    /// is edited through its inner vehicle description, and a POCSAG one through its address
    /// description. The vehicle and TETRA controls get false as their second argument, while the
    /// ZVEI control gets true. Unrecognized types give null.
    /// </summary>
    public UserControl GetControl(ITelegramExtension extension)
    {
        if(extension is VehicleWithStatusDescription vwsd) {
            return new EditDescriptionGenericControlWithLocation(vwsd.VehicleDescription, false);
        }else if(extension is VehicleDescription vd) {
            return new EditDescriptionGenericControlWithLocation(vd, false);
        }else if(extension is PocsagDescription pd) {
            return new PocsagTelegramExtensionControl(pd.AddressDescription);
        }else if(extension is ZveiDescription z) {
            return new ZveiTelegramExtensionControl(z, true);
        }else if(extension is TetraIssiDescription t) {
            return new TetraIssiExtensionControl(t, false);
        }

        return null;
    }

    /// <summary>
    /// Returns null for any input string, and the node overload below does the same.
    /// </summary>
    public ITelegramExtension FromXml(string xml)
    {
        return null;
    }

    public ITelegramExtension FromXml(FastXMLNode node)
    {
        return null;
    }

    /// <summary>
    /// Reports success for any input while setting the result to null, and the node overload does
    /// the same.
    /// </summary>
    public bool TryParse(string xml, out ITelegramExtension result)
    {
        result = null;
        return true;
    }

    public bool TryParse(FastXMLNode node, out ITelegramExtension result)
    {
        result = null;
        return true;
    }

    /// <summary>
    /// Both JSON overloads return null whatever they are given.
    /// </summary>
    public ITelegramExtension FromJson(string json)
    {
        return null;
    }

    public ITelegramExtension FromJson(JsonObject json)
    {
        return null;
    }
}
