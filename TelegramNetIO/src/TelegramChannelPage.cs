/*
 * Receives telegrams for one configured channel from WebSockets messages, HTTP GET query strings
 * and HTTP POST bodies, turns them into ITelegram objects and raises TelegramReceived once for
 * each telegram. The page keeps a ConfigurationTemplate and hands its UID to every factory or
 * parser, so each telegram is tagged with its channel. JSON and XML bodies go to the library
 * factories. Query strings and url-encoded forms go through nested parser classes, which share
 * argument storage, parsing helpers and telegram construction in TelegramArgumentsParser. Input
 * that cannot become a telegram ends in a BadRequestException thrown out of the handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using HttpServer;
using HttpServer.Exceptions;
using HttpPages.Channels;
using HttpPages.Handlers;
using Unosquare.Net;

using BosMon;
using BosMon.Exceptions;
using BosMon.Prefs;
using BosMon.Data.Telegrams;
using BosMon.Data.Serialization;


using TelegramNetIO.Resources.Strings;
using Strings = TelegramNetIO.Resources.Strings.Strings;

/// <summary>
/// Channel page receiving telegrams over HTTP and WebSockets
/// </summary>
sealed internal class TelegramChannelPage
    : HttpWsInChannelPage
{
    /// <summary>
    /// Both constructors reject null before storing it.
    /// </summary>
    private readonly TelegramSourceProvider queryStringUpdater;
    /// <summary>
    /// Holds the caller's instance, not a copy. Every handler reads the UID from it at request
    /// time, so a later SetConfiguration changes the UID given to telegrams received after that.
    /// </summary>
    private ConfigurationTemplate config;

    /// <summary>
    /// <see cref="EventHandler{TelegramEventArgs2}"/> invoked whenever a new <see cref="ITelegram"/>
    /// was received
    /// </summary>
    public EventHandler<TelegramEventArgs2> TelegramReceived;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="parent">The parent</param>
    /// <param name="config">Configuration template for this instance</param>
    /// <param name="wsUrl">WebSockets relative address of this page</param>
    /// <param name="serializationWriters">Serialization writer factory</param>
    /// <param name="queryStringUpdater">Telegram source provider</param>
    /// <exception cref="BosMonArgumentNullException">Thrown if <paramref name="config"/>
    /// or <paramref name="queryStringUpdater"/> is <see langword="null"/>.</exception>
    public TelegramChannelPage(TelegramBridge parent, ConfigurationTemplate config, string wsUrl,
                               IBosMonSerializationWriterFactory serializationWriters,
                               TelegramSourceProvider queryStringUpdater) :
        base(wsUrl, serializationWriters)
    {
        // Both null checks run before either field is set.
        if (config == null)
            throw new BosMonArgumentNullException();
        if (queryStringUpdater == null)
            throw new BosMonArgumentNullException();
        SetConfiguration(config);
        this.queryStringUpdater = queryStringUpdater;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="parent">The parent</param>
    /// <param name="config">Configuration template for this instance</param>
    /// <param name="wsPaths">WebSockets relative addresses of this page</param>
    /// <param name="serializationWriters">Serialization writer factory</param>
    /// <param name="queryStringUpdater">Telegram source provider</param>
    /// <exception cref="BosMonArgumentNullException">Thrown if <paramref name="config"/>
    /// or <paramref name="queryStringUpdater"/> is <see langword="null"/>.</exception>
    public TelegramChannelPage(TelegramBridge parent, ConfigurationTemplate config, string[] wsPaths,
                               IBosMonSerializationWriterFactory serializationWriters,
                               TelegramSourceProvider queryStringUpdater) :
        base(wsPaths, serializationWriters)
    {
        // Same checks as the single-path constructor. Here the provider is stored before the
        // configuration, which changes nothing because neither assignment reads the other field.
        if (config == null)
            throw new BosMonArgumentNullException();
        if (queryStringUpdater == null)
            throw new BosMonArgumentNullException();
        this.queryStringUpdater = queryStringUpdater;
        SetConfiguration(config);
    }

    /// <summary>
    /// Gets the current <see cref="ConfigurationTemplate"/> configuration
    /// </summary>
    public ConfigurationTemplate GetConfiguration()
    {
        // Returns the reference last given to SetConfiguration, which the constructors call.
        return config;
    }

    /// <summary>
    /// Sets a new <see cref="ConfigurationTemplate"/> configuration
    /// </summary>
    /// <param name="v">Configuration object; the reference is being kept in the page</param>
    protected void SetConfiguration(ConfigurationTemplate v)
    {
        // The constructors have already rejected null before they call this.
        config = v;
    }

    /// <summary>
    /// Handler for content sent by a WebSockets client
    /// </summary>
    protected override async Task HandleWsMessageAsync(IBosMonHttpListenerContext context,
                                                       IWsChannelContext channelContext, MessageEventArgs e,
                                                       System.Threading.CancellationToken ct)
    {
        ITelegram telegram;
        // Parses the message text as one JSON telegram tagged with this channel's UID; the two
        // boolean arguments go to the library as they stand.
        if (JsonTelegramFactory.TryFromJson(e.Data, this.GetConfiguration().GetUid(), out telegram, false, true))
        {
            // The null-conditional call skips raising when no handler is attached, and the
            // telegram is then dropped.
            TelegramReceived?.Invoke(this, new TelegramEventArgs2(telegram));
        } else
        {
            // A message that does not parse is reported by an exception, not silently ignored.
            throw new BadRequestException(Strings.HTTPEventBridgeTelegramInvalid);
        }
    }

    /// <summary>
    /// Handler for HTTP GET requests
    /// </summary>
    protected override async Task HandleHttpGetRequestAsync(IBosMonHttpListenerContext context,
                                                            IHttpChannelContext channelContext,
                                                            System.Threading.CancellationToken ct)
    {
        // The parser does all its work in its constructor and throws BadRequestException on
        // missing or invalid arguments, so reaching the next statement means a telegram was built.
        GetTelegramParser creator = new GetTelegramParser(context,
            this.GetConfiguration().GetUid());
        TelegramReceived?.Invoke(this, new TelegramEventArgs2(
            creator.GetTelegram()
            ));
    }

    /// <summary>
    /// Handler for HTTP POST requests
    /// </summary>
    protected override async Task HandleHttpPostRequestAsync(IBosMonHttpListenerContext context,
                                                             IHttpChannelContext channelContext,
                                                             System.Threading.CancellationToken ct)
    {
        // Picks the parser by media type: either XML type, JSON, or url-encoded form data. Any
        // other type, including a form sent as multipart, is rejected at the end.
        if ((context.RequestContentType.MediaType == ApplicationMime.Xml) ||
            (context.RequestContentType.MediaType == TextMime.Xml))
        {
            string requestBody = context.RequestBody();
            IEnumerable<ITelegram> telegrams;
            try
            {
                // The catch also takes the BadRequestException thrown just below, so a false
                // return and any exception from the factory both end as the same
                // BadRequestException.
                if (!XmlTelegramFactory.TryFromXml(requestBody, this.GetConfiguration().GetUid(), out telegrams, null, null, true))
                    throw new BadRequestException(Strings.RequestBodyIsInvalid);
            } catch (Exception)
            {
                throw new BadRequestException(Strings.RequestBodyIsInvalid);
            }
            // One body can hold several telegrams; each raises its own event, in the order the
            // sequence is enumerated.
            foreach (ITelegram t in telegrams)
                TelegramReceived?.Invoke(this, new TelegramEventArgs2(t));
        } else if (context.RequestContentType.MediaType == ApplicationMime.Json)
        {
            string requestBody = context.RequestBody();
            IEnumerable<ITelegram> telegrams;
            try
            {
                // Same handling as the XML branch, with the JSON factory.
                if (!JsonTelegramFactory.TryFromJson(requestBody, this.GetConfiguration().GetUid(), out telegrams, null, null, true))
                    throw new BadRequestException(Strings.RequestBodyIsInvalid);
            } catch (Exception)
            {
                throw new BadRequestException(Strings.RequestBodyIsInvalid);
            }
            foreach (ITelegram t in telegrams)
                TelegramReceived?.Invoke(this, new TelegramEventArgs2(t));
        } else if (context.RequestContentType.MediaType == ApplicationMime.UrlEncoded)
        {
            // Unlike the GET parser, the form parser does not read a flags value, so its flags
            // start at zero.
            PostTelegramParser creator = new PostTelegramParser(context,
                this.GetConfiguration().GetUid());
            if (creator.GetTelegram() != null)
                TelegramReceived?.Invoke(this, new TelegramEventArgs2(
                    creator.GetTelegram()
                    ));
        } else
        {
            throw new BadRequestException(Strings.RequestBodyIsInvalid);
        }
    }

    /// <summary>
    /// Serializable object without any data
    /// </summary>
    private sealed class EmptySerializable : IBosMonSerializable
    {
        /// <summary>
        /// Set only here; the serialized object name is still empty.
        /// </summary>
        public readonly string Name;

        public EmptySerializable(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Writes nothing, so a serializer receives an object without any data.
        /// </summary>
        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo info)
        {
        }

        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Creates a telegram from the query string of an HTTP GET request
    /// </summary>
    private sealed class GetTelegramParser : TelegramArgumentsParser
    {
        private ITelegram telegram;

        /// <summary>
        /// Parsing must run first, because CreateTelegram reads the fields that parsing sets.
        /// </summary>
        public GetTelegramParser(IBosMonHttpListenerContext context, int uid)
        {
            ParseArguments(context);
            SetTelegram(CreateTelegram(uid));
        }

        public ITelegram GetTelegram()
        {
            return telegram;
        }

        protected void SetTelegram(ITelegram value)
        {
            telegram = value;
        }

        protected void ParseArguments(IBosMonHttpListenerContext context)
        {
            // The address is required for every type; a missing key yields null, which is rejected
            // below.
            string address = context.Request.QueryString[StringTable.wa(757341904)];
            SetAddress(address);
            if (address == null)
                throw new BadRequestException(StringTable.wa(757341066));
            // Type and flags are both required in the query string; ParseFlags rejects a missing
            // flags value.
            SetTelegramType(ParseTelegramType(context.Request.QueryString[StringTable.wa(757341900)]));
            SetFlags(ParseFlags(context.Request.QueryString[StringTable.wa(757350258)]));
            // Each case reads and checks only the fields of its own type; fields of other types
            // keep their defaults of null or 0.
            switch (GetTelegramType())
            {
                case 1:
                    if (!ZveiTelegram.IsAddressValid(GetAddress()))
                        throw new BadRequestException(StringTable.wa(757341066));
                    break;
                // The DTMF code must be read before validation because the check takes it together
                // with the address.
                case 5:
                    SetDtmfCode(context.Request.QueryString[StringTable.wa(757341858)]);
                    if (!ZveiDtmfTelegram.IsAddressValid(GetAddress(), GetDtmfCode()))
                        throw new BadRequestException(StringTable.wa(757340265));
                    break;
                // RIC and state are parsed as bytes first, so a non-numeric or out-of-range value
                // fails before the combined address check.
                case 2:
                    SetFmsRic(ParseFmsRic(context.Request.QueryString[StringTable.wa(757341879)]));
                    SetFmsState(ParseFmsState(context.Request.QueryString[StringTable.wa(757341836)]));
                    if (!FmsTelegram.IsAddressValid(GetAddress(), GetFmsState(), GetFmsRic()))
                        throw new BadRequestException(StringTable.wa(757341066));
                    // A non-empty alpha text adds the flag value 2, e.g. flags 1 become 3 and
                    // flags 2 stay 2; a missing or empty text leaves the flags as sent.
                    if (!string.IsNullOrEmpty(context.Request.QueryString[StringTable.wa(757341918)]))
                        SetFlags(GetFlags() | 2u);
                    SetAlphaText(context.Request.QueryString[StringTable.wa(757341918)]);
                    break;
                // The numeric text takes part in validation; the alpha text is stored afterwards
                // without any check.
                case 3:
                    SetNumericText(context.Request.QueryString[StringTable.wa(757341853)]);
                    if (!PocsagTelegram.IsAddressValid(GetAddress(), GetNumericText()))
                        throw new BadRequestException(StringTable.wa(757341066));
                    SetAlphaText(context.Request.QueryString[StringTable.wa(757341918)]);
                    break;
                // ParseTelegramType returns only 1, 2, 3 or 5, so the four cases above cover every
                // value that arrives here.
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Holds the telegram arguments of a request
    /// </summary>
    private class TelegramArgumentsParser : ArgumentsParser
    {
        /// <summary>
        /// Fields default to null or 0 and are filled by a derived class's ParseArguments; only the
        /// fields of the parsed type are set.
        /// </summary>
        private string address;
        private int telegramType;
        private uint flags;
        private string dtmfCode;
        private byte fmsState;
        private byte fmsRic;
        private string numericText;
        private string alphaText;

        public string GetAddress()
        {
            return address;
        }

        protected void SetAddress(string value)
        {
            address = value;
        }

        public int GetTelegramType()
        {
            return telegramType;
        }

        protected void SetTelegramType(int value)
        {
            telegramType = value;
        }

        public uint GetFlags()
        {
            return flags;
        }

        protected void SetFlags(uint value)
        {
            flags = value;
        }

        public string GetDtmfCode()
        {
            return dtmfCode;
        }

        protected void SetDtmfCode(string value)
        {
            dtmfCode = value;
        }

        public byte GetFmsState()
        {
            return fmsState;
        }

        protected void SetFmsState(byte value)
        {
            fmsState = value;
        }

        public byte GetFmsRic()
        {
            return fmsRic;
        }

        protected void SetFmsRic(byte value)
        {
            fmsRic = value;
        }

        public string GetNumericText()
        {
            return numericText;
        }

        protected void SetNumericText(string value)
        {
            numericText = value;
        }

        public string GetAlphaText()
        {
            return alphaText;
        }

        protected void SetAlphaText(string value)
        {
            alphaText = value;
        }

        /// <summary>
        /// Accepts either a number or a name for the type and maps both to the same four numbers.
        /// </summary>
        protected static int ParseTelegramType(string value)
        {
            if (value == null)
                throw new BadRequestException(StringTable.wa(757340976));
            int type;
            // A numeric string is accepted only as 1, 5, 2 or 3; for example "4" or "0" is
            // rejected at once instead of being tried as a name.
            if (int.TryParse(value, out type))
            {
                if (type == 1 || type == 5 || type == 2 || type == 3)
                    return type;
                throw new BadRequestException(StringTable.wa(757340976));
            }
            // A non-numeric value is lowercased, which makes the match case-insensitive, and
            // compared against four names, each mapping to one type number.
            string lower = value.ToLower();
            if (lower == StringTable.wa(757340972))
                return 1;
            if (lower == StringTable.wa(757340951))
                return 5;
            if (lower == StringTable.wa(757340934))
                return 2;
            if (lower == StringTable.wa(757341168))
                return 3;
            throw new BadRequestException(StringTable.wa(757340976));
        }

        protected static uint ParseFlags(string value)
        {
            uint result;
            // uint.TryParse fails for null, an empty string, a negative value such as "-1" or
            // anything above 4294967295; all of these become a BadRequestException.
            if (!uint.TryParse(value, out result))
                throw new BadRequestException(StringTable.wa(757341181));
            return result;
        }

        protected static byte ParseFmsState(string value)
        {
            byte result;
            // Only 0 to 255 fits; "256", "-1" or a missing value is rejected.
            if (!byte.TryParse(value, out result))
                throw new BadRequestException(StringTable.wa(757341146));
            return result;
        }

        protected static byte ParseFmsRic(string value)
        {
            byte result;
            // Same byte range rule as the FMS state.
            if (!byte.TryParse(value, out result))
                throw new BadRequestException(StringTable.wa(757341112));
            return result;
        }

        /// <summary>
        /// Each telegram gets a timestamp from the event processor's GetUniqueTimestamp, plus the
        /// parsed flags and the channel UID; only the fields its type uses are passed.
        /// </summary>
        protected ITelegram CreateTelegram(int uid)
        {
            switch (GetTelegramType())
            {
                case 1:
                    return new ZveiTelegram(TelegramBridge.GetEventProcessor().GetUniqueTimestamp(),
                        GetAddress(), GetFlags(), uid, null);
                case 5:
                    return new ZveiDtmfTelegram(TelegramBridge.GetEventProcessor().GetUniqueTimestamp(),
                        GetAddress(), GetDtmfCode(), GetFlags(), uid, null);
                case 2:
                    return new FmsTelegram(TelegramBridge.GetEventProcessor().GetUniqueTimestamp(),
                        GetAddress(), GetFmsState(), GetFmsRic(), GetFlags(), uid, GetAlphaText(), null);
                case 3:
                    return new PocsagTelegram(TelegramBridge.GetEventProcessor().GetUniqueTimestamp(),
                        GetAddress(), GetAlphaText(), GetNumericText(), GetFlags(), uid, null);
                default:
                    // Reached only when the type was never set through ParseTelegramType, e.g.
                    // still 0 from the field default, because that method allows just four values.
                    throw new BosMonInternalException(StringTable.wa(757341076));
            }
        }
    }

    /// <summary>
    /// Creates a telegram from the form data of an HTTP POST request
    /// </summary>
    private sealed class PostTelegramParser : TelegramArgumentsParser
    {
        private ITelegram telegram;

        /// <summary>
        /// Same parse-then-create order as the GET parser, for the same reason.
        /// </summary>
        public PostTelegramParser(IBosMonHttpListenerContext context, int uid)
        {
            ParseArguments(context);
            SetTelegram(CreateTelegram(uid));
        }

        public ITelegram GetTelegram()
        {
            return telegram;
        }

        protected void SetTelegram(ITelegram value)
        {
            telegram = value;
        }

        protected void ParseArguments(IBosMonHttpListenerContext context)
        {
            // Values come from the form data instead of the query string; the address is again
            // required.
            string address = context.RequestFormDataValue(StringTable.wa(757341904));
            SetAddress(address);
            if (address == null)
                throw new BadRequestException(StringTable.wa(757341066));
            // No flags value is read from the form, so the flags stay 0 unless the FMS case below
            // adds one.
            SetTelegramType(ParseTelegramType(context.RequestFormDataValue(StringTable.wa(757341900))));
            switch (GetTelegramType())
            {
                case 1:
                    if (!ZveiTelegram.IsAddressValid(GetAddress()))
                        throw new BadRequestException(StringTable.wa(757341066));
                    break;
                case 5:
                    SetDtmfCode(context.RequestFormDataValue(StringTable.wa(757341858)));
                    if (!ZveiDtmfTelegram.IsAddressValid(GetAddress(), GetDtmfCode()))
                        throw new BadRequestException(StringTable.wa(757340265));
                    break;
                case 2:
                    SetFmsRic(ParseFmsRic(context.RequestFormDataValue(StringTable.wa(757341879))));
                    SetFmsState(ParseFmsState(context.RequestFormDataValue(StringTable.wa(757341836))));
                    if (!FmsTelegram.IsAddressValid(GetAddress(), GetFmsState(), GetFmsRic()))
                        throw new BadRequestException(StringTable.wa(757341066));
                    SetAlphaText(context.RequestFormDataValue(StringTable.wa(757341918)));
                    // Tests the stored alpha text instead of reading the form again; with text
                    // present the flags go from 0 to 2.
                    if (!string.IsNullOrEmpty(GetAlphaText()))
                        SetFlags(GetFlags() | 2u);
                    break;
                case 3:
                    SetNumericText(context.RequestFormDataValue(StringTable.wa(757341853)));
                    if (!PocsagTelegram.IsAddressValid(GetAddress(), GetNumericText()))
                        throw new BadRequestException(StringTable.wa(757341066));
                    // As in the GET parser, the alpha text is stored after validation and not
                    // checked.
                    SetAlphaText(context.RequestFormDataValue(StringTable.wa(757341918)));
                    break;
                default:
                    throw new BadRequestException(StringTable.wa(757340238));
            }
        }
    }
}
