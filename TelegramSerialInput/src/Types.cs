/*
 * Declares plain data types: four integer edges plus spacing, a record with pointer-sized handle
 * and parameter fields, and sort choices whose zero default is AutoSort.
 */
using System;

internal struct CellMetrics
{
	public int Left;
	public int Top;
	public int Right;
	public int Bottom;
	public int Spacing;
}

internal struct NativeMessage
{
	public IntPtr Handle;
	public uint Flags;
	public IntPtr WParam;
	public IntPtr LParam;
	public uint Time;
	public NativePoint Origin;
}

internal enum SortAlgorithm
{
	AutoSort = 0,
	HeapSort = 1,
	InsertionSort = 2,
	MergeSort = 3,
	ShellSort = 4
}
