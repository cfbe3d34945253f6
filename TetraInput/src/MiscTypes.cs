/*
 * Holds several small types that plug into the program's shared base classes. Two of them parse
 * comma-separated AT response text into optional fields and report their outcome through their
 * base class. Another decodes and encodes a short header on a BitStream. A provider connects the
 * telegram-input host to a TetraInputSession: it opens the settings dialog and caps the number of
 * sources. An operation-mode type hands out a fresh session object for each device state.
 */
using BosMon.Data;
using BosMon.Gui;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TetraInput.Models;
using TetraInput.Utils;

internal sealed class SdsStatusRecord : BaseMessageHandler
{
	public override string GetResponsePrefix()
	{
		return StringTable.GetString2(444648772);
	}

	public int GetIndex()
	{
		return this.index;
	}

	private void SetIndex(int a)
	{
		this.index = a;
	}

	public SDS_STATUS? GetStatus()
	{
		return this.status;
	}

	private void SetStatus(SDS_STATUS? a)
	{
		this.status = a;
	}

	public int? GetLength()
	{
		return this.length;
	}

	private void SetLength(int? a)
	{
		this.length = a;
	}

	protected override string GetQueryCommand()
	{
		return StringTable.GetString2(444650782);
	}

	/// <summary>
	/// Fields are read by position. The index is required, and int.Parse throws if it is not
	/// numeric. The status and length are set only when present and non-empty. The length is hex:
	/// "3,0,1A" gives index 3, status 0 and length 26. An empty split finishes through
	/// FinishWith(true) and sets no fields.
	/// </summary>
	protected override OperationStatus ParseText(string a)
	{
		string[] array = AtResponseBase.SplitTrimmed(a);
		OperationStatus result;
		if (array.Length < 1)
		{
			result = this.FinishWith(true);
		}
		else
		{
			this.SetIndex(int.Parse(array[0]));
			if (array.Length > 1)
			{
				if (!string.IsNullOrEmpty(array[1]))
				{
					this.SetStatus(new SDS_STATUS?((SDS_STATUS)int.Parse(array[1])));
				}
			}
			if (array.Length > 2 && !string.IsNullOrEmpty(array[2]))
			{
				this.SetLength(new int?(int.Parse(array[2], NumberStyles.HexNumber)));
			}
			result = this.FinishWith(false);
		}
		return result;
	}

	public override string ToString()
	{
		return string.Format(StringTable.GetString2(444648612), new object[]
		{
			this.GetResponsePrefix(),
			this.GetIndex(),
			this.GetStatus(),
			this.GetLength()
		});
	}

	private int index;

	private SDS_STATUS? status;

	private int? length;
}

/// <summary>
/// Each factory call returns a new session object, so no state is shared between calls or with
/// earlier sessions.
/// </summary>
internal sealed class OperationModeFactory : OperationModeBase
{
	public override string Describe()
	{
		return StringTable.GetString2(444647003);
	}

	public override IDeviceSession CreateStandbyState()
	{
		return new DeviceSerial();
	}

	public override IDeviceSession CreateActiveState()
	{
		return new DeviceIdentity();
	}

	public override IDeviceSession CreatePttState()
	{
		return new AiOperationMode();
	}

	public override IDeviceSession CreateDmoState()
	{
		return new OptaMessage(3);
	}

	public override IDeviceSession CreateModeRequest(OPERATION_MODE a)
	{
		return new OperationModeCommand(a, false);
	}

	/// <summary>
	/// Waits for timeoutMs, or throws on cancellation, then returns null.
	/// </summary>
	public override async Task<IOperationMode> SwitchModeAsync(PendingTransfer transfer, int timeoutMs, CancellationToken cancellationToken)
	{
		await Task.Delay(timeoutMs, cancellationToken).ConfigureAwait(false);
		return null;
	}

	/// <summary>
	/// Builds the group address from the caller's own ISSI and the group ID using TsiUtils.
	/// </summary>
	public override string BuildCommand(string ownIssi, string groupId)
	{
		return TsiUtils.GetMotorolaGroupAddress(ownIssi, groupId);
	}

	public override IDeviceSession CreateOffState()
	{
		return new BatteryStatusReport();
	}
}

internal sealed class SerializedHeader : IDataReceiver
{
	public SerializedHeader(byte valueC, byte valueD)
	{
		this.fieldC = valueC;
		this.fieldD = valueD;
	}

	/// <summary>
	/// Reads 20 bits in this order: flag A, 2 discarded bits, the extension flag, then two bytes. A
	/// DataHeader follows only when the extension flag is set, so the stream must be positioned at
	/// flag A.
	/// </summary>
	public SerializedHeader(BitStream a)
	{
		this.hasFlagA = a.ReadBool();
		a.ReadByte(2);
		this.hasExtension = a.ReadBool();
		this.fieldC = a.ReadByte(8);
		this.fieldD = a.ReadByte(8);
		if (this.hasExtension)
		{
			this.extension = new DataHeader(a);
		}
	}

