/*
 * Exposes the fields of a location as named variables in the "location" collection. An instance is
 * built either from a location directly or from a telegram. In the telegram case, the location is
 * read from the telegram's location extension slot when a value is first requested. TryGetValue
 * narrows by key length, compares the full key and returns the matching field as text.
 */
using System;
using System.Globalization;
using BosMon.Data.Location;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using TelegramInformation;

internal sealed class LocationVariablesCollection : NamedVariablesCollection
{
    private ITelegram _telegram = null;
    private ILocation _location = null;

    public LocationVariablesCollection(ITelegram telegram)
        : base("location")
    {
        this._telegram = telegram;
        _location = null;
    }

    public LocationVariablesCollection(ILocation location)
        : base("location")
    {
        this._location = location;
    }

    public override Boolean TryGetValue(String name, String key, out String value)
    {
        // Resolving on use means a location attached after construction is still found. If the
        // slot is empty or holds something other than Location, the as-cast gives null and the
        // next call tries again.
        if (_location == null && _telegram != null)
        {
            _location = _telegram.Extensions[TelegramInformationPlugin.TelegramLocationIndex] as BosMon.Data.Location.Location;
        }
        // The length switch only preselects a case, and each case still compares the whole key.
        // For example, "plz" (length 3) matches, while "abc" also lands in case 3, fails the
        // comparison and ends with null and false, as a null key does.
        if (key != null)
        {
            switch (key.Length)
            {
                case 4:
                    if (key == "land")
                    {
                        // A known key always returns true, with an empty string when there is no
                        // location. This lets a caller tell a known but empty variable from an
                        // unknown one.
                        value = _location == null ? String.Empty : _location.Country;
                        return true;
                    }
                    break;
                case 3:
                    if (key == "plz")
                    {
                        value = _location == null ? String.Empty : _location.PostalCode;
                        return true;
                    }
                    break;
                case 5:
                    if (key == StringLookup.GetString(-1907461010))
                    {
                        value = _location == null ? String.Empty : _location.LocalityName;
                        return true;
                    }
                    break;
                case 9:
                    // Two keys have length 9, so the first character decides which one is
                    // compared.
                    if (key[0] == 'l')
                    {
                        if (key == StringLookup.GetString(-1907460726))
                        {
                            // The invariant culture keeps the text independent of the machine's
                            // regional settings.
                            value = _location == null ? String.Empty : _location.Coordinates.Longitude.ToString(CultureInfo.InvariantCulture);
                            return true;
                        }
                    }
                    else if (key[0] == 's')
                    {
                        if (key == StringLookup.GetString(-1907460710))
                        {
                            value = _location == null ? String.Empty : _location.SubLocalityName;
                            return true;
                        }
                    }
                    break;
                case 7:
                    if (key == StringLookup.GetString(-1907460678))
                    {
                        value = _location == null ? String.Empty : _location.StreetName;
                        return true;
                    }
                    break;
                case 10:
                    if (key == "hausnummer")
                    {
                        value = _location == null ? String.Empty : _location.HouseNumber;
                        return true;
                    }
                    break;
                case 6:
                    if (key == "objekt")
                    {
                        value = _location == null ? String.Empty : _location.PremiseName;
                        return true;
                    }
                    break;
                case 8:
                    if (key == StringLookup.GetString(-1907460666))
                    {
                        value = _location == null ? String.Empty : _location.Coordinates.Latitude.ToString(CultureInfo.InvariantCulture);
                        return true;
                    }
                    break;
            }
        }
        value = null;
        return false;
    }
}
