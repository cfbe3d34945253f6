/*
 * Holds shared constants for preferences: an enum of field kinds, their lowercase text names, and
 * an enum of item kinds.
 */
using System;

namespace TelegramInformation.Prefs
{
    /// <summary>
    /// Members take implicit values from 0 (Locality) to 9 (Alarmtext), so inserting or reordering
    /// members changes those numbers.
    /// </summary>
    internal enum FIELD_TYPE
    {
        Locality,
        Sublocality,
        Streetname,
        Streetnumber,
        Address,
        Country,
        ShortKeyword,
        LongKeyword,
        Coordinates,
        Alarmtext
    }

    /// <summary>
    /// Holds a lowercase name for each FIELD_TYPE member, plus State, Object, Longitude and
    /// Latitude, which have no FIELD_TYPE counterpart.
    /// </summary>
    internal struct FIELD_NAMES
    {
        public const string Locality = "locality";
        public const string Sublocality = "sublocality";
        public const string Streetname = "streetname";
        public const string Streetnumber = "streetnumber";
        public const string Address = "address";
        public const string Country = "country";
        public const string State = "state";
        public const string Object = "object";
        public const string ShortKeyword = "shortkeyword";
        public const string LongKeyword = "longkeyword";
        public const string Coordinates = "coordinates";
        public const string Alarmtext = "alarmtext";
        public const string Longitude = "longitude";
        public const string Latitude = "latitude";
    }

    internal enum ITEM_TYPE
    {
        BeginsWith,
        Separator,
        Field,
        Text,
        EndsWith
    }
}
