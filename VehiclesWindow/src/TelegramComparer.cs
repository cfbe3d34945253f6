using System;
using System.Collections.Generic;
using BosMon.Data.Telegrams;

/// <summary>
/// Classes used for sorting the list view.
/// </summary>
internal sealed class TelegramComparer : IComparer<SlidingTogglePanel>
{
	#region Public fields
	public readonly OrderMode sortMode;
	#endregion

	public TelegramComparer(OrderMode sortMode)
	{
		this.sortMode = sortMode;
	}

	#region IComparer<SlidingTogglePanel> Members

	/// <summary>
	/// This is the main sorting function that will be called by .NET Framework for each object.
	/// </summary>
	/// <param name="p0">The first object to compare</param>
	/// <param name="p1">The second object to compare</param>
	/// <returns>A negative value, zero or a positive value depending on the order of the two objects.</returns>
	public int Compare(SlidingTogglePanel p0, SlidingTogglePanel p1)
	{
		var item1 = p0.Tag as VehicleStatusView;
		var item2 = p1.Tag as VehicleStatusView;

		// A panel whose Tag is not a VehicleStatusView counts as equal to everything, so where it
		// ends up in the sort is not defined.
		if (item1 == null || item2 == null)
		{
			return 0;
		}

		switch (sortMode)
		{
			case OrderMode.ByStatusTimeDescending:
				{
					// A status with flag 2 set sorts as time 0, which puts it last when newest
					// comes first.
					long i1 = item1.GetVehicle().Status1.IsFlagSet(2u) ? 0 : item1.GetVehicle().Status1.Timestamp;
					long i2 = item2.GetVehicle().Status1.IsFlagSet(2u) ? 0 : item2.GetVehicle().Status1.Timestamp;

					if (i1 < i2)
					{
						return 1;
					}
					else if (i1 == i2)
					{
						return 0;
					}
					else
					{
						return -1;
					}
				}

			case OrderMode.ByStatusTime:
				{
					// Here flag 8 is the one that gives time 0, putting that status first when
					// oldest comes first.
					long i1 = item1.GetVehicle().Status1.IsFlagSet(8u) ? 0 : item1.GetVehicle().Status1.Timestamp;
					long i2 = item2.GetVehicle().Status1.IsFlagSet(8u) ? 0 : item2.GetVehicle().Status1.Timestamp;

					if (i1 < i2)
					{
						return -1;
					}
					else if (i1 == i2)
					{
						return 0;
					}
					else
					{
						return 1;
					}
				}

			case OrderMode.ByAddressDescending:
				// Compares addresses without regard to case; the result is negated to sort in
				// reverse order.
				return -1 * String.Compare(item1.GetVehicle().Address, item2.GetVehicle().Address, true);

			case OrderMode.ByAddress:
			default:
				return String.Compare(item1.GetVehicle().Address, item2.GetVehicle().Address, true);
		}
	}
	#endregion

}
