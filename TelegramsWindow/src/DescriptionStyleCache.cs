/*
 * Keeps one grid cell style per description object and recolours those styles in place when the
 * descriptions plugin reports changes. GetCellStyle builds and caches a style the first time a
 * description is asked for, and grid cells that share that instance pick up later colour changes.
 * SubscribePlugin attaches the event handlers and UnsubscribePlugin detaches them, so each
 * subscribe should be paired with one unsubscribe. The handlers send their updates through Invoke
 * so styles change on the main form's thread, and a lock on the shared table guards each read and
 * write.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using AddTelegramDescriptions;
using BosMon.Data.Descriptions;

#nullable enable

internal static class DescriptionStyleCache
{
	/// <summary>
	/// Keys are held weakly, so a cached style disappears once its description object is no longer
	/// referenced elsewhere.
	/// </summary>
	private static readonly ConditionalWeakTable<IDescriptionWithColors, DataGridViewCellStyle> cellStyles = new ConditionalWeakTable<IDescriptionWithColors, DataGridViewCellStyle>();

	public static DataGridViewCellStyle GetCellStyle(IDescriptionWithColors descr)
	{
		DataGridViewCellStyle value;
		lock (cellStyles)
		{
			if (!cellStyles.TryGetValue(descr, out value))
			{
				value = new DataGridViewCellStyle
				{
					BackColor = ((descr.BackColor == Color.Empty) ? Color.Empty : descr.BackColor),
					ForeColor = ((descr.ForeColor == Color.Empty) ? Color.Empty : descr.ForeColor)
				};
				// Only reached on a cache miss, so there is never a duplicate-key Add for the same
				// description.
				cellStyles.Add(descr, value);
			}
			return value;
		}
	}

	public static void SubscribePlugin()
	{
		AddTelegramDescriptionsPlugin.OnStatusModified += OnStatusModified;
		AddTelegramDescriptionsPlugin.OnAction += OnAction;
	}

	public static void UnsubscribePlugin()
	{
		AddTelegramDescriptionsPlugin.OnStatusModified -= OnStatusModified;
		AddTelegramDescriptionsPlugin.OnAction -= OnAction;
	}

	private static void OnStatusModified(object? sender, DescriptionsModifiedEventArgs a)
	{
		IDescriptionWithColors? descr = sender as IDescriptionWithColors;
		if (descr == null)
		{
			return;
		}

		// The description comes from sender; events whose sender carries no colours are ignored.
		Invoke(delegate
		{
			UpdateCellStyle(descr);
		});
	}

	private static void OnAction(object? sender, DescriptionsActionEventArgs a)
	{
		if (a.Action == DescriptionsActionEventArgs.ACTIONS.ADD_OR_UPDATE)
		{
			// The descriptions are fetched on the raising thread before marshalling, and the
			// captured array is then walked on the UI thread.
			StatusDescription[] descrs = AddTelegramDescriptionsPlugin.GetStatusDescriptions(true);
			Invoke(delegate
			{
				foreach (StatusDescription descr2 in descrs)
				{
					UpdateCellStyle(descr2);
				}
			});
		}
	}

	private static void Invoke(Action action)
	{
		Form mainFrm = BosMon.Instance.Host.GetMainFrm();
		// BeginInvoke queues the action and returns at once, so the update may run after the event
		// handler has finished.
		if (mainFrm != null && mainFrm.InvokeRequired)
		{
			try
			{
				mainFrm.BeginInvoke(action);
			}
			catch (InvalidOperationException) when (mainFrm.IsDisposed || mainFrm.Disposing)
			{
			}
		}
		else
		{
			// With no main form, or when already on its thread, the action runs synchronously.
			action();
		}
	}

	private static void UpdateCellStyle(IDescriptionWithColors descr)
	{
		DataGridViewCellStyle value;
		lock (cellStyles)
		{
			// Descriptions that were never passed to GetCellStyle have no entry and are skipped
			// rather than added.
			if (cellStyles.TryGetValue(descr, out value))
			{
				value.BackColor = ((descr.BackColor == Color.Empty) ? Color.Empty : descr.BackColor);
				value.ForeColor = ((descr.ForeColor == Color.Empty) ? Color.Empty : descr.ForeColor);
			}
		}
	}
}
