/*
 * Builds the XML text fragments sent to clients: whole telegrams through the BosMon XML
 * serializer, plus short nop and system-timestamp elements, each in either numeric-tag or
 * named-tag form. The two async helpers write one such fragment into a chunked text/xml response
 * on the given context. The numericTags flag chooses the form, so it has to match what the
 * receiving side parses.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Utils;
using HttpServer;

namespace TelegramNetIO
{
	public abstract class HttpXmlTelegramPage : HttpTelegramPageBase
	{
		protected HttpXmlTelegramPage(string name) : base(name) { }

		public const string XML_HELLO = @"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""yes""?>" + "\r\n";

		/// <summary>
		/// Uses the overload without a timestamp, so the nop sent here always carries a timestamp
		/// attribute of 0.
		/// </summary>
		public static async Task SendChunkedNopAsync(IBosMonHttpListenerContext context, bool numericTags, CancellationToken ct)
		{
			await context.RespondChunkedAsync(CreateChunkedNop(numericTags), "text/xml", ct).ConfigureAwait(false);
		}

		public static async Task SendChunkedTimestampAsync(IBosMonHttpListenerContext context, bool numericTags, long timestamp, CancellationToken ct)
		{
			await context.RespondChunkedAsync(CreateChunkedTimestamp(numericTags, timestamp), "text/xml", ct).ConfigureAwait(false);
		}
		/// <summary>
		/// The same additional-info object feeds both the object-name lookup and the serializer, so
		/// the root name and the body agree on numeric or named tags.
		/// </summary>
		public static string CreateTelegram(ITelegram telegram, List<int> extensionIds, bool numericTags)
		{
			var serializer = new BosMonXmlSerializationWriter(BosMonXmlSerializationWriter.EMPTY_ELEMENT_OPTIONS.NoneAsNull);
			var addInfo = new TelegramSerializationAdditionalInfo(numericTags, extensionIds);
			return serializer.Serialize(telegram, telegram.GetSerializedObjectName(addInfo), addInfo);
		}

		public static string CreateChunkedNop(bool numericTags)
		{
			return (numericTags) ? @"<20 20=""9"" pm=""0"" ts=""0""></20>" + "\r\n" : @"<nop numeric=""false"" type=""request"" timestamp=""0""></nop>" + "\r\n";
		}
		/// <summary>
		/// Same as the overload above, but the ts or timestamp attribute holds the converted
		/// timestamp instead of 0.
		/// </summary>
		public static string CreateChunkedNop(bool numericTags, long timestamp)
		{
			return (numericTags) ? @"<20 20=""9"" pm=""0"" ts=""" + Misc.ConvertToUnixTimestampMilli(timestamp, false).ToString() + @"""></20>" + "\r\n" : @"<nop numeric=""false"" type=""request"" timestamp=""" + Misc.ConvertToUnixTimestampMilli(timestamp, false).ToString() + @"""></nop>" + "\r\n";
		}
		/// <summary>
		/// The numeric form writes element 60 with ts and the named form writes systemtimestamp
		/// with timestamp. Both hold the same value from Misc.ConvertToUnixTimestampMilli.
		/// </summary>
		public static string CreateChunkedTimestamp(bool numericTags, long timestamp)
		{
			return (numericTags) ? @"<60 19=""0"" ts=""" + Misc.ConvertToUnixTimestampMilli(timestamp, false).ToString() + @"""></60>" + "\r\n" : @"<systemtimestamp timestamp=""" + Misc.ConvertToUnixTimestampMilli(timestamp, false).ToString() + @"""></systemtimestamp>" + "\r\n";
		}
	}
}
