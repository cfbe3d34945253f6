using System.Numerics;
using TetraInput.Models;
using TetraInput.Utils;

internal sealed class IncomingCall : BaseMessageHandler, IIncomingCallNotification, IATBase
{
	private int callConnectInstance;

	private CALL_STATUS callStatus;

	private AI_SERVICE aiService;

	private string callingParty;

	private CALLING_PARTY_IDENTITY_TYPE? callingPartyType;

	private string calledParty;

	private CALLED_PARTY_IDENTITY_TYPE? calledPartyType;

	private HOOK? hook;

	private SIMPLEX? simplex;

	private END_TO_END_ENCRYPTION? endToEndEncryption;

	private COMMS_TYPE? commsType;

	private int? slotsCodec;

	private int? priority;

	public int CallConnectInstance
	{
		get
		{
			return callConnectInstance;
		}
		private set
		{
			callConnectInstance = value;
		}
	}

	public CALL_STATUS CallStatus
	{
		get
		{
			return callStatus;
		}
		private set
		{
			callStatus = value;
		}
	}

	public AI_SERVICE AIService
	{
		get
		{
			return aiService;
		}
		private set
		{
			aiService = value;
		}
	}

	public string CallingParty
	{
		get
		{
			return callingParty;
		}
		private set
		{
			callingParty = value;
		}
	}

	public CALLING_PARTY_IDENTITY_TYPE? CallingPartyType
	{
		get
		{
			return callingPartyType;
		}
		private set
		{
			callingPartyType = value;
		}
	}

	public string CalledParty
	{
		get
		{
			return calledParty;
		}
		private set
		{
			calledParty = value;
		}
	}

	public CALLED_PARTY_IDENTITY_TYPE? CalledPartyType
	{
		get
		{
			return calledPartyType;
		}
		private set
		{
			calledPartyType = value;
		}
	}

	public HOOK? Hook
	{
		get
		{
			return hook;
		}
		private set
		{
			hook = value;
		}
	}

	public SIMPLEX? Simplex
	{
		get
		{
			return simplex;
		}
		private set
		{
			simplex = value;
		}
	}

	public END_TO_END_ENCRYPTION? EndToEndEncryption
	{
		get
		{
			return endToEndEncryption;
		}
		private set
		{
			endToEndEncryption = value;
		}
	}

	public COMMS_TYPE? CommsType
	{
		get
		{
			return commsType;
		}
		private set
		{
			commsType = value;
		}
	}

	public int? SlotsCodec
	{
		get
		{
			return slotsCodec;
		}
		private set
		{
			slotsCodec = value;
		}
	}

	public int? Priority
	{
		get
		{
			return priority;
		}
		private set
		{
			priority = value;
		}
	}

	protected override OperationStatus ParseText(string a)
	{
		string[] fields = AtResponseBase.SplitTrimmed(a);
		// Fewer than three fields cannot fill the mandatory instance, status and service, so the
		// response is reported as failed.
		if (fields.Length < 3)
		{
			return FinishWith(true);
		}
		int index = 0;
		// int.Parse throws on a non-numeric field instead of returning a failed status.
		CallConnectInstance = int.Parse(fields[index++]);
		CallStatus = (CALL_STATUS)int.Parse(fields[index++]);
		AIService = (AI_SERVICE)int.Parse(fields[index++]);
		// Each optional field is read only when the one before it is present; a short response
		// leaves the rest null rather than shifting values.
		if (fields.Length > 4)
		{
			CallingPartyType = (CALLING_PARTY_IDENTITY_TYPE)int.Parse(fields[index++]);
			CallingParty = TsiUtils.GetSsi(fields[index++], CallingPartyType.Value);
			if (fields.Length > 5)
			{
				Hook = (HOOK)int.Parse(fields[index++]);
				if (fields.Length > 6)
				{
					Simplex = (SIMPLEX)int.Parse(fields[index++]);
					if (fields.Length > 7)
					{
						EndToEndEncryption = (END_TO_END_ENCRYPTION)int.Parse(fields[index++]);
						if (fields.Length > 8)
						{
							CommsType = (COMMS_TYPE)int.Parse(fields[index++]);
							if (fields.Length > 9)
							{
								SlotsCodec = int.Parse(fields[index++]);
								// Called party type and number are a pair, so both need two fields
								// beyond the codec; with exactly eleven fields neither is read.
								if (fields.Length > 11)
								{
									CalledPartyType = (CALLED_PARTY_IDENTITY_TYPE)int.Parse(fields[index++]);
									CalledParty = TsiUtils.GetSsi(fields[index++], CalledPartyType.Value);
									if (fields.Length > 12)
									{
										Priority = int.Parse(fields[index++]);
									}
								}
							}
						}
					}
				}
			}
		}
		return FinishWith(false);
	}

	/// <summary>
	/// Fills only fields still null from another notification; values already parsed here are never
	/// overwritten.
	/// </summary>
	public void MergeFrom(IIncomingCallNotification a)
	{
		// Party number and its identity type are copied together so a type never pairs with a
		// number from a different notification.
		if (CallingParty == null)
		{
			CallingParty = a.CallingParty;
			CallingPartyType = a.CallingPartyType;
		}
		Hook = Hook ?? a.Hook;
		Simplex = Simplex ?? a.Simplex;
		EndToEndEncryption = EndToEndEncryption ?? a.EndToEndEncryption;
		CommsType = CommsType ?? a.CommsType;
		SlotsCodec = SlotsCodec ?? a.SlotsCodec;
		if (CalledParty == null)
		{
			CalledParty = a.CalledParty;
			CalledPartyType = a.CalledPartyType;
		}
		Priority = Priority ?? a.Priority;
	}

	public override string GetResponsePrefix()
	{
		return StringTable.GetString2(444648887);
	}

	protected override string GetQueryCommand()
	{
		return StringTable.GetString2(444647611);
	}
}
