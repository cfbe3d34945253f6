/*
 * Represents a four-part version number with 16-bit fields and converts it to and from strings, a
 * packed 64-bit value and a compact 32-bit form. Equality, hashing and all comparison operators go
 * through ToULong, so versions order field by field from Major down to Revision. The 32-bit form
 * keeps only 7 bits each of major, minor and patch, and stores majors above 1 as offsets from
 * 2000.
 */
using System;
using System.Globalization;
using BosMon.Exceptions;

namespace BosMon.Utils
{
	public class BosMonVersion : IEquatable<BosMonVersion>
	{
		public readonly ushort Major;
		public readonly ushort Minor;
		public readonly ushort Patch;
		public readonly ushort Revision;

		/// <param name="version">
		/// Gültige Formate: "major.minor.patch.revision", "" (nichts). z.B. "2.8.0.0" wandelt zu Major=2, Minor=8, Patch=0, Revision=0.
		/// Bei "" wird 0.0.0.0 zurückgegeben.
		/// </param>
		public static BosMonVersion FromString(string version)
		{
			return new BosMonVersion(version);
		}

		public static BosMonVersion FromInt(int version)
		{
			return new BosMonVersion(version);
		}

		public BosMonVersion(ulong version)
		{
			// Each field takes 16 bits with Major highest, the inverse of ToULong; for example,
			// 0x0002000800000000 gives 2.8.0.0.
			Major = (ushort)((version >> 48) & 0xFFFF);
			Minor = (ushort)((version >> 32) & 0xFFFF);
			Patch = (ushort)((version >> 16) & 0xFFFF);
			Revision = (ushort) (version & 0xFFFF);
		}

		public BosMonVersion(int version)
		{
			// Reads 7 bits each from bits 16, 8 and 0 and leaves Revision at 0; a major above 1
			// gets 2000 added, so 0x0F0300 gives 2015.3.0.0 while 0x010203 gives 1.2.3.0.
			Major = (ushort)((version >> 16) & 127);
			Minor = (ushort)((version >> 8) & 127);
			Patch = (ushort)(version & 127);
			if (Major > 1)
				Major += 2000;
		}

		/// <param name="version">
		/// Null ist verboten. "" wird als kein gültiger Wert interpretiert, d.h. None.
		/// "major.minor.patch.revision" ist das gültige Format.
		/// Alle Felder sind bis auf 65535 limitiert.
		/// </param>
		public BosMonVersion(string version)
		{
			if (version == null)
				throw new BosMonArgumentNullException();
			if (version.Length == 0)
			{
				Major = Minor = Patch = Revision = 0;
				return;
			}
			// Splitting into at most four parts keeps any extra dots in the last part, so
			// 1.2.3.4.5 fails when that part is parsed, and fewer than four parts are rejected
			// below.
			var parts = version.Split(new [] { '.' }, 4);
			if (parts.Length == 4)
			{
				Major = ParseVersionPart(parts[0], version);
				Minor = ParseVersionPart(parts[1], version);
				Patch = ParseVersionPart(parts[2], version);
				Revision = ParseVersionPart(parts[3], version);
			}
			else
				throw new BosMonArgumentException("Invalid version format: '" + version + "'.");
		}

		private static ushort ParseVersionPart(string part, string version)
		{
			ushort ret;
			// The invariant culture keeps parsing independent of locale, and values above 65535
			// fail TryParse.
			if (!ushort.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out ret))
				throw new BosMonArgumentException("Invalid version format: '" + version + "'.");
			return ret;
		}

		public BosMonVersion(ushort major, ushort minor, ushort patch, ushort revision)
		{
			Major = major;
			Minor = minor;
			Patch = patch;
			Revision = revision;
		}

		public ulong ToULong()
		{
			return ((ulong)Major << 48) | ((ulong)Minor << 32) | ((ulong)Patch << 16) | Revision;
		}

		public int ToInt()
		{
			byte major;
			// Reverses the year offset, so Major 2015 packs as 15; a major below 2000 keeps its
			// low 7 bits, so 1 packs as 1.
			if(Major >= 2000)
				major = (byte)((Major - 2000) & 127);
			else
				major = (byte)(Major & 127);
			byte minor = (byte)(Minor & 127);
			byte patch = (byte)(Patch & 127);
			return ToInt(major, minor, patch);
		}

		/// <summary>
		/// Uses the same packing as ToInt with patch forced to 0; for example, 2015.3.7.0 gives
		/// 0x0F0300.
		/// </summary>
		public int ToIntMajorMinor()
		{
			byte major;
			if(Major >= 2000)
				major = (byte)((Major - 2000) & 127);
			else
				major = (byte)(Major & 127);
			byte minor = (byte)(Minor & 127);
			return ToInt(major, minor, 0);
		}

		public static int ToInt(byte major, byte minor, byte patch)
		{
			return (major << 16) | (minor << 8) | patch;
		}

		public static ulong ToULong(ushort major, ushort minor, ushort patch, ushort revision)
		{
			return ((ulong)major << 48) | ((ulong)minor << 32) | ((ulong)patch << 16) | revision;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as BosMonVersion);
		}

		public bool Equals(BosMonVersion other)
		{
			// Compares all four fields, Revision included, through the packed value.
			return (object)other != null && ToULong() == other.ToULong();
		}

		public override int GetHashCode()
		{
			return ToULong().GetHashCode();
		}

		public static bool operator ==(BosMonVersion v1, BosMonVersion v2)
		{
			if ((object)v1 == null)
				return (object)v2 == null;
			return v1.Equals(v2);
		}
		/// <summary>
		/// Null sorts before any version and two nulls compare as equal, so the operators accept
		/// null on either side.
		/// </summary>
		private static int Compare(BosMonVersion v1, BosMonVersion v2)
		{
			if ((object)v1 == null)
			{
				if ((object)v2 != null)
					return -1;
				return 0;
			}
			if ((object)v2 == null)
				return 1;
			return v1.ToULong().CompareTo(v2.ToULong());
		}

		public static bool operator >(BosMonVersion v1, BosMonVersion v2)
		{
			return Compare(v1, v2) > 0;
		}

		public static bool operator <(BosMonVersion v1, BosMonVersion v2)
		{
			return Compare(v1, v2) < 0;
		}

		public static bool operator >=(BosMonVersion v1, BosMonVersion v2)
		{
			return Compare(v1, v2) >= 0;
		}

		public static bool operator <=(BosMonVersion v1, BosMonVersion v2)
		{
			return Compare(v1, v2) <= 0;
		}

		public static bool operator !=(BosMonVersion v1, BosMonVersion v2)
		{
			return !(v1 == v2);
		}

		public string ToStringWithMajorMinor()
		{
			return Major + "." + Minor;
		}

		/// <summary>
		/// Drops a zero patch, so 2.8.0.x gives 2.8 and 2.8.1.x gives 2.8.1; Revision is never
		/// shown.
		/// </summary>
		public string ToStringWithMajorMinorOptionalWithPatch()
		{
			if (Patch > 0)
				return ToStringWithMajorMinorPatch();
			return ToStringWithMajorMinor();
		}

		public string ToStringWithMajorMinorPatch()
		{
			return Major + "." + Minor + "." + Patch;
		}

		public override string ToString()
		{
			return Major + "." + Minor + "." + Patch + "." + Revision;
		}

		/// <summary>
		/// Returns a new instance on each call, so compare with == or Equals rather than by
		/// reference.
		/// </summary>
		public static BosMonVersion None
		{
			get { return new BosMonVersion(0, 0, 0, 0); }
		}
	}
}
