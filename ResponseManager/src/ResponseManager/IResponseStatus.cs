/*
 * Serializable, observable response status with an integer value, a description, a
 * RESPONSE_STATUS_TYPE category and a System.Drawing display colour.
 */
using System.Drawing;

using BosMon.Collections;
using BosMon.Data.Serialization;


namespace ResponseManager
{
    public interface IResponseStatus : IBosMonSerializable, IObservableItem<IResponseStatus>
    {
        int Value { get; }

        string Description { get; }

        RESPONSE_STATUS_TYPE StatusType { get; }

        Color StatusColor { get; }
    }
}
