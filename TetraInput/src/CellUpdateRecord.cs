/*
 * Parses one response line into a header string and two CellInformation objects, a serving cell
 * and a neighbour cell, which callers then read through the getters.
 */
using System.Globalization;
using TetraInput.Models;

internal sealed class CellUpdateRecord : CommandProcessorBase
{
	private string header;

	private CellInformation servingCell;

	private CellInformation neighbourCell;

	public override string GetName()
    {
			return StringTable.GetString2(444651357);
		}

	public string GetHeader()
	{
		return header;
	}

	private void SetHeader(string value)
	{
		header = value;
	}

	public CellInformation GetServingCell()
	{
		return servingCell;
	}

	public void SetServingCell(CellInformation cell)
	{
		servingCell = cell;
	}

	public CellInformation GetNeighbourCell()
	{
		return neighbourCell;
	}

	public void SetNeighbourCell(CellInformation cell)
	{
		neighbourCell = cell;
	}

	protected override string GetRequiredPrefix()
    {
			return StringTable.GetString2(444651138);
		}

	protected override OperationStatus ExecuteCommand(string response)
	{
		// Needs at least nine fields, indices 0 to 8, and never reads field 2; fewer fields throw
		// IndexOutOfRangeException, and a non-numeric field makes int.Parse throw, which leaves
		// the header set but the cells unchanged.
		string[] array = AtResponseBase.SplitTrimmed(response);
		SetHeader(array[0]);
		int cellId = int.Parse(array[1]);
		int locationArea = int.Parse(array[3]);
		// float.Parse uses the invariant culture, so the reply's decimal separator is a dot.
		float rfPower = float.Parse(array[4], CultureInfo.InvariantCulture);
		int reservationRes = int.Parse(array[5]);
		int reservationLocationArea = int.Parse(array[8]);
		int resCellId = int.Parse(array[6]);
		int resRfPower = int.Parse(array[7]);
		// Both cells receive the same rfPower from field 4; field 5 supplies the last argument of
		// the serving cell and field 7 that of the neighbour cell.
		SetServingCell(new CellInformation(locationArea, rfPower, cellId, new int?(cellId), reservationRes));
		SetNeighbourCell(new CellInformation(resCellId, rfPower, reservationLocationArea, new int?(reservationLocationArea), resRfPower));
		return MarkProcessed();
	}

	public override string GetVersion()
	{
		return StringTable.GetString2(444651148);
	}

	public override string ToString()
	{
		return StringTable.GetString2(444651167);
	}
}
