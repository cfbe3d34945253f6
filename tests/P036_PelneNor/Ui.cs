using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests.P036_PelneNor {
	/// <summary>Drives the plug-in's modal dialogs as a user would.</summary>
	internal static class Ui {
		/// <summary>Runs <paramref name="show"/> (which opens a modal dialog); once a <typeparamref name="T"/> (that <paramref name="match"/>es) shows, <paramref name="act"/> fills it in.</summary>
		public static R Show<T, R>(Func<R> show, Action<T> act, Func<T, bool> match = null) where T : Form {
			Exception error = null;
			var timer = new Timer { Interval = 50 };
			DateTime giveUp = DateTime.UtcNow.AddSeconds(20);
			timer.Tick += (s, e) => {
				T dlg = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (match == null || match(f)));
				if (dlg == null && DateTime.UtcNow > giveUp) {
					// the expected dialog never showed: close whatever is modal, so the test fails instead of hanging
					timer.Stop();
					error = new TimeoutException(typeof(T).Name + " did not show");
					Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible)?.Close();
				}
				if (dlg == null) return;
				timer.Stop();
				try { act(dlg); } catch (Exception ex) { error = ex; dlg.Close(); }
			};
			timer.Start();
			try { return show(); } finally { timer.Dispose(); if (error != null) throw error; }
		}

		/// <summary>A control (or other field) of a form by its field name.</summary>
		public static T Get<T>(object owner, string field) {
			return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		}

		public static void Click(object owner, string button) { Get<Button>(owner, button).PerformClick(); }
	}
}
