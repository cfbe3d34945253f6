/*
 * Holds the plugin's persisted settings on top of BosMonConfiguration: seven values, each kept in
 * a field and stored under its own storage key. Every setter updates its field and then passes the
 * value to WriteIfNotNull under the same key. ReadConfiguration and WriteConfiguration load or
 * save all seven in one pass, after the base class has done its own. The Bool, String and Int
 * variable lists merge this class's keys and defaults into the base lists, and StartMode is stored
 * as text through FilterFromString and StringFromFilter.
 */
using System;
using BosMon.Prefs;

internal sealed class AppSettings : BosMonConfiguration
{
	/// <summary>
	/// The aliases share the four underlying values, so no switch or comparison can tell, for
	/// example, Auto from Both or Empty, and each alias is stored under the text of the value it
	/// equals.
	/// </summary>
	public enum StartMode {
		None = 0,
		Empty = 1,
		Full = 2,
		Unvalued = 3,
		// the mail page (ServerSettingsControl) and the SMTP client (MailNotifier) name the same four modes
		Auto = Empty, StartTls = Full, SslOnConnect = Unvalued,
		Both = Empty, StationKey = Full, LocalKey = Unvalued
	}

	private Boolean enabled = false;
	private String filterKeyAddresses = String.Empty;
	private String filterKeyContent = String.Empty;
	private Int32 smsMaxContentLength = 25;

	private String serverUrlAddress = String.Empty;
	private String userId = String.Empty;

	/// <summary>
	/// Starts as Unvalued, while the default listed for the SmsFilter key in StringVariables is
	/// None.
	/// </summary>
	private StartMode transmitFilter = StartMode.Unvalued;

	public AppSettings(IBosMonConfigurationStorage storage)
        : base(storage) {}


	#region accessors
	public String GetLogFilePath() {
		return this.filterKeyAddresses;
	}

	public void SetLogFilePath(String value) {
		this.filterKeyAddresses = value;
		WriteIfNotNull("SmsText", value);
	}

	public String GetServerName() {
		return this.filterKeyContent;
	}

	public void SetServerName(String value) {
		this.filterKeyContent = value;
		WriteIfNotNull("SmsAlias", value);
	}

	public Int32 GetRetryCount() {
		return this.smsMaxContentLength;
	}

	public void SetRetryCount(Int32 value) {
		this.smsMaxContentLength = value;
		WriteIfNotNull("SmsMaxKeySize", value);
	}

	public Boolean GetIsEnabled() {
		return this.enabled;
	}

	public void SetIsEnabled(Boolean value) {
		this.enabled = value;
		WriteIfNotNull("SmsEnabled", value);
	}

	public String GetListenAddress()
	{
		return this.serverUrlAddress;
	}

	public void SetListenAddress(String value)
	{
		this.serverUrlAddress = value;
		WriteIfNotNull("SmsUrl", value);
	}

	public String GetContactEmail()
	{
		return this.userId;
	}

	public void SetContactEmail(String value)
	{
		this.userId = value;
		WriteIfNotNull("SmsUserId", value);
	}

	public StartMode GetStartMode() {
		return this.transmitFilter;
	}

	public void SetStartMode(StartMode value) {
		this.transmitFilter = value;
		WriteIfNotNull("SmsFilter", StringFromFilter(value));
	}
	#endregion

	#region methods
	public override void ReadConfiguration() {
		base.ReadConfiguration();
		this.enabled = Storage.ReadBoolean("SmsEnabled");
		this.serverUrlAddress = Storage.ReadString("SmsUrl");
		this.filterKeyAddresses = Storage.ReadString("SmsText");
		smsMaxContentLength = Storage.ReadInteger("SmsMaxKeySize");
		// Unknown, empty or missing text reads back as None, so a stored filter string never
		// throws here.
		this.transmitFilter = FilterFromString(Storage.ReadString("SmsFilter"));
		this.filterKeyContent = Storage.ReadString("SmsAlias");
		this.userId = Storage.ReadString("SmsUserId");
	}

	public override void WriteConfiguration() {
		base.WriteConfiguration();
		Storage.Write("SmsEnabled", this.enabled);
		Storage.Write("SmsUrl", this.serverUrlAddress);
		Storage.Write("SmsText", this.filterKeyAddresses);
		Storage.Write("SmsMaxKeySize", smsMaxContentLength);
		Storage.Write("SmsFilter", StringFromFilter(transmitFilter));
		Storage.Write("SmsAlias", this.filterKeyContent);
		Storage.Write("SmsUserId", this.userId);
	}

	public override TKeyVal<Boolean>[] BoolVariables {
		get {
			return Merge(new [] { new TKeyVal<Boolean>("SmsEnabled", false)}, base.BoolVariables);
		}
	}

	public override TKeyVal<String>[] StringVariables {
		get {
			return Merge(new[] {new TKeyVal<String>("SmsUrl", String.Empty),
								new TKeyVal<String>("SmsText", String.Empty),
								new TKeyVal<String>("SmsAlias", String.Empty),
								new TKeyVal<String>("SmsUserId", String.Empty),
								new TKeyVal<String>("SmsFilter", StringFromFilter(StartMode.None))
			}, base.StringVariables);
		}
	}

	public override TKeyVal<Int32>[] IntVariables {
		get {
			return Merge(new[] { new TKeyVal<Int32>("SmsMaxKeySize", 25) }, base.IntVariables);
		}
	}
	#endregion

	#region utilities
	/// <summary>
	/// Matches case-insensitively against the three texts that StringFromFilter writes and falls
	/// back to None for anything else, including "None" itself; for example "anyactivated" gives
	/// Empty and "Off" gives None.
	/// </summary>
	private StartMode FilterFromString(String str) {
		if(String.Compare(str, "AnyActivated", true) == 0) {
			return StartMode.Empty;
		} else if(String.Compare(str, "AnyDeactivated", true) == 0) {
			return StartMode.Full;
		} else if(String.Compare(str, "Unvalued", true) == 0) {
			return StartMode.Unvalued;
		} else {
			return StartMode.None;
		}
	}

	/// <summary>
	/// This is the inverse of FilterFromString for the four defined values, so each one survives a
	/// write and read unchanged; a cast from any other number, such as (StartMode)7, throws instead
	/// of producing text.
	/// </summary>
	private String StringFromFilter(StartMode filter) {
		switch(filter) {
			case StartMode.None:
				return "None";
			case StartMode.Full:
				return "AnyDeactivated";
			case StartMode.Empty:
				return "AnyActivated";
			case StartMode.Unvalued:
				return "Unvalued";
			default:
				throw new BosMon.Exceptions.BosMonInternalException("Unerwarteter Wert");
		}
	}
	#endregion
}
