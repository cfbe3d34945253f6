using BosMon.Exceptions;

internal sealed class CallStatusText : OperationBase
{
	public readonly dc Origin;

	public readonly aj Destination;

	public readonly int? Timeout;

	/// <summary>
	/// The timeout is optional; a null value is passed to the join helper as the only trailing
	/// item.
	/// </summary>
	public CallStatusText(dc a, aj b, int? c = null)
		: base(reader: false)
	{
		Origin = a;
		Destination = b;
		Timeout = c;
	}

	public override string GetVersion()
	{
		return string.Format(StringTable.GetString2(444651719), (int)Origin, (int)Destination, AtResponseBase.JoinNullableInts(new int?[1] { Timeout }));
	}

	public override string __n2a9beaac4569e6f40530d7d7()
	{
		return StringTable.GetString2(444651744);
	}
}
