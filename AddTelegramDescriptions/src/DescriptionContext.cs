using System.Collections.Generic;

using AddTelegramDescriptions;
using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;

/// <summary>
/// Base of the vehicle store: vehicles by address, with their FMS vehicle ids
/// (<see cref="Descriptions"/>) and TETRA ISSIs (<see cref="LocationDescriptions"/>); the subclass
/// loads (LoadAll), reloads after saving (ReloadAll) and saves
/// (SaveChanges) them.
/// </summary>
internal abstract class DescriptionContext : DescriptionStore2<VehicleDescription>
{
	public readonly FmsFzgCache Descriptions = new FmsFzgCache();
	public readonly TetraIssiCache LocationDescriptions = new TetraIssiCache();

	private readonly Dictionary<string, uint> keys = new Dictionary<string, uint>();

	private readonly AddTelegramDescriptionsController controller;

	protected DescriptionContext(AddTelegramDescriptionsController controller)
	{
		this.controller = controller;
	}

	/// <summary>The descriptions window edits the vehicles: their change events are held back until it closes (it saves then).</summary>
	public void BeginModification()
	{
		Stop();
	}

	public void EndModification()
	{
		Start();
	}

	/// <summary>
	/// Runs the preferences' script for an ISSI (address and OPTA in; short, long description, location and OPTA out)
	/// and takes its result over as the apply mode says: None applies nothing, UnknownOnly only to an ISSI without
	/// descriptions (so does unknownOnly), the other modes to every ISSI. overwrite: a value the script leaves empty
	/// clears the ISSI's; else the ISSI keeps it. False when nothing was applied.
	/// </summary>
	public bool ApplyTetraIssiDescription(TetraIssiDescription issi, bool overwrite, bool unknownOnly)
	{
		ScriptHost script = controller.GetScriptHost();
		ConfigurationTemplate.DisplayMode mode = controller.GetSettings().Mode;
		if (script == null || mode == ConfigurationTemplate.DisplayMode.None)
			return false;
		if ((unknownOnly || mode == ConfigurationTemplate.DisplayMode.UnknownOnly) && !string.IsNullOrEmpty(issi.ShortDescription + issi.LongDescription))
			return false;
		string shortText = issi.ShortDescription, longText = issi.LongDescription, location = issi.Location, opta = issi.Opta, v5 = null, v6 = null, v7 = null, v8 = null;
		BosMon.UserManagement.IAccountTag[] tags = null;
		bool done = script.IsLoaded()
			? script.TryRunExtended(issi.Address, issi.Opta, ref shortText, ref longText, ref location, ref opta, ref v5, ref v6, ref v7, ref v8, ref tags)
			: script.TryRunBasic(issi.Opta, ref shortText, ref longText, ref location, ref opta, ref v5, ref v6, ref v7, ref v8, ref tags);
		if (!done)
			return false;
		if (overwrite || !string.IsNullOrEmpty(shortText)) issi.ShortDescription = shortText;
		if (overwrite || !string.IsNullOrEmpty(longText)) issi.LongDescription = longText;
		if (overwrite || !string.IsNullOrEmpty(location)) issi.Location = location;
		if (overwrite || !string.IsNullOrEmpty(opta)) issi.Opta = opta;
		return true;
	}

	public abstract int ReloadAll();

	public abstract int LoadAll();

	public abstract int SaveChanges();

	/// <summary>Vehicle addresses are free text; each gets the next key when first seen.</summary>
	public override uint GetKey(VehicleDescription description)
	{
		string address = VehicleDescription.GetFormattedAddress(description.Address);
		lock (keys) {
			if (!keys.TryGetValue(address, out uint key))
				keys.Add(address, key = (uint)keys.Count + 1);
			return key;
		}
	}

	public override VehicleDescription Get(uint key)
	{
		using (Guard.AcquireReadLock())
			return GetItems().TryGetValue(key, out VehicleDescription vehicle) ? vehicle : null;
	}

	/// <summary>The vehicle of an address; an empty one is stored for an unknown address.</summary>
	public VehicleDescription CreateVehicleDescription(string address)
	{
		VehicleDescription vehicle = new VehicleDescription(address, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, default(VehicleDescription.OCCUPANCY), BosMon.Data.Location.GeoCoordinates.Empty, (int[])null, null);
		return Get(GetKey(vehicle)) ?? AddIfMissing(GetKey(vehicle), vehicle);
	}

	public TetraIssiDescription GetTetraIssiForSds(SdsTelegram telegram)
	{
		return LocationDescriptions.GetByIssiText(telegram.Address);
	}
}
