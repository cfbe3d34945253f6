namespace BosMon.Data
{
    using System;

    /// <summary>
    /// Xml element and attribute names
    /// </summary>
    public class XmlTags
    {
        /// <summary>
        /// Begin and end of text representation of NOP_TXT
        /// </summary>
        public const string NOP_BEGIN_END_TXT = "<nop />";

        /// <summary>
        /// Text of NO-Operation Tag
        /// </summary>
        public const string NOP_TXT = "nop";
        /// <summary>
        /// Generation aid
        /// </summary>
        public const string NOP_BEGIN_TXT = "<nop>";
        /// <summary>
        /// Generation aid
        /// </summary>
        public const string NOP_END_TXT = "</nop>";

        /// <summary>
        /// Root node
        /// </summary>
        public const string TELEGRAMS_TXT = "telegrams";

        /// <summary>
        /// lists live events
        /// </summary>
        public const string LIVE_TXT = "live";
        /// <summary>
        /// generation aid
        /// </summary>
        public const string LIVE_BEGIN_TXT = "<live>";
        /// <summary>
        /// generation aid
        /// </summary>
        public const string LIVE_END_TXT = "</live>";

        /// <summary>
        /// Container for events, multiple events are allowed.
        /// </summary>
        public const string EVENTS_TXT = "events";

        /// <summary>
        /// Response text
        /// </summary>
        public const string RESPONSE_TXT = "response";

        /// <summary>
        /// Container for values.
        /// </summary>
        public const string VALUE_TXT = "value";
        /// <summary>
        /// Container for ping check values
        /// </summary>
        public const string PING_TXT = "ping";

        /// <summary>
        /// Container for pong check values
        /// </summary>
        public const string PONG_TXT = "pong";
        /// <summary>
        /// Container for values.
        /// </summary>
        public const string VALS_TXT = "vals";

        /// <summary>
        /// Container for tags.
        /// </summary>
        public const string TAGS_TXT = "tags";
        /// <summary>
        /// Container for groups
        /// </summary>
        public const string GROUPS_TXT = "groups";
        /// <summary>
        /// Container for tag items.
        /// </summary>
        public const string ITEMS_TXT = "items";

        /// <summary>
        /// ADDRESS alias/type for a tag object
        /// </summary>
        public const string ADDRESS_TXT = "address";
        /// <summary>
        /// (Telegram)Timestamp
        /// </summary>
        public const string TIMESTAMP_TXT = "timestamp";
        /// <summary>
        /// generation aid
        /// </summary>
        public const string TIMESTAMP_BEGIN_TXT = "<timestamp>";
        /// <summary>
        /// generation aid
        /// </summary>
        public const string TIMESTAMP_END_TXT = "</timestamp>";
        /// <summary>
        /// attribute flags
        /// </summary>
        public const string FLAGS_TXT = "flags";
        /// <summary>
        /// attribute type
        /// </summary>
        public const string TYPE_TXT = "type";
        /// <summary>
        /// Status 1
        /// </summary>
        public const string STATUS1_TXT = "status1";
        /// <summary>
        /// Status 2
        /// </summary>
        public const string STATUS2_TXT = "status2";
        /// <summary>
        /// Status 3
        /// </summary>
        public const string STATUS3_TXT = "status3";
        /// <summary>
        /// STATUS alias/type for a tag object
        /// </summary>
        public const string STATUS_TXT = "status";
        /// <summary>
        /// INFO alias/type for a tag object. Example: "Textmeldung 1-1"
        /// </summary>
        public const string INFO_TXT = "info";
        /// <summary>
        /// MESSAGE alias/type for a tag object. NO EXAMPLE
        /// </summary>
        public const string MESSAGE_TXT = "message";
        /// <summary>
        /// FUNCTION alias/type for a tag object. NO EXAMPLE
        /// </summary>
        public const string FUNCTION_TXT = "function";
        /// <summary>
        /// DTMF alias/type for a tag object. NO EXAMPLE
        /// </summary>
        public const string DTMF_TXT = "dtmf";
        /// <summary>
        /// TELEGRAM alias/type for a tag object. NO EXAMPLE
        /// </summary>
        public const string TELEGRAM_TXT = "telegram";
        /// <summary>
        /// Mode
        /// </summary>
        public const string MODE_TXT = "mode";
        /// <summary>
        /// function call TO txt
        /// </summary>
        public const string TO_TXT = "to";
        /// <summary>
        /// function call MARKER txt
        /// </summary>
        public const string MARKER_TXT = "marker";

        /// <summary>
        /// DESCRIPTION location alias/type for a tag object
        /// </summary>
        public const string DESCRIPTION_LOCATION_TXT = "location";
        /// <summary>
        /// DESCRIPTION short name alias/type for a tag object
        /// </summary>
        public const string SHORTDESCRIPTION_TXT = "short";
        /// <summary>
        /// DESCRIPTION long name alias/type for a tag object
        /// </summary>
        public const string LONGDESCRIPTION_TXT = "long";
        /// <summary>
        /// DESCRIPTION alias/type for a tag object
        /// </summary>
        public const string DESCRIPTION_TXT = "description";
        /// <summary>
        /// Description: bos
        /// </summary>
        public const string DESCR_BOS_TXT = "bos";
        /// <summary>
        /// Description: lkz
        /// </summary>
        public const string DESCR_LKZ_TXT = "lkz";
        /// <summary>
        /// Description: okz
        /// </summary>
        public const string DESCR_OKZ_TXT = "okz";
        /// <summary>
        /// Direction
        /// </summary>
        public const string DIRECTION_TXT = "direction";
        /// <summary>
        /// Description: direction
        /// </summary>
        public const string DESCR_DIRECTION_TXT = "direction";
        /// <summary>
        /// Description: vehicle
        /// </summary>
        public const string DESCR_VEHICLE_TXT = "vehicle";
        /// <summary>
        /// Description: status
        /// </summary>
        public const string DESCR_STATUS_TXT = "status";
        /// <summary>
        /// Description: address
        /// </summary>
        public const string DESCR_ADDRESS_TXT = "address";
        /// <summary>
        /// Description: function
        /// </summary>
        public const string DESCR_FUNCTION_TXT = "function";
        /// <summary>
        /// DESCRIPTION_SITE alias/type for a tag object
        /// </summary>
        public const string DESCRIPTION_SITE_TXT = "site";
        /// <summary>
        /// External id
        /// </summary>
        public const string EXTERNALID_TXT = "extid";
        /// <summary>
        /// DESCRIPTION_VEHICLETYPE_TXT alias/type for a tag object
        /// </summary>
        public const string DESCRIPTION_VEHICLETYPE_TXT = "type";
        /// <summary>
        /// DESCRIPTION_ICON_TXT alias/type for a tag object
        /// </summary>
        public const string DESCRIPTION_ICON_TXT = "icon";
        /// <summary>
        /// DESCRIPTION_OCCUPANCY_TXT alias/type for a tag object
        /// </summary>
        public const string DESCRIPTION_OCCUPANCY_TXT = "occu";

        /// <summary>
        /// Represents an Event.
        /// </summary>
        public const string EVENT_TXT = "event";
        /// <summary>
        /// response (inside the event node)
        /// </summary>
        public const string EVENT_RESPONSE_TXT = "response";
        /// <summary>
        /// flags (inside the event node)
        /// </summary>
        public const string EVENT_FLAGS_TXT = "flags";
        /// <summary>
        /// ringtone (inside the event node)
        /// </summary>
        public const string EVENT_RINGTONE_TXT = "ringtone";
        /// <summary>
        /// spoken information (inside the event node)
        /// </summary>
        public const string EVENT_SPEECH_TXT = "speech";
        /// <summary>
        /// description of this event (inside the event node)
        /// </summary>
        public const string EVENT_DESCRIPTION_TXT = "description";
        /// <summary>
        /// event id as an attribute
        /// </summary>
        public const string EVENT_ID_TXT = "id";

        /// <summary>
        /// Settings id
        /// </summary>
        public const string SETTINGS_ID_TXT = "settingsid";
        /// <summary>
        /// Configuration
        /// </summary>
        public const string CONFIG_TXT = "cfg";
        /// <summary>
        /// Configuration modified
        /// </summary>
        public const string CONFIG_MODIFY_TXT = "cfgm";
        /// <summary>
        /// Configuration set
        /// </summary>
        public const string CONFIG_SET_TXT = "cfgsm";
        /// <summary>
        /// CONFIG configuration revision number.
        /// </summary>
        public const string VERSION_TXT = "vers";
        /// <summary>
        /// CONFIG result flag.
        /// </summary>
        public const string RESULT_TXT = "rslt";

        /// <summary>
        ///  A location
        /// </summary>
        public const string LOCATION_TXT = "location";

        /// <summary>
        /// from LOCATION. Street
        /// </summary>
        public const string STREET_TXT = "street";
        /// <summary>
        /// from LOCATION. Street Number
        /// </summary>
        public const string STREETNUMBER_TXT = "streetnumber";
        /// <summary>
        /// from LOCATION. PostalCOde
        /// </summary>
        public const string POSTALCODE_TXT = "postalcode";
        /// <summary>
        /// from LOCATION. Locality (eg Dresden)
        /// </summary>
        public const string LOCALITY_TXT = "locality";
        /// <summary>
        /// from LOCATION. Sublocality (eg listed as Ortsteil, Gemeindeverband)
        /// </summary>
        public const string SUBLOCALITY_TXT = "sublocality";
        /// <summary>
        /// from LOCATION. Country
        /// </summary>
        public const string COUNTRY_TXT = "country";


        /// <summary>
        /// from LOCATION. Object
        /// </summary>
        public const string OBJECT_TXT = "object";
        /// <summary>
        /// from LOCATION. Object object id
        /// </summary>
        public const string OBJECT_ID_TXT = "objectId";

        /// <summary>
        /// from LOCATION. Flags
        /// </summary>
        public const string LOCATION_FLAGS_TXT = "flags";
        /// <summary>
        /// from LOCATION. Latitude
        /// </summary>
        public const string LATITUDE_TXT = "lat";
        /// <summary>
        /// from LOCATION. Longitude
        /// </summary>
        public const string LONGITUDE_TXT = "lng";

        /// <summary>
        ///  A text container for keywords
        /// </summary>
        public const string KEYWORDS_TXT = "keywords";

        /// <summary>
        /// from Alarm Keywords. Schlagwort 1
        /// </summary>
        public const string SHORT_KEYWORDS_TXT = "short";

        /// <summary>
        /// from Alarm Keywords. Schlagwort 2
        /// </summary>
        public const string FULL_KEYWORDS_TXT = "full";

        /// <summary>
        /// from Alarm Keywords. Alarmmeldung
        /// </summary>
        public const string ALARMTEXT_TXT = "text";

        /// <summary>
        /// from Alarm Keywords. Einsatznummer
        /// </summary>
        public const string INCIDENT_NUMBER_TXT = "inci";

        /// <summary>
        /// from Anton parser
        /// </summary>
        public const string ANTON_TEXT = "anton";
        /// <summary>
        /// from Anton parser, rssi value
        /// </summary>
        public const string ANTON_RSSI_TEXT = "rssi";
        /// <summary>
        /// from Anton parser, offset value
        /// </summary>
        public const string ANTON_OFFSET_TEXT = "offset";
        /// <summary>
        /// from Anton parser, errors value
        /// </summary>
        public const string ANTON_ERRORS_TEXT = "errors";

        /// <summary>
        /// Password container
        /// </summary>
        public const string PASSWORD_TXT = "password";

        /// <summary>
        /// URL container
        /// </summary>
        public const string URL_TXT = "url";

        /// <summary>
        /// FORM container to set up standard forms
        /// </summary>
        public const string FORM_TXT = "form";

        /// <summary>
        /// FORMS container to set up standard forms
        /// </summary>
        public const string FORMS_TXT = "forms";

        /// <summary>
        /// context device settings
        /// </summary>
        public const string DEVICE_SETTINGS_TXT = "device";

        /// <summary>
        /// ROWS container
        /// </summary>
        public const string ROWS_TXT = "rows";

        /// <summary>
        /// ROW container
        /// </summary>
        public const string ROW_TXT = "row";

        /// <summary>
        /// row, column, forms: FORECOLOR
        /// </summary>
        public const string FORECOLOR_TXT = "color";

        /// <summary>
        /// row, column, forms: BACKCOLOR
        /// </summary>
        public const string BACKCOLOR_TXT = "background";

        /// <summary>
        /// forms: VISIBLE
        /// </summary>
        public const string VISIBLE_TXT = "visible";

        /// <summary>
        /// row, column: SOURCE
        /// </summary>
        public const string SOURCE_TXT = "source";

        /// <summary>
        /// forms: ID
        /// </summary>
        public const string ID_TXT = "id";

        /// <summary>
        /// container: COLUMNS
        /// </summary>
        public const string COLUMNS_TXT = "columns";

        /// <summary>
        /// row, column: COLUMN
        /// </summary>
        public const string COLUMN_TXT = "column";

        /// <summary>
        /// row, column: WIDTH
        /// </summary>
        public const string WIDTH_TXT = "width";

        /// <summary>
        /// column, form: POSITION
        /// </summary>
        public const string POSITION_TXT = "position";

        /// <summary>
        /// column, form: LABEL
        /// </summary>
        public const string LABEL_TXT = "label";

        /// <summary>
        /// column, forms: COLSPAN
        /// </summary>
        public const string COLSPAN_TXT = "colspan";

        /// <summary>
        /// column, form: ROWSPAN
        /// </summary>
        public const string ROWSPAN_TXT = "rowspan";

        /// <summary>
        ///  DWD/NINA warning
        ///  Attributes:
        /// <![CDATA[
        ///   severity: "Extreme" | "Severe" | "Moderate" | "Minor" | "Unknown"
        ///   group: "Sturm" | "Regen" | "Schnee" | "Nebel" | "Frost" | "Gewitter" | "Hitze" | "Gefahrenlage" | ...
        ///   title: e.g. "Amtliche WARNUNG vor STURMBÖEN"
        ///   start: ISO 8601 start time
        ///   end: ISO 8601 end time (if provided)
        ///   expires: ISO 8601 expiry time (if provided)
        ///   flags: keyword flags (isCounty, isEnclave, etc.)
        ///  
        ///  Child elements:
        ///   areadesc: area description text
        ///   cellid: district key (Unikatschlüssel)
        ///  ]]>
        /// </summary>
        public const string WEATHERWARNING_TXT = "weatherwarn";

        /// <summary>
        /// WEATHERWARNING attribute: severity level
        /// </summary>
        public const string WEATHERWARNING_SEVERITY_TXT = "severity";

        /// <summary>
        /// WEATHERWARNING attribute: warning type group
        /// </summary>
        public const string WEATHERWARNING_GROUP_TXT = "group";

        /// <summary>
        /// WEATHERWARNING attribute: warning title
        /// </summary>
        public const string WEATHERWARNING_TITLE_TXT = "title";

        /// <summary>
        /// WEATHERWARNING attribute: urgency
        /// </summary>
        public const string WEATHERWARNING_URGENCY_TXT = "urgency";

        /// <summary>
        /// WEATHERWARNING attribute: start time
        /// </summary>
        public const string WEATHERWARNING_START_TXT = "start";

        /// <summary>
        /// WEATHERWARNING attribute: end time
        /// </summary>
        public const string WEATHERWARNING_END_TXT = "end";

        /// <summary>
        /// WEATHERWARNING attribute: expiry time
        /// </summary>
        public const string WEATHERWARNING_EXPIRES_TXT = "expires";

        /// <summary>
        /// WEATHERWARNING child element: areadesc
        /// </summary>
        public const string WEATHERWARNING_AREADESCRIPTION_TXT = "areadesc";

        /// <summary>
        /// WEATHERWARNING child element: cellid (District key)
        /// </summary>
        public const string WEATHERWARNING_CELLID_TXT = "cellid";

        /// <summary>
        /// Box width
        /// </summary>
        public const string BOX_WIDTH_TXT = "bWidth";

        /// <summary>
        /// Vehicle tags
        /// </summary>
        public const string VEHICLE_TAGS_TXT = "vehicleTags";

        /// <summary>
        /// Vehicle marker
        /// </summary>
        public const string VEHICLEMARKER_TXT = "vehicleMarker";

        /// <summary>
        /// A name to display
        /// </summary>
        public const string NAME_TXT = "name";

        /// <summary>
        /// Document hints
        /// </summary>
        public const string HINTS_TXT = "hints";

        /// <summary>
        /// Document path
        /// </summary>
        public const string PATH_TXT = "path";

        /// <summary>
        /// Document type
        /// </summary>
        public const string DOCUMENTTYPE_TXT = "doctype";

        /// <summary>
        /// Icon of a document.
        /// </summary>
        public const string ICON_TXT = "icon";

        /// <summary>
        /// Document data container.
        /// </summary>
        public const string DATA_TXT = "data";

        /// <summary>
        /// Settings container.
        /// </summary>
        public const string SETTINGS_TXT = "settings";

        /// <summary>
        /// Menus container.
        /// </summary>
        public const string MENUS_TXT = "menus";

        /// <summary>
        /// Menu entry
        /// </summary>
        public const string MENU_TXT = "menu";

        /// <summary>
        /// Document category
        /// </summary>
        public const string CATEGORY_TXT = "category";
    }
}