	/// <summary>
	/// Only headers without an extension can be written. Output is 24 bits: a fixed 4-bit value 1
	/// comes before the same 20-bit layout that the reading constructor consumes.
	/// </summary>
	public void Write(BitStream a)
	{
		if (this.hasExtension)
		{
			throw new NotImplementedException(StringTable.GetString2(444646714));
		}
		a.WriteBits((byte)1, 4);
		a.WriteBits(this.hasFlagA);
		a.WriteBits((byte)0, 2);
		a.WriteBits(this.hasExtension);
		a.WriteBits(this.fieldC, 8);
		a.WriteBits(this.fieldD, 8);
	}

	public readonly bool hasFlagA;

	public readonly bool hasExtension;

	public readonly byte fieldC;

	public readonly byte fieldD;

	public readonly DataHeader extension;
}

internal class NumberPair
{
	public NumberPair(long time, int type)
	{
		this.time = time;
		this.type = type;
	}

	public virtual List<string> ToStringList()
	{
		// Capacity is 5, although this method adds only two entries: time, then type.
		List<string> list = new List<string>(5);
		list.Add(this.time.ToString());
		list.Add(this.type.ToString());
		return list;
	}

	/// <summary>
	/// The number is formatted with the invariant culture, so the ID does not change with the
	/// user's locale.
	/// </summary>
	public static string FormatId(int a)
	{
		return StringTable.GetString2(444657138) + a.ToString(CultureInfo.InvariantCulture);
	}

	public readonly long time;

	public readonly int type;
}

internal sealed class TelegramInputProvider : ITelegramInputProvider
{
	public TelegramInputProvider(TetraInputSession a)
	{
		this.session = a;
	}

	public Image Image
	{
		get
		{
			return ImageResources.GetBitmapE();
		}
	}

	public string Name
	{
		get
		{
			return StringTable.GetString2(444654686);
		}
	}

	public string Category
	{
		get
		{
			return StringTable.GetString2(444647870);
		}
	}

	public string Description
	{
		get
		{
			return StringTable.GetString2(444654686);
		}
	}

	/// <summary>
	/// Throws InvalidCastException if the source is not a TetraSource. The source is restarted only
	/// when the dialog returns OK. The form is disposed before the result is returned.
	/// </summary>
	public DialogResult EditSettings(ITelegramSource a)
	{
		TetraSource source = (TetraSource)a;
		DialogResult result;
		using (TetraSettingsForm formSettings = new TetraSettingsForm(this.session, source))
		{
			DialogResult dialogResult = formSettings.ShowDialog();
			if (dialogResult == DialogResult.OK)
			{
				this.session.RestartSource(source);
			}
			result = dialogResult;
		}
		return result;
	}

	/// <summary>
	/// The cap comes from GetLimits().Index. With a limit of 2 and two existing sources, a message
	/// box is shown and null is returned instead of a new source.
	/// </summary>
	public ITelegramSource CreateSettings()
	{
		int num = this.session.GetSources().Count;
		ITelegramSource result;
		if (num >= this.session.GetLimits().Index)
		{
			BosMonMessageBox.Show(StringTable.GetString2(444656556), StringTable.GetString2(444656444));
			result = null;
		}
		else
		{
			result = this.session.CreateSource();
		}
		return result;
	}

	public void DeleteSettings(ITelegramSource a)
	{
		this.session.RemoveSource((TetraSource)a);
	}

	private TetraInputSession session;
}

internal sealed class RegistrationStatus : CommandProcessorBase
{
	public REG_STAT GetRegStatus()
	{
		return this.regStat;
	}

	private void SetRegStatus(REG_STAT a)
	{
		this.regStat = a;
	}

	public int? GetFirstValue()
	{
		return this.firstValue;
	}

	private void SetFirstValue(int? a)
	{
		this.firstValue = a;
	}

	public int? GetSecondValue()
	{
		return this.secondValue;
	}

	private void SetSecondValue(int? a)
	{
		this.secondValue = a;
	}

	public override string GetName()
	{
		return StringTable.GetString2(444651252);
	}

	protected override string GetRequiredPrefix()
	{
		return StringTable.GetString2(444651209);
	}

	/// <summary>
	/// On a failed parse no field changes and the error is accumulated. On success all three values
	/// are stored before the result is marked as processed.
	/// </summary>
	protected override OperationStatus ExecuteCommand(string a)
	{
		REG_STAT regStat;
		int? num;
		int? num2;
		OperationStatus result;
		if (!AtResponseBase.ParseRegistrationStatus(a, out regStat, out num, out num2))
		{
			result = this.AccumulateErrorAndContinue(true);
		}
		else
		{
			this.SetRegStatus(regStat);
			this.SetFirstValue(num);
			this.SetSecondValue(num2);
			result = base.MarkProcessed();
		}
		return result;
	}

	public override string GetVersion()
	{
		return StringTable.GetString2(444651227);
	}

	/// <summary>
	/// Joins the name, a fixed separator and the enum name of the registration status.
	/// </summary>
	public override string ToString()
	{
		return string.Concat(new string[]
		{
			this.GetName(),
			StringTable.GetString2(444649922),
			this.GetRegStatus().ToString()
		});
	}

	private REG_STAT regStat;

	private int? firstValue;

	private int? secondValue;
}

internal sealed class InfoEntry : OperationBase
{
	public override string GetName()
	{
		return StringTable.GetString2(444652346);
	}

	public override string GetVersion()
	{
		return StringTable.GetString2(444652296);
	}
}
