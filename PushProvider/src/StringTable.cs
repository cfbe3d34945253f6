/// <summary>
/// The part's texts (not in the source). The numbered ones (zq, Get) are hidden texts and stand in as "S" + id; the
/// named ones return their own names (the modes are the request methods; the last version is the one written).
/// </summary>
internal static class StringTable
{
    internal static string zq(int id) => "S" + id;
    internal static string Get(int id) => "S" + id;
    internal const string Account_Address = "Account_Address";
    internal const string Account_Enabled = "Account_Enabled";
    internal const string Account_Mask = "Account_Mask";
    internal const string Account_Secret = "Account_Secret";
    internal const string BE2030 = "BE2030";
    internal const string BE2050 = "BE2050";
    internal const string BE2100 = "BE2100";
    internal const string BE2105 = "BE2105";
    internal const string BE2120 = "BE2120";
    internal const string BE2150 = "BE2150";
    internal const string CFG_MODE_OWNDIR = PushProvider.Properties.Resources.RequestTypeGet;
    internal const string CFG_MODE_SHAREDDIR = PushProvider.Properties.Resources.RequestTypePost;
    internal const string Configuration_APIKey = "Configuration_APIKey";
    internal const string Configuration_DefaultName = "Configuration_DefaultName";
    internal const string Configuration_Desc = "Configuration_Desc";
    internal const string Configuration_Filter = "Configuration_Filter";
    internal const string Configuration_Mode = "Configuration_Mode";
    internal const string Configuration_Name = "Configuration_Name";
    internal const string Configuration_UID = "Configuration_UID";
    internal const string Configuration_UserAgent = "Configuration_UserAgent";
    internal const string Configuration_WorkingDir = "Configuration_WorkingDir";
    internal const string Configuration_XmlTemplateFile = "Configuration_XmlTemplateFile";
    internal const string FileHeader_LastVersion = "1"; // the version _writeFile writes
    internal const string FileHeader_PluginTag = "FileHeader_PluginTag";
    internal const string FileHeader_PluginTagIdent = "FileHeader_PluginTagIdent";
    internal const string FileHeader_Version = "FileHeader_Version";
    internal const string InstanceName = "InstanceName";
    internal const string LOGEVENT_PUSH_SUCCESS_DBG = "LOGEVENT_PUSH_SUCCESS_DBG";
    internal const string LOGEVENT_PUSH_SUCCESS_DBG_TAIL_BUL = "LOGEVENT_PUSH_SUCCESS_DBG_TAIL_BUL";
    internal const string LOGEVENT_PUSH_SUCCESS_DBG_TAIL_ERROR = "LOGEVENT_PUSH_SUCCESS_DBG_TAIL_ERROR";
    internal const string LOGEVENT_PUSH_SUCCESS_DBG_TAIL_EXT = "LOGEVENT_PUSH_SUCCESS_DBG_TAIL_EXT";
    internal const string LOGEVENT_PUSH_SUCCESS_DBG_TAIL_EXTDEST = "LOGEVENT_PUSH_SUCCESS_DBG_TAIL_EXTDEST";
    internal const string LOGEVENT_PUSH_SUCCESS_DBG_TAIL_INT = "LOGEVENT_PUSH_SUCCESS_DBG_TAIL_INT";
    internal const string LOGEVENT_THREAD_EXCEPTION_EXCEPTION_TAIL = "LOGEVENT_THREAD_EXCEPTION_EXCEPTION_TAIL";
    internal const string LOGEVENT_THREAD_EXCEPTION_STOP = "LOGEVENT_THREAD_EXCEPTION_STOP";
    internal const string LOGEVENT_THREAD_STARTED = "LOGEVENT_THREAD_STARTED";
    internal const string LOGEVENT_THREAD_STOPPED = "LOGEVENT_THREAD_STOPPED";
    internal const string MAIN_FND_PROVIDER_EXPINVALID = "MAIN_FND_PROVIDER_EXPINVALID";
    internal const string Misc_No = "Misc_No";
    internal const string Misc_Yes = "Misc_Yes";
    internal const string PluginName = "PluginName";
}
