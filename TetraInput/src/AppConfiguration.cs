/*
 * Loads and saves two configuration lists, held in the Favourites and Templates sections, plus an
 * optional number under SMSoffset and at most ten tags under lstSMS, stored joined by commas.
 * ReadConfiguration fills every field and WriteConfiguration writes them all back. The fields stay
 * null until ReadConfiguration runs, so it must come before the getters and WriteConfiguration.
 */
using System;
using System.Linq;
using BosMon.Prefs;
using BosMon.Utils;

using TetraInput.Models;

/// <summary>
/// This class persists the SDS-Templates and Favourites
/// </summary>
internal sealed class AppConfiguration : BosMonConfiguration
{
  private SdsTemplateList templates;
  private string[] tags;
  private BaseStationSection baseStations;
  private int? limit;
  public AppConfiguration(IBosMonConfigurationStorage storage) : base(storage)
  {
  }

  public BosMonConfigurationList<BosMonSettings> GetBaseStations()
  {
    return baseStations;
  }
  public BosMonConfigurationList<SdsTemplate> GetSdsTemplates()
  {
    return templates;
  }
  public int? GetLimit()
  {
    return limit;
  }
  public void SetLimit(int? value)
  {
    limit = value;
    WriteIfNotNull("SMSoffset", value);
  }
  public string[] GetTags()
  {
    // Hands out a copy, so a caller changing the array does not alter the stored tags.
    return tags != null ? tags.ToArray() : null;
  }
  public void SetTags(string[] value)
  {
    // Keeps only the first ten entries, the same cap applied on read; e.g. 12 tags become the
    // first 10.
    tags = value?.Take(10).ToArray();
    WriteIfNotNull("lstSMS", ArrayEx.Concat(",", tags, true));
  }

  public override void ReadConfiguration()
  {
    base.ReadConfiguration();
    baseStations = new BaseStationSection(base.GetSection("Favourites"));
    templates = new SdsTemplateList(base.GetSection("Templates"));
    limit = base.ReadNullableInteger("SMSoffset");
    // Empty items are dropped before the cap, so "a,,b" yields two tags.
    tags = ReadString("lstSMS").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Take(10).ToArray();
  }

  public override void WriteConfiguration()
  {
    base.WriteConfiguration();
    baseStations.WriteConfiguration();
    templates.WriteConfiguration();
    Write("SMSoffset", limit);
    Write("lstSMS", ArrayEx.Concat(",", tags, true));
  }

  public override TKeyVal<bool>[] Sections
  {
    get
    {
      return [
        new TKeyVal<bool>("Favourites", true),
              new TKeyVal<bool>("Templates", true)
      ];
    }
  }

  public override TKeyVal<string>[] StringVariables
  {
    get
    {
      return [
        new TKeyVal<string>("SMSoffset", string.Empty),
              new TKeyVal<string>("lstSMS", string.Empty)
      ];
    }
  }
}
