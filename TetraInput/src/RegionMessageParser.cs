/*
 * Builds region and group tables from the comma lists carried in the "+CLTS" reply. ExecuteCommand
 * reads only the last non-blank backslash-separated segment. It decides whether that segment
 * defines a region (id and name) or a group within a region (id, numeric TSI and name). Regions
 * are kept by id here and by name in the base's RegionsByName, and groups by TSI in GroupsByName.
 * A group whose region is not yet known gets a placeholder region.
 */
using BosMon;
using BosMon.Log;
using BosMon.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using TetraInput;
using TetraInput.Models;
using TetraInput.Utils;


// +CLTS: <GTSI-R1>\<GSSI-A1>\<GSSI-B1>\<GTSI-R2>\<GSSI-A2>
internal sealed class RegionMessageParser : GroupListBase
{
    #region -- Fields - Public --
    #endregion

    #region -- Fields - Private --

    private static readonly Char[] Separators = new Char[] { '\\' };

    private readonly Dictionary<string, RegionInfo> regionsById = new Dictionary<string, RegionInfo>();

    #endregion




    #region -- Construction --

    public RegionMessageParser(bool option = false) : base(option)
    {
    }

    #endregion




    #region -- Methods - Public --

    protected override string GetRequiredPrefix()
    {
        return "+CLTS";
    }

    #endregion




    #region -- Methods - Protected --
    public override string GetName()
    {
        return "CLTS?";
    }

    public override string GetVersion()
    {
        return "+CLTS: \"T1\\R1\\A2\\B1\"";
    }

    protected override OperationStatus ExecuteCommand(string text)
    {
        string[] segments = text.Split(Separators);
        // Only the last segment holding non-whitespace text is parsed; earlier segments are
        // dropped.
        string[] nonBlank = segments.Where((segment) => segment.Trim().Length > 0).ToArray();
        string[] fields;
        string regionId;

        if (nonBlank.Length == 0)
        {
            return MarkNotForMe();
        }
        else
        {
            fields = AtResponseBase.SplitCommaList(nonBlank[nonBlank.Length - 1]);
        }

        regionId = fields[0];

        // The region id must be a non-empty string of digits; otherwise the line is not for this
        // parser.
        if (regionId.Length==0 || !regionId.All(char.IsDigit))
        {
            return MarkNotForMe();
        }
        
        string tsi;
        string name;
        RegionInfo region;
        GroupAndRegion group;
        // Two fields with an unknown id define a region, even when the second field is numeric:
        // "12,345" names region 12 "345". Once region 12 exists, "12,345" is instead a group entry
        // for 345 with an empty name.
        bool isRegionOnly = fields.Length == 2 && !regionsById.ContainsKey(regionId);

        if (fields.Length >= 2 && fields[1].Length > 0 && fields[1].All(char.IsDigit) && !isRegionOnly)
        {
            if (GroupListBase.IsValidTsi(fields[1], out tsi))
            {
                name = string.Join(" ", fields.Skip(2));
                region = GetOrAddRegion(regionId);

                if (!GroupsByName.TryGetValue(tsi, out group))
                {
                    group = new GroupAndRegion(region.Name, tsi, name);
                    GroupsByName.Add(tsi, group);
                }

                region.AddGroup(tsi, group);
            }

            // Returns processed even when IsValidTsi rejects the TSI, in which case the line adds
            // nothing.
            return MarkProcessed();
        }

        {
            name = string.Join(" ", fields.Skip(1));
        }
        
        AddRegion(regionId, name);
        
        return MarkProcessed();
    }

    #endregion


    #region -- Methods - Private --

    private RegionInfo AddRegion(string id, string name)
    {
        // A missing or empty name becomes "REGION #" plus the id. Any existing entry for the same
        // id or name is replaced.
        RegionInfo region = new RegionInfo(string.IsNullOrEmpty(name) ? ("REGION #" + id) : name);

        regionsById[id] = region;
        RegionsByName[region.Name] = region;

        return region;
    }

    private RegionInfo GetOrAddRegion(string id)
    {
        RegionInfo region;

        if (regionsById.TryGetValue(id, out region))
        {
            return region;
        }

        return AddRegion(id, null);
    }

    #endregion



}
