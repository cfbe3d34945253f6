/*
 * Supplies a telegram extension to the host: a name, a description, an icon, an editor control,
 * and parsers that build TelegramAlarmKeywords from XML or JSON. The string overloads parse the
 * input, look for a TelegramInformation root or key, and hand that node or object to the matching
 * overload. That overload reads four optional fields. The Try methods wrap the XML parsers and
 * turn any exception into false with a null result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BosMon.Xml;
using BosMon.Utils;
using BosMon.Data.Keyword;
using BosMon.Data.Telegrams;

internal sealed class TelegramKeywordsProvider : ITelegramExtensionProvider
{
    public string Name
    {
        get
        {
            return "Telegramm Informationen";
        }
    }

    public string Description
    {
        get
        {
            return "Telegramm Informationen für Analyse zum Zweck von Alarmprüfung und Folgenaktionen";
        }
    }

    public Image GetImage()
    {
        return ImageResources.GetBitmapSix();
    }

    /// <summary>
    /// The extension must implement IAlarmKeywords; otherwise the cast throws InvalidCastException.
    /// </summary>
    public UserControl GetControl(ITelegramExtension controlled)
    {
        ITelegramExtension telegramExtension = controlled;
        return new TelegramInformation.Gui.KeywordsControl((IAlarmKeywords)telegramExtension);
    }

    /// <summary>
    /// Returns null when the document has no root or the root has another name, so callers get null
    /// without any exception.
    /// </summary>
    public ITelegramExtension FromXml(string data)
    {
        var doc = new FastXMLDocument(data);
        FastXMLNode telegramNode = doc.RootNode;
        if (telegramNode != null)
        {
            if (telegramNode.Name == "TelegramInformation")
            {
                return FromXml(telegramNode);
            }
        }
        return null;
    }

    /// <summary>
    /// Each of the four child elements is optional. A missing element passes null to the
    /// TelegramAlarmKeywords constructor, and a present element passes its text.
    /// </summary>
    public ITelegramExtension FromXml(FastXMLNode data)
    {
        FastXMLNode fastXMLNode = data;
        FastXMLNode fastXMLNode2 = fastXMLNode["AlarmVariableName"];
        string alarmKeywordVariable = (fastXMLNode2 != null) ? fastXMLNode2.Value : null;
        FastXMLNode fastXMLNode3 = data;
        FastXMLNode fastXMLNode4 = fastXMLNode3["AlarmTypeName"];
        string alarmTypeVariable = (fastXMLNode4 != null) ? fastXMLNode4.Value : null;
        FastXMLNode fastXMLNode5 = data["AlarmPath"];
        string alarmCommand = (fastXMLNode5 != null) ? fastXMLNode5.Value : null;
        FastXMLNode fastXMLNode6 = data["AlarmTemplateId"];
        string single = (fastXMLNode6 != null) ? fastXMLNode6.Value : null;
        return new TelegramAlarmKeywords(alarmKeywordVariable, alarmTypeVariable, alarmCommand, single);
    }

    /// <summary>
    /// The value under TelegramInformation must be a JSON object, or the cast throws. A null parse
    /// result or a missing key yields null.
    /// </summary>
    public ITelegramExtension FromJson(string data)
    {
        JsonObject jsonObjects = SimpleJson.DeserializeObject<JsonObject>(data);
        JsonObject jsonObjects1 = jsonObjects;
        if (jsonObjects1 != null)
        {
            if (jsonObjects1.ContainsKey("TelegramInformation"))
            {
                return FromJson((JsonObject)jsonObjects1["TelegramInformation"]);
            }
        }
        return null;
    }

    /// <summary>
    /// Non-null values are turned into text with ToString, so a numeric AlarmTemplateId arrives as
    /// a string, as it does from XML.
    /// </summary>
    public ITelegramExtension FromJson(JsonObject data)
    {
        JsonObject jsonObjects = data;
        object item = jsonObjects["AlarmVariableName"];
        string alarmKeywordVariable = (item != null) ? item.ToString() : null;
        JsonObject jsonObjects1 = data;
        object obj = jsonObjects1["AlarmTypeName"];
        string alarmTypeVariable = (obj != null) ? obj.ToString() : null;
        object item1 = data["AlarmPath"];
        string alarmCommand = (item1 != null) ? item1.ToString() : null;
        object item2 = data["AlarmTemplateId"];
        string str = (item2 != null) ? item2.ToString() : null;
        return new TelegramAlarmKeywords(alarmKeywordVariable, alarmTypeVariable, alarmCommand, str);
    }

    /// <summary>
    /// Returns true whenever FromXml does not throw, including when it returns null for an
    /// unmatched root; only exceptions give false.
    /// </summary>
    public bool TryFromXml(string data, out ITelegramExtension controlled)
    {
        bool value;
        try
        {
            controlled = FromXml(data);
            value = true;
        }
        catch (Exception)
        {
            controlled = null;
            value = false;
        }
        return value;
    }

    /// <summary>
    /// Same contract as TryFromXml, but it starts from an already parsed node.
    /// </summary>
    public bool TryFromXmlNode(FastXMLNode data, out ITelegramExtension controlled)
    {
        bool value;
        try
        {
            controlled = FromXml(data);
            value = true;
        }
        catch (Exception)
        {
            controlled = null;
            value = false;
        }
        return value;
    }
}
