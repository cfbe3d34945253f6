using System.Collections.Generic;

using AddTelegramDescriptions;
using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;

/// <summary>
/// Base of the vehicle store: vehicles by address, with their FMS vehicle ids
/// (<see cref="Descriptions"/>) and TETRA ISSIs (<see cref="LocationDescriptions"/>); the subclass
/// loads (GetDescriptionKind), reloads after saving (GetDescriptionCount) and saves
/// (GetDescriptionLimit) them.
/// </summary>
internal abstract class DescriptionContext : DescriptionStore2<VehicleDescription>
{
	public readonly FmsFzgCache Descriptions = new FmsFzgCache();
	public readonly TetraIssiCache LocationDescriptions = new TetraIssiCache();

	private readonly Dictionary<string, uint> keys = new Dictionary<string, uint>();

	protected DescriptionContext(AddTelegramDescriptionsController controller)
	{
	}

	public abstract int GetDescriptionCount();

	public abstract int GetDescriptionKind();

	public abstract int GetDescriptionLimit();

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
		VehicleDescription vehicle = new VehicleDescription(address, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, default(VehicleDescription.OCCUPANCY), default(BosMon.Data.Location.GeoCoordinates), (int[])null, null);
		return Get(GetKey(vehicle)) ?? SetItem(GetKey(vehicle), vehicle);
	}

	public TetraIssiDescription GetTetraIssiForSds(SdsTelegram telegram)
	{
		return LocationDescriptions.GetByIssiText(telegram.Address);
	}
}
