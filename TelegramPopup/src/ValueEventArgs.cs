/*
 * Event arguments carrying one integer value fixed at construction.
 */
using System;

internal sealed class ValueEventArgs : EventArgs
{
	public readonly int Value;
	public static int CreatedCount;

	public ValueEventArgs(int id)
	{
		this.Value = id;
	}
}
