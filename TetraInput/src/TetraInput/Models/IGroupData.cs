/*
 * Group entry that pairs a TETRA group type with its GSSI string.
 */
namespace TetraInput.Models;

public interface IGroupData
{
	TETRA_GROUP_TYPE GroupType { get; }

	string Gssi { get; }
}
