/// <summary>
/// Texts of the window by name; the texts are not in the repository, so each returns its own name.
/// </summary>
internal static class strings
{
    public static string Address => nameof(Address);
    public static string DatagridviewDataException => nameof(DatagridviewDataException);
    public static string Description => nameof(Description);
    public static string DescriptionStatus => nameof(DescriptionStatus);
    public static string DestinationTargets => nameof(DestinationTargets);
    public static string ErrorRegisteringWebResources => nameof(ErrorRegisteringWebResources);
    public static string ErrorWhileProcessingNewTelegram => nameof(ErrorWhileProcessingNewTelegram);
    public static string GssiTa => nameof(GssiTa);
    public static string ISSI => nameof(ISSI);
    public static string Index => nameof(Index);
    public static string Internal => nameof(Internal);
    public static string InvalidOperationException => nameof(InvalidOperationException);
    public static string Operators => nameof(Operators);
    public static string PocsagAddress => nameof(PocsagAddress);
    public static string PocsagAddresses => nameof(PocsagAddresses);
    public static string PocsagFunctionBits => nameof(PocsagFunctionBits);
    public static string Retention => nameof(Retention);
    public static string SdsAddressee => nameof(SdsAddressee);
    public static string SdsPidType => nameof(SdsPidType);
    public static string SdsSender => nameof(SdsSender);
    public static string SdsStatus => nameof(SdsStatus);
    public static string SdsStatusString => nameof(SdsStatusString);
    public static string SdsText => nameof(SdsText);
    public static string ShouldAllTelegramsBeDeletedFromTheQueue => nameof(ShouldAllTelegramsBeDeletedFromTheQueue);
    public static string ShouldTheSelectedTelegramBeDeleted => nameof(ShouldTheSelectedTelegramBeDeleted);
    public static string Source01 => nameof(Source01);
    public static string Source02 => nameof(Source02);
    public static string Source03 => nameof(Source03);
    public static string Source04 => nameof(Source04);
    public static string Source05 => nameof(Source05);
    public static string Source06 => nameof(Source06);
    public static string Source07 => nameof(Source07);
    public static string Source08 => nameof(Source08);
    public static string Source09 => nameof(Source09);
    public static string Source10 => nameof(Source10);
    public static string TelegramWithColon => nameof(TelegramWithColon);
    public static string Timestamp => nameof(Timestamp);
    public static string TopicWithColon => nameof(TopicWithColon);
    public static string Type => nameof(Type);
    public static string VehicleInformation => nameof(VehicleInformation);
    public static string VehicleLocation => nameof(VehicleLocation);
    public static string VehicleStatus => nameof(VehicleStatus);
    public static string VehicleStatusString => nameof(VehicleStatusString);
}
