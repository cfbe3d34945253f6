/*
 * Converts a location block in XML or JSON into a BosMon Location, and supplies the name,
 * description, image and LocationControl that present it as a telegram extension. Each string
 * entry point parses the text, checks the wrapping element or key, then hands the inner node or
 * object to its overload. Both overloads map recognised child names to Location fields through the
 * same StringLookup ids, create the Location only when needed, and attach coordinates after the
 * loop, so a block with nothing recognised yields null.
 */
using BosMon.Data.Telegrams;
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

sealed class LocationExtensionProvider : ITelegramExtensionProvider
{
    /// <summary>
    /// Name and Description are resolved at runtime through StringLookup ids, not literals.
    /// </summary>
    public string Name
    {
        get
        {
            return StringLookup.GetString(-1907461089);
        }
    }

    public string Description
    {
        get
        {
            return StringLookup.GetString(-1907467814);
        }
    }

    public Image GetImage()
    {
        return ImageResources.GetBitmapTwo();
    }

    /// <summary>
    /// The extension must implement ILocation, otherwise the cast throws InvalidCastException.
    /// </summary>
    public UserControl GetControl(ITelegramExtension extension)
    {
        return new TelegramInformation.Gui.LocationControl((BosMon.Data.Location.ILocation)extension);
    }

    /// <summary>
    /// Returns null when the text has no root node or the root has a different name; otherwise it
    /// returns the node overload's result, which is itself null if no child was recognised.
    /// </summary>
    public ITelegramExtension FromXml(string xml)
    {
        var xmlDoc = new BosMon.Xml.FastXMLDocument(xml);
        if (xmlDoc.RootNode != null)
        {
            // The root name id is the same one FromJson uses as its wrapping key, so both formats
            // share one wrapper name.
            if (xmlDoc.RootNode.Name == StringLookup.GetString(-1907461112))
                return this.FromXml(xmlDoc.RootNode);
        }
        return null;
    }

    /// <summary>
    /// Reads only the direct children of rootNode, never their own children; a null rootNode
    /// returns null.
    /// </summary>
    public ITelegramExtension FromXml(BosMon.Xml.FastXMLNode rootNode)
    {
        // Coordinate halves are held apart until the loop ends, so latitude and longitude may
        // appear in either order.
        string latitude = string.Empty, longitude = string.Empty;
        // Stays null until a recognised element arrives; each address or flags case creates it on
        // demand, which is why unrecognised input returns null.
        BosMon.Data.Location.Location location = null;

        if (rootNode != null)
        {
            foreach (BosMon.Xml.FastXMLNode node in rootNode.SubNodes)
            {
                // Cases are tried top to bottom by comparing looked-up names; an unmatched name is
                // skipped, a null name matches no case because the type pattern rejects null, and
                // a repeated element overwrites the earlier value.
                switch (node.Name)
                {
                    case string key when key == StringLookup.GetString(-1907461063):
                        if (location == null)
                            location = new BosMon.Data.Location.Location();
                        location.StreetName = node.Value;
                        break;

                    case string key when key == StringLookup.GetString(-1907468287):
                        if (location == null)
                            location = new BosMon.Data.Location.Location();
                        location.LocalityName = node.Value;
                        break;

                    case string key when key == StringLookup.GetString(-1907468059):
                        if (location == null)
                            location = new BosMon.Data.Location.Location();
                        location.Country = node.Value;
                        break;

                    case string key when key == StringLookup.GetString(-1907468095):
                        if (location == null)
                            location = new BosMon.Data.Location.Location();
                        location.SubLocalityName = node.Value;
                        break;

                    case string key when key == StringLookup.GetString(-1907468172):
                        if (location == null)
                            location = new BosMon.Data.Location.Location();
                        location.PremiseName = node.Value;
                        break;

                    case string key when key == StringLookup.GetString(-1907468206):
                        if (location == null)
                            location = new BosMon.Data.Location.Location();
                        location.HouseNumber = node.Value;
                        break;

                    case string key when key == StringLookup.GetString(-1907461084):
                        if (location == null)
                            location = new BosMon.Data.Location.Location();
                        location.PostalCode = node.Value;
                        break;

                    case string key when key == StringLookup.GetString(-1907461029):
                        if (location == null)
                            location = new BosMon.Data.Location.Location();
                        {
                            // A value that fails uint parsing, such as "-1" or "abc", leaves Flags
                            // unchanged, but the Location is still created; "5" sets Flags to the
                            // enum value 5.
                            if (uint.TryParse(node.Value, out uint flags))
                                location.Flags = (BosMon.Data.Location.LOCATION_FLAGS)flags;
                        }
                        break;

                    case string key when key == StringLookup.GetString(-1907461049):
                        latitude = node.Value;
                        break;

                    case string key when key == StringLookup.GetString(-1907461043):
                        longitude = node.Value;
                        break;
                }
            }

            // Both halves must be non-empty: latitude "50.1" with no longitude sets no coordinates
            // and, if nothing else matched, the method returns null.
            if (latitude.Length > 0 && longitude.Length > 0)
            {
                if (location == null)
                    location = new BosMon.Data.Location.Location();
                // FromString receives the raw strings; any parsing rules for them belong to
                // GeoCoordinates.
                location.Coordinates = BosMon.Data.Location.GeoCoordinates.FromString(latitude, longitude, false);
            }
        }

        return location;
    }

