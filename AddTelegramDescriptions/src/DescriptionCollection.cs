/*
 * Holds a list of CSV records for several kinds of description, each record built either from one
 * description object or from one row of fields. A collection is given two delegates: one turns a
 * description into a record while the collection is built from objects, the other turns a row's
 * fields into a record when rows reach ProcessRow. The static From... methods pair each
 * description type with its record type, and the Parse... helpers turn an
 * ArgumentOutOfRangeException from a record constructor into BosMonFormatException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;

internal sealed class DescriptionCollection<T> : CsvRecordFile
    where T : IDescription
{
    /// <summary>
    /// Kept for later rows; the create delegate is only needed in the constructor and is not
    /// stored.
    /// </summary>
    private Func<List<string>, IRecord> createFromParameterList;

    public DescriptionCollection(Func<T, IRecord> create, Func<List<string>, IRecord> createFromParameterList, IEnumerable<T> descriptions = null)
    {
        this.createFromParameterList = createFromParameterList;

        // A null sequence leaves the collection empty, ready to be filled from rows.
        if (descriptions != null)
        {
            // The query is lazy, so create runs for each description while AddRange enumerates it;
            // null and empty descriptions are skipped and produce no record, and any exception
            // from create leaves the constructor.
            IEnumerable<IRecord> indexEntries = descriptions
                .Where(description => description != null && !description.IsEmpty())
                .Select(description => create(description));
            GetRecords().AddRange(indexEntries);
        }
    }

    /// <summary>
    /// Each row handed to this override adds exactly one record, appended after any records added
    /// in the constructor.
    /// </summary>
    protected override void ProcessRow(List<string> parameters)
    {
        GetRecords().Add(createFromParameterList(parameters));
    }

    /// <summary>
    /// These are static members of a generic class, so a caller must name some T, but the returned
    /// collection's type is fixed by the method: FromIssiDescriptions yields
    /// DescriptionCollection&lt;TetraIssiDescription&gt; whatever T the call names.
    /// </summary>
    public static DescriptionCollection<IDescription> FromDescriptions(IEnumerable<IDescription> units)
    {
        Func<IDescription, IRecord> createSimpleDescription = ToRecord;
        Func<List<string>, IRecord> createSimpleDescriptionFromParameterList = ParseRecord;

        return new DescriptionCollection<IDescription>(
            createSimpleDescription,
            createSimpleDescriptionFromParameterList,
            units);
    }

    public static DescriptionCollection<IDescriptionWithLocation> FromLocatedDescriptions(IEnumerable<IDescriptionWithLocation> units)
    {
        Func<IDescriptionWithLocation, IRecord> createSimpleDescription = ToLocatedRecord;
        Func<List<string>, IRecord> createSimpleDescriptionFromParameterList = ParseLocatedRecord;
        return new DescriptionCollection<IDescriptionWithLocation>(
            createSimpleDescription,
            createSimpleDescriptionFromParameterList,
            units);
    }

    public static DescriptionCollection<TetraIssiDescription> FromIssiDescriptions(IEnumerable<TetraIssiDescription> units)
    {
        Func<TetraIssiDescription, IRecord> createSimpleDescription = ToIssiRecord;
        Func<List<string>, IRecord> createSimpleDescriptionFromParameterList = ParseIssiRecord;

        return new DescriptionCollection<TetraIssiDescription>(
            createSimpleDescription,
            createSimpleDescriptionFromParameterList,
            units);
    }

    public static DescriptionCollection<StatusDescription> FromStatusDescriptions(IEnumerable<StatusDescription> statuses)
    {
        Func<StatusDescription, IRecord> createSimpleDescription = ToStatusRecord;
        Func<List<string>, IRecord> createSimpleDescriptionFromParameterList = ParseStatusRecord;

        return new DescriptionCollection<StatusDescription>(
            createSimpleDescription,
            createSimpleDescriptionFromParameterList,
            statuses);
    }

    public static DescriptionCollection<VehicleDescription> FromVehicleDescriptions(IEnumerable<VehicleDescription> vehicles)
    {
        Func<VehicleDescription, IRecord> createSimpleDescription = ToVehicleRecord;
        Func<List<string>, IRecord> createSimpleDescriptionFromParameterList = ParseVehicleRecord;

        return new DescriptionCollection<VehicleDescription>(
            createSimpleDescription,
            createSimpleDescriptionFromParameterList,
            vehicles);
    }

    public static DescriptionCollection<TetraGssiDescription> FromGssiDescriptions(IEnumerable<TetraGssiDescription> vehicles)
    {
        Func<TetraGssiDescription, IRecord> createSimpleDescription = ToGssiRecord;
        Func<List<string>, IRecord> createSimpleDescriptionFromParameterList = ParseGssiRecord;

        return new DescriptionCollection<TetraGssiDescription>(
            createSimpleDescription,
            createSimpleDescriptionFromParameterList,
            vehicles);
    }

    /// <summary>
    /// The To... and Parse... helpers come in pairs that build the same record type, one from a
    /// description and one from a row of fields.
    /// </summary>
    public static IRecord ToRecord(IDescription description)
    {
        return new ColumnTriplet(description);
    }

    /// <summary>
    /// Only ArgumentOutOfRangeException from the record constructor is turned into
    /// BosMonFormatException; any other exception passes through unchanged.
    /// </summary>
    public static IRecord ParseRecord(List<string> parameters)
    {
        try
        {
            return new ColumnTriplet(parameters);
        }
        catch (ArgumentOutOfRangeException)
        {
            throw new BosMonFormatException();
        }
    }

    public static IRecord ToLocatedRecord(IDescriptionWithLocation description)
    {
        return new LocatedRecord(description);
    }

    public static IRecord ParseLocatedRecord(List<string> parameters)
    {
        try
        {
            return new LocatedRecord(parameters);
        }
        catch (ArgumentOutOfRangeException)
        {
            throw new BosMonFormatException();
        }
    }

    public static IRecord ToStatusRecord(StatusDescription description)
    {
        return new TelegramDisplayStrings(description);
    }

    public static IRecord ParseStatusRecord(List<string> parameters)
    {
        try
        {
            return new TelegramDisplayStrings(parameters);
        }
        catch (ArgumentOutOfRangeException)
        {
            throw new BosMonFormatException();
        }
    }

    public static IRecord ToGssiRecord(TetraGssiDescription description)
    {
        return new DescriptionColumnsRow(description);
    }

    public static IRecord ParseGssiRecord(List<string> parameters)
    {
        try
        {
            return new DescriptionColumnsRow(parameters);
        }
        catch (ArgumentOutOfRangeException)
        {
            throw new BosMonFormatException();
        }
    }

    public static IRecord ToVehicleRecord(VehicleDescription description)
    {
        return new RadioRecord(description);
    }

    public static IRecord ParseVehicleRecord(List<string> parameters)
    {
        try
        {
            return new RadioRecord(parameters);
        }
        catch (ArgumentOutOfRangeException)
        {
            throw new BosMonFormatException();
        }
    }

    public static IRecord ToIssiRecord(TetraIssiDescription description)
    {
        return new FieldRecord(description);
    }

    public static IRecord ParseIssiRecord(List<string> parameters)
    {
        try
        {
            return new FieldRecord(parameters);
        }
        catch (ArgumentOutOfRangeException)
        {
            // This is the only Parse helper that gives a message; the others throw
            // BosMonFormatException without text.
            throw new BosMonFormatException("Need at leaset 2 parameters.");
        }
    }
}
