/*
 * Keeps settings as child elements of a "settings" root in an XmlDocument, loaded from and saved
 * to a plain or GZip-compressed file. Values are stored as element text under paths like
 * "settings/name", and integers pass through their string form.
 */
using System;
using System.Xml;
using System.IO;
using System.IO.Compression;

using BosMon;
using BosMon.UserManagement;
using BosMon.Prefs;

sealed class XmlSettings
{
    string fileName;
    XmlDocument xml = new XmlDocument();

    public XmlSettings()
    {
        // Starts with an empty root so reads return defaults before any Load.
        xml.LoadXml("<settings></settings>");
    }

    public void Load(string fileName, bool isCompressed)
    {

        if (fileName == null)
            throw new ArgumentNullException();

        this.fileName = fileName;

        try
        {
            if (isCompressed)
            {

                using (FileStream fsi = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                using (GZipStream gs = new GZipStream(fsi, CompressionMode.Decompress))
                {
                    xml.Load(gs);
                }
            }
            else
            {
                xml.Load(fileName);
            }
        }
        catch (Exception)
        {
            // Any failure, such as a missing file, malformed XML or bad GZip data, leaves an empty
            // root instead of throwing; fileName is still kept.
            xml.LoadXml("<settings></settings>");
        }
    }

    public void Save(string fileName, bool isCompressed)
    {
        if (fileName == null)
            throw new ArgumentNullException();

        this.fileName = fileName;

        if (isCompressed)
        {

            using (FileStream fso = new FileStream(fileName, FileMode.Create))
            using (GZipStream gs = new GZipStream(fso, CompressionMode.Compress))
            {
                xml.Save(gs);
            }
        }
        else
        {
            xml.Save(fileName);
        }
    }

    public int GetInt(string setting, int defaultValue)
    {
        // The default goes through its string form; stored text that is not an integer makes
        // Convert.ToInt32 throw.
        return Convert.ToInt32(GetString(setting, Convert.ToString(defaultValue)));
    }

    public void SetInt(string setting, int value)
    {
        SetString(setting, Convert.ToString(value));
    }

    public string GetString(string setting, string defaultValue)
    {
        // The setting name is joined into an XPath, so "a/b" reads the nested element
        // settings/a/b.
        XmlNode node = xml.SelectSingleNode("settings/" + setting);

        if (node != null)
            return node.InnerText;
        else
            return defaultValue;
    }

    public void SetString(string setting, string value)
    {
        System.Xml.XmlNode node = xml.SelectSingleNode("settings/" + setting);

        // Missing elements along the path are created by GetNode.
        if (node == null)
            node = GetNode("settings/" + setting);

        node.InnerText = value;
    }

    private XmlNode GetNode(string path)
    {
        string p = string.Empty;
        // For "settings/a/b" the parts are settings, a, b; each step checks the growing path and
        // creates the element under the previous node if absent.
        string[] parts = path.Split('/');

        XmlNode node = xml.SelectSingleNode("settings");

        if (node == null)
        {
            xml.LoadXml("<settings></settings>");
            node = xml.SelectSingleNode("settings");
        }

        foreach (string s in parts)
        {
            p += s;

            if (xml.SelectSingleNode(p) == null)
            {
                // Appends an empty element to the current node's markup.
                node.InnerXml += "<" + s + "></" + s + ">";
                
            }

            // Re-selects by path so the next step starts from the element just found or made.
            node = xml.SelectSingleNode(p);

            p += "/";
        }

        return node;
    }
}
