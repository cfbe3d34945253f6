/*
 * Read-only, itself serializable event contract bundling id, speech text, nested content,
 * location, ringtone, description, integer flags, response text and a variables collection.
 */
using BosMon.Data.Location;
using BosMon.Data.Serialization;
using BosMon.Data.Variables;

namespace TelegramNetIO
{
    public interface IMobileEvent : IBosMonSerializable
    {
        #region Properties

        int Id { get; }

        string Speech { get; }

        IBosMonSerializable Content { get; }

        ILocation Location { get; }

        string Ringtone { get; }

        string Description { get; }

        int Flags { get; }

        string Response { get; }

        IVariablesCollection Variables { get; }

        #endregion Properties
    }
}
