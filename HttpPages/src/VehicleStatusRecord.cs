/*
 * Writes a single vehicle's status as one flat serialized record. The record holds the vehicle
 * address, a UTC timestamp and a fixed type value. It can also hold status descriptions for status
 * 1 and status 3, taken from the telegram-descriptions extension, the vehicle's description texts
 * and tag ids, and latitude and longitude. One constructor takes plain coordinates, the other
 * takes a Position, and each leaves the other field unset. Location comes from the position when
 * there is one. Otherwise it comes from the coordinates, unless they equal GeoCoordinates.Empty,
 * in which case no location is written.
 */
using System;
using System.Globalization;
using System.Linq;
using AddTelegramDescriptions;
using BosMon.Data;
using BosMon.Data.Descriptions;
using BosMon.Data.Location;
using BosMon.Data.Serialization;
using BosMon.Exceptions;

/// <summary>
/// Serializable status of a vehicle together with its location.
/// </summary>
internal sealed class VehicleStatusRecord : IBosMonSerializable
{
    public readonly IVehicleWithStatus vehicle;
    public readonly GeoCoordinates coordinates;
    public readonly Position position;

    public VehicleStatusRecord(IVehicleWithStatus aVehicle, GeoCoordinates aCoordinates)
    {
        // A null vehicle throws, but coordinates are not checked here, and position stays null.
        vehicle = aVehicle ?? throw new BosMonArgumentNullException(EmbeddedStringTable.GetString(303056122));
        coordinates = aCoordinates;
    }

    public VehicleStatusRecord(IVehicleWithStatus aVehicle, Position aPosition)
    {
        if (aVehicle == null)
            throw new BosMonArgumentNullException(EmbeddedStringTable.GetString(303056122));
        vehicle = aVehicle;

        if (aPosition == null)
            throw new BosMonArgumentNullException(EmbeddedStringTable.GetString(303055915));
        // Both arguments are required in this constructor; coordinates keep their default value
        // and are ignored during serialization, because position is non-null.
        position = aPosition;
    }

    public void GetSerializedData(IBosMonSerializationWriter aSerializer, IBosMonSerializationAdditionalInfo aAdditionalInfo)
    {
        string address = vehicle.Address;
        // Status1 is read without a null check, so it must be set on every vehicle passed in.
        long timestamp = GetUtcTimestamp(vehicle.Status1.Timestamp, position);

        aSerializer.Begin();
        aSerializer.Write(EmbeddedStringTable.GetString(303056013), address);
        aSerializer.Write(EmbeddedStringTable.GetString(303056031), timestamp);
        aSerializer.Write(EmbeddedStringTable.GetString(303056111), EmbeddedStringTable.GetString(303056122));

        // The "as" cast yields null when the extension slot holds something else, and then the
        // field is left out.
        var status1 = vehicle.Status1.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] as VehicleWithStatusDescription;
        if (status1 != null)
            aSerializer.Write(EmbeddedStringTable.GetString(303055930), status1.StatusDescription.Address);

        // When Status3 is null, the null-conditional gives null and this field is skipped.
        var status3 = vehicle.Status3?.Extensions[AddTelegramDescriptionsPlugin.TelegramDescriptionIndex] as VehicleWithStatusDescription;
        if (status3 != null)
            aSerializer.Write(EmbeddedStringTable.GetString(303055924), status3.StatusDescription.Address);

        var description = vehicle.Description;
        if (description != null)
        {
            aSerializer.Write(EmbeddedStringTable.GetString(303060828), description.ShortDescription);
            aSerializer.Write(EmbeddedStringTable.GetString(303055878), description.LongDescription);

            var tags = description.Tags;
            if (tags != null)
                aSerializer.Write(EmbeddedStringTable.GetString(303055901), tags.Select(tag => tag.Id));
        }

        if (position != null)
        {
            // Invariant formatting keeps '.' as the decimal separator, so 52.5 is never written as
            // "52,5" under a culture that uses a comma.
            aSerializer.Write(EmbeddedStringTable.GetString(303055976), position.Coordinates.Latitude.ToString(NumberFormatInfo.InvariantInfo));
            aSerializer.Write(EmbeddedStringTable.GetString(303055974), position.Coordinates.Longitude.ToString(NumberFormatInfo.InvariantInfo));
        }
        else if (coordinates != GeoCoordinates.Empty)
        {
            aSerializer.Write(EmbeddedStringTable.GetString(303055976), coordinates.Latitude.ToString(NumberFormatInfo.InvariantInfo));
            aSerializer.Write(EmbeddedStringTable.GetString(303055974), coordinates.Longitude.ToString(NumberFormatInfo.InvariantInfo));
        }

        aSerializer.End();
    }

    /// <summary>
    /// Converts local ticks to UTC ticks and takes the later position timestamp if present.
    /// </summary>
    private static long GetUtcTimestamp(long aLocalTicks, Position aPosition)
    {
        // The ticks are treated as local time and shifted to UTC; in a UTC+2 zone, local 12:00
        // becomes 10:00. The position timestamp is then compared directly in ticks, and the later
        // of the two is returned.
        long ticks = new DateTime(aLocalTicks, DateTimeKind.Local).ToUniversalTime().Ticks;
        if (aPosition != null && aPosition.Timestamp > ticks)
            ticks = aPosition.Timestamp;

        return ticks;
    }

    public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo aAdditionalInfo)
    {
        // This name labels the record, and GetSerializedData writes its fields.
        return EmbeddedStringTable.GetString(303056116);
    }
}
