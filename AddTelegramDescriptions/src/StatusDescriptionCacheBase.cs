/*
 * Stores status descriptions under 32-bit keys and creates an empty description for any key that
 * is asked for but not yet stored. The low 16 bits of a key hold a one- or two-character address,
 * with the first character in the high byte. Bit 31 marks the START direction. EncodeKey builds
 * these keys, GetKey applies EncodeKey to a stored description, and Get reverses the encoding when
 * it creates a missing entry.
 */
using System;
using System.Drawing;
using System.Text;
using BosMon.DBManagement;
using BosMon.Data.Descriptions;
using BosMon.Exceptions;

abstract class StatusDescriptionCacheBase : DescriptionStore2<StatusDescription>
{
	#region Public properties

	public readonly StatusCache statusCache = new StatusCache ();
	public readonly StatusDescriptionCache statusDescriptionCache = new StatusDescriptionCache ();

	#endregion

	#region Abstract methods

	public abstract int Reload ();
	public abstract int LoadFromDatabase ();
	public abstract int Save ();

	#endregion

	#region Inherited methods

	public override StatusDescription AddOrUpdate (StatusDescription descr)
	{
		if (descr == null)
		{
			throw new BosMonArgumentNullException ();
		}
		// The key comes from the description's own address and direction, so storing a description
		// replaces any entry that has the same address and direction.
		return SetItem (GetKey (descr), descr);
	}

	#endregion

	#region Public methods

	public StatusDescriptionProxy GetFromStatusCache (uint k)
	{
		return statusCache.Get (k);
	}

	public StatusProxy GetFromStatusDescriptionCache (uint k)
	{
		return statusDescriptionCache.Get (k);
	}

	/// <summary>
	/// Gets the description for the specified address. Creates and returns a new one when not found.
	/// </summary>
	public override StatusDescription Get (uint k)
	{
		// The guard covers only the lookup. The new empty entry is stored by AddIfMissing after the
		// guard is released.
		using (Guard.AcquireReadLock())
		{
			if (GetItems ().TryGetValue (k, out StatusDescription description))
			{
				return description;
			}
		}

		// Bit 31 sets the direction. For example, key 0x80004142 gives START and key 0x41 gives
		// STOP.
		StatusDescription.DIRECTION direction = (k & 0x80000000u) > 0 ? StatusDescription.DIRECTION.START : StatusDescription.DIRECTION.STOP;
		// A nonzero byte under mask 0xFF00 means two characters, high byte first: 0x4142 becomes
		// "AB" and 0x41 becomes "A". Only the low 16 bits are read.
		string address = (k & 0xFF00u) > 0 ? Encoding.ASCII.GetString (new byte[] { (byte) (k >> 8), (byte) k, }) : Encoding.ASCII.GetString (new byte[] { (byte) k, });

		return AddIfMissing (k, new StatusDescription (address.ToString (), direction, String.Empty, String.Empty, Color.Empty, Color.Empty, null));
	}

	public uint EncodeKey (ushort k, StatusDescription.DIRECTION dir)
	{
		uint a = k;
		if (dir == StatusDescription.DIRECTION.START)
		{
			a |= 0x80000000u;
		}
		return a;
	}

	public uint EncodeKey (string k, StatusDescription.DIRECTION dir)
	{
		uint a = 0;

		// Only one- or two-character addresses can be encoded. For example, "AB" with START gives
		// (0x41 << 8) + 0x42 = 0x4142, which becomes 0x80004142.
		if (k.Length == 1)
		{
			a = k[0];
		}
		else if (k.Length == 2)
		{
			a = ((uint) k[0] << 8) + k[1];
		}
		else
		{
			throw new BosMonArgumentException (ResourceStrings.GetString (401557324));
		}
		if (dir == StatusDescription.DIRECTION.START)
		{
			a |= 0x80000000u;
		}
		return a;
	}

	public override uint GetKey (StatusDescription descr)
	{
		return EncodeKey (descr.Address, descr.Direction);
	}

	#endregion
}
