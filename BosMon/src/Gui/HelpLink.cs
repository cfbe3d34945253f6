using System;
using System.Diagnostics;
using System.IO;

namespace BosMon.Gui
{
	/// <summary>
	/// Points at a topic of the help pages in the program's "help" folder: the page is named by the
	/// context, the topic within it by the identifier; the title is the text a link shows.
	/// </summary>
	public class HelpLink
	{
		public string Identifier { get; }
		public string Context { get; }
		public string Title { get; }

		private HelpLink(string identifier, string context, string title)
		{
			this.Identifier = identifier;
			this.Context = context;
			this.Title = title;
		}

		public static HelpLink CreateFromIdentifier(string identifier, string context, string title)
		{
			return new HelpLink(identifier, context, title);
		}

		/// <summary>
		/// Kind of the help page; the pages are HTML.
		/// </summary>
		public enum Type
		{
			HTML
		}

		public static HelpLink CreateFromIdentifier(string identifier, string context, Type type)
		{
			return new HelpLink(identifier, context, null);
		}

		/// <summary>
		/// Opens the topic with the system's viewer; a failure is shown, not thrown.
		/// </summary>
		public void Visit()
		{
			string page = Path.Combine(Path.Combine(BosMonEnvironment.AppExecPath, "help"), this.Context + ".htm");
			try
			{
				Process.Start(new Uri(page).AbsoluteUri + "#" + Uri.EscapeDataString(this.Identifier ?? string.Empty));
			}
			catch (Exception ex)
			{
				BosMonErrorBox.Show(ex);
			}
		}
	}
}
