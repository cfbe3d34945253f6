/*
 * Holds three settings on top of ConfigItem: a text value, a timeout in seconds that must be
 * positive when set, and an auto-start flag. Each setter writes its change straight to the
 * attached storage. LoadState and SaveState move all three at once under fixed keys, CopyFrom
 * clones them from another instance, and the three variable arrays publish them alongside the base
 * class entries.
 */
using System;

using BosMon.Exceptions;

/// <summary>
/// Поля и методы конфигурации телеграмначера
/// </summary>
class ConfigurationSettings : ConfigItem
{
	/// <summary>
	/// Stays 0 until SetTimeoutSeconds, CopyFrom or LoadState assigns it.
	/// </summary>
	private int mTimeoutSeconds;
	private String mStoredText = string.Empty;
	private bool mAutoStart = true;

	public ConfigurationSettings(ConfigItem.ItemKind kind) : base(kind)
	{
	}

	public ConfigurationSettings(BosMon.Prefs.IBosMonConfigurationStorage storage, ConfigItem.ItemKind kind) : base(storage, kind)
	{
	}

	public virtual String GetStoredText()
	{
		return mStoredText;
	}

	/// <summary>
	/// The field changes first, then the value is passed to storage under
	/// "TelegramNetIOServerAddress", the same key that LoadState and SaveState use.
	/// </summary>
	public virtual void SetStoredText(String value)
	{
		mStoredText = value;
		BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(GetStorage(),"TelegramNetIOServerAddress",value);
	}

	public int GetTimeoutSeconds()
	{
		return mTimeoutSeconds;
	}

	public void SetTimeoutSeconds(int value)
	{
		// Zero and negative values throw before anything changes, so neither the field nor storage
		// sees them.
		if (value <= 0)
		{
			throw new BosMonArgumentException();
		}
		mTimeoutSeconds = value;
		BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(GetStorage(),"TelegramNetIOTimeout",value);
	}

	public bool GetAutoStart()
	{
		return mAutoStart;
	}

	public void SetAutoStart(bool value)
	{
		mAutoStart = value;
		BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(GetStorage(),"TelegramNetIOAutoStart",value);
	}

	protected override void CopyFrom(ConfigItem source)
	{
		base.CopyFrom(source);
		// The cast runs after base.CopyFrom, so a source of another ConfigItem type throws
		// InvalidCastException with the base part already copied.
		ConfigurationSettings realSource = (ConfigurationSettings)source;
		mAutoStart = realSource.GetAutoStart();
		mStoredText = realSource.GetStoredText();
		mTimeoutSeconds = realSource.GetTimeoutSeconds();
	}

	protected override void LoadState()
	{
		base.LoadState();
		BosMon.Prefs.IBosMonConfigurationStorage params2 = GetStorage();
		// Without storage, the fields keep their current values.
		if (params2 != null)
		{
			mStoredText = params2.ReadString("TelegramNetIOServerAddress");
			mTimeoutSeconds = params2.ReadInteger("TelegramNetIOTimeout");
			mAutoStart = params2.ReadBoolean("TelegramNetIOAutoStart");
		}
	}

	protected override void SaveState()
	{
		base.SaveState();
		BosMon.Prefs.IBosMonConfigurationStorage params2 = GetStorage();
		if (params2 != null)
		{
			params2.Write("TelegramNetIOServerAddress",mStoredText);
			params2.Write("TelegramNetIOTimeout",mTimeoutSeconds);
			params2.Write("TelegramNetIOAutoStart",mAutoStart);
		}
	}

	/// <summary>
	/// This class's own entry comes first in the merged array, followed by the base class entries.
	/// </summary>
	public override BosMon.Prefs.TKeyVal<bool>[] BoolVariables => BosMon.Utils.ArrayEx.Merge(new BosMon.Prefs.TKeyVal<bool>[] {new BosMon.Prefs.TKeyVal<bool>("TelegramNetIOAutoStart", mAutoStart)},base.BoolVariables);

	public override BosMon.Prefs.TKeyVal<int>[] IntVariables => BosMon.Utils.ArrayEx.Merge(new BosMon.Prefs.TKeyVal<int>[] {new BosMon.Prefs.TKeyVal<int>("TelegramNetIOTimeout", 0)},base.IntVariables);

	public override BosMon.Prefs.TKeyVal<string>[] StringVariables => BosMon.Utils.ArrayEx.Merge(new BosMon.Prefs.TKeyVal<string>[] {new BosMon.Prefs.TKeyVal<string>("TelegramNetIOServerAddress", string.Empty)},base.StringVariables);
}
