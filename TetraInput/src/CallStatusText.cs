using BosMon.Exceptions;

internal sealed class CallStatusText : OperationBase
{
	public readonly ServiceProfile Origin;

	public readonly ServiceLayer Destination;

	public readonly int? Timeout;

	/// <summary>
	/// The timeout is optional; a null value is passed to the join helper as the only trailing
	/// item.
	/// </summary>
	public CallStatusText(ServiceProfile a, ServiceLayer b, int? c = null)
		: base(false)
	{
		Origin = a;
		Destination = b;
		Timeout = c;
	}

	public override string GetVersion()
	{
		return string.Format(StringTable.GetString2(444651719), (int)Origin, (int)Destination, AtResponseBase.JoinNullableInts(new int?[1] { Timeout }));
	}

	public override string GetName()
	{
		return StringTable.GetString2(444651744);
	}
}
