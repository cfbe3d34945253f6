/*
 * Immutable group identified by group type and Gssi, with equality and hashing over exactly those
 * two fields so groups can serve as dictionary keys or set members.
 */
using System;
using BosMon.Utils;
using TetraInput.Models;


internal sealed class TetraGroup : IGroupData, IEquatable<TetraGroup>
{
	public TetraGroup(TETRA_GROUP_TYPE groupType, string gssi)
	{
		this.groupType = groupType;
		this.gssi = gssi;
	}

	public TETRA_GROUP_TYPE GroupType
	{
		get
		{
			return this.groupType;
		}
	}

	public string Gssi
	{
		get
		{
			return this.gssi;
		}
	}

	public bool Equals(TetraGroup other)
	{
		// The reference check covers the same instance and the null check follows. The Gssi
		// comparison is ordinal and case-sensitive, and two null Gssi values count as equal.
		if (this == other)
		{
			return true;
		}
		if (other == null)
		{
			return false;
		}
		return this.GroupType == other.GroupType && string.Equals(this.Gssi, other.Gssi);
	}

	public override bool Equals(object obj)
	{
		return this.Equals(obj as TetraGroup);
	}

	public override int GetHashCode()
	{
		// Hashes the same two fields Equals compares, so equal groups always hash alike.
		return Hashcode.Combine<TETRA_GROUP_TYPE, string>(this.GroupType, this.Gssi);
	}

	private readonly TETRA_GROUP_TYPE groupType;

	private readonly string gssi;
}
