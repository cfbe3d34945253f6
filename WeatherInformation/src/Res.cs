/// <summary>
/// The plug-in's resource texts. The resource file is not in the source: each text is its own name, but the
/// date format is a pattern and the missing-resource message has a place for the resource's name.
/// </summary>
internal static class Res
{
	public const string ERROR_PluginNotInstalled = "ERROR_PluginNotInstalled";
	public const string WeatherInformationPlugin_Description = "WeatherInformationPlugin_Description";
	public const string WeatherInformationPlugin_Imperial = "WeatherInformationPlugin_Imperial";
	public const string WeatherInformationPlugin_ImperialBold = "WeatherInformationPlugin_ImperialBold";
	public const string WeatherInformationPlugin_Name = "WeatherInformationPlugin_Name";
	public const string WeatherInformationPlugin_NoSuchEmbededResource = "WeatherInformationPlugin_NoSuchEmbededResource {0}";
	public const string WeatherWarningEditor_Area = "WeatherWarningEditor_Area";
	public const string WeatherWarningEditor_BR = "WeatherWarningEditor_BR";
	public const string WeatherWarningEditor_DateFormat = "g";
	public const string WeatherWarningEditor_Expires = "WeatherWarningEditor_Expires";
	public const string WeatherWarningEditor_NoWarnings = "WeatherWarningEditor_NoWarnings";
	public const string WeatherWarningEditor_Onset = "WeatherWarningEditor_Onset";
	public const string WeatherWarningEditor_RegionEditor_Resources = "WeatherWarningEditor_RegionEditor_Resources";
	public const string WeatherWarningEditor_RegionEditor_SelectMinWarningLevel = "WeatherWarningEditor_RegionEditor_SelectMinWarningLevel";
	public const string WeatherWarningEditor_RegionEditor_Selected = "WeatherWarningEditor_RegionEditor_Selected";
	public const string WeatherWarningEditor_tr_td_a = "WeatherWarningEditor_tr_td_a";
	public const string WeatherWarningGroup_Error = "WeatherWarningGroup_Error";
	public const string WeatherWarningGroup_Fog = "WeatherWarningGroup_Fog";
	public const string WeatherWarningGroup_Frost = "WeatherWarningGroup_Frost";
	public const string WeatherWarningGroup_Glaze = "WeatherWarningGroup_Glaze";
	public const string WeatherWarningGroup_Hail = "WeatherWarningGroup_Hail";
	public const string WeatherWarningGroup_Heat = "WeatherWarningGroup_Heat";
	public const string WeatherWarningGroup_Rain = "WeatherWarningGroup_Rain";
	public const string WeatherWarningGroup_Snowdrift = "WeatherWarningGroup_Snowdrift";
	public const string WeatherWarningGroup_Snowfall = "WeatherWarningGroup_Snowfall";
	public const string WeatherWarningGroup_Thaw = "WeatherWarningGroup_Thaw";
	public const string WeatherWarningGroup_Thundershtorm = "WeatherWarningGroup_Thundershtorm";
	public const string WeatherWarningGroup_Tornado = "WeatherWarningGroup_Tornado";
	public const string WeatherWarningGroup_Wind = "WeatherWarningGroup_Wind";

	public static string GetString(string name) => name;
}
