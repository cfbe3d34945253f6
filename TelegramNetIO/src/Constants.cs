/// <summary>
/// Named constants of the part (header, key, path and tag names). Their values are not in the repository: each
/// stands for its own name, but the request method, which its name gives.
/// </summary>
internal static class Constants
{
	public const string AssignPushContendType = nameof(AssignPushContendType);
	public const string AssignPushDeviceEndPont = nameof(AssignPushDeviceEndPont);
	public const string AttributeNumericDescription = nameof(AttributeNumericDescription);
	public const string AttributeNumericFlags = nameof(AttributeNumericFlags);
	public const string AttributeNumericId = nameof(AttributeNumericId);
	public const string AttributeNumericResponse = nameof(AttributeNumericResponse);
	public const string AttributeNumericRingtone = nameof(AttributeNumericRingtone);
	public const string AttributeNumericSpeechText = nameof(AttributeNumericSpeechText);
	public const string BosMonDeContentType = nameof(BosMonDeContentType);
	public const string BosMonDeLoginCodeHeader = nameof(BosMonDeLoginCodeHeader);
	public const string BosMonDeUniqueSerialHeader = nameof(BosMonDeUniqueSerialHeader);
	public const string BosMonDeUserLicenseHeader = nameof(BosMonDeUserLicenseHeader);
	public const string CT_JSON = nameof(CT_JSON);
	public const string FormWorkstationPath = nameof(FormWorkstationPath);
	public const string Input_BacklogState = nameof(Input_BacklogState);
	public const string Input_ResponseProfile = nameof(Input_ResponseProfile);
	public const string IxvazaLoginCode = nameof(IxvazaLoginCode);
	public const string KeyDeviceFirebaseId = nameof(KeyDeviceFirebaseId);
	public const string KeyPassword = nameof(KeyPassword);
	public const string KeySerialNumber = nameof(KeySerialNumber);
	public const string LinkFormWarningNoAccountSelected = nameof(LinkFormWarningNoAccountSelected);
	public const string LongObjectNameTelegramMobileEvent = nameof(LongObjectNameTelegramMobileEvent);
	public const string ObjectNameTelegramMobileEvent = nameof(ObjectNameTelegramMobileEvent);
	public const string PostMethod = "POST";
	public const string PushEndPoint = nameof(PushEndPoint);
	public const string PushMessageBodyType = nameof(PushMessageBodyType);
	public const string Tag_Backlog = nameof(Tag_Backlog);
	public const string Tag_Id = nameof(Tag_Id);
	public const string Tag_ResponseStatuses = nameof(Tag_ResponseStatuses);
	public const string Telegram_LoginName = nameof(Telegram_LoginName);

	public static class ConfigStrings
	{
		public const string CriteriaIndex = nameof(CriteriaIndex);
	}
}
