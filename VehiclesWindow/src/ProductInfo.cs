using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Keeps the open vehicle views (so a descriptions change refreshes them all) and the version text
/// of the About box.
/// </summary>
internal static class ProductInfo
{
    private static readonly List<VehicleStatusView> instances = new List<VehicleStatusView>();

    public static void RegisterWindow(VehicleStatusView view)
    {
        lock (instances) instances.Add(view);
    }

    public static void RemoveWindow(VehicleStatusView view)
    {
        lock (instances) instances.Remove(view);
    }

    public static VehicleStatusView[] GetAllInstances()
    {
        lock (instances) return instances.ToArray();
    }

    public static string GetVersionText() => Assembly.GetExecutingAssembly().GetName().Version.ToString();
}
