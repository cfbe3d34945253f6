/*
 * Packages a table cell's model, row and column as event data, and wraps a check box state that
 * refuses undefined enum values.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms.VisualStyles;
using XPTable.Models;

internal class CellLocationEventArgs : EventArgs
{
	private	Cell2						_model;

	private int							_row;

	private int							_column;

	public CellLocationEventArgs(
			Cell2 model,
			int row,
			int column)
	{
		_model = model;
		_row = row;
		_column = column;
	}
	public Cell2 GetModel()
	{
		return _model;
	}

	public int GetRow()
	{
		return _row;
	}

	/// <summary>
	/// Internal, so only this assembly can move the position after construction.
	/// </summary>
	internal void SetRow(int row)
	{
		_row = row;
	}

	public int GetColumn()
	{
		return _column;
	}

	internal void SetColumn(int column)
	{
		_column = column;
	}

	/// <summary>
	/// Built fresh on each call, so it reflects any later SetRow or SetColumn change.
	/// </summary>
	public CellPos GetCellPosition()
	{
		// CellPos takes the row first, then the column.
		return new CellPos(GetRow(), GetColumn());
	}
}

internal sealed class CheckBoxStateHolder
{
	private CheckBoxState	_state;

	public CheckBoxStateHolder(CheckBoxState state)
	{
		 _state = state;
	}

	public CheckBoxState GetState()
	{
		return _state;
	}

	public void SetState(CheckBoxState value)
	{
		// Any int casts to CheckBoxState, so this rejects out-of-range values and leaves the
		// stored state unchanged.
		if (!Enum.IsDefined(typeof(CheckBoxState), value))
		{
			throw new InvalidEnumArgumentException(
				nameof(value),
				(int)value,
				typeof(CheckBoxState));
		}
		 _state = value;
	}
}
