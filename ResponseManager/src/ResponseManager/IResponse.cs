/*
 * Serializable record of one response: its UTC timestamp, its status and its message.
 */
using BosMon.Collections;
using BosMon.Data.Serialization;

namespace ResponseManager
{
    public interface IResponse : IBosMonSerializable
    {
        long UtcTimestamp { get; }

        IResponseStatus Status { get; }
        string Message { get; }
    }
}
