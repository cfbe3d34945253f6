/*
 * Keeps a directory of talk groups in two views over the same GroupAndRegion objects: a flat map
 * by group id, and a tree of regions that each hold their groups. ReadCsv fills both maps row by
 * row and stamps the result with a begin and an end time. WriteCsv walks any IGroupList's region
 * tree and writes one row per group, in the ten-column layout that ReadCsv accepts.
 */
using BosMon.Exceptions;
using BosMon.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TetraInput.Models;

internal sealed class GroupDirectory : IGroupList, IATBase
{
    /// <summary>
    /// Maps region id to region. Each region's groups are the same instances that are stored in
    /// _dict.
    /// </summary>
    private readonly Dictionary<string, RegionInfo> _dict_tree;
    private readonly Dictionary<string, GroupAndRegion> _dict;
    
    private long _ts_end;
    private long _ts_begin;
    
    private GroupDirectory(Dictionary<string, RegionInfo> dict_tree, Dictionary<string, GroupAndRegion> dict, long datetime_begin, long datetime_end)
    {
        _dict_tree = dict_tree;
        _dict = dict;
        SetUtcTimestampBegin(datetime_begin);
        SetUtcTimestampEnd(datetime_end);
    }

    public IReadOnlyDictionary<string, GroupAndRegion> Groups => _dict;

    public IReadOnlyDictionary<string, RegionInfo> GroupsTree => _dict_tree;

    public long UtcTimestampBegin => _ts_begin;
    public void SetUtcTimestampBegin(long value) => _ts_begin = value;

    public long UtcTimestampEnd => _ts_end;
    public void SetUtcTimestampEnd(long value) => _ts_end = value;

    public static void WriteCsv(string file_path, IGroupList groupList)
    {
        // One timestamp is used for the whole file: whole seconds taken from the current UTC tick
        // count, repeated in every row.
        long dateTimeNowInUnixTimeStamp = DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond;
        using (StreamWriter output = new StreamWriter(file_path, false, Encoding.UTF8))
        {
            foreach (KeyValuePair<string, RegionInfo> region in groupList.GroupsTree)
            {
                string regionId = region.Key;
                string regionName = region.Value.Name;
                foreach (KeyValuePair<string, GroupAndRegion> group in region.Value.Groups)
                {
                    string groupGssi = group.Key;
                    string groupName = group.Value.Name;
                    // Five empty fields lead each row, so a written file has ten columns and
                    // ReadCsv drops the first five on load.
                    output.WriteLine(string.Format(",,,,,{0},{1},{2},{3},{4}", dateTimeNowInUnixTimeStamp, regionId, regionName, groupGssi, groupName));
                }
            }
        }
    }

    /// <summary>
    /// Expects five columns per row: timestamp, region id, region name, group id, group name,
    /// after the five empty leading ones that WriteCsv writes. Any other count aborts the whole load.
    /// </summary>
    public static GroupDirectory ReadCsv(string file_path)
    {
        Dictionary<string, RegionInfo> dict_tree = new Dictionary<string, RegionInfo>();
        Dictionary<string, GroupAndRegion> dict = new Dictionary<string, GroupAndRegion>();

        long ts = 0;
        using (CSVReader reader = new CSVReader(new FileInfo(file_path)))
        {
            List<string> row;
            while ((row = reader.ReadRow()) != null)
            {
                if (row.Count == 10)
                    row.RemoveRange(0, 5);
                if (row.Count != 5)
                    throw new BosMonFormatException("Неверный формат файла");

                // Only the last row's timestamp survives the loop, and an empty file leaves it at
                // 0. long.Parse throws on a non-numeric value.
                ts = long.Parse(row[0]);
                string region_id = row[1];
                string region_name = row[2];
                string group_id = row[3];
                string group_name = row[4];

                GroupAndRegion group;
                // A group id that appears again keeps its first GroupAndRegion, including the
                // region name from that first row. The later row's names are ignored for that
                // group.
                if (!dict.TryGetValue(group_id, out group))
                { 
                    group = new GroupAndRegion(region_name, group_id, group_name);
                    dict.Add(group_id, group);
                }

                RegionInfo region;
                // The region name likewise comes from the first row that has that region id.
                if (!dict_tree.TryGetValue(region_id, out region))
                {
                    region = new RegionInfo(region_name);
                    dict_tree[region_id] = region;
                }
                region.AddGroup(group_id, group);
            }
        }

        // Converts seconds to ticks and gives begin and end the same value. For example, a stored
        // 100 becomes 100 * TicksPerSecond, which is 1,000,000,000 ticks.
        return new GroupDirectory(dict_tree, dict, ts * TimeSpan.TicksPerSecond, ts * TimeSpan.TicksPerSecond);
    }
}
