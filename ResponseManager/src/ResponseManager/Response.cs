using System;

using BosMon.Data.Serialization;
using BosMon.Exceptions;
using BosMon.Utils;

namespace ResponseManager
{
    /// <summary>
    /// One response of an account: its status, when it was given (UTC ticks) and an optional message.
    /// </summary>
    public sealed class Response : IResponse
    {
        public Response(IResponseStatus status) : this(status, DateTime.UtcNow.Ticks)
        {
        }

        public Response(IResponseStatus status, long utcTimestamp) : this(status, utcTimestamp, null)
        {
        }

        public Response(IResponseStatus status, long utcTimestamp, string message)
        {
            Status = status ?? throw new BosMonArgumentNullException();
            UtcTimestamp = utcTimestamp;
            Message = message;
        }

        public long UtcTimestamp { get; }

        public IResponseStatus Status { get; }

        public string Message { get; }

        public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo info)
        {
            writer.Begin();
            writer.Write(StringTable.Get(1770924428), Misc.ConvertToUnixTimestamp(UtcTimestamp, true));
            writer.Write(StringTable.Get(1770924303), Status, info);
            writer.Write(StringTable.Get(1770924444), Message);
            writer.End();
        }

        public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info)
        {
            return StringTable.Get(1770925656);
        }
    }
}