    /// <summary>
    /// Returns null when deserialisation yields null or the wrapping key is absent; a present value
    /// that is not a JsonObject makes the cast throw.
    /// </summary>
    public ITelegramExtension FromJson(string json)
    {
        BosMon.Utils.JsonObject jsonObject = BosMon.Utils.SimpleJson.DeserializeObject<BosMon.Utils.JsonObject>(json);
        if (jsonObject != null)
        {
            if (jsonObject.ContainsKey(StringLookup.GetString(-1907461112)))
                return this.FromJson((BosMon.Utils.JsonObject)jsonObject[StringLookup.GetString(-1907461112)]);
        }
        return null;
    }

    /// <summary>
    /// Mirrors the XML overload key for key, so both formats accept the same names and fill the
    /// same Location fields.
    /// </summary>
    public ITelegramExtension FromJson(BosMon.Utils.JsonObject jsonObject)
    {
        string latitude = string.Empty, longitude = string.Empty;
        BosMon.Data.Location.Location location = null;

        if (jsonObject != null)
        {
            foreach (var node in jsonObject)
            {
                // Every value is turned into text first, so a numeric JSON value reaches the flags
                // and coordinate parsing in its ToString form.
                string nodeValue = node.Value.ToString();
                switch (node.Key)
                {
                    case string key when key == StringLookup.GetString(-1907461063):
                        if (location == null)
                            location = new BosMon.Data.Location.Location();
                        location.StreetName = nodeValue;
                        break;

                    case string key when key == StringLookup.GetString(-1907468287):
                        if (location == null)
                            location = new BosMon.Data.Location.Location();
                        location.LocalityName = nodeValue;
                        break;

                    case string key when key == StringLookup.GetString(-1907468059):
                        if (location == null)
                            location = new BosMon.Data.Location.Location();
                        location.Country = nodeValue;
                        break;

                    case string key when key == StringLookup.GetString(-1907468095):
                        if (location == null)
                            location = new BosMon.Data.Location.Location();
                        location.SubLocalityName = nodeValue;
                        break;

                    case string key when key == StringLookup.GetString(-1907468172):
                        if (location == null)
                            location = new BosMon.Data.Location.Location();
                        location.PremiseName = nodeValue;
                        break;

                    case string key when key == StringLookup.GetString(-1907468206):
                        if (location == null)
                            location = new BosMon.Data.Location.Location();
                        location.HouseNumber = nodeValue;
                        break;

                    case string key when key == StringLookup.GetString(-1907461084):
                        if (location == null)
                            location = new BosMon.Data.Location.Location();
                        location.PostalCode = nodeValue;
                        break;

                    case string key when key == StringLookup.GetString(-1907461029):
                        if (location == null)
                            location = new BosMon.Data.Location.Location();
                        {
                            if (uint.TryParse(nodeValue, out uint flags))
                                location.Flags = (BosMon.Data.Location.LOCATION_FLAGS)flags;
                        }
                        break;

                    case string key when key == StringLookup.GetString(-1907461049):
                        latitude = nodeValue;
                        break;

                    case string key when key == StringLookup.GetString(-1907461043):
                        longitude = nodeValue;
                        break;
                }
            }

            if (latitude.Length > 0 && longitude.Length > 0)
            {
                if (location == null)
                    location = new BosMon.Data.Location.Location();
                location.Coordinates = BosMon.Data.Location.GeoCoordinates.FromString(latitude, longitude, false);
            }
        }

        return location;
    }
}
