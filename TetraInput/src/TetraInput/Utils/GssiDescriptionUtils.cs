using AddTelegramDescriptions;
using BosMon.Data.Descriptions;
using TetraInput.Models;

namespace TetraInput.Utils;

/// <summary>
/// Names of groups (GSSI) for display, from the group descriptions.
/// </summary>
public static class GssiDescriptionUtils
{
    /// <summary>The description's short text, or the GSSI itself where it has none.</summary>
    public static string GetDisplayName(string gssi)
    {
        string name = AddTelegramDescriptionsPlugin.GetTetraGssiDescription(TsiUtils.GetSsi(gssi))?.ShortDescription;
        return string.IsNullOrEmpty(name) ? gssi : name;
    }
}

/// <summary>
/// Between the radio's operation modes and the modes of group descriptions.
/// </summary>
public static class OperationModeConverter
{
    public static TetraGssiDescription.MODE ToGssiDescriptionMode(OPERATION_MODE mode) =>
        mode == OPERATION_MODE.DMO ? TetraGssiDescription.MODE.DMO : TetraGssiDescription.MODE.TMO;

    /// <summary>DMO descriptions give DMO, every other mode TMO.</summary>
    public static OPERATION_MODE ToOperationMode(TetraGssiDescription.MODE mode) =>
        mode == TetraGssiDescription.MODE.DMO ? OPERATION_MODE.DMO : OPERATION_MODE.TMO;
}
